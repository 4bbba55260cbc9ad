/*
 * Logging appender that writes messages, and exception type, message and stack trace, to
 * System.Diagnostics.Trace; Close closes the Trace listeners.
 */
using System;
using System.Diagnostics;

namespace WelreRio.SharpFtp
{
	class TraceAppender : Appender
	{
		#region Appender implementation

		public virtual void Log(string msg)
		{
			Trace.WriteLine(msg);
		}

		public virtual void Log(Exception t)
		{
			Trace.WriteLine(t.GetType().FullName + ": " + t.Message);
			Trace.WriteLine(t.StackTrace.ToString());
		}

		public virtual void Close()
		{
			Trace.Close();
		}
		#endregion
	}

}
