/*
 * Turns a JSON sample typed by the user into field definitions and sorts each one against the base
 * fields and the existing resource fields before the dialog can be accepted. The Analyze click
 * parses the text, builds the fields, shows them serialized in the output box and then calls
 * DisplayAnalysis. DisplayAnalysis fills resultFields and unusedFields, which the Accept click
 * later reads. Callers set BaseFields and ResourceFields before analysis and read ResultFields
 * once the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
    public partial class UpdateFieldsFromJsonForm : Form
    {
        public UpdateFieldsFromJsonForm()
        {
            InitializeComponent();
            HighDpiHelper.ScaleByDpi(this);
        }

        /// <summary>
        /// Fields built by the most recent Analyze click. It is assigned before the null or empty
        /// check, so it can hold an empty result.
        /// </summary>
        private Field[] fields;
        public Field[] BaseFields
        {
            get
            {
                return baseFields;
            }
            set
            {
                baseFields = value;
                // Null names are keyed as the empty string. Two fields with the same name, or two
                // with null names, make ToDictionary throw ArgumentException in the setter.
                if (value != null)
                    baseFieldsDict = value.ToDictionary(a => a.Name ?? String.Empty);
            }
        }

        /// <summary>
        /// Starts empty, so DisplayAnalysis still works when BaseFields is never set.
        /// </summary>
        private Dictionary<string, Field> baseFieldsDict = new Dictionary<string, Field>();
        private Field[] baseFields;

        public Field[] ResourceFields
        {
            get { return resourceFields; }
            set { resourceFields = value; }
        }
        private Field[] resourceFields;

        /// <summary>
        /// Resource fields whose names no generated field used. It is null until the first
        /// successful analysis, which is also when Accept first becomes visible.
        /// </summary>
        private List<Field> unusedFields;

        public Field[] ResultFields
        {
            get { return resultFields; }
        }
        private Field[] resultFields;

        private void buttonAnalyze_Click(object sender, EventArgs e)
        {
            // Hidden first, so a failed run cannot leave Accept offering the result of an earlier
            // run.
            buttonAccept.Visible = false;
            JsonData data;
            try
            {
                data = JsonMapper.ToObject(editBoxInput.Text);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                return;
            }

            try
            {
                fields = ResourceFieldsBuilder.FromJsonSample(data);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                return;
            }

            if (fields == null || fields.Length == 0)
            {
                MessageBox.Show(Res.CustomRestConfig.UpdateFieldsFromJsonForm_NoFieldsGenerated, _S.A.ha(-1439869373), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The serialized output is written before the analysis runs, so it still shows if
            // DisplayAnalysis throws.
            editBoxOutput.Text = Utils.SerializeObject(new Fields {Field = fields}, _S.A.ha(-1439914464));
            try
            {
                DisplayAnalysis();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                MessageBox.Show(Res.CustomRestConfig.UpdateFieldsFromJsonForm_AnalyzingIssue, _S.A.ha(-1439869373), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            buttonAccept.Visible = true;
        }

        /// <summary>
        /// A base-field name match wins over a resource match, so such fields are dropped from the
        /// result. Example: generated [id, name, tags], base {id}, resource {name, extra}. Then id
        /// is existing, name is preserved or changed, tags is new, extra is unused, and
        /// resultFields becomes [name, tags]. Duplicate resource names throw in ToDictionary; the
        /// caller catches this and reports an analysis issue.
        /// </summary>
        private void DisplayAnalysis()
        {
            List<Field> resultFieldsList = new List<Field>(fields);

            List<Field> newFields = new List<Field>();
            List<Field> existingFields = new List<Field>();
            List<Field> changedFields = new List<Field>();

            List<Field> preservedFields = new List<Field>();

            Dictionary<string, Field> resourceFieldsDict =
                (resourceFields ?? new Field[0]).ToDictionary(a => a.Name ?? String.Empty);

            foreach (Field candidate in resultFieldsList)
            {
                string name = candidate.Name ?? String.Empty;
                if (baseFieldsDict.ContainsKey(name))
                {
                    existingFields.Add(candidate);
                }
                else if (resourceFieldsDict.ContainsKey(name))
                {
                    if (EqualFields(candidate, resourceFieldsDict[name]))
                        preservedFields.Add(candidate);
                    else
                        changedFields.Add(candidate);

                    // Removing the matched entry leaves only unmatched resource fields in the
                    // dictionary. A second generated field with the same name then counts as new.
                    resourceFieldsDict.Remove(name);
                }
                else
                {
                    newFields.Add(candidate);
                }
            }

            unusedFields = resourceFieldsDict.Values.ToList();

            foreach (Field field in existingFields)
            {
                resultFieldsList.Remove(field);
            }

            resultFields = resultFieldsList.ToArray();

            // Display analysis

            editBoxResult.Text = _S.A.ha(-1439869351) + ListFields(fields);
            // The new-fields line is always written. The other groups below are added only when
            // they are non-empty.
            editBoxResult.Text += _S.A.ha(-1439869041) + ListFields(newFields);
            if (preservedFields.Count > 0)
                editBoxResult.Text += _S.A.ha(-1439868937) + ListFields(preservedFields);
            if (changedFields.Count > 0)
                editBoxResult.Text += _S.A.ha(-1439869145) + ListFields(changedFields);
            if (unusedFields.Count > 0)
                editBoxResult.Text += _S.A.ha(-1439869167) + ListFields(unusedFields);
            if (existingFields.Count > 0)
                editBoxResult.Text += _S.A.ha(-1439869113) + ListFields(existingFields);
            editBoxResult.Text += _S.A.ha(-1439869767);
        }

        /// <summary>
        /// Shows a count and the first three quoted names, with an extra marker when there are more
        /// than three. For five fields, the text has 5, three names and the marker. An empty list
        /// gets its own text instead of a count.
        /// </summary>
        private static string ListFields(IEnumerable<Field> fields)
        {
            List<string> names = fields.Select(d => _S.A.ha(-1439898749) + d.Name + _S.A.ha(-1439898749)).ToList();
            string res = names.Count == 0
                ? _S.A.ha(-1439929437)
                : names.Count + _S.A.ha(-1439936564) + (String.Join(_S.A.ha(-1439920158), names.Take(3).ToArray())) + (names.Count > 3 ? _S.A.ha(-1439899857) : String.Empty) + _S.A.ha(-1439936555);
            return _S.A.ha(-1439926577) + res + _S.A.ha(-1439897650);
        }

        /// <summary>
        /// Compares the serialized forms, so any difference in a serialized property makes the
        /// field count as changed.
        /// </summary>
        private static bool EqualFields(Field field1, Field field2)
        {
            return Utils.SerializeObject(field1) == Utils.SerializeObject(field2);
        }

        private void buttonAccept_Click(object sender, EventArgs e)
        {
            // Cancel leaves the dialog open. Yes adds the unused fields to the result; No closes it
            // without them.
            if (unusedFields.Count > 0)
            {
                DialogResult result = MessageBox.Show(String.Format(Res.CustomRestConfig.UpdateFieldsFromJsonForm_PreservingResourceFields_1P, unusedFields.Count), _S.A.ha(-1439869899), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes)
                {
                    // Unused resource fields go after the generated ones, and both keep their
                    // order.
                    List<Field> keptFields = new List<Field>(resultFields);
                    keptFields.AddRange(unusedFields);
                    resultFields = keptFields.ToArray();
                }
            }

            // The OK result tells the caller that ResultFields holds the accepted set.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.OpenProductHelpTopicOnline(_S.A.ha(-1439869724));
        }
    }
}
