/*
 * Extends the connection classification with a BatchRedirect decision for one access family, based
 * on the destination's batch size, its first input's error row disposition and its action. The
 * base constructor has already set the product flags when this body reads them. Only the branch
 * for the connection's family writes BatchRedirect, so the combined property reflects that family
 * alone.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseRecognize : DatabaseDetermine
    {
        public DatabaseRecognize(DatabaseDestination destination, DbConnection connection)
            : base(connection)
        {
            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
            // Bulk here needs a batch size above 1 and an error disposition other than
            // redirect-row. IsBulk at the end checks batch size alone, so BatchSize 100 with
            // RD_RedirectRow gives IsBulk true but leaves every BatchRedirect false.
            bool isBulk = destination.BatchSize > 1 && input.ErrorRowDisposition != DTSRowDisposition.RD_RedirectRow;

            if (connection is OdbcConnection)
            {
                if (isBulk)
                {
                    if (Odbc.IsSqlServer || Odbc.IsOracle || Odbc.IsPostgre)
                    {
						// For these ODBC products an Insert turns redirect on only when the
						// inserted-records output is attached; every other action turns it on.
						if (destination.Action == DatabaseDestination.ActionTypes.Insert && destination.IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput, this))
						{
							Odbc.BatchRedirect = true;
						}
						else
						{
							Odbc.BatchRedirect = destination.Action != DatabaseDestination.ActionTypes.Insert;
						}
                    }
                    else
                    {
                        // for other dbs bulk insert would crash on data conversion errors
                        Odbc.BatchRedirect = true;
                    }
                }
            }
            else if (connection is OleDbConnection)
            {
                OleDb.BatchRedirect = isBulk;
            }
            else if (isBulk)
            {
                if (AdoNet.IsOracle)
                {
                    // Type.GetType returns null when the bulk-copy type cannot be resolved in the
                    // connection's own assembly, and then redirect stays off.
                    AdoNet.BatchRedirect = Type.GetType("Oracle.ManagedDataAccess.Client.OracleBulkCopy, " + connection.GetType().Assembly.FullName) != null;
                }
                else if (AdoNet.IsDB2 || AdoNet.IsInformix)
                {
					// Same rule as the ODBC branch above, applied to DB2 and Informix.
					if (destination.Action == DatabaseDestination.ActionTypes.Insert && destination.IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput, this))
					{
						AdoNet.BatchRedirect = true;
					}
					else
					{
						AdoNet.BatchRedirect = destination.Action != DatabaseDestination.ActionTypes.Insert;
					}
                }
				else
				{
					// For the remaining ADO.NET products, redirect is on for SQL Server,
					// PostgreSQL and Sybase and off otherwise.
					AdoNet.BatchRedirect = AdoNet.IsSqlServer || AdoNet.IsOracle || AdoNet.IsPostgre || AdoNet.IsSybase;
				}
            }

            IsBulk = destination.BatchSize > 1;
        }

        public bool IsBulk { get; private set; }

        public bool BatchRedirect
        {
            get
            {
                // OR over the three families; at most one of them was set by the constructor.
                return OleDb.BatchRedirect || Odbc.BatchRedirect || AdoNet.BatchRedirect;
            }
        }

        public bool IsSqlServer
        {
            get
            {
                return AdoNet.IsSqlServer || OleDb.IsSqlServer || Odbc.IsSqlServer;
            }
        }
    }
}
