/*
 * Builds one quad and a 256x256 data texture at construction, and Render then draws that quad with
 * the scroller effect. The constructor maps each character of a fixed message to a cell in a
 * 6-column font grid and writes that cell's column and row into successive texels, wrapping the
 * message across rows. Render uses a fixed view, hands the three textures and xpos to the effect,
 * and offsets the quad by ypos. t2dFont, t2dDisplacement and effScroller are not set in this class
 * and must be assigned before Render.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace ModelTest
{
    /// <summary>
    /// A flat text banner; the text is stored as a texture of glyph cell coordinates that the
    /// shader reads, with xpos scrolling it and ypos moving it vertically.
    /// </summary>
    class clsScroller
    {
        public Texture2D t2dText;
        public Texture2D t2dFont;
        public Texture2D t2dDisplacement;
        public Effect effScroller;

        public float ypos = 0;
        public float xpos = 0;

        public VertexBuffer myVertexBuffer;
        public IndexBuffer myIndexBuffer;
        public VertexPositionTexture[] vertices;
        public int[] indices;
        int vertexnr = 0;

        clsScrollerFontPositions positions = new clsScrollerFontPositions();


        public void Render(GraphicsDevice device, Matrix projectionMatrix)
        {
            
            // The view is fixed at z=-10 looking toward the origin, so from there world +X lies on
            // the left of the screen.
            Matrix viewMatrix = Matrix.CreateLookAt(new Vector3(0, 0, -10), new Vector3(0, 0, 0), new Vector3(0, 1, 0));
            

            effScroller.Parameters["xProjection"].SetValue(projectionMatrix);
            effScroller.Parameters["xView"].SetValue(viewMatrix);
            // Only ypos moves the geometry; horizontal scrolling is left to the effect through
            // moveleft.
            effScroller.Parameters["xWorld"].SetValue(Matrix.Identity * Matrix.CreateTranslation(0, ypos, 0));
            
            effScroller.Parameters["xTexture"].SetValue(t2dFont);
            effScroller.Parameters["xDisplacement"].SetValue(t2dDisplacement);
            effScroller.Parameters["xScrollText"].SetValue(t2dText);
            effScroller.Parameters["moveleft"].SetValue(xpos);

            effScroller.CurrentTechnique = effScroller.Techniques["Technique1"];

            foreach (EffectPass pass in effScroller.CurrentTechnique.Passes)
            {
                pass.Apply();


                // The buffers are bound inside the loop so every pass draws with them; the index
                // count over three gives the quad's two triangles.
                device.Indices = myIndexBuffer;
                device.SetVertexBuffer(myVertexBuffer);
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, indices.Length / 3);
            }
        }

        List<VertexPositionTexture> lstVertices = new List<VertexPositionTexture>();
        List<int> lstIndices = new List<int>();

        public clsScroller(GraphicsDevice device)
        {
            // The quad spans 14.8 by 2 units in the z=0 plane.
            float xwidth = 7.4f;
            float ywidth = 1;

            float zlocation = 0;
            // u runs from 1 at world -X to 0 at +X, which with the fixed view puts u=0 at the left
            // of the screen; v is 0 along the top edge.
            VertexPositionTexture lb = new VertexPositionTexture(new Vector3(-xwidth, -ywidth, zlocation), new Vector2(1, 1));
            VertexPositionTexture rb = new VertexPositionTexture(new Vector3(xwidth, -ywidth, zlocation), new Vector2(0, 1));
            VertexPositionTexture lt = new VertexPositionTexture(new Vector3(-xwidth, ywidth, zlocation), new Vector2(1, 0));
            VertexPositionTexture rt = new VertexPositionTexture(new Vector3(xwidth, ywidth, zlocation), new Vector2(0, 0));


            lstVertices.Add(lb);
            lstVertices.Add(rb);
            lstVertices.Add(lt);
            lstVertices.Add(rt);

            // The two triangles (lb,rb,lt) and (rb,rt,lt) share the rb–lt edge.
            lstIndices.Add(0);
            lstIndices.Add(1);
            lstIndices.Add(2);

            lstIndices.Add(1);
            lstIndices.Add(3);
            lstIndices.Add(2);
            
            vertexnr+=4;

            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();

            // The buffers are write-only, so Render takes its vertex and index counts from the
            // arrays kept on the instance.
            myVertexBuffer = new VertexBuffer(device, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
            myVertexBuffer.SetData<VertexPositionTexture>(vertices);
            myIndexBuffer = new IndexBuffer(device, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            myIndexBuffer.SetData<int>(indices);

            //add scrolltext positions
            positions.Add('A', 0, 0);
            // Each character maps to a column and row in a 6 by 6 grid of font cells, filled row
            // by row starting with A; 35 entries are listed.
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

            // Cell (5,5) is the one grid cell that no listed character uses, and it is the one
            // given to SetDefault.
            positions.SetDefault(5, 5);

            //make sctext
            const int cx = 256; //texdim
            // 65536 texels, one per character slot.
            const int cy = 256;
            Color[] lstData = new Color[cx * cy];

            //what text to use?
            string text = "            Hello sceners. Another demo! Have fun watching it!";
            // textpos steps through the message and wraps to 0 at its end, so the message repeats
            // over the whole texture and a row need not start at the message's first character.
            int textpos = 0;

            for (int y = 0; y < cy; y++)
            {
                for (int xx = 0; xx < cx; xx++)
                {
                    //get character
                    char achar = text[textpos];
                    //positions in table
                    byte r = (byte)positions.GetXByChar(achar);
                    // Red holds the column and green the row, so both stay within 0..5; blue is 0
                    // and alpha is fully opaque.
                    byte g = (byte)positions.GetYByChar(achar);
                    byte b = 0;
                    byte a = 255;

                    lstData[xx + y * cx] = new Color(r, g, b, a);
                
                    //next text char
                    textpos++;
                    if (textpos == text.Length)
                    {
                        textpos = 0;
                    }
                
                }
            }

            //create texture
            t2dText = new Texture2D(device, cx, cy);
            // The array holds exactly cx*cy colours, matching the texture's size for SetData.
            t2dText.SetData(lstData);

        }
        

    }
}
