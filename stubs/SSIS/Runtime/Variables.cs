// Stand-in for SSIS: variables, their collection and the variable dispenser with its read/write locks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public sealed class Variable : DtsObject, IDTSVariable100, IDTSName100, System.ComponentModel.IComponent
    {
        object value;

        internal Variable(string name, string nameSpace, object value, bool readOnly)
        {
            Name = name;
            Namespace = string.IsNullOrEmpty(nameSpace) ? "User" : nameSpace;
            this.value = value;
            ReadOnly = readOnly;
            ID = Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        public override string Name { get; set; }
        public string Namespace { get; set; }
        public string QualifiedName { get { return Namespace + "::" + Name; } }
        public string ID { get; private set; }
        public string Description { get; set; }
        public bool ReadOnly { get; set; }
        public bool SystemVariable { get { return Namespace == "System"; } }
        public bool EvaluateAsExpression { get; set; }
        public string Expression { get; set; }
        public bool RaiseChangedEvent { get; set; }
        public bool IncludeInDebugDump { get; set; }
        public DtsContainer Parent { get; internal set; }
        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() { Disposed?.Invoke(this, EventArgs.Empty); }

        public object Value
        {
            get { return value; }
            set
            {
                if (ReadOnly)
                    throw new System.Runtime.InteropServices.COMException("The variable " + QualifiedName + " is read-only.", HResults.DTS_E_VARIABLEREADONLY);
                this.value = value;
            }
        }

        public TypeCode DataType
        {
            get { return value == null ? TypeCode.Object : Type.GetTypeCode(value.GetType()); }
        }

        internal void SetValueNoCheck(object v) { value = v; }

        uint IDTSVariable100.DataType { get { return DtsConvert.VarTypeFromTypeCode(DataType); } }
        object IDTSVariable100.Parent { get { return Parent; } }
        public string CreationName { get { return "Variable"; } }
        public DtsProperties Properties { get { return new DtsProperties(this); } }
        public string GetPackagePath() { return "\\Package.Variables[" + QualifiedName + "]"; }
        public string GetExecutionPath() { return (Parent == null ? string.Empty : "\\" + Parent.Name) + "\\" + QualifiedName; }
        public bool GetSensitiveValue() { return false; }
        public void SetExpression(string propertyName, string expression) { Expression = expression; }
        public string GetExpression(string propertyName) { return Expression; }
    }

    public sealed class Variables : DtsObject, IDTSVariables100, IEnumerable<Variable>
    {
        readonly List<Variable> items = new List<Variable>();
        readonly DtsContainer owner;
        internal VariableDispenser Dispenser;

        internal Variables(DtsContainer owner) { this.owner = owner; }

        public int Count { get { return items.Count; } }
        public bool Locked { get { return Dispenser != null; } }

        public Variable this[object index]
        {
            get
            {
                var v = Find(index);
                if (v == null)
                    throw new System.Runtime.InteropServices.COMException("The variable " + index + " was not found in the Variables collection.", HResults.DTS_E_VARIABLENOTFOUND);
                return v;
            }
        }

        IDTSVariable100 IDTSVariables100.this[object index] { get { return this[index]; } }

        public bool Contains(object index) { return Find(index) != null; }

        internal Variable Find(object index)
        {
            if (index is int i)
                return i >= 0 && i < items.Count ? items[i] : null;
            string name = Convert.ToString(index);
            return items.FirstOrDefault(v => Matches(v, name));
        }

        internal static bool Matches(Variable v, string name)
        {
            if (string.Equals(v.ID, name, StringComparison.OrdinalIgnoreCase))
                return true;
            int sep = name.IndexOf("::", StringComparison.Ordinal);
            if (sep >= 0)
                return string.Equals(v.Namespace, name.Substring(0, sep), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(v.Name, name.Substring(sep + 2), StringComparison.OrdinalIgnoreCase);
            return string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        public Variable Add(string name, bool readOnly, string nameSpace, object val)
        {
            var v = new Variable(name, nameSpace, val, readOnly) { Parent = owner };
            items.Add(v);
            return v;
        }

        internal void AddLocked(Variable v) { if (!items.Contains(v)) items.Add(v); }

        public void Remove(object index)
        {
            var v = Find(index);
            if (v != null) items.Remove(v);
        }

        public void Unlock()
        {
            if (Dispenser != null)
                Dispenser.Release(this);
            Dispenser = null;
        }

        public VariableEnumerator GetEnumerator() { return new VariableEnumerator(items.GetEnumerator()); }
        IEnumerator<Variable> IEnumerable<Variable>.GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public sealed class VariableEnumerator : IEnumerator<Variable>
    {
        readonly IEnumerator<Variable> inner;
        internal VariableEnumerator(IEnumerator<Variable> inner) { this.inner = inner; }
        public Variable Current { get { return inner.Current; } }
        object IEnumerator.Current { get { return inner.Current; } }
        public bool MoveNext() { return inner.MoveNext(); }
        public void Reset() { inner.Reset(); }
        public void Dispose() { inner.Dispose(); }
    }

    /// <summary>
    /// Hands out variables of a container and its parents. Names given to LockForRead/LockForWrite are
    /// collected until GetVariables locks them all; a variable locked for write is held by one caller only.
    /// </summary>
    public sealed class VariableDispenser : DtsObject, IDTSVariableDispenser100
    {
        static readonly object sync = new object();
        static readonly Dictionary<Variable, int> readLocks = new Dictionary<Variable, int>();
        static readonly HashSet<Variable> writeLocks = new HashSet<Variable>();

        readonly DtsContainer container;
        readonly List<KeyValuePair<string, bool>> pending = new List<KeyValuePair<string, bool>>();
        readonly Dictionary<Variables, List<KeyValuePair<Variable, bool>>> held = new Dictionary<Variables, List<KeyValuePair<Variable, bool>>>();

        internal VariableDispenser(DtsContainer container) { this.container = container; }

        /// <summary>A managed dispenser over a wrapper one (the code reaches it by reflection): the same variables.</summary>
        internal VariableDispenser(IDTSVariableDispenser100 dispenser, int reserved) : this(((VariableDispenser)dispenser).container) { }
        /// <summary>The container whose variables (and its parents') are handed out.</summary>
        internal DtsContainer Container { get { return container; } }

        internal Variable Resolve(string name)
        {
            name = name.Trim();
            if (name.StartsWith("@[", StringComparison.Ordinal) && name.EndsWith("]", StringComparison.Ordinal))
                name = name.Substring(2, name.Length - 3);
            for (var c = container; c != null; c = c.Parent)
            {
                var v = c.Variables.Find(name);
                if (v != null)
                    return v;
            }
            return null;
        }

        public bool Contains(string variable) { return Resolve(variable) != null; }

        public void LockForRead(string variable) { Queue(variable, false); }
        public void LockForWrite(string variable) { Queue(variable, true); }

        void Queue(string list, bool write)
        {
            foreach (var name in Split(list))
            {
                if (Resolve(name) == null)
                    throw new System.Runtime.InteropServices.COMException("The variable " + name + " was not found.", HResults.DTS_E_VARIABLENOTFOUND);
                pending.Add(new KeyValuePair<string, bool>(name, write));
            }
        }

        static IEnumerable<string> Split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        public void GetVariables(ref Variables variables)
        {
            var names = pending.ToList();
            pending.Clear();
            variables = Lock(names);
        }

        public void LockOneForRead(string variable, ref Variables variables)
        {
            variables = Lock(new[] { new KeyValuePair<string, bool>(variable, false) });
        }

        public void LockOneForWrite(string variable, ref Variables variables)
        {
            variables = Lock(new[] { new KeyValuePair<string, bool>(variable, true) });
        }

        public void Reset() { pending.Clear(); }

        Variables Lock(IEnumerable<KeyValuePair<string, bool>> names)
        {
            var result = new Variables(container);
            var locks = new List<KeyValuePair<Variable, bool>>();
            lock (sync)
            {
                foreach (var n in names)
                {
                    var v = Resolve(n.Key);
                    if (v == null)
                        throw new System.Runtime.InteropServices.COMException("The variable " + n.Key + " was not found.", HResults.DTS_E_VARIABLENOTFOUND);
                    bool write = n.Value && !v.ReadOnly;
                    if (n.Value && v.ReadOnly)
                        throw new System.Runtime.InteropServices.COMException("The variable " + v.QualifiedName + " is read-only and cannot be locked for write.", HResults.DTS_E_VARIABLEREADONLY);
                    if (locks.Any(l => l.Key == v))
                        continue;
                    if (writeLocks.Contains(v) || (write && readLocks.ContainsKey(v)))
                    {
                        foreach (var l in locks) Unlock(l);
                        throw new System.Runtime.InteropServices.COMException("The variable " + v.QualifiedName + " is locked by another caller.", HResults.DTS_E_VARIABLEDEADLOCK);
                    }
                    if (write) writeLocks.Add(v);
                    else readLocks[v] = readLocks.TryGetValue(v, out var c) ? c + 1 : 1;
                    locks.Add(new KeyValuePair<Variable, bool>(v, write));
                    result.AddLocked(v);
                }
            }
            result.Dispenser = this;
            held[result] = locks;
            return result;
        }

        static void Unlock(KeyValuePair<Variable, bool> l)
        {
            if (l.Value) writeLocks.Remove(l.Key);
            else if (readLocks.TryGetValue(l.Key, out var c))
            {
                if (c <= 1) readLocks.Remove(l.Key);
                else readLocks[l.Key] = c - 1;
            }
        }

        internal void Release(Variables variables)
        {
            lock (sync)
            {
                if (held.TryGetValue(variables, out var locks))
                {
                    foreach (var l in locks) Unlock(l);
                    held.Remove(variables);
                }
            }
        }

        void IDTSVariableDispenser100.GetVariables(out IDTSVariables100 variables)
        {
            Variables v = null;
            GetVariables(ref v);
            variables = v;
        }

        void IDTSVariableDispenser100.LockOneForRead(string variable, ref IDTSVariables100 variables)
        {
            Variables v = null;
            LockOneForRead(variable, ref v);
            variables = v;
        }

        void IDTSVariableDispenser100.LockOneForWrite(string variable, ref IDTSVariables100 variables)
        {
            Variables v = null;
            LockOneForWrite(variable, ref v);
            variables = v;
        }
    }
}
