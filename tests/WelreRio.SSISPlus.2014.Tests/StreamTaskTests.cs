using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Stream task: a transfer stream in an Object variable, written and read back up to a terminator; its virtual file.</summary>
    public class StreamTaskTests
    {
        sealed class Events : IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>();
            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext) { Errors.Add(description); return false; }
            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }
            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }
            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
            public bool FireQueryCancel() { return false; }
            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        /// <summary>Adds a Stream task to the package and gives a run of its action: the licence check at the end of the
        /// helper's Init refuses; the actions run behind it.</summary>
        static StreamTask AddTask(Package package, Events events, out Func<bool> run)
        {
            var task = (StreamTask)((TaskHost)package.Executables.Add(typeof(StreamTask).AssemblyQualifiedName)).InnerObject;
            var helper = (TaskHelper)typeof(StreamTask).GetField("task", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
            run = () => (bool)typeof(StreamTask).GetMethod("ExecuteAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);
            Assert.ThrowsAny<Exception>(() => helper.Init(package.Connections, package.VariableDispenser, events, null, true));
            return task;
        }

        [Fact]
        public void TransferStream_WrittenText_IsReadBackUpToTheTerminator()
        {
            var package = new Package();
            package.Variables.Add("Stream", false, "User", null);
            package.Variables.Add("Result", false, "User", null);
            var events = new Events();
            var task = AddTask(package, events, out var run);
            task.StreamVariable = "User::Stream";
            task.Action = StreamTask.ActionTypes.Create;
            task.CreateStreamType = StreamTask.CreateStreamTypes.Transfer;
            Assert.True(run(), string.Join("; ", events.Errors));

            task.Action = StreamTask.ActionTypes.Write;
            task.WriteType = StreamTask.WriteTypes.Text;
            task.Parameter1 = "first line|rest";
            Assert.True(run(), string.Join("; ", events.Errors));

            task.Action = StreamTask.ActionTypes.Read;
            task.ReadType = StreamTask.ReadTypes.Terminator;
            task.Parameter1 = "|";
            task.ResultVariable = "User::Result";
            Assert.True(run(), string.Join("; ", events.Errors));

            Assert.Equal("first line", Encoding.UTF8.GetString((byte[])package.Variables["User::Result"].Value));
        }

        /// <summary>Behind the licence check: a memory stream set up for reading is what a FILE connection on its name reads.</summary>
        [Fact]
        public void SetupVirtual_ForReading_TheNameOpensAsAFileWithTheStreamsRows()
        {
            var package = new Package();
            package.Variables.Add("Stream", false, "User", null);
            package.Variables.Add("Name", false, "User", string.Empty);
            var events = new Events();
            var task = AddTask(package, events, out var run);
            task.StreamVariable = "User::Stream";
            task.Action = StreamTask.ActionTypes.Create;
            task.CreateStreamType = StreamTask.CreateStreamTypes.Memory;
            Assert.True(run(), string.Join("; ", events.Errors));
            task.Action = StreamTask.ActionTypes.Write;
            task.WriteType = StreamTask.WriteTypes.Text;
            task.CloseAtEnd = false;
            task.Parameter1 = "id,name\n1,alice\n2,bob\n";
            Assert.True(run(), string.Join("; ", events.Errors));

            var folder = Path.Combine(Path.GetTempPath(), "virtual-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                task.Action = StreamTask.ActionTypes.SetupVirtual;
                task.VirtualType = StreamTask.VirtualTypes.Read;
                task.Parameter1 = "false";
                task.ResultVariable = "User::Name";
                Assert.True(run(), string.Join("; ", events.Errors));

                var file = package.Connections.Add("FILE");
                file.ConnectionString = (string)package.Variables["User::Name"].Value;
                Assert.Equal("id,name\n1,alice\n2,bob\n", File.ReadAllText((string)file.AcquireConnection(null)));
            }
            finally
            {
                Environment.CurrentDirectory = current;
                Directory.Delete(folder, true);
            }
        }

        // A read by length from a stream that gives fewer bytes per call returns the bytes that follow, not zeros, and
        // at its end only the bytes that were there.
        [Fact]
        public void ObjectStream_ReadByLength_CollectsBytesThatArriveInSeveralReads()
        {
            var package = new Package();
            package.Variables.Add("Stream", false, "User", new ServiceConnectionManagersTests.SlowStream(Encoding.UTF8.GetBytes("abcdefg")));
            package.Variables.Add("Result", false, "User", null);
            var events = new Events();
            var task = AddTask(package, events, out var run);
            task.StreamVariable = "User::Stream";
            task.Action = StreamTask.ActionTypes.Read;
            task.ReadType = StreamTask.ReadTypes.Length;
            task.Parameter1 = "5";
            task.ResultVariable = "User::Result";
            Assert.True(run(), string.Join("; ", events.Errors));
            Assert.Equal("abcde", Encoding.UTF8.GetString((byte[])package.Variables["User::Result"].Value));

            Assert.True(run(), string.Join("; ", events.Errors));
            Assert.Equal("fg", Encoding.UTF8.GetString((byte[])package.Variables["User::Result"].Value));
        }

        // A read up to a terminator of two bytes that the rest of the file lacks returns all of that rest.
        [Fact]
        public void FileStream_ReadUpToATerminator_KeepsTheLastBytesWhenItEndsFirst()
        {
            string file = Path.Combine(Path.GetTempPath(), "stream-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "one||two");
            var package = new Package();
            package.Variables.Add("Stream", false, "User", null);
            package.Variables.Add("Result", false, "User", null);
            package.Variables.Add("File", false, "User", file);
            var events = new Events();
            var task = AddTask(package, events, out var run);
            try
            {
                task.StreamVariable = "User::Stream";
                task.Action = StreamTask.ActionTypes.OpenFile;
                task.IsParameter1Variable = true;
                task.Parameter1 = "User::File";
                Assert.True(run(), string.Join("; ", events.Errors));

                task.Action = StreamTask.ActionTypes.Read;
                task.ReadType = StreamTask.ReadTypes.Terminator;
                task.IsParameter1Variable = false;
                task.Parameter1 = "||";
                task.ResultVariable = "User::Result";
                Assert.True(run(), string.Join("; ", events.Errors));
                Assert.Equal("one", Encoding.UTF8.GetString((byte[])package.Variables["User::Result"].Value));
                task.CloseAtEnd = true;
                Assert.True(run(), string.Join("; ", events.Errors));
                Assert.Equal("two", Encoding.UTF8.GetString((byte[])package.Variables["User::Result"].Value));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
