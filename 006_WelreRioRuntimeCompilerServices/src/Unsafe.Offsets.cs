namespace WelreRio.Runtime.CompilerServices
{
    public static unsafe partial class Unsafe
    {
        /// <summary>
        /// Adds a byte offset to the given reference.
        /// </summary>
        public static ref T AddByteOffset<T>(ref T source, System.IntPtr byteOffset) where T : unmanaged
        {
            fixed (T* tmp0 = &source)
                return ref *(T*)((byte*)tmp0 + (nint)byteOffset);
        }

        /// <summary>
        /// Subtracts an element offset from the given reference.
        /// </summary>
        public static ref T Subtract<T>(ref T source, System.IntPtr elementOffset) where T : unmanaged
        {
            fixed (T* tmp0 = &source)
                return ref *(tmp0 - (nint)elementOffset);
        }
    }
}
