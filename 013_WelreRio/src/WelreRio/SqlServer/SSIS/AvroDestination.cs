/*
 * Defines an SSIS destination adapter whose rows are written out as Avro by an AvroFileHelper
 * created in the constructor. It adds three custom properties (destination type, destination
 * variable and codec). ProvideComponentProperties adds them to new components, and Initialize adds
 * any that are missing from loaded components. Changing the destination type adds or removes the
 * runtime file connection. Attaching an input builds a default schema when none is set, and
 * Validate adds a variable check on top of the base validation.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.DestinationAdapter, IconResource = "Avro.Destination.Icon.ico", LocalizationType = typeof(AvroDestination), UITypeName = "WelreRio.SqlServer.SSIS.AvroDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AvroDestination : DataFileDestination
	{
		/// <summary>
		/// The type of codec to compress Avro output with.
		/// </summary>
		public enum CodecType
		{
			/// <summary>
			/// None.
			/// </summary>
			None,
			/// <summary>
			/// Deflate.
			/// </summary>
			Deflate,
			/// <summary>
			/// Snappy.
			/// </summary>
			Snappy,
			/// <summary>
			/// Zstandard.
			/// </summary>
			Zstd
		}

		/// <summary>
		/// Same name as the "Codec" literal that Initialize and ProvideComponentProperties use to
		/// create and look up the property.
		/// </summary>
		internal const string CodecProperty = "Codec";

		private ComponentHelper componentHelper;

		/// <summary>
		/// A static constructor runs before the first instance constructor, so assembly loading
		/// from the install folder is set up before the helpers are created.
		/// </summary>
		static AvroDestination()
		{
			AssemblyResolver.InitLoadingFromInstallFolder();
		}

		public AvroDestination()
		{
			componentHelper = new ComponentHelper(this);
			// The file helper gets the same componentHelper, so both read the same component's
			// properties.
			DataFileHelper = new AvroFileHelper(componentHelper, 0);
		}

		public override void Initialize()
		{
			base.Initialize();
			// With no custom properties there is nothing to upgrade here;
			// ProvideComponentProperties creates them.
			if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}
			try
			{
				componentHelper.SetComponentObjectReference();
				IDTSCustomProperty100 destinationTypeProperty = componentHelper.GetProperty("DestinationType");
				// If a loaded component lacks a property, it is created with the same default that
				// ProvideComponentProperties uses.
				if (destinationTypeProperty == null)
				{
					destinationTypeProperty = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "DestinationType", Res.AvroDestination.DestinationTypeDescription, DataFileDestinationType.File, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				// The converter is assigned whether the property was found or just created, so
				// existing properties also get the enum converter.
				destinationTypeProperty.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;
				IDTSCustomProperty100 destinationVariableProperty = componentHelper.GetProperty("DestinationVariable");
				if (destinationVariableProperty == null)
				{
					destinationVariableProperty = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "DestinationVariable", Res.AvroDestination.DestinationVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				// The variable property gets the editor from Utils.GetVariableEditor instead of an
				// enum type name.
				destinationVariableProperty.TypeConverter = Utils.GetVariableEditor();

				IDTSCustomProperty100 codecProperty = componentHelper.GetProperty("Codec");
				if (codecProperty == null)
				{
					codecProperty = ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "Codec", Res.AvroDestination.CodecDescription, CodecType.None, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
				}
				codecProperty.TypeConverter = typeof(CodecType).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool pbCancel;
				// An ApplicationException is reported as an error event with its message, then
				// surfaced as a pipeline HRESULT exception.
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[1]
				{
					ex.Message
				});
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// Each New call's result gets its TypeConverter straight away, matching what
			// Initialize assigns.
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "DestinationType", Res.AvroDestination.DestinationTypeDescription, DataFileDestinationType.File, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "DestinationVariable", Res.AvroDestination.DestinationVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();
			ExtensionMethods.New(base.ComponentMetaData.CustomPropertyCollection, "Codec", Res.AvroDestination.CodecDescription, CodecType.None, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(CodecType).AssemblyQualifiedName;
		}

		public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			if (propertyName == "DestinationType")
			{
				// The cast assumes the value is a DataFileDestinationType; any other type throws
				// InvalidCastException.
				DataFileDestinationType dataFileDestinationType = (DataFileDestinationType)propertyValue;
				switch (dataFileDestinationType)
				{
					case DataFileDestinationType.File:
						// A "Connection" runtime connection is added only when none exists, so
						// switching back to File repeatedly does not add duplicates; the variable
						// name is then cleared.
						if (base.ComponentMetaData.RuntimeConnectionCollection.Count < 1)
						{
							componentHelper.SetRuntimeConnection("Connection", Res.Connections.FileConnectionDescription);
						}
						base.SetComponentProperty("DestinationVariable", string.Empty);
						break;
					case DataFileDestinationType.Variable:
						// Variable mode writes to a variable, so every runtime connection is
						// removed.
						base.ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
						break;
				}
			}
			// Every property, including DestinationType, is stored by the base class only after
			// the connection changes above.
			return base.SetComponentProperty(propertyName, propertyValue);
		}


		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();
			if (status != DTSValidationStatus.VS_ISVALID)
			{
				return status;
			}
			// Runs only when the base validation passed. For example, with DestinationType
			// Variable and DestinationVariable "  ", an error event fires and VS_ISBROKEN is
			// returned.
			if (DestinationType == DataFileDestinationType.Variable && string.IsNullOrWhiteSpace(DestinationVariable))
			{
				bool pbCancel;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[1]
				{
					Res.ParquetDestination.DestinationVariableNotSelected
				});
				status = DTSValidationStatus.VS_ISBROKEN;
			}
			return status;
		}

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);
			// The schema is built only when Schema is blank, so a schema that is already set
			// survives re-attaching the input.
			if (string.IsNullOrWhiteSpace(Schema))
			{
				IDTSVirtualInput100 virtualInput = base.ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
				System.Collections.Generic.List<SchemaNode> list = new System.Collections.Generic.List<SchemaNode>();
				foreach (IDTSVirtualInputColumn100 item in virtualInput.VirtualInputColumnCollection)
				{
					DataType dataType = item.DataType;
					// Non-Unicode string types are widened: DT_STR becomes DT_WSTR and DT_TEXT
					// becomes DT_NTEXT. Every other type is kept as is.
					if (item.DataType == DataType.DT_STR)
					{
						dataType = DataType.DT_WSTR;
					}
					else if (item.DataType == DataType.DT_TEXT)
					{
						dataType = DataType.DT_NTEXT;
					}
					SchemaNode schemaNode = new SchemaNode();
					schemaNode.name = item.Name;
					schemaNode.type = dataType.ToString();
					schemaNode.length = item.Length;
					schemaNode.precision = item.Precision;
					schemaNode.scale = item.Scale;
					list.Add(schemaNode);
				}
				// The nodes are serialized to JSON and stored, and the metadata is then rebuilt
				// from the new schema.
				base.SetComponentProperty("Schema", BaseFileHelper.GetSchemaJsonFromNodes(list));
				base.ReinitializeMetaData();
			}
		}

		/// <summary>
		/// Gets description
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.AvroDestination.Description;
			}
		}
		/// <summary>
		/// Gets display name
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.AvroDestination.DisplayName;
			}
		}
		internal DataFileDestinationType DestinationType
		{
			get
			{
				// Falls back to File when the property has no value.
				return componentHelper.GetPropertyValue("DestinationType", DataFileDestinationType.File);
			}
		}
		internal string DestinationVariable
		{
			get
			{
				// Falls back to an empty string, which Validate treats as no variable chosen.
				return componentHelper.GetPropertyAsString("DestinationVariable", string.Empty, null, null, null);
			}
		}
	}
}
