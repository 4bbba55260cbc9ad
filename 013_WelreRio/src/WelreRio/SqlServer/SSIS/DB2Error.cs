/*
 * Wraps a bulk-copy error object whose type is known only at run time. Message, RowNumber,
 * NativeError and ToString are all read through reflection, so a missing member fails only when it
 * is accessed.
 */
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	sealed class DB2Error
	{
		private object m_error;

		public DB2Error(object _error)
		{
			m_error = _error;
		}

		public override string ToString()
		{
			return (string)m_error.GetType().GetMethod("ToString").Invoke(m_error, null);
		}
		#region public properties

		public string Message
		{
			get
			{
				return (string)Utils.GetProperty(m_error, "Message");
			}
		}

		public int RowNumber
		{
			get
			{
				return (int)Utils.GetProperty(m_error, "RowNumber");
			}
		}
		public int NativeError
		{
			get
			{
				return (int)Utils.GetProperty(m_error, "NativeError");
			}
		}
		#endregion
	}
}
