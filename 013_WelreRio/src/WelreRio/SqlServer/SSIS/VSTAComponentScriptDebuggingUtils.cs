using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.VSTAHosting;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Script Debugging Utilities.
	/// </summary>
	internal sealed class VSTAComponentScriptDebuggingUtils : WelreRio.SqlServer.SSIS.VSTAScriptDebuggingUtils
    {
        // Helper pipeline component logger.
        ComponentHelper componentHelper;

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="jsFileName">JavaScript File Name</param>
		/// <param name="breakpoints">Breakpoits</param>
		/// <param name="tempJavaScriptFile">Absolute temporary javascript file path</param>
        /// <param name="componentHelper"> Component debug helper</param>
        public VSTAComponentScriptDebuggingUtils(
            string jsFileName,
            List<JavaScriptBreakpoint> breakpoints,
            string tempJavaScriptFile,
            ComponentHelper componentHelper)
            : base(
            "ProjectComp",
            "ProjectComp.zg_proj",
			Res.JavaScriptComponent.ScriptNameIntoDebugger,
            "JavaScriptHost",
            jsFileName,
            breakpoints,
            tempJavaScriptFile)
		{
            // Every message from the debugger goes to this helper, so it must be set before
            // InitDebugger runs.
            this.componentHelper = componentHelper;
		}

		#endregion

		/// <summary>
		/// m_scriptingEngine.
		/// </summary>
		protected override void _CreateScriptingEngine()
		{
            // The engine is built on the project storage, so the base class creates the storage
            // first.
            m_scriptingEngine = new VSTAComponentScriptingEngine(null, m_projectStorage);
		}

		/// <summary>
		/// Write an error message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireError(string message)
        {
            componentHelper.FireError(message);
		}

		/// <summary>
		/// Write an warning message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireWarning(string message)
        {
            componentHelper.FireWarning(message);
		}

		/// <summary>
		/// Write an information message.
		/// </summary>
		/// <param name="message">Message</param>
        protected override void FireInformation(string message)
        {
            componentHelper.FireInformation(message);
		}
	}
}
