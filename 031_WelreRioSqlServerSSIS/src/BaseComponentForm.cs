/*
 * Builds the editor dialog shell for a data flow component on top of the SSIS
 * DataFlowComponentForm. The constructor shows a splash form and keeps the handle it returns, then
 * InitializeComponent finds controls the base form created by name and rearranges them once, trims
 * their widths when the DPI scale is not 1, and adds a white header panel holding an icon, two
 * buttons and a one-pixel rule. SetupLabel reads the form Icon, so it must run after the caller
 * has set Icon. OnLoad, OnShown and OnClosed then resize the icon, dismiss the splash and restore
 * the saved handle.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Base dialog for the data flow component editors.
	/// </summary>
	class BaseComponentForm : Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm
	{
		/// <summary>
		/// Raised by the expressions button click, and only when at least one handler is attached.
		/// </summary>
		public event EventHandler ShowExpressionsEditor;
		/// <summary>
		/// Set true only when SetupScale takes its AutoScale-false branch, so SetUpComplete reports
		/// whether that layout pass ran.
		/// </summary>
		bool m_setupComplete;
		System.Windows.Forms.ToolTip ttTooltips;
		System.Windows.Forms.Panel panelTop;
		System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btFacebook;
		private System.Windows.Forms.Button btShowExpressionsEditor;
		private System.Windows.Forms.Button btStackOverflow;
		/// <summary>
		/// Handle returned by SplashForm.Show in the constructor and handed back to
		/// SplashForm.Restore in OnClosed.
		/// </summary>
		private System.IntPtr prevWinHandle;
		/// <summary>
		/// DPI factor read in InitializeComponent and used later by Adjust120DpiScale and OnLoad.
		/// </summary>
		private float scale;

		#region Constructors

		public BaseComponentForm()
		{
			// The splash is shown before any controls are built; OnShown dismisses it once the
			// dialog is visible.
			prevWinHandle = SplashForm.Show(this, false);
			InitializeComponent();
		}

		public virtual void SetupDialog()
		{
			SetupLabel();
		}

		public void SetupLabel()
		{
			pictureBox1.Image = System.Drawing.Bitmap.FromHicon(this.Icon.Handle);
			Text += UtilsUI.GetVersionFx();

			System.Windows.Forms.Control c = this.Controls["_outer_panel"];
			c.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			// Moves the base form's outer panel into the header panel.
			c.Parent = panelTop;
			c.Location = new System.Drawing.Point(56, 12);
			// With the header at its initial 574 by 53, this gives the moved panel a size of 474
			// by 41.
			c.Size = new System.Drawing.Size(panelTop.Width - 100, panelTop.ClientSize.Height - c.Location.Y);
		}

		#endregion

		public void AddExpressionsEditorButton()
		{
			System.Windows.Forms.Control btnAvailable = Controls["_available_button_panel"];
			System.Windows.Forms.Control sindow = Controls["SSISComponentConfigFrame_Separator"];

			ToolTip ttExpressions = new ToolTip();
			ttExpressions.AutoPopDelay = 5000;
			ttExpressions.InitialDelay = 1000;
			ttExpressions.ReshowDelay = 500;
			ttExpressions.ShowAlways = true;

			btShowExpressionsEditor = new Button();
			btShowExpressionsEditor.BackgroundImage = Properties.Resources.ShowExpressions;
			btShowExpressionsEditor.BackgroundImageLayout = ImageLayout.Zoom;
			// Takes its X from the separator and its Y from the available button panel, and its
			// TabIndex follows that panel's.
			btShowExpressionsEditor.Location = new System.Drawing.Point(sindow.Location.X, btnAvailable.Location.Y);
			btShowExpressionsEditor.Size = new System.Drawing.Size(26, 23);
			btShowExpressionsEditor.TabStop = btnAvailable.TabStop;
			btShowExpressionsEditor.TabIndex = btnAvailable.TabIndex + 1;
			btShowExpressionsEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btShowExpressionsEditor.DialogResult = DialogResult.None;
			// DialogResult None and CausesValidation false mean a click neither closes the dialog
			// nor triggers validation.
			btShowExpressionsEditor.CausesValidation = false;
			btShowExpressionsEditor.Name = "btShowExpressionsEditor";
			btShowExpressionsEditor.Click +=
				delegate(Object sender, EventArgs args)
				{
					if (ShowExpressionsEditor != null)
						this.ShowExpressionsEditor(this, args);
				};

			this.Controls.Add(btShowExpressionsEditor);
			ttExpressions.SetToolTip(btShowExpressionsEditor, Res.Common.ShowExpressionsEditor);
		}

		public IntPtr PrevWinHandle { get => prevWinHandle; }

		public bool SetUpComplete() => m_setupComplete;

		private void SetSetupComplete(bool value) => m_setupComplete = value;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			SetupScale();
			// Adjust scale must come immediately after the designer-generated call to InitializeComponent
			scale = HighDpiHelper.GetDpiScale(this);
			Adjust120DpiScale();

			ttTooltips = new ToolTip();
			ttTooltips.AutoPopDelay = 5000;
			ttTooltips.InitialDelay = 1000;
			ttTooltips.ReshowDelay = 500;
			ttTooltips.ShowAlways = true;

			this.panelTop = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btStackOverflow = new System.Windows.Forms.Button();
			this.btFacebook = new System.Windows.Forms.Button();

			this.panelTop.SuspendLayout();

			//
			// panelTop
			//
			this.panelTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelTop.AutoScroll = true;
			this.panelTop.BackColor = System.Drawing.Color.White;
			this.panelTop.Controls.Add(this.pictureBox1);
			this.panelTop.Location = new System.Drawing.Point(-1, -1);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(574, 53);
			this.panelTop.TabIndex = 0;
			//
			// pictureBox1
			// 
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.pictureBox1.Location = new System.Drawing.Point(16, (12));
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			//
			// btStackOverflow
			//
			this.btStackOverflow.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btStackOverflow.Image = Properties.Resources.twitter;
			this.btStackOverflow.Size = new System.Drawing.Size(24, 20);
			this.btStackOverflow.Location = new System.Drawing.Point(574 - btStackOverflow.Width, panelTop.Height - btStackOverflow.Height);
			this.btStackOverflow.Name = "btnStackOverflow";
			this.btStackOverflow.TabStop = false;
			this.btStackOverflow.FlatAppearance.BorderSize = 0;
			this.btStackOverflow.FlatStyle = FlatStyle.Flat;
			this.btStackOverflow.UseVisualStyleBackColor = true;
			this.btStackOverflow.Click += new System.EventHandler(this.btStackOverflow_Click);
			ttTooltips.SetToolTip(this.btStackOverflow, Res.Common.FollowOnTwitterTT);
			panelTop.Controls.Add(this.btStackOverflow);
			//
			// btFacebook
			//
			this.btFacebook.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btFacebook.Image = Properties.Resources.support;
			this.btFacebook.Size = new System.Drawing.Size(24, 20);
			this.btFacebook.Location = new System.Drawing.Point(btStackOverflow.Location.X - btFacebook.Width, panelTop.Height - btFacebook.Height);
			this.btFacebook.Name = "btnFacebook";
			this.btFacebook.TabStop = false;
			this.btFacebook.FlatAppearance.BorderSize = 0;
			this.btFacebook.FlatStyle = FlatStyle.Flat;
			this.btFacebook.UseVisualStyleBackColor = true;
			this.btFacebook.Click += new System.EventHandler(this.btFacebook_Click);
			ttTooltips.SetToolTip(this.btFacebook, Res.Common.MailQuestionTT);
			panelTop.Controls.Add(this.btFacebook);
			//
			// label1
			//
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label1.BorderStyle = BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(-4, 52);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(639, 1);
			this.label1.TabIndex = 2;
			//
			// BaseComponentForm
			//
			this.MinimumSize = new System.Drawing.Size(578, 468);
			this.ClientSize = new System.Drawing.Size(574, 457);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelTop);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "BaseComponentForm";
			this.Controls.SetChildIndex(this.panelTop, 0);
			this.Controls.SetChildIndex(this.label1, 0);

			this.panelTop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

			ErrorRichTextBox.AddTo((System.Windows.Forms.Panel)this.Controls["_error_label"]);
		}
		
		#endregion
		/// AdjustScale must come immediately after the InitializeComponent()
		/// Due to bug in the custom SSIS designer form
		private void SetupScale()
		{
			// Runs only while AutoScale is false; it sets AutoScale to true at the end, so a
			// repeated call leaves the layout alone.
			if (!this.AutoScale) // Apparently false each time time the Comp. dialog opens, so need to adjust
			{
				SetSetupComplete(true);
				this.AutoScaleMode = AutoScaleMode.Inherit;
				this.AutoScaleDimensions = new System.Drawing.SizeF(1, 1);
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.AutoScale = true;

				this.MinimumSize = new System.Drawing.Size(650, 550);
				this.ClientSize = new System.Drawing.Size(642, 523); // mimic other SSIS prof. Tools to fix fonts/res. settings usability problems 

				// Mimic "CXPFlatPanel" size/location geometry of other SSIS components (no easy API access) since no Site/AutoScale dependencies!
				// Must adjust here rescaling isn't always exact, depends on monitor in use?
				var _outer_panel = this.Controls["_outer_panel"] as System.Windows.Forms.Panel;
				// These lookups cast by control name, so each named control must exist with the
				// expected type, or the geometry code below fails.
				var _editor_panel = _outer_panel.Controls["_editor_panel"] as System.Windows.Forms.Panel;
				var label3 = _outer_panel.Controls["label3"] as System.Windows.Forms.Splitter;
				var _component_tree = _outer_panel.Controls["_component_tree"] as System.Windows.Forms.TreeView;
				// For some reason, not able to set the lower right coordinate directly for the outerPanel? Must use OK button instead!
				var _separator = this.Controls["SSISComponentConfigFrame_Separator"] as System.Windows.Forms.Label;
				var _error_label = this.Controls["_error_label"] as Microsoft.DataWarehouse.Controls.DialogErrorControl;

				var _ok_button = this.Controls["_ok_button"] as System.Windows.Forms.Button;
				var _cancel_button = this.Controls["_cancel_button"] as System.Windows.Forms.Button;
				var _expression_button = this.Controls["_available_button_panel"] as System.Windows.Forms.Button;
				_outer_panel.Location = new System.Drawing.Point(16, 60);
				_outer_panel.Size = new System.Drawing.Size(612, 410);
				// _editor_panel / Child: SSISComponentConfigFrame (custom UI implementation)
				_editor_panel.Location = new System.Drawing.Point(113, 8);
				_editor_panel.Size = new System.Drawing.Size(499, 402);
				// label3 / separator
				label3.Location = new System.Drawing.Point(110, 8);
				label3.Size = new System.Drawing.Size(3, 402);
				// TreeView
				_component_tree.Location = new System.Drawing.Point(0, 8);
				_component_tree.Size = new System.Drawing.Size(110, 402);
				// Separator
				_separator.Location = new System.Drawing.Point(12, 478);
				// Adjusting backwards from the expected anchor position seems to work better (matches other SSIS components)
				_separator.Size = new System.Drawing.Size(620, 2);
				// Position Error / Ok like other components...
				_error_label.AdjustUnderLabel(_separator);
				// OK
				_ok_button.Location = new System.Drawing.Point(470, 490);
				_ok_button.Size = new System.Drawing.Size(75, 23);
				// Cancel
				_cancel_button.Location = new System.Drawing.Point(557, 490);
				_cancel_button.Size = new System.Drawing.Size(75, 23);
				// Consolidate and adjust spacing equally to fit the extra button
				int span = _cancel_button.Left - _ok_button.Right; // Current iterating gap
				int step = _cancel_button.Width + span; // Adjust by the window step value
				_ok_button.Left -= step;
				_cancel_button.Left -= step;
				_expression_button.Location = new System.Drawing.Point(_cancel_button.Right + span, _cancel_button.Top);
				_expression_button.Size = _cancel_button.Size;
			}

		}

		private void Adjust120DpiScale()
		{
			// Skipped when the scale is 1 within a tolerance of 0.001.
			if (Math.Abs(scale - 1.0f) > 0.001)
			{
				var _outer_panel = this.Controls["_outer_panel"] as System.Windows.Forms.Panel;
				var _editor_panel = _outer_panel.Controls["_editor_panel"] as System.Windows.Forms.Panel;
				var label3 = _outer_panel.Controls["label3"] as System.Windows.Forms.Splitter;
				var _component_tree = _outer_panel.Controls["_component_tree"] as System.Windows.Forms.TreeView;
				// Example: an editor panel 499 wide gives ceil(4.99) = 5. The tree loses 5 pixels,
				// the splitter moves 5 left, and the editor panel narrows by 5.
				int span = (int)Math.Ceiling(0.01 * _editor_panel.Size.Width); // Remaining window. gap / range.
				_component_tree.Size = new System.Drawing.Size(_component_tree.Size.Width - span, _component_tree.Size.Height);
				label3.Location = new System.Drawing.Point(label3.Location.X - span, label3.Location.Y);
				_editor_panel.Size = new System.Drawing.Size(_editor_panel.Size.Width - span, _editor_panel.Size.Height);
			}
		}

		#region Button Click event handlers
		private void btStackOverflow_Click(object sender, System.EventArgs e)
		{
			UtilsUI.FollowOnTwitter();
		}

		private void btFacebook_Click(object sender, System.EventArgs e)
		{
			UtilsUI.OpenNewSupportTicketInBrowser();
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Adjust picture settings
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Example: a scale of 1.25 places the icon at (20, 15) with a size of 40 by 40.
			pictureBox1.Location = new System.Drawing.Point((int)(16 * scale), (int)(12 * scale));
			int picSize = (int)(32 * scale);
			pictureBox1.Size = new System.Drawing.Size(picSize, picSize);

		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Image DPI adjustment runs after the dialog is shown, once the splash is gone.
			SplashForm.Dismiss();
			HighDpiHelper.AdjustControlImagesDpiScale(this);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			SplashForm.Restore(prevWinHandle);
		}
		#endregion
	}
}
