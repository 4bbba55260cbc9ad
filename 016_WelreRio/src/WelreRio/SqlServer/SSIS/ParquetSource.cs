/*
 * Defines the Parquet source component of an SSIS data flow. It declares and upgrades its custom
 * properties, checks its settings and its Parquet files at design time, and relies on
 * DataFileSource and a ParquetFileHelper for everything else. The source is either a file
 * connection or a variable, and SetComponentProperty keeps the runtime connections in step with
 * that choice. Validate gathers every error instead of stopping at the first one, and it opens
 * files only when external metadata validation is on. The typed properties read the custom
 * properties through one ComponentHelper and fall back to defaults.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

// ReSharper disable once CheckNamespace
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// ComponentType marks this as a source adapter in the data flow, and the designer UI is loaded
    /// from the assembly-qualified name given in UITypeName.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Parquet.Source.Icon.ico",
        LocalizationType = typeof(ParquetSource),
        UITypeName = "WelreRio.SqlServer.SSIS.ParquetSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    public class ParquetSource :
        DataFileSource
    {
        /// <summary>
        /// Runs once, before the type is first used, so assembly loading from the install folder is
        /// set up before any instance exists.
        /// </summary>
        static ParquetSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        #region Constructors

        /// <summary>
        /// The helper is created first because the ParquetFileHelper takes it. Validate and
        /// ReinitializeMetaData then use DataFileHelper for their file and schema checks.
        /// </summary>
        public ParquetSource()
        {
            m_componentHelper = new ComponentHelper(this);
            DataFileHelper = new ParquetFileHelper(m_componentHelper);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Brings a component saved with fewer properties up to the current set. Each property is
        /// created with its default only when it is missing, while type converters and editors are
        /// set on found and new properties alike.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // When initializing new component properties collection is empty.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }

            // Add missing properties.
            try
            {
                m_componentHelper.SetComponentObjectReference();

                IDTSCustomProperty100 property;

                property = m_componentHelper.GetProperty(DataFileSource.Consts.SourceTypeProperty);
                if (property == null)
                {
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.Consts.SourceTypeProperty,
                        Res.ParquetSource.SourceTypeDescription,
                        DataFileSourceType.File,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                }

                // This is also set on a property that already existed, so a loaded component gets
                // the enum converter too.
                property.TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

                property = m_componentHelper.GetProperty(DataFileSource.Consts.SourceVariableProperty);
                if (property == null)
                {
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.Consts.SourceVariableProperty,
                        Res.ParquetSource.SourceVariableDescription,
                        string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                }

                property.TypeConverter = Utils.GetVariableEditor();

                property = m_componentHelper.GetProperty(DataFileSource.Consts.SchemaProperty);
                if (property == null)
                {
                    property = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.Consts.SchemaProperty,
                        Res.DataFileSource.SchemaDescription,
                        string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT);
                }

                property.UITypeEditor = Utils.GetTextEditor();

                // These two properties carry no converter or editor, so they are only created when
                // missing.
                if (m_componentHelper.GetProperty(DataFileSource.Consts.MaxConcurrentReadersProperty) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        DataFileSource.Consts.MaxConcurrentReadersProperty,
                        Res.DataFileSource.MaxConcurrentReadersDescription,
                        1,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                }
                if (m_componentHelper.GetProperty(ParquetSource.Consts.MaxRowsPerBatchProperty) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        ParquetSource.Consts.MaxRowsPerBatchProperty,
                        Res.ParquetSource.MaxRowsPerBatchDescription,
                        ParquetSource.Consts.DefaultMaxRowsPerBatch,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY,
                        DTSPersistState.PS_DEFAULT);
                }
            }
            catch (ApplicationException aex)
            {
                // A failure while adding properties is reported to SSIS and then raised as a
                // property-error HResult.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, aex.Message);
                throw new PipelineComponentHResultException(HResults.DTS_E_PROPERTYERROR);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the component is first added and creates every custom property with its
        /// default, which is why Initialize returns early on an empty collection. The defaults are
        /// the File source type, no variable, no schema, one concurrent reader and
        /// DefaultMaxRowsPerBatch rows per batch.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.Consts.SourceTypeProperty,
                Res.ParquetSource.SourceTypeDescription,
                DataFileSourceType.File,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.Consts.SourceVariableProperty,
                Res.ParquetSource.SourceVariableDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.Consts.SchemaProperty,
                Res.DataFileSource.SchemaDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                DataFileSource.Consts.MaxConcurrentReadersProperty,
                Res.DataFileSource.MaxConcurrentReadersDescription,
                1,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                ParquetSource.Consts.MaxRowsPerBatchProperty,
                Res.ParquetSource.MaxRowsPerBatchDescription,
                ParquetSource.Consts.DefaultMaxRowsPerBatch,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT);
        }

        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // Only a change of source type has side effects. Every property, this one included, is
            // then stored by the base call at the end.
            if (propertyName == DataFileSource.Consts.SourceTypeProperty)
            {
                var newSourceType = (DataFileSourceType)propertyValue;

                switch (newSourceType)
                {
                    case DataFileSourceType.File:
                        // Add the file connection manager before setting the path.
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                        {
                            // The count check means that choosing File again does not add a second
                            // connection.
                            m_componentHelper.SetRuntimeConnection(
                                DataFileSource.Consts.RuntimeConnectionName,
                                Res.Connections.FileConnectionDescription);
                        }

                        // Clears the variable name when the file source is chosen. Calling base
                        // avoids running this override again.
                        base.SetComponentProperty(DataFileSource.Consts.SourceVariableProperty, string.Empty);

                        break;
                    case DataFileSourceType.Variable:
                        // Remove all connections.
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns the base result unchanged unless it is valid. After that, each failed check
        /// fires its own error and marks the result broken without stopping, so all problems are
        /// reported in one pass.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            var validationStatus = base.Validate();

            if (validationStatus != DTSValidationStatus.VS_ISVALID)
            {
                return validationStatus;
            }

            string errorMsg;

            // Locally validatable properties.

            if (MaxRowsPerBatch < 0)
            {
                // Zero, the default, passes; only a negative batch size is rejected.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, Res.ParquetSource.InvalidMaxRowsPerBatch);
                validationStatus = DTSValidationStatus.VS_ISBROKEN;
            }

            // Validate source type related properties
            if (SourceType == DataFileSourceType.Variable)
            {
                // A variable source needs a variable name, and it needs at least one concurrent
                // reader.
                if (string.IsNullOrWhiteSpace(SourceVariable))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, Res.ParquetSource.SourceVariableNotSelected);
                    validationStatus = DTSValidationStatus.VS_ISBROKEN;
                }

                // When validating also external metadata, a valid schema is mandatory
                if (ComponentMetaData.ValidateExternalMetadata && string.IsNullOrWhiteSpace(Schema))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, Res.DataFileSource.SchemaNotSpecifiedMessage);
                    validationStatus = DTSValidationStatus.VS_ISBROKEN;
                }

                // The error message is formatted with 1 as the lowest allowed value.
                if (MaxConcurrentReaders < 1)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        DtsErrors.DTS_E_PROPERTYERROR,
                        out cancel,
                        string.Format(
                            Res.DataFileSource.InvalidMaxConcurentReaders_1P,
                            1));
                    validationStatus = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // Without external metadata validation, no file is opened and the schema text is not
            // checked.
            if (ComponentMetaData.ValidateExternalMetadata == false)
            {
                return validationStatus;
            }

            // Validate the existence of file when not using file management tasks and/or variable is set.
            if (SourceType == DataFileSourceType.File)
            {
                // When the first runtime connection is this component's own connection, m_filePath
                // names one file, which is checked alone. Otherwise every file found from
                // m_filePath is checked, and each error names its file.
                if (ComponentMetaData.RuntimeConnectionCollection[0].Name == DataFileSource.Consts.RuntimeConnectionName)
                {
                    ParquetFileReader ff = ((ParquetFileReader)DataFileHelper.GetDataFileReaderInstance(m_filePath));

                    string schemaFieldsErrors = ff.GetSchemaFieldsErrors();
                    if (!string.IsNullOrWhiteSpace(schemaFieldsErrors))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, schemaFieldsErrors);
                        validationStatus = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
                else
                {
                    // On Foreach Loop container or file enumerator, we need to check all files against the specified schema, if specified!
                    string[] allFiles = BaseFileHelper.GetAllFiles(m_filePath);

                    foreach (string fileName in allFiles)
                    {
                        ParquetFileReader parquetFile = ((ParquetFileReader)DataFileHelper.GetDataFileReaderInstance(fileName));

                        string schemaFieldsErrors = parquetFile.GetSchemaFieldsErrors();

                        if (!string.IsNullOrWhiteSpace(schemaFieldsErrors))
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(
                                DtsErrors.DTS_E_PROPERTYERROR,
                                out cancel,
                                string.Format(Res.ParquetSource.UnsupportedFieldsInFIle_2P, fileName, schemaFieldsErrors));
                            validationStatus = DTSValidationStatus.VS_ISBROKEN;
                        }
                    }
                }
            }

            // Validate Schema
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out errorMsg))
            {
                // An empty schema is not checked here. For a variable source, an empty schema was
                // already rejected above when external metadata is validated.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(DtsErrors.DTS_E_PROPERTYERROR, out cancel, errorMsg);
                validationStatus = DTSValidationStatus.VS_ISBROKEN;
            }

            return validationStatus;
        }

        #endregion

        #region Reinitialize Metadata

        /// <summary>
        /// Throws on an invalid non-empty schema before the base class rebuilds the metadata; an
        /// empty schema goes straight to the base.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            // Validate Schema
            if (!string.IsNullOrWhiteSpace(Schema))
            {
                string errorMsg;

                if (!DataFileHelper.IsSchemaValid(Schema, out errorMsg))
                {
                    throw new PipelineComponentHResultException(errorMsg, DtsErrors.DTS_E_REINITIALIZEMETADATAFAILED);
                }
            }

            base.ReinitializeMetaData();
        }

        #endregion

        #region Logic

        protected override void _AppendSpecialColumns(System.Collections.ArrayList mainOutputColumns)
        {
            // Adds a $SOURCE Unicode string column of length 260, marked SkipInOutput, to the
            // column list the base class passes in.
            var fileNameColumn = new RefreshColumn
            {
                Name = DataFileSource.Consts.FileNameColumn,
                DataType = DataType.DT_WSTR,
                Length = Consts.FileNameColumnLength,
                SkipInOutput = true
            };

            mainOutputColumns.Add(fileNameColumn);
        }

        #endregion

        #region Design

        /// <summary>
        /// Returns a resource string; Browsable(false) keeps it off the property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.ParquetSource.Description;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.ParquetSource.DisplayName;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to File, the same default that ProvideComponentProperties stores.
        /// </summary>
        internal DataFileSourceType SourceType
        {
            get
            {
                return m_componentHelper.GetPropertyValue(
                    DataFileSource.Consts.SourceTypeProperty,
                    DataFileSourceType.File);
            }
        }

        internal string SourceVariable
        {
            get
            {
                return m_componentHelper.GetPropertyAsString(
                    DataFileSource.Consts.SourceVariableProperty,
                    string.Empty);
            }
        }

        internal string Schema
        {
            get
            {
                return m_componentHelper.GetPropertyAsString(
                    DataFileSource.Consts.SchemaProperty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Falls back to 1, the value ProvideComponentProperties stores; for a variable source,
        /// Validate rejects anything below 1.
        /// </summary>
        internal int MaxConcurrentReaders
        {
            get
            {
                return m_componentHelper.GetPropertyValue(
                    DataFileSource.Consts.MaxConcurrentReadersProperty,
                    1);
            }
        }

        /// <summary>
        /// Falls back to DefaultMaxRowsPerBatch, which is 0 and is accepted by Validate.
        /// </summary>
        internal int MaxRowsPerBatch
        {
            get
            {
                return m_componentHelper.GetPropertyValue(
                    ParquetSource.Consts.MaxRowsPerBatchProperty,
                    ParquetSource.Consts.DefaultMaxRowsPerBatch);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set in the constructor and used for every custom property read, property lookup and
        /// runtime connection change in this class.
        /// </summary>
        private ComponentHelper m_componentHelper;

        #endregion

        /// <summary>
        /// Names and defaults used only by the Parquet source; the shared property names come from
        /// DataFileSource.Consts.
        /// </summary>
        internal static class Consts
        {
            public const string FileNameColumn = "$SOURCE";

            public const int FileNameColumnLength = 260;

            public const string MaxRowsPerBatchProperty = "MaxRowsPerBatch";

            public const int DefaultMaxRowsPerBatch = 0;
        }
    }
}
