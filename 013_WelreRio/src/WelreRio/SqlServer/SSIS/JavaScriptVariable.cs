/*
 * Exposes one SSIS package variable to Jurassic scripts as an object whose properties and
 * functions read and write the underlying Variable through the VariableDispenser. Every access
 * locks the variable by name, works on it, then releases it. The locked field is a reference
 * count, so a script can wrap several accesses in its own lockShared or lockExclusive and unlock
 * calls. The variables and variable fields are filled only while that count is above zero.
 * UnlockAfterExecution lets the host drop any lock a script left open and reset the count.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    using Jurassic;
    using Jurassic.Library;


    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptVariable : ObjectInstance
    {

        /// <summary>
        /// Source of every lock; it stays for the object's lifetime, while variables and variable
        /// change with each lock.
        /// </summary>
        VariableDispenser variableDispenser;
        /// <summary>
        /// Name passed to the dispenser and also used to pick the variable out of the locked
        /// collection.
        /// </summary>
        string variableName;

        /// <summary>
        /// Number of Lock calls not yet matched by MakeUnlock; the dispenser lock is held while
        /// this is positive.
        /// </summary>
        int locked;
        /// <summary>
        /// Set when the count goes from zero to one and cleared when it returns to zero; property
        /// accessors read through variable only between those points.
        /// </summary>
        Variables variables;
        Variable variable;

        public JavaScriptVariable(ScriptEngine engine, VariableDispenser variableDispenser, string name)
            : base(engine)
        {
            this.variableDispenser = variableDispenser;
            variableName = name;

            // Registers the JSFunction-marked methods on this object so scripts can call them.
            PopulateFunctions();
        }

        [JSFunction(Name = "lockShared")]
        public void LockShared()
        {
            Lock(false);
        }

        [JSFunction(Name = "lockExclusive")]
        public void LockExclusive()
        {
            // Refuses an exclusive lock once any lock is held, so a script cannot turn its own
            // shared lock into an exclusive one; only a first lock can be exclusive.
            if (locked > 0)
                throw new InvalidOperationException(Res.JavaScript.ExclusiveLockingNotAllowed);

            Lock(true);
        }

        void Lock(bool exclusively)
        {
            // Only the first caller, at zero, takes the real lock; for example, counts 1 then 2
            // leave the original lock untouched.
            if (locked != 0)
            {
                locked++;
                return;
            }

            if (exclusively)
            {
                // The write lock fills variables with a collection that holds this name, and the
                // Variable is then fetched from it by name.
                variableDispenser.LockOneForWrite(variableName, ref variables);
                variable = variables[variableName];
            }
            else
            {
                variableDispenser.LockOneForRead(variableName, ref variables);
                variable = variables[variableName];
            }
            // Counted only once the dispenser lock is held, so a refused lock leaves the count at zero.
            locked++;
        }

        [JSFunction(Name = "unlock")]
        public void MakeUnlock()
        {
            // Only the call that brings the count back to zero releases the dispenser lock. For
            // example, after lockShared and a property read, the read's own unlock takes the count
            // from 2 to 1, and the lock stays until the script calls unlock.
            if (--locked == 0)
            {
                variables.Unlock();
                variable = null;
                variables = null;
            }
        }

        [JSProperty(Name = "value", IsConfigurable = false)]
        public object Value
        {
            get
            {
                // Each accessor locks for the span of one access and then unlocks. If the script
                // already holds a lock, the count goes up and the lock already held, shared or
                // exclusive, serves this read.
                Lock(false);
                // Wrapped through TypeUtilities so the CLR value can be used as a script value.
                object value = TypeUtilities.WrapClrValues(Engine, variable.Value);
                MakeUnlock();

                return value;
            }
            set
            {
                // Setters ask for an exclusive lock; when nested inside a lock the script already
                // holds, this only raises the count and uses that existing lock.
                Lock(true);
                object unwrapppedValue = TypeUtilities.UnwrapClrValues(value);
                // IConvertible values are converted to the variable's own data type, so a script
                // number 5.0 becomes 5 for an Int32 variable. Null and other non-convertible
                // objects are stored as unwrapped.
                if (unwrapppedValue != null && unwrapppedValue is System.IConvertible)
                    unwrapppedValue = Convert.ChangeType(unwrapppedValue, variable.DataType);

                variable.Value = unwrapppedValue;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "sensitiveValue", IsConfigurable = false)]
        public object SensitiveValue
        {
            get
            {
                Lock(false);
                // Reads through GetSensitiveValue instead of Value.
                object value = TypeUtilities.WrapClrValues(Engine, variable.GetSensitiveValue());
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "dataType", IsConfigurable = false)]
        public string DataType
        {
            get
            {
                Lock(false);
                // Returned as text from ToString rather than as a wrapped enum value.
                string value = variable.DataType.ToString();
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "raiseChangedEvent", IsConfigurable = false)]
        public bool RaiseChangedEvent
        {
            get
            {
                Lock(false);
                bool value = variable.RaiseChangedEvent;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.RaiseChangedEvent = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "evaluateAsExpression", IsConfigurable = false)]
        public bool EvaluateAsExpression
        {
            get
            {
                Lock(false);
                bool value = variable.EvaluateAsExpression;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.EvaluateAsExpression = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "properties", IsConfigurable = false)]
        public object VarProperties
        {
            get
            {
                Lock(false);
                object value = TypeUtilities.WrapClrValues(Engine, variable.Properties);
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "expression", IsConfigurable = false)]
        public string Expression
        {
            get
            {
                Lock(false);
                string value = variable.Expression;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.Expression = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "systemVariable", IsConfigurable = false)]
        public bool SystemVariable
        {
            get
            {
                Lock(false);
                bool value = variable.SystemVariable;
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "namespace", IsConfigurable = false)]
        public string Namespace
        {
            get
            {
                Lock(false);
                string value = variable.Namespace;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.Namespace = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "readOnly", IsConfigurable = false)]
        public bool ReadOnly
        {
            get
            {
                Lock(false);
                bool value = variable.ReadOnly;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.ReadOnly = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "parent", IsConfigurable = false)]
        public object Parent
        {
            get
            {
                Lock(false);
                object value = TypeUtilities.WrapClrValues(Engine, variable.Parent);
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "id", IsConfigurable = false)]
        public string ID
        {
            get
            {
                Lock(false);
                string value = variable.ID;
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get
            {
                Lock(false);
                string value = variable.Name;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.Name = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "creationName", IsConfigurable = false)]
        public string CreationName
        {
            get
            {
                Lock(false);
                string value = variable.CreationName;
                MakeUnlock();

                return value;
            }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get
            {
                Lock(false);
                string value = variable.Description;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.Description = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "site", IsConfigurable = false)]
        public object Site
        {
            get
            {
                Lock(false);
                object value = TypeUtilities.WrapClrValues(Engine, variable.Site);
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                // A value that does not unwrap to an ISite becomes null through the as cast and is
                // stored as null.
                variable.Site = TypeUtilities.UnwrapClrValues(value) as System.ComponentModel.ISite;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "includeInDebugDump", IsConfigurable = false)]
        public bool IncludeInDebugDump
        {
            get
            {
                Lock(false);
                bool value = variable.IncludeInDebugDump;
                MakeUnlock();

                return value;
            }
            set
            {
                Lock(true);
                variable.IncludeInDebugDump = value;
                MakeUnlock();
            }
        }

        [JSProperty(Name = "qualifiedName", IsConfigurable = false)]
        public string QualifiedName
        {
            get
            {
                Lock(false);
                string value = variable.QualifiedName;
                MakeUnlock();

                return value;
            }
        }

        /// <summary>
        /// Releases the dispenser lock no matter how many nested locks the script left open, and
        /// resets the count to zero so later accesses start fresh.
        /// </summary>
        public void UnlockAfterExecution()
        {
            // Skipped when no lock was taken or when the collection reports that it is no longer
            // locked.
            if (variables != null && variables.Locked)
            {
                variables.Unlock();
                variable = null;
                variables = null;
                locked = 0;
            }
        }

        [JSFunction(Name = "getExecutionPath")]
        public string GetExecutionPath()
        {
            Lock(false);
            string value = variable.GetExecutionPath();
            MakeUnlock();

            return value;
        }

        [JSFunction(Name = "getExpression")]
        public string GetExpression(string propertyName)
        {
            Lock(false);
            string value = variable.GetExpression(propertyName);
            MakeUnlock();

            return value;
        }

        [JSFunction(Name = "getPackagePath")]
        public string GetPackagePath()
        {
            Lock(false);
            string value = variable.GetPackagePath();
            MakeUnlock();

            return value;
        }

        [JSFunction(Name = "setExpression")]
        public void SetExpression(string propertyName, string expression)
        {
            // Setting an expression changes the variable, so an exclusive lock is requested.
            Lock(true);
            variable.SetExpression(propertyName, expression);
            MakeUnlock();
        }

        #region ObjectInstance overridden methods

        protected override object GetPropertyValue(uint index, object thisValue)
        {
            // Numeric indexes have no meaning for a single variable, so any indexed read or write
            // throws with the index in the message.
            throw new InvalidOperationException(string.Format(Res.JavaScript.NotSupportedProperty_1P, index));
        }

        public override bool SetPropertyValue(uint index, object value, object thisValue, bool throwOnError)
        {
            throw new InvalidOperationException(string.Format(Res.JavaScript.NotSupportedProperty_1P, index));
        }
        #endregion
    }
}
