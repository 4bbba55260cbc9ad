using System;

namespace OftpConnector.data
{
    
    /// <summary>
    /// Specifies how to interpret a protocol buffer type
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    internal sealed class BinStructAttribute : Attribute
    {
        /// <summary>
        /// Only classes and structs may carry it, at most once each, so each type maps to one
        /// command.
        /// </summary>
        public Cmd Command;   ///<summary>Command identifiering the protocol segment encoded into a buffer</summary>

        /// <summary>
        /// Initializes a new instance of <c>BinStructAttribute</c> class.
        /// </summary>
        /// <param name="commandA">The command</param>
        /// <returns>The created attribute object</returns>
        public BinStructAttribute(Cmd commandA) { Command = commandA; }
    }
}
