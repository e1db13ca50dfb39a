// Stand-in for the LZMA SDK's range decoder, written from the LZMA format description
// (the 7-Zip/LZMA SDK can't be used here).
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
    /// <summary>
    /// Range decoder of an LZMA stream. Reads its input through its own buffer; running out of
    /// input is an error, as a whole stream never needs more bytes than it holds.
    /// </summary>
    class Decoder
    {
        public const uint kTopValue = 1u << 24;

        public uint Range;
        public uint Code;

        Stream stream;
        readonly byte[] buffer = new byte[1 << 16];
        int bufferPos;
        int bufferLength;
        long limit;
        long bytesFromStream;

        /// <summary>
        /// Starts decoding at the current position of the stream. inSize limits how many bytes
        /// are taken from it; a negative value means no limit.
        /// </summary>
        public void Init(Stream stream, long inSize)
        {
            this.stream = stream;
            bufferPos = 0;
            bufferLength = 0;
            limit = inSize;
            bytesFromStream = 0;

            Range = 0xFFFFFFFF;
            Code = 0;
            // The encoder always writes a zero byte first.
            if (ReadByte() != 0)
            {
                throw new DataErrorException();
            }
            for (int i = 0; i < 4; i++)
            {
                Code = (Code << 8) | ReadByte();
            }
            if (Code == Range)
            {
                throw new DataErrorException();
            }
        }

        /// <summary>
        /// Gives back the bytes read ahead but not used, when the stream can seek, and lets go of
        /// the stream.
        /// </summary>
        public void ReleaseStream()
        {
            if (stream != null)
            {
                int unused = bufferLength - bufferPos;
                if (unused > 0 && stream.CanSeek)
                {
                    stream.Seek(-unused, SeekOrigin.Current);
                }
                stream = null;
            }
            bufferPos = 0;
            bufferLength = 0;
        }

        /// <summary>
        /// Compressed bytes used so far.
        /// </summary>
        public long Processed
        {
            get { return bytesFromStream - (bufferLength - bufferPos); }
        }

        public bool IsFinishedOK
        {
            get { return Code == 0; }
        }

        public uint ReadByte()
        {
            if (bufferPos == bufferLength)
            {
                Fill();
            }
            return buffer[bufferPos++];
        }

        void Fill()
        {
            int want = buffer.Length;
            if (limit >= 0 && limit - bytesFromStream < want)
            {
                want = (int)(limit - bytesFromStream);
            }
            int n = want > 0 ? stream.Read(buffer, 0, want) : 0;
            if (n <= 0)
            {
                // The compressed data ends before the stream does.
                throw new DataErrorException();
            }
            bytesFromStream += n;
            bufferPos = 0;
            bufferLength = n;
        }

        public void Normalize()
        {
            if (Range < kTopValue)
            {
                Range <<= 8;
                Code = (Code << 8) | ReadByte();
            }
        }

        /// <summary>
        /// Decodes bits of probability one half, most significant first.
        /// </summary>
        public uint DecodeDirectBits(int numTotalBits)
        {
            uint result = 0;
            for (int i = numTotalBits; i > 0; i--)
            {
                Range >>= 1;
                uint bit = 0;
                if (Code >= Range)
                {
                    Code -= Range;
                    bit = 1;
                }
                if (Code >= Range)
                {
                    throw new DataErrorException();
                }
                result = (result << 1) | bit;
                Normalize();
            }
            return result;
        }
    }
}
