/*
 * Builds an importer adapter for a given adapter type by pairing it with a matching parser and
 * builder, then constructing the adapter by reflection with those two objects. Only OpenApiAdapter
 * and WsdlAdapter are recognized, and any other type raises ArgumentException.
 */
using System;

using WelreRio.Rest.Importer.Base.Builder;
using WelreRio.Rest.Importer.Base.Parser;
using WelreRio.Rest.Importer.Base.Adapter;
using WelreRio.Rest.Importer.OpenApi;
using WelreRio.Rest.Importer.Wsdl;

namespace WelreRio.Rest.Importer
{
    internal sealed class AdapterFactory
    {
        public static TAdapter CreateAdapter<TAdapter>() where TAdapter : IAdapter
        {
            var parser = CreateParser<TAdapter>();
            var builder = CreateBuilder<TAdapter>();
            // Activator needs a constructor on the adapter type that takes the parser and the
            // builder in that order; without one, construction fails here at runtime.
            return (TAdapter)Activator.CreateInstance(typeof(TAdapter), parser, builder);
        }

        private static IParser CreateParser<TAdapter>() where TAdapter : IAdapter
        {
            // Types are compared exactly, so a subclass of a supported adapter does not match and
            // falls through to the exception.
            if (typeof(TAdapter) == typeof(OpenApiAdapter))
                return new OpenApiParser();
            if (typeof(TAdapter) == typeof(WsdlAdapter))
                return new WsdlParser();
            throw new ArgumentException(nameof(TAdapter));
        }

        private static IBuilder CreateBuilder<TAdapter>() where TAdapter : IAdapter
        {
            if (typeof(TAdapter) == typeof(OpenApiAdapter))
                return new OpenApiRcmBuilder();
            if (typeof(TAdapter) == typeof(WsdlAdapter))
                return new WsdlRcmBuilder();
            throw new ArgumentException(nameof(TAdapter));
        }
    }
}
