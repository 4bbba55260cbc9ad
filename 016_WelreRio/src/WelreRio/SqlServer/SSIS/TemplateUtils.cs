using System;
using System.IO;
using System.Web.Services.Description;
using Microsoft.VisualBasic;
using NVelocity;
using NVelocity.App;
using NVelocity.Context;
using NVelocity.Runtime;
using NVelocity.Runtime.Log;
using NVelocity.Runtime.Resource.Loader;
using NVelocity.Runtime.Resource;
using NVelocity.Tool;

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class TemplateUtils
    {
        public delegate void LogMessageHandler(string message);

        private static bool firstLoad = true;
        private static Logger logger = new Logger();
        private static LogMessageHandler currentHandler;

        /// <summary>
        /// Initialize the Velocity Engine
        /// </summary>
        /// <param name="onLogMessage">used for delegating the log messages from velocity engine</param>
        public static void InitVelocity(LogMessageHandler onLogMessage)
        {
            // The engine is set up once per process. The most recent caller's handler
            // replaces the previous one, so warnings go to the latest task's helper.
            logger.LogMessage -= currentHandler;
            currentHandler = onLogMessage;
            logger.LogMessage += onLogMessage;
            if (firstLoad)
            {
                RuntimeSingleton.SetProperty(RuntimeConstants.RUNTIME_LOG_INSTANCE, logger);
                // This sets the engine-wide default; GetTemplate passes the task's own
                // InputEncoding for each template.
                RuntimeSingleton.SetProperty(RuntimeConstants.INPUT_ENCODING, "UTF-8");
                RuntimeSingleton.SetProperty(RuntimeConstants.RESOURCE_LOADER, RuntimeConstants.SELF);
                RuntimeSingleton.SetProperty(RuntimeConstants.SELF_RESOURCE_LOADER_CLASS, typeof(StringResourceLoader).AssemblyQualifiedName);
                RuntimeSingleton.SetProperty(RuntimeConstants.FILE_RESOURCE_LOADER_CACHE, false);

                RuntimeSingleton.SetProperty(RuntimeConstants.FILE_RESOURCE_LOADER_PATH, Path.Combine(WelreRio.SqlServer.SSIS.Utils.GetInstallFolder(), TemplateUtils.DefaultMacroFile));

                Velocity.Init();
                firstLoad = false;
            }
        }

        /// <summary>
        /// Registry that gets the files, by Velocity needs
        /// </summary>
        public static Template GetTemplate(string templateContent, string inputEncoding)
        {
            // A fresh GUID name keeps each template separate in the shared string repository.
            // Entries are never removed, so the repository grows with every call.
            string templateName = Guid.NewGuid().ToString();
            StringResourceLoader.GetRepository().PutStringResource(templateName, templateContent);
            Template template = Velocity.GetTemplate(templateName, inputEncoding);

            return template;
        }

        /// <summary>
        /// Creates a context adding a utility to load various other objects
        /// </summary>
        /// <returns>a Velocity context</returns>
        public static VelocityContext CreateContext()
        {
            VelocityContext context = new VelocityContext();
            context.Put(TemplateUtils.VelocityTool_InstanceName, new ToolLoader());

            return context;
        }

        private sealed class Logger : ILogSystem
        {
            public event LogMessageHandler LogMessage;
            #region ILogSystem Members

            public void Init(IRuntimeServices rs)
            {
            }

            public void LogVelocityMessage(LogLevel level, string message)
            {
                // Only Error-level engine messages reach the handler, and the task reports them as
                // warnings.
                if (level == NVelocity.Runtime.Log.LogLevel.Error)
                {
                    if (LogMessage != null)
                    {
                        LogMessage(message);
                    }
                }
            }
            #endregion
        }
    }
}
