/*
 * Finishes bulk upsert and merge work once the input buffer reaches end of rowset, and copies the
 * resulting keys into the SSIS output buffers for inserted, updated and deleted records. Each
 * provider family (SQL Server, Oracle, PostgreSQL, DB2, ODBC and ADO.NET variants) gets its own
 * sequence of prepared commands. Result readers are copied through column maps that go from a
 * result column name to an output buffer index, and entries set to -1 are skipped. GetValue
 * converts input values on the way in, and FillResultRow converts reader values on the way out.
 * The per-row command methods run a command for each input row, and GetOleDbReader reads column
 * ordinals out of an OLE DB columns rowset through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data;
using System.Text;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.VisualBasic;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Data Destination as SSIS Plus component
	/// </summary>
	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Does nothing until the buffer is the last one. SQL Server returns inserted and updated
		/// rows from one merge reader, while Oracle, PostgreSQL and DB2 run separate temp-update,
		/// update and insert steps. The enabled result outputs are closed after the branch, even
		/// when no provider branch matched.
		/// </summary>
		void BulkUpsertWithResults(PipelineBufferWS input)
		{
			if (!input.Wrapped.EndOfRowset)
				return;

			// Finish merge process

			if (databaseRecognize.AdoNet.IsSqlServer || databaseRecognize.OleDb.IsSqlServer)
			{
				// Pipeline_BulkInsertUpdateResult disposes the reader in its finally block, and
				// the using block disposes the command.
				using (DbCommand cmdResult = DatabaseCommands.SetupMergeResultCommand(this, IsEmitUpdatedRecords))
					Pipeline_BulkInsertUpdateResult(cmdResult.ExecuteReader(),
						_insertedColumnMap, _updatedColumnMap, outTableInsertResultsBuffer, outTableUpdateResultsBuffer);
			}
			else if (databaseRecognize.AdoNet.IsOracle || databaseRecognize.OleDb.IsOracle)
			{
				// Read once and reused for the temp fill, the insert flag and nothing else in this
				// branch, so all steps see the same value.
				bool updatingPK = executionMappings.UpdatingPK();
				if (updatingPK && HasBulkUpdateMappings)
				{
					using (DbCommand cmdTemp = OracleCommands.SetupFillTempUpdateCommand(this))
						cmdTemp.ExecuteNonQuery();
				}

				// The finally below drops the second temp table whenever update mappings exist,
				// even if an update or insert step throws.
				try
				{
					if (HasBulkUpdateMappings)
					{
						// When updated records are emitted, OleDbBC_BulkUpdateResult produces
						// them; otherwise one plain update command runs with no result rows.
						if (IsEmitUpdatedRecords)
							OleDbBC_BulkUpdateResult();
						else
						{
							using (DbCommand cmdUpdate = OracleCommands.SetupBulkUpdateCommand(this))
								cmdUpdate.ExecuteNonQuery();
						}
					}

					if ( IsEmitInsertedRecords )
					{
						// The "N" format gives 32 hex digits with no hyphens, so each call builds
						// its Oracle object and table under a new name. pkStr comes back from the
						// object command and is passed to the insert command.
						string objectId = Guid.NewGuid().ToString("N");
						string pkStr;

						using ( DbCommand cmdObj = OracleCommands.SetupCreateInsertObjectCommand(this, objectId, out pkStr) )
							cmdObj.ExecuteNonQuery();

						using ( DbCommand cmdTab = OracleCommands.SetupCreateObjectTableCommand(this, objectId) )
							cmdTab.ExecuteNonQuery();

						try
						{
							using ( DbCommand cmdBulk = OracleCommands.SetupInsertTempResultCommand(this, objectId, pkStr, HasBulkUpdateMappings && updatingPK) )
							{
								// _tempInsertCommand is executed before reading the first parameter of cmdBulk,
								// so the inserted-key reader depends on that statement having run
								// first.
								_tempInsertCommand.ExecuteNonQuery();
								// The first parameter's value is a provider object, and its
								// GetDataReader method is invoked by reflection to get a
								// DbDataReader over the returned keys.
								object rdr = cmdBulk.Parameters[0].Value;
								using ( System.Data.Common.DbDataReader dbRdr = rdr.GetType().GetMethod("GetDataReader").Invoke(rdr, null) as DbDataReader )
									Pipeline_GetInsertedKeys(dbRdr, _insertedColumnMap, outTableInsertResultsBuffer);
							}
						}
						finally
						{
							// The drops run in reverse order of creation, table first and then
							// object.
							using ( DbCommand cmdDrop = OracleCommands.SetupDropObjectCommand(this, objectId, isTable: true) )
								cmdDrop.ExecuteNonQuery();

							using ( DbCommand cmdDrop = OracleCommands.SetupDropObjectCommand(this, objectId, isTable: false) )
								cmdDrop.ExecuteNonQuery();
						}
					}
					else
					{
						// The flag is true only when update mappings exist and key columns are
						// being updated, matching the condition used for the temp fill above.
						using ( DbCommand cmd = OracleCommands.SetupBulkInsertCommand(this, HasBulkUpdateMappings && updatingPK) )
							cmd.ExecuteNonQuery();
					}
				}
				finally
				{
					if (HasBulkUpdateMappings)
					{
						using (DbCommand cmdDrop = DatabaseCommands.SetupDropTableCommand(this, string.Empty, TempTable + DatabaseCommands.SecondTempTableSuffix))
							cmdDrop.ExecuteNonQuery();
					}
				}
			}
			else if (databaseRecognize.AdoNet.IsPostgre || databaseRecognize.Odbc.IsPostgre)
			{
				// The writer is disposed and cleared before the statements below run. The
				// null-conditional call makes this a no-op when no writer was created.
				if (databaseRecognize.AdoNet.IsPostgre)
				{
					this.pgsqlWriter?.Dispose();
					this.pgsqlWriter = null;
				}

				bool updatingPK = executionMappings.UpdatingPK();
				// Unlike the Oracle branch, the temp fill depends only on updatingPK and not also
				// on HasBulkUpdateMappings.
				if (updatingPK)
				{
					using (DbCommand cmdTemp = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this))
						cmdTemp.ExecuteNonQuery();
				}

				if (HasBulkUpdateMappings)
				{
					if (IsEmitUpdatedRecords)
					{
						// Pipeline_GetInsertedKeys copies any reader into any buffer, so it also
						// serves the updated output here, with the update map.
						using (DbCommand dbUpdate = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this))
							Pipeline_GetInsertedKeys(dbUpdate.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
					}
					else
					{
						using (DbCommand dbUpdate = PostrgeDatabaseCommands.SetupTempUpdateCommand(this))
							dbUpdate.ExecuteNonQuery();
					}
				}

				if ( IsEmitInsertedRecords )
				{
					using ( DbCommand dbInsert = PostrgeDatabaseCommands.SetupTempInsertResultCommand(this, updatingPK) )
						Pipeline_GetInsertedKeys(dbInsert.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);
				}
				else
				{
					using (DbCommand dbInsert = PostrgeDatabaseCommands.SetupTempInsertCommand(this, updatingPK))
						dbInsert.ExecuteNonQuery();
				}

				// This branch passes the suffix with a null table, while the Oracle branch passes
				// TempTable plus the suffix as the table.
				if (updatingPK)
				{
					using (DbCommand cmdDrop = DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null))
						cmdDrop.ExecuteNonQuery();
				}
			}
			else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.OleDb.IsMSDB2 ||
				 databaseRecognize.Odbc.IsDB2 )
			{
				bool updatingPK = executionMappings.UpdatingPK();
				if (updatingPK)
				{
					using (DbCommand cmdTemp = DB2DatabaseCommands.SetupFillTempUpdateCommand(this))
						cmdTemp.ExecuteNonQuery();
				}

				if (HasBulkUpdateMappings)
				{
					if (IsEmitUpdatedRecords)
					{
						using (DbCommand cmdUpdate = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this))
							Pipeline_GetInsertedKeys(cmdUpdate.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer);
					}
					else
					{
						using (DbCommand cmdUpdate = DatabaseCommands.SetupMergeUpdateCommand(this,
							true, false, false))
							cmdUpdate.ExecuteNonQuery();
					}
				}

				if ( IsEmitInsertedRecords )
				{
					using ( DbCommand cmdInsert = DB2DatabaseCommands.SetupTempInsertCommand(this, updatingPK, true) )
						Pipeline_GetInsertedKeys(cmdInsert.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);
				}
				else
				{
					using ( DbCommand cmdInsert = DB2DatabaseCommands.SetupTempInsertCommand(this, updatingPK, false) )
						cmdInsert.ExecuteNonQuery();
				}

				if ( updatingPK )
				{
					// The name is TempTable without its last character, then an underscore and the
					// suffix; for example "ABC9" with suffix S gives "ABC_S". TempTable must have
					// at least one character.
					using ( DbCommand cmdDrop = DatabaseCommands.SetupDropTableCommand(this, string.Empty,
					                    string.Format("{0}_{1}", this.TempTable.Substring(0, this.TempTable.Length-1),
					                    DatabaseCommands.SecondTempTableSuffix)) )
						cmdDrop.ExecuteNonQuery();
				}
			}

			// Closing the outputs here, after every provider branch, lets downstream components
			// finish even when no result rows were written.
			if (IsEmitInsertedRecords)
				outTableInsertResultsBuffer.SetEndOfRowset();

			if (IsEmitUpdatedRecords)
				outTableUpdateResultsBuffer.SetEndOfRowset();
		}

		/// <summary>
		/// Merge without result outputs; like the other bulk paths it runs only on the last buffer.
		/// </summary>
		void BulkMerge(PipelineBufferWS input)
		{
			if (!input.Wrapped.EndOfRowset)
				return;

			// oleDbBulkCopy is disposed before the merge, so everything it buffered is in the temp table
			// when the merge reads it.
			oleDbBulkCopy?.Dispose();
			oleDbBulkCopy = null;

			// With identity insert on, TurnOnIdentityInsert and TurnOnIdentityUpdate run before the
			// merge, so explicit identity values can be written.
			if ( IdentityInsert )
			{
				TurnOnIdentityInsert(Table, null);
				TurnOnIdentityUpdate(Table);
			}
			using (DbCommand cmdMerge = DatabaseCommands.SetupMergeWithDeleteCommand(this,
				true, false, true))
				cmdMerge.ExecuteNonQuery();
		}

		/// <summary>
		/// Only SQL Server produces result rows here. For other providers the enabled outputs are
		/// just closed with no rows.
		/// </summary>
		void BulkMergeWithResults(PipelineBufferWS input)
		{
			if (!input.Wrapped.EndOfRowset)
				return;

			if (databaseRecognize.AdoNet.IsSqlServer || databaseRecognize.OleDb.IsSqlServer)
			{
				using ( DbCommand cmd = DatabaseCommands.SetupMergeWithDeleteResultCommand(this, IsEmitUpdatedRecords, IsEmitDeletedRecords) )
					Pipeline_BulkInsertUpdateDeleteResult(cmd.ExecuteReader(),
						_insertedColumnMap, _updatedColumnMap, _deletedColumnMap,
						outTableInsertResultsBuffer, outTableUpdateResultsBuffer, outTableDeleteResultsBuffer);
			}

			if ( IsEmitInsertedRecords )
				outTableInsertResultsBuffer.SetEndOfRowset();

			if ( IsEmitUpdatedRecords )
				outTableUpdateResultsBuffer.SetEndOfRowset();

			if ( IsEmitDeletedRecords )
				outTableDeleteResultsBuffer.SetEndOfRowset();
		}

		/// <summary>
		/// Builds a map from reader ordinal to output column, skipping -1 entries, then adds one
		/// buffer row per reader row. For example, a map of ID to 3 and Name to -1, with ID at
		/// reader ordinal 0, gives the map 0 to 3. GetOrdinal throws if a mapped name is missing
		/// from the reader, and the reader is disposed in every case.
		/// </summary>
		void Pipeline_GetInsertedKeys(DbDataReader insert_dr, Hashtable insertColMap,
			PipelineBuffer insertResult)
		{
			try
			{
				Dictionary<int, int> mapIns = new Dictionary<int, int>();
				foreach ( DictionaryEntry pair in insertColMap )
				{
					int pos = (int)pair.Value;
					if ( pos > -1 )
						mapIns[insert_dr.GetOrdinal((string)pair.Key)] = pos;
				}

				// Read is called before each copy, so the reader is expected to be positioned
				// before its first row.
				while ( insert_dr.Read() )
					FillResultRow(insertResult, insert_dr, mapIns);
			}
			finally
			{
				insert_dr.Dispose();
			}
		}

		/// <summary>
		/// Drains the whole reader into per-row dictionaries before adding any buffer row, then
		/// writes them all through FillResultKeys. No provider conversion is applied on this path.
		/// </summary>
		void Pipeline_GetUpdatedKeys(DbDataReader update_dr, Hashtable updateColMap,
			PipelineBuffer updateResult)
		{
			try
			{
				Dictionary<int, int> mapUpd = new Dictionary<int, int>();
				List<Dictionary<int, object>> results;

				foreach (DictionaryEntry pair in updateColMap)
				{
					int pos = (int)pair.Value;
					if (pos > -1)
						mapUpd[update_dr.GetOrdinal((string)pair.Key)] = pos;
				}

				results = new List<Dictionary<int, object>>();
				while (update_dr.Read())
					FillResultRows(update_dr, mapUpd, results);

				FillResultKeys(updateResult, mapUpd, results);
			}
			finally
			{
				update_dr.Dispose();
			}
		}

		/// <summary>
		/// A null reader produces no output. The do-while writes the current row before calling
		/// Read, so a non-null reader must already sit on a row. The merge lambda in
		/// Pipeline_MergeCommand returns a reader only after a successful Read.
		/// </summary>
		void Pipeline_BulkInsertResult(DbDataReader insert_update_dr, Hashtable insertColMap,
			PipelineBuffer insertResult)
		{
			if ( insert_update_dr == null )
				return;

			try
			{
				Dictionary<int, int> mapIns = new Dictionary<int, int>();
				foreach ( DictionaryEntry pair in insertColMap )
				{
					int pos = (int)pair.Value;
					if ( pos > -1 )
						mapIns[insert_update_dr.GetOrdinal((string)pair.Key)] = pos;
				}

				do
				{
					FillResultRow(insertResult, insert_update_dr, mapIns);
				} while ( insert_update_dr.Read() );
			}
			finally
			{
				insert_update_dr.Dispose();
			}
		}

		/// <summary>
		/// One reader carries both actions. Rows whose $action is "INSERT" go to the insert output
		/// and every other value goes to the update output. Maps are built only for enabled
		/// outputs, so GetOrdinal is never called for names of a disabled output.
		/// </summary>
		void Pipeline_BulkInsertUpdateResult(DbDataReader insert_update_dr,
			Hashtable insertColMap, Hashtable updateColMap,
			PipelineBuffer insertResult, PipelineBuffer updateResult)
		{
			try
			{
				Dictionary<int, int> mapIns = new Dictionary<int, int>();
				if ( IsEmitInsertedRecords )
				{
					foreach ( DictionaryEntry pair in insertColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapIns[insert_update_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				Dictionary<int, int> mapUpd = new Dictionary<int, int>();
				if ( IsEmitUpdatedRecords )
				{
					foreach ( DictionaryEntry pair in updateColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapUpd[insert_update_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				// The ordinal is looked up once. The reader must have a $action column, or
				// GetOrdinal throws before any row is read.
				int opOrdinal = insert_update_dr.GetOrdinal("$action");
				while ( insert_update_dr.Read() )
				{
					if ( insert_update_dr.GetString(opOrdinal) == "INSERT" )
					{
						if ( IsEmitInsertedRecords )
							FillResultRow(insertResult, insert_update_dr, mapIns);
					}
					else
					{
						if ( IsEmitUpdatedRecords )
							FillResultRow(updateResult, insert_update_dr, mapUpd);
					}
				}
			}
			finally
			{
				insert_update_dr.Dispose();
			}
		}

		/// <summary>
		/// Same split as Pipeline_BulkInsertUpdateResult, but all rows are collected first. All
		/// insert rows are then written, followed by all update rows, so output rows are grouped
		/// rather than interleaved.
		/// </summary>
		void Pipeline_BulkInsertUpdateResultDeferred(DbDataReader insert_update_dr,
			Hashtable insertColMap, Hashtable updateColMap,
			PipelineBuffer insertResult, PipelineBuffer updateResult)
		{
			try
			{
				Dictionary<int, int> mapIns = new Dictionary<int, int>();
				if ( IsEmitInsertedRecords )
				{
					foreach ( DictionaryEntry pair in insertColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapIns[insert_update_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				Dictionary<int, int> mapUpd = new Dictionary<int, int>();
				if ( IsEmitUpdatedRecords )
				{
					foreach ( DictionaryEntry pair in updateColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapUpd[insert_update_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				int opOrdinal = insert_update_dr.GetOrdinal("$action");

				List<Dictionary<int, object>> insertResults = new List<Dictionary<int, object>>();
				List<Dictionary<int, object>> updateResults = new List<Dictionary<int, object>>();
				while ( insert_update_dr.Read() )
				{
					if ( insert_update_dr.GetString(opOrdinal) == "INSERT" )
					{
						if (IsEmitInsertedRecords)
							FillResultRows(insert_update_dr, mapIns, insertResults);
					}
					else
					{
						if (IsEmitUpdatedRecords)
							FillResultRows(insert_update_dr, mapUpd, updateResults);
					}
				}

				if ( IsEmitInsertedRecords )
					FillResultKeys(insertResult, mapIns, insertResults);

				if (IsEmitUpdatedRecords)
					FillResultKeys(updateResult, mapUpd, updateResults);
			}
			finally
			{
				insert_update_dr.Dispose();
			}
		}

		/// <summary>
		/// Three-way split on $action: "INSERT" and "UPDATE" go to their outputs, and any other
		/// value goes to the delete output.
		/// </summary>
		void Pipeline_BulkInsertUpdateDeleteResult(DbDataReader insert_update_delete_dr,
			Hashtable insertColMap, Hashtable updateColMap, Hashtable deleteColMap,
			PipelineBuffer insertResult, PipelineBuffer updateResult, PipelineBuffer deleteResult)
		{
			try
			{
				Dictionary<int, int> mapIns = new Dictionary<int, int>();
				if ( IsEmitInsertedRecords )
				{
					foreach ( DictionaryEntry pair in insertColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapIns[insert_update_delete_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				Dictionary<int, int> mapUpd = new Dictionary<int, int>();
				if ( IsEmitUpdatedRecords )
				{
					foreach ( DictionaryEntry pair in updateColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapUpd[insert_update_delete_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				Dictionary<int, int> mapDel = new Dictionary<int, int>();
				if ( IsEmitDeletedRecords )
				{
					foreach ( DictionaryEntry pair in deleteColMap )
					{
						int pos = (int)pair.Value;
						if ( pos > -1 )
							mapDel[insert_update_delete_dr.GetOrdinal((string)pair.Key)] = pos;
					}
				}

				int opOrdinal = insert_update_delete_dr.GetOrdinal("$action");
				while ( insert_update_delete_dr.Read() )
				{
					if ( insert_update_delete_dr.GetString(opOrdinal) == "INSERT" )
					{
						if ( IsEmitInsertedRecords )
							FillResultRow(insertResult, insert_update_delete_dr, mapIns);
					}
					else if ( insert_update_delete_dr.GetString(opOrdinal) == "UPDATE" )
					{
						if ( IsEmitUpdatedRecords )
							FillResultRow(updateResult, insert_update_delete_dr, mapUpd);
					}
					else
					{
						if ( IsEmitDeletedRecords )
							FillResultRow(deleteResult, insert_update_delete_dr, mapDel);
					}
				}
			}
			finally
			{
				insert_update_delete_dr.Dispose();
			}
		}

		/// <summary>
		/// Adds one row to dest and sets each mapped column. DBNull and null become SetNull, and
		/// other values pass through provider-specific conversions before assignment.
		/// </summary>
		void FillResultRow(PipelineBuffer dest, DbDataReader src,
			Dictionary<int, int> resultMapping)
		{
			dest.AddRow();
			foreach ( KeyValuePair<int, int> ord in resultMapping )
			{
				object val = src.GetValue(ord.Key);

				if (val == DBNull.Value)
					val = null;

				if ( val == null )
				{
					dest.SetNull(ord.Value);
				}
				else
				{
					if (databaseRecognize.AdoNet.IsPostgre)
					{
						string typeName = val.GetType().Name;
						// The runtime type name is matched against values returned by _3; a match
						// is converted with ToString.
						if (typeName.StartsWith(_3("D7B5A29BB0E58495B1A3BDAF8F8A86BFF186C7846A9AE0E8CE2AF4E9FB81739A")) ||
						    typeName == _3("C5899FD47F4D004A6072422015F50CA2061ABB7E0C4A91B866C77A99DB3A809D") ||
						    typeName == _3("FA6BC00F2950FCCB572CB26FE70B5E490ECA91A4E2242028992E45C483DDB6CF") ||
						    typeName == _3("BEEA5C5012063E1F5F5D3D03CCEBABA14E66065A2760FD90C6E73FE71F6F818A"))
							val = val.ToString();
						else if (val is char)
							val = new byte[] {Convert.ToByte(val)};
						else if (typeName == _3("ADE4E4D36A7F2AA3589DAD17BA085888DC19F279D816B61E465C19C9FA885CC8"))
						{
							// Joins the elements with the _3 separator between them, for example
							// {1,2,3} gives 1, separator, 2, separator, 3. An empty array yields
							// an empty string.
							UInt32[] arr = (UInt32[])val;
							val = string.Empty;
							foreach (UInt32 ui in arr)
							{
								if (!string.IsNullOrWhiteSpace(val as string))
									val = (string)val + _3("5148321543E025DCACD07773CFBAC919");
								val = (string)val + Convert.ToString(ui);
							}
						}
					}
					if ( databaseRecognize.OleDb.IsSqlServer )
					{
						// Only string values are parsed, and only for offset and time2 destination
						// columns; other values are assigned unchanged. ParseExact throws
						// FormatException when the text does not match the format.
						if ( dest.GetColumnInfo(ord.Value).DataType == DataType.DT_DBTIMESTAMPOFFSET )
						{
							if ( val is string )
								val = DateTimeOffset.ParseExact((string)val, _3("3EFAC09A6C69E95457AAD725EC84A29BED64585FCF94BFA94C18AEDCB31BB03F"), CultureInfo.InvariantCulture, DateTimeStyles.None);
						}
						else if ( dest.GetColumnInfo(ord.Value).DataType == DataType.DT_DBTIME2 )
						{
							if ( val is string )
								val = TimeSpan.ParseExact((string)val, _3("5F80FA31CDBF7A2996E4655B3C444C90202B5C64E063894FA86C79FAD103816E"), CultureInfo.InvariantCulture);
						}
					}

					dest[ord.Value] = val;
				}
			}
		}

		/// <summary>
		/// Stores raw reader values keyed by output column index and keeps DBNull as is;
		/// FillResultKeys handles the null conversion later.
		/// </summary>
		private static void FillResultRows(DbDataReader src, Dictionary<int, int> resultMapping, List<Dictionary<int, object>> results)
		{
			Dictionary<int, object> dest = new Dictionary<int, object>();

			foreach ( KeyValuePair<int, int> ord in resultMapping )
				dest[ord.Value] = src.GetValue(ord.Key);

			results.Add(dest);
		}

		/// <summary>
		/// Adds one buffer row per stored dictionary, turning DBNull or null into SetNull. Unlike
		/// FillResultRow, no provider-specific conversion is applied.
		/// </summary>
		private static void FillResultKeys(PipelineBuffer dest, Dictionary<int, int> resultMapping, List<Dictionary<int, object>> results)
		{
			foreach (Dictionary<int, object> src in results)
			{
				dest.AddRow();
				foreach ( KeyValuePair<int, int> ord in resultMapping )
				{
					object val = src[ord.Value];

					if ( val == DBNull.Value )
						val = null;

					if ( val == null )
						dest.SetNull(ord.Value);
					else
						dest[ord.Value] = val;
				}
			}
		}

		/// <summary>
		/// Builds the ODBC command list for the matched provider, in the order the commands are
		/// added. PostgreSQL and MySQL add, in turn, an optional temp fill, an optional update, the
		/// insert and an optional drop. If no provider matches, the list is empty.
		/// </summary>
		List<DbCommand> SetupTempCommands()
		{
			List<DbCommand> list = new List<DbCommand>();

			if (databaseRecognize.Odbc.IsSqlServer)
				list.Add(DatabaseCommands.SetupMergeCommand(this, true, false, true));
			else if (databaseRecognize.Odbc.IsOracle)
				list.Add(DatabaseCommands.SetupMergeCommand(this, false, false, false));
			else if (databaseRecognize.Odbc.IsTeradata)
				list.Add(TeradataCommands.SetupMergeCommand(this));
			else if ( databaseRecognize.Odbc.IsPostgre )
			{
				bool updatingPK = executionMappings.UpdatingPK();
				if (updatingPK)
					list.Add(PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this));

				if (HasBulkUpdateMappings)
					list.Add(PostrgeDatabaseCommands.SetupTempUpdateCommand(this));

				// executionMappings.UpdatingPK() is called again here, so it must return the same value as the
				// one stored in updatingPK above.
				list.Add(PostrgeDatabaseCommands.SetupTempInsertCommand(this, executionMappings.UpdatingPK()));

				if (updatingPK)
					list.Add(DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null));
			}
			else if ( databaseRecognize.Odbc.IsDB2 || databaseRecognize.Odbc.IsInformix )
				list.Add(DatabaseCommands.SetupMergeCommand(this, true, false, false));
			else if ( databaseRecognize.Odbc.IsIBMiDB2 )
				list.Add(DatabaseCommands.SetupMergeCommand(this, false, true, false));
			else if (databaseRecognize.Odbc.IsMySql)
			{
				bool updatingPK = executionMappings.UpdatingPK();
				if ( updatingPK )
					list.Add(MySqlCommands.SetupFillTempUpdateCommand(this));

				if (HasBulkUpdateMappings)
					list.Add(MySqlCommands.SetupTempUpdateCommand(this));

				list.Add(MySqlCommands.SetupTempInsertCommand(this, executionMappings.UpdatingPK()));

				if ( updatingPK )
					list.Add(DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null));
			}
			else if (databaseRecognize.Odbc.IsSybase)
				list.Add(AseCommands.SetupMergeCommand(this));

			return list;
		}

		/// <summary>
		/// ADO.NET counterpart of SetupTempCommands. The generic merge gets false as its first flag
		/// only for Oracle, and true as its third flag only for SQL Server.
		/// </summary>
		List<DbCommand> SetupTempCommands_adoNet()
		{
			List<DbCommand> list = new List<DbCommand>();

			if ( databaseRecognize.AdoNet.IsSybase )
				list.Add(AseCommands.SetupMergeCommand(this));
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				bool updatingPK = executionMappings.UpdatingPK();
				if ( updatingPK )
					list.Add(PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this));

				if ( HasBulkUpdateMappings )
					list.Add(PostrgeDatabaseCommands.SetupTempUpdateCommand(this));

				list.Add(PostrgeDatabaseCommands.SetupTempInsertCommand(this, updatingPK));

				if ( updatingPK )
					list.Add(DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix, null));
			}
			else
				list.Add(DatabaseCommands.SetupMergeCommand(this, !databaseRecognize.AdoNet.IsOracle, false, databaseRecognize.AdoNet.IsSqlServer));

			return list;
		}

		/// <summary>
		/// ODBC PostgreSQL runs with the invariant culture so that culture-dependent value
		/// formatting inside the execute call does not follow the thread's culture. The previous
		/// culture is put back once the call returns.
		/// </summary>
		void Pipeline_ExecuteCommand(PipelineBufferWS input, DbCommand command)
		{
			CultureInfo culture = null;
			if (databaseRecognize.Odbc.IsPostgre)
			{
				culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			}

			int rowsWritten = DatabaseCommands.ExecuteNonQueryDbCommand(this, input, ref command, errorColumnIndex);

			if (culture != null)
				Thread.CurrentThread.CurrentCulture = culture;

			IncrementRowsWritten(rowsWritten);
		}

		/// <summary>
		/// Runs the command once per input row and copies its result reader into insertResult. The
		/// row counter grows by one per input row, whatever the command affected.
		/// </summary>
		void Pipeline_InsertCommand(PipelineBufferWS input, DbCommand command,
			Hashtable insertColMap, PipelineBuffer insertResult)
		{
			while ( input.Wrapped.NextRow() )
			{
				DbDataReader dr = DatabaseCommands.ExecuteReaderDbCommand(this, input, ref command, errorColumnIndex);
				Pipeline_BulkInsertResult(dr, insertColMap, insertResult);
				IncrementRowsWritten(1);
			}

			// The output is closed only when this buffer is the last one, because earlier buffers
			// still add rows.
			if ( input.Wrapped.EndOfRowset )
				insertResult.SetEndOfRowset();
		}

		/// <summary>
		/// When a row's reader is null, the command is disposed and replaced with the DB2
		/// update-result command for the remaining rows. The ref parameter hands the replacement
		/// back to the caller, and Pipeline_BulkInsertResult writes nothing for that row.
		/// </summary>
		void Pipeline_UpdateCommand(PipelineBufferWS input, ref DbCommand command,
			Hashtable updateColMap, PipelineBuffer updateResult)
		{
			while ( input.Wrapped.NextRow() )
			{
				DbDataReader dr = DatabaseCommands.ExecuteReaderDbCommand(this, input, ref command, errorColumnIndex);
				if ( dr == null)
				{
					command.Dispose();
					command = DB2DatabaseCommands.SetupUpdateResultCommand(this);
				}
				Pipeline_BulkInsertResult(dr, updateColMap, updateResult);
				IncrementRowsWritten(1);
			}

			if ( input.Wrapped.EndOfRowset )
				updateResult.SetEndOfRowset();
		}

		/// <summary>
		/// For each row the lambda runs the command and takes the reader from the last parameter's
		/// value through reflection. It returns that reader only if Read finds a row, and otherwise
		/// disposes it and returns null. With executeNonQuery set, clearTempCommand runs after each
		/// row.
		/// </summary>
		void Pipeline_MergeCommand(PipelineBufferWS input, DbCommand command,
			Hashtable mergeColMap, PipelineBuffer mergeResult, bool executeNonQuery)
		{
			while ( input.Wrapped.NextRow() )
			{
				Func<DbCommand, object> func = c =>
				{
					c.ExecuteNonQuery();
					object wrapper = c.Parameters[c.Parameters.Count-1].Value;
					System.Data.Common.DbDataReader dbr = wrapper.GetType().GetMethod("GetDataReader").Invoke(wrapper, null) as DbDataReader;
					if ( dbr.Read() )
						return dbr;
					else
					{
						dbr.Dispose();
						return null;
					}
				};

				DbDataReader dr = DatabaseCommands.ExecuteActonDbCommand(this, input, ref command, errorColumnIndex, func);
				Pipeline_BulkInsertResult(dr, mergeColMap, mergeResult);

				if (executeNonQuery)
					clearTempCommand.ExecuteNonQuery();

				IncrementRowsWritten(1);
			}

			if ( input.Wrapped.EndOfRowset )
				mergeResult.SetEndOfRowset();
		}

		/// <summary>
		/// A single helper call executes the command over the buffer and reports the number of rows
		/// written.
		/// </summary>
		void Pipeline_MergeCommand(PipelineBufferWS input, ref DbCommand command)
		{
			int rowsWritten = DatabaseCommands.ExecuteNonQueryDbCommand(this, input, ref command, errorColumnIndex);
			IncrementRowsWritten(rowsWritten);
		}

		/// <summary>
		/// Oracle tables are truncated before the drop, and the other providers are dropped
		/// directly.
		/// </summary>
		void TableDrop(string table)
		{
			if ( databaseRecognize.OleDb.IsOracle || databaseRecognize.Odbc.IsOracle || databaseRecognize.AdoNet.IsOracle )
			{
				using ( DbCommand cmdPre = DatabaseCommands.SetupTruncateTableCommand(this, table) )
					cmdPre.ExecuteNonQuery();
			}

			using ( DbCommand cmdPost = DatabaseCommands.SetupDropTableCommand(this, string.Empty, table) )
				cmdPost.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns DBNull for null input. Image columns are read fully as bytes, text columns as
		/// strings, and any other type as its raw buffer value, before provider-specific
		/// formatting.
		/// </summary>
		object GetValue(PipelineBufferWS input, int col, string columnname)
		{
			object val;
			if ( input.IsNull(col) )
				return DBNull.Value;

			switch ( input.GetColumnType(col) )
			{
				case DataType.DT_IMAGE:
					val = input.Wrapped.GetBlobData(col, 0, (int)input.Wrapped.GetBlobLength(col));
					break;
				case DataType.DT_NTEXT:
				case DataType.DT_TEXT:
					val = input.Wrapped.GetString(col);
					break;
				default:
					val = input.Wrapped[col];
					break;
			}

			if ( databaseRecognize.OleDb.IsSqlServer )
			{
				// The column name goes through _name4Identity to find its SQL type in
				// _columnTypes. Only DateTime values of datetime, smalldatetime or date columns
				// become strings with seven fractional digits.
				string outname = _name4Identity[columnname];
				if ( _columnTypes.ContainsKey(outname) )
				{
					if ( _columnTypes[outname] == "datetime" ||
					     _columnTypes[outname] == "smalldatetime" ||
					     _columnTypes[outname] == "date")
					{
						if ( val is DateTime )
						{
							val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss.fffffff");

						}
					}
				}
				if ( val is TimeSpan )
				{
					// "hh" is the hours component, so days are dropped; 1 hour, 2 minutes and 3.5
					// seconds gives "01:02:03.5000000".
					val = ((TimeSpan)val).ToString("hh\\:mm\\:ss\\.fffffff");
				}
				else if ( val is DateTimeOffset )
				{
					val = ((DateTimeOffset)val).ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz");
				}
			}
			else if ( databaseRecognize.OleDb.IsMSDB2 ||
			          databaseRecognize.OleDb.IsIBMiDB2 )
			{
				// For non-bulk loads, time2 values are cut at the first '.', dropping fractional
				// seconds; "10:15:30.1234567" becomes "10:15:30".
				if (!databaseRecognize.IsBulk)
					if (input.GetColumnType(col) == DataType.DT_DBTIME2)
						val = val.ToString().Split('.')[0];
			}
			else if ( databaseRecognize.Odbc.IsTeradata )
			{
				switch (input.GetColumnType(col))
				{
				// Timestamps keep only the date part. Time values are turned into a DateTime whose
				// ticks equal the TimeSpan ticks, then written with date and time, and date values
				// get a full date-time string.
				case DataType.DT_DBTIMESTAMP:
					val = ((DateTime) val).ToString("yyyy-MM-dd");
					break;
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
					{
						TimeSpan ts = (TimeSpan) val;
						val = new DateTime(ts.Ticks).ToString("yyyy-MM-dd HH:mm:ss.fff");
						break;
					}
				case DataType.DT_DBDATE:
					val = ((DateTime) val).ToString("yyyy-MM-dd HH:mm:ss.fff");
					break;
				}
			}
			else if ( databaseRecognize.IsOdbc && !databaseRecognize.IsBulk )
			{
				// Other non-bulk ODBC providers get the same TimeSpan and DateTimeOffset text
				// formats as SQL Server over OLE DB.
				if ( val is TimeSpan )
				{
					val = ((TimeSpan)val).ToString("hh\\:mm\\:ss\\.fffffff");
				}
				else if ( val is DateTimeOffset )
				{
					val = ((DateTimeOffset)val).ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz");
				}
			}
			return val;
		}

		/// <summary>
		/// Fills dict with column name to ordinal, read from the columns rowset of target through
		/// non-public OleDbDataReader members named in strings. Returns false if reading
		/// COLUMN_NAME or ORDINAL raises IndexOutOfRangeException. Rows with a DBNull ordinal are
		/// skipped, and a repeated name keeps the last ordinal.
		/// </summary>
		private bool GetOleDbReader(DbCommand command, DbDataReader target,
			out Dictionary<string, int> dict)
		{
			dict = new Dictionary<string, int>();
			bool success = true;

			Type type = typeof(OleDbDataReader);
			IColumnsRowset colSchema = ReflectionHelper.GetField<IColumnsRowset>(type, target, "m_iColumnsRowset");
			IRowset iRow = null;
			int hr;
			DualCoTaskMem dualCoTaskMem = null;
			IntPtr pArray;
			try
			{
				//set the target IID to be the IID_IROWSET guid
				Guid iid = OleDbIdentifiers.IID_IRowset;

				// hr is first set by the DualCoTaskMem constructor and then overwritten by
				// GetColumnsRowset. DualCoTaskMem is disposed in the finally even if the call
				// throws.
				dualCoTaskMem = new DualCoTaskMem(colSchema, out pArray, out hr);

				// finally, setup the cotaskmem stream and read from the iRowset interface
				hr = colSchema.GetColumnsRowset(
				IntPtr.Zero,
				pArray,
				dualCoTaskMem,
				ref iid,
				0,
				IntPtr.Zero,
				out	iRow);
			}
			finally
			{
				if ( dualCoTaskMem != null )
					dualCoTaskMem.Dispose();
			}

			// A negative HRESULT means failure and is passed to OleDbBulkCopy.HandleError.
			if ( hr < 0 )
				OleDbBulkCopy.HandleError(hr);

			// The private constructor builds a reader over connection and command; QueryComplete,
			// BuildMetaInfo and PrepareForNextResult must be called in this order before Read is
			// used.
			OleDbDataReader rowsetReader = type.GetConstructor(
			BindingFlags.NonPublic | BindingFlags.Instance,
			null,
			new Type[] { typeof(OleDbConnection), typeof(OleDbCommand), typeof(int), typeof(CommandBehavior) },
			null).
			Invoke(new object[] { connection, command, int.MinValue, CommandBehavior.Default }) as OleDbDataReader;

			// FillNextResult is read from the non-public ADP+CommandBehavior type in the same
			// assembly and handed to QueryComplete.
			Type cmdBehaviorType = type.Assembly.
				GetType("System.Data.ADP+CommandBehavior");

			object eQueryAny = cmdBehaviorType.GetField("FillNextResult",
				BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

			ReflectionHelper.CallPriv(
				type,
				rowsetReader,
				"QueryComplete",
				new object[] { iRow, eQueryAny, IntPtr.Zero});

			ReflectionHelper.CallPriv(
				type,
				rowsetReader,
				"BuildMetaInfo",
				new object[] {iRow, true, false});

			ReflectionHelper.CallPriv(
				type,
				rowsetReader,
				"PrepareForNextResult",
				new object[] {false});

			try
			{
				// Each rowset row describes one column of the target reader.
				while ( rowsetReader.Read() )
				{
					string column_name = (string)rowsetReader["COLUMN_NAME"];
					object ordinal = rowsetReader["ORDINAL"];
					if ( ordinal != DBNull.Value )
						dict[column_name] = Convert.ToInt32(ordinal);
				}
			}
			catch ( System.IndexOutOfRangeException )
			{
				success = false;
			}
			finally
			{
				rowsetReader.Dispose();

				// The reader and the COM rowset are released in the finally, whether the loop ends
				// normally or by the caught exception.
				Marshal.ReleaseComObject(iRow);
			}

			return success;
		}
	}
}
