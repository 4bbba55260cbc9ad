using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The CDC task's state transitions written to its state variable, read back by the state utility the CDC source uses.</summary>
    public class CdcTests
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

        static CDCTaskPlus AddTask(Package package)
        {
            return (CDCTaskPlus)((TaskHost)package.Executables.Add(typeof(CDCTaskPlus).AssemblyQualifiedName)).InnerObject;
        }

        /// <summary>A task of the package that keeps its state in the package's variable User::CdcState only (no state table),
        /// the variable starting at the given state.</summary>
        static CDCTaskPlus StateTask(Package package, string state)
        {
            package.Variables.Add("CdcState", false, "User", state);
            var task = AddTask(package);
            task.Variable = "User::CdcState";
            task.AutoStoreState = false;
            return task;
        }

        /// <summary>One of the task's operations, run as Execute dispatches it (behind the licence check).</summary>
        static bool Operation(CDCTaskPlus task, Package package, string method)
        {
            return (bool)typeof(CDCTaskPlus).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, new object[] { package.VariableDispenser });
        }

        [Fact]
        public void CdcTask_MarksCdcStartAndProcessedRanges_InTheStateTheSourceReads()
        {
            var package = new Package();
            var task = StateTask(package, string.Empty);
            task.Database = "db";
            task.Operation = CDCHelper.IncrementalStart;
            task.SQLServerLSN = "0x00000021:000000a8:0003";

            // A run stops at the licence check, before a connection is taken.
            var events = new Events();
            Assert.Equal(DTSExecResult.Failure, task.Execute(package.Connections, package.VariableDispenser, events, null, null));
            Assert.NotEmpty(events.Errors);

            // Behind the check, the operations as Execute dispatches them (SQL Server; no state table).
            bool Run(string method, string state)
            {
                package.Variables["User::CdcState"].Value = state;
                return Operation(task, package, method);
            }
            string State() => (string)package.Variables["User::CdcState"].Value;

            // Mark CDC start: the given 8:8:4 LSN becomes CS of a TFEND state, in binary(10) form.
            Assert.True(Run("GetIncrementalLoadStart", string.Empty));
            Assert.Matches("^TFEND/CS/0x00000021000000A80003/TS/[0-9-]+T[0-9:]+/$", State());
            Assert.True(CDCStateUtil.ValidateCdcStateStructure(State()));
            Assert.Equal("0x00000021000000A80003", CDCStateUtil.GetCsLsn(State()));

            // Mark processed range after the first ranges past the initial load: CE past the IR end ends the trickle feed at CE ...
            const string ilUpdate = "ILUPDATE/CS/0x00000000000000000100/CE/{0}/IR/0x00000000000000000100/0x00000000000000000200/TS/2024-01-02T03:04:05/";
            Assert.True(CDCStateUtil.ValidateCdcStateStructure(string.Format(ilUpdate, "0x00000000000000000300")));
            Assert.True(Run("MarkInitialLoadSuccess", string.Format(ilUpdate, "0x00000000000000000300")));
            Assert.StartsWith("TFEND/CS/0x00000000000000000300/TS/", State());
            Assert.True(CDCStateUtil.ValidateCdcStateStructure(State()));

            // ... and CE short of it keeps the initial load open from CE to the IR end.
            Assert.True(Run("MarkInitialLoadSuccess", string.Format(ilUpdate, "0x00000000000000000150")));
            Assert.StartsWith("ILEND/IR/0x00000000000000000150/0x00000000000000000200/TS/", State());
            Assert.True(CDCStateUtil.ValidateCdcStateStructure(State()));
            Assert.Equal("0x00000000000000000150", CDCStateUtil.GetIrStart(State()));
            Assert.Equal("0x00000000000000000200", CDCStateUtil.GetIrEnd(State()));
            Assert.Equal(string.Empty, CDCStateUtil.GetCeLsn(State()));
        }

        // Mark processed range on a state that is neither ILUPDATE, TFSTART nor TFREDO (here TFEND) writes TFEND with the
        // state's own CS, and the state stays valid.
        [Fact]
        public void CdcTask_MarkProcessedRange_OnATfEndState_KeepsItsCs()
        {
            var package = new Package();
            var task = StateTask(package, "TFEND/CS/0x00000000000000000300/TS/2024-01-02T03:04:05/");

            Assert.False(Operation(task, package, "MarkInitialLoadSuccess"));
            var state = (string)package.Variables["User::CdcState"].Value;
            Assert.StartsWith("TFEND/CS/0x00000000000000000300/TS/", state);
            Assert.True(CDCStateUtil.ValidateCdcStateStructure(state));
        }

        // A replicated insert whose value does not fit its output column goes to the error output only; the insert output
        // keeps no half-filled copy of it.
        [Fact]
        public void CdcSource_ARowThatDoesNotFitGoesToTheErrorOutputOnly()
        {
            var flow = new Flow<CDCSourcePlus>(string.Empty, string.Empty);
            var insert = flow.Md.OutputCollection[0];
            var error = flow.Md.OutputCollection.Cast<IDTSOutput100>().Single(o => o.IsErrorOut);
            foreach (var output in new[] { insert, error })
            {
                var id = output.OutputColumnCollection.New();
                id.Name = "id";
                id.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, 0, 0, 0, 0);
                var name = output.OutputColumnCollection.New();
                name.Name = "name";
                name.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 3, 0, 0, 0);
            }
            var inserted = OutputBuffers.NewOutputBuffer(flow.Pipe, flow.Component, insert);
            var errors = OutputBuffers.NewOutputBuffer(flow.Pipe, flow.Component, error);
            var bridge = new CDCSourcePlus.OutputBridge(insert, inserted, null, null, null, null, error, errors, null);

            bridge.OnRow(new CDCSourcePlus.PgChangeRow { Operation = "insert", ColNames = new[] { "id", "name" }, ColValues = new object[] { 1, "Annabel" } });

            int Rows(PipelineBuffer buffer) => ((PipelineBuffer)typeof(PipelineBuffer).GetMethod("Copy", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(buffer, null)).RowCount;
            Assert.Equal(0, Rows(inserted));
            Assert.Equal(1, Rows(errors));
        }

        // A task saved without the AutoStoreState attribute loads, keeping that setting's default (on).
        [Fact]
        public void CdcTask_LoadsASavedTaskWithoutAutoStoreState()
        {
            var package = new Package();
            var saved = AddTask(package);
            saved.Database = "db";
            var doc = new System.Xml.XmlDocument();
            saved.SaveToXML(doc, null);
            doc.DocumentElement.RemoveAttribute("AutoStoreState");

            var loaded = AddTask(package);
            loaded.LoadFromXML(doc.DocumentElement, null);
            Assert.Equal("db", loaded.Database);
            Assert.True(loaded.AutoStoreState);
        }
    }
}
