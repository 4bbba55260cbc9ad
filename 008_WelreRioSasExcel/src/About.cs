using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.Sas.Excel
{
    /// <summary>
    /// Names the add-in and its version.
    /// </summary>
    class About : Form
    {
        public About()
        {
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 110);

            Label name = new Label { Text = "WelreRio SAS Excel Add-In", Location = new Point(12, 12), AutoSize = true };
            Label version = new Label { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version, Location = new Point(12, 36), AutoSize = true };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 74) };
            Controls.AddRange(new Control[] { name, version, ok });
            AcceptButton = CancelButton = ok;
        }
    }
}
