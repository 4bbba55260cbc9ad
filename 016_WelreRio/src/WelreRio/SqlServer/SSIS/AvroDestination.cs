/*
 * An SSIS data flow destination adapter that hands its file work to an AvroFileHelper and writes
 * either to a file connection or to a package variable. ProvideComponentProperties creates the
 * destination type, destination variable and codec custom properties on a new component.
 * Initialize recreates any of these that are missing on a loaded component and reattaches their
 * type converters. SetComponentProperty keeps the runtime connections in step with the chosen
 * destination type, and Validate rejects a variable destination that names no variable. When an
 * input is attached and no schema is set, a schema is built from the upstream columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel.Design;
using System.ComponentModel;
using Avro;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a destination adapter whose editor comes from a separate UI assembly. Its
    /// display name and description are read from the static properties of this same class, through
    /// LocalizationType.
    /// </summary>
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "Avro.Destination.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.AvroDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        LocalizationType = typeof(AvroDestination))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AvroDestination : DataFileDestination
    {
        #region Constants

        /// <summary>
        /// Name of the custom property that holds a CodecType value, which defaults to None.
        /// </summary>
        internal const string CodecProperty = "Codec";

        #endregion

        #region Variables

        /// <summary>
        /// Shared with the AvroFileHelper built in the constructor, so the component and the helper
        /// read the same custom properties.
        /// </summary>
        ComponentHelper componentHelper;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once before the type is first used, so assembly loading from the install folder is
        /// set up before any instance exists.
        /// </summary>
        static AvroDestination()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        public AvroDestination()
        {
            componentHelper = new ComponentHelper(this);
            DataFileHelper = new AvroFileHelper(componentHelper, 0);
        }

        #endregion

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();

            // A component with no custom properties yet is left alone here.
            // ProvideComponentProperties fills in its properties instead.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // This must run before the GetProperty calls below, which go through the helper.
                componentHelper.SetComponentObjectReference();

                // Add internals

                var dataFileDestinationTypeProperty = componentHelper.GetProperty(DataFileDestinationTypeProperty);
                // A property absent from the loaded metadata is created with the same description
                // and default as in ProvideComponentProperties. The type converter is reassigned
                // on every load, whether the property was found or created.
                if (dataFileDestinationTypeProperty == null)
                    dataFileDestinationTypeProperty = ComponentMetaData.CustomPropertyCollection.New(DataFileDestinationTypeProperty, Res.AvroDestination.DestinationTypeDescription, DataFileDestinationType.File);
                dataFileDestinationTypeProperty.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

                var dataFileDestinationVariabledProperty = componentHelper.GetProperty(DataFileDestinationVariableProperty);
                if (dataFileDestinationVariabledProperty == null)
                    dataFileDestinationVariabledProperty = ComponentMetaData.CustomPropertyCollection.New(DataFileDestinationVariableProperty, Res.AvroDestination.DestinationVariableDescription, string.Empty);
                dataFileDestinationVariabledProperty.TypeConverter = Utils.GetVariableEditor();

                var codecProperty = componentHelper.GetProperty(CodecProperty);
                if (codecProperty == null)
                    codecProperty = ComponentMetaData.CustomPropertyCollection.New(CodecProperty, Res.AvroDestination.CodecDescription, CodecType.None);
                codecProperty.TypeConverter = typeof(CodecType).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is raised as an error event and then rethrown as an
                // HRESULT exception. Every other exception is swallowed, so Initialize still
                // completes.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception) { /*ignore*/ }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Add internals

            // Destination type
            var dataFileDestinationTypeProperty = ComponentMetaData.CustomPropertyCollection.New(DataFileDestinationTypeProperty, Res.AvroDestination.DestinationTypeDescription, DataFileDestinationType.File);
            dataFileDestinationTypeProperty.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

            // Destination type variable
            var dataFileDestinationVariabledProperty = ComponentMetaData.CustomPropertyCollection.New(DataFileDestinationVariableProperty, Res.AvroDestination.DestinationVariableDescription, string.Empty);
            dataFileDestinationVariabledProperty.TypeConverter = Utils.GetVariableEditor();

            // Codec
            var codecProperty = ComponentMetaData.CustomPropertyCollection.New(CodecProperty, Res.AvroDestination.CodecDescription, CodecType.None);
            codecProperty.TypeConverter = typeof(CodecType).AssemblyQualifiedName;
        }

        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // Changing the destination type adjusts the connections first, and the final base call
            // stores the new value. File adds the file connection only when none exists and clears
            // the variable name. Variable removes all runtime connections.
            if (propertyName == DataFileDestinationTypeProperty)
                switch ((DataFileDestinationType)propertyValue)
                {
                    case DataFileDestinationType.File:
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            componentHelper.SetRuntimeConnection(FileConnectionProperty, Res.Connections.FileConnectionDescription);
                        base.SetComponentProperty(DataFileDestinationVariableProperty, string.Empty);
                        break;
                    case DataFileDestinationType.Variable:
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        public override DTSValidationStatus Validate()
        {
            // Only a result the base class already found valid gets the extra variable check.
            var result = base.Validate();
            if (result != DTSValidationStatus.VS_ISVALID)
                return result;

            // A variable destination whose variable name is empty or whitespace, such as "  ",
            // fires an error and is marked broken.
            if (DestinationType == DataFileDestinationType.Variable && string.IsNullOrWhiteSpace(DestinationVariable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.ParquetDestination.DestinationVariableNotSelected);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            // A schema is generated only while none is set, so a schema the user has already set
            // survives when the input is attached again.
            if (string.IsNullOrWhiteSpace(Schema))
            {
                var vi = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
                var nodes = new List<SchemaNode>();

                foreach (IDTSVirtualInputColumn100 vic in vi.VirtualInputColumnCollection)
                {
                    var virtualDataType = vic.DataType;

                    // ANSI types are recorded as their Unicode counterparts. DT_STR
                    // becomes DT_WSTR and DT_TEXT becomes DT_NTEXT; all other types are kept
                    // unchanged.
                    switch (vic.DataType)
                    {
                        case DataType.DT_STR:
                            virtualDataType = DataType.DT_WSTR;
                            break;
                        case DataType.DT_TEXT:
                            virtualDataType = DataType.DT_NTEXT;
                            break;
                        default:
                            break;
                    }

                    // A DT_STR column of length 50 gives a node with type "DT_WSTR", length 50,
                    // and the column's own precision and scale.
                    var node = new SchemaNode();
                    node.name = vic.Name;
                    node.type = virtualDataType.ToString();
                    node.length = vic.Length;
                    node.precision = vic.Precision;
                    node.scale = vic.Scale;

                    nodes.Add(node);
                }

                // The schema is stored through the base method, which skips this class's override.
                // Metadata is then reinitialized to match the new schema.
                base.SetComponentProperty(SchemaProperty, BaseFileHelper.GetSchemaJsonFromNodes(nodes));
                ReinitializeMetaData();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the property grid; SSIS reads this through the LocalizationType named in the
        /// class attribute.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.AvroDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.AvroDestination.DisplayName; }
        }

        #endregion

        #region Internals

        internal DataFileDestinationType DestinationType
        {
            // Falls back to File when the property is absent.
            get { return componentHelper.GetPropertyValue<DataFileDestinationType>(DataFileDestinationTypeProperty, DataFileDestinationType.File); }
        }

        internal string DestinationVariable
        {
            // An absent property reads as an empty string, and Validate treats that as no variable
            // selected.
            get { return componentHelper.GetPropertyAsString(DataFileDestinationVariableProperty, string.Empty); }
        }

        #endregion

        #region Types

        /// <summary>
        /// The compression codecs offered for the Codec property, with explicit numeric values.
        /// </summary>
        public enum CodecType
        {
            /// <summary>No compression.</summary>
            None = 0,
            /// <summary>Deflate compression</summary>
            Deflate = 1,
            /// <summary>Snappy compression.</summary>
            Snappy = 2,
            Zstd = 3,
        }

        #endregion
    }
}
