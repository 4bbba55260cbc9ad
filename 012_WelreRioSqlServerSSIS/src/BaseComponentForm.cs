/*
 * Dialog base for data flow components that puts a white banner above the inherited
 * DataFlowComponentForm layout, holding the form icon and twitter and email buttons. The
 * constructor builds the banner. SetupDialog then finds the inherited controls by name and moves
 * them into place, so it has to run once those named controls exist.
 */
using System;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace WelreRio.SqlServer.SSIS
{
  internal class BaseComponentForm : DataFlowComponentForm
  {
    private ToolTip tooltip;
    private Panel topBox;
    private PictureBox topIcon;
    private Label labelDecoration;
    private Button twitter;
    private Button email;

    public BaseComponentForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Moves the inherited description label into the banner and shifts OK, Cancel and Help 60
    /// pixels left and up. The error area, separator and tree panel are then sized from Help's new
    /// position, so Help must move before they are measured.
    /// </summary>
    public virtual void SetupDialog()
    {
      topIcon.Image = Bitmap.FromHicon(Icon.Handle);

      Control labelDescription = Controls["labelDescription"];
      labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      labelDescription.Parent = topBox;
      labelDescription.Location = new Point(56, 12);
      // At the designed 636-pixel banner width this gives a 536-pixel label, starting right of the
      // 32-pixel icon.
      labelDescription.Size = new Size(topBox.Width - 100, 48);

      var okButton = (Button) Controls["okButton"];
      okButton.Location -= new Size(60, 60);

      Control cancelButton = Controls["cancelButton"];
      cancelButton.Location -= new Size(60, 60);

      Control helpButton = Controls["helpButton"];
      helpButton.Location -= new Size(60, 60);

      Control DialogErrorControl = Controls["DialogErrorControl"];
      DialogErrorControl.Top = helpButton.Bottom + 5;
      DialogErrorControl.Width = helpButton.Right - DialogErrorControl.Left;

      Control panelTreeViews = Controls["panelTreeViews"];
      Control labelSeparator = Controls["labelSeparator"];

      labelSeparator.Location = new Point(panelTreeViews.Left, helpButton.Top - 10);
      labelSeparator.Width = helpButton.Right - labelSeparator.Left;
      labelSeparator.Height = 2;

      panelTreeViews.Width = labelSeparator.Width;
      panelTreeViews.Height = labelSeparator.Top - panelTreeViews.Top - 10;
    }

    private void InitializeComponent()
    {
      tooltip = new ToolTip();
      tooltip.AutoPopDelay = 5000;
      tooltip.InitialDelay = 1000;
      tooltip.ReshowDelay = 500;
      tooltip.ShowAlways = true;
      this.topBox = new System.Windows.Forms.Panel();
      this.topIcon = new System.Windows.Forms.PictureBox();
      this.labelDecoration = new System.Windows.Forms.Label();
      this.twitter = new System.Windows.Forms.Button();
      this.email = new System.Windows.Forms.Button();
      this.topBox.SuspendLayout();
      this.topBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      this.topBox.AutoScroll = true;
      this.topBox.BackColor = System.Drawing.Color.White;
      this.topBox.Controls.Add(this.topIcon);
      this.topBox.Location = new System.Drawing.Point(-1, -1);
      this.topBox.Name = "topBox";
      this.topBox.Size = new System.Drawing.Size(636, 53);
      this.topBox.TabIndex = 0;
      ((System.ComponentModel.ISupportInitialize)(this.topIcon)).BeginInit();
      this.topIcon.Location = new System.Drawing.Point(16, 12);
      this.topIcon.Name = "topIcon";
      this.topIcon.Size = new System.Drawing.Size(32, 32);
      this.topIcon.TabIndex = 1;
      this.topIcon.TabStop = false;
      this.topIcon.SizeMode = PictureBoxSizeMode.StretchImage;
      ((System.ComponentModel.ISupportInitialize)(this.topIcon)).EndInit();

      twitter.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      twitter.Image = new Bitmap(typeof(BaseTaskUI).Assembly.GetManifestResourceStream("Common.twitter.png"));
      twitter.Size = new Size(24, 20);
      twitter.Location = new Point(Width - twitter.Width - 65, topBox.Height - twitter.Height);
      twitter.Name = "twitter";
      twitter.TabStop = false;
      twitter.FlatAppearance.BorderSize = 0;
      twitter.FlatStyle = FlatStyle.Flat;
      twitter.UseVisualStyleBackColor = true;
      twitter.Click += twitter_Click;
      this.tooltip.SetToolTip(twitter, Res.Common.FollowOnTwitterTT);
      this.topBox.Controls.Add(this.twitter);

      email.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      email.Image = new Bitmap(typeof(BaseTaskUI).Assembly.GetManifestResourceStream("Common.email.png"));
      email.Size = new Size(24, 20);
      email.Location = new Point(twitter.Location.X - email.Width, topBox.Height - email.Height);
      email.Name = "email";
      email.TabStop = false;
      email.FlatAppearance.BorderSize = 0;
      email.FlatStyle = FlatStyle.Flat;
      email.UseVisualStyleBackColor = true;
      email.Click += email_Click;
      this.tooltip.SetToolTip(email, Res.Common.MailQuestionTT);
      this.topBox.Controls.Add(this.email);

      this.labelDecoration.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      this.labelDecoration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelDecoration.Location = new System.Drawing.Point(-4, 53);
      this.labelDecoration.Name = "labelDecoration";
      this.labelDecoration.Size = new System.Drawing.Size(639, 1);
      this.labelDecoration.TabIndex = 2;
      this.ClientSize = new System.Drawing.Size(574, 457);
      this.Controls.Add(this.labelDecoration);
      this.Controls.Add(this.topBox);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      this.MinimumSize = new System.Drawing.Size(578, 468);
      this.Name = "BaseComponentForm";
      this.Controls.SetChildIndex(this.topBox, 0);
      this.Controls.SetChildIndex(this.labelDecoration, 0);
      this.topBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.topIcon)).EndInit();
      this.ResumeLayout(false);
    }

    private void twitter_Click(object sender, EventArgs e)
    {
      UtilsUI.FollowOnTwitter();
    }

    private void email_Click(object sender, EventArgs e)
    {
      UtilsUI.EmailQuestion(Text);
    }
  }
}
