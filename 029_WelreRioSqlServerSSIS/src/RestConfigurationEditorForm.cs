/*
 * Shows one configuration page at a time inside a bordered panel. Around the panel sit a
 * breadcrumb path, Up, Help, OK and Cancel buttons, and an error area beneath the pages.
 * Navigation from the Up button, breadcrumb clicks, Alt+Left and Alt+Backspace is passed to
 * Mediator.GoBack. SetActivePage and CurrentPath are the public ways to show a page and its path.
 * When the user closes the form, it asks Mediator to apply and validate the current page's edits.
 * It then closes, stays open or asks the user, depending on whether anything changed and which
 * DialogResult is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hosts the Rest configuration pages.
	/// </summary>
	internal sealed class RestConfigurationEditorForm : BaseForm
	{
		#region Initialization
		public RestConfigurationEditorForm(IServiceProvider serviceProvider)
			: base(Res.Connections.RestIcon, Language.InlineCSharpStrings.RestConnMngrCaption, BaseForm.OnLoadHandling.None)
		{
			InitializeComponent();

			// Hide the 'UP' button because we're at the very top of the path already
			m_upBtn.Visible = false;

			// InitializeComponent has to run first, because the error area is placed relative to
			// m_pagesArea and looks up a designer-created button by name.
			InitializeErrorArea();
		}

		/// <summary>
		/// Places an empty label directly under the page panel, at the panel's full width and
		/// anchored to the bottom. The error control is then laid out beneath that label.
		/// </summary>
		private void InitializeErrorArea()
		{
			// Create empty area for displaying error messages
			m_loadingErrorArea = new Label
			{
				Location = new Point(m_pagesArea.Location.X, m_pagesArea.Bottom),
				Width = m_pagesArea.Width,
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
			};
			Controls.Add(m_loadingErrorArea);

			// Create error area, display error
			m_errorControl = new DialogErrorControl();
			m_errorControl.AdjustUnderLabel(m_loadingErrorArea);
			// The string indexer finds the button by its designer Name "m_okBtn" and returns null
			// if no control has that name.
			m_errorControl.Top -= Controls["m_okBtn"].Height + 20; // Adjust size so that it doesn't overlap with Wizard/OK button
			ErrorRichTextBox.AddTo(m_errorControl);
		}
		#endregion

		/// <summary>
		/// Sets the active page over the stage area.
		/// Removes any pages that may be present there.
		/// </summary>
		/// <param name="page"></param>
		public void SetActivePage(BaseRestConfigurationPage page)
		{
			// Hide UP button when displaying start page
			m_upBtn.Visible = !(page is StartPage);

			// Cleanup MS Web Browser native look. (DYNAMICS-4122)
			page.RemoveLinkLabelsUnderlining();
			page.TweakRichTextBoxes();

			// Make sure clean-state page is presented to the user
			page.DisplayData();

			// Remove previous page
			RemovePages();

			// Display tool tip on page
			page.SetToolTip(m_toolTip);

			// Display page
			page.Dock = DockStyle.Fill;
			// RemovePages has already emptied the panel, so the new page becomes Controls[0]. That
			// is the slot CurrentPage and the next RemovePages read.
			m_pagesArea.Controls.Add(page);

			// Adjust control images depending on the display DPI scale
			HighDpiHelper.AdjustControlImagesDpiScale(page);

			// If new page is not going to be empty, let's focus on the content
			SetFocus(page);

			// Switching pages clears any error text left by the previous page; SetValidationError
			// sets it again.
			m_errorControl.ErrorText = String.Empty;
		}

		/// <summary>
		/// Focuses the panel, then the page, then the page's default control if there is one.
		/// ActiveControl is set as well as Select and Focus, so the form records that control as
		/// active.
		/// </summary>
		private void SetFocus(BaseRestConfigurationPage page)
		{
			m_pagesArea.Focus();

			page.Focus();
			
			Control controlToFocusOn = page.GetDefaultControlToFocusOn();
			if(controlToFocusOn != null)
			{
				ActiveControl = controlToFocusOn;
				controlToFocusOn.Select();
				controlToFocusOn.Focus();
			}
		}

		/// <summary>
		/// Empties the panel and disposes the page it held. SetActivePage keeps at most one page
		/// there, so only Controls[0] is disposed. An empty panel returns at once.
		/// </summary>
		private void RemovePages()
		{
			if(m_pagesArea.Controls.Count <= 0) return;

			Control page = m_pagesArea.Controls[0];
			m_pagesArea.Controls.Clear();
			page.Dispose();
		}

		/// <summary>
		/// F1 opens the online help for the current page, the same as the Help button, and marks
		/// the event handled.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hlpevent)
		{
			OnFullRequestClick(null, EventArgs.Empty);
			hlpevent.Handled = true; // suppress displaying a product help on this event
		}

		private void OnFullRequestClick(object sender, System.EventArgs e)
		{
			BaseRestConfigurationPage currentPage = CurrentPage;
			// With no page shown the anchor is empty. Otherwise a HelpSubTopic of "Auth" appends
			// "#Auth" to the topic string.
			string helpTopicAnchor = currentPage == null ? string.Empty : "#" + currentPage.HelpSubTopic;
			UtilsUI.OpenProductHelpTopicOnline("WelreRio.SSIS+.Documentation.Help.Core.CustomRestConfig." + helpTopicAnchor);
		}

		private void OnFormClosing(object source, FormClosingEventArgs e)
		{
			// Give the settings page a chance to save its data first
			// e.Cancel may be set, preventing the form closing
			if (e.CloseReason != CloseReason.UserClosing)
			{
				// Closes not started by the user skip validation and every prompt.
				return;
			}

			// If the current page's edits fail validation, the user chooses. Yes closes with
			// Cancel as the result, and No keeps the form open. Either way no further checks run.
			if (!Mediator.ApplyEditsAndValidate(CurrentPage,
				BaseRestConfigurationPage.ValidationContext.Closing))
			{
				DialogResult result = MessageBox.Show(Res.CustomRestConfig.RestConfigurationEditorForm_ConfigurationIssues,
					Language.InlineCSharpStrings.MsgBoxCaptionCustomRestConfig, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				e.Cancel = result == DialogResult.No;
				DialogResult = DialogResult.Cancel;
				return;
			}

			Mediator.RemoveEmptyConfigElements();
			// An unchanged configuration closes with Cancel, whichever button was used.
			if (!Mediator.HasConfigurationChanged)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}

			// OnOKBtnClick sets OK before calling Close. Other user closes with pending changes
			// take the else branch, which asks before discarding them.
			if (DialogResult == DialogResult.OK)
			{
				if (!ValidateConfigurationFileUponExit())
				{
					e.Cancel = true;
					DialogResult = DialogResult.Cancel; // setting this to OK later will reopen the dialog
					return;
				}
			}
			else
			{
				// try not to lose changes
				if (DialogResult.Cancel == MessageBox.Show(Res.CustomRestConfig.RestConfigurationEditorForm_ConfigurationModified,
							Language.InlineCSharpStrings.MsgBoxCaptionCustomRestConfig, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
				{
					e.Cancel = true;
					// do not change DialogResult because the close-button may have been pressed
				}
			}
		}

		private void OnCancelBtnClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void OnOKBtnClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Runs XSD validation, then semantic validation. An XSD failure shows the exception and
		/// returns false. A semantic failure returns false only if the user picks Cancel, so
		/// choosing OK keeps a configuration that failed semantically.
		/// </summary>
		private bool ValidateConfigurationFileUponExit()
		{
			// We are about to leave the dialog, make sure the configuration is valid.
			try
			{
				Mediator.ValidateConfigurationViaXsd();
			}
			catch(Exception xsdValidationEx)
			{
				UtilsUI.ShowException(Res.CustomRestConfig.RestConfigurationEditorForm_InvalidXmlConfig, xsdValidationEx);
				return false;
			}
			try
			{
				Mediator.ValidateConfigurationSemantically();
			}
			catch (Exception semanticValidationEx)
			{
				// Let the user decide whether to keep a configuration that fails semantic validation
				if (DialogResult.Cancel == MessageBox.Show(
					String.Format(Res.CustomRestConfig.RestConfigurationEditorForm_SemanticValidationFailed_1P, semanticValidationEx.Message),
					Language.InlineCSharpStrings.MsgBoxCaptionCustomRestConfig, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
				{
					return false;
				}
			}
			return true;
		}

		#region Properties
		/// <summary>
		/// The page shown in the panel. Null when the panel is empty or holds a control that is not
		/// a configuration page.
		/// </summary>
		public BaseRestConfigurationPage CurrentPage
		{
			get
			{
				if(m_pagesArea.Controls.Count == 0)
					return null;
				return m_pagesArea.Controls[0] as BaseRestConfigurationPage;
			}
		}

		public RestConfigPagePath CurrentPath
		{
			// Replaces the breadcrumb items with the path's local names. A null value throws.
			set { m_currentPath.Items = value.LocalNames.ToArray(); }
		}

		/// <summary>
		/// Win32 key-down message codes. WM_SYSKEYDOWN is the one that arrives while Alt is held.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Keys.LButton | Keys.MButton | Keys.Space is 0x01 | 0x04 | 0x20 = 0x25, which equals
			// Keys.Left, so the check below matches Alt+Left.
			if(msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
			{
				// Alt+Left and Alt+Backspace navigate one level up
				if(keyData == (Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt) || keyData == (Keys.Back | Keys.Alt))
				{
					// The start page is the top of the path, so no step back is taken there.
					if(!(CurrentPage is StartPage))
						Mediator.GoBack(1);
				}
			}
			// The key always goes on to the base handler, even after GoBack.
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public void SetValidationError(string error)
		{
			m_errorControl.ErrorText = error;
		}

		/// <summary>
		/// Receives all navigation and validation calls from this form. The handlers dereference
		/// it, so it must be assigned before the user interacts.
		/// </summary>
		internal RestConfigurationEditMediator Mediator
		{
			get { return m_mediator; }
			set { m_mediator = value; }
		}
		private RestConfigurationEditMediator m_mediator;
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Windows form designer code
		/// <summary>
		/// Required for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			m_pagesArea = new System.Windows.Forms.Panel();
			this.m_okBtn = new System.Windows.Forms.Button();
			this.m_cancelBtn = new System.Windows.Forms.Button();
			this.m_currentPath = new ClickableBreadcrumb();
			this.m_fullRequestButton = new System.Windows.Forms.Button();
			this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_upBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_pagesArea
			// 
			m_pagesArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			m_pagesArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			m_pagesArea.Location = new System.Drawing.Point(13, 45);
			m_pagesArea.Name = "m_pagesArea";
			m_pagesArea.Padding = new System.Windows.Forms.Padding(5);
			m_pagesArea.Size = new System.Drawing.Size(619, 360);
			m_pagesArea.TabIndex = 1;
			// 
			// m_okBtn
			// 
			this.m_okBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_okBtn.Location = new System.Drawing.Point(546, 412);
			this.m_okBtn.Name = "m_okBtn";
			this.m_okBtn.Size = new System.Drawing.Size(88, 23);
			this.m_okBtn.TabIndex = 4;
			this.m_okBtn.Text = global::Language.InlineCSharpStrings.MsgBoxCancel;
			this.m_okBtn.UseVisualStyleBackColor = true;
			this.m_okBtn.Click += new System.EventHandler(this.OnCancelBtnClick);
			// 
			// m_cancelBtn
			// 
			this.m_cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.m_cancelBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_cancelBtn.Location = new System.Drawing.Point(13, 412);
			this.m_cancelBtn.Name = "m_cancelBtn";
			this.m_cancelBtn.Size = new System.Drawing.Size(88, 23);
			this.m_cancelBtn.TabIndex = 2;
			this.m_cancelBtn.Text = global::Language.InlineCSharpStrings.Help;
			this.m_cancelBtn.Click += new System.EventHandler(this.OnFullRequestClick);
			// 
			// m_currentPath
			// 
			this.m_currentPath.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right));
			this.m_currentPath.Location = new System.Drawing.Point(13, 10);
			this.m_currentPath.Name = "m_currentPath";
			this.m_currentPath.Size = new System.Drawing.Size(619, 26);
			this.m_currentPath.TabIndex = 0;
			this.m_currentPath.ItemClicked += delegate(int index)
												{
													Mediator.GoBack(index);
												};
			// 
			// m_fullRequestButton
			// 
			this.m_fullRequestButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_fullRequestButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_fullRequestButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_fullRequestButton.Location = new System.Drawing.Point(452, 412);
			this.m_fullRequestButton.Name = "m_fullRequestButton";
			this.m_fullRequestButton.Size = new System.Drawing.Size(88, 23);
			this.m_fullRequestButton.TabIndex = 3;
			this.m_fullRequestButton.Text = global::Language.InlineCSharpStrings.MsgBoxOk;
			this.m_fullRequestButton.Click += new System.EventHandler(this.OnOKBtnClick);
			// 
			// m_upBtn
			// 
			this.m_upBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.m_upBtn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_upBtn.Location = new System.Drawing.Point(358, 412);
			this.m_upBtn.Name = "m_upBtn";
			this.m_upBtn.Size = new System.Drawing.Size(88, 23);
			this.m_upBtn.TabIndex = 18;
			this.m_upBtn.Text = global::Language.InlineCSharpStrings.UpArrow;
			this.m_upBtn.Click += delegate(object sender, EventArgs args)
			{
				Mediator.GoBack(1);
			};
			// 
			// RestConfigurationEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(644, 443);
			this.Controls.Add(this.m_upBtn);
			this.Controls.Add(this.m_fullRequestButton);
			this.Controls.Add(this.m_currentPath);
			this.Controls.Add(this.m_cancelBtn);
			this.Controls.Add(this.m_okBtn);
			this.Controls.Add(m_pagesArea);
			this.MinimizeBox = false;
			this.Name = "RestConfigurationEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = global::Language.InlineCSharpStrings.MsgBoxCaptionCustomRestConfig;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel m_pagesArea;
		private System.Windows.Forms.Button m_okBtn;
		private System.Windows.Forms.Button m_cancelBtn;
		private ClickableBreadcrumb m_currentPath;
		private Label m_loadingErrorArea;
		/// <summary>
		/// Shows validation text under the pages. Cleared on every page switch.
		/// </summary>
		private DialogErrorControl m_errorControl;
		private Button m_fullRequestButton;
		private ToolTip m_toolTip;
		private Button m_upBtn;
		#endregion
	}
}
