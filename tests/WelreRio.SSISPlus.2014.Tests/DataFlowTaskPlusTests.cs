using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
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

        [Fact]
        public void DynamicCondSplit_MatchesAColumnAtTheStartAndEndOfTheExpression()
        {
            string pattern = string.Format(DataFlowTaskPlus.DynamicCondSplit.Consts.ColumnRE_1P, "Id");

            Assert.Matches(pattern, "Id > 10");
            Assert.Matches(pattern, "Amount > Id");
            Assert.DoesNotMatch(pattern, "OrderId > 10");
        }

        [Fact]
        public void DynamicSetup_FindsAComponentOnALevelThatHoldsAPaddingEntry()
        {
            // A shorter route is padded with null entries, which land on the levels as null paths.
            var setupType = typeof(DataFlowTaskPlus.DynamicSetup);
            object setup = FormatterServices.GetUninitializedObject(setupType);
            object path = System.Activator.CreateInstance(setupType.GetNestedType("Path", BindingFlags.NonPublic), true);
            path.GetType().GetField("ComponentID").SetValue(path, 7);
            var nodes = new ArrayList { new ArrayList { null }, new ArrayList { path } };

            object level = setupType.GetMethod("GetOrdinal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(setup, new object[] { nodes, 7 });

            Assert.Equal(1, level);
        }
    }
}
