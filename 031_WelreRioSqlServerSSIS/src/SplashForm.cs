/*
 * Shows a small Loading... window on its own UI thread while a caller's form loads, and closes it
 * on request. Show records the current foreground window and its screen rectangle, optionally
 * keeps the caller's form centered on that rectangle, and starts a thread that waits and then runs
 * the splash in its own message loop. Dismiss and DismissWithRestore set the shared shouldClose
 * flag under m_lockObject so a splash not yet created can skip showing, then queue
 * DestroySplashForm onto the caller's form thread, which closes the splash, clears the static
 * state and runs OnSplashClosed. All state is static, and Show declines to start another splash
 * while frmMain is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Microsoft.VisualStudio.OLE.Interop;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class SplashForm : System.Windows.Forms.Form
	{		
		public SplashForm()
		{
			InitializeComponent();
		}

		// this is a trick to pause the showing of the splash form until the vs editor has fully loaded
		public static bool LoadingVSEditor = false;

		// hook for the owner to receive notice of closure
		public static Action OnSplashClosed = null;

		#region Static Members

		[DllImport("user32.dll", EntryPoint = "GetForegroundWindow", CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Auto)]
		public static extern bool GetWindowRect(HandleRef hWnd, [In, Out] ref RECT lpRect);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr32(HandleRef hWnd, int nIndex, HandleRef dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, HandleRef dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetActiveWindow", CharSet = CharSet.Auto)]
		public static extern IntPtr SetActiveWindow(HandleRef hWnd);

		/// <summary>
		/// The caller's form; set from Show until DestroySplashForm, it is both the gate against a
		/// second Show and the thread the close is sent to.
		/// </summary>
		private static Form frmMain;
		private static SplashForm _splashForm;
		private static bool centerToParent;

		private static RECT parentSize;
        private static IntPtr parentWindowHandle;

		private static readonly object m_lockObject = new object();
		/// <summary>
		/// Read and written under m_lockObject, since the splash thread checks it while Dismiss
		/// sets it from the caller's thread.
		/// </summary>
		private static bool shouldClose;

		/// <summary>
		/// Index of the window's owner slot, passed to SetWindowLong in Dismiss.
		/// </summary>
		private static readonly int GWLP_HWNDPARENT = -8;

		public static IntPtr Show(Form frmMain, bool centerToParent = false)
		{
            parentWindowHandle = GetForegroundWindow();

			//if there are design time mulitple instances just bypass the rest... 
			if (Application.OpenForms.Count > 0 || SplashForm.frmMain != null )
			{
				// Still returns the foreground handle, so the caller can pass it to Restore.
				return parentWindowHandle; 
			}
			
			shouldClose = false;
			SplashForm.frmMain = frmMain;
			SplashForm.centerToParent = centerToParent;
			parentSize = new RECT();
			// The foreground window's screen rectangle is captured once here and used for every
			// later centering.
			GetWindowRect(new HandleRef(null, parentWindowHandle), ref parentSize);

			if (SplashForm.centerToParent)
			{
				SplashForm.frmMain.Location = getPonitToOwnerCenter(SplashForm.frmMain);
				// Each move of the caller's form re-centers it, until Dismiss removes this
				// handler.
				SplashForm.frmMain.LocationChanged += frmMain_LocationChanged ;
			}

			var t = new System.Threading.Thread(CreateSplashForm);
			t.Start();
            return parentWindowHandle;
		}
		
		public static void Dismiss()
		{
			if (frmMain == null)
				return;

			lock (m_lockObject)
				shouldClose = true;

			if (centerToParent)
			{
				SplashForm.frmMain.LocationChanged -= frmMain_LocationChanged;
				// Makes the foreground window captured in Show the owner of the caller's form.
				SetWindowLong(new HandleRef(SplashForm.frmMain, SplashForm.frmMain.Handle), GWLP_HWNDPARENT, new HandleRef(null, parentWindowHandle));
			}
			
			var t = new System.Threading.Thread(CloseSplashThread);
			t.Start();
		}

        public static void Restore(IntPtr windowHandle)
        {
            SetActiveWindow(new HandleRef(null, windowHandle));
        }

		// make sure we restore focus, when we close the splash form..
		public static void DismissWithRestore()
		{
			Form res = null;
			
			foreach (Form f in Application.OpenForms)
			{
				if (f as SplashForm != null)
				{
					res = f;
					break;
				}
			}

			if( res != null || frmMain != null)
			{
                Dismiss();
                if (parentWindowHandle != IntPtr.Zero) {
                    Restore(parentWindowHandle);
                }
            }
		}

		/// <summary>
		/// The splash runs its own message loop on this background thread, so the thread that
		/// owns frmMain is never blocked.
		/// </summary>
		private static void CreateSplashForm()
		{
			//avoid the splash if debugger is attached, because we cant get ownership over the window..
			if (System.Diagnostics.Debugger.IsAttached)
			{
				return;
			}
			// Waits one second first, so a splash dismissed within that time is never created;
			// after that it polls LoadingVSEditor every 50 ms.
			Thread.Sleep(1000);
			while (LoadingVSEditor)
			{
				Thread.Sleep(50);
			}
			lock (m_lockObject)
			{
				if (shouldClose)
					return;
			}

			SplashForm frm = new SplashForm();
			frm.Location = getPonitToOwnerCenter(frm);
			// A new hidden Form is the owner, so the splash is not owned by any window of the
			// caller's thread.
			frm.Owner = new Form();

			bool shouldStop;
			// The flag is rechecked and _splashForm published in one locked step, so a Dismiss
			// that came in meanwhile leads this thread to dispose the form itself.
			lock (m_lockObject) {
				shouldStop = shouldClose;
				if (!shouldStop) {
					_splashForm = frm; //only set the splashform...
				}
			}
			if (shouldStop) {
				frm.Dispose();
				return;
			}
			try
			{
				// Blocks this thread in the splash's message loop until the form closes.
				Application.Run(frm);
			} catch {
				//closeinteruptexception.. just dismmis..
			}
		}
		
		private static void CloseSplashThread()
		{
			// When called from another thread, the close is queued onto the thread that owns the
			// caller's form.
			if (frmMain.InvokeRequired)
			{
				frmMain.BeginInvoke(new MethodInvoker(() =>
				{
					DestroySplashForm();
				}));
				return;
			}
			DestroySplashForm();
		}

		private static void DestroySplashForm()
		{
			_splashForm?.Close();
			_splashForm = null;
			frmMain = null;
			centerToParent = false;
			if (OnSplashClosed != null)
			{
				// The callback is cleared after it runs, so each registration fires at most once.
				OnSplashClosed.DynamicInvoke();
				
				OnSplashClosed = null;
			}
		}

		private static void frmMain_LocationChanged(object sender, EventArgs e)
		{
			frmMain.Location = getPonitToOwnerCenter(frmMain);
		}
		
		private static Point getPonitToOwnerCenter(Form child)
		{
			Point ownerCenter = new Point();
			// Centers the child on the captured rectangle: with left 100, right 900 and a child
			// 200 wide, X is 100 + (800 - 200) / 2 = 400.
			ownerCenter.X = parentSize.left +  ((parentSize.right - parentSize.left) - child.Width) / 2;
			ownerCenter.Y = parentSize.top + ((parentSize.bottom - parentSize.top) - child.Height) / 2;
			return ownerCenter;
		}
		#endregion Static Members

		#region Windows Form Designer generated code
		
		private FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			flowLayoutPanel1 = new FlowLayoutPanel();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			label1 = new System.Windows.Forms.Label();

			flowLayoutPanel1.Controls.Add(pictureBox1);
			flowLayoutPanel1.Controls.Add(label1);
			flowLayoutPanel1.Location = new Point(10, 5);
			flowLayoutPanel1.Name = "flowLayoutPanel1";

			flowLayoutPanel1.TabIndex = 0;

			pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			pictureBox1.Image = Properties.Resources.loading;
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(50, 50);
			pictureBox1.TabIndex = 1;
			
			label1.Text = "Loading...";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			label1.Margin = new Padding(10, 0, 0, 0);
			label1.BorderStyle = BorderStyle.None;
			label1.Name = "label1";
			label1.Size = new Size(120, 50);
			label1.TabIndex = 2;

			ClientSize = new Size(200, 60);
			Controls.Add(flowLayoutPanel1);
			BackColor = Color.White;
			Font = new Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			MinimumSize = new Size(200, 60);
			Name = "frmSplashForm";
			
			this.ControlBox = false;
			this.Text = string.Empty;
			this.StartPosition = FormStartPosition.Manual;
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.ShowInTaskbar = false;
			HighDpiHelper.ScaleByDpi(this);
			this.ResumeLayout(false);
		}
		#endregion
	
		#region SetWindowLong

		public static IntPtr SetWindowLong(HandleRef hWnd, int nIndex, HandleRef dwNewLong)
		{
			// A 4-byte IntPtr means a 32-bit process, which uses the SetWindowLong entry point;
			// otherwise SetWindowLongPtr is called.
			if (IntPtr.Size == 4)
			{
				return SetWindowLongPtr32(hWnd, nIndex, dwNewLong);
			}
			return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
		}
		#endregion SetWindowLong


	}
}
