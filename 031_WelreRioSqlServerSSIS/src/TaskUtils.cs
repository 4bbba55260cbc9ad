/*
 * Builds a live script object from a script task's compiled assembly so it can be inspected at
 * design time, wiring its Dts property to a fresh object model over the given connections and
 * variable dispenser. When the task has no compiled code it returns null. DisposeScript disposes
 * the task itself.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	static class TaskUtils
	{
		public static object GetScript(ScriptTaskPlus task, Connections connections, VariableDispenser vdis)
		{
			object script = null;

			if (task.ScriptStorage.AssemblyCode != null)
			{
				script = ScriptingEngine.CreateScriptObjectHelper(Assembly.Load(task.ScriptStorage.AssemblyCode));
				((VSTARTScriptObjectModelBase) script).Dts = ScriptObjectModelExtension.CreateScriptObjectModel(connections,
					vdis, new EventSink(null), new LogSink(null), null);

				// Only acts while Dts is still browsable, so a second call does not add another
				// attribute.
				if (((BrowsableAttribute) TypeDescriptor.GetProperties(script)["Dts"].Attributes[typeof(BrowsableAttribute)]).Browsable)
				{
					// The array is one slot longer than the current attributes: with 3 existing
					// attributes it has 4 slots, and the hiding attribute goes in slot 3.
					Attribute[] attributes = new Attribute[TypeDescriptor.GetProperties(script)["Dts"].Attributes.Count + 1];
					TypeDescriptor.GetProperties(script)["Dts"].Attributes.CopyTo(attributes, 0);
					attributes[attributes.Length - 1] = new BrowsableAttribute(false);
					// The extended array is passed to UtilsUI.SetProperty as the descriptor's
					// Attributes, so the appended Browsable(false) hides Dts.
					UtilsUI.SetProperty(TypeDescriptor.GetProperties(script)["Dts"], "Attributes", attributes);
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
