/*
 * Exposes one connection manager property to Jurassic scripts. The DtsProperty supplies the
 * descriptive members, such as name, type and connection type, which are read-only. The connection
 * manager is the object whose export flag, expression, package path and value are read and
 * written, so each of those calls passes connectionManager along. Nothing is cached, so every
 * access reads the current state.
 */
using System;
using System.Diagnostics;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptDtsProperty : ObjectInstance
    {
        /// <summary>
        /// This is the manager passed to every GetValue, SetValue, GetExpression and related call
        /// below. JavaScriptDtsProperties supplies the same manager whose Properties collection
        /// produced dtsProperty.
        /// </summary>
        ConnectionManager connectionManager;
        DtsProperty dtsProperty;

        public JavaScriptDtsProperty(Jurassic.ScriptEngine engine, ConnectionManager connectionManager, DtsProperty dtsProperty)
            : base(engine)
        {
            this.connectionManager = connectionManager;
            this.dtsProperty = dtsProperty;
            this.PopulateFunctions();
        }

        [JSProperty(Name = "type", IsConfigurable = false)]
        public object Type
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.dtsProperty.Type, false);
            }
        }

        /// <summary>
        /// These are exposed to scripts as hasGet and hasSet, not get and set. They report whether
        /// the property can be read or written.
        /// </summary>
        [JSProperty(Name = "hasGet", IsConfigurable = false)]
        public bool Get
        {
            get
            {
                return this.dtsProperty.Get;
            }
        }

        [JSProperty(Name = "hasSet", IsConfigurable = false)]
        public bool Set
        {
            get
            {
                return this.dtsProperty.Set;
            }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get
            {
                return this.dtsProperty.Name;
            }
        }

        [JSProperty(Name = "uiTypeEditor", IsConfigurable = false)]
        public string UITypeEditor
        {
            get
            {
                return this.dtsProperty.UITypeEditor;
            }
        }

        [JSProperty(Name = "typeConverter", IsConfigurable = false)]
        public string TypeConverter
        {
            get
            {
                return this.dtsProperty.TypeConverter;
            }
        }

        [JSProperty(Name = "propertyKind", IsConfigurable = false)]
        public object PropertyKind
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.dtsProperty.PropertyKind, false);
            }
        }

        [JSProperty(Name = "connectionType", IsConfigurable = false)]
        public string ConnectionType
        {
            get
            {
                return this.dtsProperty.ConnectionType;
            }
        }

        [JSProperty(Name = "export", IsConfigurable = false)]
        public bool Export
        {
            get
            {
                return this.dtsProperty.GetExport(this.connectionManager);
            }
            set
            {
                this.dtsProperty.SetExport(this.connectionManager, value);
            }
        }

        [JSProperty(Name = "expression", IsConfigurable = false)]
        public string Expression
        {
            get
            {
                return this.dtsProperty.GetExpression(this.connectionManager);
            }
            set
            {
                // The unwrapped value is cast to string. null passes through, but a number or
                // other non-string value throws InvalidCastException.
                this.dtsProperty.SetExpression(this.connectionManager, (string)TypeUtilities.UnwrapClrValues(value));
            }
        }

        [JSProperty(Name = "packagePath", IsConfigurable = false)]
        public string PackagePath
        {
            get
            {
                return this.dtsProperty.GetPackagePath(this.connectionManager);
            }
        }

        [JSProperty(Name = "value", IsConfigurable = false)]
        public object Value
        {
            get
            {
                // Each read calls GetValue on the connection manager again, so the script always
                // sees the current value.
                return TypeUtilities.WrapClrValues(this.Engine, this.dtsProperty.GetValue(this.connectionManager), false);
            }
            set
            {
                // The unwrapped value is passed as is, with no conversion to the property's
                // declared type.
                this.dtsProperty.SetValue(this.connectionManager, TypeUtilities.UnwrapClrValues(value));
            }
        }
    }
}
