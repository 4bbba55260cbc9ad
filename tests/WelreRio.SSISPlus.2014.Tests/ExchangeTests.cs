using System;
using System.IO;
using System.Linq;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Exchange connection over the EWS stand-in's mailbox store (a folder tree of .eml files on this machine).</summary>
    public class ExchangeTests : IDisposable
    {
        readonly string store = Path.Combine(Path.GetTempPath(), "ews-" + Guid.NewGuid().ToString("N"));

        public ExchangeTests()
        {
            string inbox = Path.Combine(store, "alice@example.org", "Inbox");
            Directory.CreateDirectory(inbox);
            File.WriteAllText(Path.Combine(inbox, "m1.eml"),
                "From: Bob <bob@example.org>\r\nTo: alice@example.org\r\nSubject: Orders loaded\r\nDate: Tue, 05 May 2020 10:00:00 +0000\r\n" +
                "Content-Type: text/plain\r\n\r\n42 rows\r\n");
        }

        public void Dispose()
        {
            Directory.Delete(store, true);
        }

        ExchangeConnection Connection()
        {
            // the connection string as the manager hands it on (AcquireConnection itself is behind the licence check)
            var connection = new ExchangeConnection
            {
                ConnectionString = "deploymentType=Premise;autoDiscover=False;serverHost=localhost" + store + ";mailbox=\\Inbox;serverUser=alice@example.org;serverPassword=secret;"
            };
            connection.Connect();
            return connection;
        }

        [Fact]
        public void Connection_ReadsAMessageMarksItSeenAndMovesItToANewFolder()
        {
            var connection = Connection();

            IMailInfo mail = connection.GetMails(string.Empty).Single();
            Assert.Equal("Orders loaded", mail.Subject);
            Assert.Equal("Bob <bob@example.org>", mail.From);
            Assert.Equal("alice@example.org;", mail.To);
            Assert.Equal("42 rows", mail.BodyText.Trim());

            connection.SetMailSeen(mail, true);
            connection.CreateFolder("Inbox/Done");
            connection.MoveMail(mail, "Inbox/Done");

            connection.GetFolders("\\Inbox\\Done");
            Assert.Equal("Orders loaded", connection.GetMails(string.Empty).Single().Subject);
            Assert.Single(Directory.GetFiles(Path.Combine(store, "alice@example.org", "Inbox", "Done"), "*,S.eml"));
        }

        [Fact]
        public void Script_ReadsTheMailboxThroughTheConnectionsScriptObject()
        {
            var engine = new Jurassic.ScriptEngine { EnableExposedClrTypes = true };
            engine.SetGlobalValue("exchange", new JavaScriptExchangeConnection(engine, Connection()));

            Assert.Equal("Orders loaded", engine.Evaluate<string>("exchange.connect().getMails('')[0].Subject"));
        }

        [Fact]
        public void Connection_FailsForAMailboxFolderThatDoesNotExist()
        {
            var connection = Connection();
            Assert.Throws<Exception>(() => connection.MoveMail(connection.GetMails(string.Empty).Single(), "Archive/2020"));
        }
    }
}
