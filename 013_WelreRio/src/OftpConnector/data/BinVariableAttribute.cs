using Microsoft.Win32;
using System;

namespace OftpConnector.data
{

    /// <summary>
    /// Allows to specify a fixed and variable size buffer field
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class BinVariableAttribute : BinFieldAttribute
    {
        /// <summary>
        /// ValueType is the type of the content. The field's own type is passed as fieldTypeA and
        /// stored in the base Type.
        /// </summary>
        public FieldType ValueType;

        /// <summary>
        /// Initializes a new instance of <c>BinVariableAttribute</c> class.
        /// </summary>
        /// <param name="orderA">Order of buffer field in protocol buffer</param>
        /// <param name="valueTypeA">Type of buffer</param>
        /// <param name="fieldTypeA">Type of buffer field</param>
        /// <returns>The created attribute object</returns>
        public BinVariableAttribute(short orderA, FieldType valueTypeA, FieldType fieldTypeA) : base(orderA, fieldTypeA)
        {
            ValueType = valueTypeA;
        }
    }
}
