/*
 * Dialog base that reserves a fixed strip at the top of every derived form for the icon, a
 * description and twitter and email buttons. Its control collection pushes each added control down
 * by BannerHeight, so a derived layout drawn from the top lands under the banner. The banner's own
 * controls are moved back up after being added. The first client size set is grown by the same
 * height and becomes the minimum size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Management.UI.VSIntegration;

namespace WelreRio.SqlServer.SSIS
{
  internal class BaseForm : DtsForm
  {
    private const int BannerHeight = 54;

    private ToolTip tooltip;
    private Panel topBox;
    private PictureBox formIcon;
    private Label labelDesc;
    private Label labelDecoration;
    private Button twitter;
    private Button email;

    private bool m_fixSize = true;
    
    protected override ControlCollection CreateControlsInstance()
    {
      return new AdjustedControlCollection(this);
    }

    /// <summary>
    /// Icon is assigned before InitializeComponent because the banner picture is made from
    /// Icon.Handle there.
    /// </summary>
    public BaseForm(Icon icon, string description)
    {
      Icon = icon;
      InitializeComponent();
      labelDesc.Text = description;
    }

    /// <summary>
    /// Only the first call is applied; later calls return without resizing. Example: a request of
    /// 400 by 300 gives a 400 by 354 client area and a 410-wide banner. The description becomes 334
    /// wide (400 − 56 − 10), with twitter at x 376 and email at 352.
    /// </summary>
    protected override void SetClientSizeCore(int x, int y)
    {
      if (m_fixSize)
      {
        m_fixSize = false;
        base.SetClientSizeCore(x, y + BannerHeight);
        MinimumSize = Size;
        topBox.Width = labelDecoration.Width = x + 10;
        labelDesc.Width = x - labelDesc.Left - 10;
        twitter.Location = new Point(x - twitter.Width, twitter.Location.Y);
        email.Location = new Point(twitter.Location.X - email.Width, email.Location.Y);
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      // Scales the point size by 96 over the screen's horizontal DPI, so 8.25 points at 120 DPI
      // becomes 6.6.
      Font = new Font(Font.FontFamily, Font.Size*96f/CreateGraphics().DpiX, Font.Style, Font.Unit, Font.GdiCharSet,
                      Font.GdiVerticalFont);
      base.OnLoad(e);
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      HelpContextAttribute attr = _GetHelpContextAttribute();
      // Marked handled only when the form's type or a base type carries a HelpContextAttribute.
      hevent.Handled = attr != null;
      if (attr != null)
        UtilsUI.ShowHelp(attr, ShowF1HelpError);
    }

    private void InitializeComponent()
    {
      tooltip = new ToolTip();
      tooltip.AutoPopDelay = 5000;
      tooltip.InitialDelay = 1000;
      tooltip.ReshowDelay = 500;
      tooltip.ShowAlways = true;
      this.topBox = new System.Windows.Forms.Panel();
      this.formIcon = new System.Windows.Forms.PictureBox();
      this.labelDesc = new System.Windows.Forms.Label();
      this.labelDecoration = new System.Windows.Forms.Label();
      this.twitter = new System.Windows.Forms.Button();
      this.email = new System.Windows.Forms.Button();
      this.SuspendLayout();
      this.topBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      this.topBox.BackColor = System.Drawing.Color.White;
      this.topBox.Location = new System.Drawing.Point(0, 0);
      this.topBox.Name = "topBox";
      this.topBox.Size = new System.Drawing.Size(1000, 53);
      this.topBox.TabIndex = 0;
      this.formIcon.BeginInit();
      this.formIcon.Image = Bitmap.FromHicon(Icon.Handle);
      this.formIcon.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      this.formIcon.Name = "formIcon";
      this.formIcon.Size = new Size(32, 32);
      this.formIcon.Location = new Point(16, 12);
      this.formIcon.TabStop = false;
      this.formIcon.SizeMode = PictureBoxSizeMode.StretchImage;
      this.topBox.Controls.Add(this.formIcon);
      this.formIcon.EndInit();
      twitter.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
      twitter.Image = new Bitmap(typeof(BaseTaskUI).Assembly.GetManifestResourceStream("Common.twitter.png"));
      twitter.Size = new Size(24, 20);
      twitter.Location = new Point(50 - twitter.Width - 20, topBox.Height - twitter.Height);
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

      this.labelDesc.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      this.labelDesc.Location = new System.Drawing.Point(56, 12);
      this.labelDesc.Name = "labelDesc";
      this.labelDesc.Size = new System.Drawing.Size(280, 48);
      this.labelDesc.AutoSize = false;
      this.topBox.Controls.Add(this.labelDesc);
      this.labelDecoration.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
      this.labelDecoration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelDecoration.Location = new System.Drawing.Point(-1, BannerHeight);
      this.labelDecoration.Name = "labelDecoration";
      this.labelDecoration.Size = new System.Drawing.Size(1000, 1);
      this.labelDecoration.TabIndex = 1;
      this.Controls.Add(this.topBox);
      topBox.Top -= BannerHeight;
      this.Controls.Add(this.labelDecoration);
      this.labelDecoration.Top -= BannerHeight;
      this.ResumeLayout(false);

    }

    private class AdjustedControlCollection : ControlCollection
    {
      public AdjustedControlCollection(Control owner)
        : base(owner)
      {
      }

      public override void Add(Control value)
      {
        value.Top += BannerHeight;
        base.Add(value);
      }
    }

    private HelpContextAttribute _GetHelpContextAttribute()
    {
      foreach (var attr in GetType().GetCustomAttributes(typeof(HelpContextAttribute), true))
      {
        if (attr is HelpContextAttribute)
          return (HelpContextAttribute) attr;
      }
      return null;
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
