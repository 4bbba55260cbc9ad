// Stand-in for SSIS: the data flow's metadata objects (components, inputs, outputs, columns, properties, paths).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    /// <summary>Hands out the IDs of one data flow and finds its objects by ID.</summary>
    internal sealed class PipeModel
    {
        int nextId = 1;
        internal readonly Dictionary<int, MetaObject> Objects = new Dictionary<int, MetaObject>();
        internal IDTSComponentEvents100 Events;
        internal IDTSVariableDispenser100 VariableDispenser;
        internal IDTSConnections100 Connections;
        internal MainPipeClass Pipe;

        internal T Register<T>(T o) where T : MetaObject
        {
            o.ID = nextId++;
            o.Model = this;
            Objects[o.ID] = o;
            return o;
        }

        internal MetaObject Find(int id) { return Objects.TryGetValue(id, out var o) ? o : null; }
    }

    internal abstract class MetaObject : IDTSObject100
    {
        internal PipeModel Model;
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public abstract DTSObjectType ObjectType { get; }
        public virtual string IdentificationString { get { return "\"" + Name + "\" (" + ID + ")"; } }
    }

    internal class MetaCollection<TItf, TImpl> : IEnumerable where TImpl : MetaObject, TItf
    {
        internal readonly List<TImpl> Items = new List<TImpl>();
        readonly Func<TImpl> create;
        readonly Action<TImpl> init;
        readonly PipeModel model;

        internal MetaCollection(PipeModel model, Func<TImpl> create, Action<TImpl> init = null)
        {
            this.model = model;
            this.create = create;
            this.init = init;
        }

        public int Count { get { return Items.Count; } }

        public TItf this[object index]
        {
            get
            {
                if (index is string s)
                    return Items.FirstOrDefault(i => string.Equals(i.Name, s, StringComparison.OrdinalIgnoreCase))
                        ?? throw new COMException("The object \"" + s + "\" was not found.", HResults.DTS_E_OBJECTNOTFOUND);
                int n = Convert.ToInt32(index);
                if (n < 0 || n >= Items.Count)
                    throw new COMException("The index " + n + " is out of range.", HResults.DTS_E_OBJECTNOTFOUND);
                return Items[n];
            }
        }

        public TItf New() { return NewAt(Items.Count); }

        public TItf NewAt(int lIndex)
        {
            var o = model.Register(create());
            init?.Invoke(o);
            Items.Insert(Math.Max(0, Math.Min(lIndex, Items.Count)), o);
            return o;
        }

        public void RemoveObjectByID(int lID)
        {
            Items.RemoveAll(i => i.ID == lID);
            model.Objects.Remove(lID);
        }

        public void RemoveObjectByIndex(object index) { RemoveObjectByID(Items[Convert.ToInt32(index)].ID); }

        public void RemoveAll()
        {
            foreach (var i in Items) model.Objects.Remove(i.ID);
            Items.Clear();
        }

        public TItf GetObjectByID(int lID)
        {
            return Items.FirstOrDefault(i => i.ID == lID)
                ?? throw new COMException("The object with ID " + lID + " was not found.", HResults.DTS_E_OBJECTNOTFOUND);
        }

        public int FindObjectIndexByID(int lID) { return Items.FindIndex(i => i.ID == lID); }

        /// <summary>Like GetObjectByID, but gives null when no object has the ID.</summary>
        public TItf FindObjectByID(int lID) { return Items.FirstOrDefault(i => i.ID == lID); }

        public int GetObjectIndexByID(int lID) { return FindObjectIndexByID(lID); }

        /// <summary>Moves the object at index to position value.</summary>
        public void SetIndex(int index, int value)
        {
            var o = Items[index];
            Items.RemoveAt(index);
            Items.Insert(value, o);
        }

        /// <summary>Enumerates the objects the collection holds when the loop starts, so a loop may add to it (as the COM collection allows).</summary>
        public IEnumerator GetEnumerator() { return Items.Cast<TItf>().ToList().GetEnumerator(); }
    }

    internal sealed class CustomProperty : MetaObject, IDTSCustomProperty100
    {
        public object Value { get; set; }
        public string TypeConverter { get; set; }
        public string UITypeEditor { get; set; }
        public DTSCustomPropertyExpressionType ExpressionType { get; set; }
        public DTSPersistState State { get; set; }
        public bool ContainsID { get; set; }
        public bool EncryptionRequired { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_CUSTOMPROPERTY; } }
    }

    internal sealed class CustomPropertyCollection : MetaCollection<IDTSCustomProperty100, CustomProperty>, IDTSCustomPropertyCollection100
    {
        internal CustomPropertyCollection(PipeModel m) : base(m, () => new CustomProperty()) { }
    }

    internal abstract class TypedColumn : MetaObject
    {
        public DataType DataType { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public int CodePage { get; set; }
        public int MappedColumnID { get; set; }
        public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; internal set; }

        public void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
        {
            DataType = eDataType;
            Length = lLength;
            Precision = lPrecision;
            Scale = lScale;
            CodePage = lCodePage;
        }
    }

    internal sealed class ExternalMetadataColumn : TypedColumn, IDTSExternalMetadataColumn100
    {
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_EXTERNALMETADATACOLUMN; } }
    }

    internal sealed class ExternalMetadataColumnCollection : MetaCollection<IDTSExternalMetadataColumn100, ExternalMetadataColumn>, IDTSExternalMetadataColumnCollection100
    {
        internal ExternalMetadataColumnCollection(PipeModel m) : base(m, () => new ExternalMetadataColumn { CustomPropertyCollection = new CustomPropertyCollection(m) }) { }
        public bool IsUsed { get; set; }
    }

    internal sealed class OutputColumn : TypedColumn, IDTSOutputColumn100
    {
        internal Output Output;
        int lineage;
        public int LineageID { get { return lineage == 0 ? ID : lineage; } set { lineage = value; } }
        public int ExternalMetadataColumnID { get; set; }
        public int SortKeyPosition { get; set; }
        public int ComparisonFlags { get; set; }
        public int SpecialFlags { get; set; }
        public DTSRowDisposition ErrorRowDisposition { get; set; }
        public DTSRowDisposition TruncationRowDisposition { get; set; }
        public string ErrorOrTruncationOperation { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_OUTPUTCOLUMN; } }
        DataType IDTSOutputColumn100.DataType { get { return DataType; } }
        int IDTSOutputColumn100.Length { get { return Length; } }
        int IDTSOutputColumn100.Precision { get { return Precision; } }
        int IDTSOutputColumn100.Scale { get { return Scale; } }
        int IDTSOutputColumn100.CodePage { get { return CodePage; } }
    }

    internal sealed class OutputColumnCollection : MetaCollection<IDTSOutputColumn100, OutputColumn>, IDTSOutputColumnCollection100
    {
        internal OutputColumnCollection(PipeModel m, Output o) : base(m, () => new OutputColumn { Output = o, CustomPropertyCollection = new CustomPropertyCollection(m) }) { }

        public IDTSOutputColumn100 GetOutputColumnByLineageID(int lineageID)
        {
            return Items.FirstOrDefault(c => c.LineageID == lineageID)
                ?? throw new COMException("No output column has lineage ID " + lineageID + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }
    }

    internal sealed class InputColumn : TypedColumn, IDTSInputColumn100
    {
        internal Input Input;
        public int LineageID { get; set; }
        public DTSUsageType UsageType { get; set; }
        public int ExternalMetadataColumnID { get; set; }
        public DTSRowDisposition ErrorRowDisposition { get; set; }
        public DTSRowDisposition TruncationRowDisposition { get; set; }
        public string ErrorOrTruncationOperation { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_INPUTCOLUMN; } }

        internal OutputColumn Upstream { get { return Model.Find(LineageID) as OutputColumn; } }

        public bool IsValid { get { return Upstream != null; } }
        public bool IsAssociatedWithOutputColumn { get { return Upstream != null; } }
        public string DescribeRedirectedErrorCode(int hrErrorCode) { return Input.Owner.GetErrorDescription(hrErrorCode); }
        public int SortKeyPosition { get { return Upstream?.SortKeyPosition ?? 0; } }
        public int ComparisonFlags { get { return Upstream?.ComparisonFlags ?? 0; } }
        public string UpstreamComponentName { get { return Upstream?.Output?.Component?.Name; } }

        DataType IDTSInputColumn100.DataType { get { return Upstream?.DataType ?? DataType; } }
        int IDTSInputColumn100.Length { get { return Upstream?.Length ?? Length; } }
        int IDTSInputColumn100.Precision { get { return Upstream?.Precision ?? Precision; } }
        int IDTSInputColumn100.Scale { get { return Upstream?.Scale ?? Scale; } }
        int IDTSInputColumn100.CodePage { get { return Upstream?.CodePage ?? CodePage; } }
    }

    internal sealed class InputColumnCollection : MetaCollection<IDTSInputColumn100, InputColumn>, IDTSInputColumnCollection100
    {
        internal InputColumnCollection(PipeModel m, Input i) : base(m, () => new InputColumn { Input = i, CustomPropertyCollection = new CustomPropertyCollection(m) }) { }

        public IDTSInputColumn100 GetInputColumnByLineageID(int lineageID)
        {
            return Items.FirstOrDefault(c => c.LineageID == lineageID)
                ?? throw new COMException("No input column has lineage ID " + lineageID + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }

        public IDTSInputColumn100 GetInputColumnByName(string virtualInputName, string name)
        {
            return Items.FirstOrDefault(c => c.Name == name)
                ?? throw new COMException("No input column is named " + name + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }
    }

    internal sealed class VirtualInputColumn : MetaObject, IDTSVirtualInputColumn100
    {
        internal OutputColumn Source;
        internal Input Input;
        public int LineageID { get { return Source.LineageID; } }
        public DataType DataType { get { return Source.DataType; } }
        public int Length { get { return Source.Length; } }
        public int Precision { get { return Source.Precision; } }
        public int Scale { get { return Source.Scale; } }
        public int CodePage { get { return Source.CodePage; } }
        public int SortKeyPosition { get { return Source.SortKeyPosition; } }
        public int ComparisonFlags { get { return Source.ComparisonFlags; } }
        public int SpecialFlags { get { return Source.SpecialFlags; } }
        public string UpstreamComponentName { get { return Source.Output.Component.Name; } }
        public int UpstreamComponentID { get { return Source.Output.Component.ID; } }
        public int ExternalMetadataColumnID { get { return Source.ExternalMetadataColumnID; } }
        public int MappedColumnID { get { return Source.MappedColumnID; } }
        public string NewName { get; set; }
        public string NewDescription { get; set; }
        public string SourceComponent { get { return Source.Output.Component.Name; } }
        public bool IsAssociatedWithOutputColumn { get { return true; } }
        public string DescribeRedirectedErrorCode(int hrErrorCode) { return Source.Output.Owner.GetErrorDescription(hrErrorCode); }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_VIRTUALINPUTCOLUMN; } }

        public DTSUsageType UsageType
        {
            get
            {
                var c = Input.Columns.Items.FirstOrDefault(i => i.LineageID == LineageID);
                return c == null ? DTSUsageType.UT_IGNORED : c.UsageType;
            }
        }
    }

    internal sealed class VirtualInputColumnCollection : IDTSVirtualInputColumnCollection100
    {
        internal readonly List<VirtualInputColumn> Items;
        internal VirtualInputColumnCollection(List<VirtualInputColumn> items) { Items = items; }
        public int Count { get { return Items.Count; } }

        public IDTSVirtualInputColumn100 this[object index]
        {
            get
            {
                if (index is string s) return Items.First(c => c.Name == s);
                return Items[Convert.ToInt32(index)];
            }
        }

        public IDTSVirtualInputColumn100 GetObjectByID(int lID) { return Items.First(c => c.ID == lID); }

        public IDTSVirtualInputColumn100 GetVirtualInputColumnByLineageID(int lineageID)
        {
            return Items.FirstOrDefault(c => c.LineageID == lineageID)
                ?? throw new COMException("No virtual input column has lineage ID " + lineageID + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }

        public IDTSVirtualInputColumn100 GetVirtualInputColumnByName(string componentName, string columnName)
        {
            return Items.FirstOrDefault(c => c.Name == columnName && (string.IsNullOrEmpty(componentName) || c.UpstreamComponentName == componentName))
                ?? throw new COMException("No virtual input column is named " + columnName + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }

        public int FindObjectIndexByID(int lID) { return Items.FindIndex(c => c.ID == lID); }
        public IDTSVirtualInputColumn100 FindObjectByID(int lID) { return Items.FirstOrDefault(c => c.ID == lID); }
        public int GetObjectIndexByID(int lID) { return FindObjectIndexByID(lID); }

        public void SetIndex(int index, int value)
        {
            var c = Items[index];
            Items.RemoveAt(index);
            Items.Insert(value, c);
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>The columns an input can see: those of the output its path comes from, and those upstream of a synchronous output.</summary>
    internal sealed class VirtualInput : MetaObject, IDTSVirtualInput100
    {
        readonly Input input;

        internal VirtualInput(Input input)
        {
            this.input = input;
            Model = input.Model;
            ID = input.ID;
            Name = input.Name;
            var cols = new List<VirtualInputColumn>();
            foreach (var oc in input.AvailableColumns())
                cols.Add(new VirtualInputColumn { Source = oc, Input = input, ID = oc.ID, Name = oc.Name, Description = oc.Description, Model = input.Model });
            VirtualInputColumnCollection = new VirtualInputColumnCollection(cols);
        }

        public IDTSVirtualInputColumnCollection100 VirtualInputColumnCollection { get; private set; }
        public bool IsSorted { get { return input.IsSorted; } }
        public int SourceLocale { get { return input.SourceLocale; } }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_VIRTUALINPUT; } }

        /// <summary>Adds, changes or removes the input column of a lineage ID; gives the column's index, or -1 when removed.</summary>
        public int SetUsageType(int lLineageID, DTSUsageType eUsageType)
        {
            var vc = (VirtualInputColumn)VirtualInputColumnCollection.GetVirtualInputColumnByLineageID(lLineageID);
            var existing = input.Columns.Items.FirstOrDefault(c => c.LineageID == lLineageID);
            if (eUsageType == DTSUsageType.UT_IGNORED)
            {
                if (existing != null) input.Columns.RemoveObjectByID(existing.ID);
                return -1;
            }
            if (existing == null)
            {
                existing = (InputColumn)input.Columns.New();
                existing.LineageID = lLineageID;
                existing.Name = vc.Name;
                existing.SetDataTypeProperties(vc.DataType, vc.Length, vc.Precision, vc.Scale, vc.CodePage);
            }
            existing.UsageType = eUsageType;
            return input.Columns.FindObjectIndexByID(existing.ID);
        }
    }

    internal sealed class Input : MetaObject, IDTSInput100
    {
        internal ComponentMetaData Owner;
        internal InputColumnCollection Columns;

        internal Input Init(ComponentMetaData owner)
        {
            Owner = owner;
            Columns = new InputColumnCollection(Model, this);
            ExternalMetadataColumnCollection = new ExternalMetadataColumnCollection(Model);
            CustomPropertyCollection = new CustomPropertyCollection(Model);
            return this;
        }

        public IDTSInputColumnCollection100 InputColumnCollection { get { return Columns; } }
        public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; private set; }
        public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; private set; }
        public IDTSComponentMetaData100 Component { get { return Owner; } }
        internal Path Path { get { return Model.Pipe?.Paths.Items.FirstOrDefault(p => p.End == this); } }
        public bool IsAttached { get { return Path != null; } }
        public bool IsSorted { get { return Path?.Start.IsSorted ?? false; } }
        public bool HasSideEffects { get; set; }
        public bool Dangling { get; set; }
        public int Buffer { get { return Path?.Start.Buffer ?? 0; } }
        public int BufferBase { get { return Buffer; } }
        public int SourceLocale { get; set; }
        public bool AreInputColumnsAssociatedWithOutputColumns { get { return Columns.Items.All(c => c.IsValid); } }

        /// <summary>Pairs each input column with the output column of the same name, by lineage ID.</summary>
        public void SuggestNameBasedLineageIDMappings(ref int[] inputCols, ref int[] outputCols)
        {
            var pairs = (from ic in Columns.Items
                         from o in Owner.Outputs.Items
                         from oc in o.Columns.Items
                         where string.Equals(ic.Name, oc.Name, StringComparison.OrdinalIgnoreCase)
                         select new { ic.LineageID, Out = oc.LineageID }).ToList();
            inputCols = pairs.Select(p => p.LineageID).ToArray();
            outputCols = pairs.Select(p => p.Out).ToArray();
        }
        public DTSRowDisposition ErrorRowDisposition { get; set; }
        public DTSRowDisposition TruncationRowDisposition { get; set; }
        public string ErrorOrTruncationOperation { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_INPUT; } }

        public IDTSVirtualInput100 GetVirtualInput() { return new VirtualInput(this); }

        internal IEnumerable<OutputColumn> AvailableColumns()
        {
            var start = Path?.Start;
            return start == null ? Enumerable.Empty<OutputColumn>() : start.BufferColumns();
        }
    }

    internal sealed class InputCollection : MetaCollection<IDTSInput100, Input>, IDTSInputCollection100
    {
        internal InputCollection(PipeModel m, ComponentMetaData c) : base(m, () => new Input(), i => i.Init(c))
        {
        }
    }

    internal sealed class Output : MetaObject, IDTSOutput100
    {
        internal ComponentMetaData Owner;
        internal OutputColumnCollection Columns;

        internal Output Init(ComponentMetaData owner)
        {
            Owner = owner;
            Columns = new OutputColumnCollection(Model, this);
            ExternalMetadataColumnCollection = new ExternalMetadataColumnCollection(Model);
            CustomPropertyCollection = new CustomPropertyCollection(Model);
            return this;
        }

        public IDTSOutputColumnCollection100 OutputColumnCollection { get { return Columns; } }
        public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; private set; }
        public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; private set; }
        public IDTSComponentMetaData100 Component { get { return Owner; } }
        public int SynchronousInputID { get; set; }
        public int ExclusionGroup { get; set; }
        public bool IsErrorOut { get; set; }
        public bool IsSorted { get; set; }
        public bool IsAttached { get { return Model.Pipe?.Paths.Items.Any(p => p.Start == this) ?? false; } }
        public bool HasSideEffects { get; set; }
        public bool Dangling { get; set; }
        public bool DeleteOutputOnPathDetached { get; set; }
        public DTSRowDisposition ErrorRowDisposition { get; set; }
        public DTSRowDisposition TruncationRowDisposition { get; set; }
        public string ErrorOrTruncationOperation { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_OUTPUT; } }

        /// <summary>The input this output is synchronous to, if any.</summary>
        internal Input SyncInput { get { return SynchronousInputID == 0 ? null : Owner.Inputs.Items.FirstOrDefault(i => i.ID == SynchronousInputID); } }

        /// <summary>The output that owns the buffer rows of this output flow through.</summary>
        internal Output BufferOwner
        {
            get
            {
                var input = SyncInput;
                return input?.Path == null ? this : input.Path.Start.BufferOwner;
            }
        }

        public int Buffer { get { return BufferOwner.ID; } }

        /// <summary>The columns rows of this output carry: those of the upstream output for a synchronous one, then its own.</summary>
        internal IEnumerable<OutputColumn> BufferColumns()
        {
            var input = SyncInput;
            var upstream = input?.Path == null ? Enumerable.Empty<OutputColumn>() : input.Path.Start.BufferColumns();
            return upstream.Concat(Columns.Items);
        }
    }

    internal sealed class OutputCollection : MetaCollection<IDTSOutput100, Output>, IDTSOutputCollection100
    {
        internal OutputCollection(PipeModel m, ComponentMetaData c) : base(m, () => new Output(), o => o.Init(c))
        {
        }
    }

    internal sealed class RuntimeConnection : MetaObject, IDTSRuntimeConnection100
    {
        IDTSConnectionManager100 manager;
        public string ConnectionManagerID { get; set; }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_RUNTIMECONNECTION; } }

        public void ReleaseConnectionManager() { manager = null; }

        public IDTSConnectionManager100 ConnectionManager
        {
            get
            {
                if (manager == null && !string.IsNullOrEmpty(ConnectionManagerID) && Model.Connections != null && Model.Connections.Contains(ConnectionManagerID))
                    manager = Model.Connections[ConnectionManagerID];
                return manager;
            }
            set
            {
                manager = value;
                ConnectionManagerID = value?.ID;
            }
        }
    }

    internal sealed class RuntimeConnectionCollection : MetaCollection<IDTSRuntimeConnection100, RuntimeConnection>, IDTSRuntimeConnectionCollection100
    {
        internal RuntimeConnectionCollection(PipeModel m) : base(m, () => new RuntimeConnection()) { }

        public IDTSRuntimeConnection100 GetRuntimeConnectionByName(string name)
        {
            return Items.FirstOrDefault(c => c.Name == name)
                ?? throw new COMException("No runtime connection is named " + name + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }
    }

    internal sealed class Path : MetaObject, IDTSPath100
    {
        internal Output Start;
        internal Input End;
        public IDTSOutput100 StartPoint { get { return Start; } }
        public IDTSInput100 EndPoint { get { return End; } }
        public override DTSObjectType ObjectType { get { return DTSObjectType.OT_PATH; } }

        public void AttachPathAndPropagateNotifications(IDTSOutput100 pIDTSOutput, IDTSInput100 pIDTSInput)
        {
            if (Model.Pipe.Paths.Items.Any(p => p != this && p.End == pIDTSInput))
                throw new COMException("The input is already attached to a path.", HResults.DTS_E_ALREADYCONNECTED);
            Start = (Output)pIDTSOutput;
            End = (Input)pIDTSInput;
            Name = Start.Owner.Name + "." + Start.Name + " -> " + End.Owner.Name + "." + End.Name;
            Start.Owner.Designer?.OnOutputPathAttached(Start.ID);
            End.Owner.Designer?.OnInputPathAttached(End.ID);
        }
    }

    internal sealed class PathCollection : MetaCollection<IDTSPath100, Path>, IDTSPathCollection100
    {
        internal PathCollection(PipeModel m) : base(m, () => new Path()) { }
    }
}
