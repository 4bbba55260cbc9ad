/*
 * Builds a ready-to-use wizard state with a fresh adapter and validator made by their factories.
 */
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.Base.Validator;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ImporterStateFactory
    {
        public ImporterStateFactory()
        { }

        /// <summary>
        /// Creates the adapter first, then the validator, and only then the state, which wraps the
        /// given configuration as its original configuration.
        /// </summary>
        public static ImporterState<TAdapter, TValidator> CreateImporterState<TAdapter, TValidator>(ConnectionManager configuration) where TAdapter : IAdapter where TValidator : IValidator
        {
            TAdapter adapter = AdapterFactory.CreateAdapter<TAdapter>();
            TValidator validator = ValidatorFactory.CreateValidator<TValidator>();

            return new ImporterState<TAdapter, TValidator>(configuration)
            {
                Adapter = adapter,
                Validator = validator
            };
        }
    }
}
