using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using WelreRio.Services.Configuration;

namespace WelreRio.Services
{
    /// <summary>
    /// The job engine: it reads the services and the profile from the configuration file, keeps the profile's
    /// runners and runs each job's package through the SSIS package runner (a process: the runner command of the
    /// profile's unit, else the WELRERIO_DTSRUN environment setting, else "DtsRun"), passing the job's inputs as
    /// package variables and reading the variables' final values back as the job's outputs.
    /// </summary>
    public class ExecutionContext : IExecutionContext
    {
        public const string RunnerEnvironmentVariable = "WELRERIO_DTSRUN";

        private static readonly ILog Log = LogManager.GetLogger(typeof(ExecutionContext));

        private readonly ServiceConfiguration m_configuration;
        private readonly Profile m_profile;
        private readonly string m_configFolder;
        private readonly BlockingCollection<Job> m_queue = new BlockingCollection<Job>();
        private readonly List<Thread> m_runners = new List<Thread>();
        private readonly object m_sync = new object();
        private bool m_disposed;

        public ExecutionContext(string configPath, string profile)
        {
            m_configuration = ServiceConfiguration.Load(configPath);
            m_configFolder = Path.GetDirectoryName(Path.GetFullPath(configPath));
            m_profile = m_configuration.Profiles.FirstOrDefault(p => string.Equals(p.Name, profile, StringComparison.OrdinalIgnoreCase));
            if (m_profile == null && m_configuration.Profiles.Count > 0)
                throw new InvalidOperationException($"Profile '{profile}' not found in '{configPath}'.");
        }

        public void LaunchRunners(int timeout)
        {
            lock (m_sync)
            {
                if (m_disposed || m_runners.Count > 0)
                    return;

                var count = Math.Max(1, m_profile?.Units.Sum(u => u.MinNumberOfRunners) ?? 1);
                using (var ready = new CountdownEvent(count))
                {
                    for (var i = 0; i < count; i++)
                    {
                        var runner = new Thread(() => _RunnerLoop(ready)) { IsBackground = true, Name = "Runner " + (i + 1) };
                        m_runners.Add(runner);
                        runner.Start();
                    }
                    if (!ready.Wait(timeout))
                        Log.Warn($"Not all {count} runners were ready within {timeout} ms.");
                }
            }
        }

        public Job CreateJob(string serviceName)
        {
            var service = m_configuration.Services.FirstOrDefault(s => string.Equals(s.Name, serviceName, StringComparison.OrdinalIgnoreCase))
                          ?? throw new InvalidOperationException($"ERROR: Service not found ({serviceName})!");
            return new Job(service.Clone());
        }

        public bool SubmitJob(Job job, bool synchronized)
        {
            lock (m_sync)
            {
                if (m_disposed || m_runners.Count == 0)
                    return false;
                job.Queued();
                m_queue.Add(job);
            }
            if (synchronized)
                job.WaitForCompletion(Timeout.Infinite);
            return true;
        }

        /// <summary>
        /// Waits for the job to finish; the job when it has, null when the time ran out.
        /// </summary>
        public static Job WaitResult(Job job, int timeout)
        {
            return job.WaitForCompletion(timeout) ? job : null;
        }

        public void Dispose()
        {
            lock (m_sync)
            {
                if (m_disposed)
                    return;
                m_disposed = true;
                m_queue.CompleteAdding();
            }
            foreach (var runner in m_runners)
                runner.Join(TimeSpan.FromSeconds(5));
        }

        private void _RunnerLoop(CountdownEvent ready)
        {
            ready.Signal();
            foreach (var job in m_queue.GetConsumingEnumerable())
            {
                try
                {
                    _Run(job);
                }
                catch (Exception ex)
                {
                    Log.Error($"Job {job.Id} failed.", ex);
                    job.Finished(false, ex.Message, new Dictionary<string, string>());
                }
            }
        }

        private void _Run(Job job)
        {
            job.Started();
            var package = job.Service.Package?.Path ?? throw new InvalidOperationException($"Service '{job.Service.Name}' names no package.");
            if (!Path.IsPathRooted(package))
                package = Path.Combine(m_configFolder, package);

            var (fileName, arguments) = _SplitCommand(RunnerCommand);
            var startInfo = new ProcessStartInfo(fileName)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = m_configFolder
            };
            foreach (var argument in arguments)
                startInfo.ArgumentList.Add(argument);
            startInfo.ArgumentList.Add(package);
            foreach (var input in job.Service.Inputs.Input.Where(i => i.Value != null))
            {
                startInfo.ArgumentList.Add("/Set");
                startInfo.ArgumentList.Add(input.Name + "=" + input.Value);
            }

            Log.Debug($"Job {job.Id}: {fileName} {string.Join(" ", startInfo.ArgumentList)}");
            using (var process = Process.Start(startInfo))
            {
                var stderr = process.StandardError.ReadToEndAsync();
                var stdout = process.StandardOutput.ReadToEndAsync();
                var timeout = (job.Service.Timeout ?? m_profile?.Timeout)?.Let(s => s * 1000) ?? Timeout.Infinite;
                if (!process.WaitForExit(timeout))
                {
                    process.Kill(true);
                    job.Finished(false, $"The package run did not finish within {timeout / 1000} s.", new Dictionary<string, string>());
                    return;
                }
                process.WaitForExit();
                var output = stdout.Result;
                var values = ParseRunnerOutput(output);
                var success = process.ExitCode == 0;
                var error = success ? null : _LastLines(stderr.Result.Length > 0 ? stderr.Result : output);
                job.Finished(success, error, values);
            }
        }

        /// <summary>
        /// The runner command: the profile unit's ProcessStartInfo (environment settings expanded), else the
        /// WELRERIO_DTSRUN environment setting, else "DtsRun" on the PATH.
        /// </summary>
        internal string RunnerCommand
        {
            get
            {
                var configured = m_profile?.Units.Select(u => u.ProcessStartInfo).FirstOrDefault(p => !string.IsNullOrWhiteSpace(p));
                if (configured != null)
                    return Environment.ExpandEnvironmentVariables(configured);
                return Environment.GetEnvironmentVariable(RunnerEnvironmentVariable) ?? "DtsRun";
            }
        }

        /// <summary>
        /// The package variables' final values that the runner prints, one a line: "Variable [Namespace::]Name = value".
        /// </summary>
        public static IDictionary<string, string> ParseRunnerOutput(string output)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match match in Regex.Matches(output ?? "", @"^Variable\s+(?:\w+::)?(?<name>[^\s=]+)\s*=\s?(?<value>.*?)\r?$", RegexOptions.Multiline))
                values[match.Groups["name"].Value] = match.Groups["value"].Value;
            return values;
        }

        private static (string, string[]) _SplitCommand(string command)
        {
            var parts = Regex.Matches(command, "\"([^\"]*)\"|(\\S+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .ToArray();
            return (parts[0], parts.Skip(1).ToArray());
        }

        private static string _LastLines(string text)
        {
            var lines = text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();
            return string.Join(Environment.NewLine, lines.Skip(Math.Max(0, lines.Length - 5)));
        }
    }
}
