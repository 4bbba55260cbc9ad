using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WelreRio.Bridge.Tests
{
    /// <summary>
    /// The bridge started from its Main (`dotnet WelreRio.Bridge.AspNetCore.dll --config ... --urls ...`) on a free
    /// loopback port, with the SSIS package runner as its runner command.
    /// </summary>
    public sealed class BridgeProcess : IDisposable
    {
        private readonly Process m_process;
        private readonly StringBuilder m_log = new StringBuilder();

        public BridgeProcess(string configXml)
        {
            Folder = Path.Combine(Path.GetTempPath(), "bridge-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "config.xml"), configXml);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseAddress = new Uri($"http://127.0.0.1:{port}");

            var bridge = typeof(WelreRio.Bridge.AspNetCore.BridgeApp).Assembly.Location;
            var startInfo = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var argument in new[] { bridge, "--config", "config.xml", "--urls", BaseAddress.ToString() })
                startInfo.ArgumentList.Add(argument);
            startInfo.Environment["WELRERIO_DTSRUN"] = RunnerCommand;
            m_process = Process.Start(startInfo);
            m_process.OutputDataReceived += (_, e) => { lock (m_log) m_log.AppendLine(e.Data); };
            m_process.ErrorDataReceived += (_, e) => { lock (m_log) m_log.AppendLine(e.Data); };
            m_process.BeginOutputReadLine();
            m_process.BeginErrorReadLine();
        }

        /// <summary>`mono DtsRun.exe`, the runner the build put beside the tests.</summary>
        public static string RunnerCommand
        {
            get
            {
                var pathFile = Path.Combine(AppContext.BaseDirectory, "dtsrun-path.txt");
                var runner = File.Exists(pathFile) ? File.ReadAllText(pathFile).Trim() : "DtsRun.exe";
                return $"mono \"{runner}\"";
            }
        }

        public string Folder { get; }
        public Uri BaseAddress { get; }

        public string Log
        {
            get { lock (m_log) return m_log.ToString(); }
        }

        /// <summary>Waits until the bridge listens; false when it ended first.</summary>
        public bool WaitUntilListening()
        {
            var until = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < until)
            {
                if (Log.Contains("Now listening on"))
                    return true;
                if (m_process.HasExited)
                {
                    m_process.WaitForExit();
                    return false;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("The bridge did not start: " + Log);
        }

        public bool WaitForExit(int milliseconds)
        {
            var exited = m_process.WaitForExit(milliseconds);
            if (exited)
                m_process.WaitForExit();
            return exited;
        }

        public HttpClient CreateClient() => new HttpClient { BaseAddress = BaseAddress, Timeout = TimeSpan.FromSeconds(90) };

        public void Dispose()
        {
            if (!m_process.HasExited)
            {
                m_process.Kill(true);
                m_process.WaitForExit();
            }
            m_process.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
