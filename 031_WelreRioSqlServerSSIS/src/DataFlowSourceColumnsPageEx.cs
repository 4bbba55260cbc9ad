/*
 * Extends the data flow source columns page with a bottom button panel. The panel holds a Load
 * Output button, which raises ReinitializeMetadata and reloads the page, and a copy button, which
 * writes every output column's schema as JSON to the clipboard. The constructor adds these
 * controls only when tableLayoutPanel2 exists. OnVisibleChanged sizes them once, relative to the
 * parent, the first time the page becomes visible. OnLoad compacts the top row that holds the
 * output selector.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowSourceColumnsPageEx : DataFlowSourceColumnsPage
    {
        bool bSubListInStructure;
        /// <summary>
        /// One-shot layout guard, set on the first visible pass and never reset, so later
        /// visibility changes skip the resizing.
        /// </summary>
        bool firstPaint = false;

        Panel panel;
        Button btnLoad;
        Button bntCopyColumns;

        public event EventHandler ReinitializeMetadata;

        public DataFlowSourceColumnsPageEx()
        {
            var p = this.Controls["btnRefresh"];
            // Moves btnRefresh to the end of the child collection, which changes its z-order among
            // the docked controls.
            this.Controls.SetChildIndex(p, this.Controls.Count - 1);

            var bottomPanel = this.Controls["tableLayoutPanel2"];
            // Without tableLayoutPanel2, no panel or buttons are created, and panel stays null,
            // which OnVisibleChanged checks.
            if (bottomPanel == null) return;

            panel = new Panel();
            panel.Name = "cozyPanel";
            panel.Size = new Size(bottomPanel.Width, 60);
            panel.Dock = DockStyle.Bottom;
            bottomPanel.Controls.Add(panel);

            btnLoad = new Button();
            btnLoad.Name = "btnCozyLoad";
            btnLoad.Location = new Point(0, 10);
            btnLoad.Size = new Size(60, 35);
            btnLoad.Text = "Load Output";
            btnLoad.AutoSize = true;
            btnLoad.Click += (e, o) =>
            {
                // With no subscriber, the click does nothing at all, including no reload. The
                // handler runs before LoadData so the reload sees the reinitialized metadata.
                if (ReinitializeMetadata != null)
                {
                    ReinitializeMetadata(this, null);
                    base.LoadData();
                }
            };
            panel.Controls.Add(btnLoad);

            bntCopyColumns = new Button();
            bntCopyColumns.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            bntCopyColumns.Location = new Point(100, 10);
            bntCopyColumns.Name = "copyColumnSchemaButton";
            bntCopyColumns.Image = Properties.Resources.copy;
            bntCopyColumns.ImageAlign = ContentAlignment.MiddleCenter;

            bntCopyColumns.Size = new Size(30, 30);
            bntCopyColumns.Click += (sender, e) =>
            {
                // The copy button expects each output's Tag to hold its IDTSOutput100.
                var outputs = base.LoadOutputs();

                var schemaRoot = new SchemaNode
                {
                    name = "root",
                    fields = new List<SchemaNode>()
                };

                foreach (var output in outputs)
                {
                    foreach (IDTSOutputColumn100 outputcolumn in
                        ((IDTSOutput100)output.Tag).OutputColumnCollection)
                    {
                        // SubListInStructure is read at click time, so the setting in effect when
                        // the button is pressed shapes the schema.
                        BaseFileHelper.AddColumnToSchema(schemaRoot, this.SubListInStructure,
                        outputcolumn.Name,
                        outputcolumn.DataType.ToString(),
                        outputcolumn.Length,
                        outputcolumn.Precision,
                        outputcolumn.Scale);
                    }
                }

                // Only the root's children are serialized, not the placeholder root node itself.
                Clipboard.SetText(BaseFileHelper.GetSchemaJsonFromNodes(schemaRoot.fields));
            };

            ToolTip t = new ToolTip();
            t.SetToolTip(bntCopyColumns, "copy output schema");
            panel.Controls.Add(bntCopyColumns);
        }

        public int OutputIndex
        {
            // Exposes the base page's InputIndex under an output-oriented name.
            get { return this.InputIndex; }
        }

        public bool SubListInStructure
        {
            get { return bSubListInStructure; }
            set { bSubListInStructure = value; }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (firstPaint) return;

            if (this.Visible)
            {
                // Expects the parent to contain these named controls, or the dereference throws.
                // The splitter is placed at half of its parent's height.
                var pSplit = this.Parent.Controls["toolStripContainer1.ContentPanel"].Controls["splitContainer1"] as System.Windows.Forms.Splitter;
                pSplit.SplitPosition = pSplit.Parent.Height / 2;
                if (panel == null)
                {
                    firstPaint = true;
                    return;
                }

                // For example, a parent 800 wide gives Load Output 120 by 48 and a square copy
                // button of 48 by 48.
                btnLoad.Size = new Size((int)(this.Parent.Width * 0.15), (int)(this.Parent.Width * 0.06));
                bntCopyColumns.Size = new Size(btnLoad.Size.Height, btnLoad.Size.Height);

                // Half the height the parent has beyond this page; for example, a parent of 600
                // and a page of 500 give a margin of 50.
                int buttonsMargin = (this.Parent.Height - this.Height) / 2;

                panel.Height = btnLoad.Height + buttonsMargin;

                btnLoad.Top = buttonsMargin;

                // Right-aligns the copy button in the panel, level with the Load Output button.
                bntCopyColumns.Location = new System.Drawing.Point(panel.Width - bntCopyColumns.Width, btnLoad.Location.Y);

                firstPaint = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //resize the top panel
            var topPanel = this.Controls["tableLayoutPanel4"];
            var topLabel = topPanel.Controls["label3"] as Label;
            var topCombo = topPanel.Controls["cmbOutputs"] as ComboBox;

            // For example, a combo 21 high makes the top panel 31 high.
            topPanel.Size = new Size(topPanel.Width, (int)(topCombo.Height * 1.5));
            // The panel is placed at the top of the page.
            topPanel.Location = new Point(topPanel.Left, 0);

            topLabel.AutoSize = true;
            // oldComboTop holds the combo's left edge before the move. The combo then starts at
            // 1.2 times the label width, and its width changes by the distance moved, so the right
            // edge stays put: with a left of 100 and a label 50 wide, the new left is 60 and the
            // width grows by 40.
            int oldComboTop = topCombo.Left;
            topCombo.Location = new Point((int)(topLabel.Width * 1.2), topCombo.Top);
            topCombo.Size = new Size(topCombo.Width - (topCombo.Left - oldComboTop), topCombo.Height);
        }

    }
}
