/*
 * Tab control that, outside design mode, answers one specific window message with zero instead of
 * passing it to the base handler.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	sealed class WizardTabControl : TabControl
	{
		public WizardTabControl()
		{
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x1328 && !DesignMode)
			{
				m.Result = IntPtr.Zero;
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
