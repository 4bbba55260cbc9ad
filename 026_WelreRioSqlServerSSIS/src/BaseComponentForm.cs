/*
 * Lays out a dialog for data flow component editors. The constructor adds a white header panel
 * with an icon and a 1-pixel divider line. SetupDialog then finds controls from
 * DataFlowComponentForm by name and rearranges them. Each of those controls must exist before
 * SetupDialog runs, because the lookups are used without null checks.
 */
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    class BaseComponentForm : DataFlowComponentForm
    {
        // layout
        private Panel topBox;
        private PictureBox topIcon;
        private Label labelDecoration;

        public BaseComponentForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overrides that skip this base call leave the inherited layout as it was.
        /// </summary>
        public virtual void SetupDialog()
        {
            SetupLayout();
        }

        /// <summary>
        /// Setup Dialog Layout
        /// </summary>
        private void SetupLayout()
        {
            // topIcon
            topIcon.Image = Bitmap.FromHicon(this.Icon.Handle);

            // label description
            Control labelDescription = this.Controls["labelDescription"];
            labelDescription.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            labelDescription.Parent = topBox;
            // x = 56 puts the text just right of the 32-pixel icon, which starts at x = 16 (16 +
            // 32 + 8).
            labelDescription.Location = new Point(56, 12);
            labelDescription.Size = new Size(topBox.Width - 100, 48);

            // move buttons: ok, cancel, help
            Button okButton = (Button) this.Controls["okButton"];
            // All three buttons move 60 pixels up and left, which leaves room below them for the
            // error control.
            okButton.Location -= new Size(60, 60);

            Control cancelButton = this.Controls["cancelButton"];
            cancelButton.Location -= new Size(60, 60);

            Control helpButton = this.Controls["helpButton"];
            helpButton.Location -= new Size(60, 60);

            // error messages
            Control dialogErrorControl = this.Controls["DialogErrorControl"];
            dialogErrorControl.Top = helpButton.Bottom + 5;
            dialogErrorControl.Width = helpButton.Right - dialogErrorControl.Left;

            // treeview
            Control panelTreeViews = this.Controls["panelTreeViews"];

            // description decoration
            Control labelSeparator = this.Controls["labelSeparator"];
            labelSeparator.Location = new Point(panelTreeViews.Left, helpButton.Top - 10);
            labelSeparator.Width = helpButton.Right - labelSeparator.Left;
            labelSeparator.Height = 2;

            // panelTreeViews
            panelTreeViews.Width = labelSeparator.Width;
            // The tree panel fills the space down to 10 pixels above the separator.
            panelTreeViews.Height = labelSeparator.Top - panelTreeViews.Top - 10;
        }

        private void InitializeComponent()
        {
            this.topBox = new System.Windows.Forms.Panel();
            this.topIcon = new System.Windows.Forms.PictureBox();
            this.labelDecoration = new System.Windows.Forms.Label();
            this.topBox.SuspendLayout();
            //
            // topBox
            //
            this.topBox.Controls.Add(this.topIcon);
            this.topBox.Location = new System.Drawing.Point(-1, -1);
            this.topBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.topBox.AutoScroll = true;
            this.topBox.BackColor = System.Drawing.Color.White;
            this.topBox.Name = "topBox";
            this.topBox.Size = new System.Drawing.Size(636, 53);
            this.topBox.TabIndex = 0;
            ((System.ComponentModel.ISupportInitialize)(this.topIcon)).BeginInit();
            //
            // topIcon
            //
            this.topIcon.Location = new System.Drawing.Point(16, 12);
            this.topIcon.Name = "topIcon";
            this.topIcon.Size = new System.Drawing.Size(32, 32);
            this.topIcon.TabIndex = 1;
            this.topIcon.TabStop = false;
            this.topIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            ((System.ComponentModel.ISupportInitialize)(this.topIcon)).EndInit();
            //
            // labelDecoration
            //
            this.labelDecoration.BorderStyle = BorderStyle.Fixed3D;
            this.labelDecoration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelDecoration.Location = new Point(-4, 53);
            this.labelDecoration.Name = "labelDecoration";
            this.labelDecoration.Size = new Size(639, 1);
            this.labelDecoration.TabIndex = 2;
            //
            // BaseComponentForm
            //
            this.ClientSize = new System.Drawing.Size(574, 457);
            this.Controls.Add(labelDecoration);
            this.Controls.Add(this.topBox);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(578, 468);
            this.Name = "BaseComponentForm";
            this.Controls.SetChildIndex(this.topBox, 0);
            this.Controls.SetChildIndex(labelDecoration, 0);
            this.topBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.topIcon)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
