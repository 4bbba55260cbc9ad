/*
 * Creates and drives the SSIS script task's ScriptObjectModel through reflection, because the
 * constructor and lock methods it needs are non-public. CreateScriptObjectModel calls the
 * non-public four-argument constructor and then stores the variable dispenser directly in a
 * private field. The extension methods lock and unlock variables by invoking non-public methods by
 * name on the given instance.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    static class ScriptObjectModelExtension
    {
        internal static ScriptObjectModel CreateScriptObjectModel(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSComponentEvents componentEvents,
            IDTSLogging log,
            object transaction)
        {
            // The parameter types must match exactly. If no such constructor exists,
            // GetConstructor returns null and the Invoke call throws a NullReferenceException.
            ScriptObjectModel result = (ScriptObjectModel)(typeof(ScriptObjectModel).GetConstructor(
                       System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                       null,
                       new Type[] { typeof(Connections),
                                                        typeof(IDTSComponentEvents),
                                                        typeof(IDTSLogging),
                                                        typeof(Object) },
                       null).Invoke(new object[] { connections, componentEvents, log, transaction }));

            // The dispenser is not a constructor argument, so it is written to the field by name
            // after construction.
            Utils.SetField(result, "variableDispenser", variableDispenser);

            return result;
        }

        public static void LockVariables(
            this ScriptObjectModel ins,
            VariableDispenser variableDispenser,
            string lockedVars,
            string readOnlyVars)
        {
            // InvokeMember wraps any exception thrown by the target method in a
            // TargetInvocationException.
            ins.GetType().InvokeMember("LockIndividualVariables",
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                        null, ins, new object[] { variableDispenser, lockedVars, readOnlyVars });
        }

        public static void UnlockVariables(
            this ScriptObjectModel ins)
        {
            ins.GetType().InvokeMember("UnlockVariables",
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                        null, ins, new object[] {});
        }
    }
}
