using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
namespace Qualetix
{
    /// <summary>
    /// All spectrum records of one song, in file order, which getReader treats as ascending time.
    /// </summary>
    public class clsFourrierReadWhole
    {
        private List<clsFourrierReader> readers = new List<clsFourrierReader>();

        /// <summary>
        /// Whole fourrier reader for a song
        /// </summary>
        public clsFourrierReadWhole(System.IO.BinaryReader a)
        {
            // Reads records until one reports end of stream.
            bool kb;
            do
            {
                clsFourrierReader nf = new clsFourrierReader(a);
                kb = nf.isok;
                if (kb) readers.Add(nf);
            } while (kb);
        }

        public void SaveMergedRangeToFile(System.IO.BinaryWriter writer, int rangestart, int rangeend)
        {
            foreach (clsFourrierReader ifr in readers)
            {
                float hr = ifr.GetRange(rangestart, rangeend);
                writer.Write(ifr.timepos);
                // Each output record uses the same layout a clsFourrierReader reads: time, count,
                // then a volume and angle pair.
                writer.Write(1); // 1 range
                writer.Write(hr); // range value
                writer.Write(0.0f); // range angle (not yet)
            }
        }


        /// <summary>
        /// Get the Accoustics reader for specified time position
        /// </summary>
        /// <param name="secpassed">Passed seconds of the song ..</param>
        /// <returns>fourrier reader, with timepos the next to the given position</returns>
        public clsFourrierReader getReader(float secpassed)
        {
            // Read the readers
            foreach (clsFourrierReader ifr in this.readers)
            {
                if (ifr.timepos > secpassed)
                {   // yes, it's greater than the current time we want ! 
                    // Set this the accoustics values of this.
                    return ifr;
                }
            }
            // No accoustic datas were found
            return null;
            
        }

        public clsFourrierReader getCurrentReader()
        {
            // Get time
            float secpassed = (float)MediaPlayer.PlayPosition.TotalSeconds;
            return getReader(secpassed);
        }
    }


    public class clsFourrierReader
    {
        public float timepos;
        public float[] resultVolume;
        public float[] resultAngle;
        public int length;


        /// <summary>
        /// Sums bins start through end inclusive; end is clipped to the last bin, and a start
        /// beyond the data gives 0.
        /// </summary>
        public float GetRange(int start, int end)
        {
            int bn = resultVolume.Length;
            if (start >= bn) return 0.0f;
            if (end >= bn) end = bn - 1;

            float f = 0.0f;
            for (int n = start; n <= end; n++)
            {
                f += resultVolume[n];
            }
            return f;
        }


        public float GetFullRange()
        {
            int bn = resultVolume.Length;

            float f = 0.0f;
            for (int n = 0; n < bn; n++)
            {
                f += resultVolume[n];
            }
            return f;
        }
        public bool isok;

        public clsFourrierReader(System.IO.BinaryReader a)
        {
            // At end of stream the record is marked not ok, which ends the loading loop in
            // clsFourrierReadWhole.
            if (a.BaseStream.Position >= a.BaseStream.Length)
            {
                isok = false;
                return;
            }
            isok = true;
            timepos = a.ReadSingle();
            length = a.ReadInt32();
            resultVolume = new float[length];
            resultAngle = new float[length];

            // Each bin is stored as a volume then an angle, interleaved.
            for (int n = 0; n < length; n++)
            {
                resultVolume[n] = a.ReadSingle();
                resultAngle[n] = a.ReadSingle();
            }


        }

    }
}
