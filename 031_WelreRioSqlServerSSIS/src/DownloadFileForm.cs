/*
 * Downloads a URL to a local file while a modal dialog shows progress, speed and size.
 * DownloadFile is the entry point: it downloads into a side file through StartDownload, then shows
 * the dialog and blocks until it closes. Once the download finishes, the completion handler sets
 * the result and closes the form. The side file is then moved onto the target on success or
 * deleted otherwise. StartDownload must run before the form can be closed or cancelled, because it
 * creates the client those handlers use.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Shows the progress of a file download.
	/// </summary>
	public class DownloadFileForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		string target;
		/// <summary>
		/// Created by StartDownload; the Cancel button and FormClosing call it without a null
		/// check.
		/// </summary>
		WebClient client;
		/// <summary>
		/// Started just before the transfer begins and reset on completion; its elapsed time is the
		/// divisor for the speed shown.
		/// </summary>
		Stopwatch stopWatch;

		public DownloadFileForm()
		{
			InitializeComponent();
		}
		#region Windows Form Designer generated code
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
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(13, 13);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(275, 23);
			this.progressBar.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(13, 43);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(275, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Downloading, this process may take a few minutes...";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(13, 70);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(275, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "0";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 97);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(275, 23);
			this.label3.TabIndex = 3;
			this.label3.Text = "0";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(213, 125);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DownloadFileForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(300, 160);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 199);
			this.Name = "_DownloadFileForm";
			this.ShowIcon = false;
			this.Text = "Downloading...";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Download file from url to file target, show the progress form
		/// </summary>
		public static bool DownloadFile(Form owner, string url, string target, string formTitle)
		{
			using (var frm = new DownloadFileForm())
			{
				// The old target is removed up front, so after a failed or cancelled download no
				// file is left at the target path.
				if (File.Exists(target))
					File.Delete(target);

				frm.Text = formTitle;
				frm.Owner = owner;
				frm.CenterToParent();

				// For example, "data.zip" downloads to "data.zip.__download", so the target only
				// appears once the transfer has completed.
				var file = target + ".__download";
				frm.StartDownload(url, file);
				// Only the completion handler sets DialogResult.OK. Cancelling or an error closes
				// the dialog with another result.
				var retVal = frm.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK;
				if (retVal)
					File.Move(file, target);
				else
				{
					if (File.Exists(file))
						File.Delete(file);
				}

				return retVal;
			}
		}

		/// <summary>
		/// Start download, show the progress while the file is downloading
		/// </summary>
		/// <param name="url">File to download</param>
		/// <param name="target">Path to local file</param>
		public void StartDownload(string url, string target)
		{
			this.target = target;
			client = new WebClient();
			stopWatch = new Stopwatch();
			client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
			client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);

			var uri = new Uri(url);
			stopWatch.Start();
			client.DownloadFileAsync(uri, target);
			this.FormClosing += DownloadFileForm_FormClosing;
		}

		void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			stopWatch.Reset();
			// Cancellation closes silently. Any other failure shows the error first, and in both
			// cases DialogResult stays non-OK.
			if (!e.Cancelled && e.Error == null)
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			else if (!e.Cancelled)
				UtilsUI.ShowException("File download error", e.Error);

			client.Dispose();
			this.Close();
		}

		void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			// Bytes are integer-divided by 1024 before the division by seconds. For example,
			// 2,097,152 bytes after 4 s gives 2048 / 4 = "512.000 KB/s".
			this.label3.Text = string.Format("{0:0.0} KB/s", (e.BytesReceived / 1024 / stopWatch.Elapsed.TotalSeconds).ToString("0.000"));
			this.progressBar.Value = e.ProgressPercentage;
			this.label2.Text = e.ProgressPercentage.ToString()+ "%";
			// For example, 5,242,880 of 10,485,760 bytes shows "Downloaded 5.000M of 10.000M".
			this.label1.Text = string.Format("Downloaded {0}M of {1}M", (e.BytesReceived / 1024.0 / 1024).ToString("0.000"), (e.TotalBytesToReceive / 1024.0 / 1024).ToString("0.000"));
		}

		void DownloadFileForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// While the transfer runs, closing cancels it and waits; the completion handler then
			// closes the form once the file is released.
			if (this.client.IsBusy)
			{
				this.client.CancelAsync();
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The button's DialogResult also starts a close, which FormClosing holds off until the
		/// cancelled completion event closes the form.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.client.CancelAsync();
		}
	}
}
