using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The package connection on the SSIS catalog (behind its licence check, which AcquireConnection makes first).</summary>
    public class PackageConnectionCatalogTests
    {
        [Fact]
        public void PackageOnTheCatalog_IsLoadedFromItsDeployedProject()
        {
            var server = Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N"));
            var project = Path.Combine(server, "project");
            Directory.CreateDirectory(project);
            Directory.CreateDirectory(Path.Combine(server, "SSISDB", "Finance"));
            try
            {
                File.WriteAllText(Path.Combine(project, "Child.dtsx"), "<Package Name=\"child\"><Variable Name=\"Rows\" Type=\"Int32\" Value=\"7\"/></Package>");
                new FastZip().CreateZip(Path.Combine(server, "SSISDB", "Finance", "Loads.ispac"), project, false, null);
                var manager = new PackageConnectionManager
                {
                    Location = PackageConnectionManager.LocationTypes.ISServer,
                    ServerName = server,
                    PathToPackage = @"SSISDB\Finance\Loads\Child.dtsx",
                };

                var package = (Package)manager.m_connection.GetPackage();

                Assert.Equal("child", package.Name);
                Assert.Equal(7, package.Variables["User::Rows"].Value);
            }
            finally
            {
                Directory.Delete(server, true);
            }
        }

        // A run refused for a variable the package lacks leaves no run behind: the next Execute sets the variables again.
        [Fact]
        public void PackageConnection_ExecutesAgainAfterAVariableItLacks()
        {
            var file = Path.Combine(Path.GetTempPath(), "child-" + Guid.NewGuid().ToString("N") + ".dtsx");
            File.WriteAllText(file, "<Package Name=\"child\"><Variable Name=\"Name\" Type=\"String\" Value=\"old\"/></Package>");
            try
            {
                var connection = new PackageConnection { Location = PackageConnectionManager.LocationTypes.File, PackagePath = file };
                var package = (Package)connection.GetPackage();
                connection.Variables = new System.Collections.Generic.Dictionary<string, string> { { "Missing", "x" } };
                Assert.ThrowsAny<Exception>(() => connection.Execute());

                connection.Variables = new System.Collections.Generic.Dictionary<string, string> { { "Name", "new" } };
                connection.Execute();

                Assert.Equal("new", package.Variables["User::Name"].Value);
                connection.WaitToFinish();
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A stored connection string keeps its decrypt password beside the package path.
        [Fact]
        public void PackageConnection_KeepsTheDecryptPasswordOfAStoredConnectionString()
        {
            var connection = new PackageConnection();

            connection.ConnectionString = "Location=File;Path=\"\";ServerUserName=\"\";File=\"child.dtsx\";pwd=\"secret\";ServerPwd=\"\"";

            Assert.Equal("child.dtsx", connection.PackagePath);
            Assert.Equal("secret", connection.DecryptPassword);
        }

        // The manager keeps a saved "don't retain" for a package file, and the current package always retains its connection.
        [Fact]
        public void PackageConnectionManager_RetainsTheConnectionOnlyAsSavedOrForTheCurrentPackage()
        {
            var saved = new PackageConnectionManager { Location = PackageConnectionManager.LocationTypes.File, RetainSameConnection = false };
            var doc = new System.Xml.XmlDocument();
            saved.SaveToXML(doc, null);

            var loaded = new PackageConnectionManager();
            loaded.LoadFromXML(doc.DocumentElement, null);
            Assert.False(loaded.RetainSameConnection);

            loaded.Location = PackageConnectionManager.LocationTypes.Current;
            Assert.True(loaded.RetainSameConnection);
        }
    }
}
