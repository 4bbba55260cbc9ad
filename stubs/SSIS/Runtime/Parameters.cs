// Stand-in for SSIS: package parameters and the project a package belongs to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public sealed class Parameters : IEnumerable<Parameters.Parameter>
    {
        /// <summary>One parameter (nested, so that no type named Parameter is added to the namespace the code imports).</summary>
        public sealed class Parameter : DtsObject
        {
            internal Parameter(string name, TypeCode dataType) { Name = name; DataType = dataType; }
            public TypeCode DataType { get; private set; }
            public object Value { get; set; }
            public bool Required { get; set; }
            public bool Sensitive { get; set; }
        }

        readonly List<Parameter> items = new List<Parameter>();

        public int Count { get { return items.Count; } }
        public bool Contains(object index) { return items.Any(p => p.Name == Convert.ToString(index)); }
        public Parameter this[object index] { get { return index is int i ? items[i] : items.First(p => p.Name == Convert.ToString(index)); } }

        public Parameter Add(string name, TypeCode dataType)
        {
            var p = new Parameter(name, dataType);
            items.Add(p);
            return p;
        }

        public IEnumerator<Parameter> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public sealed class Project
    {
        public Parameters Parameters { get; } = new Parameters();
    }
}
