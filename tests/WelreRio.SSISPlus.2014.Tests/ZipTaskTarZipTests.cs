using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Zip task's tar-in-zip type (the UI's ZipView offers it).</summary>
    public class ZipTaskTarZipTests
    {
        sealed class Events : IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>();
            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext) { Errors.Add(description); return false; }
            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }
            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }
            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
            public bool FireQueryCancel() { return false; }
            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        [Fact]
        public void TarZip_CompressesAFolderWithAPasswordAndExtractsItBack()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tarzip-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            File.WriteAllText(Path.Combine(dir, "in", "a.txt"), "hello tar in zip");
            var package = new Package();
            foreach (var name in new[] { "in", "out.zip", "x" })
            {
                var cm = package.Connections.Add("FILE");
                cm.Name = name;
                cm.ConnectionString = Path.Combine(dir, name);
            }
            var task = (ZipTask)((TaskHost)package.Executables.Add(typeof(ZipTask).AssemblyQualifiedName)).InnerObject;
            var events = new Events();
            var helper = (TaskHelper)typeof(ZipTask).GetField("m_helper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
            Func<bool> run = () => (bool)typeof(ZipTask).GetMethod("_ExecuteAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);

            // The licence check at the end of the helper's Init refuses; the task's work runs behind it.
            Assert.ThrowsAny<Exception>(() => helper.Init(package.Connections, package.VariableDispenser, events, null, false));
            task.CompressionType = ZipTask.CompressionTypes.TarZip;
            task.CompressionLevel = "GZip";
            task.Password = "pw";
            task.Action = CompressionMode.Compress;
            task.Source = "in";
            task.Target = "out.zip";
            task.IncludeSubfolders = true;
            Assert.True(run(), string.Join("; ", events.Errors));

            task.Action = CompressionMode.Decompress;
            task.Source = "out.zip";
            task.Target = "x";
            Assert.True(run(), string.Join("; ", events.Errors));

            Assert.Equal("hello tar in zip", File.ReadAllText(Path.Combine(dir, "x", "in", "a.txt")));
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(dir, "out.zip")))
            {
                Assert.Equal("out.tar", zip[0].Name);
                Assert.True(zip[0].IsCrypted);
            }
        }

        // Decompressing to a file's stream extracts the archive's files into that file's folder.
        [Fact]
        public void Zip_DecompressedToAFileStream_ExtractsIntoItsFolder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zipstream-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string archive = Path.Combine(dir, "in.zip");
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(archive)))
                {
                    zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("a.txt"));
                    var text = System.Text.Encoding.UTF8.GetBytes("hello zip");
                    zip.Write(text, 0, text.Length);
                }
                var target = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
                var unzip = new Zip { Source = archive, TargetStream = File.Create(Path.Combine(target, "target.dat")) };
                unzip.Log = message => { };
                unzip.Decompress();

                Assert.Equal("hello zip", File.ReadAllText(Path.Combine(target, "a.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Decompressing a tar to a file's stream extracts the archive's files into that file's folder.
        [Fact]
        public void Tar_DecompressedToAFileStream_ExtractsIntoItsFolder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tarstream-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string archive = Path.Combine(dir, "in.tar");
                using (var tar = new ICSharpCode.SharpZipLib.Tar.TarOutputStream(File.Create(archive), System.Text.Encoding.UTF8))
                {
                    var text = System.Text.Encoding.UTF8.GetBytes("hello tar");
                    var entry = ICSharpCode.SharpZipLib.Tar.TarEntry.CreateTarEntry("a.txt");
                    entry.Size = text.Length;
                    tar.PutNextEntry(entry);
                    tar.Write(text, 0, text.Length);
                    tar.CloseEntry();
                }
                var target = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
                var untar = new Tar { CompressionType = Tar.CompressionTypes.None, Source = archive, TargetStream = File.Create(Path.Combine(target, "target.dat")) };
                untar.Log = message => { };
                untar.Decompress();

                Assert.Equal("hello tar", File.ReadAllText(Path.Combine(target, "a.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
