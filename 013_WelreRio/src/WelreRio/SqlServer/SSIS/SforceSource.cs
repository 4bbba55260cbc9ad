/*
 * An SSIS data-flow source that reads SOQL results into pipeline outputs, either page by page
 * through the query API (Regular) or as CSV rows from a bulk Job (Bulk).
 * ProvideComponentProperties and Initialize set up the custom properties and the single root
 * output. AcquireConnections sets _bind, which every later server call depends on.
 * ReinitializeMetaData builds output columns from a describe or from sample rows. At run time
 * PreExecute starts either _qr or _job, PrimeOutput drains it into the buffers, and PostExecute
 * releases it. Nested-query results go to extra outputs through OutputProcessor, and field
 * metadata is fetched through SObjectsMetadataCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using LitJson;
using Microsoft.SqlServer.Dts.ManagedMsg;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[DtsPipelineComponent(
		ComponentType = ComponentType.SourceAdapter,
		IconResource = "Sforce.Source.Icon.ico",
		LocalizationType = typeof(SforceSource),
		UITypeName = "WelreRio.SqlServer.SSIS.SforceSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[DataFlowDynamic()]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class SforceSource : PipelineComponentEx,
		ITableNamesProvider
	{
		#region Variables
		/// <summary>
		/// Wraps custom-property access, warnings and output-column refresh for this component.
		/// </summary>
		private ComponentHelper _h;
		/// <summary>
		/// Non-null means a connection is held. AcquireConnections refuses to run twice, and
		/// ReleaseConnections closes the connection and clears it.
		/// </summary>
		private ISforceConnection _conn;
		private GzipSforceService _bind;
		private List<string> _tableNameCache;
		/// <summary>
		/// The current page in Regular mode. PreExecute sets it, PrimeOutput replaces it with each
		/// queryMore page, and PostExecute clears it.
		/// </summary>
		private QueryResult _qr;
		private Job _job;
		/// <summary>
		/// The connection manager ID for which _tableNameCache was filled. GetTables sets it only
		/// after a successful load.
		/// </summary>
		private string _tableNameCacheKey = string.Empty;
		#endregion
		public SforceSource()
		{
			_h = new ComponentHelper(this);
		}

		#region Overrides
		/// <summary>
		/// Called both on a freshly created component and on one loaded from a package. Properties
		/// that older packages lack are created here with the same defaults that
		/// ProvideComponentProperties uses, so the property getters can rely on them.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// When instantiation causes a Design Issue it gets instantiated with zero properties.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			// An ApplicationException is reported and turned into CompInitializeFailed. Any other
			// exception is ignored and Initialize returns with whatever properties were set by
			// then.
			try
			{
				// Get the object reference
				_h.SetComponentObjectReference();

				// Runtime is not valid at this time in ComponentMetadata, so store hack in a component-wide variable
				_h.GetProperty(Consts.DtsComponentDesigner).Value = GetHackIconLocation();
				// Fix up properties that are not persisted across when design information was lost
				_h.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
				_h.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();
				_h.GetProperty(Consts.Statement).UITypeEditor = Utils.GetTextEditor();

				// Add properties that have been introduced since last time component was used or after design information was lost
				if (_h.GetProperty(Consts.IncludeDeleted) == null) // Version 1.0.7.5
					// include deleted records
					ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeDeleted, Res.SforceSource.IncludeDeletedDescription, false);

				if (_h.GetProperty(Consts.Filter) == null) // Version 1.0.8.6
					// object filter
					ComponentMetaData.CustomPropertyCollection.New(Consts.Filter, Res.SforceSource.FilterDescription, string.Empty, expressionType: DTSCustomPropertyExpressionType.CPET_NOTIFY);

				if (_h.GetProperty(Consts.PKChunkSize) == null) // Version 1.1.2.18
					// bulk PKChunkSize
					ComponentMetaData.CustomPropertyCollection.New(Consts.PKChunkSize, Res.SforceSource.PKChunkSizeDescription, 0);

				var mode = _h.GetProperty(Consts.Mode);
				// If empty it was introduced in version 1.1.2.18, so keey in mind when add another property
				if (mode == null)
					mode = ComponentMetaData.CustomPropertyCollection.New(Consts.Mode, Res.SforceSource.ModeDescription, ModeTypes.Regular);

				// The converter is reassigned on every load, including when the property already
				// existed.
				mode.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs((int)DrError.CompException, out fail, ex.Message);
				throw new PipelineComponentHResultException(DrError.CompInitializeFailed);
			}
			catch { } //Trapping non critical errors when initialize called from AcquireConnections appears to be the only way...
		}

		/// <summary>
		/// Creates one processor per output, and all of them share the same dataCache. Only
		/// attached outputs get a buffer: outputIDs and buffers are parallel arrays, so the
		/// position of output.ID in outputIDs picks the buffer. The output named
		/// Res.SforceSource.OutputName becomes the root and the rest become its children keyed by
		/// name. If there is no root output, null is returned.
		/// </summary>
		private OutputProcessor PrepareOutputProcessors(int[] outputIDs, PipelineBuffer[] buffers)
		{
			OutputProcessor root = null;
			Hashtable outputs = new Hashtable();

			Hashtable allMappedColumns = _h.GetOutputColumnsIndex();
			var dataCache = new Dictionary<string, object>();
			foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
			{
				var op = new OutputProcessor(ErrorSupport) 
				{ Output = output, DataCache = dataCache };

				if (output.IsAttached)
				{
					int index = Array.FindIndex<int>(outputIDs, id => id == output.ID);
					op.SetBuffer(new PipelineBufferWS(buffers[index], CultureInfo.InvariantCulture));
					op.SetOutput(output);
				}

				op.SetColumns((Hashtable)allMappedColumns[output.Name]);

				if (op.IsRoot)
					root = op;
				else
					outputs[output.Name] = op;
			}

			if (root == null)
				return null;

			root.SetChildren(outputs);

			return root;
		}
		#endregion

		#region Overrides of PipelineComponent
		/// <summary>
		/// Regular mode computes the field positions once from the first record of the first page
		/// and reuses them for every later page, so the element order must be the same in each
		/// record. Bulk mode maps each column to a CSV position by header name. Any exception fires
		/// two errors and rethrows as CompProcessFailed. In that case SetEndOfRowset is never
		/// reached.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				switch (Mode)
				{
					case ModeTypes.Regular:

						var nodeProcessor = PrepareOutputProcessors(outputIDs, buffers);

						// Recordset processing preparation
						// Indexes in 'any' for root fields
						nodeProcessor.RootFieldsIdx = GetRootFieldsIndex();
						// Pre-map arrays, so no need to do it per row - another performance gain
						foreach (OutputProcessor op in nodeProcessor.Children)
							op.CompositeFieldIndex = GetCompositeFieldIndex(op.OutputName);

						// The loop ends when a page has no records. When _qr.done is true, records
						// is set to null on purpose so the while condition fails instead of asking
						// queryMore for another page.
						while (_qr.records != null && 0 < _qr.records.Length)
						{
							for (int i = 0, n = _qr.records.Length; i < n; i++)
							{
								sObject rec = _qr.records[i];

								// Bind output columns for root recordset or first 
								// child recordset when we are joining with details table
								nodeProcessor.OutputRecordWithChildren(rec);

								//Make sure we free this memory as soon as possible
								//This must be after all children are done processing and transfered to a buffer
								nodeProcessor.DataCache.Clear();

								IncrementRowsRead();
							}

							// Fetch more records if there are more remaining
							if (!_qr.done)
								_qr = _bind.queryMore(_qr.queryLocator);
							else
								_qr.records = null;
						}
						break;

					case ModeTypes.Bulk:

						PipelineBufferWS buffer = new PipelineBufferWS(buffers[0], CultureInfo.InvariantCulture);
						IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

						int outputColumnsCount = output.OutputColumnCollection.Count;

						string[] row = _job.ReadRecord();
						Dictionary<string, int> reverseHeaders = null;
						// Built only when a first row exists. ToDictionary throws on duplicate
						// header names. A column whose external name is not a header makes the
						// lookup below throw KeyNotFoundException, which stops processing.
						if (row != null)
							reverseHeaders = _job.CsvHeaders.Select((a, b) => new { value = a, index = b }).ToDictionary(a => a.value, a => a.index);

						while (row != null)
						{
							IncrementRowsRead();

							buffer.AddRow();

							int headerIdx = 0;
							for (int i = 0; i < outputColumnsCount; i++)
							{
								IDTSOutputColumn100 column = output.OutputColumnCollection[i];
								if (column.ExternalMetadataColumnID != 0)
								{
									var meta = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

									int recordIndex = reverseHeaders[meta.Name];

									string strValue = row[recordIndex];
									headerIdx++;

									// An empty CSV value becomes NULL. A value that the buffer
									// cannot convert fires an error but does not stop the loop, so
									// the row is still added with that column left unset.
									if (string.IsNullOrEmpty(strValue))
									{
										buffer.SetNull(i);
									}
									else
									{
										try
										{
											buffer[i] = strValue;
										}
										catch (Exception)
										{
											bool cancel;
											ErrorSupport.FireErrorWithArgs((int)DrError.CompException, out cancel, string.Format(Res.Common.FailedToProcess_2P, strValue, column.Name));
										}
									}
								}
							}

							row = _job.ReadRecord();
						}
						break;
				}

				// Every buffer, attached or not, must be marked ended, otherwise downstream
				// components keep waiting for rows.
				foreach (PipelineBuffer buf in buffers)
					buf.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs((int)DrError.CompException, out fail, Utils.GetExceptionMessage(ex));
				ErrorSupport.FireErrorWithArgs((int)DrError.CompProcessFailed, out fail, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(DrError.CompProcessFailed);
			}
		}

		/// <summary>
		/// Needs _bind from AcquireConnections. Regular mode sets the page size to BatchSize before
		/// the first query and uses queryAll when IncludeDeleted is set. Bulk mode repeats the FROM
		/// count checks of IsSoqlSupportedInBulk, because an expression-driven statement may have
		/// changed since validation, and then opens the job on the first matched object name with
		/// PKChunkSize.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			switch (Mode)
			{
				case ModeTypes.Regular:
					_bind.QueryOptionsValue = new QueryOptions() { batchSize = BatchSize, batchSizeSpecified = true };
					string soql = GetQueryStatement();
					_qr = IncludeDeleted ? _bind.queryAll(soql) : _bind.query(soql);
					break;

				case ModeTypes.Bulk:
					string BulkSoql = GetQueryStatement();

					var BulkStatements = GetValidTableNamesInSQLQuery(BulkSoql);
					if (BulkStatements.Count == 0)
						throw new Exception(string.Format(Res.SforceSource.BulkStatementNotSupported_1P, Consts.MissingFrom));
					if (1 < BulkStatements.Count)
						throw new Exception(string.Format(Res.SforceSource.BulkStatementNotSupported_1P, Consts.NestedSoqlConstruct));

					_job = new Job(_bind);
					_job.OpenRead(BulkStatements[0].Value, BulkSoql, IncludeDeleted, PKChunkSize);
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Mode));
			}
		}

		public override void PostExecute()
		{
			base.PostExecute();
			_qr = null;
			if (_job != null)
			{
				_job.Dispose();
				_job = null;
			}
		}

		/// <summary>
		/// A failed lookup of the named runtime connection is reported as ConnectionNeedToBeSet.
		/// _conn is set only after Connect and the cast to GzipSforceService succeed, so after a
		/// failure the component is still treated as unconnected. That failure is passed to
		/// _h.HandleAcquireConnectionError.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (_conn != null)
			{
				bool fail;
				ErrorSupport.FireError((int)DrError.CompInAcquireConnections, out fail);
				throw new PipelineComponentHResultException(DrError.CompInAcquireConnections);
			}

			IDTSRuntimeConnection100 sforceConnRef;
			try
			{
				sforceConnRef = ComponentMetaData.RuntimeConnectionCollection[Consts.SforceConnection];
			}
			catch (Exception)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs((int)DrError.ConnectionNeedToBeSet, out fail, Consts.SforceConnection);
				throw new PipelineComponentHResultException(DrError.ConnectionNeedToBeSet);
			}

			IDTSConnectionManager100 connMgr = sforceConnRef.ConnectionManager;
			if (connMgr == null)
			{
				bool fail;
				ErrorSupport.FireErrorWithArgs((int)DrError.DonotHaveConnectionManagerInList, out fail, sforceConnRef.ConnectionManagerID);
				throw new PipelineComponentHResultException(DrError.DonotHaveConnectionManagerInList);
			}

			try
			{
				ISforceConnection conn = (ISforceConnection)connMgr.AcquireConnection(null);
				_bind = (GzipSforceService)conn.Connect();
				_conn = conn;
			}
			catch (Exception ex)
			{
				_h.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Clears _bind before closing, so nothing uses the service of a closed connection.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (_conn != null)
			{
				_bind = null;
				_conn.Close();
				_conn = null;
			}
		}

		/// <summary>
		/// A corrupt base status, any input, or no output returns at once. When external metadata
		/// validation is off, no property checks run at all. A bad batch size or a
		/// bulk-incompatible statement lowers the result but validation carries on, so every
		/// problem is reported. An output 0 with no external columns always asks for new metadata.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			_h.VerifyLicensed();

			DTSValidationStatus result = base.Validate();

			if (result == DTSValidationStatus.VS_ISCORRUPT)
				return result;

			if (ComponentMetaData.InputCollection.Count > 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			if (ComponentMetaData.OutputCollection.Count == 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			if (!ComponentMetaData.ValidateExternalMetadata)
				return result;

			switch (InputType)
			{
				case InputTypes.Object:
					if (string.IsNullOrEmpty(Object))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs((int)DrError.CompException, out cancel, Res.SforceSource.ObjectNotSpecified);
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;

				case InputTypes.Statement:
					if (string.IsNullOrEmpty(Statement))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs((int)DrError.CompException, out cancel, Res.SforceSource.StatementNotSpecified);
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;
			}

			// Check batch size
			if (Mode == ModeTypes.Regular)
			{
				// Consts.MaxBatchSize is the largest page size this component asks for.
				if ((BatchSize <= 0) || (BatchSize > Consts.MaxBatchSize))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs((int)DrError.InvalidCustomPropertyValue, out cancel, Consts.BatchSize);
					result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			string failedFunction;
			if (InputType == InputTypes.Statement &&
				Mode == ModeTypes.Bulk &&
				!IsSoqlSupportedInBulk(Statement, out failedFunction))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs((int)DrError.InvalidCustomPropertyValue, out cancel, string.Format(Res.SforceSource.BulkStatementNotSupported_1P, failedFunction));
				result = DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			return result;
		}

		/// <summary>
		/// Builds a component with no inputs, one runtime connection named Consts.SforceConnection,
		/// the custom properties, and one output named Res.SforceSource.OutputName.
		/// OutputProcessor.IsRoot recognises the root output by that name. The default BatchSize of
		/// 500 lies within the range Validate accepts, 1 to Consts.MaxBatchSize.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			this.RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;
			_h.SetDescriptionAndContactInfo(Res.SforceSource.Description);
			_h.SetRuntimeConnection(Consts.SforceConnection, Res.SforceSource.ConnectionDescription);

			// Store hack in a persistent variable
			_h.SetComponentObjectReference();
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetHackIconLocation());

			// batch size
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SforceSource.BatchSizeDescription, 500, expressionType: DTSCustomPropertyExpressionType.CPET_NOTIFY);
			// query input type
			ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.SforceSource.InputTypeDescription, InputTypes.Object).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
			// query object
			ComponentMetaData.CustomPropertyCollection.New(Consts.Object, Res.SforceSource.ObjectDescription, string.Empty, expressionType: DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter = Utils.GetTableEditor();
			// query SOQL
			ComponentMetaData.CustomPropertyCollection.New(Consts.Statement, Res.SforceSource.StatementDescription, string.Empty, expressionType: DTSCustomPropertyExpressionType.CPET_NOTIFY).UITypeEditor = Utils.GetTextEditor();
			// include deleted records
			ComponentMetaData.CustomPropertyCollection.New(Consts.IncludeDeleted, Res.SforceSource.IncludeDeletedDescription, false);
			// bulk PKChunkSize
			ComponentMetaData.CustomPropertyCollection.New(Consts.PKChunkSize, Res.SforceSource.PKChunkSizeDescription, 0);
			// object filter
			ComponentMetaData.CustomPropertyCollection.New(Consts.Filter, Res.SforceSource.FilterDescription, string.Empty, expressionType: DTSCustomPropertyExpressionType.CPET_NOTIFY);

			var mode = ComponentMetaData.CustomPropertyCollection.New(Consts.Mode, Res.SforceSource.ModeDescription, ModeTypes.Regular);
			mode.TypeConverter = typeof(ModeTypes).AssemblyQualifiedName;

			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.SforceSource.OutputName;
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Rebuilds OutputCollection based on input properties
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			List<Tuple<string, Field>> fields;
			Dictionary<string, string[]> nestedParentNamesCache = new Dictionary<string, string[]>();

			SObjectsMetadataCache sObjectsMetadataCache = new SObjectsMetadataCache(_bind);
			switch (InputType)
			{
				case InputTypes.Object:
					string objectName = Object;
					if (string.IsNullOrEmpty(objectName))
						throw new PipelineComponentHResultException(Res.SforceSource.ObjectNotSpecified, DrError.PropertyNotSet);

					fields = new List<Tuple<string, Field>>();

					Field[] describedFields = _bind.describeSObject(objectName).fields;
					Array.Sort(describedFields, (a, b) => string.Compare(a.name, b.name));
					for (int i = 0, n = describedFields.Length; i < n; i++)
					{
						Field fld = describedFields[i];
						fields.Add(new Tuple<string, Field>(fld.name, fld));
					}

					break;

				case InputTypes.Statement:
					if (string.IsNullOrEmpty(Statement))
						throw new PipelineComponentHResultException(Res.SforceSource.StatementNotSpecified, DrError.PropertyNotSet);

					// Design-time queries use the largest page size, so LoadFirstRows starts with
					// that and lowers it only on its last attempt.
					_bind.QueryOptionsValue = new QueryOptions() { batchSize = Consts.MaxBatchSize, batchSizeSpecified = true };
					QueryResult qr = LoadFirstRows(Statement);

					fields = GetQueryResultFields(qr);

					foreach (string nquery in GetNestedQueries(Statement))
					{
						string[] parentFields = GetFieldsFromNestedQuery(nquery);
						string[] tables = GetTablesInFromClause(nquery);
						// only cache if there is one table and and parent has at least one field
						if (tables.Length == 1 && parentFields.Length > 0)
							nestedParentNamesCache[tables[0]] = parentFields;
					}
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
			}
			var outputCollectionStruct = new System.Collections.Specialized.OrderedDictionary();
			var rootOutputCollectionStruct = new ArrayList();

			foreach (var t in fields)
			{
				string fieldPath = t.Item1;
				Field field = t.Item2;

				// The type anyType is not supported
				if (field.soapType == soapType.xsdanyType)
					continue;

				if (string.IsNullOrEmpty(fieldPath))
				{
					bool cancel;
					ErrorSupport.FireError((int)DrError.NullArgumentPassedToMethod, out cancel);
					throw new PipelineComponentHResultException(DrError.NullArgumentPassedToMethod);
				}

				//Do not check for Sforce nested queries, as they are not lists at all
				string[] nestedParents = GetParentOfNestedFieldInOutputMetaData(fieldPath, nestedParentNamesCache);
				if (nestedParents != null)
				{
					outputCollectionStruct[fieldPath] = GetMetaDataForNestedQuery(fieldPath, nestedParents, sObjectsMetadataCache);
					continue;
				}

				var column = new RefreshColumn() { Name = fieldPath };
				SforceConnection.GetDtsTypeFromField(field, out column.DataType, out column.Length, out column.Precision, out column.Scale, out column.CodePage);
				rootOutputCollectionStruct.Add(column);
			}

			// The root list is stored last, so the loop below can copy it into every other output.
			outputCollectionStruct[Res.SforceSource.OutputName] = rootOutputCollectionStruct;

			//prepend parent fields to all nodes
			//that way each output metadata collection is pseudo-canonical
			foreach (DictionaryEntry outputRef in outputCollectionStruct)
				if ((string)outputRef.Key != Res.SforceSource.OutputName)
					((ArrayList)outputRef.Value).InsertRange(0, rootOutputCollectionStruct);

			_h.RefreshOutputColumns(outputCollectionStruct, false, false);
		}

		/// <summary>
		/// The limit is Consts.MinBatchSize (200) rows when the select list has a subquery, and 1
		/// otherwise. If the limited statement returns nothing, the text before the first OrderBy
		/// match is tried with a limit. After that, the same text is run without a limit, using
		/// MinBatchSize pages. When OrderBy does not match, parts[0] is the whole statement. The
		/// result can still be empty, and GetQueryResultFields then throws
		/// NoMetadataZeroSoqlResults.
		/// </summary>
		private QueryResult LoadFirstRows(string soql)
		{
			int batchSize = HasNestedQuery(soql) ? Consts.MinBatchSize : 1;

			string soqlDesign = AddStatementLimit(soql, batchSize);
			QueryResult qrDesign = IncludeDeleted ? _bind.queryAll(soqlDesign) : _bind.query(soqlDesign);
			if (qrDesign.records != null && 0 < qrDesign.records.Length)
				return qrDesign;

			// Check for OrderBy in SOQL... If present use substring up to OrderBy and rebuild recordset
			string[] parts = Regex.Split(soql, Consts.OrderBy, RegexOptions.IgnoreCase);
			if (parts.Length > 1)
			{
				soqlDesign = AddStatementLimit(parts[0], batchSize);
				qrDesign = IncludeDeleted ? _bind.queryAll(soqlDesign) : _bind.query(soqlDesign);
				if (qrDesign.records != null && 0 < qrDesign.records.Length)
					return qrDesign;
			}

			// Try again with MinBatchSize
			_bind.QueryOptionsValue.batchSize = Consts.MinBatchSize;
			qrDesign = IncludeDeleted ? _bind.queryAll(parts[0]) : _bind.query(parts[0]);

			return qrDesign;
		}

		/// <summary>
		/// A case-insensitive linear scan, because the dictionary itself compares keys with case.
		/// It returns null when no key matches, and the caller then treats the field as a root
		/// column.
		/// </summary>
		private static string[] GetParentOfNestedFieldInOutputMetaData(string output, Dictionary<string, string[]> parentRelations)
		{
			foreach (var kvp in parentRelations)
				if (string.Equals(kvp.Key, output, StringComparison.OrdinalIgnoreCase))
					return kvp.Value;
			return null;
		}

		/// <summary>
		/// Turns the output name into an object name. A name ending in PluralSuffix, tested
		/// lower-cased, loses its last four characters and gains SingularSuffix; any other name
		/// loses its last character. A CustomNameEnding is then swapped for CustomObjectSuffix.
		/// Parent field names that the object does not have are skipped. Column names are built as
		/// output name, separator, field name, the same key that LoadRecordDataInCache builds for
		/// child values.
		/// </summary>
		private ArrayList GetMetaDataForNestedQuery(string outputName, string[] parentDescribeNames, SObjectsMetadataCache objectPool)
		{
			string parentName = outputName.ToLower().EndsWith(Consts.PluralSuffix)
				? outputName.Substring(0, outputName.Length - 4) + Consts.SingularSuffix
				: outputName.Substring(0, outputName.Length - 1);
			if (parentName.EndsWith(Consts.CustomNameEnding))
				parentName = parentName.Substring(0, parentName.Length - 2) + Consts.CustomObjectSuffix;

			Field[] allParentFields = objectPool.GetFields(parentName);

			var outputs = new ArrayList();
			foreach (string fieldName in parentDescribeNames)
			{
				Field field = Array.Find(allParentFields, f => string.Equals(f.name, fieldName, StringComparison.OrdinalIgnoreCase));
				if (field != null)
				{
					var column = new RefreshColumn() { Name = outputName + Consts.MetaDataColomnSeparator + field.name };
					SforceConnection.GetDtsTypeFromField(field, out column.DataType, out column.Length, out column.Precision, out column.Scale, out column.CodePage);
					outputs.Add(column);
				}
			}

			return outputs;
		}

		/// <summary>
		/// Returns the queryable object names, sorted. Repeat calls for the same connection manager
		/// ID reuse the cached list without a server call. The connection is closed even if
		/// describeGlobal fails, and in that case the cache is left unchanged.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager conMgr)
		{
			string cacheKey = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (cacheKey == _tableNameCacheKey)
				return _tableNameCache.ToArray();

			var tableNames = new List<string>();

			ISforceConnection conn = (ISforceConnection)conMgr.AcquireConnection(null);
			var service = (SforceService)conn.Connect();
			try
			{
				DescribeGlobalResult describeGlobalResult = service.describeGlobal();
				if (describeGlobalResult.sobjects == null)
					throw new Exception(Res.SforceSource.GetTablesNull);

				foreach (DescribeGlobalSObjectResult sObject in describeGlobalResult.sobjects)
					if (sObject.queryable)
						tableNames.Add(sObject.name);

				tableNames.Sort();

				// Cache table names
				_tableNameCache = tableNames;
				_tableNameCacheKey = cacheKey;
			}
			finally
			{
				conn.Close();
			}

			return tableNames.ToArray();
		}
		#endregion

		#region Component overrides - Not to be supported
		/// <summary>
		/// The source has a fixed shape of no inputs and one managed output set. These overrides
		/// refuse any change by firing an error and throwing.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool fail;
			ErrorSupport.FireError((int)DrError.CompNoInputForSource, out fail);
			throw new PipelineComponentHResultException(DrError.CompNoInputForSource);
		}

		public override void DeleteInput(int inputID)
		{
			bool fail;
			ErrorSupport.FireError((int)DrError.CompCannotDeleteInputsOnSource, out fail);
			throw new PipelineComponentHResultException(DrError.CompCannotDeleteInputsOnSource);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool fail;
			ErrorSupport.FireError((int)DrError.CompCannotInsertOutputsOnSource, out fail);
			throw new PipelineComponentHResultException(DrError.CompCannotInsertOutputsOnSource);
		}

		public override void DeleteOutput(int outputID)
		{
			bool fail;
			ErrorSupport.FireError((int)DrError.CompCannotDeleteOutputsOnSource, out fail);
			throw new PipelineComponentHResultException(DrError.CompCannotDeleteOutputsOnSource);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, _h.GetOutputColumnName(outputID, name), description);
		}

		public override void SetOutputColumnDataTypeProperties(
			int outputID,
			int outputColumnID,
			DataType dataType,
			int length,
			int precision,
			int scale,
			int codePage)
		{

			// Sets the type properties directly on the column without calling the base method, so
			// any type the user picks is kept.
			IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			output.OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
		#endregion

		#region Internal plumbing

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.SforceSource.Description; }
		}
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.SforceSource.DisplayName; }
		}

		/// <summary>
		/// Each property is read from the custom properties on every access. BatchSize and
		/// InputType are cast directly, so a missing property throws; the others fall back to the
		/// defaults shown.
		/// </summary>
		internal int BatchSize
		{
			get { return (int)_h.GetProperty(Consts.BatchSize).Value; }
		}
		internal InputTypes InputType
		{
			get { return (InputTypes)_h.GetProperty(Consts.InputType).Value; }
		}
		internal string Object
		{
			get { return _h.GetPropertyAsString(Consts.Object, string.Empty); }
		}
		internal string Statement
		{
			get { return _h.GetPropertyAsStringInvariant(Consts.Statement); }
		}
		internal bool IncludeDeleted
		{
			get { return _h.GetPropertyValue<bool>(Consts.IncludeDeleted, false); }
		}
		internal int PKChunkSize
		{
			get { return _h.GetPropertyValue<int>(Consts.PKChunkSize, 0); }
		}
		internal string Filter
		{
			get { return _h.GetPropertyAsString(Consts.Filter, string.Empty); }
		}
		internal ModeTypes Mode
		{
			get { return _h.GetPropertyValue<ModeTypes>(Consts.Mode, ModeTypes.Regular); }
		}

		/// <summary>
		/// Looks the field up in the parent object's describe result, which SObjectsMetadataCache
		/// may resolve through a relationship name. If none is found, it builds a Field named after
		/// the XML node, with its soapType taken from the node's type attribute (Consts.XsdString
		/// when the attribute is missing). Such string fields get length
		/// Consts.DefaultStringColumnLen (250).
		/// </summary>
		private Field GetFieldForRelatedObject(SObjectsMetadataCache cache, string parentObjectName, string fieldName, XmlNode value)
		{
			var field = Array.Find(cache.GetFields(parentObjectName), e => fieldName.Equals(e.name, StringComparison.OrdinalIgnoreCase));
			if (field == null)
			{
				field = new Field();
				field.name = value.LocalName;
				string soapTypeName = value.Attributes[Consts.TypeAttrName] != null ? value.Attributes[Consts.TypeAttrName].Value : string.Empty;
				if (string.IsNullOrEmpty(soapTypeName))
					soapTypeName = Consts.XsdString;

				field.soapType = GetSoapTypeFromName(soapTypeName);
				if (field.soapType == soapType.xsdstring)
					field.length = Consts.DefaultStringColumnLen;
			}
			return field;
		}

		/// <summary>
		/// Walks the children of one nested-query node in document order. Output names are built
		/// with OutputNameFormat from the parent path and the child name. A type child changes
		/// parentObject only for the siblings after it, so fields before it are looked up under the
		/// earlier value. Only the first non-empty Id is kept. Nested-query children recurse with
		/// the composed name as their path.
		/// </summary>
		private List<Tuple<string, Field>> FlattenComplexField(SObjectsMetadataCache cache, XmlNode node, string fieldName)
		{
			var result = new List<Tuple<string, Field>>();

			string parentObject = string.Empty;
			bool parentIdAdded = false;

			foreach (XmlNode innerNode in node.ChildNodes)
			{
				var innerNodeName = innerNode.LocalName;

				// Let's ignore metadata details (at least for now)
				if (innerNodeName.Equals(Consts.Metadata, StringComparison.OrdinalIgnoreCase) ||
                    innerNodeName.Equals(Consts.Message, StringComparison.OrdinalIgnoreCase) ||
                    innerNodeName.Equals(Consts.AttributesOrMeta, StringComparison.OrdinalIgnoreCase))
					continue;

				if (innerNodeName == Consts.SForceTypeField)
				{
					parentObject = innerNode.InnerText;
					continue;
				}

				if (innerNodeName.Equals(Consts.Id, StringComparison.OrdinalIgnoreCase))
				{
					// Skip empty nested queries
					if (string.IsNullOrEmpty(innerNode.InnerText))
						continue;
					// Skip if we already added the parent Id field
					if (parentIdAdded)
						continue;
					parentIdAdded = true;
				}

				if (IsNestedQueryNode(innerNode))
				{
					var xx = FlattenComplexField(cache, innerNode, String.Format(Consts.OutputNameFormat, fieldName, innerNodeName));
					if (xx.Count > 0)
						result.AddRange(xx);
				}
				else
				{
					result.Add(new Tuple<string, Field>(
						String.Format(Consts.OutputNameFormat, fieldName, innerNodeName),
                        GetFieldForRelatedObject(cache, parentObject, innerNode.LocalName, innerNode)));
				}
			}

			return result;
		}

		/// <summary>
		/// For each root column this finds the position in the first record's Any of the element
		/// named by the first segment of the external column name. "Owner.Name", for example, maps
		/// to the Owner element, and GetFieldValue later walks down to Name. Columns without
		/// external metadata get -1, and so do names that are not found, which also fire a warning.
		/// </summary>
		private int[] GetRootFieldsIndex()
		{
			if (_qr.records == null || _qr.records.Length == 0)
				return null;

			int[] rootFieldsIdx;
			IDTSOutput100 output = ComponentMetaData.OutputCollection[Res.SforceSource.OutputName];
			// Build index of root fields to use with "fast" get values in loop
			int outputColumnsCount = output.OutputColumnCollection.Count;
			rootFieldsIdx = new int[outputColumnsCount];
			for (int i = 0; i < outputColumnsCount; i++)
			{
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
				if (outputColumn.ExternalMetadataColumnID == 0)
					rootFieldsIdx[i] = -1;
				else
				{
					IDTSExternalMetadataColumn100 metaOutputColumn =
						output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

					var columnName = metaOutputColumn.Name.Split(new[] { '.' });

					rootFieldsIdx[i] = Array.FindIndex(_qr.records[0].Any, e => columnName[0].Equals(e.LocalName, StringComparison.OrdinalIgnoreCase));
					if (rootFieldsIdx[i] == -1)
						_h.FireWarning(Res.SforceSource.MissingExtColumn_1P, metaOutputColumn.Name);
				}
			}

			return rootFieldsIdx;
		}

		/// <summary>
		/// Returns -1 when there are no records or the element is missing. OutputChildRecords then
		/// writes nothing for this output.
		/// </summary>
		private int GetCompositeFieldIndex(string compositeOutputName)
		{
			if (_qr.records == null || _qr.records.Length == 0)
				return -1;

			int compositeIdx = Array.FindIndex(_qr.records[0].Any, e => compositeOutputName.Equals(e.LocalName, StringComparison.OrdinalIgnoreCase));
			if (compositeIdx == -1)
				_h.FireWarning(Res.SforceSource.MissingExtColumn_1P, compositeOutputName);

			return compositeIdx;
		}

		/// <summary>
		/// One processor per output, and all of them share DataCache. The root reads values through
		/// RootFieldsIdx from an sObject; a child reads from the record elements found under the
		/// composite field at CompositeFieldIndex.
		/// </summary>
		private sealed class OutputProcessor : CompositeOutputProcessorWS
		{
			public IDTSOutput100 Output; // Does not have to be atached for parent outputs

			// Cache the position in output, so GetValues can be faster
			public int[] RootFieldsIdx;

			// Position of composite field (the one we iterate and output records for)
			public int CompositeFieldIndex;

			private readonly ErrorSupport _es;

			public OutputProcessor(ErrorSupport es)
			{
				_es = es;
			}

			public string OutputName
			{
				get { return Output.Name; }
			}

			public bool IsRoot
			{
				get { return OutputName == Res.SforceSource.OutputName; }
			}

			public IEnumerable<OutputProcessor> Children
			{
				get { return m_children.Cast<OutputProcessor>(); }
			}

			/// <summary>
			/// The result depends only on the other processor: any non-root processor counts as a
			/// child, whatever this one is.
			/// </summary>
			protected override bool IsParentOf(CompositeProcessor obj)
			{
				var output = ((OutputProcessor)obj);
				return !output.IsRoot;
			}

			protected override void OutputChildRecords(object record)
			{
				// composite field is not selected in this recordset
				if (CompositeFieldIndex < 0)
					return;

				var root = (sObject)record;
				// Each element with the Consts.SForceRecord tag under the composite field is
				// written as one record of this output.
				foreach (XmlElement element in root.Any[CompositeFieldIndex].GetElementsByTagName(Consts.SForceRecord))
					OutputRecordWithChildren(element);
			}

			protected override void LoadRecordDataInCache(object obj)
			{
				// Load values for root or composite output
				// The difference is that composite record might have tree-structure (e.g. subquery)
				if (IsRoot)
				{
					// Root values are keyed by the external column name, and an empty value
					// becomes null.
					var record = (sObject)obj;
					for (int j = 0; j < Output.OutputColumnCollection.Count; j++)
					{
						int idx = RootFieldsIdx[j];
						if (idx != -1)
						{
							IDTSOutputColumn100 outputColumn = Output.OutputColumnCollection[j];
							IDTSExternalMetadataColumn100 metaColumn =
								Output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

							string strValue = SforceSource.GetFieldValue(record.Any[idx], metaColumn.Name.Split(new[] { '.' }));
							DataCache[metaColumn.Name] = (string.IsNullOrEmpty(strValue) ? null : strValue);
						}
					}
				}
				else
				{
					// Child values are keyed by output name, separator and element name. Only keys
					// present in m_colsMap are cached. JSON-typed elements are stored as
					// serialized objects.
					foreach (XmlElement element in (XmlElement)obj)
					{
						var colPath = OutputName + Consts.MetaDataColomnSeparator + element.LocalName;

						if (m_colsMap.ContainsKey(colPath))
						{
							var strValue = element.InnerText;
							var typeAttribute = element.Attributes[Consts.TypeAttrName];
							if (typeAttribute != null && typeAttribute.Value == Consts.SoapTypeJson)
								DataCache[colPath] = SforceSource.GetComplexFieldJSONValue(element);
							else
								DataCache[colPath] = (string.IsNullOrEmpty(strValue) ? null : strValue);
						}
					}
				}
			}
		}

		/// <summary>
		/// Caches field metadata, retrieved from server (describeSObject). 
		/// This is used to reuse responses and save some network/time resources.
		/// </summary>
		private sealed class SObjectsMetadataCache
		{
			/// <summary>
			/// Keys are upper-cased names, so the same object is described only once whatever its
			/// casing.
			/// </summary>
			private readonly Dictionary<string, DescribeSObjectResult> _cache = new Dictionary<string, DescribeSObjectResult>();
			private readonly SforceService _binding;
			private string[] _fromClauseObjectNames = new string[0];

			/// <summary>
			/// Sets names contained in the FROM clause of the data flow query
			/// This is used to map relationship names to object names via metadata
			/// </summary>
			public string[] FromClauseObjectNames
			{
				set { _fromClauseObjectNames = value ?? new string[0]; }
			}

			public SObjectsMetadataCache(SforceService binding)
			{
				_binding = binding;
			}

			/// <summary>
			/// With tryRelationship, the name is first mapped through FindRelatedName. An unmapped
			/// name that ends with Consts.Relationship, tested lower-cased, returns an empty array
			/// without a server call. Any describeSObject failure propagates to the caller.
			/// </summary>
			public Field[] GetFields(string sObjectName, bool tryRelationship = true)
			{
				DescribeSObjectResult res;

				if (tryRelationship)
				{
					var relatedSObject = FindRelatedName(sObjectName);

					if (relatedSObject != null)
						sObjectName = relatedSObject;
					else
					{
						// This will prevent subqueries possibly bringing back responses for the same object but containing relationship field list
						// which will consume memory and require extra requests later.
						if (sObjectName.ToLower().EndsWith(Consts.Relationship))
							return new Field[0];
					}
				}

				if (!_cache.TryGetValue(sObjectName.ToUpper(), out res))
				{
					res = _binding.describeSObject(sObjectName);
					_cache.Add(sObjectName.ToUpper(), res);
				}

				return res.fields;
			}

			/// <summary>
			/// Relationship fields in the metadata are ambiguous. Complete metadata list needs to be scanned per object to make a positive arm
			/// </summary>
			private string FindRelatedName(string relationshipName)
			{
				// Only the first FROM object is searched. Its fields are fetched with
				// tryRelationship false so the lookup does not recurse. The first field whose
				// relationshipName equals the name, ignoring case, gives
				// referenceTo[relationshipOrder].
				var sObject = _fromClauseObjectNames.FirstOrDefault();
				if (sObject == null)
					return null;

				foreach (var field in GetFields(sObject, false))
					if (string.Compare(relationshipName, field.relationshipName, StringComparison.InvariantCultureIgnoreCase) == 0)
						return field.referenceTo[field.relationshipOrder];

				return null;
			}
		}

		/// <summary>The help keyword of the editor's columns page.</summary>
		internal const string PROP_COLUMNS = "GeneralErrorColumnsPage";

		internal static partial class Consts
		{
			public const string SforceConnection = "SFORCE";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string BatchSize = "BatchSize";
			public const string InputType = "InputType";
			public const string Object = "Object";
			public const string Statement = "Statement";
			public const string IncludeDeleted = "IncludeDeleted";
			public const string Filter = "ObjectFilter";
			public const string Mode = "Mode";
			public const string PKChunkSize = "PKChunkSize";
			/// <summary>
			/// Validate uses 2000 as the upper bound for BatchSize, and design-time queries use it
			/// as their page size. 200 is the page size and sample limit for statements with
			/// subqueries.
			/// </summary>
			public const int MaxBatchSize = 2000;
			public const int MinBatchSize = 200;
			public const int DefaultStringColumnLen = 250;
			public const string MissingFrom = "Missing FROM in SOQL query";
			public const string NestedSoqlConstruct = "Nested SOQL queries";
			public const string ArrayPlaceholder = ".{}.";
		}

		/// <summary>
		/// Stored as integers in the InputType property. Object builds the query from the selected
		/// columns and ObjectFilter, while Statement uses the SOQL text as typed.
		/// </summary>
		internal enum InputTypes
		{
			Object = 0,
			Statement = 1,
		}

		/// <summary>
		/// Stored in the Mode property. Regular pages through query or queryMore, and Bulk reads
		/// CSV rows from a Job.
		/// </summary>
		internal enum ModeTypes
		{
			Regular = 0,
			Bulk = 1,
		}
		#endregion
	}
}
