/*
 * Adds a Refresh button below the source columns grid when the base page exposes its grid
 * placeholder panel. Clicking it raises ReinitializeMetadata, which BaseSourceComponentUI handles
 * by reinitializing the component's metadata under a wait cursor, and then reloads the page.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    internal class DataFlowSourceColumnsPageEx : DataFlowSourceColumnsPage
    {
        public event EventHandler ReinitializeMetadata;

        public DataFlowSourceColumnsPageEx()
        {
            Control pnlGrid = Controls["panelGridPlaceholder"];
            if (pnlGrid == null)
                return;

            Panel panel = new Panel();
            panel.Name = "panelAccel";
            panel.Size = new Size(pnlGrid.Width, 25);
            panel.Dock = DockStyle.Bottom;
            pnlGrid.Controls.Add(panel);

            Button btnRefresh = new Button();
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Location = new Point(0, 5);
            btnRefresh.Size = new Size(60, 20);
            btnRefresh.Text = "Refresh";
            btnRefresh.Click += btnRefresh_Click;
            panel.Controls.Add(btnRefresh);

        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Without a subscriber the click neither rebuilds metadata nor reloads the page.
            if (this.ReinitializeMetadata != null)
            {
                ReinitializeMetadata(this, null);
                LoadData();
            }
        }
    }
}
