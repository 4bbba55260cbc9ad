/*
 * Implements an SSIS data-flow source that reads objects of one configured type from a remote read
 * service and writes each object's properties to a single output as string values. At design time,
 * ProvideComponentProperties creates the custom properties and the output. ReinitializeMetaData
 * reads one object to infer the columns, and adds the association's custom fields when one is set.
 * At run time the calls go AcquireConnections, PreExecute, PrimeOutput, PostExecute, then
 * ReleaseConnections. PreExecute may load a lookup rowset from a variable, and while one is loaded
 * Read builds one request per lookup row instead of paging through all objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.NetSuite.OpenAir;
using WelreRio.NetSuite.OpenAir.Service;
using WelreRio.SqlServer.SSIS.Attributes;
using Attribute = WelreRio.NetSuite.OpenAir.Service.Attribute;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A source adapter with no inputs and exactly one output; Validate rejects any other shape.
	/// GetTables returns the sorted list of object types that the connection reports, cached per
	/// connection manager ID.
	/// </summary>
	[
	System.Runtime.InteropServices.ComVisible(false),
	DataFlowDynamic,
	EditorBrowsable(EditorBrowsableState.Never),
	DtsPipelineComponent(
		ComponentType = ComponentType.SourceAdapter,
		IconResource = "NetSuite.OpenAirSource.Icon.ico",
		LocalizationType = typeof(OpenAirSource))
    ]
	public class OpenAirSource : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// ItemSeparator splits name=value items in the Attributes, Filter and criteria strings.
		/// ComboSeparator splits each item into name and value. FilterSeparator splits one filter
		/// entry into its parts. A filter entry that starts with any dateFilter prefix is parsed as
		/// a comparison.
		/// </summary>
		internal static class Consts
		{
			public const string OpenAirConnection = "OPENAIR";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string AssociationCustom = "AssociationCustom";
			public const string Attributes = "Attributes";
			public const string BatchSize = "BatchSize";
			public const string Filter = "Filter";
			public const string InputType = "InputType";
			public const string Method = "Method";
			public const string MethodCriteria = "MethodCriteria";
			/// <summary>
			/// Validate enforces this upper bound on BatchSize, and ProvideComponentProperties uses
			/// it as the default.
			/// </summary>
			public const int MaxBatchSize = 1000;
			public const string ItemSeparator = ";\n";
			public const string ComboSeparator = "=";
			public const string FilterSeparator = ",";
			public static string[] dateFilter = new string[]{"<", ">", ">=", "<="};
		}

		/// <summary>
		/// All fetches every object of the type. EqualTo and NotEqualTo send a template object
		/// built from the criteria, which the request method text turns into a match or a
		/// non-match.
		/// </summary>
		internal enum MethodTypes { All, EqualTo, NotEqualTo }

		private ComponentHelper cH;
		/// <summary>
		/// Non-null only between a successful AcquireConnections and ReleaseConnections;
		/// AcquireConnections treats a non-null value as a connection that is already active.
		/// </summary>
		private WelreRio.NetSuite.OpenAir.IConnection oaConnection;
		/// <summary>
		/// Set together with oaConnection, and every Read overload uses it for the actual requests.
		/// </summary>
		private OpenAirServiceEx openAirService;
		//
		private List<string> tableNames;
		/// <summary>
		/// Key for the tableNames cache: the connection manager ID that the cached list was fetched
		/// for.
		/// </summary>
		private string tableNamesConnection = string.Empty;
		//
		private string query;
		/// <summary>
		/// At most one of queryRs and queryDs is set, in PreExecute; either one switches Read from
		/// paging to one request per lookup row until PostExecute clears it.
		/// </summary>
		private Recordset queryRs;
		private DataSet queryDs;
		/// <summary>
		/// Both are created in PreExecute and reused by SerializeObject, so XML serialization of
		/// values works only during execution.
		/// </summary>
		private StringBuilder stringBuilder;
		private XmlWriterSettings xmlWriterSettings;

		public OpenAirSource()
		{
			cH = new ComponentHelper(this);
		}

		#region PIPELINE OVERRIDES

		public override void Initialize()
		{
			base.Initialize();

			// No custom properties means ProvideComponentProperties has not run yet, so there is
			// nothing to rewire.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}

			try
			{
				cH.SetComponentObjectReference();

				// The designer name, editors and type converters are set again on every load, the
				// same values ProvideComponentProperties assigned.
				cH.GetProperty(Consts.DtsComponentDesigner).Value = GetComponentDesigner();

				IDTSCustomProperty100 aC = cH.GetProperty(Consts.Attributes);
				if (aC != null)
					aC.UITypeEditor = Utils.GetTextEditor();
				cH.GetProperty(Consts.Filter).UITypeEditor = GetFilterEditor();
				cH.GetProperty(Consts.InputType).TypeConverter = Utils.GetTableEditor();
				cH.GetProperty(Consts.Method).TypeConverter = typeof(MethodTypes).AssemblyQualifiedName;
				cH.GetProperty(Consts.MethodCriteria).UITypeEditor = GetCriteriaEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, ex.Message);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_FailedBehavingAsExpected);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Pulls batches through Read until it returns 0 and emits one row per object. With
		/// BatchSize 1000 and 2500 matching objects, paging reads 1000, 1000 and 500 objects, with
		/// startRow 0, 1000 and 2000. The next call returns 0 because the last batch was smaller
		/// than the batch size.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				PipelineBufferWS pb = new PipelineBufferWS(buffers[0], System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
				IDTSOutput100 o = ComponentMetaData.OutputCollection[0];
				int outputColumnCount = o.OutputColumnCollection.Count;
				// Maps output column names to buffer indexes; only custom field values are placed
				// through it, by their field name.
				Hashtable columnsIndex = (Hashtable)cH.GetOutputColumnsIndex()[o.Name];

				int startRow = 0;
				int batchSize = this.BatchSize;
				string inputType = this.InputType;
				// When set, each result's objects also trigger a second read of their custom
				// fields, one request per object.
				bool isAssociation = !string.IsNullOrEmpty(this.AssociationCustom);
				PropertyInfo[] propertyInfos = null;
				ReadResult[] rrs = null;
				for (int objsCount = 0; (objsCount = Read(startRow, batchSize, ref rrs)) > 0; )
				{
					IncrementRowsRead(objsCount);

					// Mapping is computed once, from the first batch that holds any object, and
					// reused for all later batches, so all batches are assumed to return the same
					// object type.
					if (propertyInfos == null)
					{
						propertyInfos = GetPropertyInfos(rrs);
						// No object in the first batch means no column can be mapped; outside
						// lookup mode the rowset then ends empty.
						if (propertyInfos == null && queryRs == null && queryDs == null)
						{
							pb.SetEndOfRowset();
							return;
						}
					}

					for (int i = 0; i < rrs.Length; i++)
					{
						ReadResult rr = rrs[i];

						// A result carrying errors produces no rows; its error text is reported
						// instead.
						if (rr.errors != null)
						{
							cH.FireError(WelreRio.NetSuite.OpenAir.Connection.GetErrorString(rr.errors));
						}
						else if (rr.objects != null)
						{
							int objectsCount = rr.objects.Length;
							ReadResult[] rcfs = null;
							// rcfs[j] belongs to rr.objects[j], because GetAssociationCustomFields
							// sends its requests in object order. If any object had no readable
							// id, rcfs is null and no custom fields are written for this result.
							if (isAssociation)
							{
								rcfs = GetAssociationCustomFields(rr);
							}

							for (int j = 0; j < objectsCount; j++)
							{
								oaBase obj = rr.objects[j];

								pb.AddRow();
								for (int k = 0; k < outputColumnCount; k++)
								{
									// Columns with no matching property, such as custom field
									// columns, are left for the custom field pass below.
									if (propertyInfos[k] == null)
									{
										continue;
									}

									string sv = GetStringValue(propertyInfos[k].GetValue(obj, null));
									SetValue(pb, k, sv);
								}

								if (rcfs != null)
								{
									ReadResult rs = rcfs[j];
									if (rs.objects != null)
									{
										foreach (oaCustomField ocf in rs.objects)
										{
											// Custom fields whose name matches no output column
											// exactly are dropped.
											object o1 = columnsIndex[ocf.name];
											if (o1 != null)
											{
												string sv = GetStringValue(ocf.value);
												SetValue(pb, (int)o1, sv);
											}
										}
									}
								}

							}
						}
					}

					// In the lookup modes the count is the number of lookup rows consumed, not
					// objects, so in DataSet mode startRow points at the next table row.
					startRow += objsCount;
				}

				pb.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, Utils.GetExceptionMessage(ex, null));
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_FailedToProcess, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_FailedToProcess);
			}
		}

		public override void PreExecute()
		{
			base.PreExecute();

			// Collects the external names of the mapped output columns.
			ArrayList retrieveFields = new ArrayList();
			IDTSOutput100 o = ComponentMetaData.OutputCollection[0];
			foreach (IDTSOutputColumn100 oc in o.OutputColumnCollection)
			{
				if (oc.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 emc = o.ExternalMetadataColumnCollection.GetObjectByID(oc.ExternalMetadataColumnID);
					retrieveFields.Add(emc.Name);
				}
			}

			//
			string filter = MethodCriteria;
			// Criteria without "=" are taken as a variable name, and criteria with "=" are used as
			// literal name=value pairs in Read. For example, "id=5" is sent as written, while a
			// bare variable name loads that variable as the lookup rowset.
			if (Method != MethodTypes.All && !string.IsNullOrEmpty(filter.Trim()) && !filter.Contains(Consts.ComboSeparator))
			{
				object var = cH.GetVariable(filter);
				{
					if (var is Recordset)
					{
						queryRs = (Recordset)var;
						// Rewinds a recordset that was already traversed, so the lookup always
						// starts at its first row.
						if (!queryRs.BOF) queryRs.MoveFirst();
					}
					else if (var is DataSet)
					{
						queryDs = (DataSet)var;
					}
					else
					{
						// A variable holding anything other than a Recordset or DataSet cannot
						// supply criteria rows.
						throw new Exception(Res.OpenAirSource.CriteriaNotSpecified);
					}
				}
			}

			//
			stringBuilder = new StringBuilder();
			xmlWriterSettings = Utils.GetDefaultXmlWriterSettings();
		}

		/// <summary>
		/// Clearing the lookup rowsets matters: a leftover queryRs or queryDs would keep Read in
		/// lookup mode for the next execution or for a design-time ReinitializeMetaData.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			query = null;
			queryRs = null;
			queryDs = null;
			stringBuilder = null;
			xmlWriterSettings = null;
		}

		/// <summary>
		/// Finds the runtime connection named by Consts.OpenAirConnection, asks its manager for the
		/// connection object and connects to get the service.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (oaConnection != null)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_ConnectionAlreadyActive, out cancel);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ConnectionAlreadyActive);
			}

			IDTSRuntimeConnection100 rc;
			try
			{
				rc = ComponentMetaData.RuntimeConnectionCollection[Consts.OpenAirConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_RuntimeConnectionNotFound, out cancel, Consts.OpenAirConnection);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_RuntimeConnectionNotFound);
			}

			IDTSConnectionManager100 cm = rc.ConnectionManager;
			if (cm == null)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_ConnectionManagerNotFound, out cancel, rc.ConnectionManagerID);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ConnectionManagerNotFound);
			}

			try
			{
				WelreRio.NetSuite.OpenAir.IConnection oaConnection = (WelreRio.NetSuite.OpenAir.IConnection)cm.AcquireConnection(null);
				openAirService = (OpenAirServiceEx)oaConnection.Connect();
				// Assigned only after Connect succeeds, so a failed attempt leaves the field null
				// and a retry is not rejected as already active.
				this.oaConnection = oaConnection;
			}
			catch (Exception e)
			{
				cH.HandleAcquireConnectionError(e);
			}
		}

		/// <summary>
		/// Does nothing when no connection was acquired; the service reference is dropped before
		/// the connection is closed.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (oaConnection != null)
			{
				openAirService = null;
				oaConnection.Close();
				oaConnection = null;
			}
		}

		/// <summary>
		/// Checks run in this order: licence, shape (any input or an output count other than one is
		/// corrupt), then, only when external metadata is validated, property values. A BatchSize
		/// outside 1..1000, such as 0 or 1001, marks the result broken but checking continues. A
		/// missing InputType, or EqualTo/NotEqualTo with no criteria, returns broken at once. An
		/// output with no external columns asks for new metadata.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			cH.VerifyLicensed();
			DTSValidationStatus vs = base.Validate();
			if (vs != DTSValidationStatus.VS_ISCORRUPT)
			{
				if (ComponentMetaData.InputCollection.Count != 0)
					return DTSValidationStatus.VS_ISCORRUPT;

				if (ComponentMetaData.OutputCollection.Count != 1)
					return DTSValidationStatus.VS_ISCORRUPT;

				if (!ComponentMetaData.ValidateExternalMetadata)
					return vs;

				if (BatchSize <= 0 || BatchSize > Consts.MaxBatchSize)
				{
					bool cancel;
					ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_ArgMustBeGreaterOrEqualToZeroNotLargerThanXButIWas, out cancel, Consts.BatchSize);
					vs = DTSValidationStatus.VS_ISBROKEN;
				}

				if (string.IsNullOrEmpty(InputType))
				{
					bool cancel;
					ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, Res.OpenAirSource.TypeNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}

				MethodTypes method = Method;
				if (string.IsNullOrEmpty(MethodCriteria))
				{
					if (method == MethodTypes.EqualTo || method == MethodTypes.NotEqualTo)
					{
						bool cancel;
						ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, Res.OpenAirSource.CriteriaNotSpecified);
						return DTSValidationStatus.VS_ISBROKEN;
					}
				}

				if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				{
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
				}
			}

			return vs;
		}

		#endregion

		#region DESIGN TIME

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.OpenAirSource.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.OpenAirSource.DisplayName; }
		}

		/// <summary>
		/// Rebuilds the component from scratch. BatchSize defaults to 1000 and Method to All.
		/// AssociationCustom, Filter, InputType and MethodCriteria are created with CPET_NOTIFY, so
		/// they can be set through property expressions.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			cH.SetDescriptionAndContactInfo(Res.OpenAirSource.Description);
			cH.SetRuntimeConnection(Consts.OpenAirConnection, Res.OpenAirSource.ConnectionDescription);

			cH.SetComponentObjectReference();
			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetComponentDesigner());
			ComponentMetaData.CustomPropertyCollection.New(Consts.AssociationCustom, Res.OpenAirSource.AssociationCustomDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.Attributes, Res.OpenAirSource.AttributesDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.OpenAirSource.BatchSizeDescription, Consts.MaxBatchSize, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);//1000 is the batch size maximum
			ComponentMetaData.CustomPropertyCollection.New(Consts.Filter, Res.OpenAirSource.FilterDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = GetFilterEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.OpenAirSource.InputTypeDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ComponentMetaData.CustomPropertyCollection.New(Consts.Method, Res.OpenAirSource.MethodDescription, MethodTypes.All, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(OpenAirSource.MethodTypes).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New(Consts.MethodCriteria, Res.OpenAirSource.CriteriaDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = GetCriteriaEditor();

			ComponentMetaData.OutputCollection.New();
			ComponentMetaData.OutputCollection[0].Name = Res.OpenAirSource.OutputName;
			ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Infers the columns from the first object of a one-object read, so it needs an acquired
		/// connection and at least one object of the type. Each public property becomes a column,
		/// and its SSIS type is derived from the property name and its value's text, with null read
		/// as an empty string.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			ReadResult[] rrs = null;
			Read(0, 1, ref rrs);

			ReadResult rr = rrs[0];
			if (rr.errors != null)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, WelreRio.NetSuite.OpenAir.Connection.GetErrorString(rr.errors));
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ReInitializeMetaDataFailed);
			}

			if (rr.objects == null || rr.objects.Length == 0)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, Res.OpenAirSource.NoDataNoColumns);
				throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ReInitializeMetaDataFailed);
			}

			oaBase obj = rr.objects[0];

			PropertyInfo[] propertyInfos = obj.GetType().GetProperties();
			ArrayList rcs = new ArrayList();
			foreach (PropertyInfo pi in propertyInfos)
			{
				string name = pi.Name;
				object propertyValue = pi.GetValue(obj, null);
				if (propertyValue == null)
				{
					propertyValue = string.Empty;
				}

				RefreshColumn rc = new RefreshColumn();
				rc.Name = name;
				WelreRio.NetSuite.OpenAir.Connection.GetDtsTypeFromNameValue(name, propertyValue.ToString(), out rc.DataType, out rc.Length, out rc.Precision, out rc.Scale, out rc.CodePage);
				rcs.Add(rc);
			}

			// Custom field definitions of the association are added as extra columns, which
			// PrimeOutput later fills by name through columnsIndex.
			if (!string.IsNullOrEmpty(this.AssociationCustom))
			{
				oaCustField[] cfs = (oaCustField[])oaConnection.GetCustomFields(AssociationCustom);
				foreach (oaCustField cf in cfs)
				{
					RefreshColumn rc = new RefreshColumn();
					rc.Name = cf.name;
					WelreRio.NetSuite.OpenAir.Connection.GetDtsTypeFromCustomField(cf, out rc.DataType, out rc.Length, out rc.Precision, out rc.Scale, out rc.CodePage);
					rcs.Add(rc);
				}
			}


			cH.RefreshOutputColumns(rcs);
		}

		/// <summary>
		/// The cache key comes from the component's first runtime connection, while the list itself
		/// is fetched through the cm argument. The list is cached only after a successful fetch,
		/// and the connection opened here is always closed, even when listing fails.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
		{
			string key = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (key == tableNamesConnection)
			{
				return tableNames.ToArray();
			}

			List<string> tns = new List<string>();
			WelreRio.NetSuite.OpenAir.IConnection oaConnection = (WelreRio.NetSuite.OpenAir.IConnection)cm.AcquireConnection(null);
			oaConnection.Connect();
			try
			{
				tns.AddRange(oaConnection.GetTypeList());
				tns.Sort();

				tableNames = tns;
				tableNamesConnection = key;
			}
			finally
			{
				oaConnection.Close();
			}

			return tns.ToArray();
		}

		/// <summary>
		/// This override and the next three reject any change to inputs or outputs, which keeps the
		/// shape that Validate requires.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_NotApplicable, out cancel);
			throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ErrorSupportFired);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_NotApplicable, out cancel);
			throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ErrorSupportFired);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_NotApplicable, out cancel);
			throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ErrorSupportFired);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_NotApplicable, out cancel);
			throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ErrorSupportFired);
		}

		/// <summary>
		/// Output columns come only from ReinitializeMetaData; adding one by hand is refused.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ComponentMetaData.ErrorSupport().FireError(ComponentHelper.ErrSupportCode_NotApplicable, out cancel);
			throw new PipelineComponentHResultException(ComponentHelper.ComponentExceptionCode_ErrorSupportFired);
		}

		/// <summary>
		/// Applies the requested data type straight to the existing column, so an inferred type can
		/// be changed in the designer.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// When the AssociationCustom property is absent, a boolean property named by
		/// Res.OpenAirSource.IncludeCustomFields decides whether the association is derived from
		/// InputType. If that property is also absent, GetProperty's result is dereferenced
		/// directly.
		/// </summary>
		internal string AssociationCustom
		{
			get
			{
				string associationCustom = string.Empty;
				if (cH.GetProperty(Consts.AssociationCustom) != null)
				{
					associationCustom = cH.GetPropertyAsString(Consts.AssociationCustom, string.Empty, null, null, null);
				}
				else
				{
					if (!string.IsNullOrEmpty(InputType) && (bool)cH.GetProperty(Res.OpenAirSource.IncludeCustomFields).Value)
					{
						associationCustom = WelreRio.NetSuite.OpenAir.Connection.GetAssociation(InputType);
					}
				}

				return associationCustom;
			}
		}

		/// <summary>
		/// An unreadable Attributes property is treated as an empty string.
		/// </summary>
		internal string Attributes
		{
			get
			{
				string attributes = string.Empty;
				try { attributes = cH.GetPropertyAsString(Consts.Attributes, string.Empty, null, null, null); }
				catch { } // ignore exceptions as this is optional
				return attributes;
			}
		}

		internal int BatchSize
		{
			get { return (int)cH.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Filter
		{
			// Unlike the other string properties, this one is read with date and numeric
			// formatters, ToInternationalDate and ToInvariantNumber.
			get { return cH.GetPropertyAsString(Consts.Filter, string.Empty, new VariableValueFormatter.DateFormatter(VariableValueFormatter.ToInternationalDate), new VariableValueFormatter.NumericFormatter(VariableValueFormatter.ToInvariantNumber), null); }
		}

		/// <summary>
		/// When true, GetReadRequest appends an include=all attribute; a missing property means
		/// false.
		/// </summary>
		internal bool IncludeDeleted
		{
			get
			{
				bool retVal = false;
				try { retVal = (bool)cH.GetProperty(Res.OpenAirSource.IncludeDeleted).Value; }
				catch { } // ignore exceptions as this is optional
				return retVal;
			}
		}

		internal string InputType
		{
			get { return cH.GetPropertyAsString(Consts.InputType, string.Empty, null, null, null); }
		}

		internal MethodTypes Method
		{
			get { return (MethodTypes)cH.GetProperty(Consts.Method).Value; }
		}

		internal string MethodCriteria
		{
			get { return cH.GetPropertyAsString(Consts.MethodCriteria, string.Empty, null, null, null); }
		}

		#endregion

		#region PRIVATE METHODS

		private string GetComponentDesigner()
		{
			return "OpenAirSourceDesigner";
		}

		private string GetCriteriaEditor()
		{
			return "System.Windows.Forms.Design.StringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
		}

		private string GetFilterEditor()
		{
			return "WelreRio.SqlServer.SSIS.OpenAirFilterEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
		}

		/// <summary>
		/// Read batch.
		/// </summary>
		/// <param name="startRow"></param>
		/// <param name="batchSize"></param>
		/// <param name="rrs"></param>
		/// <returns>Requested objects count read.</returns>
		private int Read(int startRow, int batchSize, ref ReadResult[] rrs)
		{
			// Has three modes: one request per recordset row, one request per DataSet row, or
			// paging through all objects. Each mode first checks the previous batch held in rrs
			// and returns 0 to end PrimeOutput's loop.
			int objCount = 0;

			MethodTypes method = Method;

			ArrayList rrsList = new ArrayList();
			ArrayList rcfsList = new ArrayList();
			StringBuilder columns = new StringBuilder();
			oaCustomField[] customFields = new oaCustomField[0];
			if (queryRs != null)
			{
				// A previous call that returned fewer results than batchSize means the recordset
				// ran out.
				if ((rrs != null && rrs.Length < batchSize) || queryRs.EOF)
				{
					return 0;
				}

				while(rrsList.Count < batchSize && !queryRs.EOF)
				{
					columns.Length = 0;
					foreach (Field f in queryRs.Fields)
					{
						// Each row becomes criteria text: a row with fields id=7 and code=A gives
						// "id=7;\ncode=A;\n", which GetObjectValue later turns into a template
						// object.
						columns.Append(string.Format("{0}{1}{2}{3}", f.Name, Consts.ComboSeparator, f.Value, Consts.ItemSeparator));
					}
					ReadRequest rr = GetReadRequest(method, columns.ToString(), out customFields);
					// Each lookup request asks for up to 1000 objects; the Read overload below
					// pages further for any request that fills that.
					SetAttribute(rr, 1000.ToString());
					rr.fields = query;
					rrsList.Add(rr);
					rcfsList.Add(customFields);

					queryRs.MoveNext();
				}

				rrs = Read((ReadRequest[])rrsList.ToArray(typeof(ReadRequest)), (oaCustomField[][])rcfsList.ToArray(typeof(oaCustomField[])), 1000);

				objCount = rrsList.Count;
			}
			else if (queryDs != null)
			{
				DataTable queryDt = queryDs.Tables[0];
				// The same stop rule as the recordset mode, but rows are addressed by index. With
				// batchSize 2 and 5 rows, the calls cover rows 0-1, 2-3 and 4, and the fourth call
				// sees one result and returns 0.
				if ((rrs != null && rrs.Length < batchSize) || queryDt.Rows.Count == 0)
				{
					return 0;
				}

				for (int i = startRow; rrsList.Count < batchSize && i < queryDt.Rows.Count; i++)
				{
					DataRow queryDr = queryDt.Rows[i];
					columns.Length = 0;
					foreach (DataColumn dc in queryDt.Columns)
					{
						columns.Append(string.Format("{0}{1}{2}{3}", dc.ColumnName, Consts.ComboSeparator, queryDr[dc], Consts.ItemSeparator));
					}
					{
						ReadRequest rr = GetReadRequest(method, columns.ToString(), out customFields);
						SetAttribute(rr, 1000.ToString());
						rr.fields = query;
						rrsList.Add(rr);
						rcfsList.Add(customFields);
					}
				}

				rrs = Read((ReadRequest[])rrsList.ToArray(typeof(ReadRequest)), (oaCustomField[][])rcfsList.ToArray(typeof(oaCustomField[])), 1000);
				
				objCount = rrsList.Count;
			}
			else
			{
				if (rrs != null && rrs[0].objects.Length < batchSize)
				{
					return 0;
				}

				string filter = MethodCriteria;
				// Criteria that name a variable but reached this branch, for example at design
				// time when PreExecute has not loaded the rowset, fall back to fetching all
				// objects.
				if (!string.IsNullOrEmpty(filter) && !filter.Contains(Consts.ComboSeparator))
				{
					method = MethodTypes.All;
				}

				ReadRequest rr = GetReadRequest(method, filter, out customFields);
				// The paging window is sent as "start,count"; the third page of 1000 gives
				// "2000,1000".
				SetAttribute(rr, string.Format("{0},{1}", startRow, batchSize));
				rr.fields = query;
				rrs = openAirService.read2(new ReadRequest[]{rr}, new oaCustomField[][]{customFields});

				// A null object list, for example on an error result, counts as zero, which ends
				// the paging loop.
				if (rrs[0].objects != null)
				{
					objCount = rrs[0].objects.Length;
				}
			}

			return objCount;
		}

		/// <summary>
		/// Builds one read request. Its attributes come from the Attributes property:
		/// Regex.Unescape turns typed escapes such as \n into real characters, and items without
		/// "=" are dropped. Filter entries then add more attributes, and date comparisons add their
		/// date objects after the template object.
		/// </summary>
		private ReadRequest GetReadRequest(MethodTypes method, string columns, out oaCustomField[] customFields)
		{
			ReadRequest rr = new ReadRequest();
			customFields = new oaCustomField[0];

			ArrayList os = new ArrayList();
			ArrayList rs = new ArrayList();

			Attribute a = null;

			string attributes = Regex.Unescape(this.Attributes);
			if (IncludeDeleted)
			{
				attributes += "\ninclude=all";
			}
			string[] attributesArr = attributes.Split(new string[]{";\n"}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string attribute in attributesArr)
			{
				string nvp = attribute.Trim();
				int pos = nvp.IndexOf(Consts.ComboSeparator);
				if (!string.IsNullOrEmpty(nvp) && pos != -1)
				{
					a = new Attribute();
					a.name = nvp.Substring(0, pos);
					a.value = nvp.Substring(pos+1);
					os.Add(a);
				}
			}

			rr.type = InputType;
			// EqualTo and NotEqualTo send a template object, and any criteria names that are not
			// properties of the type come back through customFields.
			switch(method)
			{
				case MethodTypes.All:
					rr.method = "fetch all";
					break;
				case MethodTypes.EqualTo:
					rr.method = "fetch";
					rs.Add(GetObjectValue(columns, out customFields));
					break;
				case MethodTypes.NotEqualTo:
					rr.method = "fetch != ";
					rs.Add(GetObjectValue(columns, out customFields));
					break;
				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, method));
			}

			// filter
			foreach (string f in Regex.Unescape(Filter).Split(new string[]{";\n"}, StringSplitOptions.RemoveEmptyEntries))
			{
				Attribute[] ats = GetFilter(f, rs);
				os.AddRange(ats);
			}

			rr.attributes = (Attribute[])os.ToArray(typeof(Attribute));
			rr.objects = (oaBase[])rs.ToArray(typeof(oaBase));

			return rr;
		}

		/// <summary>
		/// Finds the maxtransfersize attribute, ignoring case, and adds it when missing, then
		/// overwrites its value. Requests are updated in place, so the Read overload below can
		/// reuse one request with a new window on each round.
		/// </summary>
		private Attribute SetAttribute(ReadRequest rr, string value)
		{
			Attribute a = null;

			if (rr.attributes != null)
			{
				a = Array.Find(rr.attributes, delegate(Attribute t) { return t.name.Equals("maxtransfersize", StringComparison.OrdinalIgnoreCase); });
			}

			if (a == null)
			{
				ArrayList os = rr.attributes != null ? new ArrayList(rr.attributes) : new ArrayList();
				a = new Attribute();
				a.name = "maxtransfersize";
				os.Add(a);

				rr.attributes = (Attribute[])os.ToArray(typeof(Attribute));
			}
			a.value = string.Format(value);

			return a;
		}

		/// <summary>
		/// Relies on stringBuilder and xmlWriterSettings from PreExecute. The builder is cleared
		/// and reused, and ToString returns a new string, so earlier results are not affected.
		/// </summary>
		private string SerializeObject(object o)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(o.GetType());

			stringBuilder.Length = 0;
			xmlSerializer.Serialize(XmlWriter.Create(stringBuilder, xmlWriterSettings), o);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Picks the first result that holds an object and maps each output column, by its external
		/// column name and ignoring case, to a property of that object's type. The returned array
		/// is indexed like the output columns, and unmatched columns stay null. Returns null when
		/// no result holds any object.
		/// </summary>
		private PropertyInfo[] GetPropertyInfos(ReadResult[] rrs)
		{
			PropertyInfo[] propertyInfos = null;

			int foundIdx = -1;
			for (int i = 0; i < rrs.Length; i++)
			{
				if (rrs[i].objects != null && rrs[i].objects.Length != 0)
				{
					foundIdx = i;
					break;
				}
			}
			if (foundIdx == -1)
			{
				return propertyInfos;
			}
			
			PropertyInfo[] classInfo = rrs[foundIdx].objects[0].GetType().GetProperties();

			IDTSOutput100 o = ComponentMetaData.OutputCollection[0];
			int fieldCount = o.OutputColumnCollection.Count;
			propertyInfos = new PropertyInfo[fieldCount];
			for (int i = 0; i < fieldCount; i++)
			{
				IDTSOutputColumn100 oc = o.OutputColumnCollection[i];
				if (oc.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 emc = o.ExternalMetadataColumnCollection.GetObjectByID(oc.ExternalMetadataColumnID);
					int pos = Array.FindIndex(classInfo, delegate(PropertyInfo pi) { return pi.Name.Equals(emc.Name, StringComparison.OrdinalIgnoreCase); });

					if( pos != -1 )
					{
						propertyInfos[i] = classInfo[pos];
					}
				}
			}

			return propertyInfos;
		}
		
		/// <summary>
		/// Null, empty strings and strings starting with Utils.ParameterMarker all become null and
		/// are written as NULL. Other strings pass through as they are. Any non-string value, such
		/// as a nested object, is written as its XML serialization.
		/// </summary>
		private string GetStringValue(object value)
		{
			object o = value;
			if (o == null)
			{
				return null;
			}
			if (o is string)
			{
				string s = (string)o;
				if (string.IsNullOrEmpty(s))
				{
					o = null;
				}
				else if (s.StartsWith(Utils.ParameterMarker))
				{
					o = null;
				}
			}
			else
			{
				o = SerializeObject(o);
			}
			return (string)o;
		}

		/// <summary>
		/// A value the buffer cannot take fires an error naming the value and the column but does
		/// not throw, so the remaining columns are still written.
		/// </summary>
		private void SetValue(PipelineBufferWS pb, int index, string value)
		{
			if (value == null)
			{
				pb.SetNull(index);
				return;
			}

			try
			{
				pb[index] = value;
			}
			catch (Exception)
			{
				bool cancel;
				ComponentMetaData.ErrorSupport().FireErrorWithArgs(ComponentHelper.ErrSupportCode_Custom, out cancel, string.Format(Res.Common.FailedToProcess_2P, value, ComponentMetaData.OutputCollection[0].OutputColumnCollection[index].Name));
			}
		}

		/// <summary>
		/// Creates an instance of InputType's type through its parameterless constructor and fills
		/// it from name=value pairs. "id=42;\nregion=West" sets the id property, matched
		/// case-insensitively, to "42". If the type has no region property, region becomes a custom
		/// field. Values equal to Connection.NotAvailable are skipped.
		/// </summary>
		private object GetObjectValue(string searchXml, out oaCustomField[] customFields)
		{
			if (string.IsNullOrEmpty(searchXml.Trim()))
			{
				throw new Exception(Res.OpenAirSource.CriteriaNotSpecified);
			}

			Type ct = WelreRio.NetSuite.OpenAir.Connection.GetOpenAirType(InputType);
			object o = ct.GetConstructor(new Type[0]).Invoke(new object[0]);

			ArrayList ccfs = new ArrayList();
			
			string[] nvps = Regex.Unescape(searchXml).Split(new string[]{";\n"}, StringSplitOptions.RemoveEmptyEntries);
			foreach(string nvp in nvps)
			{
				if (!string.IsNullOrEmpty(nvp.Trim()))
				{
					int pos = nvp.IndexOf(Consts.ComboSeparator);
					string name = nvp.Substring(0, pos);
					string value = nvp.Substring(pos+1);

					if (!value.Equals(WelreRio.NetSuite.OpenAir.Connection.NotAvailable, StringComparison.OrdinalIgnoreCase))
					{
						PropertyInfo pi = ct.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
						if (pi == null)
						{
							oaCustomField ccf = new oaCustomField();
							ccf.name = name;
							ccf.value = value;
							ccfs.Add(ccf);
						}
						else
						{
							pi.SetValue(o, value, null);
						}
					}
				}
			}

			customFields = (oaCustomField[])ccfs.ToArray(typeof(oaCustomField));

			return o;
		}

		/// <summary>
		/// An entry that does not start with a comparison operator is sent whole as a datefilter
		/// attribute. Otherwise its comma-separated parts are trimmed, and the part count decides
		/// how operators, a tutimefilter and dates are taken: "&gt;, D" with D a parseable date
		/// gives datefilter "&gt;" and one date object.
		/// </summary>
		private Attribute[] GetFilter(string filter, ArrayList crits)
		{
			ArrayList os = new ArrayList();

			if (IsDateFilter(filter))
			{
				Attribute a = null;
				string[] cols = filter.Split(new string[]{Consts.FilterSeparator}, StringSplitOptions.None);
				cols = Array.ConvertAll<string, string>(cols, delegate(string s) { return s.Trim(); });
				try
				{
					switch(cols.Length)
					{
						case 2:
							a = new Attribute();
							a.name = "datefilter";
							a.value = cols[0];
							os.Add(a);
							crits.Add(GetDate(DateTime.Parse(cols[1])));
							break;
						// Three parts: if the second part is also an operator, both operators form
						// the datefilter and the same date is added twice; otherwise the second
						// part is the tutimefilter.
						case 3:
							if (IsDateFilter(cols[1]))
							{
								a = new Attribute();
								a.name = "datefilter";
								a.value = string.Format("{0} {1}", cols[0], cols[1]);
								os.Add(a);
								oaDate d = GetDate(DateTime.Parse(cols[2]));
								crits.Add(d);
								crits.Add(d);
							}
							else
							{
								a = new Attribute();
								a.name = "datefilter";
								a.value = cols[0];
								os.Add(a);

								a = new Attribute();
								a.name = "tutimefilter";
								a.value = cols[1];
								os.Add(a);

								crits.Add(GetDate(DateTime.Parse(cols[2])));
							}
							break;
						// Four to six parts always need a second operator and add two dates. Five
						// parts add one tutimefilter part, and six parts join the third and fourth
						// parts into it.
						case 4:
							if (!IsDateFilter(cols[1]))
							{
								throw new Exception(string.Format(Res.OpenAirSource.ExpectedDateFilter_1P, cols[1]));
							}
							else
							{
								a = new Attribute();
								a.name = "datefilter";
								a.value = string.Format("{0} {1}", cols[0], cols[1]);
								os.Add(a);

								crits.Add(GetDate(DateTime.Parse(cols[2])));
								crits.Add(GetDate(DateTime.Parse(cols[3])));
							}
							break;
						case 5:
							if (!IsDateFilter(cols[1]))
							{
								throw new Exception(string.Format(Res.OpenAirSource.ExpectedDateFilter_1P, cols[1]));
							}
							else
							{
								a = new Attribute();
								a.name = "datefilter";
								a.value = string.Format("{0} {1}", cols[0], cols[1]);
								os.Add(a);

								a = new Attribute();
								a.name = "tutimefilter";
								a.value = cols[2];
								os.Add(a);

								crits.Add(GetDate(DateTime.Parse(cols[3])));
								crits.Add(GetDate(DateTime.Parse(cols[4])));
							}
							break;
						case 6:
							if (!IsDateFilter(cols[1]))
							{
								throw new Exception(string.Format(Res.OpenAirSource.ExpectedDateFilter_1P, cols[1]));
							}
							else
							{
								a = new Attribute();
								a.name = "datefilter";
								a.value = string.Format("{0} {1}", cols[0], cols[1]);
								os.Add(a);

								a = new Attribute();
								a.name = "tutimefilter";
								a.value = string.Format("{0} {1}", cols[2], cols[3]);
								os.Add(a);

								crits.Add(GetDate(DateTime.Parse(cols[4])));
								crits.Add(GetDate(DateTime.Parse(cols[5])));
							}
							break;
						// Any other count, including an operator entry with no comma, is rejected.
						default:
							throw new Exception("Too many arguments");
					}
				}
				catch (Exception ex)
				{
					// Any parse or count failure is rethrown with the offending filter text.
					throw new Exception(string.Format(Res.OpenAirSource.InvalidFilter_2P, filter, ex.Message));
				}
			}
			else
			{
				Attribute a = new Attribute();
				a.name = "datefilter";
				a.value = filter;
				os.Add(a);
			}

			return (Attribute[])os.ToArray(typeof(Attribute));
		}

		private bool IsDateFilter(string filter)
		{
			// A case-insensitive prefix test against the operator list, so ">=" also matches
			// through ">".
			return Array.Exists<string>(Consts.dateFilter, delegate(string t) { return filter.StartsWith(t, StringComparison.OrdinalIgnoreCase); });
		}

		/// <summary>
		/// Each part is sent as an unpadded decimal string; hour 9 becomes "9". The DateTime.Parse
		/// calls that produce dt use the current culture.
		/// </summary>
		private oaDate GetDate(DateTime dt)
		{
			oaDate d = new oaDate();

			d.year = dt.Year.ToString();
			d.month = dt.Month.ToString();
			d.day = dt.Day.ToString();
			d.hour = dt.Hour.ToString();
			d.minute = dt.Minute.ToString();
			d.second = dt.Second.ToString();

			return d;
		}

		/// <summary>
		/// Sends one fetch request per object, keyed by its id and typed as InputType, with
		/// maxtransfersize set to "2". The results come back in object order, which PrimeOutput
		/// relies on to pair rcfs[j] with object j. If any object's id cannot be read, nothing is
		/// requested and null is returned.
		/// </summary>
		private ReadResult[] GetAssociationCustomFields(ReadResult rr)
		{
			int objectCount = rr.objects.Length;
			string customField = InputType;
			ArrayList rrsList = new ArrayList();
			for (int i = 0; i < objectCount; i++)
			{
				oaBase obj = rr.objects[i];
				oaCustomField rcf = new oaCustomField();
				try
				{
					rcf.id = (string)Utils.GetProperty(obj, "id");
				}
				catch
				{
					return null;
				}

				ReadRequest rrcf = new ReadRequest();
				rrcf.type = customField;
				rrcf.method = "fetch";
				rrcf.objects = new oaBase[]{rcf};
				SetAttribute(rrcf, "2");
				rrsList.Add(rrcf);
			}

			return ((OpenAirService)openAirService).read((ReadRequest[])rrsList.ToArray(typeof(ReadRequest)));
		}

		/// <summary>
		/// Sends every request once, then keeps paging any request whose page came back exactly
		/// full. With batchSize 1000, a request returning 1000 is asked again for "1000,1000", and
		/// a return of 1000 moves it to "2000,1000". A return of 300 then leaves 2300 objects and
		/// removes it from balance.
		/// </summary>
		private ReadResult[] Read(ReadRequest[] rrs, oaCustomField[][] customFields, int batchSize)
		{
			ReadResult[] rs = openAirService.read2(rrs, customFields);

			Hashtable balance = new Hashtable();
			for (int i = 0; i < rs.Length; i++)
			{
				ReadResult r = rs[i];
				if (r.objects != null && r.objects.Length == batchSize)
				{
					// balance maps a request index to the offset of its next page.
					balance[i] = batchSize;
				}
			}
			while (balance.Count != 0)
			{
				ArrayList l = new ArrayList();
				ArrayList cl = new ArrayList();
				foreach (int index in new ArrayList(balance.Keys))
				{
					int objectsCount = (int) balance[index];
					ReadRequest rr = rrs[index];
					SetAttribute(rr, string.Format("{0},{1}", objectsCount, batchSize));
					l.Add(rr);
					cl.Add(customFields[index]);
					balance[index] = objectsCount + batchSize;
				}
				ReadResult[] rs2 = openAirService.read2((ReadRequest[])l.ToArray(typeof(ReadRequest)), (oaCustomField[][])cl.ToArray(typeof(oaCustomField[])));
				int j = 0;
				// Both loops enumerate snapshots of the same unchanged key set, so j pairs each
				// index with its response in rs2 before any removal happens.
				foreach (int index in new ArrayList(balance.Keys))
				{
					ArrayList objs = new ArrayList();
					if (rs[index].objects != null)
					{
						objs.AddRange(rs[index].objects); 
					}
					oaBase[] obs2 = rs2[j].objects ?? new oaBase[0];
					objs.AddRange(obs2);
					rs[index].objects = (oaBase[])objs.ToArray(typeof(oaBase));

					if (obs2.Length < batchSize)
					{
						balance.Remove(index);
					}

					j++;
				}
			}

			return rs;
		}

		#endregion
	}
}
