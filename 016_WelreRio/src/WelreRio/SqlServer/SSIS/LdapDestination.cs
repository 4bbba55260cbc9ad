/*
 * Writes each row of an SSIS data flow to an LDAP directory as an add, a modify with an optional
 * rename, or a delete, depending on the Action property. The entry is chosen by the distinguished
 * name held in the KeyColumn input column. ProvideComponentProperties defines the properties, one
 * input and the error output. ReinitializeMetaData reads the attributes of the Object class
 * through the connection and turns them into external columns. AcquireConnections opens both
 * connection fields, PreExecute caches buffer indexes, and ProcessInput sends each row to
 * CreateEntry, UpdateEntry or DeleteEntry, which all go through SendRequest. A failing row is
 * redirected, fails the component, or is skipped, following the input's ErrorRowDisposition.
 */
namespace WelreRio.SqlServer.SSIS
{
	using WelreRio.Ldap;
	using WelreRio.SqlServer.SSIS.Attributes;
	using WelreRio.SqlServer.SSIS.Properties;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.DirectoryServices.Protocols;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Registered as a destination adapter. Through ITableNamesProvider.GetTables it also supplies
	/// the list of object classes for the Object property editor.
	/// </summary>
	[WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
	[DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "Ldap.Destination.Icon.ico", LocalizationType = typeof(LdapDestination))]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LdapDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Set together with cachedObjectNames only after a listing succeeds, so a change of
		/// connection manager forces a new listing.
		/// </summary>
		private string cachedConnectionManagerID = string.Empty;

		private List<string> cachedObjectNames;

		/// <summary>
		/// Assigned only after Connect succeeds and cleared in ReleaseConnections. Validate and
		/// ReinitializeMetaData read metadata only while it is set, and AcquireConnections refuses
		/// to run while it is set.
		/// </summary>
		protected IConnection m_connection;

		private ComponentHelper helper;

		/// <summary>
		/// Protocol-level connection that SendRequest uses for every add, modify, rename and
		/// delete. It is set and cleared together with m_connection.
		/// </summary>
		private System.DirectoryServices.Protocols.LdapConnection ldapConnection;

		/// <summary>
		/// Buffer index of ErrorColumn. It is valid only between PreExecute and PostExecute and is
		/// -1 otherwise.
		/// </summary>
		private int errorColumnIndex = -1;

		/// <summary>
		/// Maps each input column name to its buffer index. ProcessInput finds the key column here,
		/// and CreateEntry and UpdateEntry turn every entry into an LDAP attribute.
		/// </summary>
		private Hashtable inputColumnsIndex;

		/// <summary>
		/// Read again from the custom property on each access. ProcessInput reads it once per
		/// buffer.
		/// </summary>
		internal LdapDestination.ActionTypes Action
		{
			get
			{
				return (LdapDestination.ActionTypes)this.helper.GetProperty("Action").Value;
			}
		}

		internal string KeyColumn
		{
			get
			{
				return this.helper.GetPropertyAsString("KeyColumn", string.Empty, null, null, null);
			}
		}

		/// <summary>
		/// The object class name. CreateEntry uses it as the objectClass value, UpdateEntry uses it
		/// for the password check, and ReinitializeMetaData uses it as the name whose attributes
		/// become columns.
		/// </summary>
		internal string Object
		{
			get
			{
				return this.helper.GetPropertyAsString("Object", string.Empty, null, null, null);
			}
		}

		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.LdapDestination.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.LdapDestination.DisplayName;
			}
		}

		public LdapDestination()
		{
			this.helper = new ComponentHelper(this);
		}

		/// <summary>
		/// The type converters set in ProvideComponentProperties are applied again here. An
		/// ApplicationException is reported and rethrown as an HRESULT, while any other exception
		/// is ignored so loading goes on.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// A component with no custom properties yet has no Action or Object property to
			// configure.
			if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}
			try
			{
				this.helper.SetComponentObjectReference();
				this.helper.GetProperty("Action").TypeConverter = typeof(LdapDestination.ActionTypes).AssemblyQualifiedName;
				this.helper.GetProperty("Object").TypeConverter = Utils.GetTableEditor();
			}
			catch (ApplicationException exception)
			{
				bool flag = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out flag, new object[] { exception.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		public override DTSValidationStatus Validate()
		{
			this.helper.VerifyLicensed();
			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}
			// Exactly one output is required: the error output added in
			// ProvideComponentProperties. PreExecute and ProcessInput address it as index 0.
			if (base.ComponentMetaData.OutputCollection.Count != 1)
			{
				bool flag = false;
				base.ErrorSupport.FireErrorWithArgs(-1071636456, out flag, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			int errorOutputID = -1;
			int errorOutputIndex = -1;
			if (!base.GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex))
			{
				bool flag1 = false;
				base.ErrorSupport.FireErrorWithArgs(-939524088, out flag1, new object[] { base.ComponentMetaData.InputCollection[0].ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			// A missing Object is reported as broken, which the user can fix, rather than corrupt.
			if (string.IsNullOrEmpty(this.Object))
			{
				bool flag2 = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out flag2, new object[] { Res.LdapDestination.ObjectNotSpecified });
				return DTSValidationStatus.VS_ISBROKEN;
			}
			// With an open connection, metadata checking on and no external columns yet, the
			// designer is asked to call ReinitializeMetaData.
			if (this.m_connection != null && base.ComponentMetaData.ValidateExternalMetadata && base.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			IDTSInput100 input = base.ComponentMetaData.InputCollection[0];
			// The key must exist both as an external column and as an input column mapped to it.
			// With the default "cn" and no input mapped to the external "cn", validation returns
			// broken.
			IDTSExternalMetadataColumn100 keyExternalColumn = input.ExternalMetadataColumnCollection.FindByName(this.KeyColumn);
			if (keyExternalColumn == null || input.InputColumnCollection.GetInputColumnByExternalID(keyExternalColumn.ID) == null)
			{
				bool flag3 = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out flag3, new object[] { string.Format(Res.LdapDestination.ColumnNotSpecified_1P, this.KeyColumn) });
				return DTSValidationStatus.VS_ISBROKEN;
			}
			return status;
		}

		public override void AcquireConnections(object transaction)
		{
			// A second call without ReleaseConnections in between raises an error.
			if (this.m_connection != null)
			{
				bool flag = false;
				base.ErrorSupport.FireError(-1071636470, out flag);
				throw new PipelineComponentHResultException(-1071636470);
			}
			IDTSRuntimeConnection100 item = null;
			try
			{
				item = base.ComponentMetaData.RuntimeConnectionCollection["Connection"];
			}
			catch (Exception)
			{
				bool flag1 = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611878, out flag1, new object[] { "Connection" });
				throw new PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager100 connectionManager = item.ConnectionManager;
			if (connectionManager == null)
			{
				bool flag2 = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611877, out flag2, new object[] { item.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				// If Connect throws, neither field is assigned, so a later attempt is not blocked.
				// The exception is handed to the helper.
				IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
				this.ldapConnection = (System.DirectoryServices.Protocols.LdapConnection)connection.Connect();
				this.m_connection = connection;
			}
			catch (Exception exception1)
			{
				this.helper.HandleAcquireConnectionError(exception1);
			}
		}

		/// <summary>
		/// Inputs, outputs and output columns are fixed. Inserting or deleting them always raises
		/// an error.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611890, out flag);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611889, out flag);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611879, out flag);
			throw new PipelineComponentHResultException(-1071611879);
		}

		/// <summary>
		/// Wraps the password in double quotes and encodes it as UTF-16 little-endian. For example,
		/// "abc" becomes 5 characters and 10 bytes.
		/// </summary>
		private static byte[] EncodePassword(string password)
		{
			return Encoding.Unicode.GetBytes(string.Concat("\"", password, "\""));
		}

		/// <summary>
		/// Removes the first text enclosed in parentheses from the name and returns the rest; a
		/// name without a bracketed part yields the text after its first unescaped comma, and a
		/// name with neither throws, which fails or redirects the row.
		/// </summary>
		private static string GetParentName(string distinguishedName)
		{
			Match match = (new Regex("(?<=\\().+?(?=\\))")).Match(distinguishedName);
			if (!match.Success)
			{
				// The lookbehind skips commas escaped with a backslash. For "CN=a\,b,OU=x" the
				// separator is the comma before OU, and the result is "OU=x".
				Match separator = (new Regex("(?<!\\\\),")).Match(distinguishedName);
				if (separator.Success)
				{
					return distinguishedName.Substring(separator.Index + 1);
				}
				throw new Exception(string.Concat("Invalid distinguished name ", distinguishedName));
			}
			// The lookarounds keep the parentheses out of the match. For "CN=a(b),OU=x" the match
			// is "b" and the result is "CN=a(),OU=x".
			return distinguishedName.Replace(match.Groups[0].Value, string.Empty);
		}

		public override void PostExecute()
		{
			base.PostExecute();
			// Clearing the per-run caches keeps a later run from reusing stale indexes.
			this.errorColumnIndex = -1;
			this.inputColumnsIndex = null;
		}

		public override void PreExecute()
		{
			base.PreExecute();
			IDTSInput100 item = base.ComponentMetaData.InputCollection[0];
			// The error output shares the input buffer, so ErrorColumn is resolved against the
			// input's buffer layout.
			this.errorColumnIndex = this.helper.GetColumnBufferIndex(item.Buffer, base.ComponentMetaData.OutputCollection[0], "ErrorColumn");
			this.inputColumnsIndex = this.helper.GetInputColumnsIndex(item);
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);
			try
			{
				LdapDestination.ActionTypes action = this.Action;
				IDTSInput100 item = base.ComponentMetaData.InputCollection[0];
				IDTSOutput100 pipelineOutput = base.ComponentMetaData.OutputCollection[0];
				string keyColumn = this.KeyColumn;
				// The key index is looked up once per buffer. If the key is missing from the map,
				// unboxing the null throws, and the outer catch fails the component.
				int item1 = (int)this.inputColumnsIndex[keyColumn];
				while (buffer.NextRow())
				{
					try
					{
						// A null or empty key throws below and is handled like any LDAP failure
						// for that row.
						string str1 = (buffer.IsDbNull(item1) ? string.Empty : Convert.ToString(buffer[item1]));
						if (!string.IsNullOrEmpty(str1))
						{
							LdapDestination.ActionTypes actionType = action;
							if (actionType == LdapDestination.ActionTypes.Create)
							{
								this.CreateEntry(str1, buffer);
							}
							else if (actionType != LdapDestination.ActionTypes.Update)
							{
								if (actionType != LdapDestination.ActionTypes.Delete)
								{
									throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
								}
								this.DeleteEntry(str1);
							}
							else
							{
								this.UpdateEntry(str1, buffer);
							}
							// Only rows whose request completed without an exception are counted
							// as written.
							base.IncrementRowsWritten(1);
						}
						else
						{
							throw new Exception(string.Format(Res.LdapDestination.ColumnNotSpecified_1P, keyColumn));
						}
					}
					catch (Exception exception)
					{
						Exception exception1 = exception;
						// Redirect writes the message into ErrorColumn and sends the row to the
						// error output. Fail rethrows to the outer catch. Any other disposition
						// drops the row with no count.
						DTSRowDisposition errorRowDisposition = item.ErrorRowDisposition;
						if (errorRowDisposition == DTSRowDisposition.RD_RedirectRow)
						{
							this.helper.SetErrorColumn(buffer, this.errorColumnIndex, exception1.Message);
							buffer.DirectErrorRow(pipelineOutput.ID, 1, -1);
						}
						else if (errorRowDisposition == DTSRowDisposition.RD_FailComponent)
						{
							throw;
						}
					}
				}
			}
			catch (Exception exception2)
			{
				// Reports the message and the component's identification, then throws an HRESULT,
				// which stops the data flow.
				bool flag = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out flag, new object[] { Utils.GetExceptionMessage(exception2, null) });
				base.ErrorSupport.FireErrorWithArgs(-1071607559, out flag, new object[] { base.ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			base.RemoveAllInputsOutputsAndCustomProperties();
			base.ComponentMetaData.ValidateExternalMetadata = true;
			this.helper.SetDescriptionAndContactInfo(Res.LdapDestination.Description);
			this.helper.SetRuntimeConnection("Connection", Res.Connections.LdapConnectionDescription);
			this.helper.SetComponentObjectReference();
			// Defaults are Action Create, Object empty and KeyColumn "cn". Object and KeyColumn
			// accept expressions, but Action does not.
			base.ComponentMetaData.CustomPropertyCollection.New("Action", Res.LdapDestination.ActionDescription, LdapDestination.ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(LdapDestination.ActionTypes).AssemblyQualifiedName;
			base.ComponentMetaData.CustomPropertyCollection.New("Object", Res.LdapDestination.ObjectDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			base.ComponentMetaData.CustomPropertyCollection.New("KeyColumn", Res.LdapDestination.KeyColumnDescription, "cn", DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			IDTSInput100 pipelineInput = base.ComponentMetaData.InputCollection.New();
			pipelineInput.Name = Res.LdapDestination.InputName;
			// With side effects marked, the engine keeps the component even when nothing consumes
			// its output.
			pipelineInput.HasSideEffects = true;
			pipelineInput.ExternalMetadataColumnCollection.IsUsed = true;
			pipelineInput.ErrorOrTruncationOperation = "Destination Error";
			pipelineInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
			base.ComponentMetaData.UsesDispositions = true;
			// The error output becomes the only output, at index 0, which Validate, PreExecute and
			// ProcessInput depend on.
			base.AddErrorOutput(Res.LdapDestination.ErrorOutput, pipelineInput.ID, 1);
			this.helper.AddErrorDescriptionToErrorOutput(base.ComponentMetaData.OutputCollection[0]);
		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();
			string @object = this.Object;
			if (string.IsNullOrEmpty(@object))
			{
				throw new PipelineComponentHResultException(Res.LdapDestination.ObjectNotSpecified, -1071628250);
			}
			if (this.m_connection == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}
			// Both Object and an open connection must be present, or the checks above throw before
			// this line.
			IAttribute[] attributes = this.m_connection.GetObject(@object).GetAttributes();
			LdapDestination.ActionTypes ldapDestinationActionType = this.Action;
			string str1 = this.KeyColumn;
			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();
			foreach (IAttribute attribute1 in attributes)
			{
				bool flag = false;
				// For Delete, only the key attribute becomes a column. For Create and Update,
				// every attribute except read-only ones becomes a column, and the key is kept even
				// if it is read-only. For example, with key "cn", the attributes cn, mail and sn
				// give a single column cn under Delete.
				if (ldapDestinationActionType == LdapDestination.ActionTypes.Delete)
				{
					flag = !attribute1.Name.Equals(str1, StringComparison.OrdinalIgnoreCase);
				}
				else
				{
					flag = (attribute1.Name.Equals(str1, StringComparison.OrdinalIgnoreCase) ? false : attribute1.ReadOnly);
				}
				if (!flag)
				{
					// The attribute type is converted to DataType by its integer value, so both
					// enumerations must number their members alike.
					RefreshColumn refreshColumn = new RefreshColumn()
					{
						Name = attribute1.Name,
						DataType = (DataType)((int)attribute1.AttributeType),
						Length = attribute1.Length,
						Precision = attribute1.Precision,
						Scale = attribute1.Scale,
						CodePage = 0
					};
					refreshColumns.Add(refreshColumn);
				}
			}
			this.helper.RefreshExternalColumns(refreshColumns, true);
		}

		public override void ReleaseConnections()
		{
			// When no connection is held this does nothing. Clearing it allows AcquireConnections
			// to run again.
			if (this.m_connection != null)
			{
				this.ldapConnection = null;
				this.m_connection.Close();
				this.m_connection = null;
			}
		}

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Applies the requested data type to the output column as given, with no checks.
			base.ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			string[] array;
			// The cache key is the component's first runtime connection, while the listing runs
			// through the connectionManager argument.
			string connectionManagerID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionManagerID == this.cachedConnectionManagerID)
			{
				array = this.cachedObjectNames.ToArray();
			}
			else
			{
				List<string> strs = new List<string>();
				IConnection item = (IConnection)connectionManager.AcquireConnection(null);
				item.Connect();
				// The connection is closed even if listing fails, and the cache changes only after
				// a successful listing.
				try
				{
					strs.AddRange(item.GetObjectList());
					strs.Sort();
					this.cachedObjectNames = strs;
					this.cachedConnectionManagerID = connectionManagerID;
				}
				finally
				{
					item.Close();
				}
				array = strs.ToArray();
			}
			return array;
		}

		public override void DeleteInput(int inputID)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611888, out flag);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override void DeleteOutput(int outputID)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611887, out flag);
			throw new PipelineComponentHResultException(-1071611887);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool flag = false;
			base.ErrorSupport.FireError(-1071611880, out flag);
			throw new PipelineComponentHResultException(-1071611880);
		}

		private void SendRequest(DirectoryRequest request)
		{
			DirectoryResponse directoryResponse;
			try
			{
				// Sends the request and waits for the response. Every failure here reaches
				// ProcessInput as an ordinary exception and so becomes a row error.
				directoryResponse = this.ldapConnection.SendRequest(request);
			}
			catch (DirectoryOperationException directoryOperationException1)
			{
				DirectoryOperationException directoryOperationException = directoryOperationException1;
				if (directoryOperationException.Response != null)
				{
					// When the exception carries a server response, its result code and server
					// message are copied into the new exception's text. Without a response, the
					// exception is rethrown unchanged.
					throw new Exception(string.Format("LDAP operation failed. {0} ResultCode = {1} ErrorMessage = {2}", directoryOperationException.Message, directoryOperationException.Response.ResultCode, directoryOperationException.Response.ErrorMessage));
				}
				throw;
			}
			// A response that arrives without an exception but with a non-Success code still fails
			// the row.
			if (directoryResponse.ResultCode != ResultCode.Success)
			{
				throw new Exception(string.Format("LDAP operation failed. ResultCode = {0} ErrorMessage = {1}", directoryResponse.ResultCode, directoryResponse.ErrorMessage));
			}
		}

		private void CreateEntry(string distinguishedName, PipelineBuffer buffer)
		{
			// objectClass comes first, followed by one attribute per mapped input column, values
			// from GetValues. The key value is the new entry's name in a single AddRequest.
			List<DirectoryAttribute> strs = new List<DirectoryAttribute>()
			{
				new DirectoryAttribute("objectClass", this.Object)
			};
			foreach (DictionaryEntry dictionaryEntry in this.inputColumnsIndex)
			{
				string key = (string)dictionaryEntry.Key;
				DirectoryAttribute directoryAttribute = new DirectoryAttribute(key, this.GetValues(buffer, (int)dictionaryEntry.Value));
				strs.Add(directoryAttribute);
			}
			this.SendRequest(new AddRequest(distinguishedName, strs.ToArray()));
		}

		private void UpdateEntry(string distinguishedName, PipelineBuffer buffer)
		{
			ModifyDNRequest directoryRequest = null;
			List<DirectoryAttributeModification> directoryAttributeModifications = new List<DirectoryAttributeModification>();
			foreach (DictionaryEntry dictionaryEntry in this.inputColumnsIndex)
			{
				string key = (string)dictionaryEntry.Key;
				int value = (int)dictionaryEntry.Value;
				string str1 = (buffer.IsDbNull(value) ? string.Empty : Convert.ToString(buffer[value]));
				// A column whose value equals the distinguished name is skipped, and this includes
				// the key column itself.
				if (distinguishedName.Equals(str1))
				{
					continue;
				}
				// A cn column on an entry whose name starts with "CN=" produces a rename instead
				// of a modification. For "CN=old,OU=x" with cn "new", the request is
				// ModifyDNRequest("CN=old,OU=x", "OU=x", "CN=new"). If several columns qualify,
				// the last one wins.
				if (key.ToUpper() == "CN" && distinguishedName.ToUpper().StartsWith("CN="))
				{
					string upper = (str1.ToUpper().StartsWith("CN=") ? str1 : string.Concat("CN=", str1));
					directoryRequest = new ModifyDNRequest(distinguishedName, LdapDestination.GetParentName(distinguishedName), upper);
				}
				else
				{
					DirectoryAttributeModification directoryAttributeModification = new DirectoryAttributeModification()
					{
						Name = key,
						Operation = DirectoryAttributeOperation.Replace
					};
					// Password values are sent as quoted UTF-16 bytes, and only when the key is
					// "unicodepwd" in any casing and the object class is user or inetOrgPerson.
					if (string.Equals(key, "unicodepwd", StringComparison.OrdinalIgnoreCase) && (this.Object == "user" || this.Object == "inetOrgPerson"))
					{
						byte[] numArray = LdapDestination.EncodePassword(buffer.GetString(value));
						directoryAttributeModification.Add(numArray);
					}
					else
					{
						directoryAttributeModification.AddRange(this.GetValues(buffer, value));
					}
					directoryAttributeModifications.Add(directoryAttributeModification);
				}
			}
			if (directoryAttributeModifications.Count > 0)
			{
				// Modifications are sent before the rename because they address the entry by its
				// old name. When neither request exists, nothing is sent, yet the row is still
				// counted as written.
				this.SendRequest(new ModifyRequest(distinguishedName, directoryAttributeModifications.ToArray()));
			}
			if (directoryRequest != null)
			{
				this.SendRequest(directoryRequest);
			}
		}

		private void DeleteEntry(string distinguishedName)
		{
			this.SendRequest(new DeleteRequest(distinguishedName));
		}

		private object[] GetValues(PipelineBuffer buffer, int columnIndex)
		{
			// Values are split on "|" and empty parts are dropped, so "a|b||c" gives a, b and c,
			// while null gives no values.
			string[] strArrays = (buffer.IsDbNull(columnIndex) ? string.Empty : Convert.ToString(buffer[columnIndex])).Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
			DataType columnDataType = buffer.GetColumnInfo(columnIndex).DataType;
			switch (columnDataType)
			{
				case DataType.DT_DBTIMESTAMP:
				{
					// Each part is parsed with DateTime.Parse in the current culture and sent as a
					// Windows file time, in 100-nanosecond ticks since 1601 UTC, written as a
					// decimal string.
					return strArrays.Select<string, string>((string value) => DateTime.Parse(value).ToFileTime().ToString()).ToArray<string>();
				}
				case DataType.DT_GUID:
				{
					// Each part must be a GUID string. It is sent as the 16 bytes returned by
					// Guid.ToByteArray.
					return strArrays.Select<string, byte[]>((string value) => (new Guid(Convert.ToString(value))).ToByteArray()).ToArray<byte[]>();
				}
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
				{
					// Long text columns are split from the string that GetString returns, instead
					// of the converted value computed above.
					return buffer.GetString(columnIndex).Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
				}
				default:
				{
					return strArrays;
				}
			}
		}

		/// <summary>
		/// Stored in the Action property. ProcessInput throws for any other value.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete
		}

		/// <summary>
		/// The custom property names and the objectClass attribute name, which appear above as the
		/// same string literals.
		/// </summary>
		public static class Consts
		{
			public const string LdapConnection = "LDAP";

			public const string Action = "Action";

			public const string Object = "Object";

			public const string KeyColumn = "KeyColumn";

			public const string ObjectClass = "objectClass";
		}
	}
}
