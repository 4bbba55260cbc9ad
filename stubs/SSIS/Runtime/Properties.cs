// Stand-in for SSIS: the property collection of a host object (a task host or connection manager and its inner object).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public sealed class DtsProperty
    {
        readonly PropertyInfo info;
        readonly bool onInner;
        readonly IDTSProperty100 wrapped;

        internal DtsProperty(IDTSProperty100 wrapped)
        {
            this.wrapped = wrapped;
        }

        internal DtsProperty(PropertyInfo info, bool onInner)
        {
            this.info = info;
            this.onInner = onInner;
        }

        public string Name { get { return wrapped != null ? wrapped.Name : info.Name; } }
        public TypeCode Type { get { return info == null ? TypeCode.Object : System.Type.GetTypeCode(info.PropertyType); } }
        public bool Get { get { return info == null || info.CanRead; } }
        public bool Set { get { return info == null || info.CanWrite; } }
        public string TypeConverter { get { return info == null ? null : TypeDescriptor.GetConverter(info.PropertyType).GetType().AssemblyQualifiedName; } }
        public string UITypeEditor { get { return info?.GetCustomAttribute<EditorAttribute>()?.EditorTypeName; } }
        public bool Sensitive { get { return Name.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0; } }

        object Target(object o) { return onInner ? DtsProperties.Inner(o) : o; }

        public object GetValue(object o) { return wrapped != null ? wrapped.GetValue(o) : info.GetValue(Target(o), null); }

        public DTSPropertyKind PropertyKind { get { return Sensitive ? DTSPropertyKind.Sensitive : DTSPropertyKind.Other; } }
        public string ConnectionType { get { return null; } }
        public string GetPackagePath(object o) { return "\\Package.Properties[" + Name + "]"; }
        public bool GetExport(object o) { return false; }
        public void SetExport(object o, bool value) { }

        /// <summary>Expressions are kept per object and property; the stand-in does not evaluate them.</summary>
        public string GetExpression(object o) { return DtsProperties.Expressions.TryGetValue(Tuple.Create(o, Name), out var e) ? e : null; }
        public void SetExpression(object o, string expression) { DtsProperties.Expressions[Tuple.Create(o, Name)] = expression; }

        public void SetValue(object o, object value)
        {
            if (wrapped != null)
            {
                wrapped.SetValue(o, value);
                return;
            }
            var t = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
            if (value != null && !t.IsInstanceOfType(value))
                value = t.IsEnum ? Enum.Parse(t, Convert.ToString(value), true) : TypeDescriptor.GetConverter(t).ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, value is string ? value : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            info.SetValue(Target(o), value, null);
        }
    }

    public interface IDTSPropertiesProvider
    {
        DtsProperties Properties { get; }
        string GetExpression(string propertyName);
        void SetExpression(string propertyName, string expression);
    }

    public sealed class DtsProperties : IEnumerable<DtsProperty>
    {
        readonly object owner;
        internal static readonly Dictionary<Tuple<object, string>, string> Expressions = new Dictionary<Tuple<object, string>, string>();

        readonly IDTSProperties100 wrapped;

        internal DtsProperties(object owner) { this.owner = owner; }

        /// <summary>A collection over properties given through the wrapper interface.</summary>
        internal DtsProperties(IDTSProperties100 properties) { wrapped = properties; }

        internal static object Inner(object o)
        {
            if (o is TaskHost th) return th.InnerObject;
            if (o is ConnectionManager cm) return cm.InnerObject;
            return o;
        }

        IEnumerable<DtsProperty> All()
        {
            if (wrapped != null)
            {
                foreach (IDTSProperty100 p in wrapped)
                    yield return new DtsProperty(p);
                yield break;
            }
            var own = owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0).ToList();
            foreach (var p in own)
                yield return new DtsProperty(p, false);
            var inner = Inner(owner);
            if (inner != null && inner != owner)
                foreach (var p in inner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (p.GetIndexParameters().Length == 0 && !own.Any(o => o.Name == p.Name))
                        yield return new DtsProperty(p, true);
        }

        public int Count { get { return All().Count(); } }

        public bool Contains(object index) { return Find(index) != null; }

        DtsProperty Find(object index)
        {
            if (index is int i) return All().ElementAtOrDefault(i);
            return All().FirstOrDefault(p => p.Name == Convert.ToString(index));
        }

        public DtsProperty this[object index]
        {
            get
            {
                var p = Find(index);
                if (p == null)
                    throw new System.Runtime.InteropServices.COMException("The property " + index + " was not found.", HResults.DTS_E_OBJECTNOTFOUND);
                return p;
            }
        }

        public IEnumerator<DtsProperty> GetEnumerator() { return All().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
