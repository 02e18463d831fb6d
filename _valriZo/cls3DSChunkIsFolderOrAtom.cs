/*
 * Sorts 16-bit chunk type codes into three fixed sets. Folders have a payload that is a run of
 * nested chunks. Atoms have a payload that is kept as raw bytes. Special folders only change how
 * cls3DSParser marks a chunk in its log. The constructor fills the three lists once, and each
 * query method is a plain membership test against one list. cls3DSParser holds one instance and
 * uses the folder and atom answers to choose between recursing into a chunk and storing its bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace _valriZo
{
    public class cls3DSChunkIsFolderOrAtom
    {
        /// <summary>
        /// Types whose payload the parser walks as consecutive child chunks that start right after
        /// the 6-byte header, with no data kept on the node itself.
        /// </summary>
        List<UInt16> lstChunktypeFolder = new List<UInt16>();
        /// <summary>
        /// Types whose whole payload, from the end of the header to the chunk end, is copied into
        /// the node's byte data without looking for children.
        /// </summary>
        List<UInt16> lstChunktypeAtom = new List<UInt16>();
        /// <summary>
        /// Types that get the '}' marker in the parser log; their content is read only if
        /// InvestigateChunk has a branch for that exact type.
        /// </summary>
        List<UInt16> lstChunktypeSpecialFolder = new List<UInt16>();

        /// <summary>
        /// The lists are never changed after construction. A type found in none of them gets the
        /// '?' marker and becomes a node with no children and no data, unless a type-specific
        /// branch reads it.
        /// </summary>
        public cls3DSChunkIsFolderOrAtom()
        {
            lstChunktypeSpecialFolder.Add(0x4000);
            lstChunktypeSpecialFolder.Add(0x4120);
            lstChunktypeSpecialFolder.Add(0x4600);
            lstChunktypeSpecialFolder.Add(0x4140);


            // Order within each list has no effect, because lookups only test membership.
            lstChunktypeFolder.Add(0x4D4D);
            lstChunktypeFolder.Add(0x3D3D);
            lstChunktypeFolder.Add(0xB000);
            lstChunktypeFolder.Add(0xAFFF);
            lstChunktypeFolder.Add(0xA010);
            lstChunktypeFolder.Add(0xA020);
            lstChunktypeFolder.Add(0xA030);
            lstChunktypeFolder.Add(0xA040);
            lstChunktypeFolder.Add(0xA041);
            lstChunktypeFolder.Add(0xA050);
            lstChunktypeFolder.Add(0xA052);
            lstChunktypeFolder.Add(0xA053);
            lstChunktypeFolder.Add(0xA084);
            lstChunktypeFolder.Add(0xA08C);
            lstChunktypeFolder.Add(0x2100);
            lstChunktypeFolder.Add(0x1200);
            lstChunktypeFolder.Add(0x3000);
            lstChunktypeFolder.Add(0xB005);
            lstChunktypeFolder.Add(0xB002);
            lstChunktypeFolder.Add(0xB001);
            lstChunktypeFolder.Add(0x4100);
            lstChunktypeFolder.Add(0xB004);
            lstChunktypeFolder.Add(0xB003);
            lstChunktypeFolder.Add(0xB006);
            lstChunktypeFolder.Add(0xB007);
            lstChunktypeFolder.Add(0xA200);
            lstChunktypeFolder.Add(0xA220);
            lstChunktypeFolder.Add(0xA230);

            // If a type were listed both here and in another list, InvestigateChunk would show the
            // atom marker for it, because the atom check runs last.
            lstChunktypeAtom.Add(0x3D3E);
            lstChunktypeAtom.Add(0x0002);
            lstChunktypeAtom.Add(0xA000);
            lstChunktypeAtom.Add(0x0011);
            lstChunktypeAtom.Add(0x0012);
            lstChunktypeAtom.Add(0xA100);
            lstChunktypeAtom.Add(0xA087);
            lstChunktypeAtom.Add(0x0030);
            lstChunktypeAtom.Add(0x0100);
            lstChunktypeAtom.Add(0x1400);
            lstChunktypeAtom.Add(0x1420);
            lstChunktypeAtom.Add(0x1450);
            lstChunktypeAtom.Add(0x1460);
            lstChunktypeAtom.Add(0x0010);
            lstChunktypeAtom.Add(0x0013);
            lstChunktypeAtom.Add(0x1100);
            lstChunktypeAtom.Add(0x1300);
            lstChunktypeAtom.Add(0x3010);
            lstChunktypeAtom.Add(0xB008);
            lstChunktypeAtom.Add(0xB009);
            lstChunktypeAtom.Add(0xB030);
            lstChunktypeAtom.Add(0xB010);
            lstChunktypeAtom.Add(0xB020);
            lstChunktypeAtom.Add(0xB025);
            lstChunktypeAtom.Add(0xB013);
            lstChunktypeAtom.Add(0xB020);
            lstChunktypeAtom.Add(0xB021);
            lstChunktypeAtom.Add(0xB015);
            lstChunktypeAtom.Add(0xB022);
            lstChunktypeAtom.Add(0xB00A);
            lstChunktypeAtom.Add(0x0001);
            lstChunktypeAtom.Add(0x4110);
            lstChunktypeAtom.Add(0x4160);
            lstChunktypeAtom.Add(0xB014);
            lstChunktypeAtom.Add(0x0031);
            lstChunktypeAtom.Add(0xB023);
            lstChunktypeAtom.Add(0xB024);
            lstChunktypeAtom.Add(0x0003);
            lstChunktypeAtom.Add(0x4700);
            lstChunktypeAtom.Add(0x4111);
            lstChunktypeAtom.Add(0x3080);
            lstChunktypeAtom.Add(0x2300);
            lstChunktypeAtom.Add(0x2200);
            lstChunktypeAtom.Add(0x1500);
            lstChunktypeAtom.Add(0xA240);
            lstChunktypeAtom.Add(0xA250);
            lstChunktypeAtom.Add(0xA081);
            lstChunktypeAtom.Add(0xA320);
            lstChunktypeAtom.Add(0xA324);
            lstChunktypeAtom.Add(0x1201);
            lstChunktypeAtom.Add(0xA08E);
            lstChunktypeAtom.Add(0xB027);
            lstChunktypeAtom.Add(0xB028);
            lstChunktypeAtom.Add(0x4165);
            lstChunktypeAtom.Add(0x3070);
            lstChunktypeAtom.Add(0x2302);
            lstChunktypeAtom.Add(0xA300);
            lstChunktypeAtom.Add(0xA351);
            lstChunktypeAtom.Add(0xA353);
            lstChunktypeAtom.Add(0xA364);
            lstChunktypeAtom.Add(0xA366);
            lstChunktypeAtom.Add(0xA368);
            lstChunktypeAtom.Add(0x4170);
            lstChunktypeAtom.Add(0xB011);
            lstChunktypeAtom.Add(0x1301);
            lstChunktypeAtom.Add(0xA08A);
            lstChunktypeAtom.Add(0xA252);
            lstChunktypeAtom.Add(0x4130);
            lstChunktypeAtom.Add(0x4150);
            lstChunktypeAtom.Add(0x4659);
            lstChunktypeAtom.Add(0x465A);
            lstChunktypeAtom.Add(0x465B);

        }

        /// <summary>
        /// A true result makes InvestigateChunk recurse before it tries any type-specific branch.
        /// </summary>
        public bool ChunkTypeIsFolder(UInt16 ctype)
        {
            return this.lstChunktypeFolder.Contains(ctype);
        }
        public bool ChunkTypeIsSpecialFolder(UInt16 ctype)
        {
            return this.lstChunktypeSpecialFolder.Contains(ctype);
        }
        /// <summary>
        /// InvestigateChunk tests this only after its type-specific branches, so those branches
        /// take precedence over storing the raw payload.
        /// </summary>
        public bool ChunkTypeIsAtom(UInt16 ctype)
        {
            return this.lstChunktypeAtom.Contains(ctype);
        }
    }
}
