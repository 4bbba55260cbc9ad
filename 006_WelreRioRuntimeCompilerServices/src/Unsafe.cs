namespace WelreRio.Runtime.CompilerServices
{
    /// <summary>
    /// Contains generic, low-level functionality for manipulating pointers.
    /// </summary>
    public static unsafe partial class Unsafe
    {
        /// <summary>
        /// Adds a byte offset to the given reference.
        /// </summary>
        /// <typeparam name="T">The type of reference.</typeparam>
        /// <param name="source">The reference to add the offset to.</param>
        /// <param name="byteOffset">The byte offset to add.</param>
        public static ref T AddByteOffset<T>(ref T source, uint byteOffset) where T : unmanaged
        {
            return ref AddByteOffset(ref source, (System.IntPtr)(int)byteOffset);
        }

        /// <summary>
        /// Returns the pointer difference between origin and target pointer.
        /// </summary>
        /// <typeparam name="T">The type of reference</typeparam>
        /// <param name="origin">The origin reference</param>
        /// <param name="target">The target reference</param>
        public static nint ByteOffset<T>(ref T origin, ref T target) where T : unmanaged
        {
            // Both references are pinned so the collector cannot move either one between taking
            // the two addresses. The result is in bytes, not elements: for two adjacent int
            // elements, target minus origin is 4.
            fixed (T* tmp0 = &origin)
            fixed (T* tmp1 = &target)
                return (System.IntPtr)((byte*)tmp1 - (byte*)tmp0);
        }

        /// <summary>
        /// Reads a value of type <typeparamref name="T"/> from the given location without assuming architecture dependent alignment of the addresses.
        /// </summary>
        /// <typeparam name="T">The type of value to read.</typeparam>
        /// <param name="source">The location to read from.</param>
        public static T ReadUnaligned<T>(in byte source) where T : unmanaged
        {
            // This reads sizeof(T) bytes starting at source, so the caller must make sure that
            // many bytes are readable from that location.
            fixed (byte* tmp0 = &source)
                return *(T*)tmp0;
        }

        /// <summary>
        /// Writes a value of type <typeparamref name="T"/> to the given unaligned location.
        /// </summary>
        /// <typeparam name="T">The type of value to write.</typeparam>
        /// <param name="destination">The location to write to.</param>
        /// <param name="value">The value to write.</param>
        public static void WriteUnaligned<T>(ref byte destination, T value) where T : unmanaged
        {
            // This writes sizeof(T) bytes starting at destination, overwriting whatever is there,
            // so the caller must own that whole span.
            fixed (byte* tmp0 = &destination)
                *(T*)tmp0 = value;
        }

        /// <summary>
        /// Determines whether the specified reference is less than another specified reference.
        /// </summary>
        /// <typeparam name="T">The type of reference.</typeparam>
        /// <param name="left">The first reference to compare.</param>
        /// <param name="right">The second reference to compare.</param>
        public static bool IsAddressLessThan<T>(ref T left, ref T right) where T : unmanaged
        {
            // The addresses are compared as unsigned native integers so that high addresses order
            // correctly. Equal references return false here and in IsAddressGreaterThan.
            fixed (T* tmp0 = &left)
            fixed (T* tmp1 = &right)
                return (nuint)tmp0 < (nuint)tmp1;
        }

        /// <summary>
        /// Determines whether the specified reference is greater than another specified reference.
        /// </summary>
        /// <typeparam name="T">The type of reference.</typeparam>
        /// <param name="left">The first reference to compare.</param>
        /// <param name="right">The second reference to compare.</param>
        public static bool IsAddressGreaterThan<T>(ref T left, ref T right) where T : unmanaged
        {
            // This is the mirror of IsAddressLessThan, so both return false when left and right
            // refer to the same location.
            fixed (T* tmp0 = &left)
            fixed (T* tmp1 = &right)
                return (nuint)tmp0 > (nuint)tmp1;
        }

        /// <summary>
        /// Subtracts an element offset from the given reference.
        /// </summary>
        /// <typeparam name="T">The type of reference</typeparam>
        /// <param name="source">The reference to subtract the offset from.</param>
        /// <param name="elementOffset">The offset to subtract.</param>
        public static ref T Subtract<T>(ref T source, uint elementOffset) where T : unmanaged
        {
            return ref Subtract(ref source, (System.IntPtr)(int)elementOffset);
        }

        /// <summary>
        /// Copies a block of memory from one location to another without assuming architecture dependent alignment of the addresses.
        /// </summary>
        /// <param name="destination">The target address to copy to.</param>
        /// <param name="source">The source address to copy from.</param>
        /// <param name="byteCount">The number of bytes to copy.</param>
        public static void CopyBlockUnaligned(ref byte destination, ref byte source, uint byteCount)
        {
            // Buffer.MemoryCopy takes the source first, which is why the pinned pointers appear in
            // reverse order. Passing byteCount as the destination size means no larger bound is
            // checked. A byteCount of zero copies nothing.
            fixed (byte* tmp0 = &destination)
                fixed (byte* tmp1 = &source)
                    System.Buffer.MemoryCopy(tmp1, tmp0, byteCount, byteCount);
        }

        /// <summary>
        /// Bypasses definite assignment rules by taking advantage of <see langword="out"/> semantics.
        /// </summary>
        /// <typeparam name="T">The type of the variable to skip definite assignment for.</typeparam>
        /// <param name="value">The variable to skip definite assignment for.</param>
        public static void SkipInit<T>(out T value)
        {
            // Assigning default satisfies the out contract, so the caller always receives a zeroed
            // value rather than leftover contents.
            value = default;
        }
    }
}
