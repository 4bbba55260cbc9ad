using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Shows a path as a row of links, one per level. Clicking a level raises ItemClicked with the
    /// number of levels to go back from the last one (0 for the last item itself).
    /// </summary>
    public class ClickableBreadcrumb : FlowLayoutPanel
    {
        private string[] m_items = new string[0];

        public event Action<int> ItemClicked;

        public ClickableBreadcrumb()
        {
            WrapContents = false;
            AutoScroll = false;
        }

        public string[] Items
        {
            get { return m_items; }
            set
            {
                m_items = value ?? new string[0];
                SuspendLayout();
                Controls.Clear();
                for (int i = 0; i < m_items.Length; i++)
                {
                    if (i > 0)
                        Controls.Add(new Label { Text = ">", AutoSize = true, Margin = new Padding(0, 3, 0, 0) });

                    int stepsBack = m_items.Length - 1 - i;
                    var link = new LinkLabel { Text = m_items[i], AutoSize = true, Margin = new Padding(0, 3, 0, 0) };
                    // The last level is the page shown: plain text, nothing to go back to.
                    link.Enabled = stepsBack > 0;
                    link.LinkClicked += delegate
                    {
                        if (ItemClicked != null)
                            ItemClicked(stepsBack);
                    };
                    Controls.Add(link);
                }
                ResumeLayout();
            }
        }
    }
}
