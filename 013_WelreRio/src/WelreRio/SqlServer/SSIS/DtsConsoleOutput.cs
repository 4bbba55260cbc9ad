using System;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Outputs to a script task.
	/// </summary>
	public class DtsConsoleOutput : ScriptConsoleOutput
	{
		#region Private Fields
		private ScriptObjectModel scriptObjectModel;
		private string subComponent;
		#endregion


		#region Construction
		public DtsConsoleOutput(Jurassic.ScriptEngine scriptEngine, ScriptObjectModel scriptObjectModel, string subComponent)
			: base(scriptEngine)
		{
			this.scriptObjectModel = scriptObjectModel;
			this.subComponent = subComponent;
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Each override writes twice: once to the package event log, then to standard output
		/// prefixed with the subcomponent and level.
		/// </summary>
		protected override void LogInfo(string message)
		{
			// log to package log
			bool fireAgain=true;
			scriptObjectModel.Events.FireInformation(
				0,
				subComponent,
				message,
				null,
				0,
				ref fireAgain);

			// log to console
			Console.WriteLine(string.Format("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Information, message));
		}

		protected override void LogWarning(string message)
		{
			// log to package log
			scriptObjectModel.Events.FireWarning(
				0,
				subComponent,
				message,
				null,
				0);

			// log to console
			Console.WriteLine(string.Format("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Warning, message));
		}

		protected override void LogError(string message)
		{
			// log to package log
			scriptObjectModel.Events.FireError(
				0,
				subComponent,
				message.ToString(),
				null,
				0);

			// log to console
			Console.WriteLine(string.Format("{0}: {1}: {2}", subComponent, Res.JavaScriptCommon.Error, message));
		}

		/// <summary>
		/// Plain log messages go through the object model's Log with no subcomponent prefix on the
		/// console.
		/// </summary>
		protected override void LogRegular(string message)
		{
			// log to package log
			scriptObjectModel.Log(
				message.ToString(),
				0,
				null);

			// log to console
			Console.WriteLine(message);
		}

		protected override void LogProgress(int percentComplete, string message)
		{
			// log to package log
			bool fireAgain=true;
			scriptObjectModel.Events.FireProgress(
				message,
				percentComplete,
				0,
				0,
				subComponent,
				ref fireAgain);

			// log to console
			Console.WriteLine(string.Format("{0}: {1}: {2}, {3}{4}", subComponent, Res.JavaScriptCommon.Progress, message, percentComplete.ToString(), Res.JavaScriptCommon.PercentComplete));
		}
		#endregion
	}
}
