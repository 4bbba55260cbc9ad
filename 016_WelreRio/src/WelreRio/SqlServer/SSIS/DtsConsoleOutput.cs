using Jurassic.Library;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Redirect console output to script task log.
    /// </summary>
    public class DtsConsoleOutput : ScriptConsoleOutput
    {
        /// <summary>
        /// Source of the task's event sink and log; every handler below dereferences it.
        /// </summary>
        private readonly ScriptObjectModel objectModel;
        /// <summary>
        /// Passed as the sub-component on every fired event and used as the prefix of each console
        /// line.
        /// </summary>
        private readonly string subComponent;

        /// <summary>
        /// Initializes a new instance of the <see cref="DtsConsoleOutput"/> class.
        /// </summary>
        public DtsConsoleOutput(Jurassic.ScriptEngine scriptEngine, ScriptObjectModel scriptObjectModel, string subComponent)
            : base(scriptEngine)
        {
            objectModel = scriptObjectModel;
            this.subComponent = subComponent;
        }

        /// <summary>
        /// Handler for log info messages.
        /// </summary>
        protected override void LogInfo(string message)
        {
            // Required by ref; the value the events object writes back is not used, so later
            // messages are still fired.
            bool fireAgain = true;
            // Each message goes first to the task events and then to standard output, so both
            // receive it.
            objectModel.Events.FireInformation(0, subComponent, message, null, 0, ref fireAgain);
            System.Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Information, message);
        }

        /// <summary>
        /// Handler for log warning messages.
        /// </summary>
        protected override void LogWarning(string message)
        {
            objectModel.Events.FireWarning(0, subComponent, message, null, 0);
            System.Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Warning, message);
        }

        /// <summary>
        /// Handler for log error messages.
        /// </summary>
        protected override void LogError(string message)
        {
            // Raising an error event can make the running task count as failed.
            objectModel.Events.FireError(0, subComponent, message.ToString(), null, 0);
            System.Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Error, message);
        }

        /// <summary>
        /// Handler for log regular messages.
        /// </summary>
        protected override void LogRegular(string message)
        {
            // Regular messages go to the script log rather than an event, and are written to the
            // console without the sub-component prefix.
            objectModel.Log(message.ToString(), 0, null);
            System.Console.WriteLine(message);
        }

        /// <summary>
        /// Handler for log progress messages.
        /// </summary>
        protected override void LogProgress(int percentComplete, string message)
        {
            // Progress percent is passed as given, with no clamping to 0..100.
            bool fireAgain = true;
            objectModel.Events.FireProgress(message, percentComplete, 0, 0, subComponent, ref fireAgain);
            // Example: sub-component "Script" at 40 gives "Script: <Progress>: msg (40%
            // <PercentComplete>)".
            System.Console.WriteLine("{0}: {1}: {2} ({3}% {4})", subComponent, Res.JavaScriptCommon.Progress, message, percentComplete, Res.JavaScriptCommon.PercentComplete);
        }
    }
}
