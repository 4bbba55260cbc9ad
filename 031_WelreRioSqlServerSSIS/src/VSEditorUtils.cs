/*
 * Hosts a JavaScript file in a Visual Studio code editor and moves that editor's visual into a
 * DTSX designer, leaving a waiting panel in the code window. The constructor gathers shell
 * services, and SetupEditor must run first: it records the designer frame, opens the file to get
 * the code frame and text view, captures the view and installs a message filter. CreateHost then
 * wraps the captured view in a scaled WinForms host, while GetText, SetText and IsReadOnly work on
 * the text buffer behind the view. CloseEditor closes the code frame, returns the file's text and
 * deletes the file and its folder.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.SqlServer.IntegrationServices.Designer.Model;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.SqlServer.IntegrationServices.Designer;
using Microsoft.VisualStudio.TextManager.Interop;
using IOLEServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.Windows.Media;
using Microsoft.SqlServer.IntegrationServices.Graph;
using EnvDTE80;
#endregion

namespace WelreRio.SqlServer.SSIS
{
	public class VSEditorUtils : IEditorFocus
    {
        /// <summary>
        /// True when the product major version string equals "14"; only then does LoadEditor read
        /// the "Scroller" that InvalidateMarks searches.
        /// </summary>
        private bool IsOldVS;
        private bool editorFocused = false;

        private readonly IServiceProvider serviceProvider;
        private readonly string fullFileName;
        private readonly DTE2 dte;
        private readonly IVsUIShell VsUIShell;
        private readonly IVsTextManager VsTextManager;
        private readonly IVsFilterKeys2 VsFilterKeys2;
        /// <summary>
        /// Frame that was current when SetupEditor started; ShowDtsxEditor and SetupEditor bring it
        /// back to the front.
        /// </summary>
        private IVsWindowFrame dtsxWindowFrame;
        /// <summary>
        /// Code window frame of fullFileName, read again after each reopen in LoadEditor and
        /// possibly replaced by the running-document lookup.
        /// </summary>
        private IVsWindowFrame jsWindowFrame;
        private ContentPresenter scrollViewer;
        private System.Windows.Media.Color backColor;
        /// <summary>
        /// Set only when reading CurrentView by reflection throws; it then selects the user-data
        /// lookup, the DockPanel swap and the Border wrapper in CreateHost.
        /// </summary>
        private bool IsNewVersionOfES;
        private EmbeddedEditorFilter editorFilter;
        /// <summary>
        /// The visual that CreateHost places in the host, taken from the code window in LoadEditor.
        /// </summary>
        private object dtsxScriptEdView;
        
        DockPanel dockPanel;

        IVsTextView vsTextView;

        private bool isReadOnly = false;

        /// <summary>
        /// Fixed at 0.75 in the constructor and divided by the argument of CreateHost to get the
        /// zoom.
        /// </summary>
        private double scale;
        private ContentControl scrollviewerNew;
        private Grid grid;
        private FrameworkElement foregroundLayer;
        private FrameworkElement backgroundLayer;
        private FrameworkElement breakpointLayer1;
        private UIElement breakpointLayer2;

        public VSEditorUtils(IServiceProvider serviceProvider, string fullFileName)
        {
            this.serviceProvider = serviceProvider;
            this.fullFileName = fullFileName;

            dte = (DTE2)serviceProvider.GetService(typeof(EnvDTE.DTE));
            VsTextManager = (IVsTextManager)serviceProvider.GetService(typeof(SVsTextManager));
            VsUIShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));
            VsFilterKeys2 = (IVsFilterKeys2)serviceProvider.GetService(typeof(SVsFilterKeys));

            IsOldVS = UtilsUI.GetVisualStudioProductMajorVersion() == "14";

            scale = 0.75;
        }

        /// <summary>
        /// With an empty path nothing is loaded, but the splash flag is still cleared so loading
        /// does not appear to hang.
        /// </summary>
        public void SetupEditor()
        {
            if (!string.IsNullOrEmpty(fullFileName))
            {
                string bstrOwnerGuid;
                object punk;
                // Taken before LoadEditor opens the file, so this is the designer frame and not
                // the code window.
                VsUIShell.GetCurrentBFNavigationItem(out dtsxWindowFrame, out bstrOwnerGuid, out punk);

                LoadEditor();
                InitializeSettings();

                // Opening the file made the code window active; showing the recorded frame returns
                // the designer to the front.
                dtsxWindowFrame.Show();
            }
            SplashForm.LoadingVSEditor = false;
        }

        /// <summary>
        /// Removes every debugger breakpoint whose File equals fullFileName, then adds one per
        /// entry at its line and column with no condition and no hit count; a null list only
        /// clears.
        /// </summary>
        internal void RestoreBreakpoints(List<JavaScriptBreakpoint> breakpoints)
        {
            // Delete the old breakpoints.
            foreach (EnvDTE.Breakpoint breakpoint in dte.Debugger.Breakpoints)
            {
                if (breakpoint.File == fullFileName)
                {
                    breakpoint.Delete();
                }
            }

            // Create the new breakpoints.
            if (breakpoints != null)
            {
                foreach (JavaScriptBreakpoint breakpoint in breakpoints)
                {
                    dte.Debugger.Breakpoints.Add("", fullFileName, breakpoint.LineNumber, breakpoint.ColumnNumber, "", EnvDTE.dbgBreakpointConditionType.dbgBreakpointConditionTypeWhenTrue, "", "", 1, "", 0, EnvDTE.dbgHitCountType.dbgHitCountTypeNone);
                }
            }
        }

        /// <summary>
        /// Zoom is this.scale divided by the argument: 1.5 gives 0.75 / 1.5 = 0.5, and 0.75 gives
        /// 1. Requires SetupEditor to have run, since dtsxScriptEdView and dockPanel are set in
        /// LoadEditor.
        /// </summary>
        public ElementHost CreateHost(double scale)
        {
            var tm = new ContentControl() 
            { 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, 
                VerticalAlignment = VerticalAlignment.Stretch, 
            };

            ScaleTransform scaleTransform = new ScaleTransform(this.scale / scale, this.scale / scale);
            // A LayoutTransform scales before layout, so the host measures the zoomed size rather
            // than only drawing it smaller.
            tm.LayoutTransform = scaleTransform;

            if (IsNewVersionOfES)
            {
                // The Border copies the DockPanel background the view had in the code window.
                var designerPanel = new System.Windows.Controls.Border()
                {
                    Background = dockPanel.Background,
                    Child = dtsxScriptEdView as UIElement,                    
                };
                tm.Content = designerPanel;
            }
            else
            {
                tm.Content = dtsxScriptEdView;                
            }

            return new ElementHost()
            {
                Dock = DockStyle.Fill,
                Child = tm
            };
        }

        /// <summary>
        /// GotFocus marks the editor focused only when keyboard focus lands on a TextBox or
        /// ExpressionEditControl, LostFocus clears it, and a left click on the view sets it; the
        /// cast needs dtsxScriptEdView to be a UIElement.
        /// </summary>
        public void AttachFocusEvents(UIElement contentControl)
        {
            contentControl.GotFocus += (_a, _e) =>
            {
                if (Keyboard.FocusedElement != null)
                {
                    var t = Keyboard.FocusedElement.GetType().Name;
                    ChangeEditorFocusState(t == "TextBox" || t == "ExpressionEditControl");
                }
            };

            contentControl.LostFocus += (_a, _e) =>
            {
                ChangeEditorFocusState(false);
            };

            (dtsxScriptEdView as UIElement).MouseLeftButtonUp += (a, e) =>
            {
                ChangeEditorFocusState(true);
            };
        }

        /// <summary>
        /// Does nothing when InitializeSettings never ran.
        /// </summary>
        public void RemoveFilter()
        {
            if (editorFilter != null)
            {
                System.Windows.Forms.Application.RemoveMessageFilter(editorFilter);
            }
        }

        public string CloseEditor()
        {
            // The file is read only after its frame closes; Directory.Delete is not recursive, so
            // it throws unless the folder held just this file.
            jsWindowFrame.CloseFrame(0x10200u);

            string ppgscript;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(fullFileName))
            {
                ppgscript = reader.ReadToEnd();
            }

            System.IO.File.Delete(fullFileName);
            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(fullFileName));

            return ppgscript;
        }

        /// <summary>
        /// Line breaks go between lines and never after the last one, so lines "a" and "b" give "a"
        /// + Environment.NewLine + "b".
        /// </summary>
        public string GetText()
        {
            IVsTextLines tmp;
            vsTextView.GetBuffer(out tmp);

            int lineCount;
            tmp.GetLineCount(out lineCount);

            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < lineCount; ++i)
            {
                int len;
                tmp.GetLengthOfLine(i, out len);

                string line;
                // Reads from column 0 to the line's length, which leaves out the line's own break.
                tmp.GetLineText(i, 0, i, len, out line);
                //If it is not the first line then append carriage return and line feed  
                if (i > 0)
                    sb.AppendLine();
                sb.Append(line);  //Append the current line to the buffer
            }

            return sb.ToString();
        }

        public void SetText(string text)
        {
            IVsTextLines tmp;
            vsTextView.GetBuffer(out tmp);

            int l, i;
            // Last line index and its character index mark the end of the range, so (0,0) to there
            // covers every character.
            tmp.GetLastLineIndex(out l, out i);

            // A null text is replaced by zero characters.
            int newTextLength = text == null ? 0 : text.Length;
            IntPtr newText = Marshal.StringToCoTaskMemAuto(text);

            try
            {
                tmp.ReplaceLines(0, 0, l, i, newText, newTextLength, null);
            }
            finally
            {
                // Frees the unmanaged copy even when ReplaceLines throws.
                Marshal.FreeCoTaskMem(newText);
            }

			// Saving first puts the new text on disk, so the reload that follows reads it back.
			_SaveFileIfDirty();
			IVsPersistDocData2 p = (IVsPersistDocData2)tmp;
			p.ReloadDocData((uint)_VSRELOADDOCDATA.RDD_RemoveUndoStack);

			if (!IsNewVersionOfES)
			{
                object punk;
				jsWindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_ExtWindowObject, out punk);
                EnvDTE.TextSelection selection = ((punk as EnvDTE.Window).Selection as EnvDTE.TextSelection);
                selection.GotoLine(1, false);
			}

			dte.ItemOperations.OpenFile(fullFileName, EnvDTE.Constants.vsViewKindCode);
        }

        public void ShowDtsxEditor()
        {
            dtsxWindowFrame.Show();
        }

        /// <summary>
        /// Finds the Grid below scrollviewerNew and its four layers by type name once and caches
        /// them, then forces each to redraw. Every exception is caught and ignored, so when
        /// scrollviewerNew was never set (IsOldVS false) nothing changes.
        /// </summary>
        public void InvalidateMarks()
        {
            try
            {
                if (grid == null)
                {
                    grid = _FindChild(scrollviewerNew, "Grid") as Grid;
                }
                if (foregroundLayer == null)
                {
                    foregroundLayer = _FindChild(grid, "ForegroundLayer") as FrameworkElement;
                }
                if (backgroundLayer == null)
                {
                    backgroundLayer = _FindChild(grid, "BackgroundLayer") as FrameworkElement;
                }
                if (breakpointLayer1 == null)
                {
                    breakpointLayer1 = _FindChild(grid, "ImageLayer") as FrameworkElement;
                }
                if (breakpointLayer2 == null)
                {
                    breakpointLayer2 = _FindChild(grid, "AdornerLayer") as UIElement;
                }
                // InvalidateCachedVisual is non-public, so it is called through reflection.
                foregroundLayer.GetType().InvokeMember("InvalidateCachedVisual", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, foregroundLayer, null);
                backgroundLayer.GetType().InvokeMember("InvalidateCachedVisual", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, backgroundLayer, null);
                breakpointLayer1.InvalidateVisual();
                breakpointLayer2.GetType().InvokeMember("InvalidateArrange ", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, breakpointLayer2, null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The setter acts only on a change and flips just the user read-only bit in the buffer's
        /// state flags, keeping the other bits.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                if (value != isReadOnly)
                {
                    isReadOnly = value;

                    IVsTextLines textLines;
                    vsTextView.GetBuffer(out textLines);

                    uint pdwReadOnlyFlags;
                    textLines.GetStateFlags(out pdwReadOnlyFlags);
                    // OR sets the bit and AND with its complement clears it; the value already in
                    // the buffer is what gets combined.
                    uint newFlags = isReadOnly ? pdwReadOnlyFlags | (uint)BUFFERSTATEFLAGS.BSF_USER_READONLY : pdwReadOnlyFlags & ~(uint)BUFFERSTATEFLAGS.BSF_USER_READONLY;
                    textLines.SetStateFlags(newFlags);
                }
            }
        }

        /// <summary>
        /// Reads and writes the same flag the constructor sets from the version check.
        /// </summary>
        public bool IsVS2017
        {
            get
            {
                return IsOldVS;
            }
            set
            {
                IsOldVS = value;
            }
        }

        /// <summary>
        /// Opens the file, closes the resulting frame and opens it again, so the frame, view and
        /// text view used below come from the second opening.
        /// </summary>
        private void LoadEditor()
        {
            dte.ItemOperations.OpenFile(fullFileName, EnvDTE.Constants.vsViewKindCode);
            string bstrOwnerGuid;
            object punk;
            VsUIShell.GetCurrentBFNavigationItem(out jsWindowFrame, out bstrOwnerGuid, out punk);

            jsWindowFrame.CloseFrame(0x10100u);

            dte.ItemOperations.OpenFile(fullFileName, EnvDTE.Constants.vsViewKindCode);
            VsUIShell.GetCurrentBFNavigationItem(out jsWindowFrame, out bstrOwnerGuid, out punk);

            object p;
            jsWindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out p);

            try
            {
                // CurrentView is looked up on the base type of the document view; if this throws,
                // the newer view path is chosen.
                dtsxScriptEdView = p.GetType().BaseType.InvokeMember("CurrentView", BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, p, new object[0]);
                scrollViewer = (UtilsUI.GetProperty(dtsxScriptEdView, "ScrollViewer") as ContentPresenter);
            }
            catch (Exception)
            {
                IsNewVersionOfES = true;
            }

            // Takes the active text view, which is the code window just opened.
            VsTextManager.GetActiveView(1, null, out vsTextView);

            if (IsOldVS)
            {
                scrollviewerNew = (UtilsUI.GetProperty(vsTextView, "Scroller") as ContentControl);
            }

               // The window background feeds the text contrast in the waiting panel.
               SolidColorBrush a = ((UtilsUI.GetProperty(UtilsUI.GetProperty(vsTextView, "Window"), "Background")) as System.Windows.Media.SolidColorBrush);
            backColor = a.Color;

            if (IsNewVersionOfES)
            {
                Microsoft.VisualStudio.Shell.Interop.IVsUIHierarchy textViewHierarchy;
                uint itemid;
                // Overwrites jsWindowFrame with the frame found in the running document table; it
                // stays null when none is found.
                Win32TryGetDocumentWindowInCurrentLayout(serviceProvider, fullFileName, Guid.Empty, out textViewHierarchy, out itemid, out jsWindowFrame);

                IVsUserData userData = vsTextView as IVsUserData;
                Guid gg = new Guid("810c7f55-890b-4dd6-9604-ec2ef3e6b530");
                userData.GetData(ref gg, out dtsxScriptEdView);

                DependencyObject parent = dtsxScriptEdView as DependencyObject;
                // Walks up from the view: the last DesignerEmbeddedTab met before the first
                // DockPanel becomes the view to move, and that DockPanel is kept.
                while (parent != null)
                {
                    if (parent.GetType().Name == "DesignerEmbeddedTab")
                    {
                        dtsxScriptEdView = parent;
                    }
                    else if (parent.GetType().Name == "DockPanel")
                    {
                        dockPanel = parent as System.Windows.Controls.DockPanel;
                        break;
                    }

                    parent = VisualTreeHelper.GetParent(parent);
                }

                // The view is taken out so it can be given a new parent in CreateHost, and the
                // waiting panel fills the gap.
                dockPanel.Children.Remove(dtsxScriptEdView as UIElement);
                var newContainer = createEmptyScriptTaskViewContainer();
                dockPanel.Children.Add(newContainer);
            }
            else
            {
                StackPanel newContainer = createEmptyScriptTaskViewContainer();
                // In the older view the waiting panel replaces the ScrollViewer content instead.
                scrollViewer.Content = newContainer;
            }
        }

        private StackPanel createEmptyScriptTaskViewContainer()
        {
            // Weighted brightness with weights summing to 1: white (255,255,255) gives 255, so
            // black text; gray (30,30,30) gives 30, below 130, so white text.
            var waitColor = (Math.Sqrt(.241 * backColor.R * backColor.R + .691 * backColor.G * backColor.G + .068 * backColor.B * backColor.B) < 130) ? System.Windows.Media.Brushes.White : System.Windows.Media.Brushes.Black;

            var mainCtl = new System.Windows.Controls.StackPanel();

            if (IsNewVersionOfES)
            {
                // Only the newer view gets an explicit background, matching the editor window
                // color.
                mainCtl.Background = new System.Windows.Media.SolidColorBrush(backColor);
            }

            var tb = new System.Windows.Controls.TextBox();
            tb.BorderThickness = new System.Windows.Thickness(0);

            tb.Text = "JavaScript Task Editor";
            tb.FontSize = 25;
            tb.TextWrapping = System.Windows.TextWrapping.Wrap;
            tb.Background = null;
            tb.Foreground = waitColor;

            mainCtl.Children.Add(tb);

            var messageTextBox = new System.Windows.Controls.TextBox();
            messageTextBox.BorderThickness = new System.Windows.Thickness(0);

            messageTextBox.Text = "The editor will be available after retrieving the text value of the Script property. This can take a while.";
            messageTextBox.FontSize = 18;
            messageTextBox.FontStyle = System.Windows.FontStyles.Italic;
            messageTextBox.TextWrapping = System.Windows.TextWrapping.Wrap;
            messageTextBox.Background = null;
            messageTextBox.Foreground = waitColor;

            mainCtl.Children.Add(messageTextBox);

            return mainCtl;
        }

        /// <summary>
        /// Registers the filter for the whole WinForms message loop until RemoveFilter runs; this
        /// object is its FocusTracker, and each time filtering starts the file is opened again.
        /// </summary>
        private void InitializeSettings()
        {
            editorFilter = new EmbeddedEditorFilter(VsFilterKeys2);
            editorFilter.FocusTracker = this;
            editorFilter.FilteringStarted += (a, _e) =>
            {
                if (!string.IsNullOrEmpty(fullFileName))
                {
                    dte.ItemOperations.OpenFile(fullFileName, EnvDTE.Constants.vsViewKindCode);
                }
            };
            System.Windows.Forms.Application.AddMessageFilter(editorFilter);

        }

        /// <summary>
        /// Throws ArgumentException for a null provider or empty path. Returns true only when a
        /// frame is found and reported open, and only then sets itemid; otherwise the outputs keep
        /// their defaults.
        /// </summary>
        private static bool Win32TryGetDocumentWindowInCurrentLayout(IServiceProvider provider, string filePath, Guid logicalView, out IVsUIHierarchy hier, out uint itemid, out IVsWindowFrame frame)
        {
            frame = null;
            itemid = uint.MaxValue;
            hier = null;
            if (provider == null)
            {
                throw new ArgumentException("provider");
            }
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("filePath");
            }
            IVsUIShellOpenDocument vsUIShellOpenDocument = provider.GetService(typeof(IVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
            IVsRunningDocumentTable vsRunningDocumentTable = provider.GetService(typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;
            if (vsRunningDocumentTable != null && vsUIShellOpenDocument != null)
            {
                IntPtr intPtr = IntPtr.Zero;
                uint[] array = new uint[1];
                try
                {
                    IVsHierarchy hierarchy;
                    uint pdwDocInProject;
                    vsRunningDocumentTable.FindAndLockDocument(0U, filePath, out hierarchy, out array[0], out intPtr, out pdwDocInProject);
                    // Chooses the open-document flags by whether a logical view was given.
                    uint grfIDO = (logicalView == Guid.Empty) ? 2U : 0U;
                    int isOpen;
                    vsUIShellOpenDocument.IsDocumentOpen((IVsUIHierarchy)hierarchy, array[0], filePath, ref logicalView, grfIDO, out hier, array, out frame, out isOpen);
                    if (frame != null)
                    {
                        itemid = array[0];
                        return isOpen == 1;
                    }
                }
                finally
                {
                    if (intPtr != IntPtr.Zero)
                    {
                        // Releases the document data pointer returned by the lookup, even when
                        // IsDocumentOpen throws.
                        Marshal.Release(intPtr);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Saves only when the buffer reports itself dirty; the cancel result is not checked.
        /// </summary>
        public void _SaveFileIfDirty()
        {
            IVsTextLines tmp;
            vsTextView.GetBuffer(out tmp);
            IVsPersistDocData2 p = (IVsPersistDocData2)tmp;
            int dirty; p.IsDocDataDirty(out dirty);
            if (dirty != 0)
            {

                string returnMoniker; int cancelled; p.SaveDocData(0, out returnMoniker, out cancelled);

            }
            tmp = null;
        }

        /// <summary>
        /// At each level checks all direct children first, then searches each child's subtree in
        /// order; returns the first whose type name matches exactly, never the parent itself, and
        /// null when none does.
        /// </summary>
        public DependencyObject _FindChild(DependencyObject parent, string childTypeName)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetType().Name == childTypeName)
                    return child;
            }

            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                DependencyObject grandChild = _FindChild(child, childTypeName);
                if (grandChild != null) { return grandChild; }
            }
            return null;
        }

        /// <summary>
        /// Kept by the focus events and exposed through IEditorFocus to the filter that holds this
        /// object as its FocusTracker.
        /// </summary>
        public bool EditorFocused
        {
            get { return editorFocused; }
        }

        private void ChangeEditorFocusState(bool state)
        {
            editorFocused = state;
        }

    }
}
