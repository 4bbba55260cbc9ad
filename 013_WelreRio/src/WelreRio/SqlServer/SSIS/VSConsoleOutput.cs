using System;
using Jurassic;
using System.Diagnostics.CodeAnalysis;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Windows Form Application script component console output override adanced error handling.
	/// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class VSConsoleOutput : ScriptConsoleOutput
    {
        // Debugged component.
        private string subComponent;

        // Constructor.
        public VSConsoleOutput(ScriptEngine scriptEngine, string subComponent)
            : base(scriptEngine)
        {
            // Veriable to debugged component.
            this.subComponent = subComponent;
        }

        /// <summary>
        /// Information log message.
        /// </summary>
        /// <param name="message">Message.</param>
        protected override void LogInfo(string message)
        {
            // Every level goes through LogRegular, so each line reads "[subComponent] level:
            // message" on the console.
            LogRegular(string.Format("[{0}] {1}: {2}", subComponent, Res.JavaScriptCommon.Information, message));
        }

        /// <summary>
        /// Warning log message.
        /// </summary>
        /// <param name="message">Message.</param>
        protected override void LogWarning(string message)
        {
            LogRegular(string.Format("[{0}] {1}: {2}", subComponent, Res.JavaScriptCommon.Warning, message));
        }

        /// <summary>
        /// Error log message.
        /// </summary>
        /// <param name="message">Message.</param>
        protected override void LogError(string message)
        {
            LogRegular(string.Format("[{0}] {1}: {2}", subComponent, Res.JavaScriptCommon.Error, message));
        }

        /// <summary>
        /// If regular type message.
        /// </summary>
        /// <param name="message">Message.</param>
        protected override void LogRegular(string message)
        {
            // All levels go to standard output; nothing is written to the error stream.
            Console.WriteLine(message);
        }

        /// <summary>
        /// Log progress of process in time.
        /// </summary>
        /// <param name="percentComplete">Progress in persents.</param>
        /// <param name="message">Message.</param>
        protected override void LogProgress(int percentComplete, string message)
        {
            // Progress reads like "[sub] Progress: msg--50" followed by the percent text.
            LogRegular(string.Format("[{0}] {1}: {2}--{3}{4}", subComponent, Res.JavaScriptCommon.Progress, message, percentComplete.ToString(), Res.JavaScriptCommon.PercentComplete));
        }
	}
}
