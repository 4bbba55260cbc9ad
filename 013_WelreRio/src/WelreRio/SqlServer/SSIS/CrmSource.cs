/*
 * Implements an SSIS data-flow source that reads records from a CRM connection and writes them to
 * its single output. It reads either every readable attribute of one entity or the result of a
 * user FetchXML query. At design time ProvideComponentProperties creates the properties and the
 * output, ReinitializeMetaData turns the connection's attribute list into output columns, and
 * GetTables lists entities for the editors. At run time AcquireConnections stores the shared
 * connection and PreExecute builds a paged query template into queryStatement. PrimeOutput then
 * fetches page after page, mapping each returned element to a buffer column until the server
 * reports no more records, and ReleaseConnections closes the connection.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
	[DataFlowDynamic]
	[DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "Dynamics.CrmSource.Icon.ico", LocalizationType = typeof(CrmSource), UITypeName = "WelreRio.SqlServer.SSIS.CrmSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class CrmSource : PipelineComponentEx, ITableNamesProvider
	{
		#region Fields

		/// <summary>
		/// Reads and writes this component's properties and columns; it is created in the
		/// constructor, before any SSIS callback uses it.
		/// </summary>
		private ComponentHelper componentHelper;
		/// <summary>
		/// Set only by AcquireConnections and cleared by ReleaseConnections; ReinitializeMetaData
		/// and PrimeOutput both use it, so a connection must be acquired before they run.
		/// </summary>
		private Dynamics.Crm.IConnection connection;
		/// <summary>
		/// Entity names cached by GetTables for the connection manager ID held in connectionMngrId;
		/// the two are replaced together, and only after a successful load.
		/// </summary>
		private List<string> tableNames = new List<string>();
		private string connectionMngrId = string.Empty;
		/// <summary>
		/// Query template built by PreExecute, with {0} for the page number and {1} for the paging
		/// cookie; PrimeOutput fills both in for each page.
		/// </summary>
		private string queryStatement;

		#endregion

		#region Constructors

		public CrmSource()
		{
			componentHelper = new ComponentHelper(this);
		}

		#endregion

		#region Initialization

		public override void Initialize()
		{
			base.Initialize();

			// With no custom properties, ProvideComponentProperties has not run yet, so none of
			// the properties looked up below exist.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				componentHelper.SetComponentObjectReference();

				componentHelper.GetProperty(Consts.DtsComponentDesigner).Value = DefaultEntity;
				// Re-attaches on each load the same type converters and editors that
				// ProvideComponentProperties sets when it creates these properties.
				componentHelper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
				componentHelper.GetProperty(Consts.Entity).TypeConverter = Utils.GetTableEditor();
				componentHelper.GetProperty(Consts.FetchXML).UITypeEditor = FetchXmlEditorTypeName;
			}
			catch (ApplicationException ex)
			{
				// An ApplicationException is reported and turned into a not-initialized failure;
				// any other exception is ignored and initialization just ends.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(ErrorCodes.NotInitialized);
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Design 

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Clears any earlier layout, so the component starts with exactly the properties and
			// single output created below, which is the shape Validate checks for.
			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;

			componentHelper.SetDescriptionAndContactInfo(Res.CrmSource.Description);
			componentHelper.SetRuntimeConnection(Consts.CrmConnection, Res.CrmSource.ConnectionDescription);
			componentHelper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, DefaultEntity);
			// BatchSize defaults to 500 rows per page; Validate accepts values from 1 to
			// Consts.MaxBatchSize.
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.CrmSource.BatchSizeDescription, 500, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.CrmSource.InputTypeDescription, InputTypes.Entity, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
			// Entity and FetchXML use CPET_NOTIFY, so they can be set through property
			// expressions.
			ComponentMetaData.CustomPropertyCollection.New(Consts.Entity, Res.CrmSource.EntityDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.FetchXML, Res.CrmSource.FetchXmlDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = FetchXmlEditorTypeName;

			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.CrmSource.OutputName;
			// Validate reads these external metadata columns and reports the component as broken
			// while there are none.
			output.ExternalMetadataColumnCollection.IsUsed = true;
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// Needs an acquired connection; for Entity input this asks for all attributes of the
			// entity, and for FetchXML it uses the user's query as written.
			Dynamics.Crm.IAttribute[] attributes = connection.GetAttributes(GetMetadataQuery());
			var columns = new ArrayList();

			foreach (var attribute in attributes)
			{
				// Attributes that cannot be read are left out, so they never become output
				// columns.
				if (!attribute.CanRead)
					continue;

				string name = attribute.FetchName;

				// An attribute without a fetch name could not be matched to a returned element, so
				// the whole refresh stops with an error.
				if (string.IsNullOrEmpty(name))
				{
					bool cancel;
					ErrorSupport.FireError(ErrorCodes.EmptyColumnName, out cancel);
					throw new PipelineComponentHResultException(ErrorCodes.EmptyColumnName);
				}

				RefreshColumn column = new RefreshColumn();
				column.Name = name;
				// The attribute type is cast straight to the SSIS DataType, so its numeric values
				// are taken to match that enum.
				column.DataType = (DataType)attribute.AttributeType;
				column.Length = attribute.Length;
				column.Precision = attribute.Precision;
				column.Scale = attribute.Scale;
				column.CodePage = 0;
				columns.Add(column);
			}

			componentHelper.RefreshOutputColumns(columns);
		}

		/// <summary>
		/// Lists entity names for the editors; it compares the ID of the first runtime connection,
		/// not the passed connection manager, against the cached ID.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			// Calculate the connection manager ID
			string newConnectionMgrID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			// If we have the same connection manager ID, return the 
			// cached table names
			if (newConnectionMgrID == connectionMngrId)
				return tableNames.ToArray();

			// Connection details have changed. Recalculate the 
			// information.
			List<string> tables = new List<string>();
			// A separate connection is opened just for this listing and closed in the finally
			// block, so the shared runtime connection is left untouched.
			Dynamics.Crm.IConnection localConnection = (Dynamics.Crm.IConnection)connectionManager.AcquireConnection(null);

			localConnection.Connect();
			try
			{
				// Sorting gives the editors an alphabetical list; the cache is updated only when
				// the listing succeeds, so a failed call loads again on the next request.
				tables.AddRange(localConnection.GetEntityList((int)Dynamics.Crm.MetadataService.PrivilegeType.None));
				tables.Sort();

				tableNames = tables;
				connectionMngrId = newConnectionMgrID;
			}
			finally
			{
				localConnection.Close();
			}

			return tables.ToArray();
		}

		/// <summary>
		/// Builds the template PrimeOutput uses, keeping {0} and {1} as page and paging-cookie
		/// placeholders for a later string.Format.
		/// </summary>
		public string GetQueryStatement()
		{
			string res = string.Empty;

			switch (InputType)
			{
				case InputTypes.Entity:
					string strFields = string.Empty;

					var output = ComponentMetaData.OutputCollection[0];
					// Only output columns linked to an external metadata column become fetched
					// attributes; an ID of 0 means the column has no link.
					for (int i = 0; i < output.OutputColumnCollection.Count; i++)
					{
						IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];

						if (outputColumn.ExternalMetadataColumnID != 0)
						{
							IDTSExternalMetadataColumn100 externalMetadataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
							strFields += string.Format(Consts.FetchAttribute_1P, externalMetadataColumn.Name);
						}
					}

					// Passing "{0}" and "{1}" as page and cookie puts the placeholders back.
					// Example: BatchSize 500, Entity account, columns name and accountid give
					// <fetch mapping='logical' count='500' page='{0}' paging-cookie='{1}'><entity
					// name='account'><attribute name='name'/><attribute
					// name='accountid'/></entity></fetch>.
					res = string.Format(Consts.FetchEntity_5P, BatchSize, "{0}", "{1}", Entity, strFields);
					break;
				case InputTypes.FetchXML:
					// Braces in the user's XML are doubled so that the later string.Format turns
					// them back into single braces instead of reading them as placeholders; for
					// example {a} is stored as {{a}} and comes out as {a}. Only the page and
					// paging-cookie values set below hold real placeholders.
					var xmlDoc = Utils.LoadXmlDocSafe(FetchXML.Replace("{", "{{").Replace("}", "}}"));
					var xmlFetch = (XmlElement)xmlDoc.SelectSingleNode("/fetch");
					// A count the user already set is kept as the page size; page and cookie are
					// always filled in, so each "next page" fetch asks for the page after.
					if (string.IsNullOrEmpty(xmlFetch.GetAttribute("count")))
						xmlFetch.SetAttribute("count", null, BatchSize.ToString());
					xmlFetch.SetAttribute("page", null, "{0}");
					xmlFetch.SetAttribute("paging-cookie", null, "{1}");

					// CDATA markers are removed from the serialized query, leaving their content
					// as inline text.
					res = xmlDoc.InnerXml.Replace("<![CDATA[", "").Replace("]]>", "");
					break;
				default:
					// An unknown input type throws, the same way GetMetadataQuery does.
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
			}

			return res;
		}

		/// <summary>
		/// The component keeps a fixed layout of no inputs and one output, so every attempt to add
		/// or remove an input or output fires an error and throws.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.CantAddInput, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantAddInput);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.CantDeleteInput, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantDeleteInput);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.CantAddOutput, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantAddOutput);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.CantDeleteOutput, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantDeleteOutput);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			// The requested name is replaced by the one componentHelper.GetOutputColumnName
			// returns for this output.
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, componentHelper.GetOutputColumnName(outputID, name), description);
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Lets the user set any output column's type, length, precision, scale and code page
			// directly; the base implementation is not called.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Runtime

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// The wrapper is given the invariant culture, and every value below is assigned as
				// the text taken from the fetched XML.
				var pipelineBuffer = new PipelineBufferWS(buffers[0], CultureInfo.InvariantCulture);
				var output = ComponentMetaData.OutputCollection[0];
				int outputColumnsCount = output.OutputColumnCollection.Count;
				// Maps attribute names to buffer column indexes for this output; a name with no
				// entry is skipped below.
				var outputColumnsIndex = (Hashtable)componentHelper.GetOutputColumnsIndex()[output.Name];
				// Paging starts at page 1 with an empty cookie; each later page sends the cookie
				// from the previous response.
				int page = 1;
				var xmlDoc = Utils.LoadXmlDocSafe(connection.Fetch(string.Format(queryStatement, page, string.Empty)));

				// Fetch records from CRM
				while (true)
				{
					// Each child of the result root is one record, and each child of a record is
					// one value element named after its attribute.
					var rows = xmlDoc.DocumentElement.ChildNodes;
					int rowsCount = rows.Count;
					IncrementRowsRead(rowsCount);

					for (int j = 0; j < rowsCount; j++)
					{
						var records = rows[j].ChildNodes;

						pipelineBuffer.AddRow();

						for (int i = 0; i < outputColumnsCount; i++)
						{
							// Every column starts as NULL, so a column with no matching element in
							// this record stays NULL.
							pipelineBuffer.SetNull(i);
						}

						foreach (XmlElement record in records)
						{
							string attributeName = record.Name;

							object value = outputColumnsIndex[attributeName];
							if (value != null)
							{
								int bufferIndex = (int)value;
								string attributeValue = record.InnerText;
								try
								{
									if (string.IsNullOrEmpty(attributeValue))
										pipelineBuffer.SetNull(bufferIndex);
									else
										pipelineBuffer[bufferIndex] = attributeValue;

									// There may be second value definition for attributes with CRM type Customer and Lookup.
									// In such cases we need to add their @Name and @LogicalName values
									foreach (XmlAttribute recordAttr in record.Attributes)
									{
										// The element name joined with the XML attribute name is
										// passed through GetCorrectAttributeName to find the
										// second column, if the output has one.
										attributeName = Dynamics.Crm.Connection.GetCorrectAttributeName(record.Name + recordAttr.Name);
										value = outputColumnsIndex[attributeName];

										if (value != null)
										{
											bufferIndex = (int)value;
											if (string.IsNullOrEmpty(recordAttr.Value))
												pipelineBuffer.SetNull(bufferIndex);
											else
												pipelineBuffer[bufferIndex] = recordAttr.Value;
										}
									}
								}
								catch (Exception ex)
								{
									// Ignore failures on setting records, because this is most probably due to string lenght overflow or
									// due to incorrect FetchXml attributes which are not recognized by CRM.
									bool cancel;
									ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, new object[] { string.Format(Res.CrmSource.FailedToProcess_2P, attributeName, ex.Message) });
								}
							}
						}
					}

					// A morerecords value of "1" asks for the next page; any other value, or a
					// missing attribute, ends the loop.
					if (xmlDoc.DocumentElement.GetAttribute("morerecords") == "1")
					{
						page++;
						// The server's cookie is escaped because it is placed inside the
						// single-quoted paging-cookie attribute of the template, where raw quotes
						// or angle brackets would break the XML; for the third page, {0} becomes 3
						// and {1} becomes the second response's cookie.
						xmlDoc.LoadXml(connection.Fetch(string.Format(queryStatement, page, System.Security.SecurityElement.Escape(xmlDoc.DocumentElement.Attributes["paging-cookie"].Value))));
						continue;
					}
					else
						break;
				}

				// Tells the downstream components that all rows have been sent; this is reached
				// only after the last page.
				pipelineBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				// A failure outside a single value reports its message and this component, then
				// throws so that the data flow fails.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
				ErrorSupport.FireErrorWithArgs(ErrorCodes.UnableToProcessData, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(ErrorCodes.UnableToProcessData);
			}
		}

		public override void PreExecute()
		{
			base.PreExecute();
			// Built once before execution, so PrimeOutput only has to substitute the page number
			// and the cookie.
			queryStatement = GetQueryStatement();
		}

		public override void AcquireConnections(object transaction)
		{
			// A second acquire without a ReleaseConnections call in between is rejected.
			if (connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(ErrorCodes.ConnectionAlreadyAcquired, out cancel);
				throw new PipelineComponentHResultException(ErrorCodes.ConnectionAlreadyAcquired);
			}

			// Connection
			IDTSRuntimeConnection100 connectionManager;
			try
			{
				// Looking up a missing runtime connection by name throws, which is reported as
				// connection not found.
				connectionManager = ComponentMetaData.RuntimeConnectionCollection[Consts.CrmConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ConnectionNotFound, out cancel, new object[] { Consts.CrmConnection });
				throw new PipelineComponentHResultException(ErrorCodes.ConnectionNotFound);
			}

			IDTSConnectionManager100 cm = connectionManager.ConnectionManager;
			if (cm == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ConnectionManagerNotFound, out cancel, new object[] { connectionManager.ConnectionManagerID });
				throw new PipelineComponentHResultException(ErrorCodes.ConnectionManagerNotFound);
			}

			// Connect to CRM
			try
			{
				Dynamics.Crm.IConnection localConn = (Dynamics.Crm.IConnection)cm.AcquireConnection(null);
				localConn.Connect();
				// The field is set only after Connect succeeds, so a failed connect leaves it
				// null.
				connection = localConn;
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			if (connection != null)
			{
				connection.Close();
				// Setting the field to null allows a later AcquireConnections call to run again.
				connection = null;
			}
		}

		public override DTSValidationStatus Validate()
		{
			componentHelper.VerifyLicensed();

			DTSValidationStatus res = base.Validate();
			// Returns at once on corruption found by the base check; otherwise the checks run in
			// this order: fixed inputs and outputs, then, when external metadata is validated, the
			// query source, the batch size and the columns.
			if (res == DTSValidationStatus.VS_ISCORRUPT)
				return res;

			if (ComponentMetaData.InputCollection.Count != 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			if (ComponentMetaData.OutputCollection.Count != 1)
				return DTSValidationStatus.VS_ISCORRUPT;

			// With external metadata validation turned off, the CRM settings below are not
			// checked.
			if (!ComponentMetaData.ValidateExternalMetadata)
				return res;

			switch (InputType)
			{
				case InputTypes.Entity:
					if (string.IsNullOrEmpty(Entity))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, new object[] { Res.CrmSource.EntityNotSpecified });
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;
				case InputTypes.FetchXML:
					if (string.IsNullOrEmpty(FetchXML))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, new object[] { Res.CrmSource.FetchXmlNotSpecified });
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;
			}

			// Batch size
			if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize)
			{
				// A bad batch size is recorded but checking goes on, so the missing-columns check
				// can still replace the result; for example BatchSize 0 with no external columns
				// returns VS_ISBROKEN.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidPropertyValue, out cancel, new object[] { Consts.BatchSize });
				res = DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			// Check if component is not configured - no columns.
			if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				return DTSValidationStatus.VS_ISBROKEN;

			return res;
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.CrmSource.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.CrmSource.DisplayName; }
		}

		/// <summary>
		/// Exposes the shared connection as the concrete Connection type; it is null until
		/// AcquireConnections succeeds.
		/// </summary>
		internal Dynamics.Crm.Connection Connection
		{
			get { return (Dynamics.Crm.Connection)connection; }
		}

		internal int BatchSize
		{
			// The stored value is cast to int, which matches the int default of 500 set in
			// ProvideComponentProperties.
			get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; }
		}

		internal InputTypes InputType
		{
			// Reads the stored value as an InputTypes member: 0 is Entity and 1 is FetchXML.
			get { return (InputTypes)componentHelper.GetProperty(Consts.InputType).Value; }
		}

		internal string Entity
		{
			get { return componentHelper.GetPropertyAsString(Consts.Entity, string.Empty, null, null, null); }
		}

		internal string FetchXML
		{
			get { return componentHelper.GetPropertyAsStringInvariant(Consts.FetchXML); }
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Builds the query used only to describe the columns: all attributes of the entity, or the
		/// user's FetchXML unchanged; an empty setting throws with InvalidMetadata.
		/// </summary>
		private string GetMetadataQuery()
		{
			string res = string.Empty;

			switch (InputType)
			{
				case InputTypes.Entity:
					string entity = Entity;
					if (string.IsNullOrEmpty(entity))
						throw new PipelineComponentHResultException(Res.CrmSource.EntityNotSpecified, ErrorCodes.InvalidMetadata);

					res = string.Format(Consts.FetchEntityAll_1P, entity);
					break;
				case InputTypes.FetchXML:
					res = FetchXML;
					if (string.IsNullOrEmpty(res))
						throw new PipelineComponentHResultException(Res.CrmSource.FetchXmlNotSpecified, ErrorCodes.InvalidMetadata);
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
			}

			return res;
		}

		#endregion

		#region Nested types

		/// <summary>
		/// Codes passed both to the fire-error calls and to the exceptions thrown after them.
		/// </summary>
		private static class ErrorCodes
		{
			public const int ErrorWithMessage = -1073548540;
			public const int NotInitialized = -1073741774;
			public const int ConnectionAlreadyAcquired = -1071636470;
			public const int ConnectionNotFound = -1071611878;
			public const int ConnectionManagerNotFound = -1071611877;
			public const int UnableToProcessData = -1071607563;
			public const int InvalidPropertyValue = -1071636447;
			public const int EmptyColumnName = -1071615978;
			public const int InvalidMetadata = -1071628250;
			public const int CantAddInput = -1071611890;
			public const int CantAddOutput = -1071611889;
			public const int CantDeleteInput = -1071611888;
			public const int CantDeleteOutput = -1071611887;
		}

		// The component designer value: this component, which lists the entities for the editors (ITableNamesProvider),
		// as the AX source names itself; and the UI's FetchXML statement editor.
		private static readonly string DefaultEntity = typeof(CrmSource).AssemblyQualifiedName;
		/// <summary>
		/// Editor type set on the FetchXML property both when the property is created and on each
		/// Initialize.
		/// </summary>
		private const string FetchXmlEditorTypeName = "WelreRio.SqlServer.SSIS.CrmStatementEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";

		internal static class Consts
		{
			/// <summary>
			/// Name of the runtime connection that AcquireConnections looks up.
			/// </summary>
			public const string CrmConnection = "DYNAMICS-CRM";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string BatchSize = "BatchSize";
			public const string InputType = "InputType";
			public const string Entity = "Entity";
			public const string FetchXML = "FetchXML";
			/// <summary>
			/// Upper bound for BatchSize accepted by Validate.
			/// </summary>
			public const int MaxBatchSize = 5000;
			public const string FetchEntityAll_1P = "<fetch mapping='logical'><entity name='{0}'><all-attributes/></entity></fetch>";
			/// <summary>
			/// The slots are {0} count, {1} page, {2} paging cookie, {3} entity and {4} attribute
			/// elements; GetQueryStatement fills {1} and {2} with placeholders again for
			/// PrimeOutput.
			/// </summary>
			public const string FetchEntity_5P = "<fetch mapping='logical' count='{0}' page='{1}' paging-cookie='{2}'><entity name='{3}'>{4}</entity></fetch>";
			public const string FetchAttribute_1P = "<attribute name='{0}'/>";
		}

		/// <summary>
		/// Stored as the InputType property value; it selects the query that GetQueryStatement and
		/// GetMetadataQuery build.
		/// </summary>
		internal enum InputTypes
		{
			Entity = 0,
			FetchXML = 1,
		}

		#endregion
	}
}
