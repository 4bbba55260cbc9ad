/*
 * Rescales a 96-bit unsigned integer held as three little-endian 32-bit words, low word first,
 * from one decimal scale to another. Raising the scale multiplies by powers of ten and returns
 * false on overflow; lowering it divides and truncates. For example, 1234 at scale 2 becomes
 * 123400 at scale 4, and 123456 at scale 4 becomes 123 at scale 1.
 */
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
    public static class NumericScaleChanger
    {
        /// <summary>
        /// 10^9 is the largest power of ten that fits in a uint, so larger scale changes are
        /// applied in steps of at most nine digits.
        /// </summary>
        private static readonly uint[] PowerOf10Values =
        {
            1u, 10u, 100u, 1000u, 10000u, 100000u, 1000000u, 10000000u, 100000000u, 1000000000u
        };

        public static unsafe bool ChangeScale(byte* integer12, byte currentScale, byte targetScale)
        {
            uint* p0 = (uint*) integer12;
            uint* p1 = (uint*) (integer12 + 4);
            uint* p2 = (uint*) (integer12 + 8);

            if (currentScale > targetScale)             
            {
                var difference = currentScale - targetScale;
                DivideValue(p0, p1, p2, difference);
            }
            else if (currentScale < targetScale)            
            {
                var difference = targetScale - currentScale;
                if (!MultiplyValue(p0, p1, p2, difference))
                    return false;
            }

            return true;            
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe bool SingleMultiply (uint* pLow32BitValue, uint* pMid32BitValue, uint* pHigh32BitValue, uint factor)
        {
            // Each word's product plus the carry from the word below fits in a ulong; the upper 32
            // bits move into the next word.
            var tmpResult = *pLow32BitValue * (ulong) factor;
            *pLow32BitValue = (uint)tmpResult;
            tmpResult >>= 32;

            tmpResult += *pMid32BitValue * (ulong) factor;
            *pMid32BitValue = (uint)tmpResult;
            tmpResult >>= 32;

            tmpResult += *pHigh32BitValue * (ulong)factor;
            *pHigh32BitValue = (uint)tmpResult;
            tmpResult >>= 32;

            // Succeeds only when nothing carries out of the high word.
            return tmpResult == 0u;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void SingleDivide(uint* pLow32BitValue, uint* pMid32BitValue, uint* pHigh32BitValue, uint divisor)
        {
            // Long division from the high word down: each remainder, shifted up 32 bits, is added
            // to the next lower word before dividing.
            ulong tmpDividend = *pHigh32BitValue;

            *pHigh32BitValue = (uint)(tmpDividend / divisor);

            tmpDividend = ((tmpDividend % divisor) << 32) + *pMid32BitValue;
            *pMid32BitValue = (uint)(tmpDividend / divisor);

            tmpDividend= ((tmpDividend % divisor) << 32) + *pLow32BitValue;
            *pLow32BitValue = (uint)(tmpDividend / divisor);
        }

        private static unsafe bool MultiplyValue(uint* pLow32BitValue, uint* pMid32BitValue, uint* pHigh32BitValue, int difference)
        {
            // A difference of 12 multiplies by 10^9 and then 10^3. After a false return the value
            // is left partly multiplied.
            for (; difference >= 9; difference -= 9)
                if (!SingleMultiply(pLow32BitValue, pMid32BitValue, pHigh32BitValue, PowerOf10Values[9]))
                    return false;

            if (difference > 0)            
                if (!SingleMultiply(pLow32BitValue, pMid32BitValue, pHigh32BitValue, PowerOf10Values[difference]))
                    return false;

            return true;
        }

        private static unsafe void DivideValue(uint* pLow32BitValue, uint* pMid32BitValue, uint* pHigh32BitValue, int difference)
        {
            for (; difference >= 9; difference -= 9)
                SingleDivide(pLow32BitValue, pMid32BitValue, pHigh32BitValue, PowerOf10Values[9]);

            if (difference > 0)            
                SingleDivide(pLow32BitValue, pMid32BitValue, pHigh32BitValue, PowerOf10Values[difference]);
        }
    }
}
