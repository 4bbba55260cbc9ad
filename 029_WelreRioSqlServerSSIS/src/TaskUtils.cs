/*
 * Builds a live script object from a script task's compiled assembly so it can be inspected at
 * design time, and disposes of the task afterwards. GetScript loads the stored assembly and gives
 * the script an object model built from the supplied connections and variable dispenser, with
 * event and log sinks that wrap null. It then marks one of the script's properties as not
 * browsable.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    internal static class TaskUtils
    {
        /// <summary>
        /// Returns null when the task has no compiled assembly code, since there is nothing to
        /// load.
        /// </summary>
        public static object GetScript(ScriptTaskPlus task, Connections connections, VariableDispenser variableDispenser)
        {
            VSTARTScriptObjectModelBase script = null;
            Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask scriptTask = task;

            if (scriptTask.ScriptStorage.AssemblyCode != null)
            {
                script = (VSTARTScriptObjectModelBase)ScriptingEngine.CreateScriptObjectHelper(Assembly.Load(scriptTask.ScriptStorage.AssemblyCode));
                script.Dts = ScriptObjectModelExtension.CreateScriptObjectModel(connections, variableDispenser, new EventSink((IDTSComponentEvents)null), new LogSink((IDTSLogging)null), null);

                // Hide the script object model property from the property grid
                PropertyDescriptor property = TypeDescriptor.GetProperties(script, false)[""];
                // The attributes are rebuilt only while the property is still browsable, so
                // repeated calls do not keep appending attributes.
                if (((BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)]).Browsable)
                {
                    // The array is one slot longer than the existing set: CopyTo fills the first
                    // Count slots and the last slot gets Browsable(false).
                    Attribute[] attributes = new Attribute[property.Attributes.Count + 1];
                    property.Attributes.CopyTo(attributes, 0);
                    attributes[attributes.Length - 1] = new BrowsableAttribute(false);
                    UtilsUI.SetProperty(property, "", attributes);
                }
            }

            return script;
        }

        public static void DisposeScript(ScriptTaskPlus task)
        {
            task.Dispose();
        }
    }
}
