using System;

namespace OftpConnector.data
{
    /// <summary>
    /// Allows to specify a numeric buffer field and constraints on value
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class BinNumericAttribute : BinFieldAttribute
    {
        public long Min;  ///<summary>Minimum numeric value</summary>
        public long Max;  ///<summary>Maximum numeric value</summary>

        /// <summary>
        /// Initializes a new instance of <c>BinNumericAttribute</c> class.
        /// </summary>
        /// <param name="orderA">Order of buffer field in protocol buffer</param>
        /// <param name="sizeA">Length of field in protocol buffer</param>
        /// <returns>The created attribute object</returns>
        public BinNumericAttribute(short orderA, short sizeA)
            : base(orderA, FieldType.Numeric)
        {
            Size = sizeA;
            Min = 0L;
            // Max is the largest value with sizeA decimal digits: size 4 gives 9999. Math.Pow
            // returns a double, hence the cast.
            Max = (long)(Math.Pow(10, sizeA) - 1);
        }
    }
}
