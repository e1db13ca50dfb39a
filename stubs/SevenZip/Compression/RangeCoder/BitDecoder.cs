// Stand-in for the LZMA SDK's adaptive bit model, written from the LZMA format description
// (the 7-Zip/LZMA SDK can't be used here).

namespace SevenZip.Compression.RangeCoder
{
    /// <summary>
    /// Probability (out of 2048) that the next bit is 0, adapted after every decoded bit.
    /// </summary>
    struct BitDecoder
    {
        public const int kNumBitModelTotalBits = 11;
        public const uint kBitModelTotal = 1u << kNumBitModelTotalBits;
        const int kNumMoveBits = 5;

        uint Prob;

        public void Init()
        {
            Prob = kBitModelTotal >> 1;
        }

        public uint Decode(Decoder rangeDecoder)
        {
            uint bound = (rangeDecoder.Range >> kNumBitModelTotalBits) * Prob;
            uint bit;
            if (rangeDecoder.Code < bound)
            {
                rangeDecoder.Range = bound;
                Prob += (kBitModelTotal - Prob) >> kNumMoveBits;
                bit = 0;
            }
            else
            {
                rangeDecoder.Range -= bound;
                rangeDecoder.Code -= bound;
                Prob -= Prob >> kNumMoveBits;
                bit = 1;
            }
            if (rangeDecoder.Range < Decoder.kTopValue)
            {
                rangeDecoder.Range <<= 8;
                rangeDecoder.Code = (rangeDecoder.Code << 8) | rangeDecoder.ReadByte();
            }
            return bit;
        }
    }
}
