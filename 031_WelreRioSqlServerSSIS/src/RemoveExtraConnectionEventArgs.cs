/*
 * Holds the ID of a connection manager that an event asks to remove.
 */
namespace WelreRio.SqlServer.SSIS
{
    public class RemoveExtraConnectionEventArgs
    {
        private string _connectionManagerID;

        public string ConnectionManagerID
        {
            get { return _connectionManagerID; }
            set { _connectionManagerID = value; }
        }
    }
}
