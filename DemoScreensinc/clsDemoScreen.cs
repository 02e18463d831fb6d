/*
 * Implements IDemo as a flat, coloured rectangle drawn through a door transform. Init must run
 * before Render, because Render reads the loaded effect and the vertex and index arrays that Init
 * fills. Render passes those arrays straight from memory on each draw, with no GPU buffers, and
 * takes its world matrix from the screen base.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Qualetix;

namespace DemoScreensinc
{
    /// <summary>
    /// Coloured test rectangle, drawn by Render while the door is open; Update and FadeOut do
    /// nothing.
    /// </summary>
    public class clsDemoScreen : IDemo
    {
        Effect effectColored;
        public VertexPositionColor[] vertices = null;
        public int[] indices = null;

        /// <summary>
        /// Its mtxDoorWorld becomes the world matrix in Render, so this rectangle moves with the
        /// door.
        /// </summary>
        clsDemoScreenBase dsbScreenBase = new clsDemoScreenBase();

        public clsDemoScreen()
        {
        }

        /// <summary>
        /// Builds a 3 by 2 rectangle at z = +1 with a different colour on each corner, from y = 0
        /// to y = 2.
        /// </summary>
        public void Init(Vector3 pos1, Vector3 pos2, ContentManager Content, GraphicsDevice device)
        {
            dsbScreenBase.Init(pos1, pos2, Content);

            // The effect must declare xProjection, xView and xWorld and a technique named
            // Technique1, since Render looks these up by name.
            effectColored = Content.Load<Effect>("effColored");

            List<VertexPositionColor> lstVertices = new List<VertexPositionColor>();
            List<int> lstIndices = new List<int>();

            float shapeheight = 2.0f;
            float baseheight = 0.0f;
            // Despite the name, this value is used as the Z coordinate.
            float ytransform = +1;
            lstVertices.Add(new VertexPositionColor(new Vector3(-1.5f, shapeheight, ytransform), Color.Red));
            lstVertices.Add(new VertexPositionColor(new Vector3(+1.5f, shapeheight, ytransform), Color.Yellow));
            lstVertices.Add(new VertexPositionColor(new Vector3(-1.5f, baseheight, ytransform), Color.Green));
            lstVertices.Add(new VertexPositionColor(new Vector3(+1.5f, baseheight, ytransform), Color.White));

            // Same two-triangle index order as the floor quad.
            lstIndices.Add(0);
            lstIndices.Add(1);
            lstIndices.Add(2);
            lstIndices.Add(1);
            lstIndices.Add(3);
            lstIndices.Add(2);

            // The arrays stay null until this point, so calling Render before Init would fail.
            vertices = lstVertices.ToArray();
            indices = lstIndices.ToArray();
        }

        public void Update(bool doorisopen)
        {
        }

        public void FadeOut(int fadeoutticks)
        {
        }

        public void Render(GraphicsDevice device, clsAspect aspect, Matrix projection, Matrix view, bool doorisopen, clsVolumeChooser volumechooser)
        {
            // With the door closed, nothing is drawn and no effect parameters are set.
            if (!doorisopen)
            {
                return;
            }

            effectColored.Parameters["xProjection"].SetValue(projection);
            effectColored.Parameters["xView"].SetValue(view);
            effectColored.Parameters["xWorld"].SetValue(dsbScreenBase.mtxDoorWorld);

            effectColored.CurrentTechnique = effectColored.Techniques["Technique1"];
            foreach (EffectPass pass in effectColored.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The primitive count is the number of triangles, not indices: 6 indices / 3 = 2
                // triangles, drawn once for each pass of the technique.
                device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length, indices, 0, indices.Length / 3);
            }
        }
    }
}
