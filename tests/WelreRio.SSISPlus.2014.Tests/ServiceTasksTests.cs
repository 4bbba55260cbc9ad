using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using jabber.client;
using jabber.protocol.client;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using static WelreRio.SSISPlus.Tests.ServiceConnectionManagersTests;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The SSH, file transfer, Jabber, message queue, Amazon S3, PowerShell, script and mail tasks, each in a package of the
    /// SSIS stand-in. The run stops at the licence check; behind it the task's own action runs, with the connection that
    /// its manager keeps handed out by the test's <see cref="HandOut"/> manager, against a server on this machine.
    /// </summary>
    public class ServiceTasksTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Hands out a connection the test took from behind a manager's licence check.</summary>
        public sealed class HandOut : ConnectionManagerBase
        {
            public object Connection;
            public override object AcquireConnection(object txn) { return Connection; }
        }

        internal sealed class Events : DefaultEvents, IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>();
            public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError) { Errors.Add(description); return false; }
            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext) { Errors.Add(description); return false; }
            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }
            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }
            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
            public bool FireQueryCancel() { return false; }
            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        /// <summary>
        /// Loads the package, runs it (refused at the licence), then initializes the task's helper as its Execute does
        /// (the licence check at the helper's end refuses again); returns the task.
        /// </summary>
        static T Refused<T>(Package package, Events events, string helperField)
        {
            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
            var task = (T)((TaskHost)package.Executables[0]).InnerObject;
            var helper = (TaskHelper)typeof(T).GetField(helperField, Private).GetValue(task);
            Assert.ThrowsAny<LicenseException>(() => helper.Init(package.Connections, package.VariableDispenser, events, null, false));
            return task;
        }

        static Package Load(string body)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'>" + body + "</Package>", null);
            return package;
        }

        static string Connection(string name, Type type, string connectionString = "")
        {
            return "<Connection Name='" + name + "' Type='" + SecurityElement.Escape(type.AssemblyQualifiedName) + "' ConnectionString='" + SecurityElement.Escape(connectionString) + "'/>";
        }

        static string Task(Type type, params string[] properties)
        {
            return "<Task Name='t' Type='" + SecurityElement.Escape(type.AssemblyQualifiedName) + "'>" +
                string.Concat(properties.Select((p, i) => i % 2 == 1 ? "" : "<Property Name='" + p + "' Value='" + SecurityElement.Escape(properties[i + 1]) + "'/>")) + "</Task>";
        }

        static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, Private).Invoke(target, args);
        }

        /// <summary>The package's SSH manager (Debian's sshd on 127.0.0.1:2222, .ci/run; user ssistest).</summary>
        static readonly string SshManager = "<Connection Name='ssh' Type='" + SecurityElement.Escape(typeof(SshConnectionManager).AssemblyQualifiedName) + "'>" +
            "<Property Name='ServerHost' Value='127.0.0.1'/><Property Name='ServerPort' Value='2222'/><Property Name='ServerUser' Value='ssistest'/>" +
            "<Property Name='ServerPassword' Value='secret'/><Property Name='ServerTimeout' Value='20'/></Connection>";

        /// <summary>The connection the package's SSH manager keeps, behind its licence check.</summary>
        static SshClientConnection2 Ssh(Package package)
        {
            Assert.Throws<LicenseException>(() => package.Connections["ssh"].AcquireConnection(null));
            return Behind<SshClientConnection2>(package.Connections["ssh"], "m_connection");
        }

        // The command runs over the SSH session; its output reaches the Output variable.
        [Fact]
        public void SshExecTask_RunsTheCommandAndStoresItsOutput()
        {
            var package = Load("<Variable Name='Out' Value=''/>" + SshManager +
                Task(typeof(SshExecTask), "ExecConnection", "ssh", "CommandType", "DirectInput", "Command", "echo rows: 42", "Output", "User::Out"));
            var task = Refused<SshExecTask>(package, new Events(), "m_helper");
            var connection = Ssh(package);
            try
            {
                string command = (string)Call(task, "GetCommand");
                Assert.True((bool)Call(task, "ExecuteCommand", connection.Connect(Res.Connections.ConnSSHTerminal), command));
            }
            finally
            {
                connection.Close();
            }
            Assert.Equal("rows: 42", package.Variables["User::Out"].Value.ToString().Trim());
            Assert.Equal(0, task.ExecutionValue);
        }

        // A variable placeholder in the command is replaced whole, brackets included.
        [Fact]
        public void SshExecTask_PutsVariableValuesIntoTheCommand()
        {
            var package = Load("<Variable Name='Rows' Value='42'/>" + SshManager +
                Task(typeof(SshExecTask), "ExecConnection", "ssh", "CommandType", "DirectInput", "Command", "echo rows: @[User::Rows]"));
            var task = Refused<SshExecTask>(package, new Events(), "m_helper");
            Assert.Equal("echo rows: 42", (string)Call(task, "GetCommand"));
        }

        // Sends a local file over SFTP to the SSH server, into the test user's home.
        [Fact]
        public void FileTransferTask_SendsAFileOverSftp()
        {
            string local = Path.Combine(Path.GetTempPath(), "ftt-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(local, "id,name\n1,Ann\n");
            var package = Load("<Connection Name='local' Type='FILE' ConnectionString='" + SecurityElement.Escape(local) + "'/>" +
                SshManager + Task(typeof(FileTransferTask), "Connection", "ssh", "Action", "SendFiles", "Local", "local", "Remote", "/home/ssistest", "OverwriteExisting", "True"));
            var events = new Events();
            var task = Refused<FileTransferTask>(package, events, "helper");
            var connection = Ssh(package);
            try
            {
                Assert.True((bool)Call(task, "ExecuteAction", connection.Connect()), string.Join("; ", events.Errors));
            }
            finally
            {
                connection.Close();
            }
            Assert.Equal("id,name\n1,Ann\n", File.ReadAllText(Path.Combine("/home/ssistest", Path.GetFileName(local))));
        }

        /// <summary>Carol's connection to prosody, taken from behind her manager's licence check; the package's "xmpp"
        /// manager hands it out.</summary>
        static JabberConnection HandOutCarol(Package package)
        {
            var carol = Behind<JabberConnection>(Manager(typeof(JabberConnectionManager), "User=carol@localhost;NetworkHost=127.0.0.1;Port=5222;PlainText=True;SSL=False;Timeout=10",
                "ServerPassword", "secret"), "m_connection");
            ((HandOut)package.Connections["xmpp"].InnerObject).Connection = carol;
            return carol;
        }

        // prosody on 127.0.0.1:5222 (.ci/run; users carol and dave): the task sends a chat message from carol; dave receives it.
        [Fact]
        public void JabberTask_SendsAMessageThatTheOtherUserReceives()
        {
            var package = Load(Connection("xmpp", typeof(HandOut)) +
                Task(typeof(JabberTask), "JabberConnection", "xmpp", "Action", "SendMessage", "Type", "Chat", "Messenger", "dave@localhost", "Body", "rows loaded: 42"));
            var events = new Events();
            var task = Refused<JabberTask>(package, events, "th");
            var carol = HandOutCarol(package);
            var dave = new JabberConnection { ConnectionString = "User=dave@localhost;NetworkHost=127.0.0.1;Port=5222;PlainText=True;SSL=False;Timeout=10", ServerPassword = "secret" };
            var received = new ManualResetEvent(false);
            string text = null;
            try
            {
                var daveClient = (JabberClient)dave.Connect();
                daveClient.OnMessage += (sender, msg) => { text = msg.Body + " from " + msg.From.Bare; received.Set(); };
                daveClient.Presence(PresenceType.available, null, null, 0);

                Assert.True((bool)Call(task, "ExecuteAction"), string.Join("; ", events.Errors));

                Assert.True(received.WaitOne(10000));
                Assert.Equal("rows loaded: 42 from carol@localhost", text);
            }
            finally
            {
                carol.Close();
                dave.Close();
            }
        }

        // Receiving with no message from the listed sender before the timeout (1 second) is a failed action, not a success.
        [Fact]
        public void JabberTask_ReceiveWithNoMessageBeforeTheTimeout_Fails()
        {
            var package = Load("<Variable Name='Got' Value='none'/>" + Connection("xmpp", typeof(HandOut)) +
                Task(typeof(JabberTask), "JabberConnection", "xmpp", "Action", "ReceiveMessage", "Messenger", "dave@localhost", "Result", "User::Got", "Timeout", "1"));
            var events = new Events();
            var task = Refused<JabberTask>(package, events, "th");
            var carol = HandOutCarol(package);
            try
            {
                Assert.False((bool)Call(task, "ExecuteAction"));
            }
            finally
            {
                carol.Close();
            }
        }

        // A wrong password is reported with the server's refusal as soon as it comes, not after the whole timeout (10 seconds).
        [Fact]
        public void JabberConnection_WrongPassword_FailsAtOnceWithTheRefusal()
        {
            var carol = new JabberConnection { ConnectionString = "User=carol@localhost;NetworkHost=127.0.0.1;Port=5222;PlainText=True;SSL=False;Timeout=10", ServerPassword = "wrong" };
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.Contains("Authentication failed", Assert.ThrowsAny<Exception>(() => carol.Connect()).Message);
            Assert.True(watch.ElapsedMilliseconds < 5000, watch.ElapsedMilliseconds + " ms");
        }

        // RabbitMQ on 127.0.0.1:5672 (.ci/run): one task sends a variable's text to a queue, another receives it into a variable.
        [Fact]
        public void MessageQueueTaskPlus_SendsAndReceivesThroughRabbitMq()
        {
            string queue = "mqtask-" + Guid.NewGuid().ToString("N");
            Func<string, Package> run = action =>
            {
                var package = Load("<Variable Name='Message' Value='rows loaded: 42'/><Variable Name='Received' Value=''/>" + Connection("mq", typeof(HandOut)) +
                    Task(typeof(MessageQueueTaskPlus), "MessageQueueConnection", "mq", "Action", action, "QueueId", queue, "BrokerSpecificParameters", "QueueAutoCreate=True",
                        "SourceMessageType", "Variable", "SourceMessageVariable", "User::Message", "DestinationMessageType", "Variable", "TargetMessageVariable", "User::Received",
                        "ReceiveTimeout", "5000"));
                var events = new Events();
                var t = Refused<MessageQueueTaskPlus>(package, events, "taskHelper");
                ((HandOut)package.Connections["mq"].InnerObject).Connection = Behind<WelreRio.MessageQueue.IConnection>(Manager(typeof(RabbitMqConnectionManager),
                    "Host=127.0.0.1;Port=5672;Username=guest", "Password", "guest"), "connection");
                Assert.True((bool)Call(t, "ExecuteAction"), string.Join("; ", events.Errors));
                return package;
            };

            run("Send");

            Assert.Equal("rows loaded: 42", run("Receive").Variables["User::Received"].Value);
        }

        // The S3 task lists a bucket's matching objects into its Result variable, through signed S3 REST calls to a
        // loopback server that answers as S3 does.
        [Fact]
        public void AmazonS3Task_ListsMatchingObjectsIntoTheResultVariable()
        {
            var listener = new HttpListener();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var serve = new Thread(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    var ctx = listener.GetContext();
                    // the keys under the listing's prefix, as S3 gives them
                    string prefix = ctx.Request.QueryString["prefix"] ?? "";
                    string body = ctx.Request.Url.AbsolutePath == "/"
                        ? "<ListAllMyBucketsResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Buckets><Bucket><Name>data</Name><CreationDate>2024-01-02T03:04:05.000Z</CreationDate></Bucket></Buckets></ListAllMyBucketsResult>"
                        : "<ListBucketResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><IsTruncated>false</IsTruncated>" +
                          string.Concat(new[] { "in/a.csv", "in/b.txt", "c.csv" }.Where(k => k.StartsWith(prefix)).Select(k =>
                              "<Contents><Key>" + k + "</Key><LastModified>2024-01-02T03:04:05.000Z</LastModified><Size>3</Size></Contents>")) + "</ListBucketResult>";
                    var bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            serve.Start();
            try
            {
                var package = Load("<Variable Name='Files' Value=''/>" + Connection("s3", typeof(HandOut)) +
                    Task(typeof(AmazonS3Task), "AmazonS3Connection", "s3", "Action", "GetRemoteFilesList", "Remote", "data/in/*.csv", "IsRemoteWildcard", "True", "Result", "User::Files", "ExtendedRemoteFileInfo", "False"));
                var events = new Events();
                var task = Refused<AmazonS3Task>(package, events, "helper");
                ((HandOut)package.Connections["s3"].InnerObject).Connection = Behind<AmazonS3Connection>(Manager(typeof(AmazonS3ConnectionManager), "",
                    "ServerHost", "127.0.0.1:" + port, "ServerSecure", "False", "ServerRegularCalling", "True", "ServerUser", "AKID", "ServerPassword", "secret"), "m_connection");

                Assert.True((bool)Call(task, "ExecuteAction"), string.Join("; ", events.Errors));
                Assert.Equal("data/in/a.csv", package.Variables["User::Files"].Value);

                // a pattern straight after the bucket name lists the bucket's root
                task.Remote = "data/*.csv";
                Assert.True((bool)Call(task, "ExecuteAction"), string.Join("; ", events.Errors));
                Assert.Equal("data/c.csv", package.Variables["User::Files"].Value);
            }
            finally
            {
                serve.Join(5000);
                listener.Stop();
            }
        }

        // Windows PowerShell (System.Management.Automation) is part of Windows and not served for Mono: the task stops
        // where it first creates a PowerShell instance.
        [Fact]
        public void PowerShellTask_StopsWhereItCreatesPowerShell()
        {
            var package = Load(Task(typeof(PowerShellTask)));
            var task = Refused<PowerShellTask>(package, new Events(), "helper");

            var stop = Assert.IsType<FileNotFoundException>(Assert.Throws<TargetInvocationException>(() => Call(task, "SuppressAutoLoadModules")).InnerException);
            Assert.Equal("System.Management.Automation, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", stop.FileName);
        }

        // A script's variable that another caller holds is refused once; after that caller lets go, the script reads it.
        [Fact]
        public void PowerShellVariable_ReadsAgainAfterALockThatWasRefused()
        {
            var package = new Package();
            package.Variables.Add("Count", false, "User", 5);
            Variables held = null;
            package.VariableDispenser.LockOneForWrite("User::Count", ref held);
            var variable = new PowerShellVariable(package.VariableDispenser, "User::Count");

            Assert.ThrowsAny<Exception>(() => variable.Value);
            held.Unlock();

            Assert.Equal(5, variable.Value);
        }

        // The PowerShell task keeps its stream records as data records; a property that returns null reads as a database
        // null, and one with a value does not.
        [Fact]
        public void PowerShellTask_StreamRecordReportsANullPropertyAsDBNull()
        {
            var record = new StreamDataRecord(new Tuple<string, string>(null, "warning"));

            Assert.True(record.IsDBNull(0));
            Assert.False(record.IsDBNull(1));
        }

        // The script task sets its base's execution value through a field named by a hidden string, first thing in its
        // run, before its licence check; the stand-in does not decode it, so the run stops there.
        [Fact]
        public void ScriptTaskPlus_StopsWhereItSetsItsExecutionValueThroughAHiddenFieldName()
        {
            var package = Load(Task(typeof(ScriptTaskPlus)));
            var task = (ScriptTaskPlus)((TaskHost)package.Executables[0]).InnerObject;

            var stop = Assert.ThrowsAny<MissingFieldException>(() => task.Execute(package.Connections, package.VariableDispenser, new Events(), null, null));
            Assert.Contains("S1616423424", stop.Message);
        }

        // After a script's exception the task asks whether the error form is wanted; a package without the flag variable
        // means "not wanted", and the question does not throw out of Execute's finally.
        [Fact]
        public void ScriptTaskPlus_WantsNoErrorFormWhenThePackageLacksTheFlagVariable()
        {
            var package = Load(Task(typeof(ScriptTaskPlus)));
            var task = (ScriptTaskPlus)((TaskHost)package.Executables[0]).InnerObject;

            Assert.False((bool)Call(task, "IsErrorFormRequested", package.VariableDispenser));
        }

        // Behind the licence check the send-mail task builds its new mail and delivers it to a file connection.
        [Fact]
        public void SendMailTask_WritesTheNewMailToTheTargetFile()
        {
            string target = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N") + ".eml");
            var package = Load("<Connection Name='out' Type='FILE' ConnectionString='" + SecurityElement.Escape(target) + "'/>" + Task(typeof(SendMailTask),
                "Delivery", "File", "Target", "out", "From", "ann@example.org", "To", "bob@example.org", "Subject", "Orders", "BodyText", "42 rows"));
            var events = new Events();
            var task = Refused<SendMailTask>(package, events, "task");

            Assert.True((bool)Call(task, "ExecuteAction"), string.Join("; ", events.Errors));
            string mail = "\n" + File.ReadAllText(target).Replace("\r\n", "\n");
            foreach (string part in new[] { "\nFrom: ann@example.org\n", "\nTo: bob@example.org\n", "\nSubject: Orders\n", "\nContent-Type: text/plain; charset=utf-8\n\n42 rows\n" })
                Assert.Contains(part, mail);
        }

        // An existing message file, delivered to a file connection with RemoveSource set, is removed once delivered.
        [Fact]
        public void SendMailTask_RemovesTheExistingMessageFileItDelivered()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"))).FullName;
            string source = Path.Combine(dir, "in.eml"), target = Path.Combine(dir, "out.eml");
            File.WriteAllText(source, "From: ann@example.org\r\nTo: bob@example.org\r\nSubject: Orders\r\n\r\n42 rows\r\n");
            var package = Load("<Connection Name='in' Type='FILE' ConnectionString='" + SecurityElement.Escape(source) + "'/>" +
                "<Connection Name='out' Type='FILE' ConnectionString='" + SecurityElement.Escape(target) + "'/>" + Task(typeof(SendMailTask),
                "IsNewMail", "False", "Source", "in", "RemoveSource", "True", "Delivery", "File", "Target", "out"));
            var events = new Events();
            var task = Refused<SendMailTask>(package, events, "task");

            Assert.True((bool)Call(task, "ExecuteAction"), string.Join("; ", events.Errors));
            Assert.Contains("Subject: Orders", File.ReadAllText(target));
            Assert.False(File.Exists(source));
            Directory.Delete(dir, true);
        }
    }
}
