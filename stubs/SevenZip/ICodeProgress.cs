// Stand-in for the LZMA SDK's ICodeProgress, written from the LZMA format description
// (the 7-Zip/LZMA SDK can't be used here).

namespace SevenZip
{
    public interface ICodeProgress
    {
        /// <summary>
        /// Reports how many compressed bytes have been read and how many bytes have been written.
        /// </summary>
        void SetProgress(long inSize, long outSize);
    }
}
