/*
 * Hosts a JavaScript editor for SSIS expressions and functions, with a tree of columns, variables
 * and functions that can be dragged into the text, a property grid of test parameter values, and a
 * live evaluation pane backed by a Jurassic script engine. The host sets TaskHost, ParamsStorage,
 * Input, VirtualColumns and Mode, then calls LoadControlData to build the tree. Every edit of the
 * text calls EvaluateWithParameters, which rebuilds the grid from the names the text uses and then
 * runs ShowResult. Grid edits go into the static _allParameters, which every instance shares and
 * which overrides default sample values on later evaluations. Static tables built once in the
 * static constructor map result CLR types to short type names, so a result can be checked against
 * ColumnDataType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Alsing.Windows.Forms;
using Alsing.Windows.Forms.SyntaxBox;
using Alsing.Windows.Forms.Win32;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using ToolStripButton = System.Windows.Forms.ToolStripButton;
using ToolStripLabel = System.Windows.Forms.ToolStripLabel;
using ToolStripSeparator = System.Windows.Forms.ToolStripSeparator;

namespace WelreRio.SqlServer.SSIS
{
    public partial class JavaScriptEditor : UserControl
    {
        /// <summary>
        /// Signature of the PropertyChanged event; its arguments carry either Modes.Expression with
        /// the editor text, or "SetColumnDataTypeOnUI" with a type or signature string.
        /// </summary>
        public delegate void PropertyChangedHandler(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// Inner syntax control, found by name inside textBoxMain; it supplies clipboard,
        /// undo/redo, selection and the drag events.
        /// </summary>
        private SyntaxBoxControl _syntaxBox;
        /// <summary>
        /// Edit view taken from the syntax control's non-public "editView" field; it maps pixels to
        /// characters and inserts text into the document.
        /// </summary>
        private EditViewControl _textBox;

        /// <summary>
        /// Static, so test values typed in any editor instance stay in effect for every other
        /// instance; keys are parameter, variable or column names and values are the typed test
        /// values.
        /// </summary>
        private static Dictionary<string, object> _allParameters = new Dictionary<string, object>();

        /// <summary>
        /// Maps a CLR full type name to a short category such as "Number", "Date", "Boolean" or
        /// "String", or straight to a Db name for Guid and byte arrays.
        /// </summary>
        private static Hashtable _sampleToShortTypes;

        /// <summary>
        /// Maps a Db type name to a CLR full type name; several Db names share one CLR type, so
        /// reverse lookups take the first match.
        /// </summary>
        private static Dictionary<string, string> _clrTypesToComplexCLR;

        /// <summary>
        /// Backing delegate of the PropertyChanged event, also invoked directly inside this class.
        /// </summary>
        private PropertyChangedHandler _PropertyChanged;
        private string _mode;
        private string _columnDataType;
        private JavaScriptParametersValuesStorage _paramsStorage;
        private TaskHost _taskHost;
        private IDTSInput100 _input;
        private List<InputItemData> _virtualColumns;
        /// <summary>
        /// Text last given through the Text setter; the restore button writes it back into the
        /// editor, so typing alone never changes it.
        /// </summary>
        private string savedText;
        /// <summary>
        /// Engine object created when ParamsStorage is set and passed as `this` to the column
        /// script helpers; it is null until ParamsStorage has been assigned.
        /// </summary>
        private ObjectInstance columnsCache;

        /// <summary>
        /// Runs once per process before first use, so both lookup tables exist before any instance
        /// checks a result type.
        /// </summary>
        static JavaScriptEditor()
        {
            InitClrTypeMappings();
            InitSampleTypeMappings();
        }

        /// <summary>
        /// Wires the inner syntax control for drag-and-drop and hooks the property grid's inner
        /// edit boxes so that typing a test value re-evaluates at once.
        /// </summary>
        public JavaScriptEditor()
        {
            InitializeComponent();

            // Replaces the "JavaScript" format that the designer assigned.
            textBoxMain.Format = "RichTextBox";
            // Drops are handled by the inner syntax control's handlers attached below.
            textBoxMain.DetachDragDropEvents();
            textBoxMain.SetScrollBar(ScrollBars.None);
            // Leaving the editor reports the current text to the host under the Modes.Expression
            // key, in function mode as well.
            textBoxMain.Leave += delegate
            {
                if (_PropertyChanged != null)
                    _PropertyChanged(this, new PropertyChangedEventArgs(Modes.Expression, textBoxMain.Text));
            };
            // Each text change rebuilds the parameter grid and the result.
            textBoxMain.TextChanged += richTextBox1_TextChanged;

            // Find searches the whole child hierarchy; the following statements assume the control
            // was found.
            _syntaxBox =
                textBoxMain.Controls.Find("SyntaxBox", true).FirstOrDefault() as
                    SyntaxBoxControl;

            // InvokeMember with GetField reads the non-public instance field rather than calling a
            // method.
            _textBox =
                _syntaxBox.GetType()
                    .InvokeMember("editView", System.Reflection.BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, _syntaxBox,
                        new object[] { }) as EditViewControl;

            _textBox.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
            _syntaxBox.DragEnter += _syntaxBox_DragEnter;
            // While a tree node is dragged over the editor, the bracketed token under the pointer
            // is selected, so the drop replaces that token instead of inserting text at the caret.
            _syntaxBox.DragOver +=
                delegate(object sender, DragEventArgs e)
                {
                    textBoxMain.Focus();
                    // With the whole text selected the selection is kept, and the drop then
                    // replaces everything.
                    if (_syntaxBox.Selection.Text.Length > 0 &&
                        _syntaxBox.Selection.Text.Length == textBoxMain.Text.Length)
                        return;
                    if (textBoxMain.Text != string.Empty)
                    {
                        // The lookbehind and lookahead leave the brackets out of each match: for
                        // "[A] + [B]" the matches are "A" at index 1 and "B" at index 7, each of
                        // length 1.
                        MatchCollection matchList =
                            Regex.Matches(textBoxMain.Text, @"(?<=\[).+?(?=\])"); //matches anything in the square brackets 
                        if (matchList.Count > 0)
                        {
                            Point point = _textBox.PointToClient(new Point(e.X, e.Y));
                            // Only the column X of the character under the pointer is used, and it
                            // is compared against match offsets into the full text.
                            int pos = _textBox.Painter.CharFromPixel(point.X, point.Y).X;
                            // The range is inclusive at both ends, so for "A" at index 1 and
                            // length 1 a position of 1 or 2 selects it.
                            Match match = matchList.Cast<Match>().FirstOrDefault(m => pos >= m.Index && pos <= m.Index + m.Length);
                            if (match != null)
                            {
                                // Only the inner text is selected, so the brackets stay around
                                // whatever is dropped.
                                _syntaxBox.Selection.SelStart = match.Index;
                                _syntaxBox.Selection.SelLength = match.Value.Length;
                            }
                            else
                            {
                                // Pointer not on a token: the selection is cleared so that the
                                // drop inserts at the caret.
                                _syntaxBox.ClearSelection();
                            }
                        }
                    }
                };
            _syntaxBox.DragDrop += _syntaxBox_DragDrop;

            // The grid's inner controls exist only once its handle is created; this hooks their
            // TextBoxes and their ControlAdded events, so edit boxes the grid creates later are
            // hooked as well.
            propertyGridResults.HandleCreated += delegate
            {
                SetupUpdateOnChange(propertyGridResults);
                AttachPropertyChangeEvent(propertyGridResults);
            };
            propertyGridResults.ControlAdded += propertyGridResults_ControlAdded;
        }

        /// <summary>
        /// The add and remove accessors change the handler list without a lock: each one reads the
        /// current delegate, builds the combined or reduced one, and swaps it in with
        /// CompareExchange, trying again if another thread changed it in between.
        /// </summary>
        public event PropertyChangedHandler PropertyChanged
        {
            add
            {
                PropertyChangedHandler handler = _PropertyChanged;
                PropertyChangedHandler comparandDelegate;
                do
                {
                    comparandDelegate = handler;
                    var newDelegate = (PropertyChangedHandler) Delegate.Combine(comparandDelegate, value);
                    handler = Interlocked.CompareExchange(ref _PropertyChanged, newDelegate, comparandDelegate);
                } while (handler != comparandDelegate);
            }
            remove
            {
                PropertyChangedHandler handler = _PropertyChanged;
                PropertyChangedHandler comparandDelegate;
                do
                {
                    comparandDelegate = handler;
                    var newDelegate = (PropertyChangedHandler) Delegate.Remove(comparandDelegate, value);
                    handler = Interlocked.CompareExchange(ref _PropertyChanged, newDelegate, comparandDelegate);
                } while (handler != comparandDelegate);
            }
        }

        /// <summary>
        /// Builds the tree in order: Columns, Variables, Functions from the XML resource, then user
        /// functions, which are filed under the Functions node and so need it to exist first.
        /// Calling it again adds the Columns, Variables and Functions roots a second time.
        /// </summary>
        public void LoadControlData()
        {
            PopulateColumnsAndVariables();
            PopulateStandCast();
            PopulateUDFNodesFromScriptTask();
            CollapseTreeViewNodes();
            // The toolbar caption shows the function or the expression label according to Mode.
            toolStripLabel1.Text = Mode == Modes.Function
                ? Res.DerivedColumnComponent.Function
                : Res.DerivedColumnComponent.Expression;
        }

        private void PopulateColumnsAndVariables()
        {
            // A Columns root is added only when there is at least one virtual column.
            if (_virtualColumns != null && _virtualColumns.Count > 0)
            {
                var mainRoot = treeView.Nodes.Add(Res.DerivedColumnComponent.Columns);
                mainRoot.ImageKey = "folder";
                // The loop starts at index 1, so entry 0 of _virtualColumns gets no node.
                for (int t = 1; t < _virtualColumns.Count; t++)
                {
                    // Key is the bracketed name, which a drop inserts in expression mode; display
                    // text is the bare name. The Tag keeps the column type string that a drop
                    // reports to the host.
                    var item = mainRoot.Nodes.Add("[" + _virtualColumns[t].Value + "]", _virtualColumns[t].Value,
                        "col");
                    item.Tag = _virtualColumns[t].Type.ToString();
                }
                mainRoot.Expand();
            }

            // Maps a variable's TypeCode to the Db type name used by the compatibility check; it
            // has an entry for every TypeCode member, so the lookup below always finds a key.
            var icon = new Dictionary<TypeCode, string>()
            {
                {TypeCode.Empty, "null"},
                {TypeCode.Object, "null"},
                {TypeCode.DBNull, "null"},
                {TypeCode.Boolean, "DbBoolean"},
                {TypeCode.Char, "DbChar"},
                {TypeCode.SByte, "DbSByte"},
                {TypeCode.Byte, "DbByte"},
                {TypeCode.Int16, "DbInt16"},
                {TypeCode.UInt16, "DbChar"},
                {TypeCode.Int32, "DbInt32"},
                {TypeCode.UInt32, "DbUInt32"},
                {TypeCode.Int64, "DbInt64"},
                {TypeCode.UInt64, "DbUInt64"},
                {TypeCode.Single, "DbUSingle"},
                {TypeCode.Double, "DbUDouble"},
                {TypeCode.Decimal, "DbNumeric"},
                {TypeCode.DateTime, "DbDateTime"},
                {TypeCode.String, "DbMemo"},
            };

            // User variables hang directly under Variables; system variables go into their own
            // child folder.
            var globalVariablesNode = treeView.Nodes.Add(Res.DerivedColumnComponent.Variables);
            globalVariablesNode.ImageKey = "folder";

            var sysVarNode = globalVariablesNode.Nodes.Add(Res.DerivedColumnComponent.SystemVariables);
            sysVarNode.ImageKey = "folder";
            // Walks every variable visible to the task host, so TaskHost must be set before
            // LoadControlData.
            VariableEnumerator varEnumerator = _taskHost.Variables.GetEnumerator();

            while (varEnumerator.MoveNext())
            {
                Variable var = varEnumerator.Current;
                // Node key is built from the qualified name with fixed delimiters and is inserted
                // on drop in expression mode; the display text is the qualified name used for
                // lookups in LabelStatusData.
                var item = var.SystemVariable
                    ? sysVarNode.Nodes.Add("{" + var.QualifiedName + "]", var.QualifiedName, "var")
                    : globalVariablesNode.Nodes.Add("{" + var.QualifiedName + "]", var.QualifiedName, "var");
                item.Tag = icon[var.DataType];
            }
        }

        /// <summary>
        /// Adds the built-in functions: the Functions root is keyed by its own resource text, so
        /// later code can index treeView.Nodes by that text.
        /// </summary>
        private void PopulateStandCast()
        {
            var functionsNode = treeView.Nodes.Add(Res.DerivedColumnComponent.Functions,
                Res.DerivedColumnComponent.Functions);
            functionsNode.ImageKey = "folder";

            // Each Group element becomes a folder; each child element must hold Signature, Name
            // and Description elements, or reading InnerText throws.
            XmlDocument doc = Utils.LoadXmlDocSafe(Res.DerivedColumnComponent.JSExpressions);
            foreach (XmlNode node in doc.GetElementsByTagName("Group"))
            {
                var item = functionsNode.Nodes.Add(node.Attributes["Name"].Value, node.Attributes["Name"].Value, "folder");
                foreach (XmlNode cNode in node.ChildNodes)
                {
                    // Key is the signature, shown as the quoted identifier in the status pane;
                    // display text is the name, which a drop inserts.
                    var t = item.Nodes.Add(cNode["Signature"].InnerText, cNode["Name"].InnerText, "expr");
                    t.Tag = cNode["Description"].InnerText;
                    t.ToolTipText = cNode["Description"].InnerText;
                }
            }
        }

        /// <summary>
        /// Rebuilds the user-function folder from the functions now defined in the engine's global
        /// scope; any earlier folder is removed first, so calling it again by way of Refresh does
        /// not duplicate entries.
        /// </summary>
        private void PopulateUDFNodesFromScriptTask()
        {
            if (treeView.Nodes.Find(Res.DerivedColumnComponent.DerivedColumnsUserFunctions, true).Any())
            {
                treeView.Nodes.Remove(treeView.Nodes.Find(Res.DerivedColumnComponent.DerivedColumnsUserFunctions, true)[0]);
            }

            var udfFuncs = new List<Tuple<UserDefinedFunction, string>>();
            // Only values whose exact runtime type is UserDefinedFunction are picked; subclasses
            // are skipped.
            foreach (PropertyNameAndValue nv in _paramsStorage.ExecutionHelper.Engine.Global.Properties)
            {
                if (nv.Value.GetType() == typeof(UserDefinedFunction))
                {
                    var udf = (UserDefinedFunction) nv.Value;
                    // Functions whose body carries the derivedcolumnsudf marker get their tag text
                    // attached; in expression mode unmarked functions are listed with empty
                    // metadata, while in function mode they are left out.
                    Match tagContent = Regex.Match(udf.BodyText, @"""(?<=derivedcolumnsudf ).+?(?="")",
                        RegexOptions.Singleline);
                    if (tagContent.Success)
                    {
                        udfFuncs.Add(Tuple.Create(udf, tagContent.Groups[1].Value.Trim()));
                    }
                    else if (Mode == Modes.Expression)
                    {
                        udfFuncs.Add(Tuple.Create(udf, string.Empty));
                    }
                }
            }

            // The folder is created only if at least one function was collected.
            if (udfFuncs.Count > 0)
            {
                var root = treeView.Nodes[Res.DerivedColumnComponent.Functions].Nodes.Add(Res.DerivedColumnComponent.DerivedColumnsUserFunctions,
                    Res.DerivedColumnComponent.DerivedColumnsUserFunctions);
                root.ImageKey = "folder";
                foreach (var nfv in udfFuncs)
                {
                    var desc = string.Empty;
                    var displayName = string.Empty;
                    var targetNode = root;
                    // Non-empty metadata is read as XML: DESCRIPTION becomes the node key,
                    // SIGNATURE the tag and tooltip, and TAG the key of an existing tree node to
                    // file the function under.
                    if (nfv.Item2 != string.Empty)
                    {
                        try
                        {
                            var doc = Utils.LoadXmlDocSafe(nfv.Item2);
                            desc = doc.SelectSingleNode("DESCRIPTION").InnerText;
                            displayName = doc.SelectSingleNode("SIGNATURE").InnerText;
                            // If the TAG key matches no node, targetNode becomes null and the
                            // function is skipped; any parse failure is swallowed, leaving
                            // whatever values were already set.
                            targetNode =
                                treeView.Nodes.Find(doc.SelectSingleNode("TAG").InnerText,
                                    true).FirstOrDefault();
                        }
                        catch
                        {
                        }
                    }

                    // The display text doubles as a duplicate check: a function whose text already
                    // exists under the target parent is not added again.
                    var funcName = GetUDFNameAndParams(nfv.Item1);
                    if (targetNode != null &&
                        targetNode.Nodes.Cast<TreeNode>().All(a => a.Text != funcName))
                    {
                        var item = targetNode.Nodes.Add(desc, funcName, "expr");
                        item.Tag = displayName;
                        item.ToolTipText = displayName;
                    }
                }

                // if its empty remove it and dont display anything in the treeview
                if (root.Nodes.Count == 0)
                {
                    // The folder stays empty when every function was filed elsewhere through TAG
                    // or skipped.
                    treeView.Nodes.Remove(root);
                }
            }
        }

        /// <summary>
        /// Appends a child count to each direct child of Functions, for example a group keyed
        /// "Math" with 5 entries reads "Math (5)"; building the text from Name keeps counts from
        /// piling up on repeated calls.
        /// </summary>
        private void CollapseTreeViewNodes()
        {
            foreach (TreeNode node in treeView.Nodes[Res.DerivedColumnComponent.Functions].Nodes)
            {
                node.Text = node.Name + " (" + node.Nodes.Count + ")";
            }
        }

        /// <summary>
        /// Builds the display text: the name, then each argument name wrapped in a fixed quoted
        /// pattern, joined by commas; a function with no arguments gives "name()".
        /// </summary>
        private static string GetUDFNameAndParams(UserDefinedFunction udf)
        {
            var sb = new StringBuilder();
            sb.Append(udf.Name + "(");
            if (udf.ArgumentNames.Count > 0)
            {
                for (int i = 0; i < udf.ArgumentNames.Count; i++)
                {
                    sb.Append(@"""(?" + udf.ArgumentNames[i] + @"\s([\w])+)""" +
                              (i != udf.ArgumentNames.Count - 1 ? "," : ""));
                }
            }

            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds only the user-function folder and the counts; base.Refresh is not called, so no
        /// repaint is requested here.
        /// </summary>
        public override void Refresh()
        {
            PopulateUDFNodesFromScriptTask();
            CollapseTreeViewNodes();
        }

        /// <summary>
        /// Setting the editor text also fires the TextChanged handler, which re-evaluates with the
        /// emptied text.
        /// </summary>
        public void Clean()
        {
            textBoxMain.Text = string.Empty;
            labelStatus.Text = string.Empty;
            propertyGridResults.SelectedObject = null;
        }

        /// <summary>
        /// Static entry point for callers without an editor; it uses the shared test values as
        /// overrides.
        /// </summary>
        public static object GetExpressionEvalParameters(ObjectInstance columnsCache, string expression, Variables variables)
        {
            return CreateParameters(columnsCache, _allParameters, expression, variables);
        }

        /// <summary>
        /// X is the column and Y the row of the caret; the view then scrolls to show it.
        /// </summary>
        public void SetPosition(int X, int Y)
        {
            textBoxMain.Caret.SetPos(new Alsing.SourceCode.TextPoint(X, Y));
            textBoxMain.ScrollIntoView();
        }

        /// <summary>
        /// Recomputes the result with the current parameters only; EvaluateWithParameters first
        /// rebuilds the grid from the text.
        /// </summary>
        public void Evaluate()
        {
            ShowResult();
        }

        public void EvaluateWithParameters()
        {
            ShowCustomParameters();
            ShowResult();
        }

        /// <summary>
        /// Depth-first and case-insensitive: each node whose text contains s is cloned, with its
        /// subtree, flat into parent, and the search still goes into every child, so a matching
        /// folder and its matching descendants both appear. An empty s matches every node.
        /// </summary>
        private void AddNodes(TreeNode currentNode, TreeNode parent, string s)
        {
            foreach (var child in currentNode.Nodes.Cast<TreeNode>())
            {
                if (child.Text.ToLower().Contains(s.ToLower()))
                {
                    parent.Nodes.Add((TreeNode) child.Clone());
                }
                AddNodes(child, parent, s);
            }
        }

        /// <summary>
        /// Turns a whole function declaration into a call with the same parameter names: "function
        /// add(a, b) { return a+b; }" gives "add(a, b)". The anchors require the text to start with
        /// "function" and end with "}", so any other text is returned unchanged.
        /// </summary>
        private string ConvertToExecutableExpression(string expression)
        {
            Regex re = new Regex(@"^function\s*(\w+)\s*\(([\w\s,]*)\)\s*\{[\s\S]*\}$");
            Match m = re.Match(expression);
            if (m.Success)
            {
                return m.Groups[1].Value + "(" + m.Groups[2].Value + ")";
            }
            return expression;
        }


        #region Editor
        /// <summary>
        /// The inserted text depends on mode and node kind: in function mode variables go through
        /// VariableFullName, functions insert their display text, and other nodes their key; in
        /// expression mode functions insert their display text and all other nodes their key.
        /// </summary>
        private void _syntaxBox_DragDrop(object sender, DragEventArgs e)
        {
            // Drops on the edit view were turned off in treeView_MouseDown when the drag began;
            // they are turned back on here.
            _textBox.AllowDrop = true;
            // get drag data/drop data
            var newNode = (TreeNode) e.Data.GetData(typeof(TreeNode));
            if (newNode != null)
            {
                string text = null;
                if (Mode == Modes.Function)
                {
                    if (newNode.ImageKey == "var")
                    {
                        text = JavaScriptConst.VariableFullName(newNode.Text, _paramsStorage.IsTask);
                    }
                    else if (newNode.ImageKey == "expr")
                    {
                        text = newNode.Text;
                    }
                    else
                    {
                        text = newNode.Name;
                    }
                }
                else
                {
                    text = newNode.ImageKey != "expr" ? newNode.Name : newNode.Text;
                }

                // Worked out before the edit: an empty or whitespace-only document, or one fully
                // selected, counts as a fresh start, and only then is the host told the dropped
                // node's type.
                bool documentEmpty = string.IsNullOrWhiteSpace(textBoxMain.Text) ||
                                     (_syntaxBox.Selection.Text.Length > 0 &&
                                      _syntaxBox.Selection.Text.Length == textBoxMain.Text.Length);

                // A selection, often the token chosen during DragOver, is overwritten with the
                // dropped text and then collapsed to its end; without one the text goes in at the
                // caret column and row.
                if (_syntaxBox.Selection.Text.Length > 0)
                {
                    string selectedText = _syntaxBox.Selection.Text;
                    textBoxMain.Text = textBoxMain.Text.Replace(selectedText, text);
                    _syntaxBox.Selection.SelStart = _syntaxBox.Selection.SelEnd;
                }
                else
                {
                    _textBox.Document.InsertText(text, textBoxMain.Caret.Position.X, textBoxMain.Caret.Position.Y);
                }
                // For function nodes the value sent is the signature key; for columns and
                // variables it is the Tag type string, or null when there is no Tag.
                if (documentEmpty && _PropertyChanged != null)
                    _PropertyChanged(this,
                        new PropertyChangedEventArgs("SetColumnDataTypeOnUI",
                            newNode.ImageKey == "expr"
                                ? newNode.Name
                                : (newNode.Tag == null ? null : newNode.Tag.ToString())));
            }
        }

        /// <summary>
        /// Any drag entering the editor is accepted as a copy, so DragDrop must cope with data that
        /// is not a TreeNode.
        /// </summary>
        private void _syntaxBox_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Fires on every keystroke in the editor, so the grid and the result follow the text.
        /// </summary>
        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            EvaluateWithParameters();
        }

        /// <summary>
        /// Shows the closed-folder icon; collapse events come only from nodes that have children.
        /// </summary>
        private void treeView_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.ImageKey = "folder";
            e.Node.SelectedImageKey = "folder";
        }

        /// <summary>
        /// Shows the open-folder icon while the node is expanded.
        /// </summary>
        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.ImageKey = "openedfolder";
            e.Node.SelectedImageKey = "openedfolder";
        }

        /// <summary>
        /// Enter runs a search: any earlier results root is removed, then every top-level node is
        /// searched; the new root is added after the loop, so it never searches itself, and only
        /// when something matched.
        /// </summary>
        private void textBoxSearchNode_SearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                var searchResults = new TreeNode(Res.DerivedColumnComponent.SearchResults);
                searchResults.ImageKey = "find";
                if (treeView.Nodes.Find(Res.DerivedColumnComponent.SearchResults, false).Count() > 0)
                {
                    treeView.Nodes.Remove(treeView.Nodes.Find(Res.DerivedColumnComponent.SearchResults, false)[0]);
                }
                foreach (TreeNode child in treeView.Nodes)
                {
                    AddNodes(child, searchResults, textBoxSearchNode.Text.Trim());
                }
                if (searchResults.Nodes.Count > 0)
                {
                    // The key is set at this point so that later Find calls by key locate and
                    // remove this root.
                    searchResults.Name = Res.DerivedColumnComponent.SearchResults;
                    treeView.Nodes.Add(searchResults);
                    searchResults.ExpandAll();
                }
            }
        }

        /// <summary>
        /// Clears the search: removes the results root if one exists and empties the search box.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            if (treeView.Nodes.Find(Res.DerivedColumnComponent.SearchResults, false).Count() > 0)
            {
                treeView.Nodes.Remove(treeView.Nodes.Find(Res.DerivedColumnComponent.SearchResults, false)[0]);
            }
            textBoxSearchNode.Text = string.Empty;
        }

        /// <summary>
        /// Height 0 leaves the height unbounded, so the auto-sized status label wraps at the panel
        /// width instead of growing wider.
        /// </summary>
        private void panelStatus_ClientSizeChanged(object sender, EventArgs e)
        {
            labelStatus.MaximumSize = new Size(panelStatus.Width, 0);
        }

        /// <summary>
        /// A press on a leaf starts a drag of that node and fills the status pane; a press on a
        /// folder clears the pane.
        /// </summary>
        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
            var selectedNode = treeView.HitTest(e.X, e.Y);
            if (selectedNode.Node != null)
            {
                // Keeping the selected icon the same as the normal one stops selection from
                // switching icons.
                selectedNode.Node.SelectedImageKey = selectedNode.Node.ImageKey;
                treeView.SelectedNode = selectedNode.Node;
                if (selectedNode.Node.Nodes.Count == 0)
                {
                    // Turned back on in _syntaxBox_DragDrop; DoDragDrop returns only once the drag
                    // ends.
                    _textBox.AllowDrop = false;
                    LabelStatusData(treeView.SelectedNode);
                    treeView.DoDragDrop(treeView.SelectedNode, DragDropEffects.All);
                }
                else
                {
                    labelStatus.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds the description shown for a node: functions give their key and description,
        /// columns their SSIS type, length and name, and variables their name, current value and
        /// type; folders give empty text.
        /// </summary>
        private void LabelStatusData(TreeNode treeNode)
        {
            var sb = new StringBuilder();

            switch (treeNode.ImageKey)
            {
                case "expr":
                    if (treeNode.Name != string.Empty)
                    {
                        sb.Append("Quoted Identifier: " + treeNode.Name);
                    }
                    sb.Append(Environment.NewLine);
                    sb.Append(treeNode.Tag);

                    break;
                case "col":
                    // Looks the column up by its display text in the virtual input, so Input must
                    // be set.
                    IDTSVirtualInputColumn100 column =
                        _input.GetVirtualInput().VirtualInputColumnCollection.GetVirtualInputColumnByName(null, treeNode.Text);
                    if (column != null)
                    {
                        sb.Append("Type: " + column.DataType);
                        sb.Append(Environment.NewLine);
                        sb.Append("Length: " + column.Length);
                        sb.Append(Environment.NewLine);
                        sb.Append("Quoted Identifier: " + column.Name);
                    }
                    break;

                case "var":

                    // Looks the variable up by qualified name in the task host's collection.
                    Variable var = _taskHost.Variables[treeNode.Text];
                    if (var != null)
                    {
                        sb.Append("Quoted Identifier: " + var.Name);
                        sb.Append(Environment.NewLine);
                        sb.Append("CurrentValue: " + var.Value);
                        sb.Append(Environment.NewLine);
                        sb.Append("Type: " + var.DataType);
                    }
                    break;
            }

            labelStatus.Text = sb.ToString();
        }
        #endregion


        #region PropertyGrid handle
        /// <summary>
        /// Shows the caption only while the status text is empty.
        /// </summary>
        private void labelStatusCaption_Click(object sender, EventArgs e)
        {
            labelStatusCaption.Visible = labelStatus.Text == string.Empty;
        }

        /// <summary>
        /// After a committed grid edit, every grid value is copied into the shared overrides, the
        /// result is recomputed, and the host receives the current text.
        /// </summary>
        private void PropertyGridResults_PropertyValueChanged(object sender,
            PropertyValueChangedEventArgs e)
        {
            if (propertyGridResults.SelectedObject != null)
            {
                foreach (var nv in ((Common.ExpandoTypeDescriptor)propertyGridResults.SelectedObject).Expando)
                {
                    _allParameters[nv.Key] = nv.Value;
                }
            }

            ShowResult();
            if (_PropertyChanged != null)
                _PropertyChanged(this, new PropertyChangedEventArgs(Modes.Expression, textBoxMain.Text));
        }

        /// <summary>
        /// Each control the grid adds, and its children, gets both hooks, so nested edit boxes
        /// created later are covered.
        /// </summary>
        private void propertyGridResults_ControlAdded(object sender, ControlEventArgs e)
        {
            AttachPropertyChangeEvent(e.Control);
            SetupUpdateOnChange(e.Control);
        }

        /// <summary>
        /// Runs on each keystroke in a grid edit box: the raw text, as a string, is stored under
        /// the selected property's label, and the result is recomputed without rebuilding the grid.
        /// </summary>
        private void textBox_ValueChanged(object sender, EventArgs e)
        {
            var tb = sender as Control;
            if (tb == null)
            {
                return;
            }
            GridItem gi = propertyGridResults.SelectedGridItem;
            // Category rows are ignored; only property rows name a parameter.
            if (gi != null && gi.GridItemType == GridItemType.Property)
            {
                string column = propertyGridResults.SelectedGridItem.Label;
                _allParameters[column] = tb.Text;
                ShowResult();
            }

        }

        private void richTextBoxResults_TextChanged(object sender, EventArgs e)
        {
            // Line indices start at 0, so a result whose last line index exceeds 1, meaning three
            // or more lines, gets a vertical scrollbar; one or two lines show none.
            if (textBoxResults.GetLineFromCharIndex(textBoxResults.TextLength) > 1)
            {
                textBoxResults.ScrollBars = RichTextBoxScrollBars.Vertical;
            }
            else
            {
                textBoxResults.ScrollBars = RichTextBoxScrollBars.None;
            }
        }

        private void AttachPropertyChangeEvent(Control control)
        {
            var tb = control as TextBox;
            if (tb != null)
            {
                // Removing before adding leaves exactly one subscription even when a control is
                // visited again.
                tb.TextChanged -= textBox_ValueChanged;
                tb.TextChanged += textBox_ValueChanged;
            }

            foreach (Control childControl in control.Controls)
            {
                AttachPropertyChangeEvent(childControl);
            }
        }

        private void SetupUpdateOnChange(Control control)
        {
            // Same remove-then-add rule, so repeated calls never stack ControlAdded handlers.
            control.ControlAdded -= propertyGridResults_ControlAdded;
            control.ControlAdded += propertyGridResults_ControlAdded;

            foreach (Control childControl in control.Controls)
            {
                SetupUpdateOnChange(childControl);
            }
        }

        /// <summary>
        /// Fills the grid with the parameters the text needs: in function mode they come from the
        /// call text, in expression mode from the variables and columns the expression refers to.
        /// </summary>
        private void ShowCustomParameters()
        {
            IDictionary<string, object> propertyCollection = new ExpandoObject();
            if (Mode == Modes.Function)
            {
                string rawExpression = ConvertToExecutableExpression(textBoxMain.Text);
                if (rawExpression != string.Empty)
                {
                    string[] paramSplit = null;
                    // For "add(a, b)" pFrom is 4 and pTo is 8, giving "a, b", which splits into
                    // "a" and " b"; names are not trimmed, so the second key keeps its leading
                    // space. Without parentheses pTo is -1 and no names are taken.
                    int pFrom = rawExpression.IndexOf('(') + 1;
                    int pTo = rawExpression.LastIndexOf(')');
                    if (pFrom >= 0 && pTo >= 0 && pTo > pFrom)
                        paramSplit = rawExpression.Substring(pFrom, pTo - pFrom).Split(',');

                    if (paramSplit != null)
                    {
                        foreach (string col in paramSplit.Where(x => x.Trim() != string.Empty))
                        {
                            if (_allParameters.ContainsKey(col))
                            {
                                propertyCollection[col] = _allParameters[col];
                            }
                            else
                            {
                                // A name with no stored test value gets the string sample value.
                                propertyCollection[col] = GetDefaultValue(DataType.DT_STR);
                            }
                        }
                    }
                }
            }
            else
            {
                // Needs columnsCache, so ParamsStorage must have been set.
                propertyCollection = CreateParameters(columnsCache, _allParameters, textBoxMain.Text,
                    _taskHost.Variables);
            }
            propertyGridResults.SelectedObject = new Common.ExpandoTypeDescriptor((ExpandoObject) propertyCollection);
        }

        /// <summary>
        /// Calls two script helpers named in JavaScriptConst: one lists the variable names used by
        /// the expression, and the other lists the column names and fills errors at matching
        /// indices with each column's data type. Stored test values win; otherwise a variable takes
        /// its live value and a column takes the sample value for its type.
        /// </summary>
        private static IDictionary<string, object> CreateParameters(ObjectInstance columnsCache, Dictionary<string, object> allParameters, string expression, Variables variables)
        {
            IDictionary<string, object> propertyCollection = new ExpandoObject();

            var engine = columnsCache.Engine;

            var exprVarsFunc =
                engine.Evaluate(JavaScriptConst.ExpressionVarsFuncFullName) as FunctionInstance;
            ArrayInstance exprVars = exprVarsFunc.Call(null, expression) as ArrayInstance;

            foreach (string varName in exprVars.ElementValues)
            {
                if (allParameters.ContainsKey(varName))
                {
                    propertyCollection[varName] = allParameters[varName];
                }
                else
                {
                    // The variable name must exist in the collection passed in, since its Value is
                    // read directly.
                    propertyCollection[varName] = variables[varName].Value;
                }
            }

            var exprColsFunc =
                engine.Evaluate(JavaScriptConst.ExpressionColsFuncFullName) as FunctionInstance;

            var errors = engine.Array.Construct();

            ArrayInstance exprCols = exprColsFunc.Call(columnsCache, expression, errors) as ArrayInstance;

            for (int icols = 0; icols < exprCols.Length; icols++)
            {
                string colName = exprCols[icols] as string;
                if (allParameters.ContainsKey(colName))
                {
                    propertyCollection[colName] = allParameters[colName];
                }
                else
                {
                    // The element at the same index in the errors array is unwrapped and cast to
                    // an SSIS DataType to pick the sample value.
                    object dt = errors[icols];
                    propertyCollection[colName] = GetDefaultValue((DataType) TypeUtilities.UnwrapClrValues(dt));
                }
            }
            return propertyCollection;
        }

        /// <summary>
        /// Evaluates the editor text and writes the value, the error lines or the exception message
        /// into the results pane.
        /// </summary>
        private void ShowResult()
        {
            if (textBoxMain.Text == string.Empty)
            {
                textBoxResults.Text = string.Empty;
                return;
            }

            var engine = _paramsStorage.ExecutionHelper.Engine;
            try
            {
                IDictionary<string, object> propertyCollection = new ExpandoObject();
                // If any stored test value exists, the whole shared dictionary is used, including
                // names this text does not use; otherwise the values shown in the grid are used.
                if (_allParameters.Count > 0)
                {
                    propertyCollection = _allParameters;
                }
                else if (propertyGridResults.SelectedObject != null)
                    propertyCollection = ((Common.ExpandoTypeDescriptor) propertyGridResults.SelectedObject).Expando;

                if (Mode == Modes.Function)
                {
                    // Running the declaration first defines the function in the engine's global
                    // scope, where it stays for later calls.
                    engine.Evaluate(textBoxMain.Text);
                    string rawExpression = ConvertToExecutableExpression(textBoxMain.Text);
                    object result = EvaluateFunctionExpression(engine, rawExpression, propertyCollection);
                    textBoxResults.Text = JavaScriptUtils.GetValueAsString(engine, result, null, null);
                }
                else
                {
                    string expressionText = textBoxMain.Text;
                    var errors = engine.Array.Construct();  
                    // Conversion problems are collected in errors, one entry per message, instead
                    // of being thrown.
                    object result = EvaluateExpression(expressionText, propertyCollection, columnsCache, errors);

                    if (errors.Length > 0)
                    {
                        string errsMessages = string.Empty;
                        foreach (var err in errors.ElementValues)
                        {
                            if (errsMessages.Length > 0) errsMessages += "\n";
                            errsMessages += TypeUtilities.UnwrapClrValues(err);
                        }
                        textBoxResults.Text = errsMessages;
                        return;
                    }

                    textBoxResults.Text = result.ToString();

                    // The type check runs only when a target column type is set; an incompatible
                    // result gets a suggestion line.
                    if (!string.IsNullOrWhiteSpace(ColumnDataType ?? string.Empty) && !ColumnDataTypeCompatible(result.GetType()))
                    {
                        textBoxResults.AppendText(Environment.NewLine);
                        // p marks where the suggestion starts, so only that part is coloured red.
                        int p = textBoxResults.TextLength;
                        textBoxResults.AppendText(SuggestedDataType(result.GetType()));
                        textBoxResults.Select(p, textBoxResults.TextLength - p);
                        textBoxResults.SelectionColor = Color.Red;
                    }
                }
            }
            catch (Exception ex)
            {
                textBoxResults.Text = ex.Message;
            }
        }

        /// <summary>
        /// A script helper turns the raw expression into executable script and reports problems
        /// into errors; if there are any, null is returned. Otherwise a function with the single
        /// parameter __Buffer and the body "return E;", where E is the converted text, is called
        /// with a context object as this whose Variables holds the test values, and with a row
        /// buffer over the same values.
        /// </summary>
        public static object EvaluateExpression(string rawExpression, IDictionary<string, object> paramsDict, ObjectInstance columnsCache, ArrayInstance errors)
        {
            var engine = columnsCache.Engine;

            var expressionExecutableFunc =
                engine.Evaluate(JavaScriptConst.ExecutableExpressionFuncFullName) as FunctionInstance;
            string expression =
                TypeUtilities.UnwrapClrValues(expressionExecutableFunc.Call(columnsCache, rawExpression, errors)) as string;

            if (errors.Length > 0)
            {
                return null;
            }

            var ctx = engine.Object.Construct();

            JavaScriptUIVariables vars = new JavaScriptUIVariables(engine, paramsDict);
            ctx["Variables"] = vars;

            JavaScriptUIBuffer rowBuff = new JavaScriptUIBuffer(engine, paramsDict);

            return
                TypeUtilities.UnwrapClrValues(engine.Function.Construct(new string[]
                    {"__Buffer", string.Format("return {0};", expression)})
                    .Call(ctx, rowBuff));
        }

        /// <summary>
        /// Each dictionary key becomes a parameter name and each value a wrapped argument, both
        /// taken in the same pass so they stay aligned: for {a:1, b:2} and "add(a, b)" this runs a
        /// function with parameters a and b and the body "return add(a, b);" on arguments 1 and 2,
        /// with null as this.
        /// </summary>
        public static object EvaluateFunctionExpression(ScriptEngine scriptEngine, string expression, IDictionary<string, object> paramsDict)
        {
            List<string> functionParams = new List<string>();
            List<object> functionArgs = new List<object>();

            foreach (KeyValuePair<string, object> pv in paramsDict)
            {
                functionParams.Add(pv.Key);
                functionArgs.Add(TypeUtilities.WrapClrValues(scriptEngine, pv.Value, false));
            }

            functionParams.Add(string.Format("return {0};", expression));
            return TypeUtilities.UnwrapClrValues(
                scriptEngine.Function.Construct(functionParams.ToArray()).Call(null, functionArgs.ToArray()));
        }

        /// <summary>
        /// Undefined results and direct subclasses of FunctionInstance always pass. A known type is
        /// reduced to its category, and the category passes if ColumnDataType is among its Db
        /// names: a Double gives "Number", which passes for "DbInt32". Guid and byte arrays need an
        /// exact Db name match, and any unmapped type fails.
        /// </summary>
        private bool ColumnDataTypeCompatible(Type type)
        {
            if (type == typeof (Jurassic.Undefined) || type.BaseType == typeof (Jurassic.Library.FunctionInstance))
                return true;

            // The Hashtable indexer gives null for a missing key, so unmapped types keep their
            // full name; this is how char arrays, string arrays and TimeSpan reach the case
            // labels.
            string ts = _sampleToShortTypes[type.FullName] != null
                ? _sampleToShortTypes[type.FullName].ToString()
                : type.FullName;
            switch (ts)
            {                    
                case "Number":
                case "Boolean":
                case "Date":
                case "String":
                case "System.Char[]":
                case "System.String[]":
                case "System.TimeSpan":
                    return GetTypeValues(ts).Contains(ColumnDataType);
            }
            return _sampleToShortTypes[type.FullName] != null && _sampleToShortTypes[type.FullName].ToString() == ColumnDataType;
        }

        /// <summary>
        /// Lists the Db type names that count as matching each category; an unknown category gives
        /// an empty list, so nothing matches it.
        /// </summary>
        private List<string> GetTypeValues(string complexCLR)
        {
            var clrTypesVarNames = new List<string>();
            switch (complexCLR)
            {
                case "Number":
                    clrTypesVarNames.Add("DbCurrency");
                    clrTypesVarNames.Add("DbNumeric");
                    clrTypesVarNames.Add("DbDecimal");
                    clrTypesVarNames.Add("DbSByte");
                    clrTypesVarNames.Add("DbInt16");
                    clrTypesVarNames.Add("DbInt64");
                    clrTypesVarNames.Add("DbUInt64");
                    clrTypesVarNames.Add("DbUInt32");
                    clrTypesVarNames.Add("DbByte");
                    clrTypesVarNames.Add("DbChar");
                    clrTypesVarNames.Add("DbInt32");
                    clrTypesVarNames.Add("DbUSingle");
                    clrTypesVarNames.Add("DbUDouble");
                    break;
                case "Boolean":
                    clrTypesVarNames.Add("DbBoolean");
                    break;
                case "Date":
                    clrTypesVarNames.Add("DbTimestamp2");
                    clrTypesVarNames.Add("DbDate");
                    clrTypesVarNames.Add("DbTimestamp");
                    clrTypesVarNames.Add("DbDateTime");
                    clrTypesVarNames.Add("DbFileTime");
                    break;
                case "String":
                    clrTypesVarNames.Add("DbLongVarChar");
                    clrTypesVarNames.Add("DbMemo");
                    clrTypesVarNames.Add("DbFixedChar");
                    clrTypesVarNames.Add("DbString");
                    break;
                case "System.Char[]":
                case "System.String[]":
                    clrTypesVarNames.Add("DbWChar");
                    clrTypesVarNames.Add("DbWFixedChar");
                    break;
                case "System.TimeSpan":
                    clrTypesVarNames.Add("DbTime");
                    clrTypesVarNames.Add("DbTime2");
                    break;
            }
            return clrTypesVarNames;
        }

        /// <summary>
        /// Sample values used when no test value is stored, so evaluation has something to run on;
        /// date types give the current time and GUIDs a new value on every call, and unlisted types
        /// give null.
        /// </summary>
        private static object GetDefaultValue(DataType type)
        {
            switch (type)
            {
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_TEXT:
                case DataType.DT_NTEXT:
                    return "test";
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    return new byte[10];
                case DataType.DT_DATE:
                case DataType.DT_FILETIME:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                    return DateTime.Now;
                case DataType.DT_BOOL:
                    return false;
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                    return 10.10M;
                case DataType.DT_I1:
                    return -10;
                case DataType.DT_I2:
                    return 10;
                case DataType.DT_UI4:
                case DataType.DT_I8:
                    return 7941733983L;
                case DataType.DT_I4:
                case DataType.DT_UI1:
                case DataType.DT_UI2:
                    return 100;
                case DataType.DT_UI8:
                    return 100000000000L;
                case DataType.DT_R4:
                    return 25.5f;
                case DataType.DT_R8:
                    return 4.45;
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    return new TimeSpan(0, 0, 0);
                case DataType.DT_DBTIMESTAMPOFFSET:
                    return new DateTimeOffset(2022, 3, 10, 12, 0, 0, TimeSpan.FromHours(-5));
                case DataType.DT_GUID:
                    return Guid.NewGuid();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the warning text: the first Db name whose CLR type equals the result type (Double
        /// gives "DbUDouble"); with no match, the last dot-separated part of the type's full name,
        /// so "System.Object" gives "Object".
        /// </summary>
        private string SuggestedDataType(Type type)
        {
            if (type == typeof(Jurassic.Undefined) || type.BaseType == typeof(Jurassic.Library.FunctionInstance))
                return string.Empty;

            string sn = (from kvp in _clrTypesToComplexCLR where kvp.Value == type.FullName select kvp.Key).FirstOrDefault()??type.FullName;
            string[] names = sn.Split('.');
            sn = (names.Length > 0 ? names[names.Length - 1] : sn);

            return string.Format(Res.DerivedColumnComponent.ChangeDerivedColumnType_2P, 
                ColumnDataType, sn.Replace("System.", string.Empty));
        }
        #endregion


        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            _syntaxBox.Copy();
        }

        private void buttonUndo_Click(object sender, EventArgs e)
        {
            _syntaxBox.Undo();
        }

        private void buttonRedo_Click(object sender, EventArgs e)
        {
            _syntaxBox.Redo();
        }

        private void buttonPasteSpecial_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills _sampleToShortTypes; every key is distinct, since Hashtable.Add throws on a
        /// duplicate.
        /// </summary>
        private static void InitClrTypeMappings()
        {
            _sampleToShortTypes = new Hashtable();

            _sampleToShortTypes.Add("System.Int16", "Number");
            _sampleToShortTypes.Add("System.Int32", "Number");
            _sampleToShortTypes.Add("System.Single", "Number");
            _sampleToShortTypes.Add("System.Double", "Number");
            _sampleToShortTypes.Add("System.Decimal", "Number");
            _sampleToShortTypes.Add("System.SByte", "Number");
            _sampleToShortTypes.Add("System.Byte", "Number");
            _sampleToShortTypes.Add("System.UInt16", "Number");
            _sampleToShortTypes.Add("System.UInt32", "Number");
            _sampleToShortTypes.Add("System.Int64", "Number");
            _sampleToShortTypes.Add("System.UInt64", "Number");
            _sampleToShortTypes.Add("System.DateTime", "Date");
            _sampleToShortTypes.Add("System.Boolean", "Boolean");
            _sampleToShortTypes.Add("System.Guid", "DbGuid");
            _sampleToShortTypes.Add("System.String", "String");
            _sampleToShortTypes.Add("System.Byte[]", "DbBytes");
        }

        /// <summary>
        /// Fills _clrTypesToComplexCLR; a duplicate key would make Dictionary.Add throw inside the
        /// static constructor.
        /// </summary>
        private static void InitSampleTypeMappings()
        {
            _clrTypesToComplexCLR = new Dictionary<string, string>();
            _clrTypesToComplexCLR.Add("DbInt16", "System.Int16");
            _clrTypesToComplexCLR.Add("DbInt32", "System.Int32");
            _clrTypesToComplexCLR.Add("DbInt64", "System.Int64");
            _clrTypesToComplexCLR.Add("DbUSingle", "System.Single");
            _clrTypesToComplexCLR.Add("DbUDouble", "System.Double");

            _clrTypesToComplexCLR.Add("DbDecimal", "System.Decimal");
            _clrTypesToComplexCLR.Add("DbNumeric", "System.Decimal");
            _clrTypesToComplexCLR.Add("DbCurrency", "System.Decimal");

            _clrTypesToComplexCLR.Add("DbTimestamp", "System.DateTime");
            _clrTypesToComplexCLR.Add("DbDateTime", "System.DateTime");
            _clrTypesToComplexCLR.Add("DbDate", "System.DateTime");
            _clrTypesToComplexCLR.Add("DbTimestamp2", "System.DateTime");
            _clrTypesToComplexCLR.Add("DbFileTime", "System.DateTime");

            _clrTypesToComplexCLR.Add("DbBoolean", "System.Boolean");
            _clrTypesToComplexCLR.Add("DbSByte", "System.SByte");
            _clrTypesToComplexCLR.Add("DbByte", "System.Byte");
            _clrTypesToComplexCLR.Add("DbChar", "System.UInt16");
            _clrTypesToComplexCLR.Add("DbUInt32", "System.UInt32");
            _clrTypesToComplexCLR.Add("DbUInt64", "System.UInt64");
            _clrTypesToComplexCLR.Add("DbGuid", "System.Guid");

            _clrTypesToComplexCLR.Add("DbMemo", "System.String");
            _clrTypesToComplexCLR.Add("DbLongVarChar", "System.String");
            _clrTypesToComplexCLR.Add("DbString", "System.String");

            _clrTypesToComplexCLR.Add("DbTime", "System.TimeSpan");
            _clrTypesToComplexCLR.Add("DbTime2", "System.TimeSpan");

            _clrTypesToComplexCLR.Add("DbBytes", "System.Byte[]");

            _clrTypesToComplexCLR.Add("DbFixedChar", "System.Char[]");
            _clrTypesToComplexCLR.Add("DbWChar", "System.Char[]");
            _clrTypesToComplexCLR.Add("DbWFixedChar", "System.Char[]");
        }


        #region properties
        /// <summary>
        /// Compared against Modes.Function almost everywhere, so any other value acts as expression
        /// mode, except that unmarked user functions are listed only when it equals
        /// Modes.Expression.
        /// </summary>
        public string Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Setting the text also records it for the restore button and fires the TextChanged
        /// evaluation; typing in the editor changes only the getter's value.
        /// </summary>
        public override string Text
        {
            get { return textBoxMain.Text; }
            set
            {
                textBoxMain.Text = value;
                savedText = value;
            }
        }

        /// <summary>
        /// Db type name of the target column, such as "DbInt32"; null or whitespace turns the
        /// compatibility warning off.
        /// </summary>
        public string ColumnDataType
        {
            get { return _columnDataType; }
            set { _columnDataType = value; }
        }

        public TaskHost TaskHost
        {
            get { return _taskHost; }
            set { _taskHost = value; }
        }

        /// <summary>
        /// Each assignment creates a fresh column cache object in the storage's engine; the value
        /// is dereferenced at once, so a null assignment throws.
        /// </summary>
        public JavaScriptParametersValuesStorage ParamsStorage
        {
            get { return _paramsStorage; }
            set { _paramsStorage = value;
            columnsCache = _paramsStorage.ExecutionHelper.Engine.Object.Construct();
            }
        }

        public IDTSInput100 Input
        {
            get { return _input; }
            set { _input = value; }
        }

        public List<InputItemData> VirtualColumns
        {
            get { return _virtualColumns; }
            set { _virtualColumns = value; }
        }

        /// <summary>
        /// Set-only; it turns off just the left side (editor, toolbar, grid and results), while the
        /// tree and search stay usable.
        /// </summary>
        public bool Enabled {
            set { splitContainerLeft.Enabled = value; }
        }
        #endregion

        /// <summary>
        /// Immutable pair of a property key and a string value delivered with PropertyChanged.
        /// </summary>
        public class PropertyChangedEventArgs : EventArgs
        {
            private readonly string _prop;
            private readonly string _value;

            public PropertyChangedEventArgs(string property, string value)
            {
                _prop = property;
                _value = value;
            }

            public string Property
            {
                get { return _prop; }
            }

            public string Value
            {
                get { return _value; }
            }
        }

        /// <summary>
        /// Column entry supplied by the host: Value is the column name shown in the tree and Type
        /// the string stored in the node's Tag.
        /// </summary>
        public class InputItemData
        {
            private string _value;
            private string _name;
            private string _type;

            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Type
            {
                get { return _type; }
                set { _type = value; }
            }
        }

        /// <summary>
        /// The same strings the tree code uses as image keys; they match the key names given to the
        /// image list entries.
        /// </summary>
        public static class ImageKeys
        {
            public const string Folder = "folder";
            public const string Find = "find";
            public const string Expression = "expr";
            public const string Column = "col";
            public const string Variable = "var";
            public const string OpenedFolder = "openedfolder";
        }

        /// <summary>
        /// Mode values; Expression also serves as the property key when the editor text is reported
        /// to the host.
        /// </summary>
        public static class Modes
        {
            public const string Function = "function";
            public const string Expression = "expression";
        }
    }
}
