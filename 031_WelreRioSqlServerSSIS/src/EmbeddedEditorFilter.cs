/*
 * Message filter for an embedded editor. While FocusTracker reports that the editor has focus, it
 * runs keyboard messages through Visual Studio key translation. Returning true stops normal
 * dispatch, so a translated key never reaches the host form. Commands listed in the forbidden enum
 * are let through. If FocusTracker is unset, nothing is filtered.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace WelreRio.SqlServer.SSIS
{
	public class EmbeddedEditorFilter : System.Windows.Forms.IMessageFilter
	{
		private IEditorFocus focusTracker;

		private IVsFilterKeys2 filterKeys;

		private ReadOnlyCollection<VSStd97CmdID_forbidden> forbiddenCommands;

		public IEditorFocus FocusTracker
		{
			get
			{
				return focusTracker;
			}
			set
			{
				focusTracker = value;
			}
		}

		public event EventHandler FilteringStarted;

		public EmbeddedEditorFilter(IVsFilterKeys2 filterKeys)
		{
			this.filterKeys = filterKeys;
			// Every member of the enum is forbidden, so adding a member excludes that command.
			forbiddenCommands = Array.AsReadOnly((VSStd97CmdID_forbidden[])Enum.GetValues(typeof(VSStd97CmdID_forbidden)));
		}

		public bool PreFilterMessage(ref Message msg)
		{
			if (FocusTracker == null || !FocusTracker.EditorFocused)
			{
				return false;
			}
			// Only messages 256 through 265 are handled; this is the Win32 keyboard message range.
			// FilteringStarted is raised for each one before it is translated.
			if (msg.Msg >= 256 && msg.Msg <= 265)
			{
				FilteringStarted?.Invoke(this, new EventArgs());
				MSG nativeMsg = new MSG
				{
					hwnd = msg.HWnd,
					lParam = msg.LParam,
					wParam = msg.WParam,
					message = (uint)msg.Msg
				};
				Guid pguidCmdGroup;
				uint pdwCmd;
				int pnCmdTypes;
				int isTextSegmentCommand;
				filterKeys.TranslateAcceleratorEx(new MSG[1]
				{
					nativeMsg
				}, 21u, 0u, new Guid[0], out pguidCmdGroup, out pdwCmd, out pnCmdTypes, out isTextSegmentCommand);
				// The command id from the first call decides the outcome. A forbidden command
				// falls through to return false and gets normal dispatch.
				if (!(from command in forbiddenCommands
				where command == (VSStd97CmdID_forbidden)(int)pdwCmd
				select command).Any())
				{
					int hr = filterKeys.TranslateAcceleratorEx(new MSG[1]
					{
						nativeMsg
					}, 20u, 0u, new Guid[0], out pguidCmdGroup, out pdwCmd, out pnCmdTypes, out isTextSegmentCommand);
					// If no text-segment command is reported, the message is translated again with
					// the first call's flags and is consumed only if that call succeeds.
					if (isTextSegmentCommand == 0)
					{
						hr = filterKeys.TranslateAcceleratorEx(new MSG[1]
						{
							nativeMsg
						}, 21u, 0u, new Guid[0], out pguidCmdGroup, out pdwCmd, out pnCmdTypes, out isTextSegmentCommand);
						return hr == 0;
					}
					return hr == 0 || isTextSegmentCommand != 0;
				}
			}
			return false;
		}
	}
}
