/*
 * Hosts two grids for editing name/value request parameters: a main grid of chosen parameters and
 * a collapsible grid of available parameters that can be dragged or clicked into the main grid.
 * Parameter rows are saved and restored through a single joined string. Each value cell is swapped
 * for a text, list or date cell according to editor information obtained by raising
 * ParameterEditorInformation, which is cached per name in m_Editors. Editors are Jurassic script
 * objects whose properties hold fixed values or functions; list and tree functions get a resource
 * and parameters supplied by LoadParametersInformation handlers. Changing a value can blank the
 * parameters its editor lists, and values containing variables are painted with the variables
 * highlighted.
 */
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using Jurassic.Library;
using Microsoft.DataWarehouse.Controls;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS.UI.Rest
{
	/// <summary>
	/// Control holding the parameters grid in the top panel and the available-parameters grid in
	/// the bottom panel, which stays collapsed until SetAvailableParameters finds rows.
	/// </summary>
	public class ParametersUserControl : UserControl
	{
		/// <summary>
		/// Raised whenever the parameters grid's selection changes, after any selection on the link
		/// column has been cleared.
		/// </summary>
		public event EventHandler SelectionChanged
		{
			add
			{
				EventHandler current = m_SelectionChanged;
				EventHandler expected;
				// Adds without a lock: combine with the delegate just read, then publish only if
				// the field still holds that delegate; if another thread swapped it in between,
				// CompareExchange returns the newer delegate and the loop retries with it.
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_SelectionChanged, updated, expected);
				}
				while ((object)current != expected);
			}
			remove
			{
				EventHandler current = m_SelectionChanged;
				EventHandler expected;
				// Same retry loop using Delegate.Remove; removing a handler that was never added
				// leaves the delegate unchanged, so the exchange succeeds on the first pass.
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_SelectionChanged, updated, expected);
				}
				while ((object)current != expected);
			}
		}

		/// <summary>
		/// Raised at most once per parameter name per load (see m_FireEditorInformationEvent) so
		/// handlers can supply that parameter's editor object in EditorInfo.
		/// </summary>
		public event ParameterEditorHandler ParameterEditorInformation
		{
			add
			{
				ParameterEditorHandler current = m_ParameterEditorHandler;
				ParameterEditorHandler expected;
				// Same compare-and-swap loop as SelectionChanged.
				do
				{
					expected = current;
					ParameterEditorHandler updated = (ParameterEditorHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_ParameterEditorHandler, updated, expected);
				}
				while ((object)current != expected);
			}
			remove
			{
				ParameterEditorHandler current = m_ParameterEditorHandler;
				ParameterEditorHandler expected;
				do
				{
					expected = current;
					ParameterEditorHandler updated = (ParameterEditorHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_ParameterEditorHandler, updated, expected);
				}
				while ((object)current != expected);
			}
		}

		/// <summary>
		/// Raised right before a list, multi-list or tree values function is called; handlers fill
		/// Resource and Parameters, which become the function's first arguments.
		/// </summary>
		public event EditorParametersHandler LoadParametersInformation
		{
			add
			{
				EditorParametersHandler current = m_EditorParametersHandler;
				EditorParametersHandler expected;
				// Same compare-and-swap loop as SelectionChanged.
				do
				{
					expected = current;
					EditorParametersHandler updated = (EditorParametersHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_EditorParametersHandler, updated, expected);
				}
				while ((object)current != expected);
			}
			remove
			{
				EditorParametersHandler current = m_EditorParametersHandler;
				EditorParametersHandler expected;
				do
				{
					expected = current;
					EditorParametersHandler updated = (EditorParametersHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_EditorParametersHandler, updated, expected);
				}
				while ((object)current != expected);
			}
		}

		/// <summary>
		/// Raised at the end of every cell edit in the parameters grid, with a null parameter name.
		/// </summary>
		public event EndEditParameterHandler EndEditParametersInformation
		{
			add
			{
				EndEditParameterHandler current = m_EndEditParameterHandler;
				EndEditParameterHandler expected;
				// Same compare-and-swap loop as SelectionChanged.
				do
				{
					expected = current;
					EndEditParameterHandler updated = (EndEditParameterHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_EndEditParameterHandler, updated, expected);
				}
				while ((object)current != expected);
			}
			remove
			{
				EndEditParameterHandler current = m_EndEditParameterHandler;
				EndEditParameterHandler expected;
				do
				{
					expected = current;
					EndEditParameterHandler updated = (EndEditParameterHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref m_EndEditParameterHandler, updated, expected);
				}
				while ((object)current != expected);
			}
		}

		/// <summary>
		/// Moves both grids below their labels; 16 is the unscaled offset, so at scale 1.5 the
		/// grids start at y = 24 instead of the designer's y = 10.
		/// </summary>
		internal void FixOverlappingOfGridAndLabels(double iDpiScale)
		{
			dgvParameters.Location = new Point(0, (int)(16 * iDpiScale));
			dgvAvailableParameters.Location = new Point(0, (int)(16 * iDpiScale));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Scales the two fixed-width link columns by the DPI factor after the base load; for
			// example a 50-pixel column at scale 1.25 becomes 62.5, stays 62.5 after rounding to
			// one decimal, and is truncated by the int cast to 62.
			float dpiScale = HighDpiHelper.GetDpiScale(this);
			colOpenEditorParameters.Width = (int)Math.Round((double)(colOpenEditorParameters.Width * dpiScale), 1);
			ColOpenDoc.Width = (int)Math.Round((double)(ColOpenDoc.Width * dpiScale), 1);
		}

		/// <summary>
		/// Editor kinds, matched case-insensitively by name against a string read from the editor
		/// object in m_CreateRow, LoadEditorInformation and dgvParameters_CellEndEdit.
		/// </summary>
		public enum EditorType
		{
			None,
			List,
			MList,
			Tree,
			Date,
			Text
		}

		/// <summary>
		/// Base event data; the parameter name is fixed at construction.
		/// </summary>
		public class EditorEventArgs : EventArgs
		{
			public string ParameterName { get; private set; }

			public EditorEventArgs(string parameterName)
			{
				ParameterName = parameterName;
			}
		}

		/// <summary>
		/// Filled by LoadParametersInformation handlers; Resource and Parameters are passed as the
		/// first two arguments of the editor's values function.
		/// </summary>
		public class EditorParametersEventArgs : EditorEventArgs
		{
			public ObjectInstance Resource { get; set; }

			public ObjectInstance Parameters { get; set; }

			public EditorParametersEventArgs(string parameterName)
				: base(parameterName)
			{
			}
		}

		/// <summary>
		/// Filled by ParameterEditorInformation handlers; this control reads back only EditorInfo,
		/// while EditorType is also set by LoadEditorInformation.
		/// </summary>
		public class ParameterEditorEventArgs : EditorEventArgs
		{
			public EditorType EditorType { get; set; }

			public ObjectInstance EditorInfo { get; set; }

			public ParameterEditorEventArgs(string parameterName)
				: base(parameterName)
			{
			}
		}

		internal static class Consts
		{
			public const string Type = "type";

			public const string Values = "values";

			public const string Title = "title";

			public const string Description = "description";

			public const string SelectionValid = "selectionValid";

			public const string Format = "format";

			public const string Depends = "depends";

			public const string ExternalParamTag = "external";

			public const string Tree = "tree";

			public const string MList = "mlist";

			public const string Xml = "xml";

			public const string MListSeparator = ",";
		}

		public delegate void ParameterEditorHandler(object sender, ParameterEditorEventArgs e);

		public delegate void EditorParametersHandler(object sender, EditorParametersEventArgs e);

		/// <summary>
		/// Same signature as EditorParametersHandler; used for the end-of-edit notification.
		/// </summary>
		public delegate void EndEditParameterHandler(object sender, EditorParametersEventArgs e);

		private EventHandler m_SelectionChanged;

		private ParameterEditorHandler m_ParameterEditorHandler;

		private EditorParametersHandler m_EditorParametersHandler;

		private EndEditParameterHandler m_EndEditParameterHandler;

		/// <summary>
		/// Editor objects keyed by parameter name; null until LoadDefaultAndRequiredParameters
		/// runs, and while null m_CreateRow skips all editor setup.
		/// </summary>
		private Dictionary<string, ObjectInstance> m_Editors;

		/// <summary>
		/// Names already asked about, so a name whose handler returned no editor is not asked again
		/// in the same load.
		/// </summary>
		private List<string> m_EditorInformationAsked;

		/// <summary>
		/// Name of the row whose value is being edited; set on entering or double-clicking a value
		/// cell, cleared at end of edit, and used as the m_Editors key by the dropdown and tree
		/// callbacks.
		/// </summary>
		private string m_CurrentParameterName;

		/// <summary>
		/// Per list parameter: true while its values function still has to run on the next
		/// dropdown; set when the editor has a function or a value it depends on changes, and reset
		/// after the dropdown loads values.
		/// </summary>
		private Dictionary<string, bool> m_ValuesListCallbackExecuted;

		/// <summary>
		/// Combo box cell of the value being edited, or null when the entered value cell is not a
		/// list.
		/// </summary>
		private DataGridViewComboBoxCell m_DataTypesSrcCell;

		/// <summary>
		/// Calendar cell of the value being edited; cleared at end of edit.
		/// </summary>
		private DataGridViewCalendarCell m_DataTypesSrcCell1;

		/// <summary>
		/// True from entering a value cell until its edit ends; only within that window does a
		/// value change blank dependent parameters.
		/// </summary>
		private bool m_AllowCellValueChangeCallback;

		/// <summary>
		/// Variable names handed to the text dialog; set by SetVariables.
		/// </summary>
		private string[] m_VariablesToSubstitute;

		private IContainer components = null;

		private SplitContainer splitContainer1;

		private Label labelParameters;

		private DataGridView dgvParameters;

		private DataGridViewTextBoxColumn colParameter;

		private DataGridViewTextBoxColumn colValue;

		private DataGridViewLinkColumn colOpenEditorParameters;

		private ContextMenuStrip contextMenuGrid1;

		private ToolStripMenuItem miDelete;

		private ToolStripMenuItem miCopy;

		private ToolStripMenuItem miPaste;

		private Label labelAvailableParameters;

		private DataGridView dgvAvailableParameters;

		private DataGridViewLinkColumn ColOpenDoc;

		private DataGridViewTextBoxColumn colAvailableParameter;

		private DataGridViewLinkColumn ColParameterExtendedEditor;

		public ParametersUserControl()
		{
			InitializeComponent();
			// The available-parameters panel starts hidden and is shown by SetAvailableParameters
			// when it has rows.
			splitContainer1.Panel2Collapsed = true;

			// Use the CellPainting event so we can paint the overlay
			dgvParameters.CellPainting += dgvParameters_CellPainting;

		}

		public void SetVariables(string[] variables)
		{
			m_VariablesToSubstitute = variables;
		}

		// --------------------------------
		// XML pretty print
		// --------------------------------
		public static string _FormatXml(string inputString, bool indent = true)
		{
			// Re-serializes XML with or without indentation; Auto conformance on both sides
			// accepts fragments with several top-level nodes, and ignoring whitespace lets the
			// writer produce its own layout. Any parse or write error returns the input unchanged,
			// so text that is not XML passes through untouched.
			XmlReaderSettings readerSettings = Utils.GetDefaultXmlReaderSettings();
			readerSettings.ConformanceLevel = ConformanceLevel.Auto;
			readerSettings.IgnoreWhitespace = true;

			XmlWriterSettings writerSettings = new XmlWriterSettings
			{
				ConformanceLevel = ConformanceLevel.Auto,
				OmitXmlDeclaration = true,
				Indent = indent
			};

			try
			{
				using (StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture))
				using (StringReader textReader = new StringReader(inputString))
				using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, writerSettings))
				using (XmlReader xmlReader = XmlReader.Create(textReader, readerSettings))
				{
					xmlReader.Read(); // skip XML decl
					while (!xmlReader.EOF)
					{
						// WriteNode copies the current node with its subtree and leaves the reader
						// on the following node, so the loop ends at EOF; false means default
						// attributes are not added.
						xmlWriter.WriteNode(xmlReader, false);
					}
					xmlWriter.Flush();
					return textWriter.ToString();
				}
			}
			catch
			{
				return inputString;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the split layout: the parameters grid with its Delete/Copy/Paste menu in the top
		/// panel and the available-parameters grid in the bottom one, and wires the grid events
		/// handled below.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.contextMenuGrid1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.miPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.labelParameters = new System.Windows.Forms.Label();
			this.dgvParameters = new System.Windows.Forms.DataGridView();
			this.labelAvailableParameters = new System.Windows.Forms.Label();
			this.dgvAvailableParameters = new System.Windows.Forms.DataGridView();
			this.ColOpenDoc = new System.Windows.Forms.DataGridViewLinkColumn();
			this.colAvailableParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColParameterExtendedEditor = new System.Windows.Forms.DataGridViewLinkColumn();
			this.colParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colOpenEditorParameters = new System.Windows.Forms.DataGridViewLinkColumn();
			this.contextMenuGrid1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvAvailableParameters)).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenuGrid1
			// 
			this.contextMenuGrid1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miCopy,
            this.miPaste});
			this.contextMenuGrid1.Name = "contextMenuParams";
			this.contextMenuGrid1.Size = new System.Drawing.Size(103, 70);
			// 
			// miDelete
			// 
			this.miDelete.Name = "miDelete";
			this.miDelete.Size = new System.Drawing.Size(102, 22);
			this.miDelete.Text = "Delete";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// miCopy
			// 
			this.miCopy.Name = "miCopy";
			this.miCopy.Size = new System.Drawing.Size(102, 22);
			this.miCopy.Text = "Copy";
			this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
			// 
			// miPaste
			// 
			this.miPaste.Name = "miPaste";
			this.miPaste.Size = new System.Drawing.Size(102, 22);
			this.miPaste.Text = "Paste";
			this.miPaste.Click += new System.EventHandler(this.miPaste_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.labelParameters);
			this.splitContainer1.Panel1.Controls.Add(this.dgvParameters);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.labelAvailableParameters);
			this.splitContainer1.Panel2.Controls.Add(this.dgvAvailableParameters);
			this.splitContainer1.Size = new System.Drawing.Size(540, 316);
			this.splitContainer1.SplitterDistance = 139;
			this.splitContainer1.TabIndex = 15;
			// 
			// labelParameters
			// 
			this.labelParameters.AutoSize = true;
			this.labelParameters.Location = new System.Drawing.Point(0, 0);
			this.labelParameters.Name = "labelParameters";
			this.labelParameters.Size = new System.Drawing.Size(63, 13);
			this.labelParameters.TabIndex = 19;
			this.labelParameters.Text = "Parameters:";
			// 
			// dgvParameters
			// 
			this.dgvParameters.AllowDrop = true;
			this.dgvParameters.AllowUserToResizeRows = false;
			this.dgvParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParameter,
            this.colValue,
            this.colOpenEditorParameters});
			this.dgvParameters.ContextMenuStrip = this.contextMenuGrid1;
			this.dgvParameters.Location = new System.Drawing.Point(0, 10);
			this.dgvParameters.MultiSelect = false;
			this.dgvParameters.Name = "dgvParameters";
			this.dgvParameters.Size = new System.Drawing.Size(540, 130);
			this.dgvParameters.TabIndex = 16;
			this.dgvParameters.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParameters_CellContentClick);
			this.dgvParameters.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParameters_CellEnter);
			this.dgvParameters.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvParameters_EditingControlShowing);
			this.dgvParameters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvParameters_CellValidating);
			this.dgvParameters.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParameters_CellContentDoubleClick);
			this.dgvParameters.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParameters_CellEndEdit);
			this.dgvParameters.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvParameters_DragDrop);
			this.dgvParameters.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgvParameters_DragEnter);
			this.dgvParameters.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvParameters_KeyDown);
			this.dgvParameters.SelectionChanged += new System.EventHandler(this.dgvParameters_SelectionChanged);
			// 
			// labelAvailableParameters
			// 
			this.labelAvailableParameters.AutoSize = true;
			this.labelAvailableParameters.Location = new System.Drawing.Point(0, 0);
			this.labelAvailableParameters.Name = "labelAvailableParameters";
			this.labelAvailableParameters.Size = new System.Drawing.Size(108, 13);
			this.labelAvailableParameters.TabIndex = 18;
			this.labelAvailableParameters.Text = "Available Parameters:";
			// 
			// dgvAvailableParameters
			// 
			this.dgvAvailableParameters.AllowUserToAddRows = false;
			this.dgvAvailableParameters.AllowUserToDeleteRows = false;
			this.dgvAvailableParameters.AllowUserToResizeRows = false;
			this.dgvAvailableParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvAvailableParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvAvailableParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColOpenDoc,
            this.colAvailableParameter,
            this.ColParameterExtendedEditor});
			this.dgvAvailableParameters.Location = new System.Drawing.Point(0, 10);
			this.dgvAvailableParameters.MultiSelect = false;
			this.dgvAvailableParameters.Name = "dgvAvailableParameters";
			this.dgvAvailableParameters.RowHeadersVisible = false;
			this.dgvAvailableParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dgvAvailableParameters.Size = new System.Drawing.Size(540, 163);
			this.dgvAvailableParameters.TabIndex = 17;
			this.dgvAvailableParameters.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvAvailableParameters_CellContentClick);
			this.dgvAvailableParameters.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvAvailableParameters_CellMouseDown);
			this.dgvAvailableParameters.SelectionChanged += new System.EventHandler(this.dgvAvailableParameters_SelectionChanged);
			// 
			// ColOpenDoc
			// 
			this.ColOpenDoc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.ColOpenDoc.DefaultCellStyle = dataGridViewCellStyle3;
			this.ColOpenDoc.Frozen = true;
			this.ColOpenDoc.HeaderText = "";
			this.ColOpenDoc.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.ColOpenDoc.MinimumWidth = 40;
			this.ColOpenDoc.Name = "ColOpenDoc";
			this.ColOpenDoc.ReadOnly = true;
			this.ColOpenDoc.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.ColOpenDoc.Text = "Doc";
			this.ColOpenDoc.TrackVisitedState = false;
			this.ColOpenDoc.UseColumnTextForLinkValue = true;
			this.ColOpenDoc.Width = 40;
			// 
			// colAvailableParameter
			// 
			this.colAvailableParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.colAvailableParameter.Frozen = true;
			this.colAvailableParameter.HeaderText = "Parameter";
			this.colAvailableParameter.Name = "colAvailableParameter";
			this.colAvailableParameter.ReadOnly = true;
			this.colAvailableParameter.Width = 60;
			// 
			// ColParameterExtendedEditor
			// 
			this.ColParameterExtendedEditor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ColParameterExtendedEditor.HeaderText = "Documentation";
			this.ColParameterExtendedEditor.Name = "ColParameterExtendedEditor";
			this.ColParameterExtendedEditor.ReadOnly = true;
			// 
			// colParameter
			// 
			this.colParameter.Frozen = true;
			this.colParameter.HeaderText = "Parameter";
			this.colParameter.Name = "colParameter";
			this.colParameter.Width = 120;
			// 
			// colValue
			// 
			this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colValue.HeaderText = "Value";
			this.colValue.Name = "colValue";
			// 
			// colOpenEditorParameters
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.colOpenEditorParameters.DefaultCellStyle = dataGridViewCellStyle4;
			this.colOpenEditorParameters.HeaderText = "";
			this.colOpenEditorParameters.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.colOpenEditorParameters.MinimumWidth = 50;
			this.colOpenEditorParameters.Name = "colOpenEditorParameters";
			this.colOpenEditorParameters.ReadOnly = true;
			this.colOpenEditorParameters.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colOpenEditorParameters.Text = "..";
			this.colOpenEditorParameters.ToolTipText = "Extended Editor";
			this.colOpenEditorParameters.TrackVisitedState = false;
			this.colOpenEditorParameters.UseColumnTextForLinkValue = true;
			this.colOpenEditorParameters.Width = 50;
			// 
			// ParametersUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ParametersUserControl";
			this.Size = new System.Drawing.Size(540, 316);
			this.contextMenuGrid1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgvAvailableParameters)).EndInit();
			this.ResumeLayout(false);

		}

		internal void SetInteractionEnabled(bool interactionEnabled)
		{
			// Enables or disables both grids together.
			dgvParameters.Enabled = interactionEnabled;
			dgvAvailableParameters.Enabled = interactionEnabled;
		}

		internal void ClearParameters()
		{
			if (dgvParameters.IsCurrentCellInEditMode)
			{
				// Ending the open edit first runs the CellEndEdit handling while the row still
				// exists.
				dgvParameters.EndEdit();
			}
			dgvParameters.Rows.Clear();
		}

		public void HideExternalParameters(IEnumerable<UserParameter> userParameters)
		{
			// skip external column with external parameters
			if (string.Equals(dgvParameters.CurrentRow.Tag as string, global::i.S.A.ha(-1439949266)))
			{
				// Nothing changes while the current row is itself tagged external.
				return;
			}

			// Every row is made visible first, so a row hidden by an earlier call comes back when
			// its name appears in the new list; only external rows whose name is missing from
			// userParameters are hidden.
			for (int i = dgvParameters.Rows.Count - 1; i >= 0; --i)
			{
				DataGridViewRow row = dgvParameters.Rows[i];
				row.Visible = true;

				// next is to hide the external parameters
				if (string.Equals(row.Tag as string, global::i.S.A.ha(-1439949266))
					&& !userParameters.Any(p => p.Name == row.Cells[0].Value.ToString()))
				{
					row.Visible = false;
				}
			}
		}

		/// <summary>
		/// Distinct trimmed names of all rows, hidden rows included; blank names, such as the new
		/// row's, are skipped.
		/// </summary>
		public HashSet<string> GetRowNamesSet()
		{
			var list = new HashSet<string>();
			foreach (DataGridViewRow r in dgvParameters.Rows)
			{
				string name = Convert.ToString(r.Cells[0].Value).Trim();
				if (name.Length > 0)
				{
					list.Add(name);
				}
			}
			return list;
		}


		/// <summary>
		/// Serializes visible, named, committed rows into one string; hidden external rows are
		/// therefore left out.
		/// </summary>
		internal string GetParametersAsString()
		{
			List<string> list = new List<string>();
			foreach (DataGridViewRow row in dgvParameters.Rows)
			{
				if (!row.IsNewRow && row.Visible)
				{
					string parameter = Convert.ToString(row.Cells[0].Value).Trim();
					string value = Convert.ToString(row.Cells[1].Value).Trim();
					if (parameter.Length > 0)
					{
						// The entry separator is stripped from each value so a value cannot split
						// its own entry when read back.
						value = value.Replace(global::i.S.A.ha(-1439897641), string.Empty);
						list.Add(string.Format(global::i.S.A.ha(-1439902465), parameter, value));
					}
				}
			}
			// Entries are joined with the same separator LoadParametersInGrid splits on.
			return string.Join(global::i.S.A.ha(-1439897641), list.ToArray());
		}

		internal void LoadParametersInGrid(string pValue)
		{
			// Splits on the entry separator, dropping empty entries.
			string[] entries = pValue.Split(new string[]
			{
				global::i.S.A.ha(-1439897641)
			}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string entry in entries)
			{
				// Splits at the first '=' only, so "a=b=c" gives name "a" and value "b=c"; entries
				// without '=' are ignored.
				string[] pair = entry.Split(new char[]
				{
					'='
				}, 2);
				if (pair.Length >= 2)
				{
					string name = pair[0];
					string value = pair[1];
					value = value.Replace(global::i.S.A.ha(-1439931342), global::i.S.A.ha(-1439897650));
					// An existing row with the same trimmed name is reused, otherwise a
					// non-external row is created; the value is then set through
					// m_SetComboBoxCellValue so list cells accept it.
					DataGridViewRow dataGridViewRow = this.m_GetParameterRow(name) ?? this.m_CreateRow(name, value, false);
					this.m_SetComboBoxCellValue(dataGridViewRow.Cells[1], value);
				}
			}
		}


		/// <summary>
		/// Starts a fresh editor session: the three caches are replaced even when userParameters is
		/// null, so each name is asked about again. Existing rows are not removed.
		/// </summary>
		internal void LoadDefaultAndRequiredParameters(IEnumerable<UserParameter> userParameters, bool isExternal = false)
		{
			m_Editors = new Dictionary<string, ObjectInstance>();
			m_EditorInformationAsked = new List<string>();
			m_ValuesListCallbackExecuted = new Dictionary<string, bool>();

			if (userParameters == null)
			{
				return;
			}

			foreach (UserParameter userParameter in userParameters)
			{
				// A non-empty default becomes the row value; without one, only required parameters
				// get a row, with an empty value.
				if (!string.IsNullOrEmpty(userParameter.Default))
				{
					m_CreateRow(userParameter.Name, userParameter.Default, isExternal);
				}
				else if (Connection.IsRequiredParameter(userParameter))
				{
					m_CreateRow(userParameter.Name, string.Empty, isExternal);
				}
			}
		}

		internal void SetAvailableParameters(IEnumerable<UserParameter> userParameters)
		{
			// Rebuilds the list from scratch on each call.
			dgvAvailableParameters.Rows.Clear();

			// fill available parameters.
			if (userParameters != null)
			{
				foreach (UserParameter userParameter in userParameters)
				{
					DataGridViewRow row = dgvAvailableParameters.Rows[dgvAvailableParameters.Rows.Add()];
					row.Cells[colAvailableParameter.Index].Value = userParameter.Name;
					// A row whose documentation is not a valid URL gets a plain read-only text
					// cell instead of a link cell, and dgvAvailableParameters_CellContentClick
					// opens links only for link cells.
					if (!DocUtils.IsValidUrl(userParameter.Documentation))
					{
						// Make cell not clickable.
						row.Cells[ColParameterExtendedEditor.Index] = new DataGridViewTextBoxCell();
						row.Cells[ColParameterExtendedEditor.Index].ReadOnly = true;
					}
					// The documentation text is shown in either cell type; null becomes empty.
					row.Cells[ColParameterExtendedEditor.Index].Value = (userParameter.Documentation ?? string.Empty).Trim();
				}
			}

			// collapse it in case there are not available parameters.
			splitContainer1.Panel2Collapsed = dgvAvailableParameters.Rows.Count == 0;
		}

		/// <summary>
		/// Matches names exactly and untrimmed, unlike m_GetParameterRow; the first match gets the
		/// value, and a new non-external row is created only when none match.
		/// </summary>
		internal void AddOrUpdateParameter(string name, string value)
		{
			foreach (DataGridViewRow row in dgvParameters.Rows)
			{
				if (Convert.ToString(row.Cells[0].Value) == name)
				{
					m_SetComboBoxCellValue(row.Cells[1], value);
					return;
				}
			}
			m_CreateRow(name, value, false);
		}

		/// <summary>
		/// Finds the first committed row with a name but a blank (after trimming) value and starts
		/// editing its value cell; returns false when there is none or editing could not begin.
		/// </summary>
		internal bool FocusOnFirstParameterWithNoValue()
		{
			DataGridViewRow row = dgvParameters.Rows
				.Cast<DataGridViewRow>()
				.FirstOrDefault(r => !r.IsNewRow && m_ToString(r.Cells[0].Value).Length > 0
					&& m_ToString(r.Cells[1].Value).Length <= 0);
			if (row != null)
			{
				return m_FocusOnRowCell(row);
			}
			return false;
		}

		/// <summary>
		/// Makes the value cell current and selected and returns BeginEdit's result.
		/// </summary>
		private bool m_FocusOnRowCell(DataGridViewRow rowToFocus)
		{
			dgvParameters.CurrentCell = rowToFocus.Cells[1];
			dgvParameters.CurrentCell.Selected = true;
			return dgvParameters.BeginEdit(true);
		}

		/// <summary>
		/// Null-tolerant trimmed text: null becomes an empty string.
		/// </summary>
		private static string m_ToString(object obj)
		{
			return Convert.ToString(obj ?? string.Empty).Trim();
		}

		/// <summary>
		/// Helper for ParameterEditorInformation handlers: finds the first userParameter named like
		/// e.ParameterName and fills e. Without an editor, e gets None and an empty script object.
		/// For a template editor, the evaluated object is used when its kind string parses as an
		/// EditorType, otherwise None with an empty object; evaluation errors are shown to the user
		/// and leave e as it was.
		/// </summary>
		internal static void LoadEditorInformation(Connection connection, UserParameter[] userParameters, ParameterEditorEventArgs e)
		{
			if (connection == null || userParameters == null)
			{
				return;
			}
			foreach (UserParameter userParameter in userParameters)
			{
				if (userParameter.Name == e.ParameterName)
				{
					if (userParameter.Editor == null)
					{
						e.EditorType = EditorType.None;
						e.EditorInfo = connection.Engine.Object.Construct();
					}
					else
					{
						try
						{
							if (Connection.IsTemplateExpression(userParameter.Editor))
							{
								ObjectInstance objectInstance = connection.EvaluateTemplate<ObjectInstance>(userParameter.Editor, new Hashtable());
								if (objectInstance != null)
								{
									string s;
									EditorType value;
									if ((s = (objectInstance[global::i.S.A.ha(-1439868610)] as string)) != null && Enum.TryParse(s, true, out value))
									{
										e.EditorType = value;
										e.EditorInfo = objectInstance;
										// This break leaves the foreach directly, skipping the
										// None fallback below.
										break;
									}
								}
								e.EditorType = EditorType.None;
								e.EditorInfo = connection.Engine.Object.Construct();
							}
						}
						catch (Exception pException)
						{
							UtilsUI.ShowException(pException);
						}
					}
					// Only the first parameter with that name is considered.
					break;
				}
			}
		}

		private DataGridViewRow m_CreateRow(string name, string value, bool isExternal)
		{
			// Rows.Add places the row ahead of the grid's blank new row.
			DataGridViewRow dataGridViewRow = dgvParameters.Rows[dgvParameters.Rows.Add()];
			if (m_Editors != null)
			{
				// The editor is looked up, asking the host once per name, and the value cell
				// replaced before the name and value are written, so the value lands in the final
				// cell.
				m_FireEditorInformationEvent(name);
				EditorType editorType = EditorType.None;
				// With no editor, editor is null and editorType stays None, so m_SetEditor gets a null
				// editor object.
				if (m_Editors.TryGetValue(name, out var editor))
				{
					string s;
					if ((s = (editor[global::i.S.A.ha(-1439868610)] as string)) != null)
					{
						Enum.TryParse(s, true, out editorType);
					}
				}

				m_SetEditor(name, dataGridViewRow, editorType, editor);
			}
			dataGridViewRow.Cells[0].Value = name;
			m_SetComboBoxCellValue(dataGridViewRow.Cells[1], value);
			// External rows get the marker HideExternalParameters checks; other rows keep whatever
			// Tag they had.
			dataGridViewRow.Tag = (isExternal ? global::i.S.A.ha(-1439949266) : dataGridViewRow.Tag);
			return dataGridViewRow;
		}

		private void m_FireEditorInformationEvent(string name)
		{
			// Does nothing without a handler, so the name is not recorded and is asked later once
			// a handler exists. An editor is cached only when EditorInfo was set, but the name is
			// recorded either way.
			if (m_ParameterEditorHandler != null && m_EditorInformationAsked != null && !m_EditorInformationAsked.Contains(name))
			{
				ParameterEditorEventArgs parameterEditorEventArgs = new ParameterEditorEventArgs(name);
				m_ParameterEditorHandler(this, parameterEditorEventArgs);
				if (parameterEditorEventArgs.EditorInfo != null)
				{
					m_Editors[name] = parameterEditorEventArgs.EditorInfo;
				}
				m_EditorInformationAsked.Add(name);
			}
		}

		private void m_SetEditor(string name, DataGridViewRow row, EditorType editorType, ObjectInstance objEditor)
		{
			// None, MList, Tree and Text share an advanced edit cell that allows typing and shows
			// one button; its AdvancedEditCellEventArgs double-clicks open the dialogs in
			// dgvParameters_CellContentDoubleClick.
			switch (editorType)
			{
			case EditorType.None:
			case EditorType.MList:
			case EditorType.Tree:
			case EditorType.Text:
			{
					DataGridViewAdvancedEditCell dataGridViewAdvancedEditCell = new DataGridViewAdvancedEditCell(allowTyping: true);
					dataGridViewAdvancedEditCell.Buttons = new string[1]
					{
						global::i.S.A.ha(-1439899857)
					};
					row.Cells[1] = dataGridViewAdvancedEditCell;
					break;
				}
				case EditorType.List:
				{
					DataGridViewComboBoxCell dataGridViewComboBoxCell = new DataGridViewComboBoxCell();
					dataGridViewComboBoxCell.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
					dataGridViewComboBoxCell.FlatStyle = FlatStyle.Flat;
					row.Cells[1] = dataGridViewComboBoxCell;
					// List is chosen only for a found editor, so objEditor is set here. A values
					// function is not called yet; the flag defers it to the first dropdown. A
					// fixed string or array is loaded into the items now.
					m_ValuesListCallbackExecuted[name] = objEditor[global::i.S.A.ha(-1439948814)] is FunctionInstance;
					if (!m_ValuesListCallbackExecuted[name])
					{
						string[] items = m_GetValuesFromJs(objEditor, global::i.S.A.ha(-1439948814), solveCallback: false, solveString: true, new object[0]);
						dataGridViewComboBoxCell.Items.AddRange(items);
					}
					break;
				}
				case EditorType.Date:
				{
					// The date format comes from the editor; a missing or non-string value passes
					// null.
					DataGridViewCalendarCell dataGridViewCalendarCell = new DataGridViewCalendarCell(objEditor[global::i.S.A.ha(-1439949045)] as string, CultureInfo.InvariantCulture);
					row.Cells[1] = dataGridViewCalendarCell;
					break;
				}
			}
		}

		private void m_AddNewParameter(string parameterName)
		{
			// Reuses a row with that trimmed name or creates an empty one, then starts editing its
			// value; used by drag-and-drop and the available grid's Doc column.
			DataGridViewRow dataGridViewRow = m_GetParameterRow(parameterName) ?? m_CreateRow(parameterName, string.Empty, false);
			m_FocusOnRowCell(dataGridViewRow);
		}

		/// <summary>
		/// Trimmed, case-sensitive comparison over committed rows; returns the first match or null.
		/// </summary>
		private DataGridViewRow m_GetParameterRow(string findName)
		{
			findName = m_ToString(findName);
			foreach (DataGridViewRow row in dgvParameters.Rows)
			{
				if (!row.IsNewRow && m_ToString(row.Cells[0].Value) == findName)
				{
					return row;
				}
			}
			return null;
		}

		private void m_SetComboBoxCellValue(DataGridViewCell destCell, object value)
		{
			DataGridViewComboBoxCell dataGridViewComboBoxCell = destCell as DataGridViewComboBoxCell;
			if (dataGridViewComboBoxCell != null)
			{
				// A combo cell's value must be one of its items, so the value is added first; if
				// this is the cell being edited, the open dropdown also shows it.
				if (!dataGridViewComboBoxCell.Items.Contains(value))
				{
					dataGridViewComboBoxCell.Items.Add(value);

					if (dgvParameters.EditingControl is DataGridViewComboBoxEditingControl dataGridViewComboBoxEditingControl && dataGridViewComboBoxCell == m_DataTypesSrcCell)
					{
						dataGridViewComboBoxEditingControl.EditingControlFormattedValue = value;
					}
				}
			}

			// Only a real change continues. While the user is in a value cell, the editor's
			// dependency property is evaluated (functions included) and each listed parameter gets
			// its items cleared, its value blanked and its values function marked to run again.
			// Blanking recurses through this method, so if a lists b and b lists c, changing a
			// clears c too; recursion stops at cells already empty.
			if (destCell.Value == null || !destCell.Value.Equals(value))
			{
				destCell.Value = value;

				if (m_AllowCellValueChangeCallback)
				{
					string parameter = Convert.ToString(dgvParameters.Rows[destCell.RowIndex].Cells[0].Value).Trim();
					if (m_Editors.TryGetValue(parameter, out ObjectInstance editor))
					{
						IEnumerable<string> affectedParams = m_GetValuesFromJs(editor, global::i.S.A.ha(-1439948896), solveCallback: true, solveString: true, new object[0]);
						foreach (string affectedParam in affectedParams)
						{
							DataGridViewRow parameterRow = m_GetParameterRow(affectedParam);
							if (parameterRow != null)
							{
								DataGridViewCell destCell2 = parameterRow.Cells[1];
								(destCell2 as DataGridViewComboBoxCell)?.Items.Clear();
								m_SetComboBoxCellValue(destCell2, string.Empty);
							}
							if (m_ValuesListCallbackExecuted.ContainsKey(affectedParam))
							{
								m_ValuesListCallbackExecuted[affectedParam] = true;
							}
						}
					}
				}
			}

			// When the target cell is the one being edited, the editing control gets the value
			// too, so the open editor shows it instead of its old text.
			if (dgvParameters.IsCurrentCellInEditMode && dgvParameters.CurrentCell == destCell)
			{
				if (dgvParameters.EditingControl is IDataGridViewEditingControl dataGridViewEditingControl)
				{
					dataGridViewEditingControl.EditingControlFormattedValue = value;
				}
			}
		}

		/// <summary>
		/// Turns an editor property into strings. A function is called, with editor as this and
		/// args, only when solveCallback is set, under a wait cursor; its errors are shown and
		/// yield no values. A string or script array is used only when solveString is set. A string
		/// result is split on a separator with empty parts dropped, array elements go through
		/// Convert.ToString, and anything else gives an empty array.
		/// </summary>
		private static string[] m_GetValuesFromJs(ObjectInstance editor, string valuesPropName, bool solveCallback, bool solveString, params object[] args)
		{
			object valuesSource = editor[valuesPropName];
			object values = null;
			if (valuesSource is FunctionInstance functionInstance)
			{
				using (new WaitCursor())
				{
					try
					{
						if (solveCallback)
						{
							values = functionInstance.Call(editor, args);
						}
					}
					catch (Exception pException)
					{
						UtilsUI.ShowException(pException);
					}
				}
			}
			else if (valuesSource is string || valuesSource is ArrayInstance)
			{
				if (solveString)
				{
					values = valuesSource;
				}
			}
			if (values is string s)
			{
				return s.Split(new string[1]
				{
					global::i.S.A.ha(-1439920158)
				}, StringSplitOptions.RemoveEmptyEntries);
			}
			if (values is ArrayInstance arrayInstance)
			{
				try
				{
					ArrayList arrayList = new ArrayList();
					IEnumerable<object> elementValues = arrayInstance.ElementValues;
					foreach (object item in elementValues)
					{
						arrayList.Add(Convert.ToString(item));
					}
					return (string[])arrayList.ToArray(typeof(string));
				}
				catch (Exception pException2)
				{
					UtilsUI.ShowException(pException2);
				}
			}
			return new string[0];
		}

		private void m_PaintParameterValue(DataGridViewCellPaintingEventArgs e, string paramValue)
		{
			// The grid paints background, borders and selection as usual; only the text is left
			// out and drawn below.
			DataGridViewPaintParts paintParts = e.PaintParts & ~DataGridViewPaintParts.ContentForeground;

			e.Paint(e.CellBounds, paintParts);

			Rectangle textBounds = e.CellBounds;
			textBounds.Inflate(-2, -2);

			// Plain text uses the selected or normal fore color; variable tokens are dark blue
			// either way, drawn inside the cell inset by 2 pixels on each side.
			bool isSelected = (e.State & DataGridViewElementStates.Selected) != 0;
			Color normalTextColor = isSelected
				? e.CellStyle.SelectionForeColor
				: e.CellStyle.ForeColor;

			PointF penPos = new PointF(textBounds.Left, textBounds.Top);
			foreach (var token in VariablesTokenizer.EnumerateVariableTokens(paramValue))
			{
				Color tokenColor = token.IsVariable
					? Color.DarkBlue
					: normalTextColor;

				m_RenderTokenText(e.Graphics, textBounds, e.CellStyle.Font, ref penPos, token, tokenColor);
			}
		}

		/// <summary>
		/// Draws one token at penPos and advances it, so consecutive tokens continue on the same
		/// line. For example "ab\r\ncd" draws "ab", moves to the left edge one font height lower,
		/// skips both break characters as one break and draws "cd".
		/// </summary>
		private void m_RenderTokenText(
			Graphics g, Rectangle textBounds, Font font, 
			ref PointF penPos, VariablesTokenizer.VariableToken token, Color color)
		{
			string text = token.Text ?? string.Empty;
			int i = 0;
			while (i <= text.Length)
			{
				int newlineIndex = text.IndexOfAny(new[] { '\r', '\n' }, i);
				string chunk = newlineIndex >= 0
							? text.Substring(i, newlineIndex - i)
							: text.Substring(i);

				if (chunk.Length > 0)
				{
					// Measuring with the same flags as drawing, and no padding, keeps the advance
					// equal to the drawn width, so the next chunk starts where this one ended.
					var size = TextRenderer.MeasureText(
						g, chunk, font,
						new Size(int.MaxValue, int.MaxValue),
						TextFormatFlags.NoPrefix
						| TextFormatFlags.PreserveGraphicsClipping
						| TextFormatFlags.NoPadding
					);
					TextRenderer.DrawText(
						g, chunk, font, new Point((int)penPos.X, (int)penPos.Y), color,
						TextFormatFlags.NoPrefix
						| TextFormatFlags.PreserveGraphicsClipping
						| TextFormatFlags.NoPadding
					);
					penPos.X += size.Width;
				}

				if (newlineIndex < 0)
				{
					break;
				}
				else
				{
					penPos.X = textBounds.Left;
					penPos.Y += font.Height;
					i = newlineIndex + 1;
					if (newlineIndex + 1 < text.Length && text[newlineIndex] == '\r' && text[newlineIndex + 1] == '\n')
					{
						i++;
					}
				}
			}
		}

		private void dgvParameters_KeyDown(object sender, KeyEventArgs e)
		{
			// Exactly Ctrl (not Ctrl+Shift) with C, V or X maps to copy, paste and cut; the
			// handlers do not read the null EventArgs.
			if (e.Modifiers == Keys.Control)
			{
				switch (e.KeyCode)
				{
				case Keys.C:
					miCopy_Click(this, null);
					break;
				case Keys.V:
					miPaste_Click(this, null);
					break;
				case Keys.X:
					miDelete_Click(this, null);
					break;
				}
			}
		}

		private void dgvParameters_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Cleared on every cell entry, so dropdown loading only targets the list cell just
			// entered.
			m_DataTypesSrcCell = null;
			if (e.ColumnIndex == 1)
			{
				m_CurrentParameterName = Convert.ToString(dgvParameters.Rows[e.RowIndex].Cells[0].Value).Trim();
				DataGridViewCell dataGridViewCell = dgvParameters.Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (dataGridViewCell is DataGridViewComboBoxCell dataGridViewComboBoxCell)
				{
					m_DataTypesSrcCell = dataGridViewComboBoxCell;
				}
				else if (dataGridViewCell is DataGridViewCalendarCell dataGridViewCalendarCell)
				{
					m_DataTypesSrcCell1 = dataGridViewCalendarCell;
				}
				((DataGridView)sender).BeginEdit(selectAll: false);
				m_AllowCellValueChangeCallback = true;
			}
		}

		private void dgvParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Header clicks have a row index of -1.
			if (e.RowIndex < 0)
			{
				return;
			}

			// A click on the link column removes the whole row; the blank new row is not committed and stays.
			if (e.ColumnIndex == colOpenEditorParameters.Index && !dgvParameters.Rows[e.RowIndex].IsNewRow)
			{
				dgvParameters.Rows.RemoveAt(e.RowIndex);
			}
		}

		private void dgvParameters_SelectionChanged(object sender, EventArgs e)
		{
			// A selection on the link column is cleared so that column never shows as selected;
			// the public SelectionChanged is raised either way.
			if (dgvParameters.SelectedCells.Count > 0 && dgvParameters.SelectedCells[0].OwningColumn == colOpenEditorParameters)
			{
				dgvParameters.ClearSelection();
			}
			if (m_SelectionChanged != null)
			{
				m_SelectionChanged(this, new EventArgs());
			}
		}

		private void dgvParameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			if (e.Control is ComboBox comboBox1)
			{
				// The list editor is made editable so a value outside the list can be typed; after
				// sorting, the selected item is put back so the selection follows the item rather
				// than its old index.
				comboBox1.DropDownStyle = ComboBoxStyle.DropDown;
				object selectedItem = comboBox1.SelectedItem;
				comboBox1.Sorted = true;
				comboBox1.SelectedItem = selectedItem;
				comboBox1.DropDown += comboBox1_DropDown;
			}
			else if (e.Control is CalendarEditingControl calendarEditingControl)
			{
				// Date cells exist only for names with a cached editor, which this lookup relies
				// on.
				ObjectInstance objProperties = m_Editors[m_CurrentParameterName];
				calendarEditingControl.StringFormat = objProperties[global::i.S.A.ha(-1439949045)] as string;
				calendarEditingControl.CultureInfo = CultureInfo.InvariantCulture;
			}
		}

		private void dgvParameters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// Every validation passes the typed text through m_SetComboBoxCellValue, so a typed
			// list value joins the items before the grid checks it, and a changed value blanks its
			// dependents.
			m_SetComboBoxCellValue(dgvParameters.Rows[e.RowIndex].Cells[e.ColumnIndex], e.FormattedValue);
		}

		private void dgvParameters_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 1 || !(e is AdvancedEditCellEventArgs))
			{
				return;
			}
			// Only double-clicks reported by the advanced edit cell in the value column open a
			// dialog.
			m_CurrentParameterName = Convert.ToString(dgvParameters.Rows[e.RowIndex].Cells[0].Value).Trim();

			string value;
            // The current text comes from the open editor if there is one, else from the cell;
            // dialog results are written back the same way.
            if (dgvParameters.EditingControl != null)
            {
                value = Convert.ToString(((IDataGridViewEditingControl)dgvParameters.EditingControl).EditingControlFormattedValue).Trim();
            }
            else
            {
                value = Convert.ToString(dgvParameters.CurrentCell.Value).Trim();
            }

            bool userSelectionDone = false;
			if (m_Editors.TryGetValue(m_CurrentParameterName, out var objProperties))
			{
				// The kind is compared in lower case against two fixed strings, one opening the
				// tree dialog and the other the multi-selection dialog; any other kind, or no
				// cached editor, falls through to the text dialog.
				string eType = (objProperties[global::i.S.A.ha(-1439868610)] as string)?.ToLower();
				if (eType == global::i.S.A.ha(-1439868663))
				{
					TreeSelectionDlg treeValuesDlg = new TreeSelectionDlg(objProperties[global::i.S.A.ha(-1439948993)] as string, objProperties[global::i.S.A.ha(-1439955250)] as string, value);
					// Tree nodes get their children and validity from the editor's functions
					// through the two handlers below.
					treeValuesDlg.LoadChildren += treeValuesDlg_LoadChildren;
					treeValuesDlg.ValidateNode += treeValuesDlg_ValidateNode;
					treeValuesDlg.StartPosition = FormStartPosition.CenterParent;
					if (treeValuesDlg.ShowDialog(this) == DialogResult.OK)
					{
                        if (dgvParameters.EditingControl != null)
                        {
                            ((IDataGridViewEditingControl)dgvParameters.EditingControl).EditingControlFormattedValue = treeValuesDlg.SelectedPath;
                        }
                        else
                        {
                            dgvParameters.CurrentCell.Value = treeValuesDlg.SelectedPath;
                        }
                    }
                    // A cancelled dialog still counts as handled, so the text dialog does not open
                    // afterwards.
                    userSelectionDone = true;
				}
				else if (eType == global::i.S.A.ha(-1439868652))
				{
					string[] items;
                    // A values function is called now with the Resource and Parameters from
                    // LoadParametersInformation; fixed values are read without calling anything.
                    if (objProperties[global::i.S.A.ha(-1439948814)] is FunctionInstance)
                    {
                        EditorParametersEventArgs editorParametersEventArgs = new EditorParametersEventArgs(m_CurrentParameterName);
                        m_EditorParametersHandler(this, editorParametersEventArgs);
                        items = m_GetValuesFromJs(m_Editors[m_CurrentParameterName], global::i.S.A.ha(-1439948814), solveCallback: true, solveString: false, editorParametersEventArgs.Resource, editorParametersEventArgs.Parameters);
                    } 
                    else
                    {
                        items = m_GetValuesFromJs(objProperties, global::i.S.A.ha(-1439948814), solveCallback: false, solveString: true);
					}
					MultipleListSelectionDlg multipleListSelectionDlg = new MultipleListSelectionDlg();
					multipleListSelectionDlg.Init(items, value, global::i.S.A.ha(-1439938753));
					multipleListSelectionDlg.StartPosition = FormStartPosition.CenterParent;
					if (multipleListSelectionDlg.ShowDialog(this) == DialogResult.OK)
					{
                        if (dgvParameters.EditingControl != null)
                        {
                            ((IDataGridViewEditingControl)dgvParameters.EditingControl).EditingControlFormattedValue = multipleListSelectionDlg.Value;
                        }
                        else
                        {
                            dgvParameters.CurrentCell.Value = multipleListSelectionDlg.Value;
                        }
                    }
                    // As with the tree, cancelling still skips the text dialog.
                    userSelectionDone = true;
				}
			}

			if (!userSelectionDone)
			{
				using (TextDlg textDlg = new TextDlg())
				{
					textDlg.Text = string.Format(Res.Common.SpecifyParameter_1P, m_CurrentParameterName);
					string textFormat = string.Empty;
					// objProperties is null when no editor is cached, since TryGetValue sets the
					// out value to null.
					if (objProperties != null)
					{
						if (objProperties[global::i.S.A.ha(-1439949045)] is string s)
						{
							textFormat = s.ToLower();
							textDlg.Format = textFormat;
						}
					}
					// For one specific format the value is pretty-printed for editing and
					// re-serialized without indentation after the dialog.
					if (textFormat == global::i.S.A.ha(-1439913337))
					{
						textDlg.TextResult = _FormatXml(value, true);
                    }
					else
					{
						textDlg.TextResult = value;
					}

					// Add variables
					textDlg.Variables = m_VariablesToSubstitute;

					if (textDlg.ShowDialog(this) == DialogResult.OK)
					{
						object finalResult = textDlg.TextResult;

						if (textFormat == global::i.S.A.ha(-1439913337))
						{
							finalResult = _FormatXml(textDlg.TextResult, false);
						}

                        if (dgvParameters.EditingControl != null)
                        {
                            ((IDataGridViewEditingControl)dgvParameters.EditingControl).EditingControlFormattedValue = finalResult;
                        }
                        else
                        {
                            dgvParameters.CurrentCell.Value = finalResult;
                        }
                    }
                }
            }
        }

		private void dgvParameters_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			m_DataTypesSrcCell = null;
			m_DataTypesSrcCell1 = null;
			m_CurrentParameterName = null;
			m_AllowCellValueChangeCallback = false;
			// Ending any edit clears the per-edit state above. After a name edit, the value cell
			// is rebuilt for that name's editor, asking the host if the name is new.
			if (e.ColumnIndex == 0)
			{
				string parameterName = Convert.ToString(dgvParameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value).Trim();
				DataGridViewCell dataGridViewCell = dgvParameters.Rows[e.RowIndex].Cells[1];
				EditorType editorType = EditorType.None;
				m_FireEditorInformationEvent(parameterName);
				if (m_Editors.TryGetValue(parameterName, out var editor))
				{
					string s;
					if ((s = (editor[global::i.S.A.ha(-1439868610)] as string)) != null)
					{
						Enum.TryParse(s, true, out editorType);
					}
				}
				m_SetEditor(parameterName, dgvParameters.Rows[e.RowIndex], editorType, editor);
				// dataGridViewCell still refers to the replaced cell, so its value carries over
				// into the new one.
				dgvParameters.Rows[e.RowIndex].Cells[1].Value = dataGridViewCell.Value;
			}

			// The end-of-edit notice carries no parameter name.
			EditorParametersEventArgs editorParametersEventArgs = new EditorParametersEventArgs(null);
			m_EndEditParameterHandler(this, editorParametersEventArgs);
		}

		private void comboBox1_DropDown(object sender, EventArgs e)
		{
			// Values load only for a list cell whose flag is set: on the first dropdown after
			// setup, or after a value it depends on changed.
			if (m_EditorParametersHandler == null || m_DataTypesSrcCell == null || !m_ValuesListCallbackExecuted[m_CurrentParameterName])
			{
				return;
			}
			ComboBox comboBox = sender as ComboBox;

			EditorParametersEventArgs editorParametersEventArgs = new EditorParametersEventArgs(m_CurrentParameterName);
			m_EditorParametersHandler(this, editorParametersEventArgs);

			string[] valuesFromJs = m_GetValuesFromJs(m_Editors[m_CurrentParameterName], global::i.S.A.ha(-1439948814), solveCallback: true, solveString: false, editorParametersEventArgs.Resource, editorParametersEventArgs.Parameters);
			// New values go into both the cell's items and the open combo box, skipping ones
			// already present.
			foreach (string item in valuesFromJs)
			{
				if (!m_DataTypesSrcCell.Items.Contains(item))
				{
					m_DataTypesSrcCell.Items.Add(item);
					comboBox.Items.Add(item);
				}
			}
			// Reset so later dropdowns do not call the function again until a value it depends on
			// changes.
			m_ValuesListCallbackExecuted[m_CurrentParameterName] = false;
			object selectedItem = comboBox.SelectedItem;
			comboBox.Sorted = true;
			comboBox.SelectedItem = selectedItem;
			comboBox.DropDown += comboBox1_DropDown;
		}

		private void dgvParameters_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Custom painting applies only to value cells in data rows.
			if (e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
				return;

			string cellText = Convert.ToString(e.FormattedValue);
			if (string.IsNullOrEmpty(cellText) || !VariablesTokenizer.HasVariables(cellText))
				return;

			// If cell is in edit mode, let the default editor show
			if (dgvParameters.IsCurrentCellInEditMode &&
				dgvParameters.CurrentCell != null &&
				dgvParameters.CurrentCell.RowIndex == e.RowIndex &&
				dgvParameters.CurrentCell.ColumnIndex == e.ColumnIndex)
			{
				return;
			}

			// Handled stops the grid from drawing the text a second time over the highlighted
			// tokens.
			m_PaintParameterValue(e, cellText);
			e.Handled = true;
		}

		private void treeValuesDlg_LoadChildren(object sender, TreeSelectionDlg.NodeChildrenEventArgs e)
		{
			// Without a handler the children are left as the dialog set them.
			if (m_EditorParametersHandler == null)
			{
				return;
			}
			EditorParametersEventArgs editorParametersEventArgs = new EditorParametersEventArgs(m_CurrentParameterName);
			m_EditorParametersHandler(this, editorParametersEventArgs);
			// The parent node is passed after Resource and Parameters, and the function's results
			// become that node's children.
			e.Values = m_GetValuesFromJs(m_Editors[m_CurrentParameterName], global::i.S.A.ha(-1439948814), solveCallback: true, solveString: false, editorParametersEventArgs.Resource, editorParametersEventArgs.Parameters, e.Parent);
		}

		private void treeValuesDlg_ValidateNode(object sender, TreeSelectionDlg.NodeValidEventArgs e)
		{
			// The editor's validation function, if present, is called with no this and the node
			// value; only a boolean result sets IsValid, otherwise the dialog's default stands.
			if (m_Editors[m_CurrentParameterName][global::i.S.A.ha(-1439868576)] is FunctionInstance functionInstance && functionInstance.Call(null, e.Value) is bool isValid)
			{
				e.IsValid = isValid;
			}
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			// Cut: copies the selection first, then removes whole selected rows, or blanks the
			// selected cells when no full row is selected.
			miCopy_Click(sender, e);
			if (dgvParameters.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow row in dgvParameters.SelectedRows)
				{
					try
					{
						// Errors are swallowed, such as the one DataGridView throws when removing
						// the uncommitted new row.
						dgvParameters.Rows.Remove(row);
					}
					catch
					{
					}
				}
			}
			else if (dgvParameters.SelectedCells.Count > 0)
			{
				foreach (DataGridViewCell selectedCell in dgvParameters.SelectedCells)
				{
					// Blanking goes through m_SetComboBoxCellValue, so dependents are cleared as
					// for a typed change.
					m_SetComboBoxCellValue(selectedCell, string.Empty);
				}
			}
		}

		private void miCopy_Click(object sender, EventArgs e)
		{
			// GetClipboardContent returns null when nothing is selected, and the clipboard is then
			// left alone.
			DataObject clipboardContent = dgvParameters.GetClipboardContent();
			if (clipboardContent != null)
			{
				Clipboard.SetDataObject(clipboardContent);
			}
		}

		private void miPaste_Click(object sender, EventArgs e)
		{
			// Rows are inserted at the current row, or at the top with no current row, keeping
			// clipboard order.
			int insertPosition = dgvParameters.CurrentRow != null ? dgvParameters.CurrentRow.Index : 0;
			string[] lines = Clipboard.GetText().Split(new string[]
			{
				global::i.S.A.ha(-1439897641)
			}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string line in lines)
			{
				// Each line is split into cell values on a separator, dropping empty parts.
				string[] cells = line.Split(new string[1]
				{
					global::i.S.A.ha(-1439931334)
				}, StringSplitOptions.RemoveEmptyEntries);
				dgvParameters.Rows.Insert(insertPosition, cells);
				insertPosition++;
			}
		}

		private void dgvParameters_DragEnter(object sender, DragEventArgs e)
		{
			// Every drag is accepted as a copy; DragDrop checks the payload.
			e.Effect = DragDropEffects.Copy;
		}

		private void dgvParameters_DragDrop(object sender, DragEventArgs e)
		{
			// Only string payloads, such as names dragged from the available grid, add a
			// parameter.
			if (!e.Data.GetDataPresent(typeof(string)))
			{
				return;
			}
			string parameterName = (string)e.Data.GetData(typeof(string));
			m_AddNewParameter(parameterName);
		}

		private void dgvAvailableParameters_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0) // Header
			{
				return;
			}

			// Pressing the mouse on a name starts a drag carrying that name; DoDragDrop returns
			// when the drag ends.
			if (e.ColumnIndex == colAvailableParameter.Index)
			{
				string parameterName = dgvAvailableParameters[colAvailableParameter.Index, e.RowIndex].Value.ToString();
				dgvAvailableParameters.DoDragDrop(parameterName, DragDropEffects.Copy);
			}
		}

		private void dgvAvailableParameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0) // Header?
			{ 
				return; 
			}

			// Open documentation.
			if (e.ColumnIndex == ColParameterExtendedEditor.Index)
			{
				DataGridViewCell dataGridViewCell = dgvAvailableParameters[e.ColumnIndex, e.RowIndex];
				string documentationUrl = m_ToString(dataGridViewCell.Value);
				// Only a link cell opens the address through the shell; invalid addresses were
				// given text cells in SetAvailableParameters.
				if (dataGridViewCell is DataGridViewLinkCell && documentationUrl.Length > 0)
				{
					Process.Start(documentationUrl);
				}
			}
			else if (e.ColumnIndex == ColOpenDoc.Index)
			{
				// The Doc column adds that row's parameter to the main grid and starts editing its
				// value.
				DataGridViewCell dataGridViewCell = dgvAvailableParameters[colAvailableParameter.Index, e.RowIndex];
				m_AddNewParameter(m_ToString(dataGridViewCell.Value));
			}
		}

		private void dgvAvailableParameters_SelectionChanged(object sender, EventArgs e)
		{
			// Keeps the Doc link column from showing a selection.
			if (dgvAvailableParameters.SelectedCells.Count > 0 && dgvAvailableParameters.SelectedCells[0].OwningColumn == ColOpenDoc)
			{
				dgvAvailableParameters.ClearSelection();
			}
		}
	}
}
