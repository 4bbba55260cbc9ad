/*
 * Holds a status report for the IStatus interface: an identifier, a numeric code, a message and a
 * result of any type, each a plain get/set property over its own private field.
 */
using System;

namespace WelreRio.Rest
{
	internal sealed class Status : IStatus
	{
		public Status()
		{
		}

		#region IStatus Members

		public string ID
		{
			get
			{
				return m_ID;
			}
			set
			{
				m_ID = value;
			}
		}

		public int Code
		{
			get
			{
				return m_code;
			}
			set
			{
				m_code = value;
			}
		}

		public string Message
		{
			get
			{
				return m_message;
			}
			set
			{
				m_message = value;
			}
		}

		public object Result
		{
			get
			{
				return m_result;
			}
			set
			{
				m_result = value;
			}
		}
		#endregion

		#region Private ...
		private string m_ID;
		private int m_code;
		private string m_message;
		private Object m_result;
		#endregion
	}
}
