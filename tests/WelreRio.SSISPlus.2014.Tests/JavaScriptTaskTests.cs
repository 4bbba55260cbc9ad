using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The JavaScript task: run from the start it ends at the licence refusal; behind the check, its script runs as Execute runs it.</summary>
    public class JavaScriptTaskTests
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

        const string Script = "function main() { Dts.Variables['User::Target'].value = Dts.Connections['out'].acquire() + ':' + Dts.Variables['User::Count'].value; return 'Success'; }";

        static Package NewPackage()
        {
            var package = new Package();
            package.Variables.Add("Count", false, "User", 42);
            package.Variables.Add("Target", false, "User", string.Empty);
            var file = package.Connections.Add("FILE");
            file.Name = "out";
            file.ConnectionString = "/data/orders.txt";
            return package;
        }

        [Fact]
        public void PackageRun_EndsAtTheLicenceRefusal()
        {
            var package = NewPackage();
            package.Executables.Add(typeof(JavaScriptTask).AssemblyQualifiedName);
            var events = new Events();

            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
        }

        /// <summary>What Execute does after the check: the script's parameters storage with the package's variables and connections, then the task's expression.</summary>
        [Fact]
        public void Script_RunsWithThePackagesVariablesAndConnections()
        {
            // as the installer leaves it: the folder whose js/ holds the scripts Include() reads
            Microsoft.Win32.Registry.SetValue(Utils.RegistryBasePath, "InstallFolder", System.IO.Path.GetTempPath());
            var package = NewPackage();
            var storage = new JavaScriptParametersStorage(true, "js", Script, null, new Hashtable(), string.Empty, package.Connections, false);
            storage.ExecutionHelper.SetupVariables(package.VariableDispenser);
            storage.CheckParametersConfiguration();
            Assert.True(storage.Validate());

            object result = storage.ExecutionHelper.Engine.Evaluate("main()");

            Assert.Equal("Success", result.ToString());
            Assert.Equal("/data/orders.txt:42", package.Variables["User::Target"].Value);
        }
    }
}
