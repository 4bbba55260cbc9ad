using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base class for all pipeline components
    /// 
    /// Keeps track of default SSIS metrics (rows read and rows written)
    /// and reports them via telemetry
    /// </summary>
    public abstract class PipelineComponentEx : PipelineComponent
    {
        private long _SSIS_defaultRowsRead;
        private long _SSIS_defaultRowsWritten;
        /// <summary>
        /// Stop in PostExecute never resets this, so Elapsed accumulates over every run of the same
        /// instance.
        /// </summary>
        private readonly Stopwatch taskDurationStopwatch = new();
        
        Dictionary<string, string> TelemetryCommonSpanAttributes()
        {
            return new Dictionary<string, string>
            {
                {"ClassName", GetType().Name},
                {"ComponentName", ComponentMetaData.Name}
            };
        }
        
        /// <inheritdoc />
        public override void PreExecute()
        {
            // Start is skipped if already running, so nested or repeated PreExecute calls do not
            // disturb the timing.
            if (!taskDurationStopwatch.IsRunning)
            {
                taskDurationStopwatch.Start();
            }

            base.PreExecute();
        }
        
        /// <inheritdoc />
        public override void PostExecute()
        {
            taskDurationStopwatch.Stop();
            // Reports counts before they are zeroed. Each report therefore covers the rows since
            // the previous PostExecute.
            Telemetry.TrackComponentPostExecute(GetType().Name, ComponentMetaData.Name, taskDurationStopwatch.Elapsed.TotalSeconds, _SSIS_defaultRowsRead, _SSIS_defaultRowsWritten);
            
            // Reset atomically, so it cannot interleave with Interlocked.Add in IncrementRowsRead
            // or IncrementRowsWritten on other threads.
            Interlocked.Exchange(ref _SSIS_defaultRowsRead, 0L);
            Interlocked.Exchange(ref _SSIS_defaultRowsWritten, 0L);
            
            base.PostExecute();
        }

        /// <inheritdoc />
        /// <remarks>
        /// Called once, when the data flow task is created, before PreExecute.
        /// Use this method to initialize private members and static data.
        /// </remarks>
        public override void Initialize()
        {
            Telemetry.LoadLicenseeInfo(VariableDispenser);
            Telemetry.TrackEvent("Component.Initialize", TelemetryCommonSpanAttributes(), null);
            base.Initialize();
        }
        
        /// <inheritdoc />
        /// <summary>
        /// Function defines version of this component,
        /// and hides this custom property, so user cannot see it (in UI).
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Added after the base properties and hidden, so it appears in metadata but not in the
            // editor UI.
            ComponentMetaData.CustomPropertyCollection.New("Version", "Version", VersionIncompatibilityDetector.CurrentVersion)
                .Hide();
        }

        /// <inheritdoc />
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            var extraSpanAttributes = new Dictionary<string, double>
            {
                {"OutputsLength", outputs}
            };
            
            Telemetry.TrackEvent("Component.PrimeOutput", TelemetryCommonSpanAttributes(), extraSpanAttributes);
            base.PrimeOutput(outputs, outputIDs, buffers);
        }

        /// <inheritdoc />
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // RowCount is cast to long before multiplying; 100000 rows of 30000 bytes is
            // 3000000000, which overflows int.
            var extraSpanAttributes = new Dictionary<string, double>
            {
                {"PipelineRowCount", buffer.RowCount},
                {"PipelineRowSize", buffer.RowSize},
                {"SizeInBytes", (long)buffer.RowCount * buffer.RowSize}
            };
            
            Telemetry.TrackEvent("Component.ProcessInput", TelemetryCommonSpanAttributes(), extraSpanAttributes);
            
            base.ProcessInput(inputID, buffer);
        }

        /// <summary>
        /// Adds specified value to SSIS rows read.
        /// </summary>
        /// <param name="numberOfRows"></param>
        public void IncrementRowsRead(int numberOfRows = 1)
        {
            // Kept locally as well as in ComponentMetaData because PostExecute reports this value
            // to telemetry.
            Interlocked.Add(ref _SSIS_defaultRowsRead, numberOfRows);
            ComponentMetaData.IncrementRowsRead(numberOfRows);
        }
        
        /// <summary>
        /// Adds specified value to SSIS rows written.
        /// </summary>
        /// <param name="numberOfRows"></param>
        public void IncrementRowsWritten(int numberOfRows = 1)
        {
            Interlocked.Add(ref _SSIS_defaultRowsWritten, numberOfRows);
            ComponentMetaData.IncrementRowsWritten(numberOfRows);
        }
    }
}
