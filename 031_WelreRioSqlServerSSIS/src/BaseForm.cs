using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// An inherited UI form for Welrerio add-ons.
  /// </summary>
  internal class BaseForm : DtsForm
  {
    #region OnLoadHandling Enum

    internal enum OnLoadHandling
    {
      None,
      AutoScale
    }
    #endregion

    #region Private member variables

    /// <summary>
    /// This header height is added once to the client height and to the Top of every control added
    /// to the form.
    /// </summary>
    private const int CAPTIONPANEL_HEIGHT = 54;
    private OnLoadHandling onLoadHandling; // onload handling
    private ToolTip toolTip;
    private System.Windows.Forms.Panel panelHeader;
    private System.Windows.Forms.PictureBox picHeader;
    private System.Windows.Forms.Label labelHeader;
    protected System.Windows.Forms.Label labelDecoration;
    private bool adjustFormSize = true;
    private System.Windows.Forms.Button twitterButton;
    private System.Windows.Forms.Button supportButton;
    /// <summary>
    /// The value returned by SplashForm.Show, handed back to SplashForm.Restore in OnClosed.
    /// </summary>
    private IntPtr prevExecutionState;
    #endregion
    #region Public methods

    public BaseForm(Icon icon, string descriptionHeader, OnLoadHandling loadHandling)
    {
      // helps to avoid screen flickering
      prevExecutionState = SplashForm.Show(this, false);
      // set icon
      Icon = icon;
      // set onload handling flag
      this.onLoadHandling = loadHandling;
      // save description
      this.labelHeader = new System.Windows.Forms.Label();
      // In design mode the header controls are never created, so panelHeader and the buttons stay
      // null. labelHeader is created above so that DescriptionHeader works either way.
      if (!DesignMode)
      {
        InitializeComponents();
      }
      DescriptionHeader = descriptionHeader;
      // hide taskbar
      ShowInTaskbar = false;
      // scale images to UI resolution if necessary
      HighDpiHelper.AdjustControlImagesDpiScale(this);
    }
    #endregion

    #region Protected methods

    protected override Control.ControlCollection CreateControlsInstance()
    {
      // Called by the Control base constructor, before this constructor's body runs. It uses only
      // a constant and DesignMode, giving a shift of 0 in the designer.
      return new AdjustedControlCollection(
        this, DesignMode ? 0 : CAPTIONPANEL_HEIGHT);
    }

    #region SetBoundsCore
    /// <summary>
    /// Sets Form.ClientSize. This method is called by an new instance of DtsForm because ClientSize property
    /// is not virtual. We do this to support Visual Studio designer because it always sets the form size
    /// in the ClientSize property.
    /// </summary>
    /// <param name="width">Width of the form</param>
    /// <param name="height">Height of the form</param>
    protected override void SetClientSizeCore(int width, int height)
    {
      // Applies only to the first call. For example, a client size of 400x300 becomes 400x354. The
      // panel and decoration become 410 wide and the label 400-56-10=334. The follow-us button
      // moves to X=376 and the support button to X=352.
      if (adjustFormSize && !DesignMode)
      {
        // Adjust the size only once.
        adjustFormSize = false;
        // set the new size
        base.SetClientSizeCore(width, height + CAPTIONPANEL_HEIGHT);
        // set min size since this happens once before it becomes garbled
        this.MinimumSize = this.Size;
        // adjust header to new size
        panelHeader.Width = labelDecoration.Width = width + 10;
        this.labelHeader.Width = width - labelHeader.Left - 10;
        this.twitterButton.Location = new Point(width - this.twitterButton.Width, twitterButton.Location.Y);
        this.supportButton.Location = new Point(twitterButton.Location.X - this.supportButton.Width, supportButton.Location.Y);
      }
      else
      {
        base.SetClientSizeCore(width, height);
      }
    }
    #endregion
    #region OnLoad
    /// <summary>
    /// Implements OnLoad event of the form.
    /// </summary>
    /// <param name="e">Event Arguments</param>
    protected override void OnLoad(EventArgs e)
    {
      // DPI scaling happens only when AutoScale was requested.
      if (onLoadHandling == OnLoadHandling.AutoScale && !DesignMode)
      {
        ScaleByDpi();
      }
      // The version is appended to the caption each time OnLoad runs.
      this.Text += UtilsUI.GetVersionFx();
      base.OnLoad(e);
    }
    #endregion
    #region OnClosed
    /// <summary>
    /// Called when the form is closed.
    /// </summary>
    /// <param name="e">Event Arguments</param>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      // The saved state is restored only after the base close handling has finished.
      SplashForm.Restore(prevExecutionState);
    }
    #endregion
    /// <summary>
    /// Scales the form and all controls on it to the display resolution
    /// </summary>
    protected void ScaleByDpi()
    {
      HighDpiHelper.ScaleByDpi(this);
    }

    #region OnHelpRequested
    /// <summary>
    /// Override standard behavior to open our Wiki page.
    /// </summary>
    /// <param name="hevent">Help event args</param>

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      HelpContextAttribute helpAttr = GetHelpContextAttribute();
      // The event counts as handled only when the form's type carries a HelpContextAttribute.
      // Otherwise the default help processing goes on.
      hevent.Handled = helpAttr != null;
      if (helpAttr != null)
      {
        UtilsUI.ShowHelp(
              helpAttr,
              new UtilsUI.ShowF1HelpErrorHandler(this.ShowF1HelpError));
      }
    }
    #endregion

    #region OnShown
    /// <summary>
    /// Called when the form is shown.
    /// </summary>
    /// <param name="e">Event Arguments</param>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // Finally dismiss splash form.
      SplashForm.Dismiss();
    }
    #endregion

    #region Public properties

    #region DescriptionHeader Property

    /// <summary>
    /// Gets or sets header description of the form.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    [BrowsableAttribute(false)]
    [BindableAttribute(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string DescriptionHeader
    {
      get
      {
        return this.labelHeader.Text;
      }
      set
      {
        this.labelHeader.Text = value;
      }
    }
    #endregion
    #endregion

    #endregion


    #region Private methods

    private void InitializeComponents()
    {
      this.toolTip = new System.Windows.Forms.ToolTip();
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 1000;
      this.toolTip.ReshowDelay = 500;
      this.toolTip.ShowAlways = true;

      // HEADER
      this.panelHeader = new System.Windows.Forms.Panel();
      this.picHeader = new System.Windows.Forms.PictureBox();
      this.labelDecoration = new System.Windows.Forms.Label();
      this.twitterButton = new System.Windows.Forms.Button();
      this.supportButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      this.panelHeader.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.panelHeader.BackColor = System.Drawing.Color.White;
      this.panelHeader.Location = new System.Drawing.Point(0, 0);
      this.panelHeader.Name = "panelHeader";
      // One pixel shorter than the header height, so the decoration line at Y=54 stays visible
      // below the panel.
      this.panelHeader.Size = new System.Drawing.Size(1000, CAPTIONPANEL_HEIGHT - 1);
      this.panelHeader.TabIndex = 0;

      ((System.ComponentModel.ISupportInitialize)(this.picHeader)).BeginInit();

      // HEADER ICON
      this.picHeader.Image = (Image)Bitmap.FromHicon(Icon.Handle);
      this.picHeader.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
      this.picHeader.Name = "picHeader";
      this.picHeader.Size = new System.Drawing.Size(32, 32); // size is explicitly set to 32x32 based on documentation
      this.picHeader.Location = new System.Drawing.Point(16, 12);
      this.picHeader.TabStop = false;
      this.picHeader.SizeMode = PictureBoxSizeMode.StretchImage;
      this.panelHeader.Controls.Add(this.picHeader);
      ((System.ComponentModel.ISupportInitialize)(this.picHeader)).EndInit();

      // FOLLOW-US BUTTON (aligned at bottom right corner)
      twitterButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      twitterButton.Image = Properties.Resources.twitter;
      twitterButton.Size = new Size(24, 20);
      // The starting X is 50-24-20=6 and Y is 53-20=33. The button is anchored right, and
      // SetClientSizeCore moves it to the right edge.
      twitterButton.Location = new Point(
        50 - this.twitterButton.Width - 20,
        this.panelHeader.Height - twitterButton.Height);
      twitterButton.Name = "twitterButton";
      twitterButton.TabStop = false;
      twitterButton.FlatAppearance.BorderSize = 0;
      twitterButton.FlatStyle = FlatStyle.Flat;
      twitterButton.UseVisualStyleBackColor = true;
      twitterButton.Click += new System.EventHandler(this.FollowMeButtonClickHandler);
      this.toolTip.SetToolTip(this.twitterButton, Res.Common.FollowOnTwitterTT);
      this.panelHeader.Controls.Add(twitterButton);
      // SUPPORT BUTTON (aligned to lef of the FOLLOW-US one)
      supportButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      supportButton.Image = Properties.Resources.support;
      supportButton.Size = new Size(24, 20);
      // The button starts at X=6-24=-18, just left of the follow-us button, and is repositioned
      // with it in SetClientSizeCore.
      supportButton.Location = new Point(
        twitterButton.Location.X - this.supportButton.Width,
        this.panelHeader.Height - supportButton.Height);
      supportButton.Name = "supportButton";
      supportButton.TabStop = false;
      supportButton.FlatAppearance.BorderSize = 0;
      supportButton.FlatStyle =FlatStyle.Flat;
      supportButton.UseVisualStyleBackColor = true;
      supportButton.Click += new System.EventHandler(this.supportButton_Click);
      this.toolTip.SetToolTip(supportButton, Res.Common.MailQuestionTT);
      this.panelHeader.Controls.Add(supportButton);

      // LABEL DESCRIPTION
      this.labelHeader.Anchor = (System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.labelHeader.Location = new System.Drawing.Point(56, 12);
      this.labelHeader.Name = "labelHeader";
      this.labelHeader.Size = new System.Drawing.Size(280, 48);
      this.labelHeader.AutoSize = false;
      this.panelHeader.Controls.Add(this.labelHeader);

      // LABEL DECORATION
      this.labelDecoration.Anchor = (System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.labelDecoration.BorderStyle = BorderStyle.Fixed3D;
      // Controls.Add shifts this Y to 108. The subtraction after the Add brings it back to 54.
      this.labelDecoration.Location = new System.Drawing.Point(-1, CAPTIONPANEL_HEIGHT);
      this.labelDecoration.Name = "labelDecoration";
      this.labelDecoration.Size = new System.Drawing.Size(1000, 1);
      this.labelDecoration.TabIndex = 1;
      // Add all to the form
      this.Controls.Add(panelHeader);
      // adjust for correct design-time layout
      panelHeader.Top -= CAPTIONPANEL_HEIGHT;
      this.Controls.Add(labelDecoration);
      // Add raised the panel's Top from 0 to 54 and the line's from 54 to 108. Subtracting the
      // header height restores 0 and 54, so only controls of derived forms end up shifted below
      // the header.
      labelDecoration.Top -= CAPTIONPANEL_HEIGHT;
      this.ResumeLayout(false);
    }
    private void FollowMeButtonClickHandler(object sender, EventArgs e)
    {
      UtilsUI.FollowOnTwitter();
    }

    private void supportButton_Click(object sender, EventArgs e)
    {
      UtilsUI.OpenNewSupportTicketInBrowser();
    }
    private HelpContextAttribute GetHelpContextAttribute()
    {
      // With inherit set to true, an attribute declared on a base form also applies. The first
      // attribute found is used.
      foreach (Attribute attr in GetType().GetCustomAttributes(typeof(HelpContextAttribute), true))
      {
        if (attr is HelpContextAttribute)
        {
          return (HelpContextAttribute)attr;
        }
      }
      return null;
    }
    #endregion

    #region AdjustedControlCollection class
    /// <summary>
    /// Adjusts all new controls added to the collection so that they have
    /// an absolute top position. This is done instead of inserting them
    /// with an absolute top position in the client form, because the client form
    /// can include an expression for Top position which would overlap with
    /// our design in the client form.
    /// </summary>
    private sealed class AdjustedControlCollection : System.Windows.Forms.Control.ControlCollection
    {
      /// <summary>
      /// Value in pixels that is being added to the top position of each control
      /// added to the collection.
      /// </summary>
      private readonly int yAdjustment;
      /// <summary>
      /// Initialization
      /// </summary>
      /// <param name="owner">Owner of the collection</param>
      /// <param name="capPaneHeight">Caption panel height in pixels</param>
      public AdjustedControlCollection(
              System.Windows.Forms.Control owner, int capPaneHeight) :
              base(owner)
      {
        // Set to 0 in the designer, so that designed positions are not shifted there.
        this.yAdjustment = capPaneHeight;
      }
      /// <summary>
      /// Intercepts the Add method of ControlCollection via inheritance.
      /// </summary>
      /// <param name="value">Control to add to the collection</param>
      public override void Add(Control value)
      {
        // Add y adjustment
        value.Top += this.yAdjustment;
        // The shift happens before insertion, on every Add call. Adding the same control again
        // shifts it again.
        base.Add(value);
      }
    }
    #endregion
  }
}
