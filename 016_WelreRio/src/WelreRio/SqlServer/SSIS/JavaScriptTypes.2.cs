/*
 * Lets scripts running in the Jurassic engine inspect and change a connection manager's
 * properties. JavaScriptDtsProperties wraps the manager's property collection. It offers count and
 * contains, and turns any other member name or numeric index into a JavaScriptDtsProperty on first
 * access, then keeps that wrapper as a real property. JavaScriptDtsProperty shows one property's
 * metadata read-only. It reads and writes the property's value, expression and export flag against
 * the connection manager it was given. Values are wrapped as CLR values for the script and
 * unwrapped when written back.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using Ciloci.Flee;
using ICSharpCode.SharpZipLib.Zip;
using Jurassic;
using Jurassic.Compiler;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
//===========================================================================

[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
public class JavaScriptDtsProperties : ObjectInstance
{
    private ConnectionManager connectionManager;
    private DtsProperties properties;

    public JavaScriptDtsProperties(ScriptEngine engine, ConnectionManager connectionManager) : base(engine)
    {
        // The manager is kept because each wrapped property reads and writes through this owning
        // instance.
        this.connectionManager = connectionManager;
        properties = this.connectionManager.Properties;
        // Registers the JSProperty and JSFunction members; without this call scripts see none of
        // them.
        this.PopulateFunctions();
    }

    /// <summary>
    /// Not configurable, so a script cannot delete or redefine count.
    /// </summary>
    [JSProperty(Name = "count", IsConfigurable = false)]
    public int Count
    {
        get { return properties.Count; }
    }
    
    [JSFunction(Name = "contains")]
    public bool Contains(object indexRaw)
    {
        // Unlike the lookup below, a numeric string is passed as it is here and is not turned into
        // an index.
        object o = JavaScriptUtils.ConvertConcatenatedString(indexRaw);
        return properties.Contains(o);
    }

    /// <summary>
    /// Jurassic calls this only when the object has no property of that name yet.
    /// </summary>
    protected override object GetMissingPropertyValue(object indexRaw)
    {
        object o = JavaScriptUtils.ConvertConcatenatedString(indexRaw);
        int index;
        // A numeric string such as "2" becomes index 2 so positional access works; any other text
        // stays a property name.
        if (o is string && int.TryParse(o as string, out index))
        {
            o = index;
        }
        DtsProperty p = null;
        if (properties.Contains(o))
        {
            p = properties[o];
        }
        else
        {
            // An unknown name or index surfaces in the script as an Error carrying the resource
            // message.
            throw new JavaScriptException(
                this.Engine,
                ErrorType.Error,
                string.Format(Res.JavaScriptCommon.ExceptionMissingDtsProperty_1P, o)
                );
        }
        var jsP = new JavaScriptDtsProperty(this.Engine, connectionManager, p);
        // Storing the wrapper as a real property means the next access finds it and skips this
        // method. A numeric access and a name access cache separate wrappers over the same
        // DtsProperty.
        base.SetPropertyValue(o.ToString(), jsP, true);
        return jsP;
    }
}

//===========================================================================

[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
public class JavaScriptDtsProperty : ObjectInstance
{
    private ConnectionManager connectionManager;
    private DtsProperty property;

    public JavaScriptDtsProperty(ScriptEngine engine, ConnectionManager connectionManager, DtsProperty dtsProperty) : base(engine)
    {
        this.connectionManager = connectionManager;
        property = dtsProperty;
        this.PopulateFunctions();
    }

    [JSProperty(Name = "type", IsConfigurable = false)]
    public object Type
    {
        // The type and the property kind are handed to the script as wrapped CLR values, not as
        // plain strings.
        get { return TypeUtilities.WrapClrValues(this.Engine, property.Type); }
    }

    [JSProperty(Name = "hasGet", IsConfigurable = false)]
    public bool Get
    {
        get { return property.Get; }
    }

    [JSProperty(Name = "hasSet", IsConfigurable = false)]
    public bool Set
    {
        get { return property.Set; }
    }

    [JSProperty(Name = "name", IsConfigurable = false)]
    public string Name
    {
        get { return property.Name; }
    }

    [JSProperty(Name = "uiTypeEditor", IsConfigurable = false)]
    public string UITypeEditor
    {
        get { return property.UITypeEditor; }
    }

    [JSProperty(Name = "typeConverter", IsConfigurable = false)]
    public string TypeConverter
    {
        get { return property.TypeConverter; }
    }

    [JSProperty(Name = "propertyKind", IsConfigurable = false)]
    public object PropertyKind
    {
        get { return TypeUtilities.WrapClrValues(this.Engine, property.PropertyKind); }
    }

    [JSProperty(Name = "connectionType", IsConfigurable = false)]
    public string ConnectionType
    {
        get { return property.ConnectionType; }
    }

    [JSProperty(Name = "export", IsConfigurable = false)]
    public bool Export
    {
        // Every accessor passes the connection manager as the object whose property is read or
        // written.
        get { return property.GetExport(connectionManager); }
        set { property.SetExport(connectionManager, value); }
    }

    [JSProperty(Name = "expression", IsConfigurable = false)]
    public string Expression
    {
        get { return property.GetExpression(connectionManager); }
        // The unwrapped script value is cast to string. null passes, but any other non-string
        // value throws InvalidCastException.
        set { property.SetExpression(connectionManager, (string)TypeUtilities.UnwrapClrValues(value)); }
    }

    [JSProperty(Name = "packagePath", IsConfigurable = false)]
    public string PackagePath
    {
        get { return property.GetPackagePath(connectionManager); }
    }

    [JSProperty(Name = "value", IsConfigurable = false)]
    public object Value
    {
        // Reads are wrapped for the script and writes are unwrapped before they reach the
        // connection manager.
        get { return TypeUtilities.WrapClrValues(this.Engine, property.GetValue(connectionManager)); }
        set { property.SetValue(connectionManager, TypeUtilities.UnwrapClrValues(value)); }
    }
}

//===========================================================================

}
