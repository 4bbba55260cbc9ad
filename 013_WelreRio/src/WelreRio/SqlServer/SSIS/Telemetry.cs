/*
 * Collects Application Insights telemetry for SSIS work in the current process through one lazily
 * created TelemetryClient that all static members share. The first call to Tc or
 * InitTelemetryClient classifies the process as design time, unit tests, integration tests or
 * production, and decides whether telemetry is disabled. If it is enabled, that call also fills
 * the global context properties, sends a session-start event and hooks process exit or domain
 * unload so a session-end summary is sent. The public Track, Info and Warn methods pass through a
 * rolling-window throttler that counts dropped calls. In production, TrackEvent forwards only
 * summary and session events and TrackException sends nothing. Per-component execution statistics
 * and the names of used components and connections build up in shared registries until the session
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Timers;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public static class Telemetry
    {
        /// <summary>
        /// Set by the first LoadLicenseeInfo call; later calls see it non-null and return early.
        /// </summary>
        private static IDTSVariableDispenser100 dtsVariableDispenser;
        /// <summary>
        /// Created under m_lock in InitTelemetryClient; other members read it through Tc(), which
        /// runs that initialization first.
        /// </summary>
        private static TelemetryClient tc;
        /// <summary>
        /// Assigned only when telemetry is enabled; the cast assumes the active configuration uses
        /// an InMemoryChannel.
        /// </summary>
        private static InMemoryChannel imc;
        /// <summary>
        /// Incremented by IsOldTelemetry each time the throttler rejects a call, and reported as
        /// the "Dropped Events" metric at session end.
        /// </summary>
        private static ulong droppedEvents;

        private static readonly object m_lock = new object();
        /// <summary>
        /// Evaluated once, during static initialization, so the process name is read a single time
        /// and every later decision uses the same context.
        /// </summary>
        private static readonly ExecutionContext executionContext = GetExecutionContext();
        private static readonly CpuUsageMonitor cpuUsageMonitor = new CpuUsageMonitor();
        private static readonly Stopwatch processUpTime = new Stopwatch();

        private static readonly UsageRegistry usedComponents = new UsageRegistry();
        private static readonly UsageRegistry usedConnections = new UsageRegistry();
        private static readonly ComponentsUsageMetrics componentsUsageMetrics = new ComponentsUsageMetrics();
        /// <summary>
        /// Built with a limit of 100 and a one-minute window; every throttled public call consults
        /// it through IsOldTelemetry.
        /// </summary>
        private static readonly RollingWindowThrottler throttler = new RollingWindowThrottler(100, TimeSpan.FromMinutes(1));
        /// <summary>
        /// Shared by every process on the machine through a file in the app settings folder; in
        /// production, a write within the last ten minutes makes later starting processes disable
        /// telemetry.
        /// </summary>
        private static readonly MachineLevelThrottler telemetryThrottler = new MachineLevelThrottler(Path.Combine(Utils.AppSettingsFolder, @"telemetrylock.txt"), TimeSpan.FromMinutes(10));

        /// <summary>
        /// Every use of the client goes through here, so the first use from any path triggers the
        /// one-time setup.
        /// </summary>
        private static TelemetryClient Tc()
        {
            InitTelemetryClient();
            return tc;
        }

        private static void InitTelemetryClient()
        {
            lock (m_lock)
            {
                // tc is assigned before the disable check, so a disabled client still ends up
                // non-null and the setup below never runs again; when disabled, no timer, session
                // event or unload hook is set up.
                if (tc == null)
                {
                    tc = InitializeTelemetryClient();

                    // DisableTelemetry was just set by InitializeTelemetryClient, so this reflects
                    // the context, throttle file and registry checks.
                    if (TelemetryConfiguration.Active.DisableTelemetry)
                        return;

                    processUpTime.Start();

                    // The CPU sampling timer is not started at design time, so
                    // MaxPercentProcessorTime stays 0 there.
                    if (executionContext != ExecutionContext.VisualStudio) cpuUsageMonitor.Start();

                    imc = (InMemoryChannel)TelemetryConfiguration.Active.TelemetryChannel;
                    imc.SendingInterval = TimeSpan.FromSeconds(15);

                    // Sent and flushed immediately so the session start is recorded even if the
                    // process ends before the 15-second send interval elapses.
                    TrackSessionEvent();

                    // The default domain only ends with the process, so it hooks ProcessExit;
                    // other domains can be unloaded earlier, so they hook DomainUnload.
                    if (AppDomain.CurrentDomain.IsDefaultAppDomain())
                        AppDomain.CurrentDomain.ProcessExit += CurrentDomain_Unload;
                    else
                        AppDomain.CurrentDomain.DomainUnload += CurrentDomain_Unload;
                }
            }
        }

        /// <summary>
        /// Builds the session-start properties from the context, working directory and filtered
        /// command line, adds the largest screen size at design time, then tracks and flushes.
        /// </summary>
        private static void TrackSessionEvent()
        {
            Dictionary<string, string> properties = new Dictionary<string, string>
            {
                { "Execution Context", executionContext.ToString() },
                { "Working Directory", Environment.CurrentDirectory },
                { "Launch Args", GetLaunchArgs() }
            };

            if (executionContext == ExecutionContext.VisualStudio)
                properties["Screen Size"] = GetActiveScreenSize();

            tc.TrackEvent(Event.SessionStart, properties);
            tc.Flush();
        }

        /// <summary>
        /// Joins the command-line arguments after the executable path with ", ", dropping /projpath
        /// and /projfile (matched case-insensitively) together with the value that follows each.
        /// Example: ["dtexec.exe", "/ProjPath", "p", "/Rep", "E"] gives "/Rep, E".
        /// </summary>
        private static string GetLaunchArgs()
        {
            string[] args = Environment.GetCommandLineArgs();
            List<string> argsOut = new List<string>();

            // Skip the first one, which is the path to the EXE
            for (int i = 1; i < args.Length; i++)
            {
                string argName = args[i].ToLower();

                // If one of these switches is the last argument, the extra increment just ends the
                // loop.
                if (argName == "/projpath" || argName == "/projfile")
                {
                    // Skip over also the value
                    i++;
                }
                else
                {
                    argsOut.Add(args[i]);
                }
            }

            return string.Join((", "), argsOut.ToArray());
        }

        /// <summary>
        /// Runs once at process exit or domain unload; the monitor is stopped first so the max CPU
        /// value is fixed before the session-end event reads it, and the flush pushes the buffered
        /// events out before shutdown.
        /// </summary>
        private static void CurrentDomain_Unload(object sender, EventArgs e)
        {
            try
            {
                cpuUsageMonitor.Stop();
                TrackSessionEndEvent();
                Tc().Flush();
            }
            catch
            {
                // swallow these exceptions. We cannot have any unexpected exceptions in this shutdown process. The components that trigger it are already shutting down and very unstable
            }
        }

        /// <summary>
        /// Sends one summary event per executed component first, then the session-end event with
        /// usage lists and process resource metrics.
        /// </summary>
        private static void TrackSessionEndEvent()
        {
            componentsUsageMetrics.SendSummaryEvents();

            Dictionary<string, string> properties = new Dictionary<string, string>
            {
                { "Execution Context", executionContext.ToString() },
                { "All Used Components", usedComponents.SortedItems },
                { "All Used Connections", usedConnections.SortedItems },
            };

            Dictionary<string, double> metrics = new Dictionary<string, double>();
            // Outside design mode the metrics hold process uptime, CPU times and peak memory; in
            // design mode only "Dropped Events" is reported.
            if (!Utils.IsRunningInDesignMode())
            {
                Process p = Process.GetCurrentProcess();
                // Memory values are integer-divided by 1024 before conversion to double, so 1536
                // bytes is reported as 1 KB.
                metrics = new Dictionary<string, double>
                {
                    { "Process Uptime (s)", processUpTime.Elapsed.TotalSeconds },
                    { "Total User Processor Time", p.UserProcessorTime.TotalSeconds },
                    { "Total Privileged Processor Time", p.PrivilegedProcessorTime.TotalSeconds },
                    { "Total Processor Time", p.TotalProcessorTime.TotalSeconds },
                    { "Max Percent Processor Time", cpuUsageMonitor.MaxPercentProcessorTime },
                    { "Peak Working Set Memory (KB)", p.PeakWorkingSet64 / 1024 },
                    { "Peak Paged Memory (KB)", p.PeakPagedMemorySize64 / 1024 },
                    { "Peak Virtual Memory (KB)", p.PeakVirtualMemorySize64 / 1024 }
                };
            }

            // Add cannot collide here because neither metrics dictionary built above contains this
            // key.
            metrics.Add("Dropped Events", droppedEvents);

            Tc().TrackEvent(Event.SessionEnd, properties, metrics);
        }

        /// <summary>
        /// Creates the client with the context's instrumentation key, sets the global
        /// DisableTelemetry flag, and only when telemetry stays enabled fills user, session,
        /// version, process and machine context.
        /// </summary>
        private static TelemetryClient InitializeTelemetryClient()
        {
            TelemetryClient client = new TelemetryClient
            {
                InstrumentationKey = GetInstrumentationKey()
            };

            TelemetryConfiguration.Active.DisableTelemetry = ShouldDisableTelemetry();
            if (TelemetryConfiguration.Active.DisableTelemetry)
                return client;

            // Refreshing the throttle file here, after this process chose to keep telemetry on,
            // makes other production processes starting within ten minutes turn theirs off.
            if (executionContext == ExecutionContext.Production)
                telemetryThrottler.UpdateThrottleFile();

            client.Context.User.Id = System.Environment.UserName;
            client.Context.User.AccountId = GetAccountId();
            // A new GUID per client gives each process or app domain its own session id.
            client.Context.Session.Id = Guid.NewGuid().ToString();
            client.Context.Component.Version = Utils.GetProductFileVersionInfo().FileVersion;

            client.Context.GlobalProperties["SQL Version"] = Utils.GetSqlVersion();

            Process p = Process.GetCurrentProcess();
            client.Context.GlobalProperties["Process Name"] = p.ProcessName;
            // MainModule can be null, in which case both version properties below are stored as
            // null.
            FileVersionInfo p_version = p.MainModule?.FileVersionInfo;
            client.Context.GlobalProperties["Product Version"] = p_version?.ProductVersion;
            client.Context.GlobalProperties["SQL Major Version"] = p_version?.ProductMajorPart.ToString();

            // A pointer size of 8 bytes means the process runs as 64-bit.
            client.Context.GlobalProperties["Is 64 Process"] = (IntPtr.Size == 8).ToString();
            client.Context.Device.OperatingSystem = GetOperatingSystem();
            // May be null at this point; LoadLicenseeInfo overwrites it later once a variable
            // dispenser is supplied.
            client.Context.GlobalProperties["Licensee"] = GetLicensee();
            client.Context.GlobalProperties["Machine Id"] = GetMachineId();

            return client;
        }

        /// <summary>
        /// Chooses the key by context: empty for unit tests, dedicated keys for integration tests
        /// and design time, and the runtime key for production.
        /// </summary>
        private static string GetInstrumentationKey()
        {
            switch (executionContext)
            {
                case ExecutionContext.InternalUnitTests:
                    return string.Empty;
                case ExecutionContext.InternalIntegrationTests:
                    return InstrumentationKey.ReleaseBuildsIntegrationTests;
                case ExecutionContext.VisualStudio:
                    return InstrumentationKey.ReleaseBuildsDesignTime;
                default:
                    return InstrumentationKey.ReleaseBuildsRuntime;
            }
        }

        /// <summary>
        /// Checks run in order: both test contexts always disable, production disables while the
        /// throttle file is recent, and otherwise the result comes from the CloudIntegration
        /// DisableTelemetry registry value, returning true when that value equals 0.
        /// </summary>
        private static bool ShouldDisableTelemetry()
        {
            if (executionContext == ExecutionContext.InternalUnitTests)
                return true;

            if (executionContext == ExecutionContext.InternalIntegrationTests)
                return true;

            if (executionContext == ExecutionContext.Production && telemetryThrottler.ShouldDisableTelemetry())
                return true;

            return (int)Utils.GetRegistryValue(@"DisableTelemetry", @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\CloudIntegration") == 0;
        }

        /// <summary>
        /// Classifies the process by its upper-cased name: devenv means design time, names
        /// containing SSISTEST or TESTDRIVEN mean unit tests, DTEXEC together with a specific
        /// folder on disk means integration tests, and anything else is production.
        /// </summary>
        private static ExecutionContext GetExecutionContext()
        {
            // Trying to detect design-time execution as reliably as possible
            string name = Process.GetCurrentProcess().ProcessName.ToUpper();
            // ProcessName normally has no extension, but both spellings are accepted.
            if (name == @"DEVENV" || name == @"DEVENV.EXE") return ExecutionContext.VisualStudio;

            // Trying to detect unit test execution as reliably as possible
            if (name.Contains(@"SSISTEST") || name.Contains(@"TESTDRIVEN"))
                return ExecutionContext.InternalUnitTests;

            // Trying to detect integration test execution as reliably as possible
            if (name == @"DTEXEC" && Directory.Exists(@"C:\ProgramData\Sample Folder"))
                return ExecutionContext.InternalIntegrationTests;

            return ExecutionContext.Production;
        }

        /// <summary>
        /// Prefers the domain name, prefixed with "@", then the agent GUID from WMI, then the
        /// machine name; a WMI failure only moves on to the machine name.
        /// </summary>
        private static string GetAccountId()
        {
            // If domain joined, return the domain instead of the local machine name
            var domain = GetDomainName();
            if (domain != null) return @"@" + domain;

            try
            {
                var guid = GetMachineGuid();
                if (guid != null) return guid;
            }
            catch
            {
                // ignored
            }

            return Environment.MachineName;
        }

        /// <summary>
        /// Reads the Domain value from the 64-bit registry view of the TCP/IP parameters, falls
        /// back to Utils.GetRegistryValue, and returns null when neither gives a string.
        /// </summary>
        private static string GetDomainName()
        {
            object domain = null;

            try
            {
                var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters");
                domain = key?.GetValue(@"Domain");
                // The key is closed only on the success path; an exception skips to the empty
                // catch and leaves domain null.
                key?.Close();
            }
            catch
            {
            }

            if (domain == null)
            {
                try
                {
                    domain = Utils.GetRegistryValue(@"Domain",@"Domain");
                }
                catch 
                {
                    // ignored
                }
            }

            // A non-string registry value becomes null through the as cast.
            return domain as string;
        }

        /// <summary>
        /// Any exception from License.GetMachineId becomes null, so the "Machine Id" property is
        /// simply left empty.
        /// </summary>
        private static string GetMachineId()
        {
            try
            {
                return License.GetMachineId();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only the first dispenser is kept; later calls return without changes. The first call
        /// also refreshes the Licensee global property, creating the client if needed.
        /// </summary>
        public static void LoadLicenseeInfo(IDTSVariableDispenser100 dispenser)
        {
            if (dtsVariableDispenser != null) return;
            dtsVariableDispenser = dispenser;

            Tc().Context.GlobalProperties["Licensee"] = GetLicensee();
        }

        /// <summary>
        /// Runs License.Check with no-op logging and returns the licensee, or null when the check
        /// returns null or throws.
        /// </summary>
        private static string GetLicensee()
        {
            try
            {
                var machine = License.Check((ex, description) =>
                                     {
                                         // No-op logging.
                                     }, string.Empty,
                                     (Action) null);

                return machine?.Licensee;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns AgentEntityId from the first WMI row, or null when there are no rows; query
        /// exceptions propagate to GetAccountId's catch.
        /// </summary>
        private static string GetMachineGuid()
        {
            using (ManagementObjectCollection moc = new ManagementObjectSearcher("SELECT * FROM MS_Agent_Machine_Info").Get())
            {
                foreach (ManagementObject manObj in moc)
                {
                    string m = Convert.ToString(manObj[@"AgentEntityId"]);
                    // Each ManagementObject is disposed before returning, and the using block
                    // disposes the collection.
                    manObj.Dispose();
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the Version of the first Win32_OperatingSystem row, falling back to
        /// Environment.OSVersion when WMI fails or yields an empty string.
        /// </summary>
        private static string GetOperatingSystem()
        {
            string osName = string.Empty;
            try
            {
                using (ManagementObjectCollection os_collection = new ManagementObjectSearcher(@"Select * from Win32_OperatingSystem").Get())
                {
                    foreach (ManagementObject os_info in os_collection)
                    {
                        osName = Convert.ToString(os_info[@"Version"]);
                        os_info.Dispose();
                        break;
                    }
                }
            }
            catch
            {
            }
            return string.IsNullOrEmpty(osName) ? Environment.OSVersion.ToString() : osName;
        }

        /// <summary>
        /// Returns the bounds of the screen with the largest pixel area as "widthxheight"; ties
        /// keep the first screen and no screens give "0x0". Example: 1920x1080 and 2560x1440 give
        /// "2560x1440".
        /// </summary>
        private static string GetActiveScreenSize()
        {
            int height = 0;
            int width = 0;
            int maxArea = 0;
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                var h = screen.Bounds.Height;
                var w = screen.Bounds.Width;

                var area = h * w;
                if (area > maxArea)
                {
                    height = h;
                    width = w;
                    maxArea = area;
                }
            }
            return $"{width}x{height}";
        }

        /// <summary>
        /// Event names passed to TrackEvent; in production only SessionStart, SessionEnd and
        /// ExecuteComponentSummary get past the filter there.
        /// </summary>
        public static class Event
        {
            public const string SessionStart = "Session Started";
            public const string SessionEnd = "Session End";

            public const string TestRestConnection = "Test REST Connection";
            public const string CallRestReadEndpoint = "Call REST Read Endpoint";
            public const string CallRestWriteEndpoint = "Call REST Write Endpoint";
            public const string RetrieveRestToken = "Retrieve REST Token";
            public const string SaveRestToken = "Save REST Token";

            public const string StartOpenApiImport = "Start OpenAPI Import";
            public const string CompleteOpenApiImport = "Complete OpenAPI Import";
            public const string StartWsdlImport = "Start WSDL Import";
            public const string CompleteWsdlImport = "Complete WSDL Import";

            public const string ExecuteTask = "Execute Task";

            public const string InitializeTask = "Initialize Task";
            public const string InitializeComponent = "Initialize Component";
            public const string PrimeOutput = "PrimeOutput";
            public const string ProcessInput = "ProcessInput";
            public const string PostExecuteComponent = "PostExecute Component"; // One event per executed task/component which reports on execution statistics
            public const string ExecuteComponentSummary = "Execute Component Summary";

            public const string LoadPrebuiltJsScript = "Load Pre-built JS Script";
            public const string ExecuteJsScript = "Execute JS Script";

            public const string PreExecuteDatabaseDestination = "PreExecute Database Destination";
        }

        /// <summary>
        /// Traces are throttled but not filtered by context, so they are also sent in production.
        /// </summary>
        public static void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information, IDictionary<string, string> properties = null)
        {
            if (IsOldTelemetry()) return;

            Tc().TrackTrace(message, level, properties);
        }

        public static void Info(string message, IDictionary<string, string> properties = null)
        {
            if (IsOldTelemetry()) return;

            Tc().TrackTrace(message, SeverityLevel.Information, properties);
        }

        public static void Warn(string message, IDictionary<string, string> properties = null)
        {
            if (IsOldTelemetry()) return;
            Tc().TrackTrace(message, SeverityLevel.Warning, properties);
        }

        /// <summary>
        /// Usage is registered before any filtering or throttling, so the session-end lists include
        /// components and connections whose events were dropped.
        /// </summary>
        public static void TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            // For these two event names, properties must be non-null and contain the key, or the
            // indexer throws.
            if (eventName == Event.PreExecuteDatabaseDestination)
                usedConnections.RegisterUsage(properties[@"Database Type"]);
            else if (eventName == Event.ExecuteTask)
                usedComponents.RegisterUsage(properties[@"Task Name"]);

            if (executionContext == ExecutionContext.Production)
            {
                // On this side of things, only send the low-volume ApplicationInsights events
                InitTelemetryClient();
                if (eventName != Event.ExecuteComponentSummary && eventName != Event.SessionStart && eventName != Event.SessionEnd) return;
            }

            // Only events that survive the production filter use up throttle capacity or count as
            // dropped.
            if (IsOldTelemetry())
            {
                return;
            }

            Tc().TrackEvent(eventName, properties, metrics);
        }

        /// <summary>
        /// Aggregates every execution for the session-end summary; the per-execution event is only
        /// built outside production, where TrackEvent would forward it.
        /// </summary>
        public static void TrackComponentPostExecute(string componentName, string name, double secondsExecuted, long rowsRead, long rowsWritten)
        {
            componentsUsageMetrics.RecordMetrics(componentName, secondsExecuted, rowsRead, rowsWritten);

            // New-style event
            if (executionContext != ExecutionContext.Production)
            {
                Dictionary<string, string> properties = new Dictionary<string, string>
                {
                    { @"Database Type", componentName },
                    { @"Component Name", name },
                };
                Dictionary<string, double> metrics = new Dictionary<string, double>
                {
                    { @"Seconds Executed", secondsExecuted },
                    { @"Rows Read", rowsRead },
                    { @"Rows Written", rowsWritten },
                };
                TrackEvent(Event.PostExecuteComponent, properties, metrics);
            }
        }

        /// <summary>
        /// Exceptions are sent only outside production and are subject to the same throttling as
        /// other calls.
        /// </summary>
        public static void TrackException(Exception ex, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            if (executionContext == ExecutionContext.Production)
            {
                // Intentional no-op to reduce telemetry
                return;
            }

            if (IsOldTelemetry())
            {
                return;
            }

            Tc().TrackException(ex, properties, metrics);
        }

        /// <summary>
        /// Each call asks the throttler once; a true answer counts one dropped event and tells the
        /// caller to skip sending.
        /// </summary>
        private static bool IsOldTelemetry()
        {
            bool shouldThrottle = throttler.ShouldThrottle(out _);
            if (shouldThrottle) droppedEvents++;
            return shouldThrottle;
        }

        /// <summary>
        /// Decided once by GetExecutionContext; it controls the instrumentation key, disabling, CPU
        /// sampling and event filtering.
        /// </summary>
        private enum ExecutionContext
        {
            VisualStudio,
            InternalUnitTests,
            InternalIntegrationTests,
            Production
        }

        // the JavaScript task's execution event and its property names
        public const string JavaScriptTaskKey = "JavaScript Task";
        public const string DebugInitializedKey = "Debug Initialized";
        public const string ExecutionResultKey = "Execution Result";
        public const string PlatformKey = "Platform";
        public const string CustomScriptKey = "Custom Script";

        /// <summary>
        /// Instrumentation keys selected by GetInstrumentationKey; DebugBuilds is not chosen by
        /// that switch.
        /// </summary>
        private static class InstrumentationKey
        {
            public const string DebugBuilds = @"<debug-instrumentation-key>";
            public const string ReleaseBuildsIntegrationTests = @"<integration-tests-instrumentation-key>";
            public const string ReleaseBuildsDesignTime = @"<design-time-instrumentation-key>";
            public const string ReleaseBuildsRuntime = @"<runtime-instrumentation-key>";
        }

        /// <summary>
        /// Samples total CPU usage through WMI every 3000 ms and keeps the highest value seen, for
        /// the session-end metrics.
        /// </summary>
        private sealed class CpuUsageMonitor
        {
            private readonly Timer cpuCounter = new Timer(3000);
            public ulong MaxPercentProcessorTime { get; private set; }

            public void Start()
            {
                cpuCounter.AutoReset = true;
                cpuCounter.Enabled = true;
                cpuCounter.Start();
                cpuCounter.Elapsed += CpuCounter_Elapsed;
            }

            /// <summary>
            /// Disposes the timer, so a stopped monitor cannot be started again.
            /// </summary>
            public void Stop()
            {
                cpuCounter.Enabled = false;
                cpuCounter.Dispose();
            }

            /// <summary>
            /// Every failure, including SEH and access violations, is swallowed so a failed sample
            /// leaves the maximum unchanged and the timer keeps running.
            /// </summary>
            private void CpuCounter_Elapsed(object sender, ElapsedEventArgs e)
            {
                try
                {
                    // Keeps a running maximum: samples 12, 47 and 30 leave 47.
                    MaxPercentProcessorTime = Math.Max(MaxPercentProcessorTime, GetCpuUsage());
                }
                catch (System.Runtime.InteropServices.SEHException)
                {
                    // ignored
                }
                catch (AccessViolationException)
                {
                    // ignored
                }
                catch (ManagementException me)
                {
                    var tmp = me.ErrorCode;
                }
                catch (Exception)
                {
                    // ignored
                }
                catch
                {
                }
            }

            /// <summary>
            /// Reads PercentProcessorTime for the "_Total" processor instance from formatted
            /// performance data, returning 0 when the query yields no row.
            /// </summary>
            private static ulong GetCpuUsage()
            {
                using (ManagementObjectCollection moc = new ManagementObjectSearcher(@"SELECT PercentProcessorTime FROM Win32_PerfFormattedData_PerfOS_Processor WHERE Name='_Total'").Get())
                {
                    foreach (ManagementObject manObj in moc)
                    {
                        ulong usage = Convert.ToUInt64(manObj[@"PercentProcessorTime"]);
                        manObj.Dispose();
                        return usage;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Lets processes on one machine share a time-based lock through a file's last write time.
        /// </summary>
        private sealed class MachineLevelThrottler
        {
            private readonly string filePath;
            private readonly TimeSpan duration;

            public MachineLevelThrottler(string filePath, TimeSpan duration)
            {
                this.filePath = filePath;
                this.duration = duration;
            }

            /// <summary>
            /// Returns true when the file was written within the duration. With ten minutes, a
            /// write 4 minutes ago gives true and one 11 minutes ago gives false; a missing file
            /// gives false and any error gives true.
            /// </summary>
            public bool ShouldDisableTelemetry()
            {
                try
                {
                    if (!File.Exists(filePath))
                        return false;

                    var lastWrite = File.GetLastWriteTime(filePath);
                    return DateTime.Now - lastWrite <= duration;
                }
                catch (Exception)
                {
                    // Hard to recover if we can't acquire this shared resolve; opting out of telemetry is the right approach then
                    return true;
                }
            }

            /// <summary>
            /// Creates the folder if needed and rewrites the file; only its last write time matters
            /// to ShouldDisableTelemetry, not the ticks written into it.
            /// </summary>
            public void UpdateThrottleFile()
            {
                try
                {
                    var directory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);

                    File.WriteAllText(filePath, DateTime.Now.Ticks.ToString());
                }
                catch (Exception)
                {
                    // Can be expected to fail in some environments
                }
            }
        }

        /// <summary>
        /// Holds a set of distinct names as dictionary keys with null values, so repeated
        /// registrations collapse to one entry; a null item throws.
        /// </summary>
        private sealed class UsageRegistry
        {
            private readonly object syncRoot = new object();
            private readonly Dictionary<string, object> theDictionary = new Dictionary<string, object>();

            public void RegisterUsage(string item)
            {
                lock (syncRoot)
                {
                    theDictionary[item] = null;
                }
            }

            /// <summary>
            /// Joins the keys with ", " in the dictionary's enumeration order; an empty registry
            /// gives an empty string.
            /// </summary>
            public string SortedItems
            {
                get
                {
                    lock (syncRoot)
                    {
                        return string.Join(@", ", theDictionary.Keys.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Aggregates execution count, time and row statistics per component name, under a lock,
        /// until SendSummaryEvents reports them.
        /// </summary>
        internal sealed class ComponentsUsageMetrics
        {
            private readonly object lockObject = new object();
            private readonly Dictionary<string, ComponentsUsage> dictionary = new Dictionary<string, ComponentsUsage>();

            /// <summary>
            /// Averages are computed on read; every stored entry has at least one execution,
            /// because RecordMetrics records right after creating it.
            /// </summary>
            private sealed class ComponentsUsage
            {
                public long NumberOfExecutions;

                public double MaxExecutionTimeSeconds;

                public double TotalExecutionTimeSeconds;

                public long TotalRowsRead;

                public long MaxRowsRead;

                public long TotalRowsWritten;

                public long MaxRowsWritten;

                public double AvgExecutionTimeSeconds => TotalExecutionTimeSeconds / NumberOfExecutions;

                /// <summary>
                /// Integer division for row averages: 10 rows over 3 executions gives 3.
                /// </summary>
                public long AvgRowsRead => TotalRowsRead / NumberOfExecutions;

                public long AvgRowsWritten => TotalRowsWritten / NumberOfExecutions;

                /// <summary>
                /// Increments the count first, then updates totals and maxima for time, rows read
                /// and rows written.
                /// </summary>
                public void RecordExecutionMetrics(double secondsExecuted, long rowsRead, long rowsWritten)
                {
                    NumberOfExecutions++;

                    RecordExecutionTime(secondsExecuted);

                    RecordRowsRead(rowsRead);

                    RecordRowsWritten(rowsWritten);
                }

                private void RecordExecutionTime(double secondsExecuted)
                {
                    TotalExecutionTimeSeconds += secondsExecuted;

                    // Maxima start at 0, so negative inputs change the totals but never the
                    // maximum.
                    if (secondsExecuted > MaxExecutionTimeSeconds)
                    {
                        MaxExecutionTimeSeconds = secondsExecuted;
                    }
                }

                private void RecordRowsRead(long rowsRead)
                {
                    TotalRowsRead += rowsRead;

                    if (rowsRead > MaxRowsRead)
                    {
                        MaxRowsRead = rowsRead;
                    }
                }

                private void RecordRowsWritten(long rowsWritten)
                {
                    TotalRowsWritten += rowsWritten;

                    if (rowsWritten > MaxRowsWritten)
                    {
                        MaxRowsWritten = rowsWritten;
                    }
                }
            }

            /// <summary>
            /// Creates the entry the first time a component name is seen, then records into it
            /// while still holding the lock.
            /// </summary>
            public void RecordMetrics(string componentName, double secondsExecuted, long rowsRead, long rowsWritten)
            {
                lock (lockObject)
                {
                    if (!dictionary.TryGetValue(componentName, out var componentsUsage))
                    {
                        componentsUsage = new ComponentsUsage();
                        dictionary[componentName] = componentsUsage;
                    }

                    componentsUsage.RecordExecutionMetrics(secondsExecuted, rowsRead, rowsWritten);
                }
            }

            /// <summary>
            /// Sends one ExecuteComponentSummary event per component through the shared client,
            /// with the component key as "Database Type" and its counts, maxima, averages and
            /// totals as metrics.
            /// </summary>
            public void SendSummaryEvents()
            {
                foreach (var entry in dictionary)
                {
                    var componentUsage = entry.Value;
                    var componentMetrics = new Dictionary<string, double>
                    {
                        {"Total Executions", componentUsage.NumberOfExecutions},

                        {"Max Execution Time (s)", componentUsage.MaxExecutionTimeSeconds},
                        {"Avg Execution Time (s)", componentUsage.AvgExecutionTimeSeconds},
                        {"Total Execution Time (s)", componentUsage.TotalExecutionTimeSeconds},

                        {"Max Rows Read", componentUsage.MaxRowsRead},
                        {"Avg Rows Read", componentUsage.AvgRowsRead},
                        {"Total Rows Read", componentUsage.TotalRowsRead},

                        {"Max Rows Written", componentUsage.MaxRowsWritten},
                        {"Avg Rows Written", componentUsage.AvgRowsWritten},
                        {"Total Rows Written", componentUsage.TotalRowsWritten},
                    };
                    Telemetry.Tc().TrackEvent(Event.ExecuteComponentSummary, new Dictionary<string, string>
                    {
                        {@"Database Type", entry.Key}
                    }, componentMetrics);
                }
            }
        }
    }
}
