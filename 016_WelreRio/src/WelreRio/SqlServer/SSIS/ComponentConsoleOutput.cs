/*
 * Sends script console output of each severity both to the component's metadata events and to
 * standard output, prefixing console lines with the sub-component name and a localized severity
 * label.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    public class ComponentConsoleOutput : ScriptConsoleOutput
    {
        private IDTSComponentMetaData100 componentMetadata;
        private string subComponent;

        public ComponentConsoleOutput(Jurassic.ScriptEngine scriptEngine, IDTSComponentMetaData100 componentMetadata, string subComponent) : base(scriptEngine)
        {
            this.componentMetadata = componentMetadata;
            this.subComponent = subComponent;
        }

        protected override void LogInfo(string message)
        {
            // Passed by reference as the host requires; the value it comes back with is not read,
            // so later messages fire regardless.
            bool fireAgain = true;
            componentMetadata.FireInformation(0, subComponent, message, null, 0, ref fireAgain);
            Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Information, message);
        }

        protected override void LogWarning(string message)
        {
            componentMetadata.FireWarning(0, subComponent, message, null, 0);
            Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Warning, message);
        }

        protected override void LogError(string message)
        {
            // The host reports through cancel whether to cancel, but the value is never read here.
            bool cancel;
            componentMetadata.FireError(0, subComponent, message, null, 0, out cancel);
            Console.WriteLine("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Error, message);
        }

        protected override void LogRegular(string message)
        {
            // An empty data array is sent, and the entry's start and end times are both the
            // current time, taken by two separate calls.
            byte[] dataBytes = new byte[0];
            componentMetadata.PostLogMessage(subComponent, null, message, DateTime.Now, DateTime.Now, 0, ref dataBytes);
            Console.WriteLine(message);
        }

        protected override void LogProgress(int percentComplete, string message)
        {
            bool fireAgain = true;
            // Progress goes to the host with zero for both progress counters; the console line
            // shows the message, then the percentage.
            componentMetadata.FireProgress(message, percentComplete, 0, 0, subComponent, ref fireAgain);
            Console.WriteLine("{0}: {1}: {2} %  - {3} {4}", subComponent, Res.JavaScriptCommon.Progress, message, percentComplete.ToString(), Res.JavaScriptCommon.PercentComplete);
        }
    }
}
