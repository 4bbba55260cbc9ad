/*
 * Defines an SSIS source adapter that reads data either through a file connection or from a
 * package variable, leaving shared work to DataFileSource and schema checks to an AvroFileHelper
 * assigned in Initialize. ProvideComponentProperties creates four custom properties on a new
 * component. Initialize adds any of them that a loaded component lacks and reattaches their
 * converters and editors. The internal getters read the values back through one shared
 * ComponentHelper, with fallback defaults. Setting SourceType adds or removes the runtime file
 * connection. Validate and ReinitializeMetaData both refuse a schema text that the helper rejects.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute(ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter, IconResource = "Avro.Source.Icon.ico", LocalizationType = typeof(AvroSource), UITypeName = "WelreRio.SqlServer.SSIS.AvroSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [System.Runtime.InteropServices.ComVisible(false)]
    [DataFlowDynamic]
    public class AvroSource : DataFileSource
    {
        /// <summary>
        /// Bound to this component in the constructor; every property lookup and runtime connection
        /// change in this class goes through it.
        /// </summary>
        private ComponentHelper m_componentHelper;

        /// <summary>
        /// A static constructor runs once, before the first instance is created, so the resolver
        /// setup precedes any constructor, Initialize or property call.
        /// </summary>
        static AvroSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        public AvroSource() : base()
        {
            m_componentHelper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Validate and ReinitializeMetaData call DataFileHelper.IsSchemaValid, so both depend
            // on this assignment having been made first. It is made before the early return below,
            // so even a component with no custom properties gets a helper.
            DataFileHelper = new AvroFileHelper(m_componentHelper, ComponentMetaData.LocaleID);

            // An empty collection returns here and leaves property creation to
            // ProvideComponentProperties.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_componentHelper.SetComponentObjectReference();

                // Each property below follows the same pattern. It is looked up by name and
                // created with the default used by ProvideComponentProperties only when it is
                // absent. Its converter or editor is then assigned whether the property was found
                // or new.
                IDTSCustomProperty100 p = m_componentHelper.GetProperty("SourceType");
                if (null == p)
                    p = ComponentMetaData.CustomPropertyCollection.New(
                        "SourceType",
                        Res.AvroSource.SourceTypeDescription,
                        DataFileSourceType.File,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                p.TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

                p = m_componentHelper.GetProperty("SourceVariable");
                if (null == p)
                    p = ComponentMetaData.CustomPropertyCollection.New(
                        "SourceVariable",
                        Res.AvroSource.SourceVariableDescription,
                        string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                p.TypeConverter = WelreRio.SqlServer.SSIS.Utils.GetVariableEditor();

                p = m_componentHelper.GetProperty("Schema");
                if (null == p)
                    p = ComponentMetaData.CustomPropertyCollection.New(
                        "Schema",
                        Res.DataFileSource.SchemaDescription,
                        string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                p.UITypeEditor = WelreRio.SqlServer.SSIS.Utils.GetTextEditor();

                // MaxConcurrentReaders defaults to 1 and gets no converter or editor, so nothing
                // is assigned after the lookup.
                p = m_componentHelper.GetProperty("MaxConcurrentReaders");
                if (null == p)
                    p = ComponentMetaData.CustomPropertyCollection.New(
                        "MaxConcurrentReaders",
                        Res.DataFileSource.MaxConcurrentReadersDescription,
                        1,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
            }
            catch (ApplicationException e)
            {
                // An ApplicationException is reported to the package as an error carrying its
                // message. An HResult exception is then thrown, so Initialize fails instead of
                // continuing.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    new object[] { e.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the component is first added. It creates the four properties unconditionally,
        /// while Initialize only adds them when they are missing.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            IDTSCustomProperty100 p = ComponentMetaData.CustomPropertyCollection.New(
                "SourceType",
                Res.AvroSource.SourceTypeDescription,
                DataFileSourceType.File,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
            p.TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

            p = ComponentMetaData.CustomPropertyCollection.New(
                "SourceVariable",
                Res.AvroSource.SourceVariableDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
            p.TypeConverter = WelreRio.SqlServer.SSIS.Utils.GetVariableEditor();

            p = ComponentMetaData.CustomPropertyCollection.New(
                "Schema",
                Res.DataFileSource.SchemaDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);
            p.UITypeEditor = WelreRio.SqlServer.SSIS.Utils.GetTextEditor();

            p = ComponentMetaData.CustomPropertyCollection.New(
                "MaxConcurrentReaders",
                Res.DataFileSource.MaxConcurrentReadersDescription,
                1,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);
        }

        /// <summary>
        /// Only a change to SourceType has side effects. Every property name, SourceType included,
        /// is still stored by the base call at the end.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == "SourceType")
            {
                switch ((DataFileSourceType)propertyValue)
                {
                    // Switching to File adds the file connection only when the collection is
                    // empty, so an existing connection is kept. SourceVariable is cleared so that
                    // a stale variable name is not left behind.
                    case DataFileSourceType.File:
                            // auto-set the connection if there are no connections
                            if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                                m_componentHelper.SetRuntimeConnection(
                                    Constants.FileConnection,
                                    Res.Connections.FileConnectionDescription);

                            // reset the source variable
                            base.SetComponentProperty("SourceVariable", string.Empty);
                        break;
                    // Variable mode reads no file, so every runtime connection is removed.
                    // Switching back to File adds one again.
                    case DataFileSourceType.Variable:
                            // remove all connections
                            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                    default:
                        break;
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// A base failure is returned as is. After that, each failing check fires its own error and
        /// sets VS_ISBROKEN, so a single call can report several problems. For example, a variable
        /// source with a blank SourceVariable and MaxConcurrentReaders set to 0 fires two errors
        /// and returns VS_ISBROKEN.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if (status != DTSValidationStatus.VS_ISVALID)
                return status;

            if (SourceType == DataFileSourceType.Variable)
            {
                if (string.IsNullOrWhiteSpace(SourceVariable))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel,
                        new object[] { Res.AvroSource.SourceVariableNotSelected });

                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                // A schema must be present in variable mode only while external metadata
                // validation is on.
                if (ComponentMetaData.ValidateExternalMetadata && string.IsNullOrWhiteSpace(Schema))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel,
                        new object[] { Res.DataFileSource.SchemaNotSpecifiedMessage });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                // The reader-count check runs only for a variable source, so a file source with a
                // value below 1 passes here.
                if (MaxConcurrentReaders < 1)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel,
                        new object[] { string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1) });
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // With external metadata validation off, the schema text is never parsed, even if it
            // is set.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            string schemaError;
            // An empty or whitespace schema skips the syntax check. Only a non-empty schema that
            // the helper rejects breaks validation, and the error reported is the helper's own
            // message.
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out schemaError))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    new object[] { schemaError });
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// An invalid non-empty schema throws before the base rebuilds metadata, so the existing
        /// columns stay untouched. An empty schema goes straight to the base.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            string schemaError;
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out schemaError))
                throw new PipelineComponentHResultException(
                    schemaError,
                    -1071628250);

            base.ReinitializeMetaData();
        }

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

        internal DataFileSourceType SourceType
        {
            // Falls back to File when the property is absent, which matches the default given when
            // it is created.
            get { return m_componentHelper.GetPropertyValue<DataFileSourceType>("SourceType", DataFileSourceType.File); }
        }

        internal string SourceVariable
        {
            // Falls back to an empty string when the property is absent. Validate treats empty and
            // whitespace values as not selected.
            get { return m_componentHelper.GetPropertyAsString("SourceVariable", string.Empty, null, null, null); }
        }

        internal string Schema
        {
            get { return m_componentHelper.GetPropertyAsString("Schema", string.Empty, null, null, null); }
        }

        internal int MaxConcurrentReaders
        {
            // Falls back to 1 when the property is absent, which is the smallest value Validate
            // accepts in variable mode.
            get { return m_componentHelper.GetPropertyValue<int>("MaxConcurrentReaders", 1); }
        }
    }

}
