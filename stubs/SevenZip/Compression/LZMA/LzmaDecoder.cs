// Stand-in for the LZMA SDK's LZMA decoder, written from the LZMA format description
// (the 7-Zip/LZMA SDK can't be used here).
using System;
using System.IO;
using SevenZip.Compression.RangeCoder;

namespace SevenZip.Compression.LZMA
{
    /// <summary>
    /// Decodes a raw LZMA stream, as found after the 13-byte header of an .lzma ('alone') file.
    /// Damaged data raises DataErrorException.
    /// </summary>
    public class Decoder
    {
        const int kNumStates = 12;
        const int kNumPosBitsMax = 4;
        const int kNumPosStatesMax = 1 << kNumPosBitsMax;
        const int kNumLenToPosStates = 4;
        const int kNumPosSlotBits = 6;
        const int kEndPosModelIndex = 14;
        const int kNumFullDistances = 1 << (kEndPosModelIndex >> 1);
        const int kNumAlignBits = 4;
        const int kMatchMinLen = 2;
        const int kNumLowLenBits = 3;
        const int kNumMidLenBits = 3;
        const int kNumHighLenBits = 8;
        const int kNumLowLenSymbols = 1 << kNumLowLenBits;
        const int kNumMidLenSymbols = 1 << kNumMidLenBits;
        const uint kMinDictionarySize = 1 << 12;
        const uint kEndMarkerDistance = 0xFFFFFFFF;
        const int kFlushSize = 1 << 20;

        class LenDecoder
        {
            BitDecoder choice;
            BitDecoder choice2;
            readonly BitTreeDecoder[] lowCoder = new BitTreeDecoder[kNumPosStatesMax];
            readonly BitTreeDecoder[] midCoder = new BitTreeDecoder[kNumPosStatesMax];
            BitTreeDecoder highCoder = new BitTreeDecoder(kNumHighLenBits);

            public LenDecoder()
            {
                for (int i = 0; i < kNumPosStatesMax; i++)
                {
                    lowCoder[i] = new BitTreeDecoder(kNumLowLenBits);
                    midCoder[i] = new BitTreeDecoder(kNumMidLenBits);
                }
            }

            public void Init(int numPosStates)
            {
                choice.Init();
                choice2.Init();
                for (int i = 0; i < numPosStates; i++)
                {
                    lowCoder[i].Init();
                    midCoder[i].Init();
                }
                highCoder.Init();
            }

            /// <summary>
            /// Returns the match length minus kMatchMinLen.
            /// </summary>
            public uint Decode(RangeCoder.Decoder rangeDecoder, uint posState)
            {
                if (choice.Decode(rangeDecoder) == 0)
                {
                    return lowCoder[posState].Decode(rangeDecoder);
                }
                if (choice2.Decode(rangeDecoder) == 0)
                {
                    return kNumLowLenSymbols + midCoder[posState].Decode(rangeDecoder);
                }
                return kNumLowLenSymbols + kNumMidLenSymbols + highCoder.Decode(rangeDecoder);
            }
        }

        /// <summary>
        /// The dictionary: the last bytes written, kept in a circular buffer that grows up to the
        /// dictionary size, so small outputs do not need the whole dictionary in memory.
        /// </summary>
        class OutWindow
        {
            byte[] buffer;
            int capacity;
            int pos;
            int streamPos;
            bool full;
            Stream stream;

            public void Create(uint dictionarySize, long outSize, Stream outStream)
            {
                const int maxArrayLength = 0x7FFFFFC7;
                capacity = dictionarySize > maxArrayLength ? maxArrayLength : (int)dictionarySize;
                int initial = Math.Min(capacity, kFlushSize);
                if (outSize >= 0 && outSize < initial)
                {
                    initial = Math.Max((int)outSize, 16);
                }
                if (buffer == null || buffer.Length != initial)
                {
                    buffer = new byte[initial];
                }
                pos = 0;
                streamPos = 0;
                full = false;
                stream = outStream;
            }

            public void ReleaseStream()
            {
                stream = null;
            }

            /// <summary>
            /// How far back a match may reach: everything written so far, up to the dictionary.
            /// </summary>
            public int Available
            {
                get { return full ? buffer.Length : pos; }
            }

            public int Pending
            {
                get { return pos - streamPos; }
            }

            public void Flush()
            {
                int size = pos - streamPos;
                if (size > 0)
                {
                    stream.Write(buffer, streamPos, size);
                }
                streamPos = pos;
            }

            void OnBufferEnd()
            {
                Flush();
                if (buffer.Length < capacity)
                {
                    int newLength = (int)Math.Min((long)capacity, (long)buffer.Length * 2);
                    Array.Resize(ref buffer, newLength);
                }
                else
                {
                    pos = 0;
                    streamPos = 0;
                    full = true;
                }
            }

            public void PutByte(byte b)
            {
                buffer[pos++] = b;
                if (pos == buffer.Length)
                {
                    OnBufferEnd();
                }
            }

            /// <summary>
            /// The byte distance + 1 bytes back; distance must be below Available.
            /// </summary>
            public byte GetByte(uint distance)
            {
                int i = pos - (int)distance - 1;
                if (i < 0)
                {
                    i += buffer.Length;
                }
                return buffer[i];
            }

            /// <summary>
            /// Repeats length bytes from distance + 1 bytes back; distance must be below Available.
            /// </summary>
            public void CopyBlock(uint distance, int length)
            {
                int src = pos - (int)distance - 1;
                if (src < 0)
                {
                    src += buffer.Length;
                }
                for (; length > 0; length--)
                {
                    if (src == buffer.Length)
                    {
                        src = 0;
                    }
                    buffer[pos++] = buffer[src++];
                    if (pos == buffer.Length)
                    {
                        OnBufferEnd();
                    }
                }
            }
        }

        readonly RangeCoder.Decoder rangeDecoder = new RangeCoder.Decoder();
        readonly OutWindow outWindow = new OutWindow();

        readonly BitDecoder[] isMatchDecoders = new BitDecoder[kNumStates << kNumPosBitsMax];
        readonly BitDecoder[] isRepDecoders = new BitDecoder[kNumStates];
        readonly BitDecoder[] isRepG0Decoders = new BitDecoder[kNumStates];
        readonly BitDecoder[] isRepG1Decoders = new BitDecoder[kNumStates];
        readonly BitDecoder[] isRepG2Decoders = new BitDecoder[kNumStates];
        readonly BitDecoder[] isRep0LongDecoders = new BitDecoder[kNumStates << kNumPosBitsMax];
        readonly BitTreeDecoder[] posSlotDecoder = new BitTreeDecoder[kNumLenToPosStates];
        readonly BitDecoder[] posDecoders = new BitDecoder[1 + kNumFullDistances - kEndPosModelIndex];
        BitTreeDecoder posAlignDecoder = new BitTreeDecoder(kNumAlignBits);
        readonly LenDecoder lenDecoder = new LenDecoder();
        readonly LenDecoder repLenDecoder = new LenDecoder();
        BitDecoder[] literalDecoders;

        bool propertiesSet;
        int lc;
        int lp;
        int pb;
        uint dictionarySize;

        public Decoder()
        {
            for (int i = 0; i < kNumLenToPosStates; i++)
            {
                posSlotDecoder[i] = new BitTreeDecoder(kNumPosSlotBits);
            }
        }

        /// <summary>
        /// Takes the 5 property bytes of an .lzma header: (pb * 5 + lp) * 9 + lc, then the
        /// dictionary size as a little-endian 32-bit number.
        /// </summary>
        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < 5)
            {
                throw new InvalidParamException();
            }
            int d = properties[0];
            if (d >= 9 * 5 * 5)
            {
                throw new InvalidParamException();
            }
            lc = d % 9;
            d /= 9;
            lp = d % 5;
            pb = d / 5;
            uint dictSize = 0;
            for (int i = 0; i < 4; i++)
            {
                dictSize |= (uint)properties[1 + i] << (8 * i);
            }
            dictionarySize = Math.Max(dictSize, kMinDictionarySize);

            int numLiteralProbs = 0x300 << (lc + lp);
            if (literalDecoders == null || literalDecoders.Length != numLiteralProbs)
            {
                literalDecoders = new BitDecoder[numLiteralProbs];
            }
            propertiesSet = true;
        }

        void Init()
        {
            for (int i = 0; i < isMatchDecoders.Length; i++)
            {
                isMatchDecoders[i].Init();
                isRep0LongDecoders[i].Init();
            }
            for (int i = 0; i < kNumStates; i++)
            {
                isRepDecoders[i].Init();
                isRepG0Decoders[i].Init();
                isRepG1Decoders[i].Init();
                isRepG2Decoders[i].Init();
            }
            for (int i = 0; i < kNumLenToPosStates; i++)
            {
                posSlotDecoder[i].Init();
            }
            for (int i = 0; i < posDecoders.Length; i++)
            {
                posDecoders[i].Init();
            }
            posAlignDecoder.Init();
            lenDecoder.Init(1 << pb);
            repLenDecoder.Init(1 << pb);
            for (int i = 0; i < literalDecoders.Length; i++)
            {
                literalDecoders[i].Init();
            }
        }

        /// <summary>
        /// Decodes the LZMA stream at the current position of inStream into outStream.
        /// inSize caps the compressed bytes read (negative: no cap). outSize is the size of the
        /// decoded data, or -1 (any negative value) when unknown, in which case the stream must end
        /// with an end marker. With a known size an end marker may still end the data early.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize,
            ICodeProgress progress)
        {
            if (!propertiesSet)
            {
                throw new InvalidOperationException("SetDecoderProperties must be called before Code.");
            }
            if (inStream == null)
            {
                throw new ArgumentNullException("inStream");
            }
            if (outStream == null)
            {
                throw new ArgumentNullException("outStream");
            }

            outWindow.Create(dictionarySize, outSize, outStream);
            try
            {
                rangeDecoder.Init(inStream, inSize);
                Init();
                long written = DecodeBody(outSize < 0 ? -1 : outSize, progress);
                outWindow.Flush();
                if (progress != null)
                {
                    progress.SetProgress(rangeDecoder.Processed, written);
                }
            }
            finally
            {
                rangeDecoder.ReleaseStream();
                outWindow.ReleaseStream();
            }
        }

        long DecodeBody(long outSize, ICodeProgress progress)
        {
            RangeCoder.Decoder rc = rangeDecoder;
            OutWindow window = outWindow;
            bool sizeKnown = outSize >= 0;
            uint posStateMask = (1u << pb) - 1;
            uint literalPosMask = (1u << lp) - 1;
            int literalShift = 8 - lc;

            uint state = 0;
            uint rep0 = 0;
            uint rep1 = 0;
            uint rep2 = 0;
            uint rep3 = 0;
            long total = 0;
            bool onlyMarkerLeft = false;

            while (true)
            {
                // With a known size, the SDK's decoder stops as soon as that many bytes are out
                // and reads nothing more. This stub goes on to require either a range coder that
                // holds zero or an end marker, and any other symbol raises DataErrorException.
                if (sizeKnown && total == outSize)
                {
                    // A finished range coder holds zero; otherwise an end marker must follow.
                    if (rc.IsFinishedOK)
                    {
                        return total;
                    }
                    onlyMarkerLeft = true;
                }
                if (window.Pending >= kFlushSize)
                {
                    window.Flush();
                    if (progress != null)
                    {
                        progress.SetProgress(rc.Processed, total);
                    }
                }

                uint posState = (uint)total & posStateMask;
                if (isMatchDecoders[(state << kNumPosBitsMax) + posState].Decode(rc) == 0)
                {
                    if (onlyMarkerLeft)
                    {
                        throw new DataErrorException();
                    }
                    byte prevByte = total > 0 ? window.GetByte(0) : (byte)0;
                    uint litState = (((uint)total & literalPosMask) << lc) + ((uint)prevByte >> literalShift);
                    int probs = (int)(0x300 * litState);
                    uint symbol = 1;
                    if (state >= 7)
                    {
                        uint matchByte = window.GetByte(rep0);
                        do
                        {
                            uint matchBit = (matchByte >> 7) & 1;
                            matchByte <<= 1;
                            uint bit = literalDecoders[probs + (int)(((1 + matchBit) << 8) + symbol)].Decode(rc);
                            symbol = (symbol << 1) | bit;
                            if (matchBit != bit)
                            {
                                break;
                            }
                        }
                        while (symbol < 0x100);
                    }
                    while (symbol < 0x100)
                    {
                        symbol = (symbol << 1) | literalDecoders[probs + (int)symbol].Decode(rc);
                    }
                    window.PutByte((byte)symbol);
                    total++;
                    state = state < 4 ? 0 : (state < 10 ? state - 3 : state - 6);
                    continue;
                }

                uint len;
                if (isRepDecoders[state].Decode(rc) == 1)
                {
                    if (onlyMarkerLeft || total == 0)
                    {
                        throw new DataErrorException();
                    }
                    if (isRepG0Decoders[state].Decode(rc) == 0)
                    {
                        if (isRep0LongDecoders[(state << kNumPosBitsMax) + posState].Decode(rc) == 0)
                        {
                            // A single byte from rep0.
                            state = state < 7 ? 9u : 11u;
                            window.PutByte(window.GetByte(rep0));
                            total++;
                            continue;
                        }
                    }
                    else
                    {
                        uint distance;
                        if (isRepG1Decoders[state].Decode(rc) == 0)
                        {
                            distance = rep1;
                        }
                        else
                        {
                            if (isRepG2Decoders[state].Decode(rc) == 0)
                            {
                                distance = rep2;
                            }
                            else
                            {
                                distance = rep3;
                                rep3 = rep2;
                            }
                            rep2 = rep1;
                        }
                        rep1 = rep0;
                        rep0 = distance;
                    }
                    len = repLenDecoder.Decode(rc, posState);
                    state = state < 7 ? 8u : 11u;
                }
                else
                {
                    rep3 = rep2;
                    rep2 = rep1;
                    rep1 = rep0;
                    len = lenDecoder.Decode(rc, posState);
                    state = state < 7 ? 7u : 10u;
                    rep0 = DecodeDistance(len);
                    if (rep0 == kEndMarkerDistance)
                    {
                        // On the end marker, the SDK's decoder just stops. This stub also requires
                        // the range coder to hold zero and throws otherwise.
                        if (!rc.IsFinishedOK)
                        {
                            throw new DataErrorException();
                        }
                        return total;
                    }
                    if (onlyMarkerLeft || rep0 >= (uint)window.Available)
                    {
                        throw new DataErrorException();
                    }
                }

                int length = (int)len + kMatchMinLen;
                // A match that runs past a known size raises DataErrorException here, where the
                // SDK's decoder copies the whole match and stops after it.
                if (sizeKnown && outSize - total < length)
                {
                    throw new DataErrorException();
                }
                window.CopyBlock(rep0, length);
                total += length;
            }
        }

        uint DecodeDistance(uint len)
        {
            uint lenState = len < kNumLenToPosStates - 1 ? len : kNumLenToPosStates - 1;
            uint posSlot = posSlotDecoder[lenState].Decode(rangeDecoder);
            if (posSlot < 4)
            {
                return posSlot;
            }
            int numDirectBits = (int)(posSlot >> 1) - 1;
            uint distance = (2 | (posSlot & 1)) << numDirectBits;
            if (posSlot < kEndPosModelIndex)
            {
                return distance + BitTreeDecoder.ReverseDecode(posDecoders, distance - posSlot,
                    rangeDecoder, numDirectBits);
            }
            distance += rangeDecoder.DecodeDirectBits(numDirectBits - kNumAlignBits) << kNumAlignBits;
            return distance + posAlignDecoder.ReverseDecode(rangeDecoder);
        }
    }
}
