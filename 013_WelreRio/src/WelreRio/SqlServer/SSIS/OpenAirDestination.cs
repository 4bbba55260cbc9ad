/*
 * Acts as an SSIS data-flow destination that turns each input row into an object of a chosen
 * remote entity type and sends the objects, in batches, to the service to create, modify, delete
 * or upsert them. At design time ProvideComponentProperties builds the custom properties, the
 * single input and the error output, and ReinitializeMetaData derives the external columns by
 * reflection over a sample object plus any custom fields. At run time AcquireConnections opens the
 * service, PreExecute maps each input column to a property of the type or to a custom field name,
 * and ProcessInput collects rows and hands each batch to ExecuteBatch. ExecuteBatch calls the
 * matching service method, then ProcessOpenAirResult walks back over the batch's buffer rows to
 * count writes, store returned ids and handle errors. PostExecute clears the run-time maps and
 * ReleaseConnections closes the connection.
 */
using System;


using Diag = System.Diagnostics;
using IO = System.IO;
using Data = System.Data;
using Forms = System.Windows.Forms;
using Datapath = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections;
using WelreRio.NetSuite.OpenAir;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// An SSIS Destination component that can write data to an OpenAir database.
	/// </summary>
	[ComVisible(false)]
	[DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter
		, IconResource = "NetSuite.OpenAirDestination.Icon.ico"
		, LocalizationType = typeof(OpenAirDestination))]
	[SpecialColumn("Id", true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    public class OpenAirDestination : PipelineComponentEx, ITableNamesProvider
    {
		#region Constants

		/// <summary>
		/// Names of the runtime connection and the custom properties; ProvideComponentProperties
		/// creates properties under these strings and the getters read them back by the same
		/// strings, so both sides must stay in step.
		/// </summary>
		private static class Consts
		{
			public const string OpenAirConnection = "OPENAIR";
			public const string Type = "DestinationType";
			public const string BatchSize = "BatchSize";
			public const string Action = "Action";
			public const string AssociationCustom = "AssociationCustom";

			public const string ErrorId = "Id";

			/// <summary>
			/// Property name set on objects built for Delete, and the input column name whose
			/// buffer index PreExecute resolves for the error column.
			/// </summary>
			public const string IdField = "id";
			public const string UserType = "User";
		}

		/// <summary>
		/// Chosen through the Action property; selects which service call ExecuteBatch makes, and
		/// Delete also changes how CreateOpenAirObject builds objects and makes
		/// ReinitializeMetaData keep only the id column.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Modify,
			Delete,
			Upsert
		}

		#endregion

		/// <summary>
		/// Together these cache the sorted type list returned by GetTables for the connection
		/// manager ID it was built for.
		/// </summary>
		private string lastSourceConnectionManagerID = string.Empty;
		private List<string> tablesList;

		/// <summary>
		/// Helper used by nearly every method for property and column access; created in the
		/// constructor so it exists before any designer or runtime call.
		/// </summary>
		private ComponentHelper ch;
		/// <summary>
		/// Non-null only between a successful AcquireConnections and ReleaseConnections; Validate
		/// and ReinitializeMetaData use it to tell whether a live connection is available.
		/// </summary>
		private WelreRio.NetSuite.OpenAir.IConnection connMan;
		/// <summary>
		/// Proxy returned by Connect; used for the batch calls and the metadata read, and cleared
		/// together with connMan.
		/// </summary>
		private WelreRio.NetSuite.OpenAir.Service.OpenAirServiceEx service;

		#region Constructor

		public OpenAirDestination()
		{
			ch = new ComponentHelper(this);
		}

		#endregion

		#region Design Time

		/// <summary>
		/// Reattaches the designer type converters for Type and Action each time the component
		/// loads; when the metadata has no custom properties yet there is nothing to reattach, so
		/// it returns early.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				ch.SetComponentObjectReference();

				ch.GetProperty(Consts.Type).TypeConverter = Utils.GetTableEditor();
				ch.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException x)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { x.Message }); // FireErrorWithArgs

				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Rows accumulate into a local list and are flushed whenever the list reaches BatchSize,
		/// then once more after the last row. With BatchSize 1000 and 2500 rows in one buffer,
		/// calls go out for 1000, 1000 and 500 objects. Because the lists are local, a batch never
		/// spans two buffers.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				ArrayList oaObjects = new ArrayList();
				ArrayList oaCustomFields = new ArrayList();

				int batchSize = BatchSize;

				while (buffer.NextRow())
				{
					oaObjects.Add(CreateOpenAirObject(buffer));

					// oaCustomFields either stays empty or gets exactly one entry per object, so
					// index i in both lists refers to the same row.
					if (customMap.Count > 0)
						oaCustomFields.Add(CreateOpenAirObjectCustomFields(buffer));

					// The flush happens while the buffer still sits on the batch's last row, which
					// ProcessOpenAirResult relies on to rewind to the batch's first row.
					if (oaObjects.Count >= batchSize)
						ExecuteBatch(buffer, oaObjects, oaCustomFields);
				}

				ExecuteBatch(buffer, oaObjects, oaCustomFields);
			}
			catch (Exception x)
			{
				bool cancel = false;

				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { x.Message }); // FireErrorWithArgs
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString }); // FireErrorWithArgs

				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Checks run in order: licence, base status, exactly one input and one output, an error
		/// output, a non-empty Type, then external metadata and mapped columns; the first failing
		/// check decides the returned status.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			ch.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// Validate inputs
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel
					, new object[] { 1 }); // FireErrorWithArgs

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Check outputs
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel
					, new object[] { 1 }); // FireErrorWithArgs

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int outputLineageId = -1;
			int outputIndex = -1;

			// Only the success flag is used here; the two ref values are filled but not read
			// afterwards.
			if (!GetErrorOutputInfo(ref outputLineageId, ref outputIndex))
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-939524088, out cancel
					, new object[] { ComponentMetaData.InputCollection[0].ID }); // FireErrorWithArgs

				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(Type))
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel
					, new object[] { Res.OpenAirDestination.TypeNotSpecified }); // FireErrorWithArgs

				return DTSValidationStatus.VS_ISBROKEN;
			}

			// With a live connection and no external columns yet, asking for new metadata makes
			// the designer call ReinitializeMetaData to build them.
			if (connMan != null && ComponentMetaData.ValidateExternalMetadata
				&& ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			if (input.InputColumnCollection.Count == 0)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel
					, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, input.Name) }); // FireErrorWithArgs

				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		#endregion

		#region Runtime

		// variables used in push methods
		int inputBufferIndexOf_Id = -1;
		/// <summary>
		/// Buffer index of the _ErrorId output column that receives the id returned for a
		/// successful row; both index fields use -1 for a column not found.
		/// </summary>
		int outputBufferIndexOf_Id = -1;

		/// <summary>
		/// Filled by PreExecute and cleared by PostExecute. Index i in inputColumnBufferIndices and
		/// inputColumnToPropertyMap refers to the same input column, and a null map entry marks a
		/// custom field column whose buffer index is stored in customMap under its external name.
		/// </summary>
		ConstructorInfo objCtor;
		int[] inputColumnBufferIndices;
		PropertyInfo[] inputColumnToPropertyMap;
		Hashtable customMap;

		/// <summary>
		/// Resolves the entity type, indexes its public properties by name and classifies each
		/// input column by its external column name. For a type with property name and input
		/// columns mapped to external columns name and cf_region, the map gets the name property at
		/// index 0, null at index 1, and customMap gets cf_region. The Hashtable compares names
		/// exactly, so case must match.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			inputBufferIndexOf_Id = ch.GetColumnBufferIndex(input.Buffer, output, Consts.IdField);

			outputBufferIndexOf_Id = ch.GetColumnBufferIndex(input.Buffer, output, "_ErrorId");

			Type t = WelreRio.NetSuite.OpenAir.Connection.GetOpenAirType(Type);

			// CreateOpenAirObject invokes this per row, so the type needs a public parameterless
			// constructor; GetConstructor yields null otherwise.
			objCtor = t.GetConstructor(new Type[0]);

			Hashtable htProperties = new Hashtable();

			foreach (PropertyInfo pi in t.GetProperties())
				htProperties[pi.Name] = pi;

			int inputColumnCount = input.InputColumnCollection.Count;

			inputColumnBufferIndices = new int[inputColumnCount];
			inputColumnToPropertyMap = new PropertyInfo[inputColumnCount];
			customMap = new Hashtable();

			for (int i = 0; i < inputColumnCount; i++)
			{
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
				inputColumnBufferIndices[i] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);

				if (htProperties.Contains(externalColumn.Name))
					inputColumnToPropertyMap[i] = (PropertyInfo)htProperties[externalColumn.Name];
				else
					customMap[externalColumn.Name] = inputColumnBufferIndices[i];
			}
		}


		/// <summary>
		/// Resets every run-time cache so nothing from one execution is reused by the next
		/// PreExecute.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			inputBufferIndexOf_Id = -1;
			outputBufferIndexOf_Id = -1;
			objCtor = null;
			inputColumnBufferIndices = null;
			inputColumnToPropertyMap = null;
			customMap = null;
		}


		/// <summary>
		/// Refuses a second acquire while a connection is held. connMan is set only after Connect
		/// succeeds, so a failed connect leaves connMan null and ReleaseConnections does nothing.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (connMan != null)
			{
				bool cancel;

				ErrorSupport.FireError(-1071636470, out cancel);

				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 runtimeConnection;

			try
			{
				// gets the runtime connection
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.OpenAirConnection];
			}
			catch (Exception)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel
					, new object[] { Consts.OpenAirConnection }); // FireErrorWithArgs

				throw new PipelineComponentHResultException(-1071611878);
			}

			Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
			
			if (connectionManager == null)
			{
				bool cancel;

				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel
					, new object[] { runtimeConnection.ConnectionManagerID }); // FireErrorWithArgs

				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				WelreRio.NetSuite.OpenAir.IConnection connection = (WelreRio.NetSuite.OpenAir.IConnection)connectionManager.AcquireConnection(null);

				service = (WelreRio.NetSuite.OpenAir.Service.OpenAirServiceEx)connection.Connect();

				connMan = connection;
			}
			catch (Exception x)
			{
				ch.HandleAcquireConnectionError(x);
			}
		}

		/// <summary>
		/// Does nothing when no connection was acquired, so it can run after a failed
		/// AcquireConnections.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (connMan != null)
			{
				service = null;

				connMan.Close();
				connMan = null;
			}
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.OpenAirDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.OpenAirDestination.DisplayName; }
		}

		internal string Type
        {
            get { return ch.GetPropertyAsString(Consts.Type, string.Empty); }
        }

        /// <summary>
        /// Defaults to 1000 from ProvideComponentProperties; a value of 0 or below makes
        /// ProcessInput flush after every row, since the count is always at least 1.
        /// </summary>
        internal int BatchSize
        {
            get { return (int)ch.GetProperty(Consts.BatchSize).Value; }
        }

        internal ActionTypes Action
        {
            get { return (ActionTypes)ch.GetProperty(Consts.Action).Value; }
        }

        /// <summary>
        /// Uses the AssociationCustom property whenever it exists, even when empty; only when the
        /// property is absent from the collection is the association looked up from Type.
        /// </summary>
        internal string AssociationCustom
        {
            get 
            {
                string association = string.Empty;
                if (ch.GetProperty(Consts.AssociationCustom) != null)
                    association = ch.GetPropertyAsString(Consts.AssociationCustom, string.Empty);
                else if (!string.IsNullOrEmpty(Type))
                    association = WelreRio.NetSuite.OpenAir.Connection.GetAssociation(Type);
                return association;
            }
        }

		#endregion

        #region Operations

        /// <summary>
        /// Creates OpenAir object from input buffer.
        /// </summary>
        /// <param name="buffer">input buffer</param>
        /// <returns>OpenAir domain object</returns>
        private object CreateOpenAirObject(PipelineBuffer buffer)
        {
            // Builds one object per row through the cached parameterless constructor, reading
            // values from the buffer indices PreExecute resolved.
            object obj = null;

            switch (Action)
            {
                // For Delete the id comes from the first mapped input column; ReinitializeMetaData
                // keeps only the id column for Delete, so that is normally the only column.
                case ActionTypes.Delete:
                {
                    object id = buffer[inputColumnBufferIndices[0]];

                    // A null id throws, which ProcessInput's catch turns into a component failure.
                    if (id == null)
                        throw new Exception(Res.OpenAirDestination.IdNotSpecified);

                    // delete call requires just objects with id property
                    obj = objCtor.Invoke(new object[0]);

                    Utils.SetProperty(obj, Consts.IdField, id.ToString());

                    break;
                }
                // For Create, Modify and Upsert every property-mapped column is copied onto the
                // new object.
                default:
                {
                    obj = objCtor.Invoke(new object[0]);

                    int count = inputColumnToPropertyMap.Length;

                    for (int i = 0; i < count; i++)
                    {
                        PropertyInfo pi = inputColumnToPropertyMap[i];

                        // if null, this is a custom field column
                            if (pi == null)
                            continue;

                            int bufferIndex = inputColumnBufferIndices[i];

                        // Leaving the property unset keeps its default value instead of sending a
                        // null.
                        if (buffer.IsDbNull(bufferIndex)) // in case of NULLs, we just do not set the null properties
                            continue;

                        object value = buffer[bufferIndex];

                        // check if blob or DT_DATE
                        if (value is BlobColumn)
                        {
                            BlobColumn blobColumn = (BlobColumn)value;
                            Wrapper.DataType dt = blobColumn.ColumnInfo.DataType;

                            if (dt == Wrapper.DataType.DT_TEXT || dt == Wrapper.DataType.DT_NTEXT)
                                value = buffer.GetBlobText(bufferIndex);
                            else
                                value = Convert.ToBase64String(blobColumn.GetBlobData(0, (int)blobColumn.Length));
                        }
                        else if (value is DateTime)
                        {
                            value = ((DateTime)value).ToString("s");
                        }

                        Type propertytType = pi.PropertyType;

                        // String properties take the value text directly; any other property type
                        // is filled by loading the text through Utils.LoadXmlDocSafe and
                        // XML-deserializing its InnerXml into that type, so such columns must
                        // carry XML for the property type.
                        if (propertytType == typeof(string))
                        {
							value = value.ToString();
                            pi.SetValue(obj, value, null);
                        }
						else
                        {
							System.Xml.XmlDocument doc = Utils.LoadXmlDocSafe(value.ToString());

							XmlSerializer xs = new XmlSerializer(propertytType);

							object tmp = xs.Deserialize(new System.IO.StringReader(doc.InnerXml));

							pi.SetValue(obj, tmp, null);
                        }
                    }

                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// Makes one oaCustomField per non-null custom column, named by its external column and
        /// holding the value as text; a row with every custom value null yields an empty array, and
        /// the field order follows the Hashtable's enumeration.
        /// </summary>
        private WelreRio.NetSuite.OpenAir.Service.oaCustomField[] CreateOpenAirObjectCustomFields(PipelineBuffer buffer)
        {
            ArrayList fields = new ArrayList();

            foreach (DictionaryEntry de in customMap)
            {
                int bufferIndex = (int)de.Value;

                if (buffer.IsDbNull(bufferIndex))
                    continue; // if value is null, we just pass possibly remaining value in db

                WelreRio.NetSuite.OpenAir.Service.oaCustomField field = new WelreRio.NetSuite.OpenAir.Service.oaCustomField();
                field.name = (string)de.Key;
                field.value = buffer[bufferIndex].ToString();
                fields.Add(field);
            }

            return (WelreRio.NetSuite.OpenAir.Service.oaCustomField[])fields.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField));
        }

		#endregion

		#region Batch

		/// <summary>
		/// Does nothing for an empty list, so the final flush after an exact multiple of BatchSize
		/// is harmless. Results are processed while the buffer is still on the batch's last row,
		/// and the lists are cleared only after a successful call, ready for the next batch.
		/// </summary>
		private void ExecuteBatch(PipelineBuffer buffer, ArrayList objects, ArrayList customs)
		{
			if (objects.Count > 0)
			{
				switch (Action)
				{
					case ActionTypes.Create:
						{
							WelreRio.NetSuite.OpenAir.Service.UpdateResult[] res = null;

							// Users are created one call at a time with the company nickname taken
							// from the connection, and custom fields are not sent in this branch.
							if (Type == "User")
							{
								WelreRio.NetSuite.OpenAir.Service.oaCompany company = new WelreRio.NetSuite.OpenAir.Service.oaCompany();
								company.nickname = connMan.Company;

								ArrayList al = new ArrayList();

								// use individual createUsers
								foreach (WelreRio.NetSuite.OpenAir.Service.oaUser u in objects)
									al.Add(service.createUser(u, company));

								res = (WelreRio.NetSuite.OpenAir.Service.UpdateResult[])al.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.UpdateResult));
							}
							else
							{
								WelreRio.NetSuite.OpenAir.Service.oaBase[] baseArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])objects.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
								// When no custom columns are mapped, customs is empty and an empty
								// jagged array is sent alongside the objects.
								WelreRio.NetSuite.OpenAir.Service.oaCustomField[][] customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customs.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));
                                res = service.add2(baseArray, customFieldsArray);
							}

							ProcessOpenAirResult(buffer, res);

							break;
						}
					case ActionTypes.Modify:
						{
							// Modify sends the attribute method=never with the objects and their
							// custom fields.
							WelreRio.NetSuite.OpenAir.Service.Attribute attribute = new WelreRio.NetSuite.OpenAir.Service.Attribute();
							attribute.name = "method";
							attribute.value = "never";

							WelreRio.NetSuite.OpenAir.Service.oaBase[] baseArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])objects.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
                            WelreRio.NetSuite.OpenAir.Service.oaCustomField[][] customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customs.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));
                            
							WelreRio.NetSuite.OpenAir.Service.UpdateResult[] res = service.modify2(
								new WelreRio.NetSuite.OpenAir.Service.Attribute[] { attribute },
								baseArray, customFieldsArray
								);

							ProcessOpenAirResult(buffer, res);

							break;
						}
					case ActionTypes.Delete:
						{
							WelreRio.NetSuite.OpenAir.Service.oaBase[] baseArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])objects.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));

							WelreRio.NetSuite.OpenAir.Service.UpdateResult[] res = service.delete(baseArray);

							ProcessOpenAirResult(buffer, res);

							break;
						}
					case ActionTypes.Upsert:
						{
							// Upsert sends the attribute createOnNoMatch=true with the objects and
							// their custom fields.
							WelreRio.NetSuite.OpenAir.Service.Attribute attribute = new WelreRio.NetSuite.OpenAir.Service.Attribute();
							attribute.name = "createOnNoMatch";
							attribute.value = "true";

							WelreRio.NetSuite.OpenAir.Service.oaBase[] baseArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])objects.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
							WelreRio.NetSuite.OpenAir.Service.oaCustomField[][] customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customs.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));

							WelreRio.NetSuite.OpenAir.Service.UpdateResult[] res = service.upsert2(new WelreRio.NetSuite.OpenAir.Service.Attribute[] { attribute }
								, baseArray, customFieldsArray);

							ProcessOpenAirResult(buffer, res);

							break;
						}
					default:
						// Reached only for an Action value outside the defined members, for
						// example a number stored in the property.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P
							, Action));
				}

				// Clear our table
				objects.Clear();
				customs.Clear();
			}
		}

		#endregion

		#region Result Processing

		/// <summary>
		/// Assumes one result per object, in batch order, and a buffer positioned on the batch's
		/// last row. It rewinds to the first row, updates each row from its result and leaves the
		/// buffer back on the last row so ProcessInput's NextRow continues with the next unread
		/// row.
		/// </summary>
		private void ProcessOpenAirResult(PipelineBuffer buffer, WelreRio.NetSuite.OpenAir.Service.UpdateResult[] results)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int resultCount = results.Length;

			System.Text.StringBuilder strError = new System.Text.StringBuilder();

			// Move back to the top of our batch
			try
			{
				// For a batch of 1000 ending on row 2499, this moves to row 1500. If the move
				// throws, the fallback places the batch at the buffer's last resultCount rows,
				// where the final flush's rows sit.
				buffer.CurrentRow -= resultCount - 1;
			}
			catch
			{
				buffer.CurrentRow = buffer.RowCount - resultCount;
			}

			for (int i = 0; i < resultCount; ++i)
			{
				WelreRio.NetSuite.OpenAir.Service.UpdateResult result = results[i];

				int errorCode = -1;

				if (result.status != "error")
				{
					IncrementRowsWritten(1);

					// Successful rows get the returned id in _ErrorId when that column exists.
					if (outputBufferIndexOf_Id != -1)
						buffer[outputBufferIndexOf_Id] = result.id;
				}
				else
				{
					string error = WelreRio.NetSuite.OpenAir.Connection.GetErrorString(result.errors);

					switch (input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_RedirectRow:
							// In redirect mode the error text goes to the error column; a
							// non-numeric first error code maps to 1.
							ch.SetErrorColumn(buffer, inputBufferIndexOf_Id, error);

							if (!int.TryParse(((WelreRio.NetSuite.OpenAir.Service.oaError)result.errors[0]).code, out errorCode))
								errorCode = 1; // Indicates a general failure.

							break;
						case DTSRowDisposition.RD_FailComponent:
							// Row numbers in the message are 1-based buffer positions.
							strError.Append(Environment.NewLine).Append(string.Format("Row {0} - ", buffer.CurrentRow + 1)).Append(error);
							break;
					}
				}

				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
					buffer.DirectErrorRow(output.ID, errorCode, -1);

				buffer.NextRow();
			}

			try
			{
				// Undoes the extra NextRow from the last loop pass; a failure to move is ignored.
				buffer.CurrentRow--;
			}
			catch
			{
			}

			// In fail-component mode the error is thrown only after the whole batch is handled, so
			// successful rows were already counted; with the ignore disposition, errors are
			// neither reported nor thrown.
			if ((input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent) && (strError.Length > 0))
				throw new Exception(strError.ToString());
		}

		#endregion

		#region ITableNamesProvider Members

		/// <summary>
		/// Returns a copy of the cached list while the component's first runtime connection keeps
		/// the same manager ID. Otherwise it opens a connection through the given manager, sorts
		/// the type list, closes the connection in the finally block, and updates the cache only
		/// when fetching succeeds.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager sourceConnectionManager)
		{
			string source_ConnectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			if (source_ConnectionManagerID == lastSourceConnectionManagerID) // cache table list as long as connection doesn't change
				return tablesList.ToArray();

			List<string> list = new List<string>();

			WelreRio.NetSuite.OpenAir.IConnection connMan = (WelreRio.NetSuite.OpenAir.IConnection)sourceConnectionManager.AcquireConnection(null);

			try
			{
				list.AddRange(connMan.GetTypeList());

				list.Sort();

				tablesList = list;
				lastSourceConnectionManagerID = source_ConnectionManagerID;
			}
			finally
			{
				connMan.Close();
			}

			return list.ToArray();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="insertPlacement"></param>
		/// <param name="inputID"></param>
		/// <returns></returns>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;

			// Validate requires exactly one input and one output, so structural edits to inputs
			// and outputs are rejected with an error and an exception.
			ErrorSupport.FireError(-1071611890, out cancel); // OperationNotSupported

			throw new PipelineComponentHResultException(-1071611890);
		}

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="inputID"></param>
		public override void DeleteInput(int inputID)
		{
			bool cancel;

			ErrorSupport.FireError(-1071611888, out cancel); // Can not delete input.

			throw new PipelineComponentHResultException(-1071611888);
		}

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="insertPlacement"></param>
		/// <param name="outputID"></param>
		/// <returns></returns>
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;

			// The error output added by ProvideComponentProperties is the only output this
			// component keeps.
			ErrorSupport.FireError(-1071611889, out cancel); // Can not add additional outputs.

			throw new PipelineComponentHResultException(-1071611889);
		}

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="outputID"></param>
		public override void DeleteOutput(int outputID)
		{
			bool cancel;

			ErrorSupport.FireError(-1071611887, out cancel); // Can not delete output.

			throw new PipelineComponentHResultException(-1071611887);
		}

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="outputID"></param>
		/// <param name="outputColumnIndex"></param>
		/// <param name="name"></param>
		/// <param name="description"></param>
		/// <returns></returns>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;

			// Output columns are fixed to those created by ProvideComponentProperties and the
			// helper call that adds error description columns.
			ErrorSupport.FireError(-1071611879, out cancel); // Can not add output column.

			throw new PipelineComponentHResultException(-1071611879);
		}

		/// <summary>
		/// Errors.
		/// </summary>
		/// <param name="outputID"></param>
		/// <param name="outputColumnID"></param>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;

			ErrorSupport.FireError(-1071611880, out cancel); // Can not delete output column.

			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Sets the data type properties of an output column.
		/// </summary>
		/// <param name="outputID"></param>
		/// <param name="outputColumnID"></param>
		/// <param name="dataType"></param>
		/// <param name="length"></param>
		/// <param name="precision"></param>
		/// <param name="scale"></param>
		/// <param name="codePage"></param>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Applies the requested type properties as given, so the _ErrorId column can be
			// changed from its DT_WSTR length 20.
			Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 outputColumn = ComponentMetaData  // exception: InvalidOperationException
				.OutputCollection.GetObjectByID(outputID)
				.OutputColumnCollection.GetObjectByID(outputColumnID);

			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage); // exception: COMException
		}

		#endregion

		#region Metadata

		public override void ProvideComponentProperties() 
		{
			base.ProvideComponentProperties();

			// Reset the component.
			base.RemoveAllInputsOutputsAndCustomProperties();

			// This call is very important. It tells the pipeline that
			// this component needs reinitializing a lot.  Do not do any
			// work in this subroutine; do your design time work in 
			// ReinitializeMetaData.
			ComponentMetaData.ValidateExternalMetadata = true;

			// Add our component description information.
			ch.SetDescriptionAndContactInfo(Res.OpenAirDestination.Description);

			// create connection
			ch.SetRuntimeConnection(Consts.OpenAirConnection, Res.OpenAirDestination.ConnectionDescription);

			// add property holding reference to the component
			ch.SetComponentObjectReference();

			// Add our Type property (visible to the user)
			ComponentMetaData.CustomPropertyCollection.New(Consts.Type, Res.OpenAirDestination.TypeDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

			// Add our BatchSize property (visible to the user)
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.OpenAirDestination.BatchSizeDescription, 1000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			// Add our Action property (visible to the user)
			ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.OpenAirDestination.ActionDescription, ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			// Add our AssociationCustom property (visible to the user)
			ComponentMetaData.CustomPropertyCollection.New(Consts.AssociationCustom, Res.OpenAirDestination.AssociationCustomDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			////////////////////////////////////////////
			// Create the input
			////////////////////////////////////////////

			// Create the component's single input
			IDTSInput100 input = ComponentMetaData.InputCollection.New();

			// HasSideEffects keeps the engine from removing this input when nothing is attached
			// downstream, and using external metadata columns lets ReinitializeMetaData supply the
			// columns users map to.
			input.Name = Res.OpenAirDestination.InputName;
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorOrTruncationOperation = "Set Error Column";
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			ComponentMetaData.UsesDispositions = true;

			// Setup error output
			AddErrorOutput(Res.OpenAirDestination.ErrorOutput, input.ID, 1);

			////////////////////////////////////////////
			// Now create the outputs
			////////////////////////////////////////////

			// Get the error output
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			// Add our Id output column.
			IDTSOutputColumn100 outputIdColumn = output.OutputColumnCollection.New();

			// PreExecute finds this column by this exact name to store ids returned for successful
			// rows.
			outputIdColumn.Name = "_ErrorId";
			outputIdColumn.SetDataTypeProperties(Wrapper.DataType.DT_WSTR, 20, 0, 0, 0);

			ch.AddErrorDescriptionToErrorOutput(output);
		}

		/// <summary>
		/// Requires a Type and a live connection. It sends a readAll request for the type with
		/// attribute id set to -1 and takes the first object returned, or builds an empty instance
		/// when none come back. Each public property then becomes an external column typed from its
		/// name and value text, custom fields for the association are added, and the helper
		/// refreshes the external columns from that list.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string type = Type;

			if (string.IsNullOrEmpty(type))
			{
				throw new PipelineComponentHResultException(Res.OpenAirDestination.TypeNotSpecified, -1071628250);
			}

			if (connMan == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}

			WelreRio.NetSuite.OpenAir.Service.ReadRequest request = null;
			WelreRio.NetSuite.OpenAir.Service.ReadResult response = null;

			WelreRio.NetSuite.OpenAir.Service.Attribute att = new WelreRio.NetSuite.OpenAir.Service.Attribute();
			att.name = "id";
			att.value = "-1";

			object obj = null;

			// The columns of the OpenAir type are discovered through reflection.
			{
				request = new WelreRio.NetSuite.OpenAir.Service.ReadRequest();
				request.type = type;
				request.method = "readAll";
				request.attributes = new WelreRio.NetSuite.OpenAir.Service.Attribute[] { att };

				response = service.read(new WelreRio.NetSuite.OpenAir.Service.ReadRequest[] { request })[0];

				if ((response.objects == null) || (response.objects.Length == 0))
				{
					// if table is empty, return a dummy object that has the required properties
					obj = WelreRio.NetSuite.OpenAir.Connection.GetOpenAirType(type).GetConstructor(new Type[0])?.Invoke(null);
				}
				else
				{
					obj = response.objects[0];
				}

				// obj stays null when nothing was returned and the type has no parameterless
				// constructor, in which case the external columns are left unchanged.
				if (obj == null)
					return;
			}

			PropertyInfo[] properties = obj.GetType().GetProperties();

			ActionTypes action = Action;

			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

			foreach (PropertyInfo pi in properties)
			{
				string propName = pi.Name;

				// For Delete only the id property becomes a column, compared without regard to
				// case.
				if (action == ActionTypes.Delete && !propName.Equals("id", StringComparison.OrdinalIgnoreCase))
					continue; // skip all but id property

				// A null value becomes an empty string, so type inference sees empty text for
				// properties unset on the sample object.
				object objValue = pi.GetValue(obj, null) ?? string.Empty;

				// Create the field.
				Wrapper.DataType dt;
				int length;
				int precision;
				int scale;
				int codePage;

				Connection.GetDtsTypeFromNameValue(propName, objValue.ToString(), out dt, out length, out precision, out scale, out codePage);

				refreshColumns.Add(new RefreshColumn() { Name = propName, DataType = dt, Length = length, Precision = precision, Scale = scale, CodePage = codePage });
			}

            #region Custom Fields

            // Custom fields are added only when an association is known, either from the property
            // or from the type lookup.
            if (!string.IsNullOrEmpty(AssociationCustom))
            {
                object[] customFields = connMan.GetCustomFields(AssociationCustom);

                foreach (WelreRio.NetSuite.OpenAir.Service.oaCustField customField in customFields)
                {
                    Wrapper.DataType dt;
                    int length;
                    int precision;
                    int scale;
                    int codePage;

                    Connection.GetDtsTypeFromCustomField(customField, out dt, out length, out precision, out scale, out codePage);

                    refreshColumns.Add(new RefreshColumn() { Name = customField.name, DataType = dt, Length = length, Precision = precision, Scale = scale, CodePage = codePage, Description = customField.description });
                }
            }

            #endregion // Custom Fields

			ch.RefreshExternalColumns(refreshColumns, true);
		}

		#endregion
	}
}
