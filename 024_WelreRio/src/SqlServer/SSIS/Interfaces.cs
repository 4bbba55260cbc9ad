/*
 * Declares a batch writer contract that works over an SSIS PipelineBuffer, a COM-visible data flow
 * interface with two marshalled properties, and an XML-RPC proxy for a licensing service built on
 * the CookComputing library.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;

using CookComputing.XmlRpc;

namespace WelreRio.SqlServer.SSIS
{
    public interface IIBMBatchWriter
    {
        /// <summary>
        /// batchSize is nullable and defaults to null, so callers may leave the batch size to the
        /// implementation.
        /// </summary>
        void Init(DatabaseDestination destination, PipelineBuffer buffer, string tableName, int? batchSize = null);

        void Process();

        void Reset();

        int BatchRowsWritten { get; }

        bool NextRow { get; }
    }

    [ComVisible(true)]
    [Guid("601EFAC8-756D-468E-9A32-865CC3F80A9D")]
    public interface IDataFlowTaskPlus
    {
        string DataFlowLink
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        object DynamicComponents
        {
            // Marshalled as a bare IUnknown, so COM callers see no type information and must query
            // for the interface they need.
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.IUnknown)]
            set;
        }
    }

    /// <summary>
    /// Hidden from IntelliSense; each method reaches the server under the name in its XmlRpcMethod
    /// attribute, so only those strings must match the server, not the C# method names.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlRpcUrl("http://www.licensing.example/services/xmlrpc")]
    public interface ILicenseService : IXmlRpcProxy
    {
        [XmlRpcMethod("license.getVersion")]
        string getVersion();

        [XmlRpcMethod("license.getByPayerId2")]
        byte[] getByPayerId2(string stats, string app, string payerId, string machineId);

        [XmlRpcMethod("license.getByEmailAndPayment2")]
        byte[] getByEmailAndPayment2(string version, string app, string email, double paid, string machineId);
    }
}
