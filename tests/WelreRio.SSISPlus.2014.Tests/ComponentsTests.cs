using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>Tasks, data-flow components, connection managers and the log provider of the runtime.</summary>
    public class ComponentsTests
    {
        sealed class InfoEvents : IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>();

            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
            {
                Errors.Add(description);
                return false;
            }

            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }

            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }

            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }

            public bool FireQueryCancel() { return false; }

            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }

            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        static ConnectionManager AddFileConnection(Package package, string name, string path)
        {
            var cm = package.Connections.Add("FILE");
            cm.Name = name;
            cm.ConnectionString = path;
            return cm;
        }

        [Fact]
        public void ZipTask_IsRefusedWithoutLicence_AndBehindTheCheckZipsTheSourceFile()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ziptask-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "a.txt"), "hello zip");
            var package = new Package();
            AddFileConnection(package, "src", Path.Combine(dir, "a.txt"));
            AddFileConnection(package, "dst", Path.Combine(dir, "out.zip"));
            var host = (TaskHost)package.Executables.Add(typeof(ZipTask).AssemblyQualifiedName);
            var task = (ZipTask)host.InnerObject;
            var events = new InfoEvents();

            // The package run stops at the licence check.
            Assert.Equal(DTSExecResult.Failure, package.Execute(null));

            task.CompressionType = ZipTask.CompressionTypes.Zip;
            task.Action = System.IO.Compression.CompressionMode.Compress;
            task.CompressionLevel = "Fastest compression";
            task.EncryptionType = ZipTask.EncryptionTypes.Zip2;
            task.Source = "src";
            task.Target = "dst";
            var helper = (TaskHelper)typeof(ZipTask).GetField("m_helper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
            Assert.ThrowsAny<Exception>(() => helper.Init(package.Connections, package.VariableDispenser, events, null, false));

            var done = (bool)typeof(ZipTask).GetMethod("_ExecuteAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);

            Assert.True(done, string.Join("; ", events.Errors));
            using (var zip = new ZipFile(Path.Combine(dir, "out.zip")))
            using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("a.txt"))))
                Assert.Equal("hello zip", reader.ReadToEnd());
        }

        [Fact]
        public void JsonLogger_Validate_AcceptsOnlyAFileConnectionManagerWithAPath()
        {
            var package = new Package();
            var file = package.Connections.Add("FILE");
            file.Name = "log";
            file.ConnectionString = Path.Combine(Path.GetTempPath(), "json-logger-test.txt");
            var flatFile = package.Connections.Add("FLATFILE");
            flatFile.Name = "flat";
            flatFile.ConnectionString = "data.csv";
            var events = new InfoEvents();
            var logger = new JsonLogger();
            logger.InitializeLogProvider(package.Connections, events, null);

            logger.ConfigString = "missing";
            Assert.Equal(DTSExecResult.Failure, logger.Validate(events));
            logger.ConfigString = "flat";
            Assert.Equal(DTSExecResult.Failure, logger.Validate(events));
            logger.ConfigString = "log";
            Assert.Equal(DTSExecResult.Success, logger.Validate(events));
            Assert.Equal(2, events.Errors.Count);
        }
    }
}
