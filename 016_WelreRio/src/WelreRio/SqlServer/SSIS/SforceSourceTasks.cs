/*
 * Takes the component through the SSIS lifecycle: design-time setup, validation, column metadata
 * discovery and the runtime read. ProvideComponentProperties creates the custom properties and the
 * single root output, and Validate checks them. ReinitializeMetaData builds the root columns from
 * an object's describe result or from sample records of a statement, and passes them, with one
 * column set per nested subquery, to RefreshOutputColumns. At run time PreExecute starts either a
 * paged query or a bulk job, PrimeOutput drains it into the buffers through the OutputProcessor
 * tree or straight from CSV records, and PostExecute drops the query state and disposes the job.
 * GetTables lists queryable object names for the designer and caches them per connection manager
 * ID.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;
using C = WelreRio.Sforce;
using S = WelreRio.Sforce.Service;
using WelreRio.SqlServer.SSIS.Exceptions;

namespace WelreRio.SqlServer.SSIS
{
	public partial class SforceSource : PipelineComponentEx, ITableNamesProvider
	{
	    #region ITableNamesProvider

       /// <summary>
       /// Returns the sorted names of queryable objects from describeGlobal; another call for the
       /// same connection manager ID returns the cached list without connecting. The connection is
       /// closed even when the call fails, and a failure leaves the cache unchanged.
       /// </summary>
       string[] ITableNamesProvider.GetTables(ConnectionManager cm)
		{
			string oid = (string)ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (oid == cachedOID)
				return cachedres.ToArray();

			List<string> objects = new List<string>();

			ISforceConnection sc = (ISforceConnection)cm.AcquireConnection(null);
			// This may return the gzipped service.
			S.SforceService service = (S.SforceService)sc.Connect();
			try
			{
				S.DescribeGlobalResult descGlobalResult =
						service.describeGlobal();

				// A null object list is treated as an error, not as an empty list.
				if (descGlobalResult.sobjects == null)
					throw new Exception(Res.SforceSource.GetTablesNull);

				foreach (S.DescribeGlobalSObjectResult dgsor in descGlobalResult.sobjects)
				{
					if (!dgsor.queryable)
						continue;

					// Add this object name to listobjs.
					objects.Add(dgsor.name);
				}

				// The cache is updated only after the list is complete.
				objects.Sort();
				cachedres = objects;
				cachedOID = oid;
			}
			finally
			{
				sc.Close();
			}

			return objects.ToArray();
		}

		#endregion

		#region Query

		/// <summary>
		/// Object mode builds SELECT from the external names of the mapped output columns, plus
		/// WHERE and Filter when a filter is set: columns Id and Name on Account with filter
		/// IsDeleted = false give SELECT Id, Name FROM Account WHERE IsDeleted = false. Statement
		/// mode returns Statement unchanged.
		/// </summary>
		public string GetQueryStatement()
		{
			string ret = string.Empty;

			switch (this.InputType)
			{
				case InputTypes.Object:
					string columnList = string.Empty;

					IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

					int numCols = output.OutputColumnCollection.Count;
					for (int i = 0; i < numCols; i++)
					{
						IDTSOutputColumn100 outputCol = output.OutputColumnCollection[i];
						// Unmapped output columns add nothing to the column list.
						if (outputCol.ExternalMetadataColumnID != 0)
						{
							IDTSExternalMetadataColumn100 exMetaCol = output.ExternalMetadataColumnCollection.GetObjectByID(outputCol.ExternalMetadataColumnID);
							if (!string.IsNullOrEmpty((string)columnList))
								columnList += ", ";
							columnList += exMetaCol.Name;
						}
					}

					ret = string.Format(@"SELECT {0} FROM {1}", columnList, this.Object);

					if (!string.IsNullOrEmpty(Filter))
						ret += string.Format(@" WHERE {0}", Filter);
					break;
				case InputTypes.Statement:
					ret = Statement;
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
			}

			return ret;
		}

		/// <summary>
		/// Derives name and Field pairs from one sample record of qr and throws when qr has no
		/// records. Nested QueryResult fields are flattened by GetComplexFieldMetadata; other
		/// fields are described against the sample record's type, or against the object named in
		/// each related-object match when the first record's type is not QueryResult.
		/// </summary>
		public List<Tuple<string, S.Field>> GetQueryResultFields(S.QueryResult qr)
		{
			List<Tuple<string, S.Field>> metadatTable = new List<Tuple<string, S.Field>>();

			if (qr.records == null || qr.records.Length == 0)
				throw new Exception(Res.SforceSource.NoMetadataZeroSoqlResults);

			S.sObject sRecord = qr.records[0];
			// Only when the first record's type is QueryResult is the record with the most
			// non-empty fields searched for and used as the sample.
			bool hasRecords = string.Equals(qr.records[0].type, "QueryResult", StringComparison.OrdinalIgnoreCase);

			SObjectsMetadataCache dsc = new SObjectsMetadataCache(m_sfService);
			// Relationship names in the statement are resolved against its first FROM object.
			dsc.FromClauseObjectNames = GetTablesInFromClause(Statement);

			int iLastMax = 0;
			if (hasRecords)
			{
				foreach (S.sObject sr in qr.records)
				{
					int iMax = sr.Any.Count(a => !a.IsEmpty);
					if (iMax > iLastMax)
					{
						sRecord = sr;
						iLastMax = iMax;
						// Example: with 5 fields, a record with 3 non-empty ones is replaced by
						// one with 5, and the search stops because no record can have more.
						if(iLastMax == sr.Any.Length) 
							break;
					}
				}
			}
			for (int i = 0; i < sRecord.Any.Length; i++)
			{
				System.Xml.XmlElement sField = sRecord.Any[i];

				if (IsComplexField(sField))
				{
					List<Tuple<string, S.Field>> complexFields = GetComplexFieldMetadata(dsc, sField, sField.LocalName);
					metadatTable.AddRange(complexFields);
					continue;
				}
				MatchCollection queries = GetFieldsOfRelatedObject(Statement, sField.LocalName);
				if (!hasRecords && queries.Count > 0)
				{
					foreach (var query in queries)
					{
						string name = ((Match)query).Value;
						string[] liCols = name.Split('.');
						// Each match is split on dots, its first part taken as the object and its
						// second as the field name.
						S.Field fieldSObject = GetFieldByName(dsc, liCols[0], liCols[1], sField);
						metadatTable.Add(new Tuple<string, S.Field>(name, fieldSObject));
					}
				}
				else
				{
					// Parent object of the query itself can be a related field, 
					// In below query Id is a related field where as object itself is Account. 
					// SELECT Id, Name, ID, (SELECT ID from Contacts) FROM ACCOUNT
					metadatTable.Add(new Tuple<string, S.Field>(sField.LocalName, GetFieldByName(dsc, sRecord.type, sField.LocalName, sField)));
				}

			}
			return metadatTable;

		}

		#endregion

		#region Execution

		/// <summary>
		/// Builds one OutputProcessor per output, all sharing one DataCache. Attached outputs get
		/// their buffer, and every processor gets its column index from GetOutputColumnsIndex. The
		/// root is returned with all other processors as its children, or null when no output has
		/// the root name.
		/// </summary>
		private OutputProcessor PrepareOutputProcessor(int[] outputIDs, PipelineBuffer[] buffers)
		{
			OutputProcessor rootProcessor = null;
			Hashtable childProcessors = new Hashtable();
			Hashtable columnsIndex = m_ComponentHelper.GetOutputColumnsIndex();
			Dictionary<string, object> dataCache = new Dictionary<string, object>();

			foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
			{
				OutputProcessor processor = new OutputProcessor(ErrorSupport) { Output = output, DataCache = dataCache };
				if (output.IsAttached)
				{
					// outputIDs and buffers are parallel arrays from PrimeOutput, so the index of
					// the ID selects the buffer.
					int bufferIndex = Array.FindIndex(outputIDs, id => id == output.ID);
					processor.SetBuffer(new PipelineBufferWS(buffers[bufferIndex], CultureInfo.InvariantCulture));
					processor.SetOutput(output);
				}
				processor.SetColumns((Hashtable)columnsIndex[output.Name]);

				if (processor.IsRoot)
					rootProcessor = processor;
				else
					childProcessors[output.Name] = processor;
			}

			if (rootProcessor == null)
				return null;

			rootProcessor.SetChildren(childProcessors);
			return rootProcessor;
		}

		/// <summary>In the case of Query obj, will buffer 0 rows and just fire up the EOP</summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Regular mode needs m_queryResult and bulk mode needs m_job, both started by
				// PreExecute.
				switch (this.Mode)
				{
					case ModeTypes.Regular:
						// Regular mode builds the processor tree, maps columns against the first
						// record of the first page, then walks the pages returned by query and
						// queryMore.
						OutputProcessor preparedOutput = PrepareOutputProcessor(outputIDs, buffers);

						//build this dict on the set of output fields that we want from the composite
						Int32[] rootColIdx = CreateFieldIndex();
						preparedOutput.RootFieldsIdx = rootColIdx;
						//also, for each child (loop over all composite outputs),
						//determine the index of that column in the incoming stuff.
						foreach (OutputProcessor proc in preparedOutput.Children)
						{
							proc.CompositeFieldIndex = CreateCompositeFieldIndex(proc.OutputName);
						}
						// The loop ends when a page has no records, or when records is set to null
						// below after the last page reports done.
						while (m_queryResult.records != null && m_queryResult.records.Length > 0)
						{
							int numRecords = m_queryResult.records.Length;
							for (int i = 0; i < numRecords; i++)
							{
								S.sObject rec = m_queryResult.records[i];
								preparedOutput.OutputRecordWithChildren(rec);
								// Clearing after each root record keeps its values from carrying
								// over into the next record's rows.
								preparedOutput.DataCache.Clear();

								IncrementRowsRead(1);
							}

							if (!m_queryResult.done)
								m_queryResult = m_sfService.queryMore(m_queryResult.queryLocator);
							else
								m_queryResult.records = null;
						}
						break;

					// Bulk mode writes only to the first buffer, one row per CSV record from the
					// job, filling each mapped output column from the CSV column whose header
					// equals its external column name.
					case ModeTypes.Bulk:
						PipelineBufferWS buffer = new PipelineBufferWS(buffers[0], CultureInfo.InvariantCulture);
						IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
						int count = output.OutputColumnCollection.Count;
						string[] data = m_job.ReadRecord();

						Dictionary<string, int> cols = null;

						if (data != null)
						{
							// Header to CSV column index, built once after the first record is
							// read; duplicate header names make ToDictionary throw.
							cols = m_job.CsvHeaders.Select((a, i) => new { value = a, index = i }).ToDictionary(a => a.value, a => a.index);
						}
						while (data != null)
						{
							IncrementRowsRead(1);

							buffer.AddRow();

							int iIndex = 0;
							for (int i = 0; i < count; i++)
							{
								IDTSOutputColumn100 outputCol = output.OutputColumnCollection[i];

								if (outputCol.ExternalMetadataColumnID != 0)
								{
									IDTSExternalMetadataColumn100 exMetaCol = output.ExternalMetadataColumnCollection.GetObjectByID(outputCol.ExternalMetadataColumnID);
										// A mapped column whose external name is not a CSV header
										// throws here and fails the whole read.
										int fieldIndex = cols[exMetaCol.Name];
										string strValue = data[fieldIndex];
										iIndex++;
										// Empty CSV values become nulls; a value the buffer cannot
										// take is reported and that column skipped, without
										// stopping the row.
										if (string.IsNullOrEmpty(strValue))
											buffer.SetNull(i);
										else
										{
									  try
										{
											buffer[i] = strValue;
										}
										catch (Exception)
										{
											FireError(string.Format(Res.Common.FailedToProcess_2P, strValue, outputCol.Name));
										}
										}
								}
							}

							data = m_job.ReadRecord();
						}

						break;
				}

				//close the outputs
				foreach (PipelineBuffer pipelineBuffer in buffers)
					pipelineBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				// Any failure is reported with its own message and a task-failed message, then
				// rethrown as a pipeline HRESULT exception.
				FireError(Utils.GetExceptionMessage(ex, null));
				FireError(Res.Common.TaskFailedCheckInitialMsg_1P, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(Res.Common.TaskFailedCheckInitialMsg_1P);
			}
		}
		public override void PreExecute()
		{
			// Starts the read that PrimeOutput drains, using m_sfService from AcquireConnections.
			base.PreExecute();
			switch (Mode)
			{
				case ModeTypes.Regular:
					// A fresh QueryOptions header sets the page size to BatchSize for the query
					// below and the pages after it.
					m_sfService.QueryOptionsValue = new S.QueryOptions();
					m_sfService.QueryOptionsValue.batchSize = BatchSize;
					m_sfService.QueryOptionsValue.batchSizeSpecified = true;

					string query = GetQueryStatement();

					// queryAll also returns deleted records.
					m_queryResult = IncludeDeleted ? m_sfService.queryAll(query) : m_sfService.query(query);
					break;

				case ModeTypes.Bulk:
					string soql = GetQueryStatement();

					// The same FROM checks as IsSoqlSupportedInBulk, raised here as errors; the
					// single match is handed to the job together with the statement.
					System.Text.RegularExpressions.MatchCollection coll = GetQueryTypes(soql);
					if (coll.Count == 0)
						throw new Exception(string.Format(Res.SforceSource.BulkStatementNotSupported_1P, Consts.MissingFrom));
					if (coll.Count > 1)
						throw new Exception(string.Format(Res.SforceSource.BulkStatementNotSupported_1P, Consts.NestedSoqlConstruct));
					m_job = new C.Job(m_sfService);
					m_job.OpenRead(coll[0].Value, soql, IncludeDeleted, PKChunkSize);
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Mode));
			}
		}
		public override void PostExecute()
		{
			base.PostExecute();
			// Dropping the page and disposing the job means a later PreExecute starts fresh.
			this.m_queryResult = null;
			if (this.m_job != null)
			{
				this.m_job.Dispose();
				this.m_job = null;
			}
		}
		#endregion

		#region Design-time events

		/// <summary>
		/// Validates the state of the component and its externalMetadataColumnCollection objects.
		/// </summary>
		/// <returns>A DTSValidationStatus value that indicates the validation status of the component.</returns>
		public override DTSValidationStatus Validate()
		{
			// The license check runs before any other validation.
			m_ComponentHelper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if (status != DTSValidationStatus.VS_ISCORRUPT)
			{
				// A source with any input, or with no output, is corrupt.
				if (ComponentMetaData.InputCollection.Count > 0)
					return DTSValidationStatus.VS_ISCORRUPT;
				if (ComponentMetaData.OutputCollection.Count == 0)
					return DTSValidationStatus.VS_ISCORRUPT;
				// With external metadata validation off, the property checks are skipped and the
				// base status is returned.
				if (!ComponentMetaData.ValidateExternalMetadata)
					return status;

				// validate properties

				switch (InputType)
				{
					case InputTypes.Object:
						if (string.IsNullOrEmpty(Object))
						{
							FireError(Res.SforceSource.ObjectNotSpecified);
							return DTSValidationStatus.VS_NEEDSNEWMETADATA;
						}
						break;
					case InputTypes.Statement:
						if (string.IsNullOrEmpty(Statement))
						{
							FireError(Res.SforceSource.StatementNotSpecified);
							return DTSValidationStatus.VS_NEEDSNEWMETADATA;
						}
						break;
				}

				if (Mode == ModeTypes.Regular)
				{
					// Checked only in regular mode, since the bulk path never reads BatchSize.
					if (BatchSize <= 0 || BatchSize > 2000)
					{
						FireError(string.Format(Res.Common.PropertyValueInvalid_1P, Consts.BatchSize));
						status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
				}
				string type;
				// Only statements are checked for bulk support; Object mode always builds a plain
				// SELECT.
				if (InputType == InputTypes.Statement && Mode == ModeTypes.Bulk && !IsSoqlSupportedInBulk (Statement, out type))
				{
					FireError(string.Format(Res.Common.PropertyValueInvalid_1P, string.Format(Res.SforceSource.BulkStatementNotSupported_1P, type)));
					status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}

				// Without external columns nothing can be mapped, so the component is reported
				// broken.
				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				{
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			return status;
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// Clears everything first so that calling this again resets the component.
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			m_ComponentHelper.SetDescriptionAndContactInfo(Res.SforceSource.Description);
			m_ComponentHelper.SetRuntimeConnection(Consts.SforceConnection, Res.SforceSource.ConnectionDescription);
			m_ComponentHelper.SetComponentObjectReference();

			// set properties

			ExtensionMethods.NewHidden(ComponentMetaData.CustomPropertyCollection, Consts.DtsComponentDesigner, GetDtsComponentDesigner());

			// Defaults: BatchSize 500, Object input, empty Object, Statement and Filter,
			// IncludeDeleted false, PKChunkSize 0, Regular mode.
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.BatchSize, Res.SforceSource.BatchSizeDescription, 500, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.InputType, Res.SforceSource.InputTypeDescription, InputTypes.Object, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Object, Res.SforceSource.ObjectDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Statement, Res.SforceSource.StatementDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.IncludeDeleted, Res.SforceSource.IncludeDeletedDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.PKChunkSize, Res.SforceSource.PKChunkSizeDescription, 0, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Filter, Res.SforceSource.FilterDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection, Consts.Mode, Res.SforceSource.ModeDescription, ModeTypes.Regular, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;

			// output

			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.SforceSource.OutputName;
			// External metadata columns carry the field names that GetQueryStatement,
			// CreateFieldIndex and the bulk reader match output columns against.
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// This method is called after the design-time validation has determined that the
		/// external metadata has to be reinitialized. It gives you the chance to update the
		/// component's metadata before the designer user interface is loaded or, during
		/// package validation, before the package is saved (if DelayValidation is
		/// FALSE) or execution, whichever happens first.
		/// </summary>
		/// <remarks>
		/// This method is called after the design-time validation has determined that the
		/// external metadata has to be reinitialized. It gives you the chance to update the
		/// component's metadata before the designer user interface is loaded or, during
		/// package validation, before the package is saved (if DelayValidation is
		/// FALSE) or execution, whichever happens first.
		/// </remarks>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			List<Tuple<string, S.Field>> fields;
			Dictionary<string, string[]> subqueryFields = new Dictionary<string, string[]>();
			// Used only for subquery columns; the statement's own fields use another cache inside
			// GetQueryResultFields.
			SObjectsMetadataCache dsc = new SObjectsMetadataCache(m_sfService);

			switch (InputType)
			{
				case InputTypes.Object:
					string sobject = Object;
					if (string.IsNullOrEmpty(sobject))
						throw new PipelineComponentHResultException(Res.SforceSource.ObjectNotSpecified, HRESULTS.DTS_E_INITIALIZATIONFAILED);

					fields = new List<Tuple<string, S.Field>>();

					S.Field[] dsfields = m_sfService.describeSObject(sobject).fields;
					// Object mode lists every field of the object, sorted by name.
					Array.Sort(dsfields, (a, b) => a.name.CompareTo(b.name));
					for (int iCounter2 = 0, count = dsfields.Length; iCounter2 < count; iCounter2++)
					{
						S.Field field = dsfields[iCounter2];
						fields.Add(new Tuple<string, S.Field>(field.name, field));
					}
					break;
				case InputTypes.Statement:
					string stmt = Statement;
					if (string.IsNullOrEmpty(stmt))
						throw new PipelineComponentHResultException(Res.SforceSource.StatementNotSpecified, HRESULTS.DTS_E_INITIALIZATIONFAILED);

					// The sample queries of ExecuteQuery use pages of up to 2000 records.
					m_sfService.QueryOptionsValue = new S.QueryOptions();
					m_sfService.QueryOptionsValue.batchSize = Consts.MaxBatchSize;
					m_sfService.QueryOptionsValue.batchSizeSpecified = true;

					S.QueryResult qr = ExecuteQuery(stmt);

					fields = GetQueryResultFields(qr);

					// A nested subquery with exactly one FROM table adds its field list under that
					// table name: (SELECT LastName FROM Contacts) gives Contacts with LastName.
					foreach (string subquery in GetNestedQueries(stmt))
					{
						string[] subqueryFieldNames = GetFieldsFromNestedQuery(subquery);
						string[] tableNames = GetTablesInFromClause(subquery);
						if (tableNames.Length == 1 && subqueryFieldNames.Length > 0)
						{
							subqueryFields[tableNames[0]] = subqueryFieldNames;
						}
					}
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
			}

			OrderedDictionary dict = new OrderedDictionary();
			ArrayList fieldsColumns = new ArrayList();

			foreach (var item in fields)
			{
				string fieldName = item.Item1;
				S.Field field = item.Item2;

				// Fields typed QueryResult do not become columns themselves.
				if (field.soapType != S.soapType.tns_QueryResult)
				{
					if (string.IsNullOrEmpty(fieldName))
					{
						FireError(Res.SforceSource.NameNotSpecified);
						throw new PipelineComponentHResultException(Res.SforceSource.NameNotSpecified);
					}

					// A field whose name matches a subquery table gets its own entry in dict, with
					// columns named field.subfield, instead of a root column.
					string[] subqueryFieldNames = GetSubqueryFields(fieldName, subqueryFields);

					if (subqueryFieldNames != null)
					{
						dict[fieldName] = GetSubqueryFieldsRefreshColumns(
							fieldName,
							subqueryFieldNames,
							dsc
							);
					}
					else
					{
						RefreshColumn rc = new RefreshColumn() { Name = fieldName, };

						SforceConnection.GetDtsTypeFromField(field, out rc.DataType, out rc.Length, out rc.Precision, out rc.Scale, out rc.CodePage);

						fieldsColumns.Add(rc);
					}
				}
			}

			// The root output's columns are stored under the root output name.
			dict[Res.SforceSource.OutputName] = fieldsColumns;

			// Every other entry gets all root columns inserted in front of its own.
			foreach (DictionaryEntry item in dict)
				if ((string)item.Key != Res.SforceSource.OutputName)
					((ArrayList)item.Value).InsertRange(0, fieldsColumns);

			m_ComponentHelper.RefreshOutputColumns(dict, false, false);
		}

		#endregion

		/// <summary>Used SFORCE connection</summary>
		private string cachedOID = "";

		/// <summary>Cached options</summary>
		private List<string> cachedres = null;
		private S.QueryResult ExecuteQuery(string query)
		{
			// Fetches sample records for metadata: the statement with LIMIT 1 (200 when
			// HasStatementLimit is true), then, if that is empty, the text before the first WHERE
			// with the same limit, and last that text with no LIMIT and a batch size of 200. The
			// last result is returned even when it has no records.
			int limit = HasStatementLimit(query) ? Consts.MinBatchSize : 1;
			string aQuery = AddStatementLimit(query, limit);

			S.QueryResult qr = IncludeDeleted ? m_sfService.queryAll(aQuery) : m_sfService.query(aQuery);

			if (qr.records != null && qr.records.Length > 0)
				return qr;

			// Dropping the WHERE clause keeps a filter that matches nothing from hiding the
			// fields.
			string[] parts = Regex.Split(query, "\\s+WHERE\\s+", RegexOptions.IgnoreCase);
			if (parts.Length > 1)
			{
				aQuery = AddStatementLimit(parts[0], limit);

				qr = IncludeDeleted ? m_sfService.queryAll(aQuery) : m_sfService.query(aQuery);

				if (qr.records != null && qr.records.Length > 0)
					return qr;
			}

			// Changes the page size on the shared QueryOptions header that ReinitializeMetaData
			// set to 2000.
			m_sfService.QueryOptionsValue.batchSize = 200;
			qr = IncludeDeleted ? m_sfService.queryAll(parts[0]) : m_sfService.query(parts[0]);

			return qr;
		}

		private static string[] GetSubqueryFields(string fieldName, Dictionary<string, string[]> subqueryFields)
		{
			// Case-insensitive lookup of fieldName among subquery table names; null when none
			// matches.
			foreach (KeyValuePair<string, string[]> kvp in subqueryFields)
				if (string.Equals(kvp.Key, fieldName, StringComparison.OrdinalIgnoreCase))
					return kvp.Value;
			return null;
		}

		private ArrayList GetSubqueryFieldsRefreshColumns(string fieldName, string[] subqueryFieldNames, SObjectsMetadataCache dsc)
		{
			// A name ending in id) loses its last four characters and gains __r; any other loses
			// its last character, so Contacts becomes Contact. Then __cr becomes __c, so Foo__cr
			// becomes Foo__c, and GetFields first tries the result as a relationship name.
			string obj = fieldName.ToLower().EndsWith("id)") ? fieldName.Substring(0, fieldName.Length - 4) + "__r" : fieldName.Substring(0, fieldName.Length - 1);
			if (obj.EndsWith("__cr"))
				obj = obj.Substring(0, obj.Length - 2) + "c";
			S.Field[] sfields = dsc.GetFields(obj);
			ArrayList sfieldsColumns = new ArrayList();
			foreach (string subfieldName in subqueryFieldNames)
			{
				// Subquery fields not found on the object are skipped.
				S.Field sfield = sfields.FirstOrDefault(i => string.Equals(i.name, subfieldName, StringComparison.OrdinalIgnoreCase));
				if (sfield != null)
				{
					RefreshColumn rc = new RefreshColumn()
					{
						Name = fieldName + "." + sfield.name,
					};
					SforceConnection.GetDtsTypeFromField(sfield, out rc.DataType, out rc.Length, out rc.Precision, out rc.Scale, out rc.CodePage);
					sfieldsColumns.Add(rc);
				}
			}

			return sfieldsColumns;
		}
	}
}
