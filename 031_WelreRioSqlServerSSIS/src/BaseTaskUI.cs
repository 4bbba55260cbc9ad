/*
 * Serves as the common dialog for task editors, with the version string appended to every caption
 * passed in. The constructor shows a splash form and applies a fixed layout when auto-scaling is
 * off. It then reads the DPI scale and builds a white header panel holding the task image,
 * description and two link buttons. The splash is dismissed once the dialog is shown, and the
 * previous splash handle is restored when it closes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	class BaseTaskUI: DTSBaseTaskUI
	{
		/// <summary>
		/// Points to the base dialog's description label after CreateHeader moves it into the
		/// header, so derived classes can reach it.
		/// </summary>
		protected Control m_labelTaskDesc;

        ToolTip toolTip;

        Panel topPanel;
        Label darkLine;
        Button btnTwitter;
        Button btnSupport;

        /// <summary>
        /// Handle returned by SplashForm.Show, handed back to SplashForm.Restore in OnClosed.
        /// </summary>
        nint _previousSplash;
        /// <summary>
        /// Scale factor read once in the constructor and used for header spacing and for the image
        /// layout in OnLoad.
        /// </summary>
        float _dpiScale;

		public BaseTaskUI(
			string caption,
			Icon image,
			string helpKeyword, 
			object taskNode, 
			object dtsVariables) : 
			base(caption + UtilsUI.GetVersionFx(), image, helpKeyword, taskNode, dtsVariables, true)
        {
            // The order of steps matters: manual scaling sets the form size before the DPI scale
            // is read and before the header, whose widths depend on Width, is built.
            _previousSplash = SplashForm.Show(this, true);

            InitializeManualScaling();

            _dpiScale = HighDpiHelper.GetDpiScale(this);

            CreateHeader();

            HighDpiHelper.AdjustControlImagesDpiScale(this);
        }

        void CreateHeader()
        {
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            topPanel = new Panel();

            darkLine = new Label();

            btnTwitter = new System.Windows.Forms.Button();
            btnSupport = new System.Windows.Forms.Button();
            
            // Layout is suspended while header controls are configured and added, and resumed
            // without forcing an immediate relayout.
            SuspendLayout();

            topPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            topPanel.BackColor = System.Drawing.Color.White;
            topPanel.Location = new Point(0, 0);
            topPanel.Name = "topPanel";
            // The header is 53 pixels high with a one-pixel sunken line just below it; both start
            // one pixel wider than the form and stretch with it.
            topPanel.Size = new Size(Width + 1, 53);
            topPanel.TabIndex = 0;

            darkLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            darkLine.BorderStyle = BorderStyle.Fixed3D;
            darkLine.Location = new Point(-1, 53);
            darkLine.Name = "darkLine";
            darkLine.Size = new Size(Width + 1, 1);
            darkLine.TabIndex = 1;

            btnTwitter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnTwitter.Image = Properties.Resources.twitter;
            btnTwitter.Size = new System.Drawing.Size(24, 20);
            // Right-aligned with a scaled margin on the header's bottom edge: with Width 574 and
            // scale 1.5, X = 574 - 24 - 24 = 526 and Y = 53 - 20 = 33.
            btnTwitter.Location = new Point(Width - btnTwitter.Width - (int)Math.Round(16 * _dpiScale), topPanel.Height - btnTwitter.Height);
            btnTwitter.Name = "btnTwitter";
            btnTwitter.TabStop = false;
            btnTwitter.FlatAppearance.BorderSize = 0;
            btnTwitter.FlatStyle = FlatStyle.Flat;
            btnTwitter.UseVisualStyleBackColor = true;
            btnTwitter.Click += OnTwitterClicked;
            toolTip.SetToolTip(btnTwitter, Res.Common.FollowOnTwitterTT);
            topPanel.Controls.Add(btnTwitter);


            btnSupport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSupport.Image = Properties.Resources.support;
            btnSupport.Size = new System.Drawing.Size(24, 20);
            // Placed directly left of the follow button, so in the same example X = 526 - 24 =
            // 502.
            btnSupport.Location = new Point(btnTwitter.Location.X - btnSupport.Width, topPanel.Height - btnSupport.Height);
            btnSupport.Name = "btnSupport";
            btnSupport.TabStop = false;
            btnSupport.FlatAppearance.BorderSize = 0;
            btnSupport.FlatStyle = FlatStyle.Flat;
            btnSupport.UseVisualStyleBackColor = true;
            btnSupport.Click += OnSupportClicked;
            toolTip.SetToolTip(btnSupport, Res.Common.MailQuestionTT);
            topPanel.Controls.Add(btnSupport);

            Controls.Add(topPanel);
            Controls.Add(darkLine);

            // Moves the base dialog's image and description controls into the header; both are
            // found by name, so these names have to match the base dialog's controls.
            PictureBox imageBox = Controls["m_imageTaskImage"] as PictureBox;
            imageBox.Parent = topPanel;
            imageBox.SizeMode = PictureBoxSizeMode.StretchImage;

            m_labelTaskDesc = Controls["m_labelTaskDesc"];
            m_labelTaskDesc.Parent = topPanel;

            ResumeLayout(false);

            // Adds the rich error text box to the base dialog's messages panel, also found by
            // name.
            ErrorRichTextBox.AddTo((Panel)Controls["panelMessages"]);
        }

        void InitializeManualScaling()
        {
            // Runs only when auto-scaling is off. It turns scaling on with a base of 1 and places
            // the host and dialog controls at fixed pixel positions for a 574 by 457 client area.
            if (!AutoScale)
            {
                // without this (or disabling styles) the panel shrinks too much when opened in visual studio through ssis designer
                // with styles there is a weird alignment when used in visual studio
                // there is no presistent solution, styles did not work, used this
                AutoScaleMode = AutoScaleMode.Inherit;

                AutoScaleDimensions = new SizeF(1F, 1F);
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                AutoScale = true;

                UserControl taskHost = DTSTaskUIHost as UserControl;

                TreeView tvwTaskHost = taskHost.Controls["tvwTaskHost"] as TreeView;
                Panel pnlTaskHost = taskHost.Controls["pnlTaskHost"] as Panel;
                GroupBox grpBoxBottom = Controls["grpBoxBottom"] as GroupBox;

                Button buttonOK = Controls["buttonOK"] as Button;
                Button buttonCancel = Controls["buttonCancel"] as Button;
                Button buttonHelp = Controls["m_buttonHelp"] as Button;

                Label m_labelTaskDesc = Controls["m_labelTaskDesc"] as Label;
                PictureBox m_imageTaskImage = Controls["m_imageTaskImage"] as PictureBox;

                taskHost.AutoScaleMode = AutoScaleMode.Inherit;

                ClientSize = new System.Drawing.Size(574, 457);
                MinimumSize = new System.Drawing.Size(578, 468);

                taskHost.Location = new System.Drawing.Point(16, 70);
                taskHost.Size = new System.Drawing.Size(544, 330);

                tvwTaskHost.Indent = 19;
                tvwTaskHost.Location = new System.Drawing.Point(0, 0);
                tvwTaskHost.Size = new System.Drawing.Size(132, 332);

                pnlTaskHost.Location = new System.Drawing.Point(132, 0);
                pnlTaskHost.Size = new System.Drawing.Size(348, 332);

                grpBoxBottom.Location = new System.Drawing.Point(16, 408);
                grpBoxBottom.Size = new System.Drawing.Size(548, 3);

                // OK, Cancel and Help sit in one row at y 420, below the separator group box at y
                // 408.
                buttonOK.Location = new System.Drawing.Point(316, 420);
                buttonOK.Size = new System.Drawing.Size(76, 23);
                buttonCancel.Location = new System.Drawing.Point(400, 420);
                buttonCancel.Size = new System.Drawing.Size(76, 23);
                buttonHelp.Location = new System.Drawing.Point(488, 420);
                buttonHelp.Size = new System.Drawing.Size(76, 23);

                m_labelTaskDesc.Location = new Point(56, 12);
                m_labelTaskDesc.Size = new Size(504, 48);

                m_imageTaskImage.Location = new Point(16, 12);
                m_imageTaskImage.Size = new Size(32, 32);
            }
        }

        void OnTwitterClicked(object sender, EventArgs e)
        {
            UtilsUI.FollowOnTwitter();
        }

        void OnSupportClicked(object sender, EventArgs e)
        {
            UtilsUI.OpenNewSupportTicketInBrowser();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Dismissed only once the dialog is visible, so the splash covers construction and
            // loading.
            SplashForm.Dismiss();
            
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Restores the splash state saved by the constructor.
            SplashForm.Restore(_previousSplash);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            PictureBox imageBox = topPanel.Controls["m_imageTaskImage"] as PictureBox;
            // Repositions the header image by the scale: at 1.25 it moves to (20, 15) and becomes
            // 40 by 40; the int casts drop any fraction.
            imageBox.Location = new Point((int)(16 * _dpiScale), (int)(12 * _dpiScale));

            int size = (int)(32 * _dpiScale);
            imageBox.Size = new Size(size, size);
        }
    }
}
