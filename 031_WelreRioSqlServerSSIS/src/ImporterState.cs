using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Validator;
using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Factory class for creating <see cref="ImporterState{TAdapter, TValidator}"/> instances.
    /// </summary>
    internal sealed class ImporterStateFactory
    {
        //======================================================================
        public ImporterStateFactory()
        {
        }

        //======================================================================
        /// <summary>
        /// Creates an instance of <see cref="ImporterState{TAdapter, TValidator}"/> with the specified configuration.
        /// </summary>
        /// <param name="config">The connection manager configuration to be used by the importer state.</param>
        /// <returns>A new instance of <see cref="ImporterState{TAdapter, TValidator}"/>.</returns>
        public static ImporterState<TAdapter, TValidator> CreateImporterState<TAdapter, TValidator>(ConnectionManager config)
            where TAdapter : IAdapter
            where TValidator : IValidator
        {
            // Each call creates its own adapter and validator, so two states never share them.
            TAdapter adapter = AdapterFactory.CreateAdapter<TAdapter>();

            TValidator validator = ValidatorFactory.CreateValidator<TValidator>();

            // The initializer runs after the constructor, so the configuration is stored as the
            // original before the adapter and validator are set.
            return new ImporterState<TAdapter, TValidator>(config)
            {
                Adapter = adapter,
                Validator = validator
            };
        }
    }

    /// <summary>
    /// Represents the state of the importer, including configurations, adapter, validator, and modifications.
    /// </summary>
    internal sealed class ImporterState<TAdapter, TValidator> : IWizardState
        where TAdapter : IAdapter
        where TValidator : IValidator
    {
        /// <summary>
        /// A new state counts as an initial import until a caller sets this to false.
        /// </summary>
        private bool _initialImport = true;
        private Modifications _modificationsSummary;
        /// <summary>
        /// Readonly: the original configuration stays fixed for the state's lifetime, and edits go
        /// to the modified configuration.
        /// </summary>
        private readonly ConnectionManager _originalConfiguration;
        /// <summary>
        /// Stays null until a caller assigns it; ModifiedConfigurationXml then returns null.
        /// </summary>
        private ConnectionManager _modifiedConfiguration;
        private TAdapter _adapter;
        private TValidator _validator;
        private Action<IWizardStep> _onStepDataChanged;
        /// <summary>
        /// This class never sets the flag; callers set and clear it.
        /// </summary>
        private bool _stateChanged;

        //======================================================================
        /// <summary>
        /// Initializes a new instance of the <see cref="ImporterState{TAdapter, TValidator}"/> class.
        /// </summary>
        /// <param name="config">The original configuration manager.</param>
        public ImporterState(ConnectionManager config)
        {
            _originalConfiguration = config;
        }

        //======================================================================
        /// <summary>
        /// Gets or sets a value indicating whether this is the initial import.
        /// </summary>
        public bool InitialImport
        {
            get { return _initialImport; }
            set { _initialImport = value; }
        }

        /// <summary>
        /// Gets or sets the summary of modifications.
        /// </summary>
        public Modifications ModificationsSummary
        {
            get { return _modificationsSummary; }
            set { _modificationsSummary = value; }
        }

        /// <summary>
        /// Gets the original configuration manager.
        /// </summary>
        public ConnectionManager OriginalConfiguration
        {
            get { return _originalConfiguration; }
        }

        /// <summary>
        /// Gets or sets the modified configuration manager.
        /// </summary>
        public ConnectionManager ModifiedConfiguration
        {
            get { return _modifiedConfiguration; }
            set { _modifiedConfiguration = value; }
        }

        /// <summary>
        /// Gets the XML representation of the modified configuration.
        /// </summary>
        public string ModifiedConfigurationXml
        {
            get
            {
                // Returns null instead of serializing, so callers can tell that no modified
                // configuration has been set yet.
                if (ModifiedConfiguration == null)
                    return null;

                // Serialized again on every read, so the XML always matches the current modified
                // configuration.
                return Connection.SerializeConfiguration(ModifiedConfiguration);
            }
        }

        /// <summary>
        /// Gets or sets the adapter.
        /// </summary>
        public TAdapter Adapter
        {
            get { return _adapter; }
            set { _adapter = value; }
        }

        /// <summary>
        /// Gets or sets the validator.
        /// </summary>
        public TValidator Validator
        {
            get { return _validator; }
            set { _validator = value; }
        }

        /// <summary>
        /// Gets or sets the action to be performed when a step's data changes.
        /// </summary>
        public Action<IWizardStep> OnStepDataChanged
        {
            get { return _onStepDataChanged; }
            set { _onStepDataChanged = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the state has changed.
        /// </summary>
        public bool StateChanged
        {
            get { return _stateChanged; }
            set { _stateChanged = value; }
        }
    }
}
