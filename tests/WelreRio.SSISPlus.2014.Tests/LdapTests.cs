using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The LDAP connection manager, source and destination against slapd on loopback (.ci/run starts it from
    /// ldap/slapd.conf on port 3389: base dc=welrerio,dc=test, the people of ldap/base.ldif).
    /// </summary>
    public class LdapTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        const string Base = "dc=welrerio,dc=test";
        const string Admin = "ServerHost=127.0.0.1;ServerPort=3389;ServerUser=cn=admin," + Base + ";AuthenticationType=Basic;RetainSameConnection=True;";

        sealed class Events : DefaultEvents
        {
            public readonly List<string> Errors = new List<string>();

            public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                Errors.Add(description);
                return false;
            }
        }

        // A package with the connection and one component; running it stops at the licence check the manager makes
        // before it hands out the connection. Behind the check: the manager's retained connection, connected.
        static WelreRio.Ldap.IConnection LoadAndRun(Package package, string component, string properties)
        {
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='ldap' Type='" + SecurityElement.Escape(typeof(LdapConnectionManager).AssemblyQualifiedName) + "' " +
                "ConnectionString='" + Admin + "'><Property Name='ServerPassword' Value='secret'/></Connection>" +
                "<DataFlow Name='df'><Component Name='c' Type='" + SecurityElement.Escape(component) + "' Reinitialize='false'>" + properties +
                "<Connection Manager='ldap'/></Component></DataFlow></Package>", null);
            var events = new Events();
            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));

            var manager = (LdapConnectionManager)package.Connections["ldap"].InnerObject;
            var connection = (WelreRio.Ldap.IConnection)typeof(LdapConnectionManager).GetField("m_connection", Private).GetValue(manager);
            connection.Connect();
            return connection;
        }

        // The manager binds as its user and lists the directory's object classes, each with its own and its superiors'
        // attributes; a wrong password is refused at the bind.
        [Fact]
        public void LdapConnectionManager_BindsAndReadsTheSchema_AndAWrongPasswordIsRefused()
        {
            var connection = LoadAndRun(new Package(), typeof(LdapSource).AssemblyQualifiedName, "");
            try
            {
                Assert.Contains("inetOrgPerson", connection.GetObjectList());
                var person = connection.GetObject("person").GetAttributes();
                Assert.Equal(new[] { "cn", "description", "objectClass", "seeAlso", "sn", "telephoneNumber", "userPassword" }, person.Select(a => a.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());
                Assert.Equal(130, person.Single(a => a.Name == "cn").AttributeType);
            }
            finally
            {
                connection.Close();
            }

            var refused = new LdapConnectionManager { ConnectionString = Admin, ServerPassword = "wrong" };
            var other = (WelreRio.Ldap.IConnection)typeof(LdapConnectionManager).GetField("m_connection", Private).GetValue(refused);
            var error = Assert.Throws<System.DirectoryServices.Protocols.LdapException>(() => other.Connect());
            Assert.Equal("The supplied credential is invalid.", error.Message);
        }

        // The source designed on the person class below ou=people, ten entries a page (its further properties given), behind
        // the licence check; its output feeds a path, as in a data flow (an output with none gets no buffer), and the test
        // gets the output and the buffer that the source's rows went into.
        static void ReadPeople(string properties, Action<IDTSOutput100, PipelineBuffer> test)
        {
            var package = new Package();
            var connection = LoadAndRun(package, typeof(LdapSource).AssemblyQualifiedName,
                "<Property Name='Object' Value='person'/><Property Name='BatchSize' Value='10'/><Property Name='SearchBase' Value='ou=people," + Base + "'/>" + properties);
            try
            {
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var md = pipe.ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                var source = (LdapSource)design.GetType().GetField("Component", Private).GetValue(design);
                typeof(LdapSource).GetField("ldapConnection", Private).SetValue(source, connection);
                design.ReinitializeMetaData();
                var output = md.OutputCollection[0];
                pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
                var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
                source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
                test(output, buffer);
            }
            finally
            {
                connection.Close();
            }
        }

        // Designed on the person class, the source reads the entries of that class below its search base, a page at a
        // time; an attribute with several values comes joined by commas.
        [Fact]
        public void LdapSource_ReadsTheEntriesItsFilterSelects()
        {
            ReadPeople("", (output, buffer) =>
            {
                Assert.Equal(DataType.DT_WSTR, output.OutputColumnCollection["sn"].DataType);
                int cn = output.OutputColumnCollection["cn"].ID, sn = output.OutputColumnCollection["sn"].ID, description = output.OutputColumnCollection["description"].ID;
                var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.ID).ToList();
                var rows = new List<string>();
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add(buffer[columns.IndexOf(cn)] + "/" + buffer[columns.IndexOf(sn)] + "/" + (buffer.IsNull(columns.IndexOf(description)) ? "null" : buffer[columns.IndexOf(description)]));
                Assert.Equal(new[] { "Ann Lee/Lee/null", "Bob Stone/Stone/first line,second line" }, rows.OrderBy(r => r).ToArray());
                Assert.True(buffer.EndOfRowset);
            });
        }

        // A Filter clause narrows the entries of the object class: only the person whose surname it names is read.
        [Fact]
        public void LdapSource_ReadsOnlyTheEntriesOfItsClassThatTheFilterClauseSelects()
        {
            ReadPeople("<Property Name='Filter' Value='(sn=Lee)'/>", (output, buffer) =>
            {
                int cn = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToList().IndexOf("cn");
                var rows = new List<string>();
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add((string)buffer[cn]);
                Assert.Equal(new[] { "Ann Lee" }, rows.ToArray());
            });
        }

        // The destination creates an entry of its object class for each row, named by the row's key column (here
        // seeAlso, a DN that a person may carry), with the row's mapped attributes.
        [Fact]
        public void LdapDestination_CreatesAnEntryPerRow()
        {
            var package = new Package();
            var connection = LoadAndRun(package, typeof(LdapDestination).AssemblyQualifiedName,
                "<Property Name='Object' Value='person'/><Property Name='KeyColumn' Value='seeAlso'/>");
            try
            {
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var md = pipe.ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                var destination = (LdapDestination)design.GetType().GetField("Component", Private).GetValue(design);
                typeof(LdapDestination).GetField("m_connection", Private).SetValue(destination, connection);
                typeof(LdapDestination).GetField("m_ldapConnection", Private).SetValue(destination, connection.Connect());
                design.ReinitializeMetaData();

                var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
                foreach (var name in new[] { "cn", "sn", "seeAlso" })
                    upstream.OutputColumnCollection.New().Name = name;
                foreach (IDTSOutputColumn100 column in upstream.OutputColumnCollection)
                    column.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                var input = md.InputCollection[0];
                pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, input);
                var virtualInput = input.GetVirtualInput();
                foreach (IDTSVirtualInputColumn100 upstreamColumn in virtualInput.VirtualInputColumnCollection)
                    design.SetUsageType(input.ID, virtualInput, upstreamColumn.LineageID, DTSUsageType.UT_READONLY).ExternalMetadataColumnID =
                        input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().Single(e => e.Name == upstreamColumn.Name).ID;

                string cn = "Cleo " + Guid.NewGuid().ToString("N").Substring(0, 8), dn = "cn=" + cn + ",ou=staff," + Base;
                var rows = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
                rows.AddRow();
                rows[0] = cn;
                rows[1] = "Diaz";
                rows[2] = dn;
                var inputBuffer = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(rows), PipelineBufferMode.Input, upstream.ID, null }, null);
                destination.PreExecute();
                destination.ProcessInput(input.ID, inputBuffer);

                var written = connection.SearchPaged(new System.DirectoryServices.Protocols.SearchRequest(dn, "(objectClass=*)", System.DirectoryServices.Protocols.SearchScope.Base), 10)
                    .Cast<System.DirectoryServices.Protocols.SearchResultEntry>().Single();
                Assert.Equal(new object[] { "person" }, written.Attributes["objectClass"].GetValues(typeof(string)));
                Assert.Equal("Diaz", written.Attributes["sn"][0]);
                Assert.Equal(dn, written.Attributes["seeAlso"][0]);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
