/*
 * Rescales an unsigned 96-bit integer, stored in place as three consecutive 32-bit words from low
 * to high, by a power of ten. Lowering the scale divides and truncates, and raising the scale
 * multiplies. The work is done in steps of at most 10^9, so every intermediate result fits in a
 * ulong.
 */
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
    public static class NumericScaleChanger
    {
        /// <summary>
        /// Entries 0 to 9 hold 10^0 to 10^9, and index 9 is the largest step used.
        /// </summary>
        private static readonly uint[] powerValue = {1,
                                                     10,
                                                     100,
                                                     1000,
                                                     10000,
                                                     100000,
                                                     1000000,
                                                     10000000,
                                                     100000000,
                                                     1000000000 };
        /// <summary>
        /// Returns false only when the multiplication carries out of the high word. For example,
        /// 12345 at scale 3 rescaled to scale 1 becomes 123, and 5 at scale 0 rescaled to scale 12
        /// is multiplied by 10^9 and then by 10^3.
        /// </summary>
        public static unsafe bool ChangeScale(byte* integer12, byte currentScale, byte targetScale)
        {
            var x = (uint*)integer12;
            var y = (uint*)(integer12 + 4);
            var z = (uint*)((int*)integer12 + 2);

            if (currentScale > targetScale)
            {
                var e1 = currentScale - targetScale;
                DivideBy10ToPower(x, y, z, e1);
            }
            else
            if (currentScale < targetScale)
            {
                var e1 = targetScale - currentScale;
                if (!MultiplyBy10ToPower(x, y, z, e1))
                    return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe bool MultiplyBy10ToPower(uint* x, uint* y, uint* z, uint power)
        {
            // Each word times a factor of at most 10^9, plus the carry from the word below, stays
            // below 2^64.
            ulong n = (ulong)*x * power;
            *x = (uint)n;
            n >>= 32;
            n += (ulong)*y * power;
            *y = (uint)n;
            n >>= 32;
            n += (ulong)*z * power;
            *z = (uint)n;
            n >>= 32;
            // The step is accepted only when nothing carries out of the high word.
            return n == 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void DivideBy10ToPower(uint* x, uint* y, uint* z, uint power)
        {
            // Long division from the high word down. The remainder is below 10^9, so shifting it
            // left by 32 bits and adding the next word still fits in a ulong.
            ulong n = *z;
            *z = (uint)(n / power);
            n = ((n % power) << 32) | *y;
            *y = (uint)(n / power);
            n = ((n % power) << 32) | *x;
            *x = (uint)(n / power);
        }

        private static unsafe bool MultiplyBy10ToPower(uint* x, uint* y, uint* z, int power)
        {
            // Splits the exponent into steps of 10^9 plus a final step of 10^power. For example,
            // 12 becomes 10^9 followed by 10^3.
            while (power >= 9)
            {
                if (!MultiplyBy10ToPower(x, y, z, powerValue[9]))
                    return false;
                power -= 9;
            }
            if (power > 0)
            {
                if (!MultiplyBy10ToPower(x, y, z, powerValue[power]))
                    return false;
            }
            return true;
        }

        private static unsafe void DivideBy10ToPower(uint* x, uint* y, uint* z, int power)
        {
            while (power >= 9)
            {
                DivideBy10ToPower(x, y, z, powerValue[9]);
                power -= 9;
            }
            if (power > 0)
            {
                DivideBy10ToPower(x, y, z, powerValue[power]);
            }
        }
    }
}
