using System;

namespace OftpConnector.data
{
    /// <summary>
    /// Base class to define common controllables of binary parsing of protocol buffers
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class BinFieldAttribute : Attribute
    {
        public short Order;     ///<summary>Order of appearance in data buffer</summary>
        public int Pos;   ///<summary>Position in data buffer</summary>
        public int Size;  ///<summary>Length in data buffer</summary>
        public FieldType Type;        ///<summary>Type of dat inside data buffer</summary>
        public bool Sign;         ///<summary>If the buffer contains signed integer</summary>

        public BinFieldAttribute(short orderA, FieldType typeA)
        {
            Type = typeA;
            Order = orderA;
            // -1 marks Pos and Size as unset until a derived attribute or parser assigns them.
            Pos = -1;
            Size = -1;
            Sign = false;
        }
    }
}
