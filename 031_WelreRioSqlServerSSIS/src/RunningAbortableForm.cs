/*
 * Shows a small waiting box with a spinning arc and a cancel button while some work runs. A 50 ms
 * timer moves the arc 10 degrees per tick and repaints a double-buffered panel, so one full turn
 * takes 36 ticks, about 1.8 s. The cancel button runs the abort callback. After the form closes,
 * the aborted callback is queued with BeginInvoke and the timer is disposed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    sealed class RunningAbortableForm : Form
    {
        private IContainer components = null;

        private readonly System.Action _onAbortAction;
        private readonly Timer _spinTimer;
        private float _angle;

        public RunningAbortableForm(System.Action onAbortAction, System.Action onAbortedAction, string title)
        {
            _spinTimer = new Timer();
            InitializeComponent();
            _onAbortAction = onAbortAction;
            Text = title;

            _spinTimer.Interval = 50;
            _spinTimer.Tick += OnTimerTick;
            _spinTimer.Start();

            // The handler sets DialogResult to OK and then calls the abort callback, which may be
            // null.
            _buttonAbort.Click += (_, __) =>
            {
                DialogResult = DialogResult.OK;
                _onAbortAction?.Invoke();
            };
            FormClosed += (_, __) =>
            {
                // BeginInvoke queues the callback on the form's message loop instead of running it
                // inside the close event.
                BeginInvoke(onAbortedAction);
                _spinTimer.Dispose();
            };

            HighDpiHelper.ScaleByDpi(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._buttonAbort = new System.Windows.Forms.Button();
            this._labelText = new System.Windows.Forms.Label();
            this._waitingControl = new BufferedPanel();
            this.SuspendLayout();
            // 
            // _buttonAbort
            // 
            this._buttonAbort.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonAbort.Location = new System.Drawing.Point(167, 38);
            this._buttonAbort.Name = "_buttonAbort";
            this._buttonAbort.Size = new System.Drawing.Size(79, 26);
            this._buttonAbort.TabIndex = 1;
            this._buttonAbort.Text = UtilsUI.STR_BTN_CANCEL;
            this._buttonAbort.UseVisualStyleBackColor = true;
            //
            // _labelText
            //
            this._labelText.AutoSize = true;
            this._labelText.Location = new System.Drawing.Point(72, 16);
            this._labelText.Name = "_labelText";
            this._labelText.Size = new System.Drawing.Size(82, 13);
            this._labelText.TabIndex = 0;
            this._labelText.Text = UtilsUI.STR_BTN_WAIT;
            //
            // _waitingControl
            //
            this._waitingControl.BackColor = Color.Transparent;
            this._waitingControl.Location = new System.Drawing.Point(10, 8);
            this._waitingControl.Name = "_waitingControl";
            this._waitingControl.Size = new System.Drawing.Size(56, 54);
            this._waitingControl.TabIndex = 2;
            this._waitingControl.Paint += (object sender, PaintEventArgs e) =>
            {
                var g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                int margin = 4;
                float lineWidth = 9;

                var rect = new Rectangle(margin, margin,
                    _waitingControl.Width - margin * 2, _waitingControl.Height - margin * 2);

                using (var grayPen = new Pen(Color.FromArgb(50, 100, 100, 100), lineWidth))
                    g.DrawEllipse(grayPen, rect);

                using (var bluePen = new Pen(Color.FromArgb(255, 0, 100, 177), lineWidth))
                {
                    bluePen.StartCap = LineCap.Round;
                    bluePen.EndCap = LineCap.Round;
                    g.DrawArc(bluePen, rect, _angle, 50);
                }
            };
            //
            // RunningAbortableForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(5F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonAbort;
            this.ClientSize = new System.Drawing.Size(251, 69);
            this.ControlBox = false;
            this.Controls.Add(this._labelText);
            this.Controls.Add(this._buttonAbort);
            this.Controls.Add(this._waitingControl);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunningAbortableForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RunningAbortableForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnTimerTick(object sender, System.EventArgs e)
        {
            // The modulo keeps the start angle between 0 and 350. Refresh repaints the panel at
            // once instead of waiting for a later paint.
            _angle = (_angle + 10) % 360;
            _waitingControl.Refresh();
        }

        private System.Windows.Forms.Button _buttonAbort;
        private System.Windows.Forms.Label _labelText;
        private BufferedPanel _waitingControl;

        class BufferedPanel : Panel
        {
            public BufferedPanel()
            {
                this.DoubleBuffered = true;
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                this.UpdateStyles();
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                // The panel's Transparent back color is ignored. The background is cleared to the
                // parent's color, or to the system control color when the panel has no parent.
                var c = this.Parent != null ? this.Parent.BackColor : SystemColors.Control;
                e.Graphics.Clear(c);
            }
        }
    }
}
