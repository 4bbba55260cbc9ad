/*
 * Hosts an embedded Visual Studio code editor for a script file inside an SSIS design form, along
 * with a few property-grid and WinForms helpers. VSEditorUtils opens the file through DTE and
 * keeps two window frames and the text view. It replaces the editor's documentation area with a
 * notice panel and hands the editor control to CreateHost to be wrapped in an ElementHost. Text
 * moves through the text buffer, and CloseEditor returns the file's contents and then deletes the
 * file with its folder. VariableEditor fills a property dropdown with SSIS variables, optionally
 * filtered by JavaScript type names; WebBrowserHacks sets the urlmon session user agent, and
 * WizardTabControl hides tab headers at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelreRio.SqlServer.SSIS.Attributes;
using EnvDTE80;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Color = System.Windows.Media.Color;
using TabControl = System.Windows.Forms.TabControl;
using TextBox = System.Windows.Controls.TextBox;

namespace WelreRio.SqlServer.SSIS
{

    #region VisualStudio editor stuff

    /// <summary>
    /// Implements IEditorFocus and passes itself as FocusTracker to the message filter, so the
    /// filter can ask whether the text editor holds the focus. SetupEditor fills the frames, text
    /// view and editor control that most other members use.
    /// </summary>
    public class VSEditorUtils : IEditorFocus
    {
        /// <summary>
        /// Compared with UtilsUI.GetVisualStudioProductMajorVersion. When equal, InjectEditor reads
        /// the ContentControl that InvalidateMarks searches for margin elements.
        /// </summary>
        private const string VS2017MajorVersion = "15";
        /// <summary>
        /// Parsed into the key passed to IVsUserData.GetData to fetch the editor host object from
        /// the text view.
        /// </summary>
        private const string TextViewHostGuid = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// This and the next name are compared with the short type names (Type.Name, not the full
        /// name) of ancestors while walking up from the editor host.
        /// </summary>
        private const string EditorHostTypeName = "EditorHostTypeName";
        private const string DockPanelTypeName = "DockPanelTypeName";

        private bool _vs2017;
        /// <summary>
        /// Set when the reflective lookup of ScriptDocWindowControl throws. It selects the other
        /// path: the editor is detached from its dock panel, CreateHost wraps it in a Border, and
        /// SetText skips GotoLine.
        /// </summary>
        private bool _vsvbFISWhite;
        private IServiceProvider _serviceProvider;
        private string _fullFileName;
        private DTE2 _dte2;
        private IVsUIShell _uiShell;
        private IVsTextManager _textManager;

        private IVsFilterKeys2 _filterKeys;

        /// <summary>
        /// Frame that was current when SetupEditor started, i.e. the view before the script file
        /// was opened; it is shown again after injection and by ShowDtsxEditor.
        /// </summary>
        private IVsWindowFrame _windowFrameDtsxHolder;
        /// <summary>
        /// Frame of the opened script file. CloseEditor closes it, and SetText reads its DTE Window
        /// object.
        /// </summary>
        private IVsWindowFrame _windowFrameBreakpointsHolder;

        /// <summary>
        /// ContentPresenter read from ScriptDocWindowControl's DocHolder; on the normal path its
        /// content becomes the notice panel.
        /// </summary>
        private ContentPresenter _docHolder;
        /// <summary>
        /// Background of the text view's frame; ConstructDocView derives its text brush from it.
        /// </summary>
        private Color _backgroundColor;

        /// <summary>
        /// Created and installed by SubscribeSearchAndReplace, removed by RemoveFilter.
        /// </summary>
        private EmbeddedEditorFilter _embeddedEditorFilter;

        /// <summary>
        /// Holds ScriptDocWindowControl on the normal path, or the editor host element found in the
        /// visual tree on the other path; CreateHost places it in its holder.
        /// </summary>
        private object _editorControl;

        /// <summary>
        /// Written by the focus and mouse handlers from AttachFocusEvents and read through
        /// EditorFocused.
        /// </summary>
        private bool _editorFocused;

        #region VS2017 special
        private DockPanel _dockPanel;

        private IVsTextView _textView;
        private bool _isReadOnly;
        /// <summary>
        /// Base zoom, divided by the caller's scale in CreateHost.
        /// </summary>
        private double _scaleFactor;
        
        // VS2017 Editor control
        private ContentControl _contentControl;
        /// <summary>
        /// This and the following elements are filled lazily by InvalidateMarks and then reused
        /// without another visual tree search.
        /// </summary>
        private Grid _mainGrid;
        private FrameworkElement _horizontalMarginElement;
        private FrameworkElement _lineNumbersElement;
        private FrameworkElement _overviewMarginElement;
        private UIElement _childStackPanelElement;
        #endregion

        /// <summary>
        /// Resolves the DTE, text manager, UI shell and filter-keys services once, and decides
        /// VS2017 mode. No UI work happens here; the scale factor is fixed at 0.75.
        /// </summary>
        public VSEditorUtils(IServiceProvider serviceProvider, string fullFileName)
        {
            _serviceProvider = serviceProvider;
            _fullFileName = fullFileName;

            _dte2 = (DTE2) serviceProvider.GetService(typeof(EnvDTE.DTE));

            _textManager =
                (IVsTextManager) serviceProvider.GetService(typeof(SVsTextManager));
            _uiShell = (IVsUIShell) serviceProvider.GetService(typeof(SVsUIShell));

            _filterKeys = (IVsFilterKeys2) serviceProvider.GetService(typeof(SVsFilterKeys));

            _vs2017 = UtilsUI.GetVisualStudioProductMajorVersion() == VS2017MajorVersion;

            _scaleFactor = 0.75;
        }

        /// <summary>
        /// The frames, text view, editor control and message filter are only set up when a file
        /// name is given; with a null or empty name only the splash flag is cleared.
        /// </summary>
        public void SetupEditor()
        {
            if (!string.IsNullOrEmpty(_fullFileName))
            {
                string documentMoniker;
                object data;
                // Records the current frame before InjectEditor opens the script file over it.
                _uiShell.GetCurrentBFNavigationItem(
                    out _windowFrameDtsxHolder, out documentMoniker, out data);

                InjectEditor();

                SubscribeSearchAndReplace();

                // Brings the recorded frame back to the front after the script document was opened
                // during injection.
                _windowFrameDtsxHolder.Show();
            }

            // Cleared on both paths, so the splash form stops waiting on the editor either way.
            SplashForm.LoadingVSEditor = false;
        }

        /// <summary>
        /// First deletes every DTE breakpoint whose File equals the file path (exact string
        /// comparison), then adds one per saved entry at its line and column. A null list only
        /// clears them.
        /// </summary>
        internal void RestoreBreakpoints(List<JavaScriptBreakpoint> breakpoints)
        {
            foreach (EnvDTE.Breakpoint bp in _dte2.Debugger.Breakpoints)
            {
                if (bp.File == _fullFileName)
                {
                    bp.Delete();
                }
            }

            if (breakpoints != null)
            {
                foreach (JavaScriptBreakpoint bp in breakpoints)
                {
                    _dte2.Debugger.Breakpoints.Add(string.Empty, _fullFileName, bp.LineNumber, bp.ColumnNumber);
                }
            }
        }

        /// <summary>
        /// Wraps the editor control in a stretched ContentControl with a LayoutTransform of
        /// _scaleFactor/scale, so layout sizes account for the zoom. Example: scale 1.5 gives
        /// 0.75/1.5 = 0.5; scale 1.0 gives 0.75.
        /// </summary>
        public System.Windows.Forms.Integration.ElementHost CreateHost(double scale)
        {
            var holder = new ContentControl {HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch};
            var scaleTransform = new ScaleTransform(_scaleFactor/scale, _scaleFactor/scale);
            holder.LayoutTransform = scaleTransform;

            // NOTE: Keep the dock panel background,
            //       when the editor control was taken out of it..
            if (_vsvbFISWhite)
            {
                // On this path the editor was removed from the dock panel in InjectEditor; the
                // Border copies that panel's background so the area around the editor keeps its
                // theme color.
                var border = new Border
                {
                    Background = _dockPanel.Background,
                    Child = _editorControl as UIElement
                };
                holder.Content = border;
            }
            else
            {
                holder.Content = _editorControl;
            }

            // Docked with Fill so the WinForms parent sizes the WPF content.
            return new System.Windows.Forms.Integration.ElementHost
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                Child = holder
            };
        }

        /// <summary>
        /// GotFocus marks the editor as focused only when the keyboard-focused element's type name
        /// is ModernTextEditor or WpfTextView. LostFocus clears the flag, and a left mouse-up on
        /// the editor control sets it. Call this after SetupEditor, because it uses _editorControl.
        /// </summary>
        public void AttachFocusEvents(System.Windows.UIElement contentControl)
        {
            contentControl.GotFocus += new System.Windows.RoutedEventHandler((s, e) =>
            {
                // NOTE: Track whether the focused element is the text editor..
                if (System.Windows.Input.Keyboard.FocusedElement != null)
                {
                    var elemName = System.Windows.Input.Keyboard.FocusedElement.GetType().Name;
                    // When no element holds keyboard focus, the flag is left as it was.
                    SetEditorFocused(elemName == "ModernTextEditor" || elemName == "WpfTextView");
                }
            });

            contentControl.LostFocus += _restoreTextEditorFocus;

            // NOTE: Mouse clicks in the editor control also give it the focus..
            (_editorControl as UIElement).MouseLeftButtonUp +=
                new System.Windows.Input.MouseButtonEventHandler((s, e) => { SetEditorFocused(true); });
        }

        /// <summary>
        /// Does nothing when SubscribeSearchAndReplace never ran.
        /// </summary>
        public void RemoveFilter()
        {
            if (_embeddedEditorFilter != null)
                System.Windows.Forms.Application.RemoveMessageFilter(_embeddedEditorFilter);
        }

        /// <summary>
        /// Closes the script frame first, then reads the file from disk, so the result is whatever
        /// was last saved and not the live buffer. Directory.Delete without the recursive flag
        /// throws IOException if the folder still holds other entries after the file is removed.
        /// </summary>
        public string CloseEditor()
        {
            _windowFrameBreakpointsHolder.CloseFrame(0x10200u);

            var data = string.Empty;

            // NOTE: Read editor temp file,
            //       then delete it together with its folder..
            using (var sr = new StreamReader(_fullFileName))
            {
                data = sr.ReadToEnd();
            }

            File.Delete(_fullFileName);
            Directory.Delete(Path.GetDirectoryName(_fullFileName));

            return data;
        }

        /// <summary>
        /// Reads the buffer line by line with GetLengthOfLine and GetLineText and joins the lines
        /// with Environment.NewLine, so the original line endings are not kept. Example: lines "a"
        /// and "b" give "a" + NewLine + "b"; a buffer with one empty line gives an empty string.
        /// </summary>
        public string GetText()
        {
            IVsTextLines textLines;
            _textView.GetBuffer(out textLines);

            int lineCount;
            textLines.GetLineCount(out lineCount);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lineCount; i++)
            {
                // Get line length 
                int lineLength;
                textLines.GetLengthOfLine(i, out lineLength);

                // Get the current text
                string lineText;
                textLines.GetLineText(i, 0, i, lineLength, out lineText);

                if (i > 0)
                {
                    sb.AppendLine();
                }
                
                sb.Append(lineText);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Replaces the whole buffer, saves it if dirty, and reloads it with the undo stack
        /// removed, so the previous script cannot be undone back into view. It then reopens the
        /// file to make its window active. A null text is passed with length zero, so the whole
        /// range is replaced by nothing.
        /// </summary>
        public void SetText(string text)
        {
            IVsTextLines textLines;
            _textView.GetBuffer(out textLines);

            // NOTE: Got total TextLength..
            int lineCount, lineLength;
            // Last line index and that line's length mark the end of the range to replace, from
            // position 0,0.
            textLines.GetLastLineIndex(out lineCount, out lineLength);

            // NOTE: Replace the whole text in the editor..
            int auchLineBufLength = text == null ? 0 : text.Length;
            // The unmanaged copy of the text is freed in the finally block, even when ReplaceLines
            // throws.
            IntPtr auchLineText = Marshal.StringToCoTaskMemAuto(text);
            try
            {
                textLines.ReplaceLines(0, 0, lineCount, lineLength, auchLineText,
                                       auchLineBufLength,
                                       null);
            }
            finally
            {
                Marshal.FreeCoTaskMem(auchLineText);
            }

            // NOTE: Save the document before reloading it..
            _SaveFileIfDirty();

            ((IVsPersistDocData2) textLines).ReloadDocData((uint) _VSRELOADDOCDATA.RDD_RemoveUndoStack);

            if (!_vsvbFISWhite)
            {
                object myObject;
                _windowFrameBreakpointsHolder.GetProperty((int) __VSFPROPID.VSFPROPID_ExtWindowObject, out myObject);
                (((myObject as EnvDTE.Window).Selection as EnvDTE.TextSelection).GotoLine(1));
            }
            _dte2.ItemOperations.OpenFile(_fullFileName, EnvDTE.Constants.vsViewKindCode);
        }

        public void ShowDtsxEditor()
        {
            _windowFrameDtsxHolder.Show();
        }

        /// <summary>
        /// Finds margin elements by type name under the VS2017 content control, invokes their
        /// non-public Render and the glyph margin's public FixZOrder through reflection, and
        /// invalidates the line numbers. Any exception is swallowed, including the one
        /// VisualTreeHelper throws when _contentControl is null outside VS2017 mode.
        /// </summary>
        public void InvalidateMarks()
        {
            // NOTE: Forcing grid and line numbers to refresh,
            //       by re-drawing them..
            try
            {
                // The ?? operator caches each element once it is found; a null result stays null
                // and is searched for again on the next call.
                _mainGrid = _mainGrid ?? _FindChild(_contentControl, "MarginGrid") as Grid;
                _horizontalMarginElement = _horizontalMarginElement ?? _FindChild(_mainGrid, "HorizontalMargin") as FrameworkElement;
                _overviewMarginElement = _overviewMarginElement ?? _FindChild(_mainGrid, "OverviewMargin") as FrameworkElement;
                _lineNumbersElement = _lineNumbersElement ?? _FindChild(_mainGrid, "LineNumberMargin") as FrameworkElement;
                _childStackPanelElement = _childStackPanelElement ?? _FindChild(_mainGrid, "GlyphMargin") as UIElement;

                _horizontalMarginElement.GetType().InvokeMember("Render", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                     null, _horizontalMarginElement, null);
                _overviewMarginElement.GetType().InvokeMember("Render", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                   null, _overviewMarginElement, null);

                _lineNumbersElement.InvalidateVisual();

                _childStackPanelElement.GetType().InvokeMember("FixZOrder", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, _childStackPanelElement, null);
            }
            catch (Exception)
            {
                // ignored..
            }
        }

        #region Getters and Setters

        /// <summary>
        /// Changing the value sets or clears only the lowest bit of the buffer's state flags and
        /// keeps the other bits. Example: flags 0x4 become 0x5 when set and 0x4 again when cleared.
        /// The buffer is only touched when the value actually changes.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (value != _isReadOnly)
                {
                    _isReadOnly = value;

                    IVsTextLines textLines;
                    _textView.GetBuffer(out textLines);

                    uint stateFlag;
                    textLines.GetStateFlags(out stateFlag);

                    uint newStateFlag = _isReadOnly
                                      ? stateFlag | 1u
                                      : stateFlag & ~1u;
                    textLines.SetStateFlags(newStateFlag);
                }
            }
        }

        /// <summary>
        /// InjectEditor reads this flag during SetupEditor, so setting it only affects the control
        /// lookup when done before that call.
        /// </summary>
        public bool IsVS2017
        {
            get { return _vs2017; }
            set { _vs2017 = value; }
        }
        
        #endregion

        #region Privates

        /// <summary>
        /// Injects the VS editor and replaces its documentation view..
        /// </summary>
        private void InjectEditor()
        {
            // NOTE: Open the file, then close the frame it was opened in..
            _dte2.ItemOperations.OpenFile(_fullFileName, EnvDTE.Constants.vsViewKindCode);

            // This variable and the next only receive unused outputs of
            // GetCurrentBFNavigationItem.
            string documentMoniker;
            object data;
            // The frame created by the first OpenFile becomes current and is closed right away
            // with the given flags.
            _uiShell.GetCurrentBFNavigationItem(out _windowFrameBreakpointsHolder, out documentMoniker,
                out data);
            _windowFrameBreakpointsHolder.CloseFrame(0x10100u);

            // NOTE: Open the file again and get its document view..
            _dte2.ItemOperations.OpenFile(_fullFileName, EnvDTE.Constants.vsViewKindCode);
            // The second OpenFile produces the frame that is kept; its DocView is used for the
            // reflective lookup.
            _uiShell.GetCurrentBFNavigationItem(out _windowFrameBreakpointsHolder, out documentMoniker, out data);
            object docView;
            _windowFrameBreakpointsHolder.GetProperty((int) __VSFPROPID.VSFPROPID_DocView, out docView);
            
            // NOTE: Using reflection to access the ScriptDocWindowControl of the embedded script editor.
            try
            {
                // Reads the public ScriptDocWindowControl property from the base type of the doc
                // view. If it is missing, or if DocHolder cannot be read, the exception switches
                // the code to the other path.
                _editorControl = docView.GetType().BaseType.InvokeMember("ScriptDocWindowControl",
                    BindingFlags.Instance
                    | BindingFlags.Public
                    | BindingFlags.GetProperty, null, docView, new object[] { });
                    
                _docHolder = UtilsUI.GetProperty(_editorControl, "DocHolder") as ContentPresenter;
            }
            catch (Exception)
            {
                _vsvbFISWhite = true;
            }

            // Takes the active text view, which is the script file's view because that file was
            // opened last.
            _textManager.GetActiveView(1, null, out _textView);

            // NOTE: Access the contentControl from the IVsTextView
            if (_vs2017)
            {
                _contentControl =
                    UtilsUI.GetProperty(_textView, "Control") as ContentControl;
            }

            // NOTE: Extract the EditorBackgroundColor
            var frame = UtilsUI.GetProperty(_textView, "Frame");
            // The frame's Background must be a SolidColorBrush for its Color to be read.
            var background = UtilsUI.GetProperty(frame, "Background") as SolidColorBrush;
            _backgroundColor = background.Color;

            if (_vsvbFISWhite)
            {
                IVsUIHierarchy uiHierarchy; uint itemID;
                // Replaces the frame field with whatever frame the running document table lookup
                // returns; the bool result is not used.
                OpenDocumentViaProject(
                    _serviceProvider,
                    _fullFileName,
                    Guid.Empty,
                    out uiHierarchy,
                    out itemID,
                    out _windowFrameBreakpointsHolder);

                #region Setup editor control

                // NOTE: Get the editor host from the text view,
                //       and the dock panel that holds it..
                var userData = _textView as IVsUserData;
                var hostGuid = new Guid(TextViewHostGuid);
                // Fetches the editor host object from the text view's user data; the walk below
                // starts from it.
                userData.GetData(ref hostGuid, out _editorControl);

                // Walks up the visual tree. Every ancestor named EditorHostTypeName replaces
                // _editorControl, so the highest one below the dock panel wins, and the walk stops
                // at the first DockPanelTypeName.
                for (var element = _editorControl as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
                {
                    if (element.GetType().Name == EditorHostTypeName)
                    {
                        _editorControl = element;
                    }
                    else if (element.GetType().Name == DockPanelTypeName)
                    {
                        _dockPanel = element as DockPanel;
                        break;
                    }
                }

                // Detaches the editor so CreateHost can give it a new parent, since a WPF element
                // can have only one. The notice panel takes its place in the dock panel.
                _dockPanel.Children.Remove(_editorControl as UIElement);
                _dockPanel.Children.Add(ConstructDocView());

                #endregion
            }
            else
            {
                // NOTE: Construct a StackPanel, and display JS Tasks documentation..
                _docHolder.Content = ConstructDocView();
            }
        }

        /// <summary>
        /// Chooses the text brush by perceived brightness, sqrt(0.241R² + 0.691G² + 0.068B²),
        /// against 130. Example: background 30,30,30 gives sqrt(900) = 30, so the text is white;
        /// 255,255,255 gives 255, so it is black.
        /// </summary>
        private StackPanel ConstructDocView()
        {
            // NOTE: To show readable text on both dark and light
            //       themes, use the perceived brightness of the background..
            var brush = (int)Math.Sqrt(0.241 * _backgroundColor.R * _backgroundColor.R +
                                        0.691 * _backgroundColor.G * _backgroundColor.G +
                                        0.068 * _backgroundColor.B * _backgroundColor.B) < 130
                ? Brushes.White
                : Brushes.Black;

            var sp = new StackPanel();

            // Only the detached-editor path gives the panel an explicit background; on the normal
            // path it stays transparent over DocHolder.
            if (_vsvbFISWhite)
            {
                sp.Background = new SolidColorBrush(_backgroundColor);
            }

            #region TextBoxes

            // The text boxes have no border and no background and wrap their text; both use the
            // brush computed above.
            var tb = new TextBox
            {
                BorderThickness = new System.Windows.Thickness(0),
                Text = "We've updated our editor, so now you have IntelliSense and code snippets! 🎈🎉🎊",
                FontSize = 25,
                TextWrapping = TextWrapping.Wrap,
                Background = null,
                Foreground = brush
            };
            sp.Children.Add(tb);

            tb = new TextBox
            {
                BorderThickness = new System.Windows.Thickness(0),
                Text = "Keep using IntelliSense, at any time, by pressing Ctrl+Space.",
                FontSize = 18,
                FontStyle = FontStyles.Italic,
                TextWrapping = TextWrapping.Wrap,
                Background = null,
                Foreground = brush
            };
            sp.Children.Add(tb);

            #endregion
            
            return sp;
        }

        /// <summary>
        /// Installs the message filter for the search and replace keys..
        /// </summary>
        private void SubscribeSearchAndReplace()
        {
            // The filter gets the filter-keys service and this object as its focus tracker. Before
            // it triggers filtering, FilteringStarted reopens the file so its editor window is
            // active. It stays installed application-wide until RemoveFilter.
            _embeddedEditorFilter = new EmbeddedEditorFilter(_filterKeys);

            _embeddedEditorFilter.FocusTracker = this;
            _embeddedEditorFilter.FilteringStarted += (s, e) =>
            {
                // NOTE: Reactivate the editor before Find and Replace are triggered..
                if (!string.IsNullOrEmpty(_fullFileName))
                    _dte2.ItemOperations.OpenFile(_fullFileName, EnvDTE.Constants.vsViewKindCode);
            };

            System.Windows.Forms.Application.AddMessageFilter(_embeddedEditorFilter);
        }

        /// <summary>
        /// Finds the window frame of an open document via the running document table..
        /// </summary>
        private static bool OpenDocumentViaProject(IServiceProvider serviceProvider, string documentMoniker, Guid logicalView,
                                        out IVsUIHierarchy hierarchy, out uint itemID, out IVsWindowFrame windowFrame)
        {
            // Sets the outputs first so every return path has values: null frame and hierarchy,
            // and uint.MaxValue as the item id.
            windowFrame = null;
            itemID = uint.MaxValue;
            hierarchy = null;

            // A null provider or a null or empty moniker throws ArgumentException. If either
            // service is unavailable, the method returns false with the defaults.
            if (serviceProvider == null)
                throw new ArgumentException(@"Invalid serviceProvider");

            if (string.IsNullOrEmpty(documentMoniker))
                throw new ArgumentException(@"Null or empty argument");

            var uiShellOpenDocument = serviceProvider.GetService(typeof(IVsUIShellOpenDocument))
                       as IVsUIShellOpenDocument;

            var rdt = serviceProvider.GetService(
                typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;

            if (rdt != null && uiShellOpenDocument != null)
            {
                // First check to see if the file is open
                IntPtr docData = IntPtr.Zero;
                var itemIdOpen = new uint[1];
                try
                {
                    IVsHierarchy docHierarchy;
                    uint docCookie;
                    // Looks the moniker up in the running document table without taking a lock;
                    // the found hierarchy and item id feed IsDocumentOpen.
                    rdt.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_NoLock, documentMoniker,
                                                 out docHierarchy, out itemIdOpen[0], out docData, out docCookie);

                    // Determine whether the document should be opened in a specific logical view.
                    var view = Guid.Empty == logicalView ? (uint)__VSIDOOFLAGS.IDO_IgnoreLogicalView : 0;

                    int upToDate;

                    // The item id is passed as a one-element array because IsDocumentOpen takes it
                    // in that form. The frame and hierarchy are written straight to the outputs.
                    uiShellOpenDocument.IsDocumentOpen((IVsUIHierarchy) docHierarchy, itemIdOpen[0], documentMoniker,
                                                            ref logicalView, view,
                                                            out hierarchy, itemIdOpen, out windowFrame, out upToDate);

                    // Set the return values
                    if (windowFrame != null)
                    {
                        itemID = itemIdOpen[0];

                        // Returns true only when a frame was found and upToDate is 1; the item id
                        // is set whenever a frame is found.
                        return (upToDate == 1);
                    }
                }
                finally
                {
                    // docData comes back as a COM pointer holding a reference and is released
                    // here, even when IsDocumentOpen throws.
                    if (docData != IntPtr.Zero)
                        Marshal.Release(docData);
                }
            }
            return false;
        }

        /// <summary>
        /// Saves through IVsPersistDocData2 only when IsDocDataDirty reports nonzero; the returned
        /// file name and cancel flag are ignored.
        /// </summary>
        public void _SaveFileIfDirty()
        {
            IVsTextLines textLines;
            _textView.GetBuffer(out textLines);
            var persistDocData =
                (IVsPersistDocData2) textLines;

            int isDirty;
            persistDocData.IsDocDataDirty(out isDirty);
            if (isDirty != 0)
            {
                string fileName;
                int cancelled;
                persistDocData.SaveDocData(VSSAVEFLAGS.VSSAVE_Save, out fileName, out cancelled);
            }

            textLines = null;
        }

        /// <summary>
        /// Checks all direct children by short type name before recursing depth-first into each
        /// child, so a match at a shallower level of one branch wins over the branches after it.
        /// Returns null when nothing matches.
        /// </summary>
        public DependencyObject _FindChild(DependencyObject parent, string childTypeName)
        {
            var cc = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < cc; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetType().Name == childTypeName) return child;
            }

            for (var i = 0; i < cc; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var gChild = _FindChild(child, childTypeName);
                if (gChild != null) return gChild;
            }

            return null;
        }

        /// <summary>
        /// LostFocus handler registered by AttachFocusEvents.
        /// </summary>
        private void _restoreTextEditorFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            SetEditorFocused(false);
        }

        #endregion

        #region IEditorFocus Implementation

        /// <summary>
        /// Read through IEditorFocus by the message filter, which gets this object as FocusTracker.
        /// </summary>
        public bool EditorFocused => _editorFocused;

        private void SetEditorFocused(bool value)
        {
            _editorFocused = value;
        }

        #endregion
    }

    #endregion

    #region VariableEditor

    /// <summary>
    /// Variable picker type editor.
    /// </summary>
    internal sealed class VariableEditor : StringConverter
    {
        /// <summary>
        /// Runs on first use of the class and registers this type as the editor in
        /// VariableAttribute.TheEditor.
        /// </summary>
        static VariableEditor()
        {
            VariableAttribute.TheEditor = new[] { typeof(VariableEditor) };
        }

        public VariableEditor()
        {
        }

        /// <summary>
        /// The dropdown entries come from GetVariables. Exclusive values mean the property grid
        /// offers only these entries and no free text.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(GetVariables(context));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// If the method two or three frames up the call stack is named InitProperties, the value
        /// goes straight to plain string conversion. Otherwise the empty-variable entry maps to an
        /// empty string, and the new-variable entry opens the variable dialog. Any other value is
        /// converted normally.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object retVal = null;
            var trace = new StackTrace();

            if (trace.GetFrame(2).GetMethod().Name == "InitProperties" ||
                trace.GetFrame(3).GetMethod().Name == "InitProperties")
            {
                retVal = base.ConvertFrom(context, culture, value);
            }
            else if (value.Equals(Res.Common.EmptyVariable))
            {
                retVal = string.Empty;
            }
            else if (value.Equals(Res.Common.NEW_VARIABLE))
            {
                // Finds the selected component and the variable service from the host container's
                // site.
                ISelectionNode selectionNode = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);
                object component = selectionNode.GetPropertyOwner(context.PropertyDescriptor);
                IDtsVariableService variableService =
                    ((DtsContainer) selectionNode.Host).Site.GetService(typeof(IDtsVariableService)) as
                        IDtsVariableService;
                using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                {
                    // On success the property is set directly to the new variable's qualified
                    // name, and that name is returned. A null result returns the property's
                    // current value instead.
                    Variable newVariable = variableService.PromptAndCreateVariable(null,
                                                                                   (DtsContainer) selectionNode.Host);
                    if (newVariable != null)
                    {
                        retVal = newVariable.QualifiedName;
                        context.PropertyDescriptor.SetValue(component, retVal);
                    }
                    else
                        retVal = context.PropertyDescriptor.GetValue(component);
                }
            }
            else
            {
                retVal = base.ConvertFrom(context, culture, value);
            }

            return retVal;
        }

        /// <summary>
        /// Starts with the empty-variable and new-variable entries, then adds either all variables,
        /// or only those matching the JavaScript type names read from the property that
        /// JavaScriptTypesProperty names. The whole list is sorted at the end, so the two entries
        /// are sorted along with the variable names.
        /// </summary>
        private ArrayList GetVariables(ITypeDescriptorContext context)
        {
            var list = new ArrayList();

            var selectionNode = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);

            var variableAttribute =
                (VariableAttribute) context.PropertyDescriptor.Attributes[typeof(VariableAttribute)];
            // A property without the attribute uses a default VariableAttribute.
            if (variableAttribute == null)
                variableAttribute = new VariableAttribute();

            Variables vars = ((DtsContainer) selectionNode.Host).Variables;

            list.Add(Res.Common.EmptyVariable);
            list.Add(Res.Common.NEW_VARIABLE);

            if (string.IsNullOrEmpty(variableAttribute.JavaScriptTypesProperty))
            {
                // NOTE: All variables, if we are not looking for javascript compatible variables
                list.AddRange(UtilsUI.GetVariables(selectionNode.Host,
                    variableAttribute.IncludeSystem, null));
            }
            else
            {
                // NOTE: Get specified types from properties, to filter the variables..
                var propertyValue = UtilsUI.GetPropertyDynamic(
                    selectionNode.GetPropertyOwner(context.PropertyDescriptor),
                    variableAttribute.JavaScriptTypesProperty);

                var javascriptTypes = new List<string>();
                // A string value is a single type name; any other value is treated as a string
                // array.
                if (propertyValue is string)
                {
                    javascriptTypes.Add(propertyValue as string);
                } else
                { 
                    javascriptTypes.AddRange(propertyValue as string[]);
                }

                var variableEnumerator = vars.GetEnumerator();
                while (variableEnumerator.MoveNext())
                {
                    Variable variable = variableEnumerator.Current;
                    // System variables are skipped unless IncludeSystem is set.
                    if (variable.SystemVariable && !variableAttribute.IncludeSystem)
                        continue;

                    bool add = false;
                    // The first type name that matches stops the loop. Integer covers the eight
                    // integer TypeCodes, Decimal covers Single, Double and Decimal, and String
                    // covers Char and String. Example: types String and Date with a DateTime
                    // variable: String gives false, Date gives true, and the variable is added.
                    foreach (var t in javascriptTypes)
                    {
                        if (t == "Boolean")
                            add = variable.DataType == TypeCode.Boolean;
                        else if (t == "Number/Integer")
                            add =
                                Array.IndexOf(
                                    new[]
                                    {
                                        TypeCode.SByte, TypeCode.Byte, TypeCode.Int16, TypeCode.UInt16, TypeCode.Int32,
                                        TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64
                                    }, variable.DataType) > -1;
                        else if (t == "Number/Decimal")
                            add =
                                Array.IndexOf(new[] {TypeCode.Single, TypeCode.Double, TypeCode.Decimal},
                                    variable.DataType) > -1;
                        else if (t == "String")
                            add = variable.DataType == TypeCode.Char || variable.DataType == TypeCode.String;
                        else if (t == "Date")
                            add = variable.DataType == TypeCode.DateTime;
                        else if (t == "Object")
                            add = variable.DataType == TypeCode.Object;

                        if (add)
                            break;
                    }

                    if (add)
                        list.Add(variable.QualifiedName);
                }
            }

            // ArrayList.Sort uses the default comparer, which compares strings
            // culture-sensitively.
            list.Sort();

            return list;
        }
    }

    #endregion

    #region WebBrowserHacks

    /// <summary>
    /// Changes the user agent of the embedded web browser.
    /// </summary>
    internal static class WebBrowserHacks
    {
        /// <summary>
        /// Ready-made user agent strings that callers can pass to ChangeUserAgent.
        /// </summary>
        public const string IE11_UA = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";
        public const string IE10_UA = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; WOW64; Trident/6.0)o";
        public const string IE9_UA = "Mozilla/4.0 (compatible; MSIE 9.0; Windows NT 6.1)";
        public const string Chrome = "Mozilla/5.0 (Windows NT 6.2; WOW64) AppleWebKit/537.36 (KHTML like Gecko) Chrome/44.0.2403.155 Safari/537.36";

        /// <summary>
        /// Option ids passed to UrlMkSetSessionOption; the first sets the agent and the second
        /// refreshes it.
        /// </summary>
        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        private const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

        /// <summary>
        /// Ansi marshalling sends the string as single-byte characters; the length argument is the
        /// string's character count.
        /// </summary>
        [DllImport(@"urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// Sends the refresh option with no buffer first, then sets the new agent for the urlmon
        /// session of this process. The return codes are not checked.
        /// </summary>
        public static void ChangeUserAgent(string ua)
        {
            // NOTE: Refreshes the user agent of the session..
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);

            // NOTE: Sets user agent..
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, ua, ua.Length, 0);
        }

        public static void ResetUserAgent()
        {
            ChangeUserAgent(string.Empty);
        }
    }

    #endregion

    #region Custom WinForm TabControl

    /// <summary>
    /// Custom WinForm hack: Hide the tab headers
    /// </summary>
    internal sealed class WizardTabControl : TabControl
    {
        /// <summary>
        /// Win32 tab control message that adjusts the display rectangle.
        /// </summary>
        private const int TCM_ADJUSTRECT = 0x1328;

        public WizardTabControl()
        {
        }

        /// <summary>
        /// At run time the message is answered with a zero result and not passed to the base, so
        /// the native rectangle adjustment for headers does not happen and the headers are not
        /// shown. In design mode the message is handled normally, so the tabs stay visible in the
        /// designer.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            if (msg.Msg == TCM_ADJUSTRECT && !DesignMode)
            {
                msg.Result = IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref msg);
            }
        }
    }

    #endregion
}
