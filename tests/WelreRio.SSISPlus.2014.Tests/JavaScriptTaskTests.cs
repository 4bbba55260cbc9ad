using System.Collections;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The JavaScript task behind the licence check (run from the start it ends there: TasksRefusalTests): its script runs as Execute runs it.</summary>
    public class JavaScriptTaskTests
    {
        const string Script = "function main() { Dts.Variables['User::Target'].value = Dts.Connections['out'].acquire() + ':' + Dts.Variables['User::Count'].value; return 'Success'; }";

        /// <summary>What Execute does after the check: the script's parameters storage with the package's variables and connections, then the task's expression.</summary>
        [Fact]
        public void Script_RunsWithThePackagesVariablesAndConnections()
        {
            var package = new Package();
            package.Variables.Add("Count", false, "User", 42);
            package.Variables.Add("Target", false, "User", string.Empty);
            var file = package.Connections.Add("FILE");
            file.Name = "out";
            file.ConnectionString = "/data/orders.txt";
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
