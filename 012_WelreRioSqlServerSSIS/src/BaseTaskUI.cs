/*
 * Base form for task editors that adds a header on top of DTSBaseTaskUI: a white strip across the
 * top, a one-pixel raised line under it, and two small image buttons at its right edge. The
 * constructor passes the caller's arguments to the base with true as the last argument. _SetupTop
 * then builds the header and moves the base form's task icon and description label into it. The
 * buttons hand off to UtilsUI, the email one passing the form's Text.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.DataTransformationServices.UI.Common;
    using Microsoft.SqlServer.Dts.Runtime;

    /// <summary>
    /// User interface for the task
    /// </summary>
    internal class BaseTaskUI : DTSBaseTaskUI
    {
        private ToolTip tooltip;
        private Panel topBox;
        private Label labelDecoration;
        private Button twitter;
        private Button email;

        public BaseTaskUI(string title, Icon icon, string description, object taskHost, object connections)
            : base(title, icon, description, taskHost, connections, true)
        {
            _SetupTop();
        }

        private void _SetupTop()
        {
            // The tooltip appears after 1 s, stays up for 5 s and takes 0.5 s between controls;
            // ShowAlways shows it even when the form is not active.
            this.tooltip = new ToolTip();
            this.tooltip.AutoPopDelay = 5000;
            this.tooltip.InitialDelay = 1000;
            this.tooltip.ReshowDelay = 500;
            this.tooltip.ShowAlways = true;

            this.topBox = new Panel();
            this.labelDecoration = new Label();
            this.twitter = new Button();
            this.email = new Button();
            
            // Layout is suspended while the header is built and resumed with false, so no layout
            // pass runs at once.
            SuspendLayout();

            this.topBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.topBox.BackColor = System.Drawing.Color.White;
            this.topBox.Location = new Point(0, 0);
            this.topBox.Name = "topBox";
            // The strip starts one pixel wider than the form's Width and, anchored left and right,
            // widens with it; at 53 px high it puts the line below at y 53.
            this.topBox.Size = new Size(Width + 1, 53);
            this.topBox.TabIndex = 0;

            this.labelDecoration.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.labelDecoration.BorderStyle = BorderStyle.Fixed3D;
            this.labelDecoration.Location = new Point(-1, 53);
            this.labelDecoration.Name = "labelDecoration";
            this.labelDecoration.Size = new Size(Width + 1, 1);
            this.labelDecoration.TabIndex = 1;

            this.twitter.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            // The image comes from a manifest resource named Common.twitter.png; if the assembly
            // lacks it, the stream is null and the Bitmap cannot be created.
            this.twitter.Image = new Bitmap(typeof(BaseTaskUI).Assembly.GetManifestResourceStream("Common.twitter.png"));
            this.twitter.Size = new Size(24, 20);
            // Placed 15 px in from the right and flush with the header's bottom: with Width 500
            // the button sits at x 461, y 33.
            this.twitter.Location = new Point(Width - this.twitter.Width - 15, this.topBox.Height - twitter.Height);
            this.twitter.Name = "twitter";
            this.twitter.TabStop = false;
            this.twitter.FlatAppearance.BorderSize = 0;
            this.twitter.FlatStyle = FlatStyle.Flat;
            this.twitter.UseVisualStyleBackColor = true;
            this.twitter.Click += new EventHandler(twitter_Click);
            this.tooltip.SetToolTip(this.twitter, Res.Common.FollowOnTwitterTT);
            this.topBox.Controls.Add(this.twitter);

            this.email.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.email.Image = new Bitmap(typeof(BaseTaskUI).Assembly.GetManifestResourceStream("Common.email.png"));
            this.email.Size = new Size(24, 20);
            // Sits directly left of the other button, at x 437 in the same example.
            this.email.Location = new Point(this.twitter.Location.X - this.email.Width,
                this.topBox.Height - email.Height);
            this.email.Name = "email";
            this.email.TabStop = false;
            this.email.FlatAppearance.BorderSize = 0;
            this.email.FlatStyle = FlatStyle.Flat;
            this.email.UseVisualStyleBackColor = true;
            this.email.Click += new EventHandler(email_Click);
            this.tooltip.SetToolTip(this.email, Res.Common.MailQuestionTT);
            this.topBox.Controls.Add(this.email);

            Controls.Add(topBox);
            Controls.Add(this.labelDecoration);

            // Relies on the base form having controls named taskIcon and labelTaskDesc; a missing
            // name returns null and these lines throw. Reparenting puts the icon and description
            // on the white strip.
            Controls["taskIcon"].Parent = this.topBox;
            Control label = Controls["labelTaskDesc"];
            label.Parent = this.topBox;

            ResumeLayout(false);
        }

        private void twitter_Click(object sender, EventArgs e)
        {
            UtilsUI.FollowOnTwitter();
        }

        private void email_Click(object sender, EventArgs e)
        {
            UtilsUI.EmailQuestion(this.Text);
        }
    }
}
