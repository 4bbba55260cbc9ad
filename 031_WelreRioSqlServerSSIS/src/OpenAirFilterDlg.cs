/*
 * Modal dialog for editing free filter text. It has a formula edit box and a fixed list of symbol
 * tokens that can be dragged out with the mouse. The caller sets Filter, and optionally Variables,
 * shows the form, and reads Filter after OK. OnLoad copies Filter into the edit box, and the OK
 * handler copies the text back before closing. Cancel closes without writing, so Filter keeps the
 * value it was given.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.vendor.example/ssis/openair-source")]
	internal sealed class OpenAirFilterDlg : BaseForm
	{
		/// <summary>
		/// Backing store for Filter. It is read on load and written only by the OK handler.
		/// </summary>
		private string mstrFilter;
		public string[] FieldsList;

		#region Windows Form Designer generated code

        private Label labelFields;
        private ListBox listBoxFields;
        private Button btnHelp;
        private Button btnOK;
		private Button btnCancel;
		private Label labelBottomLine;
		private EditBox editBoxFormula;
        #endregion

        /// <summary>
        /// InitializeData creates all controls here, so editBoxFormula exists before a caller can
        /// set Variables.
        /// </summary>
        public OpenAirFilterDlg() : base(Properties.Resources.Editor, Res.OpenAirSource.FilterBanner, OnLoadHandling.AutoScale)
		{
			InitializeData();
        }

		#region Properties

		public string Filter
		{
			get
			{
				return mstrFilter;
			}
			set
			{
				mstrFilter = value;
			}
		}

		/// <summary>
		/// Write-only; it forwards the names to the edit box, which decides how to use them.
		/// </summary>
		public string[] Variables
		{
			set
			{
				editBoxFormula.Variables = value;
			}
		}

		#endregion

		/// <summary>
		/// Creates and lays out every control on the form. Layout stays suspended until the end so
		/// that the positions are applied together.
		/// </summary>
		private void InitializeData()
			{
            labelFields = new System.Windows.Forms.Label();
            listBoxFields = new System.Windows.Forms.ListBox();
            btnHelp = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            labelBottomLine = new System.Windows.Forms.Label();
            editBoxFormula = new EditBox();
            SuspendLayout();
            // 
            // labelFields
            // 
            labelFields.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            labelFields.AutoSize = true;
            labelFields.Location = new System.Drawing.Point(325, 9);
            labelFields.Name = "labelFields";
            labelFields.Size = new System.Drawing.Size(35, 13);
            labelFields.TabIndex = 1;
            labelFields.Text = "&Fields:";
            // 
            // listBoxFields
            // 
            listBoxFields.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Right)));
            listBoxFields.FormattingEnabled = true;
            listBoxFields.IntegralHeight = false;
            // The list holds only these fixed strings, and a drag carries the item's literal text.
            listBoxFields.Items.AddRange(new object[] { "_", "&", "?", "/", "$", "=", "^", "*", "(", ")", "+", "<>", ">", "<", "{", "}", "[", "]" });
            listBoxFields.Location = new System.Drawing.Point(325, 25);
            listBoxFields.Name = "listBoxFields";
            listBoxFields.Size = new System.Drawing.Size(146, 186);
            listBoxFields.TabIndex = 2;
            // Pressing a mouse button on an item starts a drag with that item's text.
            listBoxFields.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxFields_MouseDown);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            btnHelp.Location = new System.Drawing.Point(12, 229);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 4;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOK.Location = new System.Drawing.Point(316, 229);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 5;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // No DialogResult is set on this button, so the form closes only because btnOK_Click
            // sets one.
            btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            // The Cancel result closes the form without running any handler, leaving Filter
            // untouched.
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(397, 229);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // labelBottomLine
            // 
            labelBottomLine.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            labelBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            labelBottomLine.Location = new System.Drawing.Point(12, 222);
            labelBottomLine.Name = "labelBottomLine";
            labelBottomLine.Size = new System.Drawing.Size(460, 2);
            labelBottomLine.TabIndex = 3;
            // 
            // editBoxFormula
            // 
            editBoxFormula.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            editBoxFormula.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            editBoxFormula.Format = "Format";
            editBoxFormula.Location = new System.Drawing.Point(12, 12);
            editBoxFormula.MinimumSize = new System.Drawing.Size(300, 120);
            editBoxFormula.Name = "editBoxFormula";
            editBoxFormula.ShowFormat = true;
            editBoxFormula.Size = new System.Drawing.Size(307, 199);
            editBoxFormula.TabIndex = 0;
            // 
            // OpenAirFilterDlg
            // 
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 264);
            Controls.Add(editBoxFormula);
            Controls.Add(labelBottomLine);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnHelp);
            Controls.Add(labelFields);
            Controls.Add(listBoxFields);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 310);
            this.Name = "OpenAirFilterDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Res.OpenAirSource.FilterTitle;
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after the caller has set Filter but before the form is shown, so the edit box
			// opens with the current value.
			editBoxFormula.Text = Filter;
		}

		#region Event handlers

		/// <summary>
		/// Copies the text before setting the result, because setting DialogResult on a modal form
		/// closes it.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
        {
			Filter = editBoxFormula.Text;
			DialogResult = DialogResult.OK;
		}

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

		private void listBoxFields_MouseDown(object sender, MouseEventArgs e)
		{
			// IndexFromPoint returns NoMatches when the press falls below the last item, and then
			// no drag starts. DragDropEffects.All lets the drop target choose the effect.
			int index = this.listBoxFields.IndexFromPoint(e.X, e.Y);
			if (index != ListBox.NoMatches)
				base.DoDragDrop(this.listBoxFields.Items[index], DragDropEffects.All);
		}
		#endregion
	}
}
