using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.VSTAHosting;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Script Debugging Utilities.
	/// </summary>
	internal sealed class VSTATaskScriptDebuggingUtils : WelreRio.SqlServer.SSIS.VSTAScriptDebuggingUtils
    {
        // Helper task logger.
        TaskHelper taskHelper;

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="jsFileName">JavaScript File Name</param>
		/// <param name="breakpoints">Breakpoits</param>
		/// <param name="tempJavaScriptFile">Absolute temporary javascript file path</param>
        /// <param name="taskHelper"> Task debug helper</param>
        public VSTATaskScriptDebuggingUtils(
            string jsFileName,
            List<JavaScriptBreakpoint> breakpoints,
            string tempJavaScriptFile,
            TaskHelper taskHelper)
			: base(
			"ProjectTask",
			"ProjectTask.zg_proj",
			Res.JavaScript.ScriptNameIntoDebugger,
			"JavaScriptHost",
			jsFileName,
			breakpoints,
			tempJavaScriptFile)
		{
            this.taskHelper = taskHelper;
		}

		#endregion

		/// <summary>
		/// m_scriptingEngine
		/// </summary>
		protected override void _CreateScriptingEngine()
		{
            m_scriptingEngine = new VSTATaskScriptingEngine(m_projectStorage);
		}

		/// <summary>
		/// Write an error message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireError(string message)
        {
           taskHelper.FireError(message);
		}

		/// <summary>
		/// Write an warning message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireWarning(string message)
        {
            taskHelper.FireWarning(message);
		}

		/// <summary>
		/// Write an information message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireInformation(string message)
        {
            taskHelper.FireInformation(message);
		}
	}
}
