using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using WelreRio.NetSuite.OpenAir.Service;
using Xunit;

namespace ServiceClients.Tests
{
    public class OpenAirConnectionTests
    {
        // The runtime's OpenAir connection (internal; the connection manager makes it after the
        // licence check) logs in over https and reads the account's custom fields.
        [Fact]
        public void ConnectionLogsInAndReadsTheCustomFieldsOfAnAssociation()
        {
            RemoteCertificateValidationCallback trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the loopback server's self-signed certificate
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    server.Seed("CustField", new Dictionary<string, string> { { "association", "Customer" }, { "name", "region_c" } });
                    server.Seed("CustField", new Dictionary<string, string> { { "association", "Project" }, { "name", "phase_c" } });

                    Type type = typeof(WelreRio.NetSuite.OpenAir.IConnection).Assembly.GetType("WelreRio.NetSuite.OpenAir.Connection");
                    var connection = (WelreRio.NetSuite.OpenAir.IConnection)Activator.CreateInstance(type, true);
                    connection.ServerHost = server.Host;
                    connection.ServerUser = "jo";
                    connection.ServerPassword = "pw";
                    connection.APIKey = "key";
                    connection.Company = "acme";
                    try
                    {
                        var service = (OpenAirServiceEx)connection.Connect();
                        Assert.False(string.IsNullOrEmpty(service.SessionHeaderValue.sessionId));

                        object[] fields = connection.GetCustomFields("Customer");
                        Assert.Equal(new[] { "region_c" }, fields.Cast<oaCustField>().Select(f => f.name));
                    }
                    finally
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }

        // A connection set up from a stored connection string (as a package holds it) takes its API key from it too.
        [Fact]
        public void ConnectionFromAStoredConnectionStringLogsIn()
        {
            RemoteCertificateValidationCallback trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the loopback server's self-signed certificate
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    Type type = typeof(WelreRio.NetSuite.OpenAir.IConnection).Assembly.GetType("WelreRio.NetSuite.OpenAir.Connection");
                    var connection = (WelreRio.NetSuite.OpenAir.IConnection)Activator.CreateInstance(type, true);
                    type.GetProperty("ConnectionString").SetValue(connection, "server=" + server.Host + ";user=jo;organization=acme;password=pw;apikey=key;");
                    try
                    {
                        var service = (OpenAirServiceEx)connection.Connect();
                        Assert.False(string.IsNullOrEmpty(service.SessionHeaderValue.sessionId));
                    }
                    finally
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }
    }
}
