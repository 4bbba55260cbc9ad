/*
 * Declares an int pair, a disposable byte buffer read and written one byte at a time by index, and
 * a block transform with fixed input and output block sizes.
 */
using System;

namespace Internal.Buffers
{
	internal struct IntPair
	{
		public int First;
		public int Second;
	}

	internal interface IByteBuffer : IDisposable
	{
		int Length { get; }

		void Read(int index, out byte value);

		/// <summary>
		/// The value is passed by ref, so callers must pass a variable, not a literal.
		/// </summary>
		void Write(int index, ref byte value);

		void Clear();

		IByteBuffer Clone();
	}

	internal interface IBlockTransform
	{
		int InputBlockSize { get; }

		int OutputBlockSize { get; }

		int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
	}
}
