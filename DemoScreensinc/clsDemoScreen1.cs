/*
 * Renders one demo scene behind a door: a bump-mapped floor, a row of bump-mapped shapes with
 * particle halos, nine extra shapes, a set of twisting cube faces and a scroller, all placed
 * through the door world matrix of clsDemoScreenBase. Init must run first; it loads effects and
 * textures and builds every shape and particle buffer once. Update advances rotations and, only
 * while the door is open, the frame counter teller that drives all timing; closing the door resets
 * teller and the scroller. Render draws nothing while the door is closed, and otherwise turns
 * teller into seconds to move the light, start the cubes and pick visible shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace DemoScreensinc
{
    public class clsDemoScreen1 : IDemo
    {
        Effect effTLBA, effParticles;
        Texture2D texture, texturebump, textureadd, t2dLichtje;
        public VertexPositionNormalTextureTangent[] vertices;
        public int[] indices;
        Random random = new Random();
        /// <summary>
        /// Counts Update calls while the door is open and is zeroed when it closes; getTimepoint
        /// divides it by 60, so 90 gives 1.5 and 1380 gives 23, the moment the cubes start.
        /// </summary>
        int teller;
        /// <summary>
        /// Angles for the cube faces, advanced on every Update whether the door is open or not.
        /// </summary>
        float rotx, roty;

        clsDemoScreenBase dsbScreenBase = new clsDemoScreenBase();
        clsDemoScreenFloor dsfFloor = new clsDemoScreenFloor(-4, -30, 30, -60, 0);
        

        clsScroller scroller;

        /// <summary>
        /// Holds fourteen entries after Init: five distinct shapes, then nine that reuse the first
        /// ball's buffers and share one particle set.
        /// </summary>
        List<BallAndParticles> lstBallAndParticles = new List<BallAndParticles>();
        private float getTimepoint()
        {
            return teller / 60.0f;
        }
        public clsDemoScreen1()
        {
            
        }
        

        public void Init(Vector3 pos1, Vector3 pos2, ContentManager Content, GraphicsDevice device)
        {
            // Sets up the shared door base from the two positions; Render multiplies every world
            // matrix by its mtxDoorWorld.
            dsbScreenBase.Init(pos1, pos2, Content);

            effTLBA = Content.Load<Effect>("effTextureLightningBumpAdd");
            effParticles = Content.Load<Effect>("effParticleGroupNormalAdd");
            texture = Content.Load<Texture2D>(@"demoscreen1\chess4-1024x1024");
            // The loaded height map is converted once here, and the result is what Render binds as
            // xTexture2.
            texturebump = Content.Load<Texture2D>(@"demoscreen1\chess4-1024x1024-bump2").ConvertHeightmapToBumpmap(3.0f);
            textureadd = Content.Load<Texture2D>(@"demoscreen1\pureblack");

            t2dLichtje = Content.Load<Texture2D>(@"demoscreen1\lichtje-64x64");

            scroller = new clsScroller(device, Content);

            
            //floor
            vertices = dsfFloor.lstVertices.ToArray();
            indices = dsfFloor.lstIndices.ToArray();


            //balls
            float BALLDISTANCE = 2.5f;


            clsDemoScreenBumpedBall ball;
            clsDemoScreenParticles bp;


            // Passed as the last constructor argument of the five main entries; the nine extras
            // pass 8 instead.
            float zpos = 10;


            // Kept in its own variable because its buffers are reused by the nine extra entries
            // below.
            clsDemoScreenBumpedBall firstball = new clsDemoScreenBumpedBall(device, DemoScreenBumpedBallType.Ball);
            bp = new clsDemoScreenParticles(device, firstball.aroundshape.lstParticles);
            // The five main shapes are spaced BALLDISTANCE apart in the third argument: 0, 2.5, 5,
            // 7.5 and 10.
            lstBallAndParticles.Add(new BallAndParticles(firstball, bp, 0, 1, 0, zpos));

            ball = new clsDemoScreenBumpedBall(device, DemoScreenBumpedBallType.Hourglass);
            bp = new clsDemoScreenParticles(device, ball.aroundshape.lstParticles);
            lstBallAndParticles.Add(new BallAndParticles(ball, bp, BALLDISTANCE, 1, 0, zpos));

            ball = new clsDemoScreenBumpedBall(device, DemoScreenBumpedBallType.Drop);
            bp = new clsDemoScreenParticles(device, ball.aroundshape.lstParticles);
            lstBallAndParticles.Add(new BallAndParticles(ball, bp, BALLDISTANCE*2, 1, 0, zpos));

            ball = new clsDemoScreenBumpedBall(device, DemoScreenBumpedBallType.Toll);
            bp = new clsDemoScreenParticles(device, ball.aroundshape.lstParticles);
            lstBallAndParticles.Add(new BallAndParticles(ball, bp, BALLDISTANCE * 3, 1, 0, zpos));

            ball = new clsDemoScreenBumpedBall(device, DemoScreenBumpedBallType.RoundedCube);
            bp = new clsDemoScreenParticles(device, ball.aroundshape.lstParticles);
            lstBallAndParticles.Add(new BallAndParticles(ball, bp, BALLDISTANCE * 4, 1, 0, zpos));

            

            // One particle buffer built from clsAroundBall1 is shared by all nine extra entries,
            // so each draws the same particles at its own transform.
            clsAroundBall1 aroundball1 = new clsAroundBall1();
            bp = new clsDemoScreenParticles(device, aroundball1.lstParticles);

            for (int loop = 1; loop < 10; loop++)
            {
                // Loop 1 gives 10.5 + 0.667 plus a random 0 to 2, so 11.17 to 13.17; loop 9 gives
                // 16.5 to 18.5. The random part makes the spacing differ on each run.
                float p=10.5f+loop*10.0f/15.0f + (float)random.NextDouble() * 2;
                lstBallAndParticles.Add(new BallAndParticles(firstball, bp, p, 0.6f, -loop, 8));
            }


        }

        public void Update(bool doorisopen)
        {
           
            rotx += 0.01f;
            roty += 0.012f;
            // Each entry is read, updated and stored back into the list, so the updated state is
            // kept even when reading it yields a copy.
            for (int loop = 0; loop < lstBallAndParticles.Count; loop++)
            {
                BallAndParticles x = lstBallAndParticles[loop];
                x.Update();
                lstBallAndParticles[loop] = x;
            }

            // Timing only moves while the door is open; closing it restarts the sequence at time
            // zero and puts the scroller back at its start.
            if (doorisopen)
            {
                teller++;

                scroller.xpos += 0.01f;
            }
            else
            {
                teller = 0;
                scroller.xpos = 0;
            }

            
        }

        public void FadeOut(int fadeoutticks)
        {

        }

        /// <summary>
        /// Binds the shape's own buffers and draws them with effTLBA; the world is scale 4, then
        /// the entry's rotation and translation, then -30 in z, then the door. Because the scale
        /// comes first it also scales the entry's position, so a shape at x 2.5 lands 10 units to
        /// the side. The caller must already have set the light, textures, projection and view on
        /// effTLBA.
        /// </summary>
        private void DrawShape(GraphicsDevice device, clsDemoScreenBumpedBall ball, Matrix rot, float volgnormaalwaarde)
        {
            device.Indices = ball.myIndexBuffer;
            device.SetVertexBuffer(ball.myVertexBuffer);

            effTLBA.Parameters["xWorld"].SetValue(Matrix.CreateScale(4) * rot * Matrix.CreateTranslation(0, 0, -30) * dsbScreenBase.mtxDoorWorld);
            foreach (EffectPass pass in effTLBA.CurrentTechnique.Passes)
            {
                pass.Apply();

                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, ball.vertexcount, 0, ball.indexcount / 3);
            }
        }
        /// <summary>
        /// Uses the same world as DrawShape so each halo lines up with its shape; volgnormaalwaarde
        /// goes to xParticleAddNormalValue, and Render passes charwaarde there.
        /// </summary>
        private void DrawParticles(GraphicsDevice device, clsDemoScreenParticles ballparticles, Matrix rot, float volgnormaalwaarde)
        {
            effParticles.Parameters["xParticleSize"].SetValue(1);
            effParticles.Parameters["xParticleAddNormalValue"].SetValue(volgnormaalwaarde);
            effParticles.Parameters["xParticleMul"].SetValue(1.0f);


            device.Indices = ballparticles.myIndexBuffer;
            device.SetVertexBuffer(ballparticles.myVertexBuffer);

            effParticles.Parameters["xWorld"].SetValue(
                Matrix.CreateScale(4) * rot
                * Matrix.CreateTranslation(0, 0, -30) *
                 dsbScreenBase.mtxDoorWorld);
            foreach (EffectPass pass in effParticles.CurrentTechnique.Passes)
            {
                pass.Apply();

                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, ballparticles.vertexcount, 0, ballparticles.indexcount / 3);
            }
        }
        public void Render(GraphicsDevice device, clsAspect aspect, Matrix projection, Matrix view, bool doorisopen, clsVolumeChooser volumechooser)
        {
            // While closed nothing at all is drawn, not even the scroller.
            if (!doorisopen)
            {
                return;
            }
            // The light swings on two sines of different speed, up to 30 units either way in x and
            // z around (0, 4, -15); at teller 0 it sits exactly there.
            float localpos_x = ((float)Math.Sin(teller * 0.03f)) * 30.0f;
            float localpos_y = 0;
            float localpos_z = ((float)Math.Sin(teller * 0.04f)) * 30.0f;



            Vector3 xLightPos = new Vector3(0 + localpos_x, 4 + localpos_y, -15 + localpos_z);
            // The same point taken through the door world and the view gives its view-space
            // position, sent as xLightPosMulView beside the untransformed xLightPos.
            Matrix matrixworldviewlighpos = Matrix.CreateTranslation(xLightPos) * dsbScreenBase.mtxDoorWorld * view;
            Vector3 xLightPos2 = matrixworldviewlighpos.Translation;
            effTLBA.Parameters["xLightPos"].SetValue(xLightPos);
            effTLBA.Parameters["xLightPosMulView"].SetValue(xLightPos2);
            effTLBA.Parameters["lightmode"].SetValue(1);

            effTLBA.Parameters["xTexture"].SetValue(texture);
            effTLBA.Parameters["xTexture2"].SetValue(texturebump);
            effTLBA.Parameters["xTexture3"].SetValue(textureadd);
            effTLBA.Parameters["xProjection"].SetValue(projection);
            effTLBA.Parameters["xView"].SetValue(view);
            effTLBA.Parameters["xWorld"].SetValue(dsbScreenBase.mtxDoorWorld);
            effTLBA.CurrentTechnique = effTLBA.Techniques["Technique1"];

            effParticles.Parameters["xTexture"].SetValue(t2dLichtje);
            effParticles.Parameters["xProjection"].SetValue(projection);
            effParticles.Parameters["xView"].SetValue(view);
            effParticles.CurrentTechnique = effParticles.Techniques["Technique1"];


            // Starts at 0.1 and is raised by the current reading from the volume chooser when a
            // reader exists: a reading of 500 adds 0.1 to give 0.2. Without a reader it stays 0.1.
            float charwaarde = 0.1f;
            var fourrierreader = volumechooser.getCurrentFourrierReadWhole();
            if (fourrierreader != null)
            {
                var reader = fourrierreader.getCurrentReader();
                if (reader != null)
                {
                    charwaarde += reader.GetRange(0, 0) * 0.0002f;
                }
            }
            foreach (EffectPass pass in effTLBA.CurrentTechnique.Passes)
            {
                pass.Apply();


                // The draw is guarded so an empty floor list issues no draw call.
                if (dsfFloor.vertices.Length > 0 && dsfFloor.indices.Length > 0)
                {
                    device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList,
                    dsfFloor.vertices, 0, dsfFloor.vertices.Length, dsfFloor.indices, 0,
                    dsfFloor.indices.Length / 3, dsfFloor.vertexdeclaration);
                }
            }


            // From time 23 on, six cube faces are drawn. localteller is 23 - 62 = -39, so the
            // first DoLerp gets the time range 23 to 29 with values 20 and 0 for the lift, and the
            // second gets 31 to 39 with values 0 and 2 for the scale passed to each face.
            float fadeoutat=23;
            if (getTimepoint() > fadeoutat)
            {
                float localteller = fadeoutat-62;
                float positionmovementy = clsLerpBetter.DoLerp(62 + localteller, 68 + localteller, 20, 0, getTimepoint());
                float localscale = clsLerpBetter.DoLerp(70 + localteller, 78 + localteller, 0, 2, getTimepoint());

                Matrix localrot = Matrix.CreateRotationX(rotx) * Matrix.CreateRotationY(roty);

                // The six argument sets pair a corner with two 2-unit edges: three start at
                // (-1,-1,-1) and three at (1,1,1) with negative edges, so together they cover the
                // six sides of the cube from -1 to 1. The faces are rebuilt every frame from the
                // current localrot and localscale; the rotation goes to the faces, not to xWorld.
                for (int loop = 0; loop < 6; loop++)
                {



                    // The same value each iteration; it is set inside the loop before the passes
                    // apply it.
                    effTLBA.Parameters["xWorld"].SetValue(Matrix.CreateScale(4) * Matrix.CreateTranslation(0, 4 + positionmovementy, -30) *
   dsbScreenBase.mtxDoorWorld);
                    clsDemoScreenCubeTwister dstw = null;

                    if (loop == 0)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(-1, -1, -1)
                             , new Vector3(2, 0, 0)
                             , new Vector3(0, 2, 0),
                             localrot, localscale);
                    }

                    if (loop == 1)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(-1, -1, -1)
                       , new Vector3(0, 2, 0)
                       , new Vector3(0, 0, 2),
                        localrot, localscale);
                    }

                    if (loop == 2)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(-1, -1, -1)
                         , new Vector3(0, 0, 2)
                         , new Vector3(2, 0, 0),
                            localrot, localscale);
                    }

                    if (loop == 3)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(1, 1, 1)
                         , new Vector3(0, 0, -2)
                         , new Vector3(0, -2, 0),
                             localrot, localscale);
                    }

                    if (loop == 4)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(1, 1, 1)
                              , new Vector3(0, -2, 0)
                              , new Vector3(-2, 0, 0),
                             localrot, localscale);
                    }

                    if (loop == 5)
                    {
                        dstw = new clsDemoScreenCubeTwister(new Vector3(1, 1, 1)
                          , new Vector3(-2, 0, 0)
                          , new Vector3(0, 0, -2),
                            localrot, localscale);
                    }


                    foreach (EffectPass pass in effTLBA.CurrentTechnique.Passes)
                    {
                        pass.Apply();

                        if (dstw.vertices.Length > 0 && dstw.indices.Length > 0)
                        {
                            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList,
                                dstw.vertices, 0, dstw.vertices.Length, dstw.indices, 0,
                                dstw.indices.Length / 3, dstw.vertexdeclaration);
                        }
                    }
                }
            }

            // Visibility is checked per entry at the current time, and the same world is rebuilt
            // in both loops. All shapes are drawn before the state switch, so the particles, drawn
            // under the state SetStateTransparantNoZbufferwriting sets, come after every solid
            // shape.
            if (true)
            {
                foreach (BallAndParticles x in lstBallAndParticles)
                {
                    if (x.IsVisible(getTimepoint()))
                    {
                        Matrix xWorld = Matrix.CreateRotationX(x.rotx) * Matrix.CreateRotationY(x.roty) * Matrix.CreateTranslation(x.getPosition(getTimepoint()));
                        DrawShape(device, x.ball, xWorld, charwaarde);
                    }
                }
                clsExtensions.SetStateTransparantNoZbufferwriting(device);
                foreach (BallAndParticles x in lstBallAndParticles)
                {
                    if (x.IsVisible(getTimepoint()))
                    {
                        Matrix xWorld = Matrix.CreateRotationX(x.rotx) * Matrix.CreateRotationY(x.roty) * Matrix.CreateTranslation(x.getPosition(getTimepoint()));
                        DrawParticles(device, x.ballparticles, xWorld, charwaarde);
                    }
                }
                // Restores state so the scroller and later drawing do not inherit the particle
                // settings.
                clsExtensions.SetStateDefault(device);
            }

            // The scroller sits at z -10 in door space, nearer than the -30 that the shapes and
            // cubes are pushed to.
            scroller.Render(device, projection, view, Matrix.CreateTranslation(0, 0, -10) * dsbScreenBase.mtxDoorWorld);

            
        }
    }
}
