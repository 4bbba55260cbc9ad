using System.Threading;
using jabber.client;
using jabber.protocol.client;
using Jurassic;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The JavaScript task's script objects and the Jabber connection (the code that runs after the licence check).</summary>
    public class JavaScriptTests
    {
        [Fact]
        public void Script_ReadsAndWritesPackageVariablesThroughTheVariablesObject()
        {
            var package = new Package();
            package.Variables.Add("Count", false, "User", 41);
            package.Variables.Add("When", false, "User", new System.DateTime(2020, 5, 17, 0, 0, 0, System.DateTimeKind.Utc));
            var engine = new ScriptEngine { EnableExposedClrTypes = true };
            engine.SetGlobalValue("variables", new JavaScriptVariables(engine, package.VariableDispenser));

            engine.Execute("var count = variables['User::Count']; count.value = count.value + 1;");

            Assert.Equal(42, package.Variables["User::Count"].Value);
            Assert.Equal(2020, engine.Evaluate<int>("variables['User::When'].value.getUTCFullYear()"));
            Assert.Throws<System.Exception>(() => engine.Execute("variables['User::Missing'].value"));
        }

        [Fact]
        public void Script_ReadsAVariableAgainAfterItsLockWasRefused()
        {
            var package = new Package();
            package.Variables.Add("Count", false, "User", 41);
            var engine = new ScriptEngine { EnableExposedClrTypes = true };
            engine.SetGlobalValue("variables", new JavaScriptVariables(engine, package.VariableDispenser));
            Variables held = null;
            package.VariableDispenser.LockOneForWrite("User::Count", ref held);

            // Another holder has the variable locked for write, so the script's read lock is refused.
            Assert.ThrowsAny<System.Exception>(() => engine.Evaluate("variables['User::Count'].value"));
            held.Unlock();

            Assert.Equal(41, engine.Evaluate<int>("variables['User::Count'].value"));
        }

        /// <summary>Needs the XMPP server .ci/run starts on 127.0.0.1:5222 (users alice and bob, password "secret").</summary>
        [Fact]
        public void JabberConnection_SignsInFromItsConnectionStringAndDeliversAMessage()
        {
            var bob = new JabberConnection { ConnectionString = "User=bob@localhost;NetworkHost=127.0.0.1;Port=5222;PlainText=True;SSL=False;Timeout=10", ServerPassword = "secret" };
            var alice = new JabberConnection { ConnectionString = "User=alice@localhost;NetworkHost=127.0.0.1;Port=5222;PlainText=True;SSL=False;Timeout=3;Connection=Socket;RetainSameConnection=False", ServerPassword = "secret" };
            var received = new ManualResetEvent(false);
            string text = null;
            try
            {
                var bobClient = (JabberClient)bob.Connect();
                bobClient.OnMessage += (sender, msg) => { text = msg.Body + " from " + msg.From.Bare; received.Set(); };
                bobClient.Presence(PresenceType.available, null, null, 0);

                var aliceClient = (JabberClient)alice.Connect();
                Assert.True(alice.IsConnected());
                aliceClient.Write(new Message(aliceClient.Document) { Type = MessageType.chat, To = "bob@localhost", Body = "rows loaded: 42" });

                Assert.True(received.WaitOne(10000));
                Assert.Equal("rows loaded: 42 from alice@localhost", text);
            }
            finally
            {
                alice.Close();
                bob.Close();
            }
            Assert.False(alice.IsConnected());
            alice.ServerPassword = "wrong";
            var refused = Assert.Throws<System.Security.Authentication.AuthenticationException>(() => alice.Connect());
            Assert.Equal("Authentication failed: not-authorized", refused.Message);
        }
    }
}
