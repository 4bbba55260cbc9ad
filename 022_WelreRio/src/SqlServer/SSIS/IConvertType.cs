namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// COM interface for converting data types supported in rowsets.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0C733A88-2A1C-11CE-ADE5-00AA0044773D")]
    [SuppressUnmanagedCodeSecurity]
    internal interface IConvertType
    {
        /// <summary>
        /// Queries whether conversion is possible, checking if conversion is
        /// supported between the types specified in its two DBTYPE arguments.
        /// </summary>
        /// <param name="from">The source type indicator.</param>
        /// <param name="to">The target type indicator.</param>
        /// <param name="convertFlags">Specification options.</param>
        /// <returns>HRESULT return value.</returns>
        [PreserveSig]
        int CanConvert(short from, short to, [In, MarshalAs(UnmanagedType.I4)] int convertFlags);
    }
}
