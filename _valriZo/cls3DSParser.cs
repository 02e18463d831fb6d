/*
 * Reads a chunked binary file from a BinaryReader into a tree of cls3DSNode objects under
 * mainnode, and appends one indented line per chunk to sbDebug. Parse checks the stream size and
 * the first type code, then starts InvestigateChunk on the whole stream. InvestigateChunk reads
 * one header, attaches a node and decides how to read the payload. InvestigateChunkSubNodes walks
 * a byte range as consecutive chunks and calls back into InvestigateChunk for each one, keeping
 * every child range inside its parent's range.
 */
using System;
using System.IO;
using System.Text;


namespace _valriZo
{
    public class cls3DSParser
    {
        /// <summary>
        /// Parse reports its two rejections here instead of throwing, so callers must read this to
        /// tell a rejected file from an empty tree.
        /// </summary>
        public StringBuilder sbDebug = new StringBuilder();
        /// <summary>
        /// Parse does not reset this node, so each successful call adds one more root chunk to its
        /// children.
        /// </summary>
        public cls3DSNode mainnode = new cls3DSNode();

        cls3DSChunkIsFolderOrAtom chunkfolderatom = new cls3DSChunkIsFolderOrAtom();


        public void Parse(BinaryReader br)
        {
            // Six bytes is the smallest chunk: a 2-byte type plus a 4-byte length.
            if (br.BaseStream.Length < 6)
            {
                this.sbDebug.AppendLine("Error: Invalid file size (less than 6)");
                return;
            }

            br.BaseStream.Position = 0;
            UInt16 id = br.ReadUInt16();
            // 19789 is 0x4D4D, which is in the folder list, so the root chunk is walked as a
            // folder.
            if (id != 19789)
            {
                this.sbDebug.AppendLine("Error: Invalid main chunk.");
                return;
            }

            // The root range ends at the stream length, not at the root's declared length, so any
            // bytes after the root chunk are still scanned as its children.
            this.InvestigateChunk(this.mainnode, br, 0, 0, br.BaseStream.Length);
        }

        void InvestigateChunk(cls3DSNode parent, BinaryReader br, long indentation, long startpos, long endpos)
        {
            if ((endpos - startpos) < 6)
            {
                return;
            }

            br.BaseStream.Position = startpos;

            UInt16 chunkType = br.ReadUInt16();
            UInt32 chunkLength = br.ReadUInt32();
            long posAfterChunkHeader = startpos + 6;

            // The checks run in sequence and each match overwrites the marker, so the last
            // matching set decides it.
            char chartypefolder = '?';
            if (this.chunkfolderatom.ChunkTypeIsFolder(chunkType))
            {
                chartypefolder = '>';
            }
            if (this.chunkfolderatom.ChunkTypeIsSpecialFolder(chunkType))
            {
                chartypefolder = '}';
            }
            if (this.chunkfolderatom.ChunkTypeIsAtom(chunkType))
            {
                chartypefolder = '#';
            }

            string indentationWidth = cls3DSParser.RepeatString(" ", indentation);
            this.sbDebug.AppendLine(indentationWidth + chartypefolder + " " + chunkType.ToHex() + " (name:" + cls3DSChunkToString.ConvertToName(chunkType) + ") (innerlen:" + (chunkLength - 6) + ") (startpos:" + startpos + ")");


            cls3DSNode thisNode = new cls3DSNode();
            parent.children.Add(thisNode);
            thisNode.chunktype = chunkType;


            if (posAfterChunkHeader >= endpos)
            {
                return;
            }


            // This check runs before the type-specific branches, so a folder type never reaches
            // them.
            if (this.chunkfolderatom.ChunkTypeIsFolder(chunkType))
            {
                this.InvestigateChunkSubNodes(thisNode, br, indentation, posAfterChunkHeader, endpos);
                return;
            }


            if ((chunkType == 0x4000)) //CHUNK_OBJBLOCK
            {
                //Name of the object block
                br.BaseStream.Position = posAfterChunkHeader;
                String st = "";
                char charbuf = ' ';
                byte buf = 1;

                // Reads until a zero byte or the chunk end. The counter also steps past the
                // terminator, so for "Box" followed by a zero byte, the sub-chunks start 4 bytes
                // after the header.
                while ((posAfterChunkHeader < endpos) && (buf != 0))
                {
                    buf = br.ReadByte();
                    charbuf = Convert.ToChar(buf);

                    if (buf != 0)
                    {
                        st += charbuf;
                    }
                    posAfterChunkHeader++;
                }

                thisNode.sdata = st;
                this.sbDebug.AppendLine(indentationWidth + "  (value:" + st + ")");

                this.InvestigateChunkSubNodes(thisNode, br, indentation, posAfterChunkHeader, endpos);
                return;
            }

            //Face list
            if (chunkType == _3DSConstants.OBJECT_FACES)
            {
                if ((endpos - posAfterChunkHeader) < 2)
                {
                    return;
                }

                br.BaseStream.Position = posAfterChunkHeader;
                long facecount = br.ReadUInt16();
                // A 2-byte count is followed by four UInt16 values per entry, so 3 entries take 2
                // + 24 = 26 bytes. The stored data keeps the count at its front.
                long readlength = 2 + facecount * 4 * 2;
                // If the count overruns the chunk, the stored bytes stop at endpos, and the
                // sub-chunk scan starts past endpos, where it returns at once.
                long readendpos = Math.Min(posAfterChunkHeader + readlength, endpos);

                thisNode.setByteData(br, posAfterChunkHeader, readendpos);
                this.InvestigateChunkSubNodes(thisNode, br, indentation, posAfterChunkHeader + readlength, endpos);
                return;
            }

            if (chunkType == 0x4600)
            {
                if ((endpos - posAfterChunkHeader) < 12)
                {
                    return;
                }
                long readlength = 4*3;
                long readendpos = Math.Min(posAfterChunkHeader + readlength, endpos);

                thisNode.setByteData(br, posAfterChunkHeader, readendpos);
                this.InvestigateChunkSubNodes(thisNode, br, indentation, posAfterChunkHeader + (4 * 3), endpos);
                return;
            }

            //Texture mapping coordinates
            if (chunkType == _3DSConstants.OBJECT_MAPPINGCOORDINATES)
            {
                if ((endpos - posAfterChunkHeader) < 2)
                {
                    return;
                }

                br.BaseStream.Position = posAfterChunkHeader;
                long vertexcount = br.ReadUInt16();
                // Two 4-byte values per vertex follow the count, so 10 vertices take 2 + 80 = 82
                // bytes.
                long readlength = 2 + vertexcount * 2 * 4;
                long readendpos = Math.Min(posAfterChunkHeader + readlength, endpos);

                thisNode.setByteData(br, posAfterChunkHeader, readendpos);
                this.InvestigateChunkSubNodes(thisNode, br, indentation, posAfterChunkHeader + readlength, endpos);
                return;
            }


            if (this.chunkfolderatom.ChunkTypeIsAtom(chunkType))
            {
                //this item has no sub-nodes.Save byte array
                thisNode.setByteData(br, startpos + 6, endpos);
                return;
            }

            // Unknown types, and special folders without a branch above, keep an empty node; the
            // caller still skips by the declared size.
            return;
        }

        void InvestigateChunkSubNodes(cls3DSNode currentnode, BinaryReader br, long indentation, long startpos, long endpos)
        {
            long itemstartpos = startpos;
            do
            {
                if ((endpos - itemstartpos) < 6)
                {
                    return;
                }

                br.BaseStream.Position = itemstartpos;

                UInt16 chunkType = br.ReadUInt16();
                UInt32 chunkSize = br.ReadUInt32();

                // A declared size below 6 would fail to move past the header, and a size of 0
                // would never advance at all, so scanning stops here.
                if (chunkSize < 6)
                {
                    return;
                }

                long posAfterChunk = itemstartpos + chunkSize;


                // Clamping to the parent's end keeps an oversized child from reading past its
                // parent's range.
                this.InvestigateChunk(currentnode, br, indentation + 1, itemstartpos, Math.Min(endpos, posAfterChunk));
                // The loop advances by the declared size, not by the bytes the child actually
                // read.
                itemstartpos += chunkSize;

            }
            while (itemstartpos < endpos);
        }




        public static string RepeatString(string j, long count)
        {
            string res = "";
            for (int x = 0; x < count; x++)
            {
                res += j;
            }
            return res;
        }
    }


}
