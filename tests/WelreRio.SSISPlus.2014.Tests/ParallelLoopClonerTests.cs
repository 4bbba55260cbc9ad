using System.Collections;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Parallel Loop task's copies of a for-each loop (what Execute builds after its licence check).</summary>
    public class ParallelLoopClonerTests
    {
        /// <summary>A for-each enumerator of the package's author: two items.</summary>
        public sealed class TwoItems : ForEachEnumerator
        {
            public override object GetEnumerator(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log)
            {
                return new ArrayList { "first", "second" };
            }
        }

        /// <summary>Each copy runs the loop through the parallel enumerator, which hands each item of the shared enumerator out once.</summary>
        [Fact]
        public void LoopCopies_ShareTheLoopsItems()
        {
            var package = new Package();
            package.LoadFromXML("<Package Name=\"p\"><Variable Name=\"Item\" Type=\"String\" Value=\"\"/>" +
                "<ForEachLoop Name=\"each\" Enumerator=\"" + typeof(TwoItems).AssemblyQualifiedName + "\"><Map Index=\"0\" Variable=\"User::Item\"/></ForEachLoop></Package>", null);
            var loop = (ForEachLoop)package.Executables.Cast<Executable>().Single();

            var copies = ParallelPackageCloner.SetupLoopsPkg(package, loop, 2);

            Assert.Equal(2, copies.Count);
            Assert.All(copies, c => Assert.IsType<ParallelForEachEnumerator>(((ForEachLoop)c.Executables.Cast<Executable>().Single()).ForEachEnumerator.InnerObject));
            Assert.Equal(DTSExecResult.Success, copies[0].Execute());
            Assert.Equal(DTSExecResult.Success, copies[1].Execute());
            Assert.Equal("second", copies[0].Variables["User::Item"].Value);
            Assert.Equal(string.Empty, copies[1].Variables["User::Item"].Value);
        }
    }
}
