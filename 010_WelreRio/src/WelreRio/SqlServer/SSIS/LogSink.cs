/*
 * Forwards logging calls to an optional IDTSLogging through both logging interfaces. With no
 * logger set, GetFilterStatus returns null, Enabled is false and Log does nothing.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal class LogSink : IDTSLogging, IDTSLogging90
	{
		//
		// ctors
		//
		private LogSink()
		{
		}

		public LogSink(IDTSLogging log)
		{
			this.log = log;
		}

		//
		// Membership
		//

		public bool[] GetFilterStatus(ref string[] eventNames)
		{
			bool[] retVal = null;
			if (this.log!=null)
			{
				retVal = this.log.GetFilterStatus(ref eventNames);
			}
			return retVal;
		}

		public void Log(string eventName, string computerName, string operatorName, string sourceName, string sourceGuid, string executionGuid, string messageText, System.DateTime startTime, System.DateTime endTime, int dataCode, ref byte[] dataBytes)
		{
			// A local array, initially null, is passed by ref instead of dataBytes, so whatever
			// the wrapped logger writes back never reaches the caller's array.
			byte[] rywDataBytes = null;
			if (this.log!=null)
			{
				this.log.Log(eventName, computerName, operatorName, sourceName, sourceGuid, executionGuid, messageText, startTime, endTime, dataCode, ref rywDataBytes);
			}
		}

		public bool Enabled
		{
			get
			{
				bool retVal = false;
				if (this.log!=null)
				{
					retVal = this.log.Enabled;
				}
				return retVal;
			}
		}

		//
		// Datums
		//
		private IDTSLogging log;
	}
}
