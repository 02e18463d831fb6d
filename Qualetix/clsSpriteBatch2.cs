/*
 * Wraps a SpriteBatch so that positions in a design resolution map to screen space. SetNewScale
 * stores a per-axis scale and an offset. Draw maps each position by position*scale+add and passes
 * the same scale to SpriteBatch.Draw, so textures are resized to match. ConvertVector2 applies the
 * inverse mapping. Until SetNewScale runs, the mapping is the identity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Qualetix
{
    public class clsSpriteBatch2
    {


        public SpriteBatch spritebatch;
        Vector2 scale = Vector2.One;
        Vector2 add = Vector2.Zero;

        float rotation = 0f;
        float layerDepth = 0f;
        
        
        public clsSpriteBatch2(SpriteBatch usespritebatch)
        {
            this.spritebatch = usespritebatch;
        }



        public void SetNewScale(Vector2 originalsize, Vector2 destinationsize, Vector2 addposition)
        {
            // Example: original 1280x720, destination 1920x1080 and add (0,60) give a scale of
            // 1.5, so (100,100) draws at (150,210). ConvertVector2 maps (150,210) back to
            // (100,100).
            scale = new Vector2(destinationsize.X / originalsize.X, destinationsize.Y / originalsize.Y);
            add = addposition;

            
        }

        public Vector2 ConvertVector2(Vector2 pos)
        {
            return ((pos - add) / scale);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {

            // Uses the whole texture as the source.
            Rectangle sourcerectangle = texture.Bounds; // Texture real size, not sprite size patch
            Vector2 origin = Vector2.Zero; // Origin of rotation

            this.spritebatch.Draw(texture, position * scale + add, sourcerectangle, color, rotation, origin,
                scale, SpriteEffects.None, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle sourcerectangle, Color color)
        {

            Vector2 origin = Vector2.Zero; // Origin of rotation

            this.spritebatch.Draw(texture, position * scale + add, sourcerectangle, color, rotation, origin,
                scale, SpriteEffects.None, layerDepth);
        
        }

    }
}
