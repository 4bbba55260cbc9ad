using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Passes SSIS logging calls on to a wrapped IDTSLogging given at construction. With no wrapped
	/// instance it falls back to defaults: GetFilterStatus returns null, Enabled is false and Log
	/// does nothing.
	/// </summary>
	class LogSink : IDTSLogging, IDTSLogging100
	{
		IDTSLogging outer;

		/// <summary>
		/// Being private, the parameterless constructor leaves the public one, which takes the
		/// wrapped logger, as the only way to build an instance outside this class.
		/// </summary>
		LogSink() { }

		public LogSink(IDTSLogging outer)
		{
			this.outer = outer;
		}

		public bool[] GetFilterStatus(ref string[] EventFilter)
		{
			bool[] status = null;
			if (outer != null)
			{
				status = outer.GetFilterStatus(ref EventFilter);
			}
			return status;
		}

		public void Log(string EventName, string ComputerName, string OperatorName, string SourceName, string SourceGuid, string ExecutionId, string MessageText, System.DateTime StartTime, System.DateTime EndTime, int DataCode, ref byte[] DataBytes)
		{
			byte[] newDataBytes = null;
			if (outer != null)
			{
				outer.Log(EventName, ComputerName, OperatorName, SourceName, SourceGuid, ExecutionId, MessageText, StartTime, EndTime, DataCode, ref newDataBytes);
			}
		}

		public bool Enabled
		{
			get
			{
				bool enabled = false;
				if (outer != null)
				{
					enabled = outer.Enabled;
				}
				return enabled;
			}
		}
	}
}
