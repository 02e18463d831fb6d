/*
 * Breaks a text texture into 10-pixel blocks and treats each block with any non-transparent pixel
 * as a particle, drawn as a sprite cut from that block. LoadContent must run first: it builds a
 * CPU copy of the pixels in Texture2DExtra and a ParticleArray with one particle per block. It
 * then calls InitPositions, which places each particle at its block's offset from the start
 * position. Each UpdateExplosion call pushes all particles away from a centre, adds jitter and
 * advances their flicker. Draw renders the flickering blocks plus occasional sparkle sprites
 * through clsSpriteBatch2, laid out in a 600 by 400 space. All randomness comes from one static
 * Random.
 */
using Qualetix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Runtime.InteropServices;

namespace DemoScreensinc
{
    class clsScreenShatteredHelpers
    {
    }
    public class clsScreenShattered
    {
        /// <summary>
        /// flickerpos is a phase fed to a cosine for brightness, and flickerspeed is its per-tick
        /// step.
        /// </summary>
        struct Particle
        {
            public Vector2 position;
            public bool visible;
            public float flickerspeed; 
            public float flickerpos;
            public void Reset()
            {
                // The start step is in [0, 0.3) and the phase is 0, so each particle starts at
                // full brightness (cos 0 = 1, alpha 255).
                flickerspeed=(float)random.NextDouble() * 0.3F;  
                flickerpos = 0;
            }
            public void Tick()
            {
                // The step grows by [0, 0.01) each tick and is clamped to at most 1, so flickering
                // speeds up as the explosion runs.
                flickerspeed += (float)random.NextDouble() * 0.01F;
                if (flickerspeed < 0)
                    flickerspeed = 0;
                if (flickerspeed > 1)
                    flickerspeed = 1;
                flickerpos += flickerspeed;
            }
            public int getColorAlphaOnly()
            {
                // Maps the cosine onto 1..255: cos = 1 gives 255 and cos = -1 gives 1.
                return (int)(128 + 127 * Math.Cos(flickerpos)); 
            }
            public Color getColor()
            {
                int a = (int)(128 + 127 * Math.Cos(flickerpos));
                // Grey level and alpha share one value, so colour and opacity fade together.
                return new Color(a, a, a, a);
            }
            public static Particle Empty()
            {
                // The other fields stay at their defaults, including a zero position.
                Particle p = new Particle(); 
                p.visible = false;
                return p;
            }
        }
        /// <summary>
        /// A grid of particles indexed by block column and row. Reads outside the grid return an
        /// invisible particle and writes outside it are ignored, so callers need no bounds checks.
        /// </summary>
        class ParticleArray
        {
            public int w, h;
            Particle[,] pPositions; 
            public ParticleArray(int neww, int newh)
            { 
                w = neww;
                h = newh;
                pPositions = new Particle[w, h]; 
            }
             
            public Particle getParticle(int x, int y)
            {
                if (x < 0) return Particle.Empty();
                if (y < 0) return Particle.Empty();
                if (x >= w) return Particle.Empty();
                if (y >= h) return Particle.Empty();
                // Returns a copy because Particle is a struct; changes take effect only through
                // setParticle.
                return pPositions[x, y];
            }
            public void setParticle(int x, int y, Particle p)
            {
                if (x < 0) return;
    			if (y < 0) return;
    			if (x >= w) return;
                if (y >= h) return;
                pPositions[x, y] = p;
            }
        }
        ParticleArray paParticles;

        /// <summary>
        /// Reads the texture's pixels once into originalColors, laid out row by row at index x + y
        /// * textw, and answers all block questions from that copy.
        /// </summary>
        class Texture2DExtra
        {
            Texture2D texture;
            int textw;
            int texth;
            Color[] originalColors;
            public int blocksize;

            public Texture2DExtra(Texture2D t2dText, int size)
            {
                texture = t2dText;
                textw = t2dText.Width;
                texth = t2dText.Height;
                originalColors = new Color[textw * texth];
                t2dText.GetData(originalColors);
                for (int y = 0; y < texth; y++)
                {
                    for (int x = 0; x < textw; x++)
                    {
                        Color col = originalColors[x + y * textw];
                        originalColors[x + y * textw] = col;
                    }
                }
                blocksize = size; 
            }

            public Color getColor(int x, int y)
            {
                // Pixels outside the texture count as transparent, which lets partial edge blocks
                // be tested with full-size loops.
                if (x < 0) return Color.Transparent;
                if (y < 0) return Color.Transparent;
                if (x >= textw) return Color.Transparent;
                if (y >= texth) return Color.Transparent;

                return originalColors[x + y * textw];
            }

            public int BlockCountX()
            {
                // Ceiling division: a 255-pixel width with blocksize 10 gives (255 + 9) / 10 = 26
                // blocks, the last one partial.
                return (textw + (blocksize - 1)) / blocksize;
            }
            public int BlockCountY()
            {
                return (texth + (blocksize - 1)) / blocksize;
            }


            /// <summary>
            /// A block is visible when any of its blocksize by blocksize pixels has non-zero alpha;
            /// the scan stops at the first such pixel.
            /// </summary>
            public bool ParticleIsVisible(int blockx, int blocky)
            {
                for (int a = 0; a < blocksize; a++) 
                {
                    for (int b = 0; b < blocksize; b++) 
                    {
                        int c = b + blockx * blocksize;
                        int d = a + blocky * blocksize;
                        if (getColor(c, d).A != 0) 
                        { 
                            return true;
                        }
                    }
                }
                return false;
            }

        }

        private Texture2D t2dText;
        private Texture2D t2dFonkeltje32x32;

        private Texture2DExtra t2eText;

        /// <summary>
        /// Static, so all instances share it, and Particle's methods use it as the enclosing
        /// class's member.
        /// </summary>
        static Random random = new Random();

        private int startxpos, startypos;


  [DllImport("user32.dll", CharSet = CharSet.Auto)]
  public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

        public void Update()
        {
        }
        /// <summary>
        /// Walks every block, including invisible ones, so all particles keep moving. Each call
        /// pushes a particle through explodevec twice, so a distance of 100 becomes about 102. It
        /// then adds jitter of up to ±0.5 per axis and advances the flicker.
        /// </summary>
        public void UpdateExplosion(Vector2 v2center)
        { 
            for (int y = 0; y < t2eText.BlockCountY(); y++)
            {
                for (int x = 0; x < t2eText.BlockCountX(); x++)
                {
                    Particle p = paParticles.getParticle(x, y);

                    p.position = explodevec(p.position, v2center);
                    p.position = explodevec(p.position, v2center);
                    p.position = addrandomvec(p.position, 1.0f);
                    p.Tick();
                    paParticles.setParticle(x, y, p);

                } 
            }
        }

        Vector2 v2Pos16x16 = new Vector2(16.0f, 16.0f);

        clsSpriteBatch2 spriteBatch2 = new clsSpriteBatch2(null);

        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, Rectangle canvas, float visibility)
        {
            spriteBatch2.spritebatch = spriteBatch;

            // visibility is clamped to [0, 1] and scales every alpha, so 0 draws everything fully
            // transparent.
            if (visibility < 0) visibility = 0;
            if (visibility > 1) visibility = 1;

            spriteBatch.Begin();

            // Particle coordinates use a 600 by 400 layout, which is handed to clsSpriteBatch2
            // along with the canvas size and its top-left corner.
            Vector2 v2scalefrom = new Vector2(600, 400);
            Vector2 v2scaleto = new Vector2(canvas.Width, canvas.Height);
            Vector2 v2scaleoffset = new Vector2(canvas.Left, canvas.Top);
            spriteBatch2.SetNewScale(v2scalefrom, v2scaleto, v2scaleoffset);

            for (int y = 0; y < t2eText.BlockCountY(); y++)
            {
                for (int x = 0; x < t2eText.BlockCountX(); x++)
                {
                    Particle p = paParticles.getParticle(x, y);
                    if (p.visible)
                    { 
                        // draw sprite
                        Rectangle r = new Rectangle(x * t2eText.blocksize, y * t2eText.blocksize, t2eText.blocksize, t2eText.blocksize);

                        // Flicker alpha in 1..255 is scaled by visibility; for example, 255 at
                        // visibility 0.5 gives 127.
                        int ialpha = (int)(p.getColorAlphaOnly() * visibility);
                        Color color = new Color(ialpha, ialpha, ialpha, ialpha);
                        Vector2 v = p.position;
 
                        spriteBatch2.Draw(t2dText, v, r, color);
                    } 
                }
            }

            // Half a block (5 with blocksize 10) moves from a particle's top-left corner to its
            // block centre.
            float blocksize2 = t2eText.blocksize;
            blocksize2 /= 2;
            Vector2 add16x16 = new Vector2(blocksize2, blocksize2);

            // Sparkles ignore flicker and take their alpha from visibility alone.
            int ialpha2 = (int)(255 * visibility);

            Color color2 = new Color(ialpha2, ialpha2, ialpha2, ialpha2);


            for (int y = 0; y < t2eText.BlockCountY(); y++)
            {
                for (int x = 0; x < t2eText.BlockCountX(); x++)
                {
                    Particle p = paParticles.getParticle(x, y);
                    if (p.visible)
                    {  
                        // draw sprite
                        Vector2 v = p.position;

                        // Each visible particle gets a sparkle with a 2% chance per frame,
                        // independently, so roughly one in fifty sparkles in any frame.
                        if (random.NextDouble() < 0.02)
                        {
                            // The sparkle is placed 16 pixels up and left of the block centre on
                            // each axis.
                            spriteBatch2.Draw(t2dFonkeltje32x32, v - v2Pos16x16 + add16x16, color2);
                        }

                    } 
                }
            }
             
            spriteBatch.End();
        }


        /// <summary>
        /// Adds a uniform offset in [-size/2, size/2) to each axis independently; size 1 gives up
        /// to ±0.5.
        /// </summary>
        Vector2 addrandomvec(Vector2 v, float size)
        {
            Vector2 v2 = v;
            float size2 = size / 2;
            v2.X += (float)random.NextDouble() * size;
            v2.Y += (float)random.NextDouble() * size;
            v2.X -= size2;
            v2.Y -= size2; 
            return v2;
        }

        /// <summary>
        /// Moves a point slightly away from the centre: new distance is 10*(d/10)^1.0001 + 1, so d
        /// = 100 becomes about 101.0. A point exactly on the centre has no direction and stays
        /// where it is.
        /// </summary>
        Vector2 explodevec(Vector2 v, Vector2 center)
        {
            Vector2 v2 = v;
            v2 -= center;
            float origonaldist = v2.Length();
            if (origonaldist == 0) return v;
            // An exponent just above 1 makes the push grow slightly with distance, so particles
            // further out drift apart faster.
            float extrapower = 0.0001f;
            float newdistance = (float)Math.Pow(origonaldist / 10.0f, 1.0f + extrapower) * 10.0f + 1.0f;


            // Scaling the offset from the centre keeps its direction exactly and changes only its
            // length.
            float remapscale = newdistance / origonaldist;
            v2 *= remapscale;

            v2 += center;
            return v2;
        } 

        public void LoadContent(ContentManager Content, GraphicsDevice device, Texture2D nt2dFonkeltje32x32, Texture2D nt2dText, int xpos, int ypos)
        {
            t2dText = nt2dText;
            t2dFonkeltje32x32 = nt2dFonkeltje32x32;

            // Blocks are 10 pixels square, and the particle grid size follows from the texture
            // size by ceiling division.
            t2eText = new Texture2DExtra(t2dText, 10);

            paParticles = new ParticleArray(t2eText.BlockCountX(), t2eText.BlockCountY());

            // Kept so that InitPositions, which is public, can be called again to reassemble the
            // text at its start.
            startxpos = xpos;
            startypos = ypos;
            InitPositions();
        }

        public void InitPositions()
        {
            for (int y = 0; y < t2eText.BlockCountY(); y++)
            {
                for (int x = 0; x < t2eText.BlockCountX(); x++)
                {
                    Particle p = new Particle();
                    // Each particle starts at its block's pixel offset from (startxpos,
                    // startypos), so before any explosion the blocks together reproduce the text.
                    p.position = new Vector2(startxpos + x * t2eText.blocksize, startypos + y * t2eText.blocksize);
                    
                    // Visibility is fixed here; UpdateExplosion never changes it.
                    p.visible = t2eText.ParticleIsVisible(x, y);
                    p.Reset();

                    paParticles.setParticle(x, y, p);
                }
            }
        }

    }
}
