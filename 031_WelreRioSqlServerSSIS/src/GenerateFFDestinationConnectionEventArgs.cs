/*
 * Holds one settable connection manager reference, which stays null until a caller assigns it.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class GenerateFFDestinationConnectionEventArgs
	{
		public GenerateFFDestinationConnectionEventArgs()
		{
		}

		public ConnectionManager ConnectionManager
		{
			get { return m_ConnMgr; }
			set { m_ConnMgr = value; }
		}

		private ConnectionManager m_ConnMgr;
	}
}
