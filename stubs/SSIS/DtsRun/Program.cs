// Stand-in for SSIS: the package runner. Loads a package file of the stand-in's format, runs it, prints events and the result.
// Usage: DtsRun <package file> [-p <assembly folder>]... [/Set <Name>=<Value>]...
// After the run it prints "Variable <Namespace>::<Name> = <value>" for each package variable, then "Result: <result>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;

namespace DtsRun
{
    internal sealed class ConsoleEvents : DefaultEvents
    {
        static string NameOf(DtsObject source) { return source?.Name ?? string.Empty; }

        public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
        {
            Console.WriteLine("Error: {0} ({1}) 0x{2:X8}: {3}", NameOf(source), subComponent, errorCode, description);
            return false;
        }

        public override void OnWarning(DtsObject source, int warningCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
        {
            Console.WriteLine("Warning: {0} ({1}) 0x{2:X8}: {3}", NameOf(source), subComponent, warningCode, description);
        }

        public override void OnInformation(DtsObject source, int informationCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError, ref bool fireAgain)
        {
            Console.WriteLine("Information: {0} ({1}): {2}", NameOf(source), subComponent, description);
        }

        public override void OnProgress(TaskHost taskHost, string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
            Console.WriteLine("Progress: {0}: {1} {2}%", NameOf(taskHost), progressDescription, percentComplete);
        }

        public override void OnPreExecute(Executable exec, ref bool fireAgain) { Console.WriteLine("Start: " + NameOf(exec)); }
        public override void OnPostExecute(Executable exec, ref bool fireAgain) { Console.WriteLine("End: " + NameOf(exec)); }
        public override void OnTaskFailed(TaskHost taskHost) { Console.WriteLine("Task failed: " + NameOf(taskHost)); }
    }

    internal static class Program
    {
        /// <summary>Exit 0 on success, 1 on failure, 2 on a load error.</summary>
        static int Main(string[] args)
        {
            string file = null;
            var sets = new List<string>();
            Application.AddProbeFolder(AppDomain.CurrentDomain.BaseDirectory);
            for (int i = 0; i < args.Length; i++)
            {
                if ((args[i] == "-p" || args[i] == "/p") && i + 1 < args.Length) Application.AddProbeFolder(args[++i]);
                else if (string.Equals(args[i], "/Set", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length) sets.Add(args[++i]);
                else file = args[i];
            }
            if (file == null)
            {
                Console.Error.WriteLine("usage: DtsRun <package file> [-p <assembly folder>]...");
                return 2;
            }

            var events = new ConsoleEvents();
            Package package;
            try
            {
                package = new Application().LoadPackage(file, events);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Load failed: " + ex.Message);
                return 2;
            }
            foreach (var set in sets)
            {
                int eq = set.IndexOf('=');
                var name = eq < 0 ? set : set.Substring(0, eq);
                if (!package.Variables.Contains(name))
                {
                    Console.WriteLine("Load failed: no variable " + name);
                    return 2;
                }
                var variable = package.Variables[name];
                var text = eq < 0 ? string.Empty : set.Substring(eq + 1);
                try
                {
                    variable.Value = variable.Value == null ? text : Convert.ChangeType(text, variable.Value.GetType(), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Load failed: " + name + ": " + ex.Message);
                    return 2;
                }
            }
            var result = package.Execute(events);
            foreach (var variable in package.Variables)
                if (!variable.SystemVariable)
                    Console.WriteLine("Variable {0} = {1}", variable.QualifiedName, Convert.ToString(variable.Value, CultureInfo.InvariantCulture));
            Console.WriteLine("Result: " + result);
            return result == DTSExecResult.Success ? 0 : 1;
        }
    }
}
