/*
 * Carries a single settable ConnectionManager between an event's raiser and its handlers; it does
 * not derive from EventArgs, and the value is null until assigned.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public class GenerateFFDestinationConnectionEventArgs
    {
        private ConnectionManager _connection;

        public GenerateFFDestinationConnectionEventArgs()
        {
        }

        public ConnectionManager ConnectionManager
        {
            get
            {
                return _connection;
            }

            set
            {
                _connection = value;
            }
        }
    }
}
