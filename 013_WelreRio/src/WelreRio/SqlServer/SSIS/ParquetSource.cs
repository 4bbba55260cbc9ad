/*
 * Defines an SSIS data-flow source that reads Parquet data from a file connection or from a
 * package variable. New components receive their custom properties in ProvideComponentProperties.
 * Initialize adds any properties that are missing and reattaches their editors, so packages saved
 * with fewer properties still load. Changing the source type adds or removes the runtime file
 * connection. Validate checks the property values and, when external metadata is enabled, the
 * schema errors that each file reports. The static constructor sets up assembly loading before any
 * instance is created, and reading is delegated to a ParquetFileHelper built with the shared
 * ComponentHelper.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [
    EditorBrowsable(EditorBrowsableState.Never),
    ComVisible(false),
    DataFlowDynamic,
    DtsPipelineComponent
    (
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Parquet.Source.Icon.ico",
        LocalizationType = typeof(ParquetSource),
        UITypeName = "WelreRio.SqlServer.SSIS.ParquetSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )
    ]
    public class ParquetSource : DataFileSource
    {
        /// <summary>
        /// The file-name column is added by _AppendSpecialColumns. The batch property is created
        /// with the default value 0, and Validate rejects only negative values.
        /// </summary>
        internal static class Consts
        {
            public const string FileNameColumn = "$SOURCE";
            public const int FileNameColumnLength = 260;

            public const string MaxRowsPerBatchProperty = "MaxRowsPerBatch";
            public const int DefaultMaxRowsPerBatch = 0;
        }

        private ComponentHelper m_componentHelper;

        /// <summary>
        /// This runs once, before the first instance is created, so assemblies can be resolved when
        /// the constructor creates helper types.
        /// </summary>
        static ParquetSource()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// DataFileHelper and the component helper both wrap this instance. The base class reads
        /// through DataFileHelper.
        /// </summary>
        public ParquetSource()
        {
            m_componentHelper = new ComponentHelper(this);
            DataFileHelper = new ParquetFileHelper(m_componentHelper);
        }

        public override void Initialize()
        {
            base.Initialize();

            // A component that has no custom properties yet has nothing to add to. Its properties
            // come from ProvideComponentProperties instead.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }

            try
            {
                // UI validation also captures Initialize events. However, UI is using aux component and
                // it doesn't call PerformUpgrade. Thus, we need to skip the rest of the code.
                // Note, that when component is validated via Dts.Executables... instead of Dts.Application... methods
                // component information is used, not the ProvideComponentProperties method, and thus it actually calls 
                // Initialize method and we have to ensure component info has been copied over.
                m_componentHelper.SetComponentObjectReference();

                // Source Type
                var sourceTypeProperty = m_componentHelper.GetProperty(DataFileConsts.SourceTypeProperty);
                if (sourceTypeProperty is null)
                {
                    sourceTypeProperty = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileConsts.SourceTypeProperty,
                        Res.ParquetSource.SourceTypeDescription,
                        DataFileSourceType.File);
                }
                // The converter is assigned even when the property already existed, so loaded
                // packages get the current editor as well.
                sourceTypeProperty.TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

                // Source Variable
                var sourceVariableProperty = m_componentHelper.GetProperty(DataFileConsts.SourceVariableProperty);
                if (sourceVariableProperty is null)
                {
                    sourceVariableProperty = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileConsts.SourceVariableProperty,
                        Res.ParquetSource.SourceVariableDescription,
                        string.Empty);
                }
                sourceVariableProperty.TypeConverter = Utils.GetVariableEditor();

                // Schema
                var schemaProperty = m_componentHelper.GetProperty(DataFileConsts.SchemaProperty);
                if (schemaProperty is null)
                {
                    schemaProperty = ComponentMetaData.CustomPropertyCollection.New(
                        DataFileConsts.SchemaProperty,
                        Res.DataFileSource.SchemaDescription,
                        string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY);
                }
                schemaProperty.UITypeEditor = Utils.GetTextEditor();

                // Max Concurent Readers
                var maxConcurrentReadersProperty = m_componentHelper.GetProperty(DataFileConsts.MaxConcurrentReadersProperty);
                if (maxConcurrentReadersProperty is null)
                {
                    // Default of 1, which matches the minimum that Validate enforces in Variable
                    // mode.
                    ComponentMetaData.CustomPropertyCollection.New(
                        DataFileConsts.MaxConcurrentReadersProperty,
                        Res.DataFileSource.MaxConcurrentReadersDescription,
                        1
                    );
                }


                // Max Rows Per Batch
                var maxRowsPerBatchProperty = m_componentHelper.GetProperty(Consts.MaxRowsPerBatchProperty);
                if (maxRowsPerBatchProperty is null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.MaxRowsPerBatchProperty,
                        Res.ParquetSource.MaxRowsPerBatchDescription,
                        Consts.DefaultMaxRowsPerBatch,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY
                    );
                }
            }
            catch (ApplicationException ae)
            {
                // The message is reported through the component's error event before the HResult
                // exception stops initialization. Any other exception is swallowed, and the
                // properties stay as they were.
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out _,
                    new object[] { ae.Message }
                );
                // indicate there was error
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                // Other exceptions are suppressed.
            }
        }

        /// <summary>
        /// Creates the same five properties, with the same defaults, that Initialize adds when they
        /// are missing. The two lists must be kept in step.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Source Type
            var sourceTypeProperty = ComponentMetaData.CustomPropertyCollection.New(
                DataFileConsts.SourceTypeProperty,
                Res.ParquetSource.SourceTypeDescription,
                DataFileSourceType.File);
            sourceTypeProperty.TypeConverter = typeof(DataFileSourceType).AssemblyQualifiedName;

            // Source Variable
            var sourceVariableProperty = ComponentMetaData.CustomPropertyCollection.New(
                DataFileConsts.SourceVariableProperty,
                Res.ParquetSource.SourceVariableDescription,
                string.Empty);
            sourceVariableProperty.TypeConverter = Utils.GetVariableEditor();

            // Schema
            var schemaProperty = ComponentMetaData.CustomPropertyCollection.New(
                DataFileConsts.SchemaProperty,
                Res.DataFileSource.SchemaDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY);
            schemaProperty.UITypeEditor = Utils.GetTextEditor();

            // Max Concurent Readers
            ComponentMetaData.CustomPropertyCollection.New(
                DataFileConsts.MaxConcurrentReadersProperty,
                Res.DataFileSource.MaxConcurrentReadersDescription,
                1
            );


            // Max Rows Per Batch
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.MaxRowsPerBatchProperty,
                Res.ParquetSource.MaxRowsPerBatchDescription,
                Consts.DefaultMaxRowsPerBatch,
                DTSCustomPropertyExpressionType.CPET_NOTIFY
            );
        }

        /// <summary>
        /// Side effects on connections are applied first. The requested value is then stored by the
        /// base call at the end, whatever the property is.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == DataFileConsts.SourceTypeProperty)
            {
                DataFileSourceType newValue = (DataFileSourceType)propertyValue;
                switch (newValue)
                {
                    case DataFileSourceType.File:
                        {
                            // A file connection is added only when there is none, so switching to
                            // File more than once does not add duplicates.
                            if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            {
                                m_componentHelper.SetRuntimeConnection(DataFileConsts.FileConnection, Res.Connections.FileConnectionDescription);
                            }

                            // Remove selected variable from the package
                            base.SetComponentProperty(DataFileConsts.SourceVariableProperty, string.Empty);

                            // The variable is cleared through base.SetComponentProperty, so the
                            // call does not come back into this override.
                            break;
                        }
                    case DataFileSourceType.Variable:
                        {
                            // Variable mode reads no file, so every runtime connection is dropped.
                            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

                            break;
                        }
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Validates the source component configuration.
        /// </summary>
        /// <returns>Validation status</returns>
        public override DTSValidationStatus Validate()
        {
            /// Ensure that DataFileColumn collection is set.
            DTSValidationStatus status = base.Validate();
            // If the base checks fail, they are returned at once and none of the Parquet-specific
            // checks run.
            if (status != DTSValidationStatus.VS_ISVALID)
            {
                return status;
            }

            // Max Rows Per Batch cannot be negative
            if (MaxRowsPerBatch < 0)
            {
                // Each check sets VS_ISBROKEN but does not return, so one Validate call reports
                // every problem it finds.
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out _,
                    new object[] { Res.ParquetSource.InvalidMaxRowsPerBatch }
                );
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            // The variable, schema and reader-count checks apply only in Variable mode, where the
            // data comes from a variable rather than a file.
            if (SourceType == DataFileSourceType.Variable)
            {
                if (string.IsNullOrWhiteSpace(SourceVariable))
                {
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out _,
                        new object[] { Res.ParquetSource.SourceVariableNotSelected }
                    );
                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                // The schema text is required only when external metadata validation is on.
                if (ComponentMetaData.ValidateExternalMetadata && string.IsNullOrWhiteSpace(Schema))
                {
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out _,
                        new object[] { Res.DataFileSource.SchemaNotSpecifiedMessage }
                    );
                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                if (MaxConcurrentReaders < 1)
                {
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out _,
                        new object[] { string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1) }
                    );
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // File access and schema parsing below run only when external metadata validation is
            // on.
            if (!ComponentMetaData.ValidateExternalMetadata)
            {
                // We don't have external metadata availble and thus we cannot validate schema
                // against source.
                return status;
            }

            if (SourceType == DataFileSourceType.File)
            {
                // A connection named FileConnection points at one file. Any other connection is
                // expanded into every file it matches, and each file is checked separately.
                if (ComponentMetaData.RuntimeConnectionCollection[0].Name == DataFileConsts.FileConnection)
                {
                    // read error messages
                    string schemaErrorMessages = ((ParquetFileReader)DataFileHelper.GetDataFileReaderInstance(m_filePath)).GetSchemaFieldsErrors();

                    // handle schema fields error
                    if (!string.IsNullOrWhiteSpace(schemaErrorMessages))
                    {
                        ErrorSupport.FireErrorWithArgs(
                            -1073548540,
                            out _,
                            new object[] { schemaErrorMessages }
                        );
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
                else
                {
                    var allFiles = BaseFileHelper.GetAllFiles(m_filePath);

                    foreach (var filePath in allFiles)
                    {
                        // read error messages
                        string schemaErrorMessages = ((ParquetFileReader)DataFileHelper.GetDataFileReaderInstance(filePath)).GetSchemaFieldsErrors();

                        // handle schema fields error
                        if (!string.IsNullOrWhiteSpace(schemaErrorMessages))
                        {
                            // The message includes the file path, so the user can tell which of
                            // several files has unsupported fields.
                            ErrorSupport.FireErrorWithArgs(-1073548540, out bool cancel, new object[]
                            {
                                string.Format(Res.ParquetSource.UnsupportedFieldsInFIle_2P, filePath, schemaErrorMessages)
                            });
                            status = DTSValidationStatus.VS_ISBROKEN;
                        }
                    }
                }
            }

            // validate Schema if specified
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out string errorMessage))
            {
                // Schema text is checked only when it is not blank. Blank text passes this check.
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out _,
                    new object[] {errorMessage}
                );
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void ReinitializeMetaData()
        {
            // validate Schema if specified
            if (!string.IsNullOrWhiteSpace(Schema) && !DataFileHelper.IsSchemaValid(Schema, out string errorMessage))
            {
                // An invalid schema stops the call before the base rebuilds the columns, so the
                // base call is reached only with a blank or valid schema.
                throw new PipelineComponentHResultException(errorMessage, -1071628250);
            }

            // call base implementation
            base.ReinitializeMetaData();
        }

        /// <summary>
        /// Adds a $SOURCE string column of length 260 to the refreshed output columns, flagged
        /// SkipInOutput.
        /// </summary>
        protected override void _AppendSpecialColumns(System.Collections.ArrayList mainOutputColumns)
        {
            // $SOURCE column
            RefreshColumn sourceColumn = new RefreshColumn()
            {
                Name = Consts.FileNameColumn,
                DataType = DataType.DT_WSTR,
                Length = Consts.FileNameColumnLength,
                SkipInOutput = true,
            };
            mainOutputColumns.Add(sourceColumn);
        }

        /// <summary>
        /// Browsable(false) keeps this static text out of the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.ParquetSource.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.ParquetSource.DisplayName;
            }
        }

        /// <summary>
        /// Each accessor below reads the stored property through the component helper and falls
        /// back to the same default that the property is created with.
        /// </summary>
        internal DataFileSourceType SourceType
        {
            get
            {
                return m_componentHelper.GetPropertyValue(DataFileConsts.SourceTypeProperty, DataFileSourceType.File);
            }
        }

        internal string SourceVariable
        {
            get
            {
                return m_componentHelper.GetPropertyAsString(DataFileConsts.SourceVariableProperty, string.Empty);
            }
        }

        internal string Schema
        {
            get
            {
                return m_componentHelper.GetPropertyAsString(DataFileConsts.SchemaProperty, string.Empty);
            }
        }

        /// <summary>
        /// Defaults to 1. Validate requires at least 1 only in Variable mode.
        /// </summary>
        internal int MaxConcurrentReaders
        {
            get
            {
                return m_componentHelper.GetPropertyValue(DataFileConsts.MaxConcurrentReadersProperty, 1);
            }
        }

        /// <summary>
        /// Defaults to 0. Validate rejects only negative values.
        /// </summary>
        internal int MaxRowsPerBatch
        {
            get
            {
                return m_componentHelper.GetPropertyValue(Consts.MaxRowsPerBatchProperty, Consts.DefaultMaxRowsPerBatch);
            }
        }
    }

}
