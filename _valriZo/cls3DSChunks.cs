/*
 * Maps 3DS chunk IDs to readable names and turns the payloads of several mesh chunks into lists,
 * counts and vectors. A static table is built once from a text block in which each line holds a
 * four-digit hex ID followed by a name. ConvertToName looks IDs up in that table, and each entry
 * is also written to a debug StringBuilder. Each node class takes a cls3DSNode and first checks
 * its chunktype. On a match it reads little-endian values from the node's BinaryReader in the
 * fixed order of that chunk's layout; on any other chunk it stays empty. The small structs hold
 * decoded points, faces and texture coordinates, and turn them into XNA vectors or debug text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace _valriZo
{
    /// <summary>
    /// Lookup from numeric chunk ID to name. Everything here is static, so the table is filled
    /// once, before the first use of any member of this class.
    /// </summary>
    static class cls3DSChunkToString
    {
        /// <summary>
        /// One entry per non-empty line of chunknames, in the order they appear. Lookups scan this
        /// list, so order decides which name wins if two lines share an ID.
        /// </summary>
        static List<CHUNKIDNAME> lstAlleNames = new List<CHUNKIDNAME>();
        /// <summary>
        /// Filled by the static constructor with one line per table entry, formatted as the decimal
        /// ID, a dash and the name. Reading this field from outside also triggers the constructor,
        /// so it is already filled at that point.
        /// </summary>
        public static StringBuilder sbDebug = new StringBuilder();

        /// <summary>
        /// One parsed table row: the uppercased hex text of the ID, its integer value and the name.
        /// </summary>
        struct CHUNKIDNAME
        {
            public string Sid;
            public int ID;
            public string Name;
        }

        /// <summary>
        /// Each line is four hex digits followed directly by the name, with no separator. Blank
        /// lines are allowed and are skipped. The name may be empty when a line holds only the four
        /// digits, and several IDs may carry the same name.
        /// </summary>
        static readonly string chunknames =
           @"0000Null
00010001
0002M3D_Version
0005M3D_KFVersion
0010Color_F
0011Color_24
0012Lin_Color_24
0013Lin_Color_F
0030Int_Percentage
0031Float_Percentage
0100Master_Scale
0995ChunkType
0996ChunkUnique
0997NotChunk
0998Container
0999IsChunk
0c3cC_SXP_SELFI_MASKDATA
1100BIT_MAP
1101USE_BIT_MAP
1200SOLID_BGND
1201USE_SOLID_BGND
1300V_GRADIENT
1301USE_V_GRADIENT
1400LO_SHADOW_BIAS
1410HI_SHADOW_BIAS
1420SHADOW_MAP_SIZE
1430SHADOW_SAMPLES
1440SHADOW_RANGE
1450SHADOW_FILTER
1460RAY_BIAS
1500O_CONSTS
2100AMBIENT_LIGHT
2200FOG
2201USE_FOG
2210FOG_BGND
2300DISTANCE_CUE
2301USE_DISTANCE_CUE
2302LAYER_FOG
2303USE_LAYER_FOG
2310DCUE_BGND
2d2dSMAGIC
2d3dLMAGIC
3000DEFAULT_VIEW
3010VIEW_TOP
3020VIEW_BOTTOM
3030VIEW_LEFT
3040VIEW_RIGHT
3050VIEW_FRONT
3060VIEW_BACK
3070VIEW_USER
3080VIEW_CAMERA
3090VIEW_WINDOW
3D3DData
3d3eMESH_VERSION
3daaMLI
3dc2PRJMagicNumber
3dffMATMagicNumber
4000OBJECT\
4010OBJ_HIDDEN
4011OBJ_VIS_LOFTER
4012OBJ_DOESNT_CAST
4013OBJ_MATTE
4014OBJ_FAST
4015OBJ_PROCEDURAL
4016OBJ_FROZEN
4017OBJ_DONT_RCVSHADOW
4100N_TRI_OBJECT
4110POINT_ARRAY
4111POINT_FLAG_ARRAY
4120FACE_ARRAY
412F
4130MSH_MAT_GROUP
4131OLD_MAT_GROUP
4140TEX_VERTS
4150SMOOTH_GROUP
4160MESH_MATRIX
4165MESH_COLOR
4170MESH_TEXTURE_INFO
4181PROC_NAME
4182PROC_DATA
4190MSH_BOXMAP
4400N_D_L_OLD
4500N_CAM_OLD
4600N_DIRECT_LIGHT
4610DL_SPOTLIGHT
4620DL_OFF
4625DL_ATTENUATE
4627DL_RAYSHAD
4630DL_SHADOWED
4640DL_LOCAL_SHADOW
4641DL_LOCAL_SHADOW2
4650DL_SEE_CONE
4651DL_SPOT_RECTANGULAR
4652DL_SPOT_OVERSHOOT
4653DL_SPOT_PROJECTOR
4654DL_EXCLUDE
4655DL_RANGE
4656DL_SPOT_ROLL
4657DL_SPOT_ASPECT
4658DL_RAY_BIAS
4659DL_INNER_RANGE
465aDL_OUTER_RANGE
465bDL_MULTIPLIER
4680N_AMBIENT_LIGHT
4700N_CAMERA
4710CAM_SEE_CONE
4720CAM_RANGES
4d4d3D
4f00HIERARCHY
4f10PARENT_OBJECT
4f20PIVOT_OBJECT
4f30PIVOT_LIMITS
4f40PIVOT_ORDER
4f50XLATE_RANGE
5000POLY_2D
5010SHAPE_OK
5011SHAPE_NOT_OK
5020SHAPE_HOOK
6000PATH_3D
6005PATH_MATRIX
6010SHAPE_2D
6020M_SCALE
6030M_TWIST
6040M_TEETER
6050M_FIT
6060M_BEVEL
6070XZ_CURVE
6080YZ_CURVE
6090INTERPCT
60a0DEFORM_LIMIT
6100USE_CONTOUR
6110USE_TWEEN
6120USE_SCALE
6130USE_TWIST
6140USE_TEETER
6150USE_FIT
6160USE_BEVEL
7000VIEWPORT_LAYOUT_OLD
7001VIEWPORT_LAYOUT
7010VIEWPORT_DATA_OLD
7011VIEWPORT_DATA
7012VIEWPORT_DATA_3
7020VIEWPORT_SIZE
7030NETWORK_VIEW
8000XDATA_SECTION
8001XDATA_ENTRY
8002XDATA_APPNAME
8003XDATA_STRING
8004XDATA_FLOAT
8005XDATA_DOUBLE
8006XDATA_SHORT
8007XDATA_LONG
8008XDATA_VOID
8009XDATA_GROUP
800aXDATA_RFU6
800bXDATA_RFU5
800cXDATA_RFU4
800dXDATA_RFU3
800eXDATA_RFU2
800fXDATA_RFU1
80f0PARENT_NAME


a000MAT_NAME
a010MAT_AMBIENT
a020MAT_DIFFUSE
a030MAT_SPECULAR
a040MAT_SHININESS
a041MAT_SHIN2PCT
a042MAT_SHIN3PCT
a050MAT_TRANSPARENCY
a052MAT_XPFALL
a053MAT_REFBLUR
a080MAT_SELF_ILLUM
a081MAT_TWO_SIDE
a082MAT_DECAL
a083MAT_ADDITIVE
a084MAT_SELF_ILPCT
a085MAT_WIRE
a086MAT_SUPERSMP
a087MAT_WIRESIZE
a088MAT_FACEMAP
a08aMAT_XPFALLIN
a08cMAT_PHONGSOFT
a08eMAT_WIREABS
a100MAT_SHADING
a200MAT_TEXMAP
a204MAT_SPECMAP
a210MAT_OPACMAP
a220MAT_REFLMAP
a230MAT_BUMPMAP
a240MAT_USE_XPFALL
a250MAT_USE_REFBLUR
a252MAT_BUMP_PERCENT
a300MAT_MAPNAME
a310MAT_ACUBIC
a320MAT_SXP_TEXT_DATA
a321MAT_SXP_TEXT2_DATA
a322MAT_SXP_OPAC_DATA
a324MAT_SXP_BUMP_DATA
a325MAT_SXP_SPEC_DATA
a326MAT_SXP_SHIN_DATA
a328MAT_SXP_SELFI_DATA
a32aMAT_SXP_TEXT_MASKDATA
a32cMAT_SXP_TEXT2_MASKDATA
a32eMAT_SXP_OPAC_MASKDATA
a330MAT_SXP_BUMP_MASKDATA
a332MAT_SXP_SPEC_MASKDATA
a334MAT_SXP_SHIN_MASKDATA
a336MAT_SXP_SELFI_MASKDATA
a338MAT_SXP_REFL_MASKDATA
a33aMAT_TEX2MAP
a33cMAT_SHINMAP
a33dMAT_SELFIMAP
a33eMAT_TEXMASK
a340MAT_TEX2MASK
a342MAT_OPACMASK
a344MAT_BUMPMASK
a346MAT_SHINMASK
a348MAT_SPECMASK
a34aMAT_SELFIMASK
a34cMAT_REFLMASK
a350MAT_MAP_TILINGOLD
a351MAT_MAP_TILING
a352MAT_MAP_TEXBLUR_OLD
a353MAT_MAP_TEXBLUR
a354MAT_MAP_USCALE
a356MAT_MAP_VSCALE
a358MAT_MAP_UOFFSET
a35aMAT_MAP_VOFFSET
a35cMAT_MAP_ANG
a360MAT_MAP_COL1
a362MAT_MAP_COL2
a364MAT_MAP_RCOL
a366MAT_MAP_GCOL
a368MAT_MAP_BCOL
afffMATERIALS

b000DATA
b001OBJECT\
b002OBJECT\
b003OBJECT\
b004OBJECT\TARGET\
b005OBJECT\
b006OBJECT\TARGET\
b007OBJECT\
b008KFSEG
b009KFCURTIME
b00aKFHDR
b010NODE_HDR
b011INSTANCE_NAME
b012PRESCALE
b013PIVOT
b014BOUNDBOX
b015MORPH_SMOOTH_ANGLE_RAD
b020POS_TRACK_TAG
b021ROT_TRACK_TAG
b022SCL_TRACK_TAG
b023FOV_TRACK_TAG
b024ROLL_TRACK_TAG
b025COL_TRACK_TAG
b026MORPH_TRACK_TAG
b027HOT_TRACK_TAG
b028FALL_TRACK_TAG
b029HIDE_TRACK_TAG
b030NODE_ID
c010C_MDRAWER
c020C_TDRAWER
c030C_SHPDRAWER
c040C_MODDRAWER
c050C_RIPDRAWER
c060C_TXDRAWER
c062C_PDRAWER
c064C_MTLDRAWER
c066C_FLIDRAWER
c067C_CUBDRAWER
c070C_MFILE
c080C_SHPFILE
c090C_MODFILE
c0a0C_RIPFILE
c0b0C_TXFILE
c0b2C_PFILE
c0b4C_MTLFILE
c0b6C_FLIFILE
c0b8C_PALFILE
c0c0C_TX_STRING
c0d0C_CONSTS
c0e0C_SNAPS
c0f0C_GRIDS
c100C_ASNAPS
c110C_GRID_RANGE
c120C_RENDTYPE
c130C_PROGMODE
c140C_PREVMODE
c150C_MODWMODE
c160C_MODMODEL
c170C_ALL_LINES
c180C_BACK_TYPE
c190C_MD_CS
c1a0C_MD_CE
c1b0C_MD_SML
c1c0C_MD_SMW
c1c3C_LOFT_WITH_TEXTURE
c1c4C_LOFT_L_REPEAT
c1c5C_LOFT_W_REPEAT
c1c6C_LOFT_UV_NORMALIZE
c1c7C_WELD_LOFT
c1d0C_MD_PDET
c1e0C_MD_SDET
c1f0C_RGB_RMODE
c200C_RGB_HIDE
c202C_RGB_MAPSW
c204C_RGB_TWOSIDE
c208C_RGB_SHADOW
c210C_RGB_AA
c220C_RGB_OVW
c230C_RGB_OVH
c23dCMAGIC
c240C_RGB_PICTYPE
c250C_RGB_OUTPUT
c253C_RGB_TODISK
c254C_RGB_COMPRESS
c255C_JPEG_COMPRESSION
c256C_RGB_DISPDEV
c259C_RGB_HARDDEV
c25aC_RGB_PATH
c25bC_BITMAP_DRAWER
c260C_RGB_FILE
c270C_RGB_OVASPECT
c271C_RGB_ANIMTYPE
c272C_RENDER_ALL
c273C_REND_FROM
c274C_REND_TO
c275C_REND_NTH
c276C_PAL_TYPE
c277C_RND_TURBO
c278C_RND_MIP
c279C_BGND_METHOD
c27aC_AUTO_REFLECT
c27bC_VP_FROM
c27cC_VP_TO
c27dC_VP_NTH
c27eC_REND_TSTEP
c27fC_VP_TSTEP
c280C_SRDIAM
c290C_SRDEG
c2a0C_SRSEG
c2b0C_SRDIR
c2c0C_HETOP
c2d0C_HEBOT
c2e0C_HEHT
c2f0C_HETURNS
c300C_HEDEG
c310C_HESEG
c320C_HEDIR
c330C_QUIKSTUFF
c340C_SEE_LIGHTS
c350C_SEE_CAMERAS
c360C_SEE_3D
c370C_MESHSEL
c380C_MESHUNSEL
c390C_POLYSEL
c3a0C_POLYUNSEL
c3a2C_SHPLOCAL
c3a4C_MSHLOCAL
c3b0C_NUM_FORMAT
c3c0C_ARCH_DENOM
c3d0C_IN_DEVICE
c3e0C_MSCALE
c3f0C_COMM_PORT
c400C_TAB_BASES
c410C_TAB_DIVS
c420C_MASTER_SCALES
c430C_SHOW_1STVERT
c440C_SHAPER_OK
c450C_LOFTER_OK
c460C_EDITOR_OK
c470C_KEYFRAMER_OK
c480C_PICKSIZE
c490C_MAPTYPE
c4a0C_MAP_DISPLAY
c4b0C_TILE_XY
c4c0C_MAP_XYZ
c4d0C_MAP_SCALE
c4e0C_MAP_MATRIX_OLD
c4e1C_MAP_MATRIX
c4f0C_MAP_WID_HT
c500C_OBNAME
c510C_CAMNAME
c520C_LTNAME
c525C_CUR_MNAME
c526C_CURMTL_FROM_MESH
c527C_GET_SHAPE_MAKE_FACES
c530C_DETAIL
c540C_VERTMARK
c550C_MSHAX
c560C_MSHCP
c570C_USERAX
c580C_SHOOK
c590C_RAX
c5a0C_STAPE
c5b0C_LTAPE
c5c0C_ETAPE
c5c8C_KTAPE
c5d0C_SPHSEGS
c5e0C_GEOSMOOTH
c5f0C_HEMISEGS
c600C_PRISMSEGS
c610C_PRISMSIDES
c620C_TUBESEGS
c630C_TUBESIDES
c640C_TORSEGS
c650C_TORSIDES
c660C_CONESIDES
c661C_CONESEGS
c670C_NGPARMS
c680C_PTHLEVEL
c690C_MSCSYM
c6a0C_MFTSYM
c6b0C_MTTSYM
c6c0C_SMOOTHING
c6d0C_MODICOUNT
c6e0C_FONTSEL
c6f0C_TESS_TYPE
c6f1C_TESS_TENSION
c700C_SEG_START
c705C_SEG_END
c710C_CURTIME
c715C_ANIMLENGTH
c720C_PV_FROM
c725C_PV_TO
c730C_PV_DOFNUM
c735C_PV_RNG
c740C_PV_NTH
c745C_PV_TYPE
c750C_PV_METHOD
c755C_PV_FPS
c765C_VTR_FRAMES
c770C_VTR_HDTL
c771C_VTR_HD
c772C_VTR_TL
c775C_VTR_IN
c780C_VTR_PK
c785C_VTR_SH
c790C_WORK_MTLS
c792C_WORK_MTLS_2
c793C_WORK_MTLS_3
c794C_WORK_MTLS_4
c7a1C_BGTYPE
c7b0C_MEDTILE
c7d0C_LO_CONTRAST
c7d1C_HI_CONTRAST
c7e0C_FROZ_DISPLAY
c7f0C_BOOLWELD
c7f1C_BOOLTYPE
c900C_ANG_THRESH
c901C_SS_THRESH
c903C_TEXTURE_BLUR_DEFAULT
ca00C_MAPDRAWER
ca01C_MAPDRAWER1
ca02C_MAPDRAWER2
ca03C_MAPDRAWER3
ca04C_MAPDRAWER4
ca05C_MAPDRAWER5
ca06C_MAPDRAWER6
ca07C_MAPDRAWER7
ca08C_MAPDRAWER8
ca09C_MAPDRAWER9
ca10C_MAPDRAWER_ENTRY
ca20C_BACKUP_FILE
ca21C_DITHER_256
ca22C_SAVE_LAST
ca23C_USE_ALPHA
ca24C_TGA_DEPTH
ca25C_REND_FIELDS
ca26C_REFLIP
ca27C_SEL_ITEMTOG
ca28C_SEL_RESET
ca29C_STICKY_KEYINF
ca2aC_WELD_THRESHOLD
ca2bC_ZCLIP_POINT
ca2cC_ALPHA_SPLIT
ca30C_KF_SHOW_BACKFACE
ca40C_OPTIMIZE_LOFT
ca42C_TENS_DEFAULT
ca44C_CONT_DEFAULT
ca46C_BIAS_DEFAULT
ca50C_DXFNAME_SRC
ca60C_AUTO_WELD
ca70C_AUTO_UNIFY
ca80C_AUTO_SMOOTH
ca90C_DXF_SMOOTH_ANG
caa0C_SMOOTH_ANG
cb00C_WORK_MTLS_5
cb01C_WORK_MTLS_6
cb02C_WORK_MTLS_7
cb03C_WORK_MTLS_8
cb04C_WORKMTL
cb10C_SXP_TEXT_DATA
cb11C_SXP_OPAC_DATA
cb12C_SXP_BUMP_DATA
cb13C_SXP_SHIN_DATA
cb20C_SXP_TEXT2_DATA
cb24C_SXP_SPEC_DATA
cb28C_SXP_SELFI_DATA
cb30C_SXP_TEXT_MASKDATA
cb32C_SXP_TEXT2_MASKDATA
cb34C_SXP_OPAC_MASKDATA
cb36C_SXP_BUMP_MASKDATA
cb38C_SXP_SPEC_MASKDATA
cb3aC_SXP_SHIN_MASKDATA
cb3eC_SXP_REFL_MASKDATA
cc00C_NET_USE_VPOST
cc10C_NET_USE_GAMMA
cc20C_NET_FIELD_ORDER
cd00C_BLUR_FRAMES
cd10C_BLUR_SAMPLES
cd20C_BLUR_DUR
cd30C_HOT_METHOD
cd40C_HOT_CHECK
cd50C_PIXEL_SIZE
cd60C_DISP_GAMMA
cd70C_FBUF_GAMMA
cd80C_FILE_OUT_GAMMA
cd82C_FILE_IN_GAMMA
cd84C_GAMMA_CORRECT
cd90C_APPLY_DISP_GAMMA
cda0C_APPLY_FBUF_GAMMA
cdb0C_APPLY_FILE_GAMMA
cdc0C_FORCE_WIRE
cdd0C_RAY_SHADOWS
cde0C_MASTER_AMBIENT
cdf0C_SUPER_SAMPLE
ce00C_OBJECT_MBLUR
ce10C_MBLUR_DITHER
ce20C_DITHER_24
ce30C_SUPER_BLACK
ce40C_SAFE_FRAME
ce50C_VIEW_PRES_RATIO
ce60C_BGND_PRES_RATIO
ce70C_NTH_SERIAL_NUM
d000VPDATA
d100P_QUEUE_ENTRY
d110P_QUEUE_IMAGE
d114P_QUEUE_USEIGAMMA
d120P_QUEUE_PROC
d130P_QUEUE_SOLID
d140P_QUEUE_GRADIENT
d150P_QUEUE_KF
d152P_QUEUE_MOTBLUR
d153P_QUEUE_MB_REPEAT
d160P_QUEUE_NONE
d180P_QUEUE_RESIZE
d185P_QUEUE_OFFSET
d190P_QUEUE_ALIGN
d1a0P_CUSTOM_SIZE
d210P_ALPH_NONE
d220P_ALPH_PSEUDO
d221P_ALPH_OP_PSEUDO
d222P_ALPH_BLUR
d225P_ALPH_PCOL
d230P_ALPH_C0
d231P_ALPH_OP_KEY
d235P_ALPH_KCOL
d238P_ALPH_OP_NOCONV
d240P_ALPH_IMAGE
d250P_ALPH_ALPHA
d260P_ALPH_QUES
d265P_ALPH_QUEIMG
d270P_ALPH_CUTOFF
d280P_ALPHANEG
d300P_TRAN_NONE
d310P_TRAN_IMAGE
d312P_TRAN_FRAMES
d320P_TRAN_FADEIN
d330P_TRAN_FADEOUT
d340P_TRANNEG
d400P_RANGES
d500P_PROC_DATA
f020POS_TRACK_TAG_KEY
f021ROT_TRACK_TAG_KEY
f022SCL_TRACK_TAG_KEY
f023FOV_TRACK_TAG_KEY
f024ROLL_TRACK_TAG_KEY
f025COL_TRACK_TAG_KEY
f026MORPH_TRACK_TAG_KEY
f027HOT_TRACK_TAG_KEY
f028FALL_TRACK_TAG_KEY
f110POINT_ARRAY_ENTRY
f111POINT_FLAG_ARRAY_ENTRY
f120FACE_ARRAY_ENTRY
f130MSH_MAT_GROUP_ENTRY
f140TEX_VERTS_ENTRY
f150SMOOTH_GROUP_ENTRY
ffffDUMMY";

        /// <summary>
        /// Field initializers run before this body, so lstAlleNames and sbDebug already exist when
        /// the loop adds to them.
        /// </summary>
        static cls3DSChunkToString()
        {
            // Removing carriage returns makes splitting on '\n' give the same lines whether the
            // source used CRLF or LF line endings.
            string names = chunknames.Replace("\r", "");

            foreach (string line in names.Split('\n'))
            {
                // Empty lines come from the blank separator lines and the last newline. Skipping
                // them keeps Substring from running on strings shorter than four characters.
                if (line != "")
                {
                    // The hex digits are uppercased only for the stored Sid text. Parsing with
                    // AllowHexSpecifier accepts both cases, so "a000" and "A000" give the same ID.
                    string sid = line.Substring(0, 4).ToUpper();
                    // Example: "a000MAT_NAME" gives sid "A000" and id 0xA000 = 40960. A non-hex
                    // character in the first four places would throw a FormatException here and
                    // fail the type initializer.
                    int id = int.Parse(sid, NumberStyles.AllowHexSpecifier);
                    // Everything after the fourth character is the name, so a line that is exactly
                    // four characters long yields an empty name.
                    string name = line.Substring(4);

                    CHUNKIDNAME chunkIDname = new CHUNKIDNAME();
                    chunkIDname.Sid = sid;
                    chunkIDname.ID = id;
                    chunkIDname.Name = name;
                    lstAlleNames.Add(chunkIDname);

                    // The ID is written in decimal, so the debug text for the example above reads
                    // "40960 - MAT_NAME".
                    sbDebug.AppendLine(id + " - " + name);
                }
            }
        }

        /// <summary>
        /// Returns the name of the first table entry whose ID equals id. The search is a linear
        /// scan of the list, for example 0x4110 returns "POINT_ARRAY".
        /// </summary>
        public static string ConvertToName(int id)
        {
            foreach (CHUNKIDNAME chunkIDname in lstAlleNames)
            {
                if (id == chunkIDname.ID)
                {
                    return chunkIDname.Name;
                }
            }

            // Any ID that is not in the table, including negative values, gives "?" rather than
            // null or an exception.
            return "?";
        }

    }


    /// <summary>
    /// One vertex position as read from a vertex list chunk, in file order x, y, z.
    /// </summary>
    public struct POINT3D
    {
        public float x;
        public float y;
        public float z;

        /// <summary>
        /// Debug text in the form "(x y z)". Float-to-string concatenation uses the current
        /// culture, so the decimal separator can be a comma on some systems.
        /// </summary>
        public string ToString2()
        {
            return "(" + x + " " + y + " " + z + ")";
        }

        /// <summary>
        /// Copies the three components into an XNA Vector3 without changing the axis order.
        /// </summary>
        public Vector3 Vector3()
        {
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// The four values of one triangle entry. The file stores them as 16-bit unsigned values, which
    /// are widened to long.
    /// </summary>
    public struct FACEINDICES
    {
        public long indexA;
        public long indexB;
        public long indexC;
        public long faceinfo;      // DREI Flags gefoljt vom Index des entgegengesetzten Dreieck 

        public string ToString2()
        {
            return "(" + indexA + " " + indexB + " " + indexC + " " + faceinfo + ")";
        }
    }

    /// <summary>
    /// One u, v pair from the mapping-coordinates chunk, in the same order as the vertex list.
    /// </summary>
    public struct TEXTURECOORDINATE
    {
        public float u;
        public float v;

        public string ToString2()
        {
            return "(" + u + " " + v + ")";
        }

        public Vector2 Vector2()
        {
            return new Vector2(u, v);
        }
    }

    // Chunk 4110 Vertexlist
    //
    // Struktur    C
    // --------------------------
    // long vertexcount
    //
    // Struktur POINT3D 02point3d.h    C
    // --------------------------
    // float x
    // float y
    // float z
    //
    public class cls3DSNode4110VertexList
    {
        /// <summary>
        /// Holds the 16-bit count read from the chunk, so it ranges from 0 to 65535. It stays 0
        /// when the node is some other chunk type.
        /// </summary>
        public long vertexcount;
        public List<POINT3D> vertices = new List<POINT3D>();

        /// <summary>
        /// Reads a two-byte count and then count × 12 bytes of floats. For example, a count of 3
        /// consumes 2 + 36 = 38 bytes. If the chunk is shorter than the count says, the
        /// BinaryReader throws EndOfStreamException.
        /// </summary>
        public cls3DSNode4110VertexList(cls3DSNode node)
        {
            // A mismatched chunk still yields an object, with vertexcount 0 and an empty list, so
            // callers must check the type themselves or accept empty results.
            if (node.chunktype != _3DSConstants.OBJECT_VERTICES)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();

            vertexcount = mempos.ReadUInt16();
            // Each vertex is built from three consecutive singles. The reading order x, y, z must
            // match the file layout, or the components land on the wrong axes.
            for (int n = 0; n < vertexcount; n++)
            {
                POINT3D vertex;
                vertex.x = mempos.ReadSingle();
                vertex.y = mempos.ReadSingle();
                vertex.z = mempos.ReadSingle();
                vertices.Add(vertex);
            }
        }
    }

    // Chunk 4120 Facelist
    //
    // Struktur    C
    // --------------------------
    // long facecount
    //
    // Struktur FACEINDICES 02faceindices.h    C
    // --------------------------
    // long indexA 
    // long indexB
    // long indexC
    // long faceinfo      // DREI Flags gefolgt vom Index des entgegengesetzten Dreiecks
    //
    public class cls3DSNode4120FaceList
    {
        /// <summary>
        /// The 16-bit face count from the chunk header, or 0 for a chunk of another type.
        /// </summary>
        public long facecount;

        public List<FACEINDICES> faces = new List<FACEINDICES>();

        /// <summary>
        /// Each face takes 8 bytes: three corner indices and a flags value, all unsigned 16-bit.
        /// For example, a count of 2 reads 2 + 16 = 18 bytes. Any bytes after the last face are
        /// left unread.
        /// </summary>
        public cls3DSNode4120FaceList(cls3DSNode node)
        {
            // nur fr Chunk 4120 vorhanden
            if (node.chunktype != _3DSConstants.OBJECT_FACES)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();

            facecount = mempos.ReadUInt16();

            for (int n = 0; n < facecount; n++)
            {
                FACEINDICES faceindices;
                faceindices.indexA = mempos.ReadUInt16();
                faceindices.indexB = mempos.ReadUInt16();
                faceindices.indexC = mempos.ReadUInt16();
                // The fourth value must be read even if it is never used, because the next face
                // starts right after it.
                faceindices.faceinfo = mempos.ReadUInt16();

                faces.Add(faceindices);
            }
        }
    }

    // Chunk 4130 Material for face
    //
    // Struktur MATERIAL    C
    // --------------------------
    // string material name
    // long facecount
    // n x face indices
    //
    public class cls3DSNode4130FaceMaterials
    {
        // Materialanzahl vorhanden. 4130 Chunks abhngig von Zahl der Materialien im Mesh
        public string materialname;
        /// <summary>
        /// The number of face indices that follow the name, read as an unsigned 16-bit value.
        /// </summary>
        public long facecount;
        /// <summary>
        /// Positions into the face list of the same mesh, in the order they appear in the chunk.
        /// </summary>
        public List<long> faceindices = new List<long>();

        /// <summary>
        /// Layout: a zero-terminated name, a 16-bit count, then count 16-bit face indices. For
        /// example, name "A", a count of 2 and two indices take 2 + 2 + 4 = 8 bytes.
        /// </summary>
        public cls3DSNode4130FaceMaterials(cls3DSNode node)
        {
            // nur fr Chunk 4130 vorhanden
            if (node.chunktype != 0x4130)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();

            // Materialname; Stringende durch '\0' gekennzeichnet
            byte b;
            // The loop consumes the terminating zero byte as well, so the count is read from the
            // byte right after it. If the first byte is zero, materialname keeps its default of
            // null.
            do
            {
                b = mempos.ReadByte();
                if (b != 0)
                {
                    // Each byte becomes the char with the same code (0–255), so multi-byte
                    // encodings are not decoded.
                    materialname += (char)b;
                }
            } while (b != 0);

            facecount = mempos.ReadUInt16();
            for (int n = 0; n < facecount; n++)
            {
                long faceindex = mempos.ReadUInt16();
                faceindices.Add(faceindex);
            }
        }
    }

    // Chunk 4140 Coordinates for texture
    //
    // Struktur TEXTURECOORDINATE C
    // --------------------------
    // long vertexcount
    //
    // Struktur TEXTURECOORDINATE 02tc.h C
    // --------------------------
    // float u    C
    // float v    C
    //
    public class cls3DSNode4140VertexMappingCoordinates
    {
        /// <summary>
        /// The 16-bit count of u, v pairs, or 0 for a chunk of another type.
        /// </summary>
        public long vertexcount;
        public List<TEXTURECOORDINATE> vertextexturecoordinates = new List<TEXTURECOORDINATE>();

        /// <summary>
        /// Reads a two-byte count and then 8 bytes per vertex for the two floats. For example, a
        /// count of 4 reads 2 + 32 = 34 bytes.
        /// </summary>
        public cls3DSNode4140VertexMappingCoordinates(cls3DSNode node)
        {
            // nur fr Chunk 4140 vorhanden
            if (node.chunktype != _3DSConstants.OBJECT_MAPPINGCOORDINATES)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();

            vertexcount = mempos.ReadUInt16();

            for (int n = 0; n < vertexcount; n++)
            {
                TEXTURECOORDINATE texturecoordinate;
                texturecoordinate.u = mempos.ReadSingle();
                texturecoordinate.v = mempos.ReadSingle();
                vertextexturecoordinates.Add(texturecoordinate);
            }
        }
    }

    // Chunk 4150 Smoothing group information per face
    //
    // Struktur C
    // --------------------------
    // long facecount
    //
    public class cls3DSNode4150FaceSmoothGroup
    {
        /// <summary>
        /// Taken from the stream length rather than read from the chunk, so it is the number of
        /// whole 4-byte values available.
        /// </summary>
        public long facecount;
        public List<long> facesmoothgroups = new List<long>();

        /// <summary>
        /// This chunk has no count header. Every four bytes of the stream are read as one unsigned
        /// 32-bit group value.
        /// </summary>
        public cls3DSNode4150FaceSmoothGroup(cls3DSNode node)
        {
            // nur fr Chunk 4150 vorhanden
            if (node.chunktype != 0x4150)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();

            // Integer division drops any leftover bytes. For example, a 42-byte stream gives 10
            // values and leaves 2 bytes unread, and an empty stream gives 0.
            facecount = mempos.BaseStream.Length / 4;

            for (int n = 0; n < facecount; n++)
            {
                // The uint is stored as a long, so all 32 bits are kept without a sign change.
                long facesmoothgroup = mempos.ReadUInt32();
                facesmoothgroups.Add(facesmoothgroup);
            }
        }
    }

    // Chunk 4160 Mesh matrix
    //
    // Struktur C
    // --------------------------
    //    float Xaxis.x;
    //    float Xaxis.y;
    //    float Xaxis.z;
    //    float Yaxis.x;
    //    float Yaxis.y;
    //    float Yaxis.z;
    //    float Zaxis.x;
    //    float Zaxis.y;
    //    float Zaxis.z;
    //    float Origin.x;
    //    float Origin.y;
    //    float Origin.z;
    public class cls3DSNode4160MeshMatrix
    {
#pragma warning disable 0649
        /// <summary>
        /// The three axis vectors and the origin stay at Vector3.Zero when the chunk type differs
        /// or the data is too short.
        /// </summary>
        public Vector3 Xaxis;
        public Vector3 Yaxis;
        public Vector3 Zaxis;
        public Vector3 Origin;
#pragma warning restore 0649

        /// <summary>
        /// Reads twelve floats in file order: the X, Y and Z axes, then the origin, three
        /// components each.
        /// </summary>
        public cls3DSNode4160MeshMatrix(cls3DSNode node)
        {
            // nur fr Chunk 4160 vorhanden
            if (node.chunktype != _3DSConstants.OBJECT_MESH_MATRIX)
            {
                return;
            }

            BinaryReader mempos = node.getBinaryReader();
            // Twelve singles need 48 bytes. With fewer, the constructor returns before any read,
            // and all four vectors stay zero rather than partly filled.
            if (mempos.BaseStream.Length < 12 * 4)
            {
                // some files contain a shorter chunk here
                return;
            }

            // These three locals are reused for each group of three floats before that group is
            // packed into the matching Vector3.
            float x, y, z;

            x = mempos.ReadSingle();
            y = mempos.ReadSingle();
            z = mempos.ReadSingle();
            Xaxis = new Vector3(x, y, z);

            x = mempos.ReadSingle();
            y = mempos.ReadSingle();
            z = mempos.ReadSingle();
            Yaxis = new Vector3(x, y, z);

            x = mempos.ReadSingle();
            y = mempos.ReadSingle();
            z = mempos.ReadSingle();
            Zaxis = new Vector3(x, y, z);

            x = mempos.ReadSingle();
            y = mempos.ReadSingle();
            z = mempos.ReadSingle();
            Origin = new Vector3(x, y, z);
        }
    }
}
