/*
 * Defines custom vertex layouts, plus small structs pairing a Song with a wait count or with its
 * spectrum reader. Each vertex struct lists its fields in declaration order, and its static
 * VertexElements array gives their byte offsets. Offsets follow the field sizes: Vector3 is 12
 * bytes, Color 4 and Vector2 8. Adding, removing or reordering a field means updating the offsets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Qualetix
{
    class clsVertexStructs
    {

        void empty() { }

    }

    public struct VertexPositionColorTexture2
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;

        public VertexPositionColorTexture2(Vector3 _Position, Color _Color, Vector2 _TextureCoordinate)
        {
            Position = _Position;
            Color = _Color;
            TextureCoordinate = _TextureCoordinate;
        }

        /// <summary>
        /// The offsets are 0, 12 and 16, for a vertex size of 24 bytes.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
        };

        /// <summary>
        /// Static initializers run in textual order, so VertexElements is already built when this
        /// line uses it; moving this declaration above the array would pass null.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(VertexElements);
    }


    public struct VertexPositionNormalTextureTangent
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Vector3 Tangent;
        public VertexPositionNormalTextureTangent(Vector3 _Position, Vector3 _Normal, Vector2 _TextureCoordinate, Vector3 _Tangent)
        {
            Position = _Position;
            Normal = _Normal;
            TextureCoordinate = _TextureCoordinate;
            Tangent = _Tangent;
        }

        /// <summary>
        /// Returns a new array with all of a followed by all of b; neither input is changed.
        /// </summary>
        public static VertexPositionNormalTextureTangent[] Merge(VertexPositionNormalTextureTangent[] a, VertexPositionNormalTextureTangent[] b)
        {
            VertexPositionNormalTextureTangent[] res = new VertexPositionNormalTextureTangent[a.Length + b.Length];
            for (int i = 0; i < a.Length; i++)
            {
                res[i] = a[i];
            }
            int p = a.Length;
            for (int i = 0; i < b.Length; i++)
            {
                res[p + i] = b[i];
            }
            return res;
        }

        /// <summary>
        /// Tangent is declared as a second texture coordinate channel (usage index 1) at offset 32,
        /// for a vertex size of 44 bytes.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(32, VertexElementFormat.Vector3, VertexElementUsage.TextureCoordinate, 1)
        };

        /// <summary>
        /// Depends on VertexElements being declared above it, because static initializers run in
        /// textual order.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(VertexElements);
    }



    public struct VertexPositionNormalTexture2
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public VertexPositionNormalTexture2(Vector3 _Position, Vector3 _Normal, Vector2 _TextureCoordinate)
        {
            Position = _Position;
            Normal = _Normal;
            TextureCoordinate = _TextureCoordinate;
        }

        /// <summary>
        /// The offsets are 0, 12 and 24, for a vertex size of 32 bytes.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
        };

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(VertexElements);
    }


    // STRUCTURES

    public struct SongWait
    {
        public Microsoft.Xna.Framework.Media.Song sng;
        /// <summary>
        /// clsVolumeChooser.Update lowers this by one per call and plays or stops the song when it
        /// reaches exactly zero. A start value of 1 acts on the next update.
        /// </summary>
        public int tickswait;

        public SongWait(Microsoft.Xna.Framework.Media.Song nsng, int ntickswait)
        {
            this.sng = nsng;
            this.tickswait = ntickswait;
        }
    }

   public struct SongPrecalced
    {
        public Microsoft.Xna.Framework.Media.Song sng;
        /// <summary>
        /// Holds the spectrum reader that goes with sng.
        /// </summary>
        public clsFourrierReadWhole fourrier;

        public SongPrecalced(Microsoft.Xna.Framework.Media.Song nsng, clsFourrierReadWhole nfourrier)
        {
            this.sng = nsng;
            this.fourrier = nfourrier;
        }
    }
}
