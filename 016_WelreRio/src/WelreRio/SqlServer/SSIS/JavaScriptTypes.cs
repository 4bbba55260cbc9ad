/*
 * Gives JavaScript scripts read and write access to SSIS pipeline custom properties.
 * JavaScriptCustomProperty wraps one IDTSCustomProperty100, and every setter writes straight
 * through to the pipeline metadata. Enum and value members are wrapped as CLR values on read and
 * unwrapped on write. JavaScriptCustomPropertyCollection wraps the property collection: it
 * creates, removes, reorders and finds properties by ID and hands each result back in a new
 * wrapper. Any other member name or numeric index that a script reads is resolved on demand, with
 * failures reported as script errors.
 */
using System;
using System.Diagnostics;
using Ciloci.Flee;
using ICSharpCode.SharpZipLib.Zip;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Security.Cryptography;
using Jurassic.Compiler;
using System.Data.OleDb;

namespace WelreRio.SqlServer.SSIS
{
//===========================================================================

[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
public class JavaScriptCustomProperty : ObjectInstance
{
    private IDTSCustomProperty100 customProperty;

    public JavaScriptCustomProperty(ScriptEngine engine, IDTSCustomProperty100 customProperty) : base(engine)
    {
        this.customProperty = customProperty;
        // Registers the JSProperty members so scripts can see them.
        this.PopulateFunctions();
    }

    [JSProperty(Name = "id", IsConfigurable = false)]
    public int ID
    {
        // The setters do no checks of their own; a value the pipeline rejects fails inside the
        // pipeline call.
        get { return customProperty.ID; }
        set { customProperty.ID = value; }
    }

    [JSProperty(Name = "description", IsConfigurable = false)]
    public string Description
    {
        get { return customProperty.Description; }
        set { customProperty.Description = value; }
    }

    [JSProperty(Name = "name", IsConfigurable = false)]
    public string Name
    {
        get { return customProperty.Name; }
        set { customProperty.Name = value; }
    }

    [JSProperty(Name = "objectType", IsConfigurable = false)]
    public object ObjectType
    {
        // Read-only: scripts get the object type as a wrapped CLR value.
        get { return TypeUtilities.WrapClrValues(this.Engine, customProperty.ObjectType); }
    }

    [JSProperty(Name = "identificationString", IsConfigurable = false)]
    public string IdentificationString
    {
        get { return customProperty.IdentificationString; }
    }

    [JSProperty(Name = "value", IsConfigurable = false)]
    public object Value
    {
        get { return TypeUtilities.WrapClrValues(this.Engine, customProperty.Value); ; }
        // Whatever the unwrapped value is gets assigned to the property without conversion.
        set { customProperty.Value = TypeUtilities.UnwrapClrValues(value); }
    }

    [JSProperty(Name = "state", IsConfigurable = false)]
    public object State
    {
        get { return TypeUtilities.WrapClrValues(this.Engine, customProperty.State); ; }
        // This is an unboxing cast, so the unwrapped value must be a boxed DTSPersistState or its
        // underlying integer type; anything else, such as a boxed double, throws
        // InvalidCastException.
        set { customProperty.State = (DTSPersistState)TypeUtilities.UnwrapClrValues(value); }
    }

    [JSProperty(Name = "encryptionRequired", IsConfigurable = false)]
    public bool EncryptionRequired
    {
        get { return customProperty.EncryptionRequired; }
        set { customProperty.EncryptionRequired = value; }
    }

    [JSProperty(Name = "typeConverter", IsConfigurable = false)]
    public string TypeConverter
    {
        get { return customProperty.TypeConverter; }
        set { customProperty.TypeConverter = value; }
    }

    [JSProperty(Name = "uiTypeEditor", IsConfigurable = false)]
    public string UITypeEditor
    {
        get { return customProperty.UITypeEditor; }
        set { customProperty.UITypeEditor = value; }
    }

    [JSProperty(Name = "containsID", IsConfigurable = false)]
    public bool ContainsID
    {
        get { return customProperty.ContainsID; }
        set { customProperty.ContainsID = value; }
    }

    [JSProperty(Name = "expressionType", IsConfigurable = false)]
    public object ExpressionType
    {
        get { return TypeUtilities.WrapClrValues(this.Engine, customProperty.ExpressionType); ; }
        // The same unboxing rule applies: only a boxed DTSCustomPropertyExpressionType or its
        // underlying integer type is accepted.
        set { customProperty.ExpressionType = (DTSCustomPropertyExpressionType)TypeUtilities.UnwrapClrValues(value); }
    }

}

//===========================================================================

[DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
[DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
public class JavaScriptCustomPropertyCollection : ObjectInstance
{
    private IDTSCustomPropertyCollection100 customPropertyCollection;

    public JavaScriptCustomPropertyCollection(ScriptEngine engine, IDTSCustomPropertyCollection100 customPropertyCollection) : base(engine)
    {
        this.customPropertyCollection = customPropertyCollection;
        // Registers the collection's JSFunction and JSProperty members.
        this.PopulateFunctions();
    }

    [JSFunction(Name = "new")]
    public JavaScriptCustomProperty New(string name)
    {
        // The property is added to the collection before the name is set, so it stays there even
        // if naming fails.
        var customProperty = customPropertyCollection.New();
        // When the script passes no name, the property keeps whatever name the collection gave it.
        if (!JavaScriptUtils.IsUndefinedValue(name))
        {
            customProperty.Name = name;
        }
        return new JavaScriptCustomProperty(Engine, customProperty);
    }

    [JSFunction(Name = "newAt")]
    public JavaScriptCustomProperty NewAt(int lIndex)
    {
        // The property is created at the given position in the collection.
        var customProperty = customPropertyCollection.NewAt(lIndex);
        return new JavaScriptCustomProperty(Engine, customProperty);
    }

    [JSFunction(Name = "removeObjectByIndex")]
    public void RemoveObjectByIndex(object Index)
    {
        // The key is passed on unchanged; the collection decides whether it is a name or an index.
        customPropertyCollection.RemoveObjectByIndex(Index);
    }

    [JSFunction(Name = "removeObjectByID")]
    public void RemoveObjectByID(int lID)
    {
        customPropertyCollection.RemoveObjectByID(lID);
    }

    [JSFunction(Name = "removeAll")]
    public void RemoveAll()
    {
        customPropertyCollection.RemoveAll();
    }

    [JSFunction(Name = "setIndex")]
    public void SetIndex(int lOldIndex, int lNewIndex)
    {
        customPropertyCollection.SetIndex(lOldIndex, lNewIndex);
    }

    [JSFunction(Name = "getObjectByID")]
    public JavaScriptCustomProperty GetObjectByID(int lID)
    {
        // Each lookup builds a new wrapper, so two calls for the same ID return different script
        // objects over the same property.
        var customProperty = customPropertyCollection.GetObjectByID(lID);
        return new JavaScriptCustomProperty(Engine, customProperty);
    }

    [JSFunction(Name = "getObjectIndexByID")]
    public int GetObjectIndexByID(int lID)
    {
        return customPropertyCollection.GetObjectIndexByID(lID);
    }

    [JSFunction(Name = "findObjectByID")]
    public JavaScriptCustomProperty FindObjectByID(int lID)
    {
        var customProperty = customPropertyCollection.FindObjectByID(lID);
        return new JavaScriptCustomProperty(Engine, customProperty);
    }

    [JSFunction(Name = "findObjectIndexByID")]
    public int FindObjectIndexByID(int lID)
    {
        return customPropertyCollection.FindObjectIndexByID(lID);
    }
    
    [JSProperty(Name = "count", IsConfigurable = false)]
    public int Count
    {
        get { return customPropertyCollection.Count; }
    }
    
    [JSFunction(Name = "contains")]
    public bool Contains(object keyRaw)
    {
        object keyPre = JavaScriptUtils.ConvertConcatenatedString(keyRaw);

        int index;
        // An index key only has its range checked: with 3 properties, contains(2) is true, and
        // contains(3) and contains(-1) are false.
        if (JavaScriptUtils.TryGetIndex(keyPre, out index))
        {
            return index > -1 && index < customPropertyCollection.Count;
        }

        // A key that is neither an index nor a string becomes null and matches only a property
        // whose Name is null. The comparison with == is ordinal and case-sensitive.
        var key = keyPre as string;
        foreach (IDTSCustomProperty100 customProperty in customPropertyCollection)
        {
            if (key == customProperty.Name)
            {
                return true;
            }
        }
        return false;
    }

    protected override object GetMissingPropertyValue(object keyRaw)
    {
        try
        {
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
            IDTSCustomProperty100 customProperty = null;
            int index;
            // A numeric string such as "0" is used as a position; any other key is passed to the
            // collection as it is.
            if (key is string && int.TryParse((string)key, out index))
            {
                customProperty = customPropertyCollection[index];
            }
            else
            {
                customProperty = customPropertyCollection[key];
            }
            
            // Unlike JavaScriptDtsProperties, nothing is cached, so every access builds a new
            // wrapper.
            var jsCustomProperty = new JavaScriptCustomProperty(this.Engine, customProperty);
            
            return jsCustomProperty;
        }
        catch (Exception)
        {
            // Any failure, such as an index out of range or an unknown name, becomes a script
            // Error. The message shows the raw key before conversion, and the original exception
            // is not kept.
            throw new JavaScriptException(
                this.Engine,
                ErrorType.Error,
                string.Format(Res.JavaScriptCommon.ExceptionMissingCustomProperty_1P, keyRaw)
                );
        }
    }
}

//===========================================================================

}
