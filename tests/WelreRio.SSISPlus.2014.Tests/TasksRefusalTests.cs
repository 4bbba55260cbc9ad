using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>Tasks brought into the runtime build, run from the start in a package of the SSIS stand-in.</summary>
    public class TasksRefusalTests
    {
        sealed class Events : DefaultEvents
        {
            public readonly List<string> Errors = new List<string>();

            public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                Errors.Add(description);
                return false;
            }
        }

        // Each task checks the licence (TaskHelper.Init) before it works; without a valid licence the run fails there.
        [Theory]
        [InlineData(typeof(ParallelLoopTask))]
        [InlineData(typeof(ScpTask))]
        [InlineData(typeof(ReceiveMailTask))]
        [InlineData(typeof(StreamTask))]
        [InlineData(typeof(TemplateTask))]
        [InlineData(typeof(JavaScriptTask))]
        public void PackageRun_EndsAtTheLicenceRefusal(Type taskType)
        {
            var package = new Package();
            package.Executables.Add(taskType.AssemblyQualifiedName);
            var events = new Events();

            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
        }
    }
}
