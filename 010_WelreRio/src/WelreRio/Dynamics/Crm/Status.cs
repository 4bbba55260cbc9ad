/*
 * Carries one operation's outcome as settable ID, Code and Message properties.
 */
namespace WelreRio.Dynamics.Crm
{
	internal class Status : IStatus
	{
		public Status()
		{
		}

		#region IStatus Members

		public string ID
		{
			get;
			set;
		}

		public int Code
		{
			get;
			set;
		}

		public string Message
		{
			get;
			set;
		}

		#endregion
	}
}
