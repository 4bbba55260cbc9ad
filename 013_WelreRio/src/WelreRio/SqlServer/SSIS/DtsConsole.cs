/*
 * Exposes a script console whose standard methods forward to Jurassic's FirebugConsole under their
 * usual JavaScript names. It adds progress and count, which format their arguments with the base
 * console's private formatter and send them straight to a ScriptConsoleOutput. The debugger
 * properties give the object a display value and the type name "console".
 */
using System;
using Jurassic;
using Jurassic.Library;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents the JavaScript "console" object.  An up-to-date copy of the firebug
	/// UI may be found at: http://getfirebug.com/firebuglite#Console
	/// </summary>
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class DtsConsole : FirebugConsole
	{
		public DtsConsole(ScriptEngine engine) : base(engine) 
		{
			// Runs after the base constructor so that the JSFunction-marked methods declared here
			// are populated onto the script object as the console's functions.
			base.PopulateFunctions();
		}

		[JSFunction(Name = "log")]
		public void DtsLog(params object[] items) { base.Log(items); }

		[JSFunction(Name = "debug")]
		public void DtsDebug(params object[] items) { base.Debug(items); }

		[JSFunction(Name = "info")]
		public void DtsInfo(params object[] items) { base.Info(items); }

		[JSFunction(Name = "warn")]
		public void DtsWarn(params object[] items) { base.Warn(items); }

		[JSFunction(Name = "error")]
		public void DtsError(params object[] items) { base.Error(items); }

		[JSFunction(Name = "assert")]
		public void DtsAssert(bool expression, params object[] items) { base.Assert(expression, items); }

		[JSFunction(Name = "clear")]
		public void DtsClear(params object[] items) { base.Clear(items); }

		[JSFunction(Name = "group")]
		public void DtsGroup(params object[] items) { base.Group(items); }

		[JSFunction(Name = "groupCollapsed")]
		public void DtsGroupCollapsed(params object[] items) { base.GroupCollapsed(items); }

		[JSFunction(Name = "groupEnd")]
		public void DtsGroupEnd() { base.GroupEnd(); }

		/// <summary>
		/// Timers are kept on this console object, hence MutatesThisObject. A script calling time()
		/// with no argument gets the default name.
		/// </summary>
		[JSFunction(Name = "time", Flags = JSFunctionFlags.MutatesThisObject)]
		public void DtsTime(string name = "") { base.Time(name); }

		[JSFunction(Name = "timeEnd", Flags = JSFunctionFlags.MutatesThisObject)]
		public void DtsTimeEnd(string name = "") { base.TimeEnd(name); }

		/// <summary>
		/// The percentage and the formatted items go directly to Output, skipping the base
		/// console's methods.
		/// </summary>
		[JSFunction(Name = "progress")]
		public void DTsProgress(int percentComplete, params object[] items) { Output.LogProgress(percentComplete, FormatObjects(items)); }

		[JSFunction(Name = "count")]
		public void DTsCount(params object[] items) { Output.LogCount(FormatObjects(items)); }

		/// <summary>
		/// The items with a leading format string's placeholders (%s, %d, ...) filled, as the base console
		/// formats them for log; Jurassic keeps that method private.
		/// </summary>
		private static object[] FormatObjects(object[] items)
		{
			// Looks up the base class's non-public static method of this same name. The items
			// array is wrapped in an outer array so that Invoke passes it as the single parameter
			// instead of spreading it.
			return (object[])typeof(FirebugConsole).GetMethod(nameof(FormatObjects), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { items });
		}

		/// <summary>
		/// The as-cast yields null when the base output is some other type, so progress and count
		/// need a ScriptConsoleOutput to have been assigned.
		/// </summary>
		private new ScriptConsoleOutput Output
		{
			get { return base.Output as ScriptConsoleOutput; }
		}

        #region IDebuggableObject Members

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string DebuggerDisplayValue
        {
            get
            {
                return ToString();
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string DebuggerDisplayShortValue
        {
            get
            {
                // The short value shown in the debugger is the full ToString text.
                return DebuggerDisplayValue;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public string DebuggerDisplayType
        {
            get
            {
                return "console";
            }
        }

        #endregion
    }
}
