using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using WelreRio.Services.Configuration;

namespace WelreRio.Services
{
    public enum JobStatus
    {
        Invalid,
        Queued,
        Running,
        Completed,
        Failed,
        Interrupted
    }

    /// <summary>
    /// One run of a service's package: the inputs set on it, the outputs the run gave back, its status.
    /// </summary>
    public class Job : IDisposable
    {
        private readonly ManualResetEventSlim m_finished = new ManualResetEventSlim(false);
        private readonly Dictionary<string, Output> m_outputs = new Dictionary<string, Output>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Stream> m_attachedOutputs = new Dictionary<string, Stream>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> m_tempFiles = new List<string>();
        private volatile bool m_disposed;

        internal Job(Service service)
        {
            Service = service;
            Service.Inputs = Service.Inputs ?? new Inputs();
        }

        public Guid Id { get; } = Guid.NewGuid();
        public JobStatus Status { get; internal set; } = JobStatus.Invalid;
        public DateTime? StartTime { get; internal set; }
        public DateTime? EndTime { get; internal set; }
        public string Error { get; internal set; }
        public Service Service { get; }

        /// <summary>The outputs of the finished run, by name.</summary>
        public IDictionary<string, Output> Outputs => m_outputs;

        /// <summary>
        /// Sets an input of the service. A stream (e.g. a request body) is saved to a file whose path is the input's value.
        /// </summary>
        public void SetInput(string name, object value)
        {
            var input = Service.Inputs.Input.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            if (input == null)
            {
                input = new Input { Name = name, ChannelType = value is Stream ? "Stream" : "Variable" };
                Service.Inputs.Input.Add(input);
            }

            if (value is Stream stream)
            {
                var path = Path.GetTempFileName();
                m_tempFiles.Add(path);
                using (var file = File.Create(path))
                    stream.CopyToAsync(file).GetAwaiter().GetResult();
                input.Value = path;
            }
            else
            {
                input.Value = value?.ToString();
            }
        }

        /// <summary>Writes the named output to the stream when the run has finished.</summary>
        public void AttachOutput(string name, Stream stream)
        {
            m_attachedOutputs[name] = stream;
        }

        internal void Queued()
        {
            Status = JobStatus.Queued;
            m_finished.Reset();
        }

        internal void Started()
        {
            Status = JobStatus.Running;
            StartTime = DateTime.Now;
        }

        internal void Finished(bool success, string error, IDictionary<string, string> values)
        {
            // The declared outputs take the values the run gave back; without declared outputs every value is an output.
            var declared = Service.Outputs?.Output;
            if (declared != null && declared.Count > 0)
            {
                foreach (var output in declared)
                {
                    if (values.TryGetValue(output.Name, out var value))
                        output.Value = value;
                    m_outputs[output.Name] = output;
                }
            }
            else
            {
                Service.Outputs = new Outputs { Output = values.Select(v => new Output { Name = v.Key, ChannelType = "Variable", Value = v.Value }).ToList() };
                foreach (var output in Service.Outputs.Output)
                    m_outputs[output.Name] = output;
            }

            foreach (var attached in m_attachedOutputs)
            {
                if (!m_outputs.TryGetValue(attached.Key, out var output) || output.Value == null)
                    continue;
                var bytes = output.ChannelType == "Stream" && File.Exists(output.Value)
                    ? File.ReadAllBytes(output.Value)
                    : Encoding.UTF8.GetBytes(output.Value);
                attached.Value.WriteAsync(bytes, 0, bytes.Length).GetAwaiter().GetResult();
            }

            Error = error;
            EndTime = DateTime.Now;
            Status = success ? JobStatus.Completed : JobStatus.Failed;
            m_finished.Set();
            if (m_disposed)
                _DeleteTempFiles();
        }

        internal bool WaitForCompletion(int timeout) => m_finished.Wait(timeout);

        public XElement ToXElement()
        {
            return new XElement("JobXmlData",
                new XAttribute("Id", Id),
                new XAttribute("Status", Status),
                StartTime?.Let(t => new XAttribute("StartTime", XmlConvert.ToString(t, XmlDateTimeSerializationMode.RoundtripKind))),
                EndTime?.Let(t => new XAttribute("EndTime", XmlConvert.ToString(t, XmlDateTimeSerializationMode.RoundtripKind))),
                Service.ToXml(),
                Error?.Let(e => new XElement("Error", e)));
        }

        public void Dispose()
        {
            // A job still queued or running keeps its input files until its run has finished.
            m_disposed = true;
            if (Status == JobStatus.Queued || Status == JobStatus.Running)
                return;
            _DeleteTempFiles();
        }

        private void _DeleteTempFiles()
        {
            foreach (var file in m_tempFiles)
            {
                try { File.Delete(file); } catch (IOException) { }
            }
            m_tempFiles.Clear();
        }
    }
}
