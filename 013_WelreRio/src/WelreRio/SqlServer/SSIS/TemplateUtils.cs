/*
 * Holds the process-wide NVelocity setup shared by template tasks. The runtime is configured once,
 * with a logger that forwards only error messages to the latest caller's handler. The class also
 * registers template text as string resources and creates rendering contexts.
 */
using System;
using NVelocity;
using System.IO;
using NVelocity.Context;
using NVelocity.Runtime;
using NVelocity.Runtime.Resource.Loader;
using NVelocity.Tool;
using NVelocity.Runtime.Log;

namespace WelreRio.SqlServer.SSIS
{
    internal static class TemplateUtils
    {
        /// <summary>
        /// Static, so the runtime is configured once per process; later calls only swap the log
        /// handler.
        /// </summary>
        static bool m_firstVelocityTime = true;

        static Logger m_velocityLogger = new Logger();
        public delegate void LogMessageHandler(string message);

        sealed class Logger : NVelocity.Runtime.Log.ILogSystem
        {
            public void Init(IRuntimeServices rsvc)
            {
            }

            /// <summary>
            /// Only Error-level messages reach the handler; other levels, and any message while no
            /// handler is set, are dropped.
            /// </summary>
            public void LogVelocityMessage(LogLevel aLogLevel, string aMessage)
            {
                if (aLogLevel == NVelocity.Runtime.Log.LogLevel.Error && this.LogMessage != null)
                    this.LogMessage(aMessage);
            }

            public LogMessageHandler LogMessage;
        }

        /// <summary>
        /// The latest caller's handler replaces the previous one, so Velocity errors go to the
        /// latest task's warning sink. The static flag is not guarded against concurrent callers.
        /// </summary>
        public static void InitVelocity(LogMessageHandler logMessageHandler)
        {
            m_velocityLogger.LogMessage = logMessageHandler;
            if (m_firstVelocityTime)
            {
                // Configures the shared runtime once, starting with the custom logger and
                // including a path under the install folder, then initialises it.
                RuntimeSingleton.SetProperty(af.S.A.bme(-516300160), m_velocityLogger);
                RuntimeSingleton.SetProperty(af.S.A.bme(-516300116), af.S.A.bme(-516299950));
                RuntimeSingleton.SetProperty(af.S.A.bme(-516299961), af.S.A.bme(-516300002));
                RuntimeSingleton.SetProperty(af.S.A.bme(-516299977), af.S.A.bme(-516299832));
                RuntimeSingleton.SetProperty(af.S.A.bme(-516299881), af.S.A.bme(-516176564));
                RuntimeSingleton.SetProperty(af.S.A.bme(-516299684), Path.Combine(Utils.GetInstallFolder(), af.S.A.bme(-516299652)));

                NVelocity.App.Velocity.Init();

                m_firstVelocityTime = false;
            }
        }

        public static NVelocity.Template GetTemplate(string templateBody, string inputEncoding)
        {
            // A new GUID name per call keeps each template body a separate string resource, so
            // templates from different tasks do not overwrite each other; the template is then
            // loaded by that name.
            string templateName = Guid.NewGuid().ToString();
            StringResourceLoader.GetRepository().PutStringResource(templateName, templateBody);
            return NVelocity.App.Velocity.GetTemplate(templateName, inputEncoding);
        }

        public static NVelocity.VelocityContext CreateContext()
        {
            NVelocity.VelocityContext context = new NVelocity.VelocityContext();
            // Every context gets a ToolLoader under a fixed key, alongside the macro parameters
            // that FillContext adds.
            context.Put(af.S.A.bme(-516299658), new ToolLoader());
            return context;
        }
    }
}
