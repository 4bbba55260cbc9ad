/*
 * Shows execution log events from a WelreRio.Rest connection in a grid, one row per event. Each
 * row holds the time, a session name, the message, and two copies of the context cut to 200 and
 * 1000 characters. Selecting a row fills the lower text box with the message and the longer
 * context. A nested tracker names each row's session as design-time or a numbered preview, driven
 * by SetPreviewInProgress calls. The form listens to one connection at a time and drops its
 * handler on dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.IntegrationServices.Graph.Runtime;
using Microsoft.DataTransformationServices.Controls;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class EventLogPage : Form
	{
		WelreRio.Rest.IConnection connection;

		private IContainer components;
		private DataGridView logGrid;
		private GroupBox contextGroupBox;
		private TextBox contextTextBox;
		private SplitContainer splitContainer;
		private Label title;
		private DataGridViewTextBoxColumn TimeColumn;
		private DataGridViewTextBoxColumn SessionColumn;
		private DataGridViewTextBoxColumn ContextTextColumn;
		private DataGridViewTextBoxColumn ShortContextTextColumn;
		private DataGridViewTextBoxColumn FullContextTextColumn;

		readonly LoggingSessionTracker loggingSessionTracker = new LoggingSessionTracker();

		public EventLogPage()
		{
			InitializeComponent();
			TimeColumn.DefaultCellStyle.Format = Strings.Date24HourFormat;
		}

		public void SubscribeToExecutionLogEvents(WelreRio.Rest.IConnection connection)
		{
			// Drops the handler from any earlier connection so that its events stop adding rows
			// here.
			UnsubscribeFromExecutionLogEvents();

			connection.OnExecutionLogEvent += new WelreRio.Rest.ExecutionLogEventHandler(Connection_OnExecutionLogEvent);

			this.connection = connection;
		}

		public void SetPreviewInProgress(bool previewInProgress)
		{
			loggingSessionTracker.SetPreviewInProgress(previewInProgress);
		}

		public string HeadingText
		{
			get { return title.Text; }
			set { title.Text = value; }
		}

		public void HideContextColumn()
		{
			// Index 1 is SessionColumn, given the order in which InitializeComponent adds the
			// columns.
			logGrid.Columns[1].Visible = false;
		}

		public void Clear()
		{
			logGrid.Rows.Clear();
		}

		public bool IsEmpty
		{
			get { return logGrid.Rows.Count == 0; }
		}

		private void Connection_OnExecutionLogEvent(String message, String context)
		{
			// Values go in column order, so the message lands in ContextTextColumn and the
			// 1000-character context in the hidden FullContextTextColumn.
			logGrid.Rows.Add(new object[]{
				DateTime.Now,
				loggingSessionTracker.CurrentSessionName,
				message,
				ConvertToOneLineLimitLength(context, 200), 
				ConvertToOneLineLimitLength(context, 1000)});
		}

		private static string ConvertToOneLineLimitLength(string str, int length)
		{
			// Truncates before stripping newlines, so a 250-character context with limit 200
			// becomes its first 197 characters plus Strings.ThreeDots, and it may shrink further
			// once line breaks are removed.
			if (str.Length > length)
				str = str.Substring(0, length - 3) + Strings.ThreeDots;

			// remove carret returns
			str = str.Replace(Environment.NewLine, string.Empty);

			return str;
		}

		private void UnsubscribeFromExecutionLogEvents()
		{
			// remove the event handler from the previously connected connection object
			if (connection != null)
			{
				// A new delegate for the same method and target compares equal, so this removes
				// the one added in SubscribeToExecutionLogEvents.
				connection.OnExecutionLogEvent -= new WelreRio.Rest.ExecutionLogEventHandler(Connection_OnExecutionLogEvent);
			}
		}

		private void logGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			// CurrentRow is null when the grid has no current cell, for example after Clear.
			if (logGrid.CurrentRow == null)
				return;

			contextTextBox.Text = string.Format("SSIS package \"{0}\":{1}{2}", logGrid.CurrentRow.Cells[ContextTextColumn.Index].Value, Environment.NewLine, logGrid.CurrentRow.Cells[FullContextTextColumn.Index].Value);
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribe from execution log events
			if (disposing)
				UnsubscribeFromExecutionLogEvents();

			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
			this.logGrid = new DataGridView();
			this.contextGroupBox = new GroupBox();
			this.contextTextBox = new TextBox();
			this.splitContainer = new SplitContainer();
			this.title = new Label();
			this.TimeColumn = new DataGridViewTextBoxColumn();
			this.SessionColumn = new DataGridViewTextBoxColumn();
			this.ContextTextColumn = new DataGridViewTextBoxColumn();
			this.ShortContextTextColumn = new DataGridViewTextBoxColumn();
			this.FullContextTextColumn = new DataGridViewTextBoxColumn();
			((ISupportInitialize)this.logGrid).BeginInit();
			this.contextGroupBox.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// logGrid
			// 
			this.logGrid.AllowUserToAddRows = false;
			this.logGrid.AllowUserToDeleteRows = false;
			this.logGrid.AllowUserToResizeRows = false;
			alternatingRowsStyle.BackColor = SystemColors.Info;
			this.logGrid.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
			this.logGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.logGrid.Columns.AddRange(new DataGridViewColumn[] {
				this.TimeColumn,
				this.SessionColumn,
				this.ContextTextColumn,
				this.ShortContextTextColumn,
				this.FullContextTextColumn});
			this.logGrid.Dock = DockStyle.Fill;
			this.logGrid.Location = new Point(0, 0);
			this.logGrid.Name = "logGrid";
			this.logGrid.ReadOnly = true;
			this.logGrid.RowHeadersVisible = false;
			this.logGrid.Size = new Size(638, 217);
			this.logGrid.TabIndex = 1;
			this.logGrid.CurrentCellChanged += new EventHandler(this.logGrid_CurrentCellChanged);
			// 
			// contextGroupBox
			// 
			this.contextGroupBox.Controls.Add(this.contextTextBox);
			this.contextGroupBox.Dock = DockStyle.Fill;
			this.contextGroupBox.Location = new Point(0, 0);
			this.contextGroupBox.Margin = new Padding(0, 3, 0, 0);
			this.contextGroupBox.Name = "contextGroupBox";
			this.contextGroupBox.Size = new Size(638, 233);
			this.contextGroupBox.TabIndex = 2;
			this.contextGroupBox.TabStop = false;
			this.contextGroupBox.Text = Strings.EventLog_ContextGroupText;
			// 
			// contextTextBox
			// 
			this.contextTextBox.Dock = DockStyle.Fill;
			this.contextTextBox.Location = new Point(3, 17);
			this.contextTextBox.Multiline = true;
			this.contextTextBox.Name = "contextTextBox";
			this.contextTextBox.ReadOnly = true;
			this.contextTextBox.ScrollBars = ScrollBars.Vertical;
			this.contextTextBox.Size = new Size(632, 213);
			this.contextTextBox.TabIndex = 0;
			// 
			// splitContainer
			// 
			this.splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.splitContainer.Location = new Point(0, 30);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = Orientation.Horizontal;
			this.splitContainer.Panel1.Controls.Add(this.logGrid);
			this.splitContainer.Panel2.Controls.Add(this.contextGroupBox);
			this.splitContainer.Size = new Size(638, 454);
			this.splitContainer.SplitterDistance = 217;
			this.splitContainer.TabIndex = 3;
			// 
			// title
			// 
			this.title.AutoSize = true;
			this.title.Location = new Point(3, 6);
			this.title.Name = "title";
			this.title.Size = new Size(595, 13);
			this.title.TabIndex = 4;
			this.title.Text = Strings.EventLog_HeadingText;
			// 
			// TimeColumn
			// 
			this.TimeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this.TimeColumn.HeaderText = Strings.EventLog_TimeHeader;
			this.TimeColumn.Name = "TimeColumn";
			this.TimeColumn.ReadOnly = true;
			this.TimeColumn.Width = 54;
			// 
			// SessionColumn
			// 
			this.SessionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this.SessionColumn.HeaderText = Strings.EventLog_SessionHeader;
			this.SessionColumn.Name = "SessionColumn";
			this.SessionColumn.ReadOnly = true;
			this.SessionColumn.Width = 71;
			// 
			// ContextTextColumn
			// 
			this.ContextTextColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this.ContextTextColumn.HeaderText = Strings.EventLog_ContextHeader;
			this.ContextTextColumn.Name = "ContextTextColumn";
			this.ContextTextColumn.ReadOnly = true;
			this.ContextTextColumn.Width = 60;
			// 
			// ShortContextTextColumn
			// 
			this.ShortContextTextColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ShortContextTextColumn.HeaderText = Strings.EventLog_MessageHeader;
			this.ShortContextTextColumn.Name = "ShortContextTextColumn";
			this.ShortContextTextColumn.ReadOnly = true;
			// 
			// FullContextTextColumn
			// 
			this.FullContextTextColumn.HeaderText = string.Empty;
			this.FullContextTextColumn.Name = "FullContextTextColumn";
			this.FullContextTextColumn.ReadOnly = true;
			this.FullContextTextColumn.Visible = false;
			// 
			// EventLogPage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(637, 482);
			this.Controls.Add(this.title);
			this.Controls.Add(this.splitContainer);
			this.Font = new Font(Strings.EventLog_FontName, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "EventLogPage";
			this.ShowIcon = false;
			this.Text = Strings.EventLog_Title;
			((ISupportInitialize)this.logGrid).EndInit();
			this.contextGroupBox.ResumeLayout(false);
			this.contextGroupBox.PerformLayout();
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private sealed class LoggingSessionTracker
		{
			private bool previewInProgress;
			private int previewCount;

			internal void SetPreviewInProgress(bool previewInProgress)
			{
				this.previewInProgress = previewInProgress;

				// Counts each call with true, so the first preview is numbered 1; a call with
				// false keeps the count and switches back to the design-time name.
				if (previewInProgress)
					previewCount++;
			}

			internal string CurrentSessionName
			{
				get
				{
					return !previewInProgress ?
						Strings.EventLog_DesigntimeSession :
						string.Format(Strings.EventLog_PreviewSessionNumberFormat, previewCount);
				}
			}
		}
	}
}
