using System;
using System.Collections.Generic;
using WelreRio.SugarCrm.Service;
using Xunit;

namespace ServiceClients.Tests
{
    public class SugarCrmConnectionTests
    {
        // The runtime's SugarCRM connection (internal; the connection manager makes it after the
        // licence check) logs in with the MD5 of the password and logs out again when closed.
        [Fact]
        public void ConnectionLogsInWithTheHashedPasswordAndOutOnClose()
        {
            var modules = new Dictionary<string, string[][]> { { "Accounts", new[] { new[] { "name", "varchar" } } } };
            using (var server = new SugarCrmServer.SugarCrmServer("admin", "secret", modules))
            {
                Type type = typeof(WelreRio.SqlServer.SSIS.ISugarCrmConnection).Assembly.GetType("WelreRio.SugarCrm.Connection");
                var connection = (WelreRio.SqlServer.SSIS.ISugarCrmConnection)Activator.CreateInstance(type, true);
                connection.ServerHost = server.Host;
                connection.ServerUser = "admin";
                connection.ServerPassword = "secret";
                connection.RetainSameConnection = false;

                var service = (SugarCrmService)connection.Connect();
                Assert.Equal(new[] { "Accounts" }, service.get_available_modules(connection.GetSessionId()).modules);
                Assert.Equal(1, server.SessionCount);

                connection.Close();
                Assert.False(connection.IsConnected());
                Assert.Equal(0, server.SessionCount);
            }
        }
    }
}
