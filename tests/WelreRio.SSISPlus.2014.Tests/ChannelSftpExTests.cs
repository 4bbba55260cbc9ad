using System;
using System.IO;
using System.Linq;
using System.Text;
using Tamir.SharpSsh.jsch;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The SharpSSH SFTP channel against the SSH server CI starts on 127.0.0.1:2222 (user ssistest, password "secret").</summary>
    public class ChannelSftpExTests
    {
        [Fact]
        public void ChannelSftpEx_SendsListsFiltersAndReceivesFilesInItsWorkingDirectory()
        {
            var session = new JSch().getSession("ssistest", "127.0.0.1", 2222);
            session.setPassword("secret");
            session.connect();
            var channel = new ChannelSftpEx();
            channel.setSession(session, true);
            IFtpClient client = channel;
            string folder = "sftp-" + Guid.NewGuid().ToString("N");
            client.CreateDirectory(folder);
            channel.SetWorkingDirectory(folder);
            Assert.EndsWith("/" + folder, channel.GetWorkingDirectory());

            client.SendStream(new MemoryStream(Encoding.ASCII.GetBytes("orders")), "a.csv", true);
            client.SendStream(new MemoryStream(Encoding.ASCII.GetBytes("order lines")), "b.csv", true);
            client.SendStream(new MemoryStream(Encoding.ASCII.GetBytes("x")), "c.txt", true);
            // Without overwrite the transfer resumes: only what lies past the remote file's size is sent.
            client.SendStream(new MemoryStream(Encoding.ASCII.GetBytes("orders, more")), "a.csv", false);
            client.SetFileTime("c.txt", new DateTime(2021, 3, 4, 5, 6, 7));
            client.CreateDirectory("sub");

            // A wildcard lists the matching files; a directory path lists all; a filter keeps what its expression accepts.
            Assert.Equal(new[] { "a.csv", "b.csv" }, client.GetListing("*.csv", true, false).Select(f => f.Name).OrderBy(n => n).ToArray());
            Assert.Equal(channel.GetWorkingDirectory() + "/a.csv", client.GetListing("a*.csv", true, false).Single().FullName);
            var all = client.GetListing(".", true, true);
            Assert.Equal(new[] { "a.csv", "b.csv", "c.txt", "sub" }, all.Select(f => f.Name).OrderBy(n => n).ToArray());
            Assert.True(all.Single(f => f.Name == "sub").IsDirectory);
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), all.Single(f => f.Name == "c.txt").ModifiedTime);
            Assert.Equal(new[] { "a.csv" }, client.GetListing("*", true, false, false, "Size > 11").Select(f => f.Name).ToArray());
            Assert.Equal(12, client.GetListing("a.csv", false, false).Single().Size);
            using (var read = new StreamReader(client.ReceiveStream("a.csv")))
                Assert.Equal("orders, more", read.ReadToEnd());

            client.RenameFile("b.csv", "sub/b.csv");
            Assert.True(client.IsDirectory("sub"));
            Assert.False(client.IsDirectory("a.csv"));
            foreach (var file in new[] { "a.csv", "c.txt", "sub/b.csv" })
                client.DeleteFile(file);
            client.DeleteDirectory("sub");
            channel.SetWorkingDirectory("..");
            client.DeleteDirectory(folder);

            // The channel owns its session: closing it disconnects.
            client.Close();
            Assert.False(session.isConnected());
        }
    }
}
