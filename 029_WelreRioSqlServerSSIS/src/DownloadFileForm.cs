/*
 * Shows a modal progress dialog while a WebClient downloads a URL into a sibling ".download" file,
 * then renames that file to the target on success or deletes it otherwise. DownloadFile starts the
 * asynchronous transfer through StartDownload and then blocks in ShowDialog. The progress handler
 * updates the bar and labels. The completion handler sets DialogResult to OK only when the
 * transfer neither failed nor was cancelled, and it is what closes the form. Cancel and the close
 * box only request cancellation, so completion still runs before the dialog goes away.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class DownloadFileForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ProgressBar progressBar;
        private Label lDownloadProgress;
        private Label lDownloadBytes;
        private Label lDownloadSpeed;
        private Button bCancel;
        private string target;
        private WebClient client;
        private Stopwatch watch;

        public DownloadFileForm()
        {
            this.InitializeComponent();
        }

        public static bool DownloadFile(
          Form owner,
          string url,
          string target,
          string formTitle)
        {
            using (DownloadFileForm downloadFileForm = new DownloadFileForm())
            {
                // The old target is removed first because File.Move below throws if the
                // destination already exists.
                if (File.Exists(target))
                    File.Delete(target);
                downloadFileForm.Text = formTitle;
                downloadFileForm.Owner = (Form)owner;
                downloadFileForm.CenterToParent();
                // For example, "C:\d\a.zip" downloads into "C:\d\a.zip.download", so the target
                // name only appears once the data is complete.
                string target1 = target + ".download";
                // The transfer is started before the dialog is shown, and ShowDialog then returns
                // only after DownloadFileCompleted closes the form.
                downloadFileForm.StartDownload(url, target1);
                // DialogResult.OK is set only in DownloadFileCompleted, so any error, cancel or
                // close counts as failure here.
                bool flag = downloadFileForm.ShowDialog((IWin32Window)owner) == DialogResult.OK;
                if (flag)
                    File.Move(target1, target);
                else if (File.Exists(target1))
                    File.Delete(target1);
                return flag;
            }
        }

        public void StartDownload(string url, string target)
        {
            this.target = target;
            this.client = new WebClient();
            this.watch = new Stopwatch();
            this.client.DownloadFileCompleted += new AsyncCompletedEventHandler(this.DownloadFileCompleted);
            this.client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.DownloadProgressChanged);
            Uri address = new Uri(url);
            // The stopwatch starts just before the request, so the speed figure is averaged over
            // the whole transfer so far.
            this.watch.Start();
            this.client.DownloadFileAsync(address, target);
            // The closing handler reads client, so it is attached only after client has been
            // assigned.
            this.FormClosing += new FormClosingEventHandler(this.DownloadFileForm_FormClosing);
        }

        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs args)
        {
            this.watch.Reset();
            // A cancelled transfer closes quietly without setting OK, while a failed one first
            // reports its error.
            if (!args.Cancelled && args.Error == null)
                this.DialogResult = DialogResult.OK;
            else if (!args.Cancelled)
                UtilsUI.ShowException("Error while downloading file.", args.Error);
            this.client.Dispose();
            // The client is no longer busy at this point, so DownloadFileForm_FormClosing lets
            // this close go through.
            this.Close();
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs args)
        {
            // The label shows whole kilobytes received divided by elapsed seconds. For example,
            // 2,097,152 bytes after 4 s gives 2048 / 4, so "512" is shown.
            this.lDownloadSpeed.Text = string.Format("Speed: {0} kbit/s", (object)(args.BytesReceived / 1024L / this.watch.Elapsed.TotalSeconds).ToString("N0"));
            this.progressBar.Value = args.ProgressPercentage;
            this.lDownloadProgress.Text = args.ProgressPercentage.ToString() + "%";
            // Both values are truncated by integer division, so 1,572,864 of 5,242,880 bytes shows
            // "1 / 5".
            this.lDownloadBytes.Text = string.Format("{0} / {1} mb", (object)(args.BytesReceived / 1024L / 1024L).ToString("N0"), (object)(args.TotalBytesToReceive / 1024L / 1024L).ToString("N0"));
        }

        /// <summary>
        /// This only requests cancellation, and DownloadFileCompleted later closes the form with
        /// Cancelled set.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e) => this.client.CancelAsync();

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// bCancel keeps DialogResult None, so clicking it does not close the dialog by itself.
        /// Closing is left to the completion handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.lDownloadProgress = new Label();
            this.lDownloadBytes = new Label();
            this.lDownloadSpeed = new Label();
            this.bCancel = new Button();
            this.SuspendLayout();
            this.progressBar.Location = new Point(13, 13);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(275, 23);
            this.progressBar.TabIndex = 0;
            this.lDownloadBytes.Location = new Point(13, 43);
            this.lDownloadBytes.Name = "lDownloadBytes";
            this.lDownloadBytes.Size = new Size(275, 23);
            this.lDownloadBytes.TabIndex = 1;
            this.lDownloadBytes.Text = "0/0 mb";
            this.lDownloadBytes.TextAlign = ContentAlignment.MiddleCenter;
            this.lDownloadProgress.Location = new Point(13, 70);
            this.lDownloadProgress.Name = "lDownloadProgress";
            this.lDownloadProgress.Size = new Size(275, 23);
            this.lDownloadProgress.TabIndex = 2;
            this.lDownloadProgress.Text = "0%";
            this.lDownloadProgress.TextAlign = ContentAlignment.MiddleCenter;
            this.lDownloadSpeed.Location = new Point(13, 97);
            this.lDownloadSpeed.Name = "lDownloadSpeed";
            this.lDownloadSpeed.Size = new Size(275, 23);
            this.lDownloadSpeed.TabIndex = 3;
            this.lDownloadSpeed.Text = "Speed: 0 kbit/s";
            this.lDownloadSpeed.TextAlign = ContentAlignment.MiddleCenter;
            this.bCancel.DialogResult = DialogResult.None;
            this.bCancel.Location = new Point(213, 125);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 23);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new EventHandler(this.bCancel_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(300, 160);
            this.Controls.Add((Control)this.bCancel);
            this.Controls.Add((Control)this.lDownloadSpeed);
            this.Controls.Add((Control)this.lDownloadProgress);
            this.Controls.Add((Control)this.lDownloadBytes);
            this.Controls.Add((Control)this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(200, 199);
            this.Name = "DownloadFileForm";
            this.ShowIcon = false;
            this.Text = "Download.";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// While the transfer runs, closing (title bar X) cancels it and waits; the close from
        /// DownloadFileCompleted then passes through once the file is released.
        /// </summary>
        private void DownloadFileForm_FormClosing(
          object sender,
          FormClosingEventArgs e)
        {
            if (!this.client.IsBusy)
                return;
            this.client.CancelAsync();
            e.Cancel = true;
        }
    }
}
