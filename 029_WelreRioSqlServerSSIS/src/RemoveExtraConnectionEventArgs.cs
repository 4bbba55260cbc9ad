/*
 * Holds one connection manager ID string as a settable property.
 */
namespace WelreRio.SqlServer.SSIS
{
	public class RemoveExtraConnectionEventArgs 
	{
		private string connectionManagerID;

		public string ConnectionManagerID
		{
			get { return connectionManagerID; }
			set { connectionManagerID = value; }
		}
	}
}
