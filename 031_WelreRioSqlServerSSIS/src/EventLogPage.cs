/*
 * Shows, in a grid, the execution log messages raised by one IConnection, and shows the selected
 * row's type and full message in a details box below. Each event adds a row with the local time
 * and a session name from LoggingSessionTracker, which counts preview runs as SetPreviewInProgress
 * is called. The page holds at most one subscription: subscribing again detaches the earlier
 * handler, and Dispose detaches it too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Rest;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class EventLogPage : Form
    {
        private readonly LoggingSessionTracker logSessionTracker = new LoggingSessionTracker();

        private IConnection subscribedConnection;
        private IContainer components;
        private DataGridView executionLogDataGrid;
        private GroupBox groupBoxPreviewDetails;
        private TextBox textBoxStatusDetails;
        private SplitContainer splitContainerDataGridStatusDetails;
        private Label label2;
        private DataGridViewTextBoxColumn TimestampColumn;
        private DataGridViewTextBoxColumn LoggingSessionName;
        private DataGridViewTextBoxColumn ContextColumn;
        private DataGridViewTextBoxColumn MessageShortColumn;
        private DataGridViewTextBoxColumn MessageColumn;

        public EventLogPage()
        {
            InitializeComponent();

            // Shows timestamps down to the millisecond.
            TimestampColumn.DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss.fff";
        }

        public void SubscribeToExecutionLogEvents(IConnection connection)
        {
            // Detaching first means a second call, even with the same connection, doesn't leave
            // two handlers adding duplicate rows.
            UnsubscribeFromExecutionLogEvents();
            connection.OnExecutionLogEvent += AddExecutionLogEntry;
            this.subscribedConnection = connection;
        }

        public void SetPreviewInProgress(bool isInProgress)
        {
            logSessionTracker.SetPreviewInProgress(isInProgress);
        }

        public string HeadingText
        {
            get { return label2.Text; }
            set { label2.Text = value; }
        }

        public void HideContextColumn()
        {
            // Index 1 in the column order set up in InitializeComponent is the Logging Session
            // column.
            executionLogDataGrid.Columns[1].Visible = false;
        }

        public void Clear()
        {
            executionLogDataGrid.Rows.Clear();
        }

        public bool IsEmpty
        {
            get { return executionLogDataGrid.Rows.Count == 0; }
        }

        private void AddExecutionLogEntry(string logLevel, string message)
        {
            // The values follow the grid's column order. The visible message is cut to 200
            // characters, and the hidden MessageColumn keeps up to 1000 for the details box.
            executionLogDataGrid.Rows.Add(
                DateTime.Now,
                logSessionTracker.CurrentSessionName,
                logLevel,
                FormatCellValue(message, 200),
                FormatCellValue(message, 1000)
            );
        }

        /// <summary>
        /// A 250-character message with maxLength 200 becomes its first 197 characters plus "...",
        /// 200 in all. Newlines are removed after that, so the result can be shorter.
        /// </summary>
        private static string FormatCellValue(string message, int maxLength)
        {
            // truncate the message to fit in the grid cell if needed
            if (message.Length > maxLength)
            {
                message = message.Substring(0, maxLength - 3) + "...";
            }
            
            // remove all newlines since those show up as squares in the grid cell
            message = message.Replace(Environment.NewLine, string.Empty);

            return message;
        }

        private void UnsubscribeFromExecutionLogEvents()
        {
            if (this.subscribedConnection != null)
            {
                this.subscribedConnection.OnExecutionLogEvent -= AddExecutionLogEntry;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching here means the connection no longer holds a reference to this form
                // after disposal.
                UnsubscribeFromExecutionLogEvents();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// The CurrentCellChanged handler fills the details box as "Type: full message" from the
        /// hidden MessageColumn. It returns early when no row is current, for example after Clear.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.executionLogDataGrid = new System.Windows.Forms.DataGridView();
            this.groupBoxPreviewDetails = new System.Windows.Forms.GroupBox();
            this.textBoxStatusDetails = new System.Windows.Forms.TextBox();
            this.splitContainerDataGridStatusDetails = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.TimestampColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LoggingSessionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MessageShortColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MessageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.executionLogDataGrid)).BeginInit();
            this.groupBoxPreviewDetails.SuspendLayout();
            this.splitContainerDataGridStatusDetails.Panel1.SuspendLayout();
            this.splitContainerDataGridStatusDetails.Panel2.SuspendLayout();
            this.splitContainerDataGridStatusDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // executionLogDataGrid
            // 
            this.executionLogDataGrid.AllowUserToAddRows = false;
            this.executionLogDataGrid.AllowUserToDeleteRows = false;
            this.executionLogDataGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Info;
            this.executionLogDataGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.executionLogDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.executionLogDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TimestampColumn,
            this.LoggingSessionName,
            this.ContextColumn,
            this.MessageShortColumn,
            this.MessageColumn});
            this.executionLogDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.executionLogDataGrid.Location = new System.Drawing.Point(0, 0);
            this.executionLogDataGrid.Name = "executionLogDataGrid";
            this.executionLogDataGrid.ReadOnly = true;
            this.executionLogDataGrid.RowHeadersVisible = false;
            this.executionLogDataGrid.Size = new System.Drawing.Size(638, 217);
            this.executionLogDataGrid.TabIndex = 1;
            this.executionLogDataGrid.CurrentCellChanged += new System.EventHandler(
                (sender, args) =>
                {
                    if (this.executionLogDataGrid.CurrentRow == null)
                    {
                        return;
                    }

                    this.textBoxStatusDetails.Text = string.Format(
                        "{0}: {1}",
                        this.executionLogDataGrid.CurrentRow.Cells[ContextColumn.Index].Value,
                        this.executionLogDataGrid.CurrentRow.Cells[MessageColumn.Index].Value
                    );
                }
            );
            // 
            // groupBoxPreviewDetails
            // 
            this.groupBoxPreviewDetails.Controls.Add(this.textBoxStatusDetails);
            this.groupBoxPreviewDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxPreviewDetails.Location = new System.Drawing.Point(0, 0);
            this.groupBoxPreviewDetails.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.groupBoxPreviewDetails.Name = "groupBoxPreviewDetails";
            this.groupBoxPreviewDetails.Size = new System.Drawing.Size(638, 233);
            this.groupBoxPreviewDetails.TabIndex = 2;
            this.groupBoxPreviewDetails.TabStop = false;
            this.groupBoxPreviewDetails.Text = "Status Details";
            // 
            // textBoxStatusDetails
            // 
            this.textBoxStatusDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxStatusDetails.Location = new System.Drawing.Point(3, 17);
            this.textBoxStatusDetails.Multiline = true;
            this.textBoxStatusDetails.Name = "textBoxStatusDetails";
            this.textBoxStatusDetails.ReadOnly = true;
            this.textBoxStatusDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxStatusDetails.Size = new System.Drawing.Size(632, 213);
            this.textBoxStatusDetails.TabIndex = 0;
            // 
            // splitContainerDataGridStatusDetails
            // 
            this.splitContainerDataGridStatusDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerDataGridStatusDetails.Location = new System.Drawing.Point(0, 30);
            this.splitContainerDataGridStatusDetails.Name = "splitContainerDataGridStatusDetails";
            this.splitContainerDataGridStatusDetails.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerDataGridStatusDetails.Panel1
            // 
            this.splitContainerDataGridStatusDetails.Panel1.Controls.Add(this.executionLogDataGrid);
            // 
            // splitContainerDataGridStatusDetails.Panel2
            // 
            this.splitContainerDataGridStatusDetails.Panel2.Controls.Add(this.groupBoxPreviewDetails);
            this.splitContainerDataGridStatusDetails.Size = new System.Drawing.Size(638, 454);
            this.splitContainerDataGridStatusDetails.SplitterDistance = 217;
            this.splitContainerDataGridStatusDetails.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(595, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Information about all errors, warnings, information, and statistical messages enc" +
            "ountered during execution of the package is written to the Event Log.";
            // 
            // TimestampColumn
            // 
            this.TimestampColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.TimestampColumn.HeaderText = "Timestamp";
            this.TimestampColumn.Name = "TimestampColumn";
            this.TimestampColumn.ReadOnly = true;
            this.TimestampColumn.Width = 54;
            // 
            // LoggingSessionName
            // 
            this.LoggingSessionName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.LoggingSessionName.HeaderText = "Logging Session";
            this.LoggingSessionName.Name = "LoggingSessionName";
            this.LoggingSessionName.ReadOnly = true;
            this.LoggingSessionName.Width = 71;
            // 
            // ContextColumn
            // 
            this.ContextColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ContextColumn.HeaderText = "Type";
            this.ContextColumn.Name = "ContextColumn";
            this.ContextColumn.ReadOnly = true;
            this.ContextColumn.Width = 60;
            // 
            // MessageShortColumn
            // 
            this.MessageShortColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MessageShortColumn.HeaderText = "Message";
            this.MessageShortColumn.Name = "MessageShortColumn";
            this.MessageShortColumn.ReadOnly = true;
            // 
            // MessageColumn
            // 
            this.MessageColumn.HeaderText = "";
            this.MessageColumn.Name = "MessageColumn";
            this.MessageColumn.ReadOnly = true;
            this.MessageColumn.Visible = false;
            // 
            // EventLogPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(637, 482);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.splitContainerDataGridStatusDetails);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "EventLogPage";
            this.ShowIcon = false;
            this.Text = "Event Log";
            ((System.ComponentModel.ISupportInitialize)(this.executionLogDataGrid)).EndInit();
            this.groupBoxPreviewDetails.ResumeLayout(false);
            this.groupBoxPreviewDetails.PerformLayout();
            this.splitContainerDataGridStatusDetails.Panel1.ResumeLayout(false);
            this.splitContainerDataGridStatusDetails.Panel2.ResumeLayout(false);
            this.splitContainerDataGridStatusDetails.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The counter goes up only when a run starts, so after two runs, rows read "Preview
        /// Execution #2" while a run is in progress and "Preview Configuration" otherwise. Passing
        /// true twice in a row counts twice.
        /// </summary>
        private sealed class LoggingSessionTracker
        {
            private bool isPreviewInProgress;
            private int sessionCounter;

            internal void SetPreviewInProgress(bool isInProgress)
            {
                this.isPreviewInProgress = isInProgress;

                if (isInProgress)
                {
                    sessionCounter++;
                }
            }

            internal string CurrentSessionName
            {
                get
                {
                    return !isPreviewInProgress
                        ? "Preview Configuration"
                        : string.Format("Preview Execution #{0}", sessionCounter);
                }
            }
        }
    }
}
