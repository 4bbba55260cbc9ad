using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace SSIS.Runner.Tests
{
    public class RunnerTests
    {
        /// <summary>
        /// A package with one of the project's tasks, run from the start through the package runner,
        /// ends at the licence check: the task reports the refusal and the run fails.
        /// </summary>
        [Fact]
        public void TaskRunFromTheStartEndsAtLicenceRefusal()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ssis-runner-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var package = Path.Combine(folder, "transfer.xml");
            File.WriteAllText(package,
                "<Package Name=\"licence\">" +
                "<Task Name=\"transfer\" Type=\"WelreRio.SqlServer.SSIS.FileTransferTask, WelreRio.SSISPlus.2014\" />" +
                "</Package>");

            var runner = Assembly.Load("DtsRun").EntryPoint;
            var output = new StringWriter();
            var console = Console.Out;
            int exitCode;
            Console.SetOut(output);
            try
            {
                exitCode = (int)runner.Invoke(null, new object[] { new[] { package } });
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(folder, true);
            }

            var text = output.ToString();
            Assert.Equal(1, exitCode);
            Assert.Contains("Error: transfer", text);
            Assert.Contains("License.dat", text);
            Assert.Contains("Result: Failure", text);
        }
    }
}
