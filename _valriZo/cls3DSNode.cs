using System;
using System.Collections.Generic;
using System.IO;

namespace _valriZo
{
    /// <summary>
    /// One chunk in the parsed tree. bdata is filled only for atoms and fixed-data chunks; sdata
    /// only for object block names.
    /// </summary>
    public class cls3DSNode
    {
        public UInt16 chunktype;
        public List<cls3DSNode> children = new List<cls3DSNode>();
        public bool hasbdata = false;
        public byte[] bdata;
        public string sdata;



        public byte[] getByteData()
        {
            // Returns null when no data was stored; check hasbdata first.
            return this.bdata;
        }

        public long getByteDataLength()
        {
            if (!this.hasbdata)
            {
                return 0;
            }

            return this.bdata.Length;
        }


        /// <summary>
        /// Gets the binaryreader based on the byte data that was saved in this node
        /// </summary>
        /// <returns>This function returns null if this node has no byte data.</returns>
        public BinaryReader getBinaryReader()
        {
            if (this.hasbdata)
                return new BinaryReader(new MemoryStream(this.bdata));
            else
                return null;
        }

        /// <summary>
        /// Gets the memory stream based on the byte data that was saved in this node
        /// </summary>
        /// <returns>This function returns null if this node has no byte data.</returns>
        public MemoryStream getMemoryStream()
        {
            if (this.hasbdata)
                return new MemoryStream(this.bdata);
            else
                return null;
        }

        /// <summary>
        /// Sets the bytearray on the info in the filestream (the info of this node), which will be saved in the this.bdata property.
        /// </summary>
        /// <param name="br">a binary reader filled with the file</param>
        /// <param name="startpos">startposition in the stream</param>
        /// <param name="endpos">endposition in the stream</param>
        public void setByteData(BinaryReader br, long startpos, long endpos)
        {
            // An empty or reversed range stores nothing and leaves hasbdata false.
            if (startpos >= endpos)
            {
                return;
            }

            br.BaseStream.Position = startpos;
            // The length is cast to int, so one chunk's data must stay under 2 GB.
            this.bdata = br.ReadBytes((int)(endpos - startpos));
            this.hasbdata = true;
        }

        /// <summary>
        /// Searches chunks inside chunks
        /// </summary>
        public List<cls3DSNode> getChildrenbyChunkType(UInt16 searchchunktype)
        {
            List<cls3DSNode> nodes = new List<cls3DSNode>();
            foreach (cls3DSNode item in this.children)
            {
                if (item.chunktype == searchchunktype)
                {
                    nodes.Add(item);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Searches chunks inside chunks
        /// </summary>
        public cls3DSNode getChildbyChunkType(UInt16 searchchunktype)
        {
            foreach (cls3DSNode item in this.children)
            {
                if (item.chunktype == searchchunktype)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches chunks inside chunks inside chunks (recursive). Returns just the first one
        /// </summary>
        public cls3DSNode getChildbyChunkTypeRecursive(UInt16 searchchunktype)
        {
            List<cls3DSNode> lst = this.getChildrenbyChunkTypeRecursive(searchchunktype);
            if (lst.Count > 0)
            {
                return lst[0];
            }
            return null;
        }
        /// <summary>
        /// Searches chunks inside chunks inside chunks (recursive)
        /// </summary>
        public List<cls3DSNode> getChildrenbyChunkTypeRecursive(UInt16 searchchunktype)
        {
            List<cls3DSNode> nodes = new List<cls3DSNode>();
            foreach (cls3DSNode item in this.children)
            {
                if (item.chunktype == searchchunktype)
                {
                    nodes.Add(item);
                }
                else
                {
                    // The search does not go below a matching node, so a match nested inside
                    // another match is not returned.
                    List<cls3DSNode> nodes2 = item.getChildrenbyChunkTypeRecursive(searchchunktype);
                    nodes.AddRange(nodes2);
                }
            }
            return nodes;
        }
    }
}
