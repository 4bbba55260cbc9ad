/*
 * Holds the state that an import wizard keeps between its steps for one adapter type and one
 * validator type. The original configuration is fixed when the state is built. The modified
 * configuration, the modifications summary, the adapter, the validator, the step callback and the
 * flags are plain settable slots. ModifiedConfigurationXml is the only derived value: it
 * serializes the modified configuration each time it is read.
 */
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Validator;
using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Every member besides the constructor and ModifiedConfigurationXml is a plain field accessor
    /// with no validation, so any consistency between the slots is up to the callers.
    /// </summary>
    internal sealed class ImporterState<TAdapter, TValidator> : IWizardState where TAdapter : IAdapter where TValidator : IValidator
    {
        /// <summary>
        /// Starts true on every new state; nothing in this class clears it.
        /// </summary>
        private bool _initialImport = true;
        private Modifications _modificationsSummary;
        /// <summary>
        /// Readonly: set only by the constructor and exposed without a setter, so it can't be
        /// replaced later.
        /// </summary>
        private readonly ConnectionManager _originalConfiguration;
        private ConnectionManager _modifiedConfiguration;
        private TAdapter _adapter;
        private TValidator _validator;
        private Action<IWizardStep> _onStepDataChanged;
        private bool _stateChanged;

        public ImporterState(ConnectionManager originalConfiguration)
        {
            _originalConfiguration = originalConfiguration;
        }

        public bool InitialImport
        {
            get
            {
                return _initialImport;
            }
            set
            {
                _initialImport = value;
            }
        }

        public Modifications ModificationsSummary
        {
            get
            {
                return _modificationsSummary;
            }
            set
            {
                _modificationsSummary = value;
            }
        }

        public ConnectionManager OriginalConfiguration
        {
            get
            {
                return _originalConfiguration;
            }
        }

        public ConnectionManager ModifiedConfiguration
        {
            get
            {
                return _modifiedConfiguration;
            }
            set
            {
                _modifiedConfiguration = value;
            }
        }

        /// <summary>
        /// Re-serialized on every read, so the result follows later changes to
        /// ModifiedConfiguration; returns null while no modified configuration has been set.
        /// </summary>
        public string ModifiedConfigurationXml
        {
            get
            {
                if (ModifiedConfiguration == null)
                {
                    return null;
                }

                return WelreRio.Rest.Connection.SerializeConfiguration(ModifiedConfiguration);
            }
        }

        public TAdapter Adapter
        {
            get
            {
                return _adapter;
            }
            set
            {
                _adapter = value;
            }
        }

        public TValidator Validator
        {
            get
            {
                return _validator;
            }
            set
            {
                _validator = value;
            }
        }

        /// <summary>
        /// Stored only; this class never invokes the callback.
        /// </summary>
        public Action<IWizardStep> OnStepDataChanged
        {
            get
            {
                return _onStepDataChanged;
            }
            set
            {
                _onStepDataChanged = value;
            }
        }

        /// <summary>
        /// A plain flag: nothing in this class sets or reads it on its own.
        /// </summary>
        public bool StateChanged
        {
            get
            {
                return _stateChanged;
            }
            set
            {
                _stateChanged = value;
            }
        }
    }
}
