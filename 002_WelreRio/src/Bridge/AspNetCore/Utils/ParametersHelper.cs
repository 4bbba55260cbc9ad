/*
 * Resolves the service input name that a configured parameter maps to.
 */
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Services;
using log4net;
using Microsoft.AspNetCore.Http;


namespace WelreRio.Bridge.AspNetCore.Utils
{
    public static class ParametersHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeRouteBuilderExtensions));

        public static string GetParameterName(Parameter parameter)
        {
            // Example: Name "payload.Status" with no ServiceParameterName gives "payload.Status";
            // with ServiceParameterName "status" it gives "status".
            return string.IsNullOrEmpty(parameter.ServiceParameterName) ? parameter.Name : parameter.ServiceParameterName;
        }
    }
}
