using System.Data;
using System.Data.Odbc;
using System.Xml;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus2014.Tests
{
    public class DatabaseTests
    {
        // The PostgreSQL connection manager refuses to hand out a connection without a licence.
        [Fact]
        public void PostgresConnectionManager_AcquireConnection_RefusesWithoutLicence()
        {
            var manager = new PostgresConnectionManager { Host = "127.0.0.1", Database = "db", Username = "user" };

            Assert.Throws<LicenseException>(() => manager.AcquireConnection(null));
        }

        // The package keeps the manager as XML: the password in its own element (not in the connection
        // string attribute), back after a load; XML of another element is refused.
        [Fact]
        public void PostgresConnectionManager_SaveAndLoadXml_KeepsPassword()
        {
            var manager = new PostgresConnectionManager { Host = "db.example.test", Database = "sales", Username = "loader", Password = "s3cret" };
            var saved = new XmlDocument();
            manager.SaveToXML(saved, null);

            var loaded = new PostgresConnectionManager();
            loaded.LoadFromXML(saved.DocumentElement, null);
            var resaved = new XmlDocument();
            loaded.SaveToXML(resaved, null);

            Assert.DoesNotContain("s3cret", saved.DocumentElement.GetAttribute("ConnectionString"));
            Assert.Equal("s3cret", resaved.DocumentElement["Password", "urn:sqlcrypt"].InnerText);
            var other = new XmlDocument();
            other.LoadXml("<OtherConnection/>");
            var refused = Assert.Throws<System.Exception>(() => loaded.LoadFromXML(other.DocumentElement, null));
            Assert.Equal("Postgre SQLInvalid Data Node", refused.Message);
        }

        // The REST connection's settings travel as its connection string and come back from it.
        [Fact]
        public void RestConnection_ConnectionString_RoundTripsSettings()
        {
            var source = new WelreRio.Rest.Connection(false) { ServerHost = "api.example.test", ProxyHost = "proxy.example.test", UserAgent = "agent", Retry = 3 };

            var copy = new WelreRio.Rest.Connection(false) { ConnectionString = source.ConnectionString };

            Assert.Equal("api.example.test", copy.ServerHost);
            Assert.Equal("proxy.example.test", copy.ProxyHost);
            Assert.Equal(3, copy.Retry);
            Assert.Equal("agent", copy.UserAgent);
        }

        // SsisConnection's statement proxy for SqlClient and Oracle managed connections (neither has a server here) works
        // through the provider factory of its connection's type, here ODBC's over SQLite: its parameter, then its adapter's rows.
        [Fact]
        public void ConnectionManagedGeneric_RunsAStatementThroughTheProviderFactoryOfItsConnection()
        {
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=:memory:"))
            {
                connection.Open();
                var proxy = new ConnectionManagedGeneric();
                proxy.SetDBConnection(connection);
                proxy.PrepareSQLStatement("select 'Hello ' || ? as greeting", false);
                proxy.BindParameter(1, (int)ParameterDirection.Input, (int)DbType.String, "World");
                proxy.ExecuteStatement((int)ResultSetType.ResultSetType_Rowset, false, 0);

                Assert.Equal("Hello World", ((DataSet)proxy.DataSet).Tables[0].Rows[0]["greeting"]);
            }
        }

        // Table names go to SQL as [schema].[table], closing brackets doubled, and are split back.
        [Fact]
        public void SsisConnection_TableNameRules()
        {
            Assert.Equal("[sales]]2024]", SsisConnection.MakeSqlBracket("sales]2024"));
            Assert.Equal("dbo", SsisConnection.GetSchema("[dbo].[Orders]"));
            Assert.Equal("Orders", SsisConnection.GetTable("[dbo].[Orders]"));
        }
    }
}
