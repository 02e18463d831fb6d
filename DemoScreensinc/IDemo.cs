/*
 * Contract for a demo screen: Init loads content between two positions, Update advances it each
 * tick given the door state, Render draws it, and FadeOut takes a tick count.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Qualetix;
using Microsoft.Xna.Framework;

namespace DemoScreensinc
{
    public interface IDemo
    {
        void Update(bool doorisopen);
        void FadeOut(int fadeoutticks);
        void Init(Vector3 pos1, Vector3 pos2, ContentManager Content, GraphicsDevice device);
        void Render(GraphicsDevice device, clsAspect aspect, Matrix projection, Matrix view, bool doorisopen, clsVolumeChooser volumechooser);
    }
}
