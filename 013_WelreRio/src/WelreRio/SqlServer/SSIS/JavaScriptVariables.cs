/*
 * Gives scripts a name-keyed view of the package variables reachable through one
 * VariableDispenser. Reading an unknown property checks that the name exists, creates a
 * JavaScriptVariable for it and stores it on this object. Unlock can then walk the stored
 * properties and release whatever lock each wrapper still holds. Assigning properties or using
 * numeric indexes throws.
 */
using System;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptVariables : WelreRio.Rest.JsMissingPropertyObject
    {
        VariableDispenser variableDispenser;

        public JavaScriptVariables(ScriptEngine engine, VariableDispenser variableDispenser)
            : base(engine)
        {
            this.variableDispenser = variableDispenser;
            PopulateFunctions();
        }

        [JSFunction(Name = "contains")]
        public bool Contains(string variableNameRaw)
        {
            // A key that does not convert to a string is rejected, so variables are looked up by
            // name only.
            string variableName = JavaScriptUtils.ConvertConcatenatedString(variableNameRaw) as string;
            if (variableName == null) throw new InvalidOperationException(Res.JavaScript.AccessingVariablesByNameOnly);

            return variableDispenser.Contains(variableName);
        }

        protected override object GetMissingPropertyValue(object keyRaw)
        {
            object key = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
            string variableName = key as string;
            if (variableName == null) throw new InvalidOperationException(Res.JavaScript.AccessingVariablesByNameOnly);

            // An unknown name throws here rather than giving the script undefined.
            if (!variableDispenser.Contains(variableName))
                throw new Exception(string.Format(Res.JavaScript.VariableNameDoesntExists_1P, variableName));

            JavaScriptVariable variable = GetVariable(variableName);
            // Stored through the base setter because this class's own SetPropertyValue override
            // always throws.
            base.SetPropertyValue(key, variable, this, true);

            return variable;
        }
        JavaScriptVariable GetVariable(string nameOrPath)
        {
            return new JavaScriptVariable(Engine, variableDispenser, nameOrPath);
        }

        public override bool SetPropertyValue(object key, object value, object thisValue, bool throwOnError)
        {
            // Scripts may not replace or add a property by assignment.
            throw new InvalidOperationException(Res.JavaScript.ReplaceVariableNotAllowed);
        }

        protected override object GetPropertyValue(uint index, object thisValue)
        {
            throw new InvalidOperationException(Res.JavaScript.AccessingVariablesByIndexNotAllowed);
        }

        public override bool SetPropertyValue(uint index, object value, object thisValue, bool throwOnError)
        {
            throw new InvalidOperationException(Res.JavaScript.AccessingVariablesByIndexNotAllowed);
        }

        public void Unlock()
        {
            // Walks every stored property and releases the locks of those that are variable
            // wrappers; other properties are skipped.
            foreach (var item in Properties)
            {
                JavaScriptVariable v = item.Value as JavaScriptVariable;

                if (v != null)
                    v.UnlockAfterExecution();
            }
        }
    }
}
