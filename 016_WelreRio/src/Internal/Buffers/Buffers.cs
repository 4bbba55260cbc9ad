/*
 * Declares an int pair and contracts for a disposable byte store and a block transform.
 */
namespace Internal.Buffers
{
    internal struct IntPair
    {
        public int First;
        public int Second;
    }

    internal interface IByteStore : System.IDisposable
    {
        int Length { get; }

        void Read(int index, out byte value);

        /// <summary>
        /// Write takes its byte by ref, so callers pass a variable, not a literal.
        /// </summary>
        void Write(int index, ref byte value);

        void Reset();

        IByteStore Clone();
    }

    internal interface IBlockTransform
    {
        int InputBlockSize { get; }

        int OutputBlockSize { get; }

        int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
    }
}
