/*
 * Renders a scrolling text as one textured quad drawn with effScroller. The constructor encodes
 * the message as a 256 by 256 texture in which each pixel holds one character's cell column and
 * row in the font sheet, in its red and green channels. The quad's vertex and index buffers and
 * the encoded text are built once in the constructor. Render then sets the matrices, the font,
 * displacement and text textures, and the xpos offset on the effect, and draws the quad once per
 * pass. xpos is changed from outside between frames.
 */
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace DemoScreensinc
{
    public class clsScroller
    {
        public Texture2D t2dText;                 //the text that is scrolling
        public Texture2D t2dFont;                 //the font to make the text
        public Texture2D t2dDisplacement;         //displacement
        public Effect effScroller;                //scrollereffect

        /// <summary>
        /// xpos is sent to the effect as moveleft on every Render.
        /// </summary>
        public float xpos;                        //positioning
        public float ypos=5;

        private clsScrollerFontPositions positions = new clsScrollerFontPositions(); 

        //####### 3D

        //quad
        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;
        public VertexPositionTexture[] vertices;
        public int[] indices;
        List<VertexPositionTexture> lstVertices = new List<VertexPositionTexture>();
        List<int> lstIndices = new List<int>();
        int vertexnr = 0;

            
        public clsScroller(GraphicsDevice device, ContentManager Content)
        {
            // Each asset must load, or construction stops with an exception before any buffer is
            // made.
            t2dFont = Content.Load<Texture2D>("scroller\\een-font-van-atari");
            t2dDisplacement = Content.Load<Texture2D>("scroller\\marksDisplacementMap2");
            effScroller = Content.Load<Effect>("effScroller");


            // The quad spans 14.8 by 2 units in the XY plane at z = 0, centred on the origin.
            float xwidth = 7.4f;
            float ywidth = 1.0f;
            float zlocation = 0.0f;
            // Texture coordinates run from 0 to 2 on both axes, with v = 0 on the top edge and v =
            // 2 on the bottom.
            VertexPositionTexture lb = new VertexPositionTexture(new Vector3(-xwidth, -ywidth, zlocation), new Vector2(0, 2));
            VertexPositionTexture rb = new VertexPositionTexture(new Vector3(xwidth, -ywidth, zlocation), new Vector2(2, 2));
            VertexPositionTexture lt = new VertexPositionTexture(new Vector3(-xwidth, ywidth, zlocation), new Vector2(0, 0));
            VertexPositionTexture rt = new VertexPositionTexture(new Vector3(xwidth, ywidth, zlocation), new Vector2(2, 0));
            //4 verts for the quad
            //nr textureblocks: 2
            lstVertices.Add(lb);
            lstVertices.Add(rb);
            lstVertices.Add(lt);
            lstVertices.Add(rt);
            //triangles
            lstIndices.Add(0);
            lstIndices.Add(2);
            lstIndices.Add(1);
            lstIndices.Add(1);
            lstIndices.Add(2);
            lstIndices.Add(3);
            vertexnr += 4;//4 verts
             

            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();

            // The buffers are filled once here. The 32-bit index size matches the int[] indices.
            myVertexBuffer = new VertexBuffer(device, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            myVertexBuffer.SetData(vertices);
            myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            myIndexBuffer.SetData(indices);

            
            //create text
            positions.Add('A', 0, 0);
            positions.Add('B', 1, 0);
            positions.Add('C', 2, 0);
            positions.Add('D', 3, 0);
            positions.Add('E', 4, 0);
            positions.Add('F', 5, 0);
            positions.Add('G', 0, 1);
            positions.Add('H', 1, 1);
            positions.Add('I', 2, 1);
            positions.Add('J', 3, 1);
            positions.Add('K', 4, 1);
            positions.Add('L', 5, 1);
            positions.Add('M', 0, 2);
            positions.Add('N', 1, 2);
            positions.Add('O', 2, 2);
            positions.Add('P', 3, 2);
            positions.Add('Q', 4, 2);
            positions.Add('R', 5, 2);
            positions.Add('S', 0, 3);
            positions.Add('T', 1, 3);
            positions.Add('U', 2, 3);
            positions.Add('V', 3, 3);
            positions.Add('W', 4, 3);
            positions.Add('X', 5, 3);
            positions.Add('Y', 0, 4);
            positions.Add('Z', 1, 4);
            positions.Add('(', 2, 4);
            positions.Add(')', 3, 4);
            positions.Add('?', 4, 4);
            positions.Add('!', 5, 4);
            positions.Add(':', 0, 5);
            positions.Add('.', 1, 5);
            positions.Add('[', 2, 5);
            positions.Add(']', 3, 5);
            positions.Add(' ', 4, 5);
            // SetDefault receives (5, 5), the one cell of the 6 by 6 grid not assigned above.
            positions.SetDefault(5, 5);


            int imgw = 256;
            int imgh = 256;
            Color[] textpixels = new Color[imgw * imgh];

            // The leading spaces let the scroll start blank, and the 100 spaces appended next
            // leave a gap before the message repeats.
            string text = "                 Hello sceners. A demo from Torvelix and the match! Have fun watching it! Torvelix on the keys now.. Another year passed by. As always i[ve had more ideas than time to realise a demo. It was great to be at Outline again. Much thanks goes out to the organisers. See you all next year!";
            text += new string(' ', 100);
            // The message is written in reading order, 256 characters per texture row, and
            // restarts from its first character whenever it runs out. The 65,536 pixels therefore
            // hold it repeated end to end.
            int atext = 0;
            for (int j = 0; j < imgh; j++)
            {
                for (int i = 0; i < imgw; i++)
                {
                    char chritem = text[atext];
                    // Cell column and row are stored as raw bytes in red and green, with blue 0
                    // and alpha 255, so 'B' becomes (1, 0, 0, 255).
                    byte x = (byte)positions.GetXByChar(chritem);
                    byte y = (byte)positions.GetYByChar(chritem);
                    byte b = 0;
                    byte a = 255;
                    textpixels[i + j * imgw] = new Color(x, y, b, a);
                    atext++;
                    if (atext == text.Length)
                        atext = 0;
                }
            }


            // With the default Color format, each pixel keeps its 8-bit channels unchanged.
            t2dText = new Texture2D(device, imgw, imgh);
            t2dText.SetData(textpixels);
            
        }


        /// <summary>
        /// The matrices are set on every call, so the scroller can be drawn with a different world
        /// matrix each time. The technique name Technique1 must exist in the effect.
        /// </summary>
        public void Render(GraphicsDevice device, Matrix projectionMatrix, Matrix viewMatrix, Matrix worldMatrix)
        {
            effScroller.Parameters["xProjection"].SetValue(projectionMatrix);
            effScroller.Parameters["xView"].SetValue(viewMatrix);
            effScroller.Parameters["xWorld"].SetValue(worldMatrix);

            effScroller.Parameters["xTexture"].SetValue(t2dFont);
            effScroller.Parameters["xDisplacement"].SetValue(t2dDisplacement);
            effScroller.Parameters["xScrollText"].SetValue(t2dText);
            effScroller.Parameters["moveleft"].SetValue(xpos);
            effScroller.CurrentTechnique = effScroller.Techniques["Technique1"];
            foreach (EffectPass pass in effScroller.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The buffers are bound inside the pass loop after Apply. Each pass issues one
                // indexed draw of indices.Length / 3 = 2 triangles over 4 vertices.
                device.Indices = myIndexBuffer;
                device.SetVertexBuffer(myVertexBuffer);
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, indices.Length / 3);
            }
        }
    }
}
