/*
 * Edits one REST action endpoint (Create, Update, Delete or Upsert) together with the field list
 * of its resource. The DataObject setter stores both, DisplayData copies the endpoint into the
 * controls, and ApplyEdits writes the controls back into the same endpoint object. Link labels
 * pass sub-objects to Mediator so other pages can edit them. The XML and analysis buttons call
 * ApplyEdits first, so they work on the current control values. Analysis builds a sample JSON from
 * template and resource fields with read-only fields pruned, restores the pruned Component arrays
 * afterwards, and opens a test form.
 */
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Design;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class ActionEndpointPage : BaseRestConfigurationPage
	{
        /// <summary>
        /// Bundles the endpoint with its resource's fields so both travel through the single
        /// DataObject property.
        /// </summary>
        public class ActionEndpointAndFields
        {
            public Action ActionEndpoint;
            public List<Field> AllResourceFields;
        }

        private Action actionEndpoint;
        private List<Field> allResourceFields;

        private System.ComponentModel.IContainer components;
        private Label labelDocumentation;
        private Label labelMethod;
        private ComboBox comboBoxMethod;
        private Label labelUrl;
        private ExpressionTextBox textBoxUrl;
        private Label labelResult;
        private Label labelParameters;
        private LinkLabel linkLabelParameters;
        private ExpressionTextBox textBoxResult;
        private RichTextBox textBoxDocumentation;
        private LinkLabel linkLabelUser;
        private Label labelUser;
        private LinkLabel linkLabelErrorHandling;
        private Label labelErrorHandling;
        private Label labelResultId;
        private ExpressionTextBox textBoxResultId;
        private Label labelBatchLimit;
        private TextBox textBoxBatchLimit;
        private Button xmlEditButton;
        private Button deleteButton;
        private Button analysisButton;

        public ActionEndpointPage()
		{
			InitializeComponent();

			// DisplayData selects index 0 when no method is specified, and ApplyEdits sets
			// MethodSpecified to false when GetValueOrNull maps the selection to null.
			comboBoxMethod.DataSource = NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

			SetupExpressionBuilders();

			SetControlToolTip(analysisButton, @"Analyze action requirements");
		}

		private void SetupExpressionBuilders()
		{
			textBoxUrl.ContextSpecificVariables = new[] { "Iteration" };
			textBoxResult.ContextSpecificVariables = new[] { "Iteration", "Request", "Operation", "Iteration" };
			textBoxResultId.ContextSpecificVariables = new[] { "Request", "LastResultId" };
		}

		/// <summary>
		/// The getter builds a new wrapper on each call but holds the same endpoint and list
		/// references, so edits made through ApplyEdits show through it.
		/// </summary>
		public override object DataObject
		{
            get
            {
                return new ActionEndpointAndFields
                {
                    ActionEndpoint = actionEndpoint,
                    AllResourceFields = allResourceFields
                };
            }
			set
			{
                // The value must be an ActionEndpointAndFields, or the cast throws.
                // AllResourceFields must be non-null, or Select below throws.
                ActionEndpointAndFields actionEndpointAndFields = (ActionEndpointAndFields)value;
                actionEndpoint = actionEndpointAndFields.ActionEndpoint;
                allResourceFields = actionEndpointAndFields.AllResourceFields;
                // The field names become the choices offered by the result box's expression
                // builder.
                textBoxResult.Fields = allResourceFields.Select(a => a.Name).ToList();
            }
		}

		public override void DisplayData()
		{
			if (actionEndpoint.MethodSpecified)
				comboBoxMethod.SelectedItem = actionEndpoint.Method;
			else
				comboBoxMethod.SelectedIndex = 0;
			textBoxUrl.Text = actionEndpoint.Url;
			textBoxResult.Text = actionEndpoint.Result;
			textBoxResultId.Text = actionEndpoint.ResultId;
			// The box is left empty when no batch limit is set; ApplyEdits reads empty text back
			// as not specified.
			textBoxBatchLimit.Text = actionEndpoint.BatchLimitSpecified ? actionEndpoint.BatchLimit.ToString() : null;

			textBoxDocumentation.Text = actionEndpoint.Documentation;

			linkLabelParameters.Text = GetTextForLinkToArrayPage(actionEndpoint.Parameters, null);
			linkLabelUser.Text = GetTextForLinkToArrayPage(actionEndpoint.User, null);

			// An ErrorHandling object with nothing set is replaced by null, so the link text is
			// built from null rather than from an empty object.
			if (actionEndpoint.ErrorHandling.IsEmpty())
				actionEndpoint.ErrorHandling = null;

			linkLabelErrorHandling.Text = GetTextForLinkToObjectPage(actionEndpoint.ErrorHandling);
		}

		public override void ApplyEdits()
		{
			object method = NullableComboBoxHelper.GetValueOrNull(comboBoxMethod.SelectedItem);
			if (method == null)
			{
				actionEndpoint.MethodSpecified = false;
			}
			else
			{
				actionEndpoint.MethodSpecified = true;
				actionEndpoint.Method = (methodType)method;
			}
			// Every text value passes through CompactTextValue before it is stored on the
			// endpoint.
			actionEndpoint.Url = CompactTextValue(textBoxUrl.Text);
			actionEndpoint.Result = CompactTextValue(textBoxResult.Text);
			actionEndpoint.ResultId = CompactTextValue(textBoxResultId.Text);
			// When TryParse fails, BatchLimitSpecified becomes false and BatchLimit becomes 0.
			// This happens for empty text, non-numeric text, or a value outside the int range. For
			// example, "250" gives true and 250, while "abc" gives false and 0.
			actionEndpoint.BatchLimitSpecified = int.TryParse(textBoxBatchLimit.Text, out var result);
			actionEndpoint.BatchLimit = result;
			actionEndpoint.Documentation = CompactTextValue(textBoxDocumentation.Text);
		}

		private void LinkLabelParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowRestParametersList(actionEndpoint);
		}

		private void LinkLabelUser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowUserParametersList(actionEndpoint);
		}

		private void LinkLabelErrorHandling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// GetOrCreateErrorHandling supplies an object to edit even after DisplayData has
			// cleared an empty one to null.
			Mediator.EditErrorHandling(actionEndpoint.GetOrCreateErrorHandling());
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			DeleteDataObjectAndGoBack();
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return comboBoxMethod;
		}

		private void XmlEditButton_Click(object sender, System.EventArgs e)
		{
			ApplyEdits(); // we want edits to be applied so that we can get current state of the xml from Configuration

			bool changed;

			// Matching uses the exact runtime type, so a type derived from these four types
			// reaches the final throw.
			if (actionEndpoint.GetType() == typeof(Create))
				changed = new ConfigElementXmlEditByUser<Create>().EditObjectAsXml(actionEndpoint, Properties.Resources.HELPLINK_REST_DOCS_CREATE);
			else if (actionEndpoint.GetType() == typeof(Update))
				changed = new ConfigElementXmlEditByUser<Update>().EditObjectAsXml(actionEndpoint, Properties.Resources.HELPLINK_REST_DOCS_UPDATE);
			else if (actionEndpoint.GetType() == typeof(Delete))
				changed = new ConfigElementXmlEditByUser<Delete>().EditObjectAsXml(actionEndpoint, Properties.Resources.HELPLINK_REST_DOCS_DELETE);
			else if (actionEndpoint.GetType() == typeof(Upsert))
				changed = new ConfigElementXmlEditByUser<Upsert>().EditObjectAsXml(actionEndpoint, Properties.Resources.HELPLINK_REST_DOCS_UPSERT);
			else
				throw new System.Exception();

			// The controls are refreshed only when the XML editor reports a change to the
			// endpoint.
			if (changed)
			{
				DisplayData();
			}
		}

		private void AnalysisButton_Click(object sender, System.EventArgs e)
		{
			ApplyEdits(); // we want edits to be applied so that we can get current state of the xml from Configuration
			// Any exception from resource lookup, sample generation or the test form is shown to
			// the user instead of propagating.
			try
			{
				Resource resource = GetResource();

				string sampleJson = GetSampleJson(resource);

				using (var f = new RestActionTestForm())
				{
					f.EmbeddedConfiguration = Mediator.ConfigurationXml;
					f.ActionConfig = actionEndpoint;
					f.ResourceName = resource.Name;

					f.SampleJson = sampleJson;

					f.ShowDialog(this.ParentForm);
				}
			}
			catch (System.Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private Resource GetResource()
        {
            // Gets the Resource object of the enclosing ResourcePage, which owns this action.
            return (Resource)Mediator.GetParentObjectByPageType(typeof(ResourcePage));
        }

		/// <summary>
		/// Returns null when no writable fields remain or when generation throws.
		/// </summary>
		private string GetSampleJson(Resource resource)
		{
            Field[] fields = GetInitialFieldsForSample(resource);

            List<KeyValuePair<Field, Field[]>> savedComponents = new List<KeyValuePair<Field, Field[]>>();
            // This must run before RemoveReadOnlyFields, because pruning overwrites Component on
            // the shared Field objects.
            SaveComponents(fields, savedComponents);
            try
            {
            fields = RemoveReadOnlyFields(fields);

            if (fields.Length == 0)
			{
				return null;
			}

			ResourceSampleJsonGenerator resourceSampleJsonGenerator = new ResourceSampleJsonGenerator(
				Mediator.GetTemplateFieldByName);

            try
            {
                return resourceSampleJsonGenerator.GenerateSampleJson(fields);
            }
            catch (System.Exception)
            {
                // it's ok, yet do not know why this exception is raised  on some cases
                return null;
            }
            }
            finally
            {
                foreach (KeyValuePair<Field, Field[]> saved in savedComponents)
                {
                    saved.Key.Component = saved.Value;
                }
            }
		}

        /// <summary>
        /// Walks the tree depth-first and records each field with its current Component array, so
        /// the original nested arrays can be put back later.
        /// </summary>
        private static void SaveComponents(Field[] fields, List<KeyValuePair<Field, Field[]>> saved)
        {
            if (fields == null)
            {
                return;
            }

            foreach (Field field in fields)
            {
                saved.Add(new KeyValuePair<Field, Field[]>(field, field.Component));
                SaveComponents(field.Component, saved);
            }
        }

        /// <summary>
        /// Fields are collected in this order: the template resource's fields, then the Component
        /// of the template field with the same name, then the resource's own fields. A missing
        /// template or part adds nothing, and duplicates are kept.
        /// </summary>
        private Field[] GetInitialFieldsForSample(Resource resource)
        {
            List<Field> list = new List<Field>();

            Resource template = Mediator.GetTemplateResourceByName(resource.Template);
            Field[] fields = template?.Fields?.Field;
            if (fields != null)
            {
                list.AddRange(fields);
            }

            Field field = Mediator.GetTemplateFieldByName(resource.Template);
            if (field?.Component != null)
            {
                list.AddRange(field.Component);
            }

            list.AddRange(resource.Fields?.Field ?? new Field[0]);

            return list.ToArray();
        }

        /// <summary>
        /// A read-only field is dropped together with its whole subtree. Each kept field has its
        /// Component replaced in place by a filtered array. For example, [a, b(read-only), c{c1
        /// read-only, c2}] becomes [a, c{c2}].
        /// </summary>
        private static Field[] RemoveReadOnlyFields(Field[] fields)
        {
            if (fields == null)
            {
                return null;
            }

            List<Field> list = new List<Field>();
            foreach (Field field in fields)
            {
                if (field.ReadOnly != Properties.Resources.READONLY_TRUE)
                {
                    list.Add(field);
                    field.Component = RemoveReadOnlyFields(field.Component);
                }
            }

            return list.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelDocumentation = new System.Windows.Forms.Label();
            this.linkLabelUser = new System.Windows.Forms.LinkLabel();
            this.labelUser = new System.Windows.Forms.Label();
            this.labelMethod = new System.Windows.Forms.Label();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.textBoxUrl = new ExpressionTextBox();
            this.labelResult = new System.Windows.Forms.Label();
            this.labelParameters = new System.Windows.Forms.Label();
            this.linkLabelParameters = new System.Windows.Forms.LinkLabel();
            this.textBoxResult = new ExpressionTextBox();
            this.textBoxDocumentation = new System.Windows.Forms.RichTextBox();
            this.linkLabelErrorHandling = new System.Windows.Forms.LinkLabel();
            this.labelErrorHandling = new System.Windows.Forms.Label();
            this.labelResultId = new System.Windows.Forms.Label();
            this.textBoxResultId = new ExpressionTextBox();
            this.labelBatchLimit = new System.Windows.Forms.Label();
            this.textBoxBatchLimit = new System.Windows.Forms.TextBox();
            this.xmlEditButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.analysisButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelDocumentation
            // 
            this.labelDocumentation.AutoSize = true;
            this.labelDocumentation.Location = new System.Drawing.Point(6, 211);
            this.labelDocumentation.Name = "labelDocumentation";
            this.labelDocumentation.Size = new System.Drawing.Size(29, 13);
            this.labelDocumentation.TabIndex = 17;
            this.labelDocumentation.Text = "Doc:";
            // 
            // linkLabelUser
            // 
            this.linkLabelUser.AutoSize = true;
            this.linkLabelUser.Location = new System.Drawing.Point(115, 80);
            this.linkLabelUser.Name = "linkLabelUser";
            this.linkLabelUser.Size = new System.Drawing.Size(41, 13);
            this.linkLabelUser.TabIndex = 8;
            this.linkLabelUser.TabStop = true;
            this.linkLabelUser.Text = "(none)";
            this.linkLabelUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelUser_LinkClicked);
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(6, 80);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(85, 13);
            this.labelUser.TabIndex = 7;
            this.labelUser.Text = "User parameters:";
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(6, 13);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(43, 13);
            this.labelMethod.TabIndex = 1;
            this.labelMethod.Text = "Method:";
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMethod.DropDownWidth = 60;
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.ItemHeight = 13;
            this.comboBoxMethod.Location = new System.Drawing.Point(118, 10);
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(76, 21);
            this.comboBoxMethod.TabIndex = 2;
            // 
            // labelUrl
            // 
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(6, 37);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(29, 13);
            this.labelUrl.TabIndex = 3;
            this.labelUrl.Text = "URL:";
            // 
            // textBoxUrl
            // 
            this.textBoxUrl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxUrl.Location = new System.Drawing.Point(118, 34);
            this.textBoxUrl.Name = "textBoxUrl";
            this.textBoxUrl.Size = new System.Drawing.Size(431, 20);
            this.textBoxUrl.TabIndex = 4;
            // 
            // labelResult
            // 
            this.labelResult.AutoSize = true;
            this.labelResult.Location = new System.Drawing.Point(6, 109);
            this.labelResult.Name = "labelResult";
            this.labelResult.Size = new System.Drawing.Size(87, 13);
            this.labelResult.TabIndex = 9;
            this.labelResult.Text = "Result:";
            // 
            // labelParameters
            // 
            this.labelParameters.AutoSize = true;
            this.labelParameters.Location = new System.Drawing.Point(6, 59);
            this.labelParameters.Name = "labelParameters";
            this.labelParameters.Size = new System.Drawing.Size(60, 13);
            this.labelParameters.TabIndex = 5;
            this.labelParameters.Text = "Parameters:";
            // 
            // linkLabelParameters
            // 
            this.linkLabelParameters.AutoSize = true;
            this.linkLabelParameters.Location = new System.Drawing.Point(115, 59);
            this.linkLabelParameters.Name = "linkLabelParameters";
            this.linkLabelParameters.Size = new System.Drawing.Size(41, 13);
            this.linkLabelParameters.TabIndex = 6;
            this.linkLabelParameters.TabStop = true;
            this.linkLabelParameters.Text = "(none)";
            this.linkLabelParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelParameters_LinkClicked);
            // 
            // textBoxResult
            // 
            this.textBoxResult.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxResult.Location = new System.Drawing.Point(118, 105);
            this.textBoxResult.Name = "textBoxResult";
            this.textBoxResult.RequireTemplateExpression = true;
            this.textBoxResult.ShowInitSampleButton = true;
            this.textBoxResult.Size = new System.Drawing.Size(431, 20);
            this.textBoxResult.TabIndex = 10;
            // 
            // textBoxDocumentation
            // 
            this.textBoxDocumentation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxDocumentation.Location = new System.Drawing.Point(118, 208);
            this.textBoxDocumentation.Name = "textBoxDocumentation";
            this.textBoxDocumentation.Size = new System.Drawing.Size(431, 49);
            this.textBoxDocumentation.TabIndex = 18;
            this.textBoxDocumentation.Text = string.Empty;
            // 
            // linkLabelErrorHandling
            // 
            this.linkLabelErrorHandling.AutoSize = true;
            this.linkLabelErrorHandling.Location = new System.Drawing.Point(115, 158);
            this.linkLabelErrorHandling.Name = "linkLabelErrorHandling";
            this.linkLabelErrorHandling.Size = new System.Drawing.Size(41, 13);
            this.linkLabelErrorHandling.TabIndex = 14;
            this.linkLabelErrorHandling.TabStop = true;
            this.linkLabelErrorHandling.Text = "(none)";
            this.linkLabelErrorHandling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelErrorHandling_LinkClicked);
            // 
            // labelErrorHandling
            // 
            this.labelErrorHandling.AutoSize = true;
            this.labelErrorHandling.Location = new System.Drawing.Point(6, 158);
            this.labelErrorHandling.Name = "labelErrorHandling";
            this.labelErrorHandling.Size = new System.Drawing.Size(74, 13);
            this.labelErrorHandling.TabIndex = 13;
            this.labelErrorHandling.Text = "Error handling:";
            // 
            // labelResultId
            // 
            this.labelResultId.AutoSize = true;
            this.labelResultId.Location = new System.Drawing.Point(6, 133);
            this.labelResultId.Name = "labelResultId";
            this.labelResultId.Size = new System.Drawing.Size(106, 13);
            this.labelResultId.TabIndex = 11;
            this.labelResultId.Text = "Result ID:";
            // 
            // textBoxResultId
            // 
            this.textBoxResultId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxResultId.Location = new System.Drawing.Point(118, 131);
            this.textBoxResultId.Name = "textBoxResultId";
            this.textBoxResultId.RequireTemplateExpression = true;
            this.textBoxResultId.Size = new System.Drawing.Size(431, 20);
            this.textBoxResultId.TabIndex = 12;
            // 
            // labelBatchLimit
            // 
            this.labelBatchLimit.AutoSize = true;
            this.labelBatchLimit.Location = new System.Drawing.Point(6, 183);
            this.labelBatchLimit.Name = "labelBatchLimit";
            this.labelBatchLimit.Size = new System.Drawing.Size(106, 13);
            this.labelBatchLimit.TabIndex = 15;
            this.labelBatchLimit.Text = "Batch limit:";
            // 
            // textBoxBatchLimit
            // 
            this.textBoxBatchLimit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.textBoxBatchLimit.Location = new System.Drawing.Point(118, 178);
            this.textBoxBatchLimit.Name = "textBoxBatchLimit";
            this.textBoxBatchLimit.Size = new System.Drawing.Size(431, 20);
            this.textBoxBatchLimit.TabIndex = 16;
            // 
            // xmlEditButton
            // 
            this.xmlEditButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.xmlEditButton.Image = Properties.Resources.xml_16x16;
            this.xmlEditButton.Location = new System.Drawing.Point(36, 265);
            this.xmlEditButton.Name = "xmlEditButton";
            this.xmlEditButton.Size = new System.Drawing.Size(24, 24);
            this.xmlEditButton.TabIndex = 45;
            this.xmlEditButton.UseVisualStyleBackColor = true;
            this.xmlEditButton.Click += new System.EventHandler(this.XmlEditButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.deleteButton.Image = Properties.Resources.erase_16x16;
            this.deleteButton.Location = new System.Drawing.Point(66, 265);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(24, 24);
            this.deleteButton.TabIndex = 46;
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // analysisButton
            // 
            this.analysisButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.analysisButton.Image = Properties.Resources.lab_16x16;
            this.analysisButton.Location = new System.Drawing.Point(6, 265);
            this.analysisButton.Name = "analysisButton";
            this.analysisButton.Size = new System.Drawing.Size(24, 24);
            this.analysisButton.TabIndex = 44;
            this.analysisButton.UseVisualStyleBackColor = true;
            this.analysisButton.Click += new System.EventHandler(this.AnalysisButton_Click);
            // 
            // ActionEndpointPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.analysisButton);
            this.Controls.Add(this.xmlEditButton);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.textBoxBatchLimit);
            this.Controls.Add(this.labelBatchLimit);
            this.Controls.Add(this.textBoxResultId);
            this.Controls.Add(this.labelResultId);
            this.Controls.Add(this.linkLabelErrorHandling);
            this.Controls.Add(this.labelErrorHandling);
            this.Controls.Add(this.textBoxDocumentation);
            this.Controls.Add(this.linkLabelUser);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelDocumentation);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.textBoxResult);
            this.Controls.Add(this.labelUrl);
            this.Controls.Add(this.linkLabelParameters);
            this.Controls.Add(this.textBoxUrl);
            this.Controls.Add(this.labelParameters);
            this.Controls.Add(this.labelResult);
            this.Name = "ActionEndpointPage";
            this.Size = new System.Drawing.Size(563, 292);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
