/*
 * Routes script console output to an SSIS component. Each log level raises the matching event on
 * the component's metadata under the stored subcomponent name, then echoes the message to the
 * process console with subcomponent and level tags.
 */
using Jurassic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Jurassic console log sink to send console output to a component.
    /// </summary>
    public class ComponentConsoleOutput : ScriptConsoleOutput
    {
        private readonly IDTSComponentMetaData100 _componentMetaData;
        private readonly string _subComponent;

        public ComponentConsoleOutput(ScriptEngine scriptEngine, IDTSComponentMetaData100 componentMetadata, string subComponent)
            : base(scriptEngine)
        {
            _componentMetaData = componentMetadata;
            _subComponent = subComponent;
        }

        protected override void LogInfo(string message)
        {
            // FireInformation takes its fire-again flag by reference; whatever it writes back is
            // ignored.
            var throwAway = true;
            _componentMetaData.FireInformation(0, _subComponent, message, null, 0, ref throwAway);
            Console.WriteLine($@"[{_subComponent}] [{JavaScriptCommon.Information}] {message}");
        }

        protected override void LogWarning(string message)
        {
            _componentMetaData.FireWarning(0, _subComponent, message, null, 0);
            Console.WriteLine($@"[{_subComponent}] [{JavaScriptCommon.Warning}] {message}");
        }

        protected override void LogError(string message)
        {
            // The cancel flag FireError returns is discarded and not acted on.
            _componentMetaData.FireError(0, _subComponent, message, null, 0, out _);
            Console.WriteLine($@"[{_subComponent}] [{JavaScriptCommon.Error}] {message}");
        }

        protected override void LogRegular(string message)
        {
            // PostLogMessage needs a data array by reference, so an empty one is passed; start and
            // end times come from two separate clock reads.
            var b = new byte[0];
            _componentMetaData.PostLogMessage(_subComponent, null, message, DateTime.Now, DateTime.Now, 0, ref b);
            Console.WriteLine(message);
        }

        protected override void LogProgress(int percentComplete, string message)
        {
            var forceComplete = true;
            // The progress flag is passed by reference and its returned value is ignored; the
            // console line appends the percentage after the message.
            _componentMetaData.FireProgress(message, percentComplete, 0, 0, _subComponent, ref forceComplete);
            Console.WriteLine($@"[{_subComponent}] [{JavaScriptCommon.Progress}] {message} {percentComplete} {JavaScriptCommon.PercentComplete}");
        }
    }
}
