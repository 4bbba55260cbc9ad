// Example host run: Visual Studio stand-in with the package and the add-in loaded; opens an SSIS project and a package, then runs each command.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeployCloud;
using Microsoft.DataTransformationServices.Project;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project.Extensibility;

namespace VisualStudio.Example
{
    static class Program
    {
        const string SsisProjectKind = "{159641d6-6404-4a2a-ae62-294de0fe8301}";

        static readonly (string Name, CommandID Id)[] Commands =
        {
            ("Static columns", new CommandID(new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711"), 256)),
            ("Output columns", new CommandID(new Guid("389fa0e2-adf5-42a7-aa0e-f666c94323ed"), 0x0122)),
            ("Output columns (flat file)", new CommandID(new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711"), 289)),
            ("Deploy to cloud", new CommandID(new Guid("b2953379-26b4-428e-9e1a-de7bb649540a"), 0x0123)),
        };

        [STAThread]
        static int Main()
        {
            using (var cloud = new SignInService())
            {
                // The deploy client signs in here instead of the cloud.
                Environment.SetEnvironmentVariable("WELRERIO_CLOUD_URL", cloud.BaseUrl);

                var dir = AppDomain.CurrentDomain.BaseDirectory;
                var ide = new Ide();
                var package = ide.LoadPackage(Path.Combine(dir, "WelreRio.SSISPlus.VS.Package.dll"), "WelreRio.VS.VSIXPackage");
                Console.WriteLine("Package loaded.");
                // The add-in is loaded from beside the host, as Visual Studio finds it through its .AddIn file.
                var addInFile = Path.Combine(dir, "WelreRio.SSISPlus.VS.AddIn.dll");
                if (File.Exists(addInFile))
                {
                    ide.LoadAddIn(addInFile, "WelreRio.VS.Connect");
                    Console.WriteLine("Add-in connected.");
                }

                var project = new ProjectExt(@"Etl\Etl.dtproj", SsisProjectKind);
                var containers = new PackageContainers();
                project.AddService(typeof(IContainerManagerService), containers);
                ide.OpenProject(new DtsProjectHierarchy(@"Etl\Etl.dtproj", @"Etl\Package.dtsx", @"Etl\Load.dtsx"));
                var designerHost = (IDesignerHost)new DesignSurface().GetService(typeof(IDesignerHost));
                // Package.dtsx's window shows its data flow, the flat file source selected.
                var designWindow = new Microsoft.DataWarehouse.VsIntegration.Designer.Host.DataWarehouseDocumentWindow(FlatFilePackage.Open());
                ide.OpenDocument("Package.dtsx", "XMLA", designerHost, project, new Microsoft.DataWarehouse.VsIntegration.Designer.Host.DataWarehouseDocumentWindow.DocumentWindowPane(designWindow));
                ide.Select("Etl.dtproj", project);
                // A second package opens in the selected project: its designer comes through the container manager.
                var secondHost = (IDesignerHost)new DesignSurface().GetService(typeof(IDesignerHost));
                containers.Open((IContainer)secondHost);
                Console.WriteLine("Opened Etl.dtproj, Package.dtsx and Load.dtsx; selected Etl.dtproj.");
                Console.WriteLine("Filter service of Package.dtsx's designer: " + FilterServiceOf(designerHost));
                Console.WriteLine("Filter service of Load.dtsx's designer: " + FilterServiceOf(secondHost));

                foreach (var command in Commands)
                {
                    bool visible;
                    try
                    {
                        visible = ide.QueryStatus(package, command.Id);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine($"{command.Name}: status failed: " + (e.InnerException ?? e).Message);
                        continue;
                    }
                    Console.WriteLine($"{command.Name}: {(visible ? "shown" : "hidden")}");
                    if (!visible)
                        continue;

                    using (var driver = new DialogDriver(SignInThenCancel))
                    {
                        try
                        {
                            ide.Invoke(package, command.Id);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("  failed: " + (e.InnerException ?? e).Message);
                        }
                        foreach (var text in driver.Seen)
                            Console.WriteLine("  window: " + text.Replace("\n", " "));
                    }
                }

                foreach (var request in cloud.Requests)
                    Console.WriteLine("Sign-in service got: " + request);
            }
            return 0;
        }

        static string FilterServiceOf(IDesignerHost host) => host.GetService(typeof(ITypeDescriptorFilterService))?.GetType().FullName;

        /// <summary>Answers Yes to questions, signs in once with a made-up account, then cancels the sign-in window.</summary>
        static bool SignInThenCancel(Form form)
        {
            if (DialogDriver.IsMessageBox(form))
                return DialogDriver.Answer(form, DialogResult.Yes);
            var boxes = AllControls(form).OfType<TextBox>().ToArray();
            if (boxes.Length == 2 && form.AcceptButton is Button submit && form.Tag == null)
            {
                form.Tag = "signed in once";
                boxes.First(b => b.PasswordChar == '\0').Text = "someone@example.org";
                boxes.First(b => b.PasswordChar != '\0').Text = "not-a-real-password";
                submit.PerformClick();
                return false;
            }
            return DialogDriver.Answer(form, DialogResult.Cancel);
        }

        static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var d in AllControls(c))
                    yield return d;
            }
        }
    }
}
