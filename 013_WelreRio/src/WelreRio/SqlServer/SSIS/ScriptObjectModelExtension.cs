/*
 * Reaches non-public members of the script task's ScriptObjectModel by reflection, to build an
 * instance with a given variable dispenser and to lock and unlock variables on it. Reflection
 * failures are not caught and reach the caller.
 */
using System;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime; // Connections, VariableDispenser.
using Microsoft.SqlServer.Dts.Tasks.ScriptTask; // ScriptObjectModel

namespace WelreRio.SqlServer.SSIS
{
    static class ScriptObjectModelExtension
    {
        internal static ScriptObjectModel CreateScriptObjectModel(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents,
            IDTSLogging log, object transaction)
        {
            // Uses the non-public constructor that takes connections, events, logging and a
            // transaction object. That constructor has no dispenser parameter, so the dispenser is
            // written into the _variableDispenser field right after construction.
            ScriptObjectModel instance = (ScriptObjectModel)
                typeof(ScriptObjectModel)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(Connections), typeof(IDTSComponentEvents), typeof(IDTSLogging), typeof(object) }, null)
                .Invoke(new object[] { connections, componentEvents, log, transaction });
            Utils.SetField(instance, "_variableDispenser", variableDispenser);
            return instance;
        }

        public static void LockVariables(this ScriptObjectModel om, VariableDispenser variableDispenser,
            string pVarNamesForReading, string pVarNamesForReadWrite)
        {
            // Passes the dispenser together with the two variable-name strings, one for read-only
            // access and one for read-write access, to the model's non-public LockVariables.
            om.GetType().InvokeMember("LockVariables",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, om, new object[]
                {
                    variableDispenser, pVarNamesForReading, pVarNamesForReadWrite
                }
                );
        }

        public static void UnlockVariables(this ScriptObjectModel om)
        {
            // Calls the model's non-public UnlockVariables with no arguments.
            om.GetType().InvokeMember("UnlockVariables",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, om, new object[] { }
                );
        }
    }
}
