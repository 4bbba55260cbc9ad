/*
 * Lets the user paste a JSON sample, builds REST field definitions from it and compares them with
 * two field sets the caller supplies, then returns a merged list. The caller sets BaseFields and
 * ResourceFields before showing the dialog. Generate parses the text with LitJson, builds fields
 * through ResourceFieldsBuilder.FromJsonSample, shows them in the read-only box and runs
 * AnalyzeResults. AnalyzeResults sorts each generated field by name into base-matched,
 * resource-matched or new groups, stores the result and writes a text report. Apply appears only
 * after a complete Generate run and may append resource fields the JSON did not mention; it then
 * closes with OK, and ResultFields holds the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LitJson;
using WelreRio.Rest.Configuration;

using Field = WelreRio.Rest.Configuration.Field;

namespace WelreRio.SqlServer.SSIS
{
	public class UpdateFieldsFromJsonForm : Form
	{
		/// <summary>
		/// Fields built from the last parsed JSON sample; AnalyzeResults reads them, and each
		/// Generate run replaces them.
		/// </summary>
		private Field[] jsonFields;
		/// <summary>
		/// Name lookup over BaseFields. It starts empty, so if no base set is assigned, no
		/// generated field is treated as already existing.
		/// </summary>
		private Dictionary<string, Field> baseFieldDict = new Dictionary<string, Field>();
		private Field[] baseFields;
		private Field[] resourceFields;
		/// <summary>
		/// Resource fields whose names the JSON sample did not contain; set by AnalyzeResults and
		/// offered for appending in btnApply_Click.
		/// </summary>
		private List<Field> preservedResourceFields;
		/// <summary>
		/// Result exposed through ResultFields; null until AnalyzeResults has run.
		/// </summary>
		private Field[] _updatedFields;
		private System.ComponentModel.IContainer components;
		private EditBox editBox;
		private Label labelJson;
		private Button btnHelp;
		private Button btnCancel;
		private Button btnApply;
		private Label labelResult;
		private Button btnGenerateJsonFields;
		private EditBox editBoxBaseFields;
		private TextBox textBoxReport;

		public UpdateFieldsFromJsonForm () {
			InitializeComponent();
			HighDpiHelper.ScaleByDpi(this);
		}

		public Field[] BaseFields {
			get { return baseFields; }
			set {
				baseFields = value;
				// Null names become the empty-string key. ToDictionary throws on a repeated key,
				// so two fields with the same name, or two without a name, make this setter throw.
				// A null value leaves the earlier lookup in place.
				if(value != null)
					baseFieldDict = value.ToDictionary(a => a.Name ?? String.Empty);
			}
		}

		public Field[] ResourceFields {
			get { return resourceFields; }
			set { resourceFields = value; }
		}

		/// <summary>
		/// Meant to be read after the dialog returns OK: it holds the generated fields minus those
		/// already in BaseFields, plus the preserved resource fields when the user chose Yes.
		/// </summary>
		public Field[] ResultFields {
			get { return _updatedFields; }
		}

		private void btnGenerateJsonFields_Click (object sender, EventArgs e) {
			// Apply is hidden first so that a run failing at any later step cannot apply the
			// results of an earlier run; only the last step shows it again.
			btnApply.Visible = false;
			JsonData jsonData;
			try {
				// Malformed JSON throws here; the exception is shown and the handler stops,
				// leaving Apply hidden.
				jsonData = JsonMapper.ToObject(editBox.Text);
			} catch(Exception ex) {
				UtilsUI.ShowException(ex);
				return;
			}

			try {
				jsonFields = ResourceFieldsBuilder.FromJsonSample(jsonData);
			} catch(Exception ex) {
				UtilsUI.ShowException(ex);
				return;
			}

			// A sample that yields no fields stops here with a warning, before the read-only box,
			// the report or the result are touched.
			if(jsonFields == null || jsonFields.Length == 0) {
				MessageBox.Show(Res.CustomRestConfig.UpdateFieldsFromJsonForm_NoFieldsGenerated, Res.General.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// update base fields edit
			editBoxBaseFields.Text = Utils.SerializeObject(new Fields { Field = jsonFields });

			// prepare result
			try {
				// A repeated name among ResourceFields makes ToDictionary throw inside
				// AnalyzeResults. That lands here, shows the error and keeps Apply hidden.
				AnalyzeResults();
			} catch(Exception ex) {
				UtilsUI.ShowException(ex);
				MessageBox.Show(Res.CustomRestConfig.UpdateFieldsFromJsonForm_AnalyzingIssue, Res.General.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			btnApply.Visible = true;
		}

		/// <summary>
		/// Classifies each generated field by name, in this order of priority: a name in BaseFields
		/// goes to previousFields; otherwise a name in ResourceFields goes to updatedFields when
		/// its serialized form matches exactly, and to modifiedFields when it differs; any other
		/// name is new. Example: base {id}, resources {id, name, code}, JSON {id, name, price}.
		/// Then id is previous, name is updated or modified, price is new, code is preserved, and
		/// the result is {name, price}.
		/// </summary>
		private void AnalyzeResults () {
			List<Field> origFields = new List<Field>(jsonFields);
			List<Field> newFields = new List<Field>();
			List<Field> previousFields = new List<Field>();
			List<Field> modifiedFields = new List<Field>();
			List<Field> updatedFields = new List<Field>();
			// A working copy keyed by name. Matched entries are removed from it, so whatever
			// remains afterwards is the set of resource fields absent from the JSON.
			Dictionary<string, Field> resourceFieldDict = (resourceFields ?? new Field[0]).ToDictionary(a => a.Name ?? String.Empty);
			// reduce the sets
			foreach(var jsonField in origFields) {
				string fieldName = jsonField.Name ?? String.Empty;
				// Base membership is checked first. A name present in both the base and resource
				// sets therefore counts as previous, its resource entry is never removed, and it
				// ends up among the preserved fields.
				if(baseFieldDict.ContainsKey(fieldName)) {
					previousFields.Add(jsonField);
					continue;
				}
				if(resourceFieldDict.ContainsKey(fieldName)) {
					if(Equal(jsonField, resourceFieldDict[fieldName]))
						updatedFields.Add(jsonField);
					else
						modifiedFields.Add(jsonField);
					resourceFieldDict.Remove(fieldName);
					continue;
				}
				newFields.Add(jsonField);
			}

			// check for preserved resources
			preservedResourceFields = resourceFieldDict.Values.ToList();

			// reset the non-new fields
			foreach(var field in previousFields) {
				// Takes the base-matched fields out of the result, leaving new, updated and
				// modified fields in their JSON order.
				origFields.Remove(field);
			}

			// update the final list
			_updatedFields = origFields.ToArray();

			// The report always lists all generated fields and the new ones; the other groups
			// appear only when they are non-empty.
			textBoxReport.Text = Res.CustomRestConfig.UpdateFieldsFromJsonForm_ReportGenerated + ListFields(jsonFields);
			textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_LegendNew + ListFields(newFields);
			if(modifiedFields.Count > 0) {
				textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_LegendModified + ListFields(modifiedFields);
			}
			if(updatedFields.Count > 0) {
				textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_LegendUpdated + ListFields(updatedFields);
			}
			if(preservedResourceFields.Count > 0) {
				textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_LegendPreserved + ListFields(preservedResourceFields);
			}
			if(previousFields.Count > 0) {
				textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_LegendExisting + ListFields(previousFields);
			}
			textBoxReport.Text += Res.CustomRestConfig.UpdateFieldsFromJsonForm_ReportFooter;
		}

		/// <summary>
		/// Builds one report entry. Zero fields give the empty-count text; otherwise the entry
		/// holds the count, the first three names each wrapped in " :: ", and "..." when there are
		/// more. Example: five fields a to e give 5, then the wrapped names a, b and c joined by
		/// commas, followed by "...".
		/// </summary>
		private static string ListFields(IEnumerable<Field> fields) {
			List<string> result = fields.Select(a => " :: " + a.Name + " :: ").ToList();
			string resultString = result.Count == 0 ? Res.CustomRestConfig.UpdateFieldsFromJsonForm_CountFieldsEmpty : result.Count + Res.CustomRestConfig.UpdateFieldsFromJsonForm_CountFields + String.Join(", ", result.Take(3).ToArray()) + (result.Count > 3 ? "..." : String.Empty) + Res.CustomRestConfig.UpdateFieldsFromJsonForm_CountFieldsMid;
			return Res.CustomRestConfig.UpdateFieldsFromJsonForm_FieldList + resultString + Res.CustomRestConfig.UpdateFieldsFromJsonForm_FieldListClosure;
		}

		/// <summary>
		/// Compares two fields through their serialized text, so a difference in any serialized
		/// property, not just the name, makes them unequal.
		/// </summary>
		private static bool Equal (Field origField, Field field) {
			return Utils.SerializeObject(origField) == Utils.SerializeObject(field);
		}

		private void btnHelp_Click (object sender, EventArgs e) {
			UtilsUI.OpenProductHelpTopicOnline(@"13830");
		}

		private void btnApply_Click (object sender, EventArgs e) {
			// warn what will happen with the preserved resources
			if(preservedResourceFields.Count > 0) {
				DialogResult warning = MessageBox.Show(String.Format(Res.CustomRestConfig.UpdateFieldsFromJsonForm_PreservingResourceFields_1P, preservedResourceFields.Count), Res.CustomRestConfig.UpdateFieldsFromJsonForm_PreservingResources, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (warning == DialogResult.Cancel)
					return;
				if (warning == DialogResult.Yes) {
					// This assumes the result is non-null whenever preserved fields exist,
					// which holds because the analysis sets both before Apply is shown.
					List<Field> newResourceFields = new List<Field>(_updatedFields);
					newResourceFields.AddRange(preservedResourceFields);
					_updatedFields = newResourceFields.ToArray();
				}
			}
			// DialogResult.OK tells the caller that ResultFields is ready to read.
			DialogResult = DialogResult.OK;
			Close();
		}

		protected override void Dispose (bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent () {
			editBox = new EditBox();
			labelJson = new Label();
			btnHelp = new Button();
			btnCancel = new Button();
			btnApply = new Button();
			labelResult = new Label();
			btnGenerateJsonFields = new Button();
			editBoxBaseFields = new EditBox();
			textBoxReport = new TextBox();
			SuspendLayout();
			// editBox
			editBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			editBox.Format = "JSON";
			editBox.Location = new Point(12, 32);
			editBox.MinimumSize = new Size(300, 150);
			editBox.Name = "editBox";
			editBox.ShowFormat = false;
			editBox.Size = new Size(776, 214);
			editBox.TabIndex = 2;
			// labelJson
			labelJson.AutoSize = true;
			labelJson.Location = new Point(12, 14);
			labelJson.Name = "labelJson";
			labelJson.Size = new Size(38, 13);
			labelJson.TabIndex = 10;
			labelJson.Text = "JSON:";
			// btnHelp
			btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnHelp.ImeMode = ImeMode.NoControl;
			btnHelp.Location = new Point(12, 528);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new Size(88, 23);
			btnHelp.TabIndex = 11;
			btnHelp.Text = "Help";
			btnHelp.Click += new EventHandler(btnHelp_Click);
			// btnCancel
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			// This property alone closes the dialog with DialogResult.Cancel; no click handler is
			// needed.
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.ImeMode = ImeMode.NoControl;
			btnCancel.Location = new Point(696, 528);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(88, 23);
			btnCancel.TabIndex = 13;
			btnCancel.Text = "Cancel";
			// btnApply
			btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnApply.ImeMode = ImeMode.NoControl;
			btnApply.Location = new Point(602, 528);
			btnApply.Name = "btnApply";
			btnApply.Size = new Size(88, 23);
			btnApply.TabIndex = 12;
			btnApply.Text = "Apply";
			// Hidden at start; btnGenerateJsonFields_Click shows it only after a full, successful
			// analysis.
			btnApply.Visible = false;
			btnApply.Click += new EventHandler(btnApply_Click);
			// labelResult
			labelResult.AutoSize = true;
			labelResult.Location = new Point(10, 274);
			labelResult.Name = "labelResult";
			labelResult.Size = new Size(45, 13);
			labelResult.TabIndex = 14;
			labelResult.Text = "Result:";
			// btnGenerateJsonFields
			btnGenerateJsonFields.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnGenerateJsonFields.ImeMode = ImeMode.NoControl;
			btnGenerateJsonFields.Location = new Point(696, 255);
			btnGenerateJsonFields.Name = "btnGenerateJsonFields";
			btnGenerateJsonFields.Size = new Size(88, 23);
			btnGenerateJsonFields.TabIndex = 15;
			btnGenerateJsonFields.Text = "Generate";
			btnGenerateJsonFields.Click += new EventHandler(btnGenerateJsonFields_Click);
			// editBoxBaseFields
			editBoxBaseFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			editBoxBaseFields.Format = "XML";
			editBoxBaseFields.Location = new Point(314, 295);
			editBoxBaseFields.MinimumSize = new Size(300, 100);
			editBoxBaseFields.Name = "editBoxBaseFields";
			// Read-only view of the generated fields; the user edits only the JSON box above it.
			editBoxBaseFields.ReadOnly = true;
			editBoxBaseFields.ShowFormat = false;
			editBoxBaseFields.Size = new Size(470, 227);
			editBoxBaseFields.TabIndex = 16;
			// textBoxReport
			textBoxReport.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			textBoxReport.Location = new Point(12, 295);
			textBoxReport.Multiline = true;
			textBoxReport.Name = "textBoxReport";
			textBoxReport.ReadOnly = true;
			textBoxReport.Size = new Size(296, 227);
			textBoxReport.TabIndex = 17;
			// UpdateFieldsFromJsonForm
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(800, 563);
			Controls.Add(textBoxReport);
			Controls.Add(editBoxBaseFields);
			Controls.Add(btnGenerateJsonFields);
			Controls.Add(labelResult);
			Controls.Add(btnHelp);
			Controls.Add(btnCancel);
			Controls.Add(btnApply);
			Controls.Add(labelJson);
			Controls.Add(editBox);
			Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			MinimizeBox = false;
			MinimumSize = new Size(660, 500);
			Name = "UpdateFieldsFromJsonForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Update Fields from JSON";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
