/*
 * Exposes one SSIS custom property to Jurassic scripts as a JavaScript object whose members pass
 * straight through to the wrapped IDTSCustomProperty100. Nothing is cached: every read and write
 * goes to the underlying property at that moment, so a change made on either side is seen by the
 * other at once. Strings, ints and bools pass unchanged. Object- and enum-typed values go through
 * TypeUtilities.WrapClrValues when read and UnwrapClrValues when written.
 */
using System;
using System.Diagnostics;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptCustomProperty : ObjectInstance
    {
        /// <summary>
        /// This is the live property that every getter and setter reads and writes. It is assigned
        /// once, in the constructor.
        /// </summary>
        IDTSCustomProperty100 customProperty;

        public JavaScriptCustomProperty(Jurassic.ScriptEngine engine, IDTSCustomProperty100 customProperty)
            : base(engine)
        {
            this.customProperty = customProperty;
            // Attaches the attributed members to this instance so scripts reach them by the
            // attribute names, such as id and value, rather than the C# names.
            this.PopulateFunctions();
        }

        /// <summary>
        /// Every property here sets IsConfigurable to false. Under JavaScript's configurable
        /// attribute, script code therefore cannot delete or redefine them.
        /// </summary>
        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get
            {
                return this.customProperty.ID;
            }
            set
            {
                this.customProperty.ID = value;
            }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get
            {
                return this.customProperty.Description;
            }
            set
            {
                this.customProperty.Description = value;
            }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get
            {
                return this.customProperty.Name;
            }
            set
            {
                this.customProperty.Name = value;
            }
        }

        /// <summary>
        /// ObjectType and IdentificationString have getters only, so the class offers scripts no
        /// way to change them.
        /// </summary>
        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.customProperty.ObjectType, false);
            }
        }

        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get
            {
                return this.customProperty.IdentificationString;
            }
        }

        /// <summary>
        /// The getter wraps what the property holds, and the setter unwraps what the script
        /// assigns. No type check is made in between.
        /// </summary>
        [JSProperty(Name = "value", IsConfigurable = false)]
        public object Value
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.customProperty.Value, false);
            }
            set
            {
                this.customProperty.Value = TypeUtilities.UnwrapClrValues(value);
            }
        }

        [JSProperty(Name = "state", IsConfigurable = false)]
        public object State
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.customProperty.State, false);
            }
            // The unwrapped result is unboxed straight to DTSPersistState, so it must be a boxed
            // DTSPersistState or a boxed value of its underlying integer type. A boxed double or a
            // string makes the cast throw InvalidCastException.
            set
            {
                this.customProperty.State = (DTSPersistState)TypeUtilities.UnwrapClrValues(value);
            }
        }

        [JSProperty(Name = "encryptionRequired", IsConfigurable = false)]
        public bool EncryptionRequired
        {
            get
            {
                return this.customProperty.EncryptionRequired;
            }
            set
            {
                this.customProperty.EncryptionRequired = value;
            }
        }

        [JSProperty(Name = "typeConverter", IsConfigurable = false)]
        public string TypeConverter
        {
            get
            {
                return this.customProperty.TypeConverter;
            }
            set
            {
                this.customProperty.TypeConverter = value;
            }
        }

        [JSProperty(Name = "uiTypeEditor", IsConfigurable = false)]
        public string UITypeEditor
        {
            get
            {
                return this.customProperty.UITypeEditor;
            }
            set
            {
                this.customProperty.UITypeEditor = value;
            }
        }

        [JSProperty(Name = "containsID", IsConfigurable = false)]
        public bool ContainsID
        {
            get
            {
                return this.customProperty.ContainsID;
            }
            set
            {
                this.customProperty.ContainsID = value;
            }
        }

        [JSProperty(Name = "expressionType", IsConfigurable = false)]
        public object ExpressionType
        {
            get
            {
                return TypeUtilities.WrapClrValues(this.Engine, this.customProperty.ExpressionType, false);
            }
            // The same unboxing rule as State applies. Anything other than a boxed
            // DTSCustomPropertyExpressionType, or its underlying integer type, throws
            // InvalidCastException.
            set
            {
                this.customProperty.ExpressionType = (DTSCustomPropertyExpressionType)TypeUtilities.UnwrapClrValues(value);
            }
        }
    }
}
