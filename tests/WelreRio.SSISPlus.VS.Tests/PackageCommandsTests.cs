using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using DeployCloud;
using Microsoft.DataWarehouse.VsIntegration.Designer.Host;
using Microsoft.DataTransformationServices.Project;
using Microsoft.VisualStudio.Shell;
using VisualStudio;
using Xunit;

namespace WelreRio.SSISPlus.VS.Tests
{
    /// <summary>The package's four commands, loaded into the Visual Studio stand-in as Visual Studio loads them.</summary>
    public class PackageCommandsTests : IClassFixture<PackageCommandsTests.SignInServiceFixture>
    {
        const string SsisProjectKind = "{159641d6-6404-4a2a-ae62-294de0fe8301}";
        static readonly CommandID StaticColumns = new CommandID(new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711"), 256);
        static readonly CommandID OutputColumns = new CommandID(new Guid("389fa0e2-adf5-42a7-aa0e-f666c94323ed"), 0x0122);
        static readonly CommandID OutputColumnsSfc = new CommandID(new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711"), 289);
        static readonly CommandID DeployToCloud = new CommandID(new Guid("b2953379-26b4-428e-9e1a-de7bb649540a"), 0x0123);

        /// <summary>The refusing sign-in service; the client is pointed at it before the package first reads its address.</summary>
        public sealed class SignInServiceFixture : IDisposable
        {
            public SignInServiceFixture()
            {
                Service = new SignInService();
                Environment.SetEnvironmentVariable("WELRERIO_CLOUD_URL", Service.BaseUrl);
            }

            public SignInService Service { get; }

            public void Dispose() => Service.Dispose();
        }

        readonly SignInService cloud;
        readonly Ide ide = new Ide();
        readonly Package package;

        public PackageCommandsTests(SignInServiceFixture fixture)
        {
            cloud = fixture.Service;
            package = ide.LoadPackage(new Uri(typeof(WelreRio.VS.VSIXPackage).Assembly.CodeBase).LocalPath, "WelreRio.VS.VSIXPackage");
        }

        [Theory]
        [InlineData("static columns")]
        [InlineData("output columns")]
        [InlineData("output columns (flat file)")]
        public void EditorCommandStaysHiddenUntilAnSsisProjectFindsTheDesignerHelper(string command)
        {
            var id = command == "static columns" ? StaticColumns : command == "output columns" ? OutputColumns : OutputColumnsSfc;

            Assert.False(ide.QueryStatus(package, id));
        }

        [Fact]
        public void OpeningAnSsisProjectFindsTheDesignerHelperAndShowsTheFlatFileColumnsCommand()
        {
            ide.OpenProject(new DtsProjectHierarchy(@"Etl\Etl.dtproj", @"Etl\Package.dtsx"));

            Assert.True(ide.QueryStatus(package, OutputColumnsSfc));
        }

        [Fact]
        public void OutputColumnCommandsShowTheColumnsOfTheSelectedFlatFileSource()
        {
            var project = ide.AutomationProject(@"Etl\Etl.dtproj", SsisProjectKind);
            ide.OpenProject(new DtsProjectHierarchy(@"Etl\Etl.dtproj", @"Etl\Package.dtsx"));
            var window = new DataWarehouseDocumentWindow(VisualStudio.Example.FlatFilePackage.Open());
            ide.OpenDocument("Package.dtsx", "XMLA", new DesignSurface().GetService(typeof(IDesignerHost)), project, new DataWarehouseDocumentWindow.DocumentWindowPane(window));

            // The stock data flow task's source has no static columns to remove.
            Assert.False(ide.QueryStatus(package, StaticColumns));
            Assert.True(ide.QueryStatus(package, OutputColumns));
            Assert.True(ide.QueryStatus(package, OutputColumnsSfc));
            using (var driver = new DialogDriver(form => DialogDriver.Answer(form, DialogResult.OK)))
            {
                ide.Invoke(package, OutputColumns);
                ide.Invoke(package, OutputColumnsSfc);

                Assert.Equal(new[] { "Flat File Source / Flat File Source Output:", "  Name DT_WSTR(50, 0, 0) code page 0", "  Age DT_I4(0, 0, 0) code page 0", "" },
                    driver.Seen[0].Split('\n'));
                Assert.Equal(new[] { "Flat File Source (people.csv):", "  Name DT_WSTR width 50 delimiter , -> Flat File Source Output.Name DT_WSTR",
                    "  Age DT_I4 width 0 delimiter \\r\\n -> Flat File Source Output.Age DT_I4", "" }, driver.Seen[1].Split('\n'));
            }
        }

        [Fact]
        public void StaticColumnsCommandStaysHiddenWhileNoComponentIsSelected()
        {
            var project = ide.AutomationProject(@"Etl\Etl.dtproj", SsisProjectKind);
            ide.OpenProject(new DtsProjectHierarchy(@"Etl\Etl.dtproj", @"Etl\Package.dtsx"));
            var view = VisualStudio.Example.FlatFilePackage.Open();
            view.SelectComponents();
            ide.OpenDocument("Package.dtsx", "XMLA", new DesignSurface().GetService(typeof(IDesignerHost)), project, new DataWarehouseDocumentWindow.DocumentWindowPane(new DataWarehouseDocumentWindow(view)));

            Assert.False(ide.QueryStatus(package, StaticColumns));
        }

        [Fact]
        public void DeployShowsOnlyForASelectedSsisProject()
        {
            var project = ide.AutomationProject(@"Etl\Etl.dtproj", SsisProjectKind);

            ide.Select("Package.dtsx", project);
            Assert.False(ide.QueryStatus(package, DeployToCloud));
            ide.Select("Etl.dtproj", project);
            Assert.True(ide.QueryStatus(package, DeployToCloud));
        }

        [Fact]
        public void DeploySignInRefusedByTheServiceIsReportedAndNothingIsUploaded()
        {
            Assert.NotNull(Environment.GetEnvironmentVariable("DISPLAY"));
            ide.Select("Etl.dtproj", ide.AutomationProject(@"Etl\Etl.dtproj", SsisProjectKind));
            var before = cloud.Requests.Length;

            using (var driver = new DialogDriver(form => SignInOnceThenCancel(form)))
            {
                ide.Invoke(package, DeployToCloud);

                Assert.Equal("DeployToCloudSignInForm", driver.Seen.First());
                Assert.StartsWith("Sign in has failed. \n Response status: Unauthorized:", driver.Seen.Last());
                Assert.DoesNotContain("UploadPackageForm", driver.Seen);
            }
            var sent = cloud.Requests.Skip(before).ToArray();
            Assert.Equal(new[] { "POST /api/auth/sign-in {\"UserName\":\"someone@example.org\",\"Password\":\"secret\"}" }, sent);
        }

        // The deploy command's upload answer: one that names no package data, warnings or base package is read with the
        // defaults (an empty package, no warnings, no base package) instead of throwing.
        [Fact]
        public void DeployUploadAnswerWithoutPackageDataIsReadWithTheDefaults()
        {
            var result = WelreRio.VS.Helpers.DataMapper.MapUploadResponseContentToPackageUploadResponseDto(LitJson.JsonMapper.ToObject("{}"));

            Assert.NotNull(result.PackageData);
            Assert.Empty(result.Warnings);
            Assert.Null(result.BasePackageId);
        }

        static bool SignInOnceThenCancel(Form form)
        {
            if (DialogDriver.IsMessageBox(form) || form.Tag != null)
                return DialogDriver.Answer(form, DialogResult.Cancel);
            form.Tag = "submitted";
            var boxes = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<TextBox>().ToArray();
            boxes.Single(b => b.PasswordChar == '\0').Text = "someone@example.org";
            boxes.Single(b => b.PasswordChar != '\0').Text = "secret";
            ((Button)form.AcceptButton).PerformClick();
            return false;
        }
    }
}
