/*
 * Extends the connection classification with batching decisions for a destination component. After
 * the base constructor sets client and product flags, this constructor decides whether rows go in
 * batches that can redirect failed rows. It stores that answer in the BatchRedirect flag of the
 * single client in use, and separately records whether the batch size exceeds one. BatchRedirect
 * and IsSqlServer then OR the three clients' flags.
 */
using System;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.Common;

using IDTSComponentMetaData100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100;
using CManagedComponentWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper;
using IDTSCustomPropertyCollection100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100;

namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseRecognize : DatabaseDetermine
    {
        private bool _isBulk;
        public DatabaseRecognize(DatabaseDestination destination, DbConnection connection) : base(connection)
        {
            var inputCollection = destination.ComponentMetaData.InputCollection;
            // Batches count only when BatchSize exceeds one and the first input does not fail the
            // component on error. BatchSize 1, or 500 with RD_FailComponent, gives false and
            // leaves every BatchRedirect flag false. The first input must exist.
            bool batchTransactions = (destination.BatchSize > 1) && (inputCollection[0].ErrorRowDisposition != Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_FailComponent);
            if (connection is OdbcConnection)
            {
                if (batchTransactions) {
                    if (Odbc.IsSqlServer || Odbc.IsOracle || Odbc.IsPostgre) {
                        // For these drivers, an Insert redirects only when the inserted-records
                        // output is attached, while any other action redirects.
                        if (destination.Action == DatabaseDestination.ActionTypes.Insert && destination.IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput, this)) {
                            Odbc.BatchRedirect = true;
                        } else {
                            Odbc.BatchRedirect = destination.Action != DatabaseDestination.ActionTypes.Insert;
                        }
                    } else {
                        // it is the external driver responsibility do supply the right save points and roll for all database kinds. 
                        Odbc.BatchRedirect = true;
                    }
                }
            }
            else if (connection is OleDbConnection)
            {
                OleDb.BatchRedirect = batchTransactions;
            }
            else
            {
                if (batchTransactions) {
                    if (AdoNet.IsOracle) {
                        // Oracle redirects only if a type named from a resource prefix plus the
                        // connection's assembly full name resolves.
                        AdoNet.BatchRedirect = Type.GetType(Res.Author.ODPManagedNamespaceStart + connection.GetType().Assembly.FullName) != null;
                    } else if (AdoNet.IsDB2 || AdoNet.IsInformix) {
                        if (destination.Action == DatabaseDestination.ActionTypes.Insert && destination.IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput, this)) {
                            AdoNet.BatchRedirect = true;
                        } else {
                            AdoNet.BatchRedirect = destination.Action != DatabaseDestination.ActionTypes.Insert;
                        }
                    } else {
                        // This is reached by providers other than Oracle, DB2 and Informix, and
                        // also by a null connection, which gives false because no product flag is
                        // set.
                        AdoNet.BatchRedirect = AdoNet.IsSqlServer || AdoNet.IsOracle || AdoNet.IsPostgre || AdoNet.IsSybase; // We know how to process ADO.NET batches.
                    }
                }
            }
            // IsBulk ignores the error disposition, so BatchSize 500 with RD_FailComponent is bulk
            // yet has no batch redirect.
            IsBulk = destination.BatchSize > 1;
        }
        #region properties
        /// <summary>
        /// Bulk Insert flag indication.
        /// </summary>
        public bool IsBulk { get { return _isBulk; } private set { _isBulk = value; } }
        /// <summary>
        /// Returns batch flag for current database.
        /// </summary>
        public bool BatchRedirect
        {
            get
            {
                return OleDb.BatchRedirect || Odbc.BatchRedirect || AdoNet.BatchRedirect;
            }
        }        
        /// <summary>
        /// Returns database determination for current database.
        /// </summary>
        public bool IsSqlServer
        {
            get
            {
                return AdoNet.IsSqlServer || OleDb.IsSqlServer || Odbc.IsSqlServer;
            }
        }
        #endregion properties
    }
}
