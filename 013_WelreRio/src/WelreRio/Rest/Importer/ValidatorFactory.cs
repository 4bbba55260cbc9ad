/*
 * Creates a validator of the requested type through Activator, which needs a public parameterless
 * constructor or throws at runtime.
 */
using System;
using System.Dynamic;
using WelreRio.Rest.Importer.Base.Validator;

namespace WelreRio.Rest.Importer
{
    internal sealed class ValidatorFactory
    {
        public static TValidator CreateValidator<TValidator>() where TValidator : IValidator
        {
            return Activator.CreateInstance<TValidator>();
        }
    }
}
