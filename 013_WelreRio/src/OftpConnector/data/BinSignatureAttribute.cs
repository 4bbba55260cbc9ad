using System;

namespace OftpConnector.data
{
    /// <summary>
    /// Allows to specify a fixed and variable size buffer field containing a signature
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class BinSignatureAttribute : BinVariableAttribute
    {
        /// <summary>
        /// Initializes a new instance of <c>BinSignatureAttribute</c> class.
        /// </summary>
        /// <param name="orderA">Order of buffer field in protocol buffer</param>
        /// <returns>The created attribute object</returns>
        public BinSignatureAttribute(short orderA) : base(orderA, FieldType.Binary, FieldType.Binary) 
        {
            // Signature fields use a fixed Size of 2, with Binary as both value type and field
            // type.
            Size = 2;
        }
    }
}
