using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SSIS.Runner.Tests
{
    /// <summary>The host's part that jobs rest on, run from the start through the package runner.</summary>
    public class HostTests
    {
        const string Runtime = "WelreRio.SSISPlus.2014";

        /// <summary>Writes the package into a folder of its own, runs the runner on it and returns its exit code and output.</summary>
        static int Run(string packageXml, out string output, Action<string> prepare = null)
        {
            var folder = Path.Combine(Path.GetTempPath(), "ssis-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var package = Path.Combine(folder, "package.xml");
            File.WriteAllText(package, packageXml.Replace("{file}", Path.Combine(folder, "people.csv")));
            prepare?.Invoke(folder);
            var writer = new StringWriter();
            var console = Console.Out;
            Console.SetOut(writer);
            try
            {
                return (int)Assembly.Load("DtsRun").EntryPoint.Invoke(null, new object[] { new[] { package } });
            }
            finally
            {
                Console.SetOut(console);
                output = writer.ToString();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ConnectionOfTheProjectsConnectionType_IsItsManager_AndTheSourceReachesTheLicenceRefusal()
        {
            int exit = Run("<Package Name=\"sf\"><Assembly Path=\"" + Runtime + ".dll\"/>" +
                "<Connection Name=\"sf\" Type=\"SFORCE\" ConnectionString=\"https://localhost:1/\"/>" +
                "<DataFlow Name=\"df\"><Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.SforceSource, " + Runtime + "\" Reinitialize=\"false\">" +
                "<Connection Manager=\"sf\"/></Component></DataFlow></Package>", out var text);

            Assert.Equal(1, exit);
            Assert.Contains("Error: df (src)", text);
            Assert.Contains("License.dat", text);
            Assert.DoesNotContain("NullReference", text);
        }

        [Fact]
        public void LogProviderOnAConnectionThatDoesNotExist_IsReportedAndFailsTheRun()
        {
            int exit = Run("<Package Name=\"log\"><Assembly Path=\"" + Runtime + ".dll\"/>" +
                "<LogProvider Type=\"WelreRio.SqlServer.SSIS.JsonLogger, " + Runtime + "\" ConfigString=\"nowhere\"/>" +
                "<Task Name=\"transfer\" Type=\"WelreRio.SqlServer.SSIS.FileTransferTask, " + Runtime + "\"/></Package>", out var text);

            Assert.Equal(1, exit);
            Assert.Contains("Error: log", text);
            Assert.Contains("nowhere", text);
            Assert.Contains("Result: Failure", text);
        }

        /// <summary>Attaching its input builds the component's variable dispenser from the pipeline's.</summary>
        [Fact]
        public void JavaScriptComponentAfterASource_ReachesTheLicenceRefusal()
        {
            int exit = Run("<Package Name=\"js\"><Assembly Path=\"" + Runtime + ".dll\"/><DataFlow Name=\"df\">" +
                "<Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.JsonSource, " + Runtime + "\">" +
                "<Property Name=\"JsonString\" Value=\"[{&quot;name&quot;: &quot;id&quot;, &quot;type&quot;: &quot;DT_I4&quot;}]\"/></Component>" +
                "<Component Name=\"js\" Type=\"WelreRio.SqlServer.SSIS.JavaScriptComponent, " + Runtime + "\"/>" +
                "<Path From=\"src\" To=\"js\"/></DataFlow></Package>", out var text);

            Assert.Equal(1, exit);
            Assert.Contains("Error: df (js)", text);
            Assert.Contains("License.dat", text);
        }

        /// <summary>
        /// The parallel enumerator takes the host's reference tracker; outside a parallel loop it wraps no enumerator,
        /// and the loop reports that and fails instead of ending the runner.
        /// </summary>
        [Fact]
        public void ParallelEnumeratorOutsideItsLoop_IsReportedAndFailsTheLoop()
        {
            int exit = Run("<Package Name=\"loop\"><Assembly Path=\"" + Runtime + ".dll\"/><Variable Name=\"Item\" Type=\"String\" Value=\"\"/>" +
                "<ForEachLoop Name=\"each\" Enumerator=\"WelreRio.SqlServer.SSIS.ParallelForEachEnumerator, " + Runtime + "\">" +
                "<Map Index=\"0\" Variable=\"User::Item\"/></ForEachLoop></Package>", out var text);

            Assert.Equal(1, exit);
            Assert.Contains("Error: each", text);
            Assert.DoesNotContain("Tracker", text);
            Assert.Contains("Result: Failure", text);
        }

        /// <summary>Its metadata takes the locale's default code page from the Windows locale calls, answered by stubs/Win32.</summary>
        [Fact]
        public void FlatFileSourceOnARealFile_ProvidesItsMetadata_AndReachesTheLicenceRefusal()
        {
            int exit = Run("<Package Name=\"flat\"><Assembly Path=\"" + Runtime + ".dll\"/>" +
                "<Connection Name=\"people\" Type=\"FLATFILE\" ConnectionString=\"{file}\"><Property Name=\"ColumnNamesInFirstDataRow\" Value=\"true\"/></Connection>" +
                "<DataFlow Name=\"df\"><Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.FlatFileSource, " + Runtime + "\"><Connection Manager=\"people\"/></Component>" +
                "</DataFlow></Package>", out var text, folder => File.WriteAllText(Path.Combine(folder, "people.csv"), "id,name\r\n1,alice\r\n2,bob\r\n"));

            Assert.Equal(1, exit);
            Assert.Contains("Error: df (src)", text);
            Assert.Contains("License.dat", text);
        }

        /// <summary>The Kafka connection loads librdkafka from the install folder (Mono's dll maps of stubs/Win32) before its task's check.</summary>
        [Fact]
        public void KafkaConnection_LoadsItsNativeLibrary_AndItsTaskReachesTheLicenceRefusal()
        {
            int exit = Run("<Package Name=\"kafka\"><Assembly Path=\"" + Runtime + ".dll\"/>" +
                "<Connection Name=\"k\" Type=\"KAFKA\" ConnectionString=\"BootstrapServers=localhost:9092\"/>" +
                "<Task Name=\"queue\" Type=\"WelreRio.SqlServer.SSIS.MessageQueueTaskPlus, " + Runtime + "\"><Property Name=\"MessageQueueConnection\" Value=\"k\"/></Task>" +
                "</Package>", out var text);

            Assert.Equal(1, exit);
            Assert.Contains("Error: queue", text);
            Assert.Contains("License.dat", text);
        }
    }
}
