/*
 * Sends Application Insights telemetry from SSIS tasks and components running in a host process:
 * session start and end events, traces, exceptions and per-component execution summaries. The
 * client is created lazily, once, under a lock, the first time any public method needs it.
 * Creation classifies the host process, picks an instrumentation key, decides whether telemetry is
 * disabled, and stamps user, session, version and machine context onto every item. Public calls
 * pass a rolling-window rate limiter, and in production `TrackEvent` only forwards session and
 * summary events. Usage registries and per-component metrics build up during the session and are
 * sent when the app domain exits or unloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Timers;
using System.Windows.Forms;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.Win32;
using Math = System.Math;
using Timer = System.Timers.Timer;

namespace WelreRio.SqlServer.SSIS
{
	public static class Telemetry
	{
		#region Event constants

		/// <summary>
		/// Callers pass these names to `TrackEvent`, which compares against them. `ExecuteTask` and
		/// `InitializeComponent` record usage, and `ExecuteComponentSummary`, `SessionStart` and
		/// `SessionEnd` are the only events allowed through in production.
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
			public const string PostExecuteComponent = "PostExecute Component";
			public const string ExecuteComponentSummary = "Execute Component Summary";
			public const string LoadPrebuiltJsScript = "Load Pre-built JS Script";
			public const string ExecuteJsScript = "Execute JS Script";
			public const string PreExecuteDatabaseDestination = "PreExecute Database Destination";
		}

		#endregion

		/// <summary>
		/// Set once from the process name by `GetExecutionContext`. It decides the instrumentation
		/// key, whether telemetry is disabled, and which events are filtered out.
		/// </summary>
		private enum ExecutionContext
		{
			VisualStudio,
			InternalUnitTests,
			InternalIntegrationTests,
			Production
		}

		/// <summary>
		/// `GetInstrumentationKey` picks one of the release-build keys according to `ExecutionCtx`.
		/// </summary>
		private static class InstrumentationKey
		{
			public const string DebugBuilds = "<debug-builds-instrumentation-key>";
			public const string ReleaseBuildsIntegrationTests = "<integration-tests-instrumentation-key>";
			public const string ReleaseBuildsDesignTime = "<design-time-instrumentation-key>";
			public const string ReleaseBuildsRuntime = "<runtime-instrumentation-key>";
		}

		/// <summary>
		/// Guards only the one-time client setup in `InitClient`.
		/// </summary>
		private static readonly object Lock = new object();
		/// <summary>
		/// Static initializers run in textual order, so this is computed before the throttlers
		/// below, and `GetExecutionContext` depends on none of them.
		/// </summary>
		private static readonly ExecutionContext ExecutionCtx = GetExecutionContext();
		private static readonly CpuUsageMonitor CpuMonitor = new CpuUsageMonitor();
		private static readonly Stopwatch SessionStopwatch = new Stopwatch();
		private static readonly UsageRegistry ComponentsUsageRegistry = new UsageRegistry();
		private static readonly UsageRegistry TasksUsageRegistry = new UsageRegistry();
		private static readonly ComponentsUsageMetrics ComponentsUsage = new ComponentsUsageMetrics();
		/// <summary>
		/// Consulted by every public tracking call through `ShouldThrottle`. Refusals are counted
		/// and reported at session end.
		/// </summary>
		private static readonly RollingWindowThrottler RateLimiter = new RollingWindowThrottler(100, TimeSpan.FromMinutes(1));
		/// <summary>
		/// The last-write time of this file marks the latest enabled production session on the
		/// machine. For example, a session starting at 10:00 writes the file; another process at
		/// 10:04 sees 4 minutes, which is within 10, and disables telemetry; one at 10:12 enables
		/// it and rewrites the file.
		/// </summary>
		private static readonly MachineLevelThrottler MachineThrottler = new MachineLevelThrottler(Path.Combine(Utils.AppSettingsFolder, "telemetry.throttle"), TimeSpan.FromMinutes(10));
		private static IDTSVariableDispenser100 _dispenser;
		private static TelemetryClient _telem;
		private static InMemoryChannel _channel;
		/// <summary>
		/// Reported as the "Throttled Events" metric on the session end event.
		/// </summary>
		private static ulong _numThrottledEvents;

		private static TelemetryClient Client()
		{
			InitClient();
			return _telem;
		}

		/// <summary>
		/// `_telem` is assigned before the disable check, so a disabled session still gets a client
		/// and later calls return at the null check. The stopwatch, CPU monitor, channel settings,
		/// session start event and shutdown hook are set up only when telemetry is enabled.
		/// </summary>
		private static void InitClient()
		{
			lock (Lock)
			{
				if (_telem != null)
					return;

				_telem = CreateClient();

				if (TelemetryConfiguration.Active.DisableTelemetry)
					return;

				SessionStopwatch.Start();
				// CPU sampling is skipped inside the Visual Studio designer process.
				if (ExecutionCtx != ExecutionContext.VisualStudio)
					CpuMonitor.Start();

				// The cast requires the active channel to be an `InMemoryChannel`, and sets a
				// 15-second batch interval.
				_channel = (InMemoryChannel)TelemetryConfiguration.Active.TelemetryChannel;
				_channel.SendingInterval = TimeSpan.FromSeconds(15);

				// Runs inside the lock and uses `_telem` directly, which is already assigned at
				// this point.
				TrackSessionStart();

				// The default domain ends with the process, other domains can unload separately,
				// so the handler is attached to whichever event ends this domain.
				if (AppDomain.CurrentDomain.IsDefaultAppDomain())
					AppDomain.CurrentDomain.ProcessExit += AppDomainShuttingDown;
				else
					AppDomain.CurrentDomain.DomainUnload += AppDomainShuttingDown;
			}
		}

		/// <summary>
		/// Flushes right away so the start event does not wait for the channel's 15-second
		/// interval.
		/// </summary>
		private static void TrackSessionStart()
		{
			var properties = new Dictionary<string, string>
			{
				{"Execution Context", ExecutionCtx.ToString()},
				{"Current Directory", Environment.CurrentDirectory},
				{"Command Line Arguments", GetCommandLineArgsForLogging()}
			};

			if (ExecutionCtx == ExecutionContext.VisualStudio)
				properties["Display Resolution"] = GetDisplayResolution();

			_telem.TrackEvent(Event.SessionStart, properties);
			_telem.Flush();
		}

		/// <summary>
		/// Skips `args[0]`, the executable, and drops `/wrapmachinename` and `/set` (matched after
		/// lower-casing) together with the value after each. For example, `dtexec /F p.dtsx /SET
		/// x;1` logs "/F p.dtsx".
		/// </summary>
		private static string GetCommandLineArgsForLogging()
		{
			var argsToIgnore = new[] {"/wrapmachinename", "/set"};
			var args = Environment.GetCommandLineArgs();
			var prunedArgs = new List<string>();

			for (int i = 1; i < args.Length; i++)
			{
				var idenifier = args[i].ToLower();
				if (idenifier == argsToIgnore[0] || idenifier == argsToIgnore[1])
				{
					i++;
				}
				else
				{
					prunedArgs.Add(args[i]);
				}
			}

			return string.Join(" ", prunedArgs.ToArray());
		}

		/// <summary>
		/// The monitor is stopped first so no timer sample arrives while the final metrics are
		/// read. Every exception is swallowed so shutdown cannot fail here.
		/// </summary>
		private static void AppDomainShuttingDown(object sender, EventArgs e)
		{
			try
			{
				CpuMonitor.Stop();

				TrackSessionEnd();

				Client().Flush();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Per-component summaries are sent before the session end event. Process timing and memory
		/// figures are added only outside design mode, with memory turned into KB by integer
		/// division.
		/// </summary>
		private static void TrackSessionEnd()
		{
			ComponentsUsage.SendSummaryEvents();

			var properties = new Dictionary<string, string>()
			{
				{"Execution Context", ExecutionCtx.ToString()},
				{"Components Used", ComponentsUsageRegistry.SortedItems},
				{"Tasks Used", TasksUsageRegistry.SortedItems}
			};

			var metrics = new Dictionary<string, double>();
			if (Utils.IsRunningInDesignMode() == false)
			{
				Process currentProcess = Process.GetCurrentProcess();

				metrics = new Dictionary<string, double>()
				{
					{"Execution Time (sec)", SessionStopwatch.Elapsed.TotalSeconds},
					{"User Mode Processor Time (sec)", currentProcess.UserProcessorTime.TotalSeconds},
					{"Kernel Mode Processor Time (sec)", currentProcess.PrivilegedProcessorTime.TotalSeconds},
					{"Total Processor Time (sec)", currentProcess.TotalProcessorTime.TotalSeconds},
					{"Max Processor Utilization (%)", CpuMonitor.MaxPercentProcessorTime},
					{"Max Working Set (Kb)", currentProcess.PeakWorkingSet64 / 1024},
					{"Max Paged Memory (Kb)", currentProcess.PeakPagedMemorySize64 / 1024},
					{"Max Virtual Memory (Kb)", currentProcess.PeakVirtualMemorySize64 / 1024}
				};
			}

			// Added after the branch so the count is present in both cases.
			metrics.Add("Throttled Events", _numThrottledEvents);

			Client().TrackEvent(Event.SessionEnd, properties, metrics);
		}

		/// <summary>
		/// The disable flag is set on the shared `TelemetryConfiguration.Active`, and `InitClient`
		/// reads it back. In production, a session that passes the machine throttle rewrites the
		/// throttle file, so other processes starting within the interval stay silent.
		/// </summary>
		private static TelemetryClient CreateClient()
		{
			var client = new TelemetryClient { InstrumentationKey = GetInstrumentationKey() };
			TelemetryConfiguration.Active.DisableTelemetry = ShouldDisableTelemetry();
			if (TelemetryConfiguration.Active.DisableTelemetry)
				return client; // no reason to continue setting up the client if we're not using it

			if (ExecutionCtx == ExecutionContext.Production)
				MachineThrottler.UpdateThrottleFile();

			// These context values are attached to every item this client sends.
			client.Context.User.Id = Environment.UserName;
			client.Context.User.AccountId = GetAccountId();
			client.Context.Session.Id = Guid.NewGuid().ToString();
			client.Context.Component.Version = Utils.GetProductFileVersionInfo().FileVersion;
			client.Context.GlobalProperties["SQL Version"] = Utils.GetSqlVersion();
			var process = Process.GetCurrentProcess();
			client.Context.GlobalProperties["Process Name"] = process.ProcessName;
			// `MainModule` can be null, in which case the version properties are left null.
			var processFileVersionInfo = process.MainModule?.FileVersionInfo;
			client.Context.GlobalProperties["Process Version"] = processFileVersionInfo?.ProductVersion;
			client.Context.GlobalProperties["Process Major Version"] = processFileVersionInfo?.ProductMajorPart.ToString();
			client.Context.GlobalProperties["Is 64 bit process"] = (IntPtr.Size == 8).ToString();
			client.Context.Device.OperatingSystem = GetDeviceOS();

			// Often null at this point; `LoadLicenseeInfo` refreshes it once a dispenser is
			// supplied.
			client.Context.GlobalProperties["License Information"] = GetLicenseInformation();
			client.Context.GlobalProperties["Machine Id"] = GetMachineId();

			return client;
		}

		/// <summary>
		/// Unit tests get an empty key, and any context not listed, which is Production, gets the
		/// runtime key.
		/// </summary>
		private static string GetInstrumentationKey()
		{
			switch (ExecutionCtx)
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
		/// Test contexts always disable telemetry. Production also disables when the machine
		/// throttle is active. Otherwise a registry value of 0 for `EnableTelemetry` disables it
		/// and any other integer enables it.
		/// </summary>
		private static bool ShouldDisableTelemetry()
		{
			if (ExecutionCtx == ExecutionContext.InternalUnitTests)
				return true;
			
			if (ExecutionCtx == ExecutionContext.InternalIntegrationTests)
				return true;
			
			if (ExecutionCtx == ExecutionContext.Production && MachineThrottler.ShouldDisableTelemetry())
				return true;

			return (int)Utils.GetRegistryValue(@"Software\WelreRio", "EnableTelemetry") == 0;
		}
		
		/// <summary>
		/// Compares the upper-cased process name: DEVENV or PROFILER means Visual Studio, any name
		/// containing .VSHOST or .EXE means unit tests, VSTESTHOST with the build folder present
		/// means integration tests, and anything else is Production.
		/// </summary>
		private static ExecutionContext GetExecutionContext()
		{
			string processName = Process.GetCurrentProcess().ProcessName.ToUpper();
			if (processName == "DEVENV" || processName == "PROFILER")
				return ExecutionContext.VisualStudio;

			if (processName.Contains(".VSHOST") || processName.Contains(".EXE"))
				return ExecutionContext.InternalUnitTests;

			if (processName == "VSTESTHOST" && Directory.Exists(@"C:\SourceUtilities\Build"))
				return ExecutionContext.InternalIntegrationTests;

			return ExecutionContext.Production;
		}

		/// <summary>
		/// Tries the Windows domain first, then the WMI product identifying number, then the
		/// machine name. WMI failures are ignored.
		/// </summary>
		private static string GetAccountId()
		{
			string windowsDomain = GetWindowsDomain();
			if (windowsDomain != null)
				return "Windows Domain: " + windowsDomain;

			try
			{
				string prodId = GetWmiProductID();
				if (prodId != null)
					return prodId;
			}
			catch
			{
			}

			return Environment.MachineName;
		}

		/// <summary>
		/// Reads the TCP/IP Domain value from the 64-bit registry view, then falls back to the
		/// Control Panel setting. Any value that is not a string yields null.
		/// </summary>
		private static string GetWindowsDomain()
		{
			object domain = null;
			try
			{
				var lmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				RegistryKey subkey = lmKey.OpenSubKey(@"System\CurrentControlSet\Services\Tcpip\Parameters");
				domain = subkey?.GetValue(@"Domain");
				subkey?.Close();
			}
			catch
			{
			}

			if (domain == null)
			{
				try
				{
					domain = Utils.GetRegistryValue("Domain", @"Control Panel\International");
				}
				catch
				{
				}
			}

			return domain as string;
		}

		/// <summary>
		/// Any failure while reading the machine id yields null instead of an exception.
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
		/// Only the first dispenser is kept and later calls do nothing. Calling `Client()` also
		/// initializes telemetry if that has not happened yet.
		/// </summary>
		public static void LoadLicenseeInfo(IDTSVariableDispenser100 dispenser)
		{
			if (_dispenser != null)
				return;

			_dispenser = dispenser;
			Client().Context.GlobalProperties["License Information"] = GetLicenseInformation();
		}

		/// <summary>
		/// Licensing errors go to a no-op handler, and any exception yields null, so license lookup
		/// never interrupts telemetry setup.
		/// </summary>
		private static string GetLicenseInformation()
		{
			try
			{
				License.LogHandler logSilentLicensingErrors = (ex, message) => { };
				var details = _dispenser != null ? License.Check(logSilentLicensingErrors, string.Empty, null) : License.Check(logSilentLicensingErrors, string.Empty, null);
				return details?.Licensee;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the `IdentifyingNumber` of the first WMI row, or null when there are none. WMI
		/// exceptions propagate to the caller's catch.
		/// </summary>
		private static string GetWmiProductID()
		{
			var mo = new ManagementObjectSearcher("Select * from Win32_ComputerSystemProduct");
			using (ManagementObjectCollection moc = mo.Get())
			{
				foreach (var item in moc)
				{
					var prodId = Convert.ToString(item["IdentifyingNumber"]);

					item.Dispose();
					return prodId;
				}
			}
			return null;
		}

		/// <summary>
		/// Falls back to `Environment.OSVersion` text when the WMI query fails or gives an empty
		/// caption.
		/// </summary>
		private static string GetDeviceOS()
		{
			string os = string.Empty;
			try
			{
				var mos = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
				using (ManagementObjectCollection moc = mos.Get())
				{
					foreach (var item in moc)
					{
						os = Convert.ToString(item["Caption"]);

						item.Dispose();
						break;
					}
				}
			}
			catch
			{
			}

			return string.IsNullOrEmpty(os) ? $"{Environment.OSVersion}" : os;
		}

		/// <summary>
		/// Reports the screen with the largest pixel area. For example, 1920x1080 (2,073,600
		/// pixels) wins over 2560x720 (1,843,200). With no screens it returns "0x0".
		/// </summary>
		private static string GetDisplayResolution()
		{
			int maxHeight = 0;
			int maxWidth = 0;
			int maxArea = 0;

			foreach (var screen in Screen.AllScreens)
			{
				var h = screen.Bounds.Height;
				var w = screen.Bounds.Width;
				var m = h * w;

				if (m > maxArea)
				{
					maxHeight = h;
					maxWidth = w;
					maxArea = m;
				}
			}

			return $"{maxWidth}x{maxHeight}";
		}

		#region Public Telemetry Events

		/// <summary>
		/// Traces are rate-limited but, unlike events, are not filtered out in production.
		/// </summary>
		public static void TrackTrace(string message, SeverityLevel level = SeverityLevel.Information, IDictionary<string, string> properties = null)
		{
			if (ShouldThrottle()) return;
			Client().TrackTrace(message, level, properties);
		}

		public static void Info(string message, IDictionary<string, string> properties = null)
		{
			if (ShouldThrottle()) return;
			Client().TrackTrace(message, SeverityLevel.Information, properties);
		}

		public static void Warn(string message, IDictionary<string, string> properties = null)
		{
			if (ShouldThrottle()) return;
			Client().TrackTrace(message, SeverityLevel.Warning, properties);
		}

		/// <summary>
		/// Usage is recorded before any filtering or throttling, so session summaries list names
		/// even when the event itself is dropped. For the two registering events, `properties` must
		/// be non-null and contain "Task Name" or "Component Name".
		/// </summary>
		public static void TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
		{
			if (eventName == Event.ExecuteTask)
				TasksUsageRegistry.RegisterUsage(properties["Task Name"]);
			else if (eventName == Event.InitializeComponent)
				ComponentsUsageRegistry.RegisterUsage(properties["Component Name"]);

			if (ExecutionCtx == ExecutionContext.Production)
			{
				// Forces setup in production so the session start event and shutdown hook exist
				// even when this event is discarded.
				InitClient();
				if (eventName != Event.ExecuteComponentSummary && eventName != Event.SessionStart && eventName != Event.SessionEnd)
					return;
			}

			if (ShouldThrottle()) return;

			Client().TrackEvent(eventName, properties, metrics);
		}

		/// <summary>
		/// Metrics are always added to the per-component aggregate. The individual instrumented
		/// event is sent only outside production.
		/// </summary>
		public static void TrackComponentPostExecute(string componentName, string name, double secondsExecuted, long rowsRead, long rowsWritten)
		{
			ComponentsUsage.RecordMetrics(componentName, secondsExecuted, rowsRead, rowsWritten);

			if (ExecutionCtx == ExecutionContext.Production)
				return;

			var properties = new Dictionary<string, string>()
			{
				{"Component Name", componentName},
				{"Instance Name", name},
			};

			var metrics = new Dictionary<string, double>()
			{
				{"Execution Time (sec)", secondsExecuted},
				{"Rows Read", rowsRead},
				{"Rows Written", rowsWritten}
			};

			TrackEvent("PostExecuteInstrumented", properties, metrics);
		}
		
		/// <summary>
		/// Exceptions are never reported in production.
		/// </summary>
		public static void TrackException(Exception ex, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
		{
			if (ExecutionCtx == ExecutionContext.Production)
				return;

			if (ShouldThrottle()) return;
			Client().TrackException(ex, properties, metrics);
		}

		#endregion

		/// <summary>
		/// Each refusal by the rate limiter is counted for the session end metrics.
		/// </summary>
		private static bool ShouldThrottle()
		{
			var ret = RateLimiter.ShouldThrottle(out _);
			if (ret)
				_numThrottledEvents++;

			return ret;
		}

		/// <summary>
		/// Aggregates execution metrics per component name under a lock. `SendSummaryEvents` turns
		/// them into one event per component at session end.
		/// </summary>
		internal sealed class ComponentsUsageMetrics
		{
			private readonly object _lock = new object();
			private readonly Dictionary<string, ComponentsUsage> _metrics = new Dictionary<string, ComponentsUsage>();

			private sealed class ComponentsUsage
			{
				public long NumberOfExecutions;
				public double MaxExecutionTimeSeconds;
				public double TotalExecutionTimeSeconds;
				public long TotalRowsRead;
				public long MaxRowsRead;
				public long TotalRowsWritten;
				public long MaxRowsWritten;

				/// <summary>
				/// `NumberOfExecutions` is at least 1, because an instance is created only in
				/// `RecordMetrics`, which records right away. The row averages use integer
				/// division, so 10 rows over 3 executions gives 3.
				/// </summary>
				public double AvgExecutionTimeSeconds => TotalExecutionTimeSeconds / NumberOfExecutions;
				public long AvgRowsRead => TotalRowsRead / NumberOfExecutions;
				public long AvgRowsWritten => TotalRowsWritten / NumberOfExecutions;

				/// <summary>
				/// Maximums start at zero, so negative inputs add to the totals but never become a
				/// maximum.
				/// </summary>
				public void RecordExecutionMetrics(double secondsExecuted, long rowsRead, long rowsWritten)
				{
					++NumberOfExecutions;
					RecordSecondsExecuted(secondsExecuted);
					RecordRowsRead(rowsRead);
					RecordRowsWritten(rowsWritten);
				}

				private void RecordSecondsExecuted(double value)
				{
					TotalExecutionTimeSeconds += value;
					if (value > MaxExecutionTimeSeconds)
						MaxExecutionTimeSeconds = value;
				}

				private void RecordRowsRead(long value)
				{
					TotalRowsRead += value;
					if (value > MaxRowsRead)
						MaxRowsRead = value;
				}

				private void RecordRowsWritten(long value)
				{
					TotalRowsWritten += value;
					if (value > MaxRowsWritten)
						MaxRowsWritten = value;
				}
			}

			public void RecordMetrics(string componentName, double secondsExecuted, long rowsRead, long rowsWritten)
			{
				lock (_lock)
				{
					if (_metrics.TryGetValue(componentName, out var usage) == false)
					{
						usage = new ComponentsUsage();
						_metrics[componentName] = usage;
					}

					usage.RecordExecutionMetrics(secondsExecuted, rowsRead, rowsWritten);
				}
			}

			/// <summary>
			/// Calls the client directly, so summaries bypass both the rate limiter and the
			/// production event filter.
			/// </summary>
			public void SendSummaryEvents()
			{
				foreach (var componentMetric in _metrics)
				{
					ComponentsUsage usage = componentMetric.Value;
					var metrics = new Dictionary<string, double>
					{
						{"Num Executions", usage.NumberOfExecutions},
						{"Max Time (sec)", usage.MaxExecutionTimeSeconds},
						{"Avg Time (sec)", usage.AvgExecutionTimeSeconds},
						{"Total Time (sec)", usage.TotalExecutionTimeSeconds},
						{"Max Rows Read", usage.MaxRowsRead},
						{"Avg Rows Read", usage.AvgRowsRead},
						{"Total Rows Read", usage.TotalRowsRead},
						{"Max Rows Written", usage.MaxRowsWritten},
						{"Avg Rows Written", usage.AvgRowsWritten},
						{"Total Rows Written", usage.TotalRowsWritten}
					};

					var properties = new Dictionary<string, string>() {{"Component Name", componentMetric.Key}};

					Client().TrackEvent(Event.ExecuteComponentSummary, properties, metrics);
				}
			}
		}

		/// <summary>
		/// Every 3 seconds, queries WMI for this process's `PercentProcessorTime` and keeps the
		/// largest value seen. All exceptions inside the timer callback are swallowed so sampling
		/// failures never reach the timer thread.
		/// </summary>
		private sealed class CpuUsageMonitor
		{
			private Timer _cpuMonitor = new Timer(3000);
			private ulong _maxPercentProcessorTime;

			public ulong MaxPercentProcessorTime => _maxPercentProcessorTime;

			public void Start()
			{
				_cpuMonitor.AutoReset = true;
				_cpuMonitor.Enabled = true;
				_cpuMonitor.Start();
				_cpuMonitor.Elapsed += (a, b) =>
				{
					try
					{
						_maxPercentProcessorTime = Math.Max(_maxPercentProcessorTime, GetCurrentProcessMaxPercentProcessorTime());
					}
					catch (System.Runtime.InteropServices.SEHException)
					{
					}
					catch (AccessViolationException)
					{
					}
					catch (ManagementException e)
					{
						var managementApiError = e.ErrorCode;
					}
					catch (Exception)
					{
					}
					catch
					{
					}
				};
			}

			/// <summary>
			/// The timer is disposed, so this monitor cannot be started again.
			/// </summary>
			public void Stop()
			{
				_cpuMonitor.Enabled = false;
				_cpuMonitor.Dispose();
			}

			/// <summary>
			/// Filters the WMI performance class by the current process id and returns the first
			/// row's value, or 0 when no row matches.
			/// </summary>
			private static ulong GetCurrentProcessMaxPercentProcessorTime()
			{
				var mos = new ManagementObjectSearcher(@"Select * from Win32_PerfFormattedData_PerfProc_Process where IDProcess = " + Process.GetCurrentProcess().Id);
				using (ManagementObjectCollection moc = mos.Get())
				{
					foreach (var item in moc)
					{
						ulong percentProcessorTime = Convert.ToUInt64(item["PercentProcessorTime"]);
						item.Dispose();
						return percentProcessorTime;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// Works as a set: the keys are the data and the values are always null, so registering the
		/// same name twice keeps one entry.
		/// </summary>
		private sealed class UsageRegistry
		{
			private readonly object _lock = new object();
			private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

			public void RegisterUsage(string key)
			{
				lock (_lock)
				{
					_data[key] = null;
				}
			}

			/// <summary>
			/// Joins the distinct registered names with ", " while holding the lock.
			/// </summary>
			public string SortedItems
			{
				get
				{
					lock (_lock)
					{
						return string.Join(", ", _data.Keys.ToArray());
					}
				}
			}
		}

		private sealed class MachineLevelThrottler
		{
			private readonly string _file;
			private readonly TimeSpan _interval;

			public MachineLevelThrottler(string file, TimeSpan interval)
			{
				_file = file;
				_interval = interval;
			}

			/// <summary>
			/// Returns false when no file exists and true when it was written within the interval.
			/// Any I/O error also returns true, so failures leave telemetry off.
			/// </summary>
			public bool ShouldDisableTelemetry()
			{
				try
				{
					if (File.Exists(_file) == false)
						return false;

					return DateTime.Now - File.GetLastWriteTime(_file) <= _interval;
				}
				catch (Exception)
				{
					return true;
				}
			}

			/// <summary>
			/// Only the file's write time matters to `ShouldDisableTelemetry`; the ticks written
			/// are never read back. Failures are ignored.
			/// </summary>
			public void UpdateThrottleFile()
			{
				try
				{
					var directory = Path.GetDirectoryName(_file);
					if (Directory.Exists(directory) == false)
						Directory.CreateDirectory(directory);

					File.WriteAllText(_file, DateTime.Now.Ticks.ToString());
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
