using System;

namespace _valriZo
{
    /// <summary>
    /// Chunk types of the mesh data inside an object block (0x4000 / 0x4100).
    /// </summary>
    public static class _3DSConstants
    {
        public const UInt16 OBJECT_VERTICES = 0x4110;
        public const UInt16 OBJECT_FACES = 0x4120;
        public const UInt16 OBJECT_MAPPINGCOORDINATES = 0x4140;
        public const UInt16 OBJECT_MESH_MATRIX = 0x4160;
    }
}
