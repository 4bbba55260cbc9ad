/*
 * Extends the data flow source columns page with a footer that holds a reinitialize-metadata
 * button and a copy-schema button, and hides the page's top panel. The constructor builds the
 * footer only when a child named DataFlowObjectEditorBase exists, and the later layout step checks
 * the footer for null. Footer and splitter sizing runs once, the first time the page becomes
 * visible, when the parent's size is known. The reinitialize button raises ReinitializeMetadata
 * and reloads the data. The copy button turns the columns of every loaded output into schema JSON
 * on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using System.Drawing;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowSourceColumnsPageEx : DataFlowSourceColumnsPage
    {
        public DataFlowSourceColumnsPageEx()
        {
            // Moves the column grid to the last child index, the back of the z-order, which
            // WinForms uses to decide docking order.
            Control gridView = Controls["grdColumns"];
            Controls.SetChildIndex(gridView, Controls.Count - 1);
            Control columnLimit = Controls["DataFlowObjectEditorBase"];
            // Without this host control no footer or buttons are created, so those fields stay
            // null.
            if (columnLimit == null)
                return;

            m_footerPanel = new Panel();
            m_footerPanel.Name = "footerPanel";
            // Initial 60-pixel height; OnVisibleChanged resizes it later.
            m_footerPanel.Size = new Size(columnLimit.Width, 60);
            m_footerPanel.Dock = DockStyle.Bottom;
            columnLimit.Controls.Add(m_footerPanel);

            btnReinitMetadata = new Button();
            btnReinitMetadata.Name = "btnReinitMetadata";
            btnReinitMetadata.Location = new Point(0, 10);
            btnReinitMetadata.Size = new System.Drawing.Size(60, 35);
            btnReinitMetadata.Text = global::Res.Common.ReinitMetadataButton;
            btnReinitMetadata.AutoSize = true;
            btnReinitMetadata.Click += new EventHandler(OnReinitMetadataButton);
            m_footerPanel.Controls.Add(btnReinitMetadata);


            m_copy = new Button();
            m_copy.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            m_copy.Location = new Point(100, 10);
            m_copy.Name = "CopySchemaToClipboard";
            m_copy.Image = Properties.Resources.copy;
            m_copy.ImageAlign = ContentAlignment.MiddleCenter;
            m_copy.Size = new Size(30, 30);            
            m_copy.Click += new EventHandler(OnCopyClick);

            var toolTip = new ToolTip();
            toolTip.SetToolTip(m_copy, "Copy Schema to Clipboard"); 

            m_footerPanel.Controls.Add(m_copy);
        }

        public event EventHandler ReinitializeMetadata;

        /// <summary>
        /// Returns the base page's InputIndex unchanged.
        /// </summary>
        public int OutputIndex
        {
            get { return InputIndex; }
        }

        /// <summary>
        /// Passed to BaseFileHelper.AddColumnToSchema for every column that gets copied.
        /// </summary>
        public bool SubListInStructure {
            get { return m_SubListInStructure; }
            set { m_SubListInStructure = value; }
        }

        protected override void OnVisibleChanged(EventArgs args)
        {
            base.OnVisibleChanged(args);

            // The layout runs once; the flag is set only on the first visible pass.
            if (m_layoutCorrected)
                return;

            if (Visible)
            {
                Splitter split = Controls["Splitter"] as Splitter;
                // Splits the page evenly; for example, a 400-pixel parent puts the splitter at
                // 200.
                split.SplitPosition = split.Parent.Height / 2;
                if (m_footerPanel == null)
                {
                    m_layoutCorrected = true;
                    return;
                }

                // Sizes follow the parent width: a 600-pixel parent gives a 90x36 button and a
                // 36x36 copy button.
                btnReinitMetadata.Size = new Size((int)(Parent.Width * 0.15), (int)(Parent.Width * 0.06));
                m_copy.Size = new Size(btnReinitMetadata.Size.Height, btnReinitMetadata.Size.Height);
                // Half the extra height the parent has beyond this page. For example, heights of
                // 500 and 440 give 30, so the footer becomes 36 + 30 = 66 high and the button sits
                // 30 down.
                int height = (Parent.Height - Height) / 2;
                m_footerPanel.Height = btnReinitMetadata.Height + height;
                btnReinitMetadata.Top = height;
                // Right-aligns the copy button in the footer, level with the other button.
                m_copy.Location = new Point(m_footerPanel.Width - m_copy.Width, btnReinitMetadata.Location.Y);

                m_layoutCorrected = true;
            }
        }

        protected override void OnLoad(EventArgs args)
        {
            base.OnLoad(args);

            // remove top half since its not needed
            Control panel = Controls["pnlTop"];
            Label outputLabel = panel.Controls["OutputLabel"] as Label;
            ComboBox outputComboBox = panel.Controls["DataFlowObjects"] as ComboBox;
            // The top panel is shrunk to 1.5 combobox heights and moved up by its own height, so
            // it sits out of view above its container.
            panel.Size = new Size(panel.Width, (int)(outputComboBox.Height * 1.5));
            panel.Location = new Point(panel.Left, -panel.Height);

            // Adjust label and combobox positions
            outputLabel.AutoSize = true;
            int leftTmp = outputComboBox.Left;
            // Moves the combobox to 1.2 label widths and widens it by the distance it moved, which
            // keeps its right edge. For example, left 100, width 300 and label width 50 give left
            // 60 and width 340, with the right edge still at 400.
            outputComboBox.Location = new Point((int)(outputLabel.Width * 1.2), outputComboBox.Top);
            outputComboBox.Size = new Size(outputComboBox.Width - (outputComboBox.Left - leftTmp), outputComboBox.Height);
        }

        private void OnReinitMetadataButton(object sender, EventArgs e)
        {
            // With no subscribers the click does nothing, not even a reload.
            if( ReinitializeMetadata != null)
            {
                ReinitializeMetadata(this, null);
                // Reloads after the handlers have run, so the page shows the updated metadata.
                LoadData();
            }
        }

        private void OnCopyClick(object sender, EventArgs e)
        {
            // Each item's Tag is read as an IDTSOutput100, so the columns of all loaded outputs go
            // into one schema tree.
            var objs = LoadOutputs();
            var rootNode = new SchemaNode() { name = "file", fields = new System.Collections.Generic.List<SchemaNode>() };

            foreach (var o in objs)
            {
                foreach (IDTSOutputColumn100 c in ((IDTSOutput100)o.Tag).OutputColumnCollection)
                {
                    BaseFileHelper.AddColumnToSchema(rootNode, SubListInStructure, c.Name, c.DataType.ToString(), c.Length, c.Precision, c.Scale);
                }
            }

            // Only the root's list of fields is passed; the root's own name is not.
            Clipboard.SetText(BaseFileHelper.GetSchemaJsonFromNodes(rootNode.fields));
        }

        private bool m_layoutCorrected = false;
        private bool m_SubListInStructure = false;

        private Panel m_footerPanel;
        private Button btnReinitMetadata;
        private Button m_copy;
    }
}
