/*
 * A data-flow editor page that shows preview rows in a read-only, auto-sizing grid. It fills
 * nothing itself: LoadData raises LoadPreview so that a subscriber can fill Grid, and only then
 * runs the base page's loading.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Page that displays preview data in a grid.
	/// </summary>
	internal class PreviewPage : BaseDataFlowComponentPage
	{
		#region Events

		/// <summary>
		/// Raised with null EventArgs each time LoadData runs; nothing happens if there are no
		/// subscribers.
		/// </summary>
		public event EventHandler LoadPreview;

		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.DataGridView grid;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PreviewPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Exposed so LoadPreview handlers can set the grid's rows and columns.
		/// </summary>
		public DataGridView Grid
		{
			get
			{
				return this.grid;
			}
		}

		protected override void LoadData()
		{
			if (LoadPreview != null)
			{
				LoadPreview(this, null);
			}

			// Runs after the handlers, so the base loading sees the grid already filled.
			base.LoadData();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.grid = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// grid
			// 
			this.grid.AllowUserToAddRows = false;
			this.grid.AllowUserToDeleteRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
			this.grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(0, 0);
			this.grid.Name = "grid";
			this.grid.ReadOnly = true;
			this.grid.RowHeadersWidth = 60;
			this.grid.Size = new System.Drawing.Size(300, 200);
			this.grid.TabIndex = 1;
			// 
			// PreviewPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grid);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "PreviewPage";
			this.Size = new System.Drawing.Size(300, 200);
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
