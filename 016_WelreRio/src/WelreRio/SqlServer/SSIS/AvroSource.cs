/*
 * Exposes an SSIS data-flow source that reads Avro data, with a SourceType property choosing
 * between a file connection and a package variable; the reading itself is left to the
 * DataFileSource base and an AvroFileHelper. ProvideComponentProperties creates the four custom
 * properties when the component is first added. Initialize runs on every load: it builds the
 * helper, adds back any of those properties that are missing, and sets their type converter or
 * editor again. SetComponentProperty keeps the runtime connections in step with SourceType, while
 * Validate and ReinitializeMetaData check the settings and the schema text through the helper.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Runtime.InteropServices;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{    
    /// <summary>
    /// Registers the class with the SSIS designer as a source adapter whose editor UI lives in a
    /// separate strong-named UI assembly, so the type name, version and key here must match that
    /// assembly or the editor will not load.
    /// </summary>
    [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Avro.Source.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.AvroSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        LocalizationType = typeof(AvroSource))]
    [ComVisible(false)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    public class AvroSource : DataFileSource
    {
        /// <summary>
        /// Runs once per process before the first instance is created, so the assembly-loading
        /// setup is in place before any constructor or override below runs.
        /// </summary>
        static AvroSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();            
        }

        /// <summary>
        /// Per-instance helper used for every custom-property read and write and for adding the
        /// runtime file connection.
        /// </summary>
        private ComponentHelper componentHelper;
        public AvroSource()
        {
            componentHelper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // The helper is created before the early return below, so Validate and
            // ReinitializeMetaData can use it even on a component that has no custom properties
            // yet.
            DataFileHelper = new AvroFileHelper(componentHelper, ComponentMetaData.LocaleID);

            // An empty collection means ProvideComponentProperties has not run yet, so there is
            // nothing to repair.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;

            try
            {
                componentHelper.SetComponentObjectReference();

                // Each block looks the property up, creates it with its default only if it is
                // missing, then sets its converter or editor. For example, metadata holding only
                // SourceType gains SourceVariable as empty, Schema as empty and
                // MaxConcurrentReaders as 1.
                IDTSCustomProperty100 property = componentHelper.GetProperty(DataFileSource.PropertyNames.SourceType);
                if (property == null)
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.PropertyNames.SourceType,
                        Res.AvroSource.SourceTypeDescription,
                        DataFileSource.DataFileSourceType.File);
                property.TypeConverter = typeof(DataFileSource.DataFileSourceType).AssemblyQualifiedName;

                property = componentHelper.GetProperty(DataFileSource.PropertyNames.SourceVariable);
                if (property == null)
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.PropertyNames.SourceVariable,
                        Res.AvroSource.SourceVariableDescription,
                        string.Empty);
                property.TypeConverter = Utils.GetVariableEditor();

                property = componentHelper.GetProperty(DataFileSource.PropertyNames.Schema);
                if (property == null)
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.PropertyNames.Schema,
                        Res.DataFileSource.SchemaDescription,
                        string.Empty);

                property.UITypeEditor = Utils.GetTextEditor();

                // This property gets no converter or editor; the block only guarantees that it
                // exists with a default of 1.
                property = componentHelper.GetProperty(DataFileSource.PropertyNames.MaxConcurrentReaders);
                if (property == null)
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.PropertyNames.MaxConcurrentReaders,
                        Res.DataFileSource.MaxConcurrentReadersDescription,
                        1);
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // An ApplicationException is reported as an error event carrying its message, then
                // rethrown as an HRESULT exception so the host sees Initialize fail.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (System.Exception)
            {
            }
        }

        public override void ProvideComponentProperties()
        {
            // The base properties are created first, then the four properties that Initialize
            // later checks for by the same names.
            base.ProvideComponentProperties();
            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.PropertyNames.SourceType,
                Res.AvroSource.SourceTypeDescription,
                DataFileSource.DataFileSourceType.File).TypeConverter = typeof(DataFileSource.DataFileSourceType).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.PropertyNames.SourceVariable,
                Res.AvroSource.SourceVariableDescription,
                string.Empty).TypeConverter = Utils.GetVariableEditor();
            // Schema is the only property created with an expression type and a persist state, so
            // it can be driven by a property expression.
            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.PropertyNames.Schema,
                Res.DataFileSource.SchemaDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.PropertyNames.MaxConcurrentReaders,
                Res.DataFileSource.MaxConcurrentReadersDescription,
                1);
        }
        
        /// <summary>
        /// Only SourceType changes trigger extra work; every other property goes straight to the
        /// base. Switching to File adds the file connection if none exists and blanks the variable
        /// name. Switching to Variable drops all runtime connections. The new value is stored last
        /// in both cases.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == DataFileSource.PropertyNames.SourceType)
            {
                switch ((DataFileSource.DataFileSourceType)propertyValue)
                {
                    case DataFileSource.DataFileSourceType.File:
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            componentHelper.SetRuntimeConnection(ComponentHelper.FILE_CONNECTION, Res.Connections.FileConnectionDescription);
                        // Blanking SourceVariable keeps a stale variable name from sitting next to
                        // the file connection.
                        base.SetComponentProperty(DataFileSource.PropertyNames.SourceVariable, string.Empty);
                        break;
                    case DataFileSource.DataFileSourceType.Variable:
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }
            }
            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Returns at once unless the base reports valid. In Variable mode each failed check fires
        /// its own error, so several problems show up together. For example, an empty variable name
        /// plus MaxConcurrentReaders of 0 gives two errors and VS_ISBROKEN. A schema is required
        /// only in Variable mode, and only when external metadata is validated.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();
            if (status != DTSValidationStatus.VS_ISVALID)
                return status;

            if (SourceType == DataFileSource.DataFileSourceType.Variable)
            {
                if (string.IsNullOrWhiteSpace(SourceVariable))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.AvroSource.SourceVariableNotSelected });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    if (string.IsNullOrWhiteSpace(Schema))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.DataFileSource.SchemaNotSpecifiedMessage });
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }

                if (MaxConcurrentReaders < 1)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1) });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // With external metadata validation turned off, the schema text is never parsed.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            // An empty schema skips parsing; a non-empty one must pass the helper, which returns
            // its reason in error.
            if (!string.IsNullOrWhiteSpace(Schema))
            {
                string error;
                if (!DataFileHelper.IsSchemaValid(Schema, out error))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { error });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            return status;
        }

        /// <summary>
        /// A non-empty schema that fails to parse throws with the helper's message before the base
        /// rebuilds any metadata. An empty schema goes straight on to the base.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            string error;
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out error))
            {
                throw new PipelineComponentHResultException(error, -1071628250);
            }

            base.ReinitializeMetaData();
        }


        /// <summary>
        /// These static properties supply the designer's description and name, because the
        /// attribute names this class as its LocalizationType.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.AvroSource.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.AvroSource.DisplayName; }
        }


        /// <summary>
        /// These properties hide the base members of the same name and read the stored custom
        /// properties through componentHelper. They fall back to File, empty, empty and 1 when a
        /// property is absent.
        /// </summary>
        internal new DataFileSource.DataFileSourceType SourceType
        {
            get { return componentHelper.GetPropertyValue(DataFileSource.PropertyNames.SourceType, DataFileSourceType.File); }
        }

        internal new string SourceVariable
        {
            get { return componentHelper.GetPropertyAsString(DataFileSource.PropertyNames.SourceVariable, string.Empty); }
        }

        internal new string Schema
        {
            get { return componentHelper.GetPropertyAsString(DataFileSource.PropertyNames.Schema, string.Empty); }
        }

        internal new int MaxConcurrentReaders
        {
            get { return componentHelper.GetPropertyValue(DataFileSource.PropertyNames.MaxConcurrentReaders, 1); }
        }
    }
}
