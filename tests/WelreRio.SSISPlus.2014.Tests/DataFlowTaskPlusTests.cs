using System.Collections.Generic;
using System.Security;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The dynamic data flow task (DataFlowTaskPlus) run from a package.</summary>
    public class DataFlowTaskPlusTests
    {
        sealed class ErrorEvents : DefaultEvents
        {
            public readonly List<string> Errors = new List<string>();

            public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                Errors.Add(description);
                return false;
            }
        }

        [Fact]
        public void DataFlowTaskPlus_HostsItsDataFlow_AndTheRunIsRefusedWithoutLicence()
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><DataFlow Name='df' Type='" + SecurityElement.Escape(typeof(DataFlowTaskPlus).AssemblyQualifiedName) + "'/></Package>", null);
            Assert.IsType<DataFlowTaskPlus>(((TaskHost)package.Executables[0]).InnerObject);
            var events = new ErrorEvents();

            // The task validates its script hook and built-in data flow, then its Execute stops at the licence check.
            Assert.Equal(DTSExecResult.Failure, package.Execute(events));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
        }
    }
}
