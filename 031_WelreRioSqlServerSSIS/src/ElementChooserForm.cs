/*
 * A modal dialog that binds the given list of names to a drop-down the user cannot type into and
 * returns the selected name. Its OK button sets DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class ElementChooserForm : Form
	{
		private System.ComponentModel.IContainer components;

		private ComboBox elementComboBox;

		private Button okButton;

		private Label elementLabel;

		public string ElementName
		{
			get
			{
				return (string)elementComboBox.SelectedItem;
			}
		}

		public ElementChooserForm(List<string> elementNames)
		{
			InitializeComponent();
			elementComboBox.DataSource = elementNames;
			Shown += OnShown;
		}

		private void OnShown(object sender, EventArgs e)
		{
			// This runs once the form is shown, after font scaling, so the height stays fixed and
			// the width can grow to ten times its starting size.
			MinimumSize = new Size(Width, Height);
			MaximumSize = new Size(Width * 10, Height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			elementComboBox = new ComboBox();
			okButton = new Button();
			elementLabel = new Label();
			SuspendLayout();
			elementComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			elementComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			elementComboBox.FormattingEnabled = true;
			elementComboBox.Location = new Point(128, 14);
			elementComboBox.Margin = new Padding(4, 5, 4, 5);
			elementComboBox.Name = i.S.A.ha(-1439934787);
			elementComboBox.Size = new Size(403, 21);
			elementComboBox.TabIndex = 0;
			okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(456, 45);
			okButton.Margin = new Padding(4, 5, 4, 5);
			okButton.Name = i.S.A.ha(-1439899611);
			okButton.Size = new Size(75, 23);
			okButton.TabIndex = 1;
			okButton.Text = i.S.A.ha(-1439903938);
			okButton.UseVisualStyleBackColor = true;
			elementLabel.AutoSize = true;
			elementLabel.Location = new Point(13, 17);
			elementLabel.Margin = new Padding(4, 0, 4, 0);
			elementLabel.Name = i.S.A.ha(-1439934831);
			elementLabel.Size = new Size(107, 13);
			elementLabel.TabIndex = 2;
			elementLabel.Text = i.S.A.ha(-1439934749);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(544, 82);
			base.Controls.Add(elementLabel);
			base.Controls.Add(okButton);
			base.Controls.Add(elementComboBox);
			base.Margin = new Padding(4, 5, 4, 5);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = i.S.A.ha(-1439934722);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			Text = i.S.A.ha(-1439934761);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
