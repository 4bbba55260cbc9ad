/*
 * Edits the "next" step of an endpoint read's iterator: a next-value expression, an optional
 * initialization request (method, URL, result) and notes. The DataObject setter must run first,
 * because it caches the read, its iterator, its resource and a working copy of the read's
 * parameters. DisplayData fills the controls from the iterator, and ApplyEdits writes them back
 * along with the parameter list and any staged resource properties. The pagination dialog sets the
 * next-value expression and then either adds REST parameters or stages a resource properties line.
 * Neither change reaches the read or the resource until ApplyEdits runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class IteratorPage : BaseRestConfigurationPage
    {
        /// <summary>
        /// Carries the read and its resource through DataObject together, because pagination setup
        /// needs both.
        /// </summary>
        public class IteratorExtended
        {
            public Read EndpointRead;
            public Resource Resource;
        }

        private Iterator iterator;
        /// <summary>
        /// Working copy of the read's parameters that pagination setup may extend, written back to
        /// the read only in ApplyEdits.
        /// </summary>
        private List<RestParameter> restParameters;
        /// <summary>
        /// Stays null until pagination setup stages a value, so ApplyEdits otherwise leaves the
        /// resource's properties as they are.
        /// </summary>
        private string resourceProperties;
        private Resource resource;
        private Read endpointRead;

        private System.ComponentModel.IContainer components;
        private Label labelComments;
        private Label labelMethod;
        private ComboBox comboBoxMethod;
        private Label labelUrl;
        private ExpressionTextBox expressionTextBoxUrl;
        private Label labelInitializationResult;
        private ExpressionTextBox expressionTextBoxResult;
        private RichTextBox richTextBoxComments;
        private Label labelNext;
        private ExpressionTextBox expressionTextBoxValue;
        private GroupBox groupBoxInitialization;
        private Button buttonXmlView;
        private Button buttonDelete;
        private Button buttonCallPagination;

        public IteratorPage()
        {
            InitializeComponent();

            // DisplayData selects index 0 when no method is specified, and
            // GetIteratorInitialization maps the selection back through GetValueOrNull.
            comboBoxMethod.DataSource = NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

            InitContextVariables();
            
            SetControlToolTip(buttonCallPagination, SetupPagination.PAGINATION_TOOLTIP);
        }

        private void InitContextVariables()
        {
            // Each expression box offers only the context variables named here: Response and
            // Resource for the next value, Resource for the URL and Response for the result.
            expressionTextBoxValue.ContextSpecificVariables = new[] {"Response" , "Resource"};
            expressionTextBoxUrl.ContextSpecificVariables = new[] { "Resource" };
            expressionTextBoxResult.ContextSpecificVariables = new[] { "Response"};
        }

        public override object DataObject
        {
            get
            {
                return new IteratorExtended
                {
                    EndpointRead = endpointRead,
                    Resource = resource
                };
            }
            set
            {
                // Any other type makes the cast throw, and a null pair fails on the next line.
                var pair = (IteratorExtended)value;
                endpointRead = pair.EndpointRead;
                iterator = (endpointRead).Iterator;
                // Copying keeps pagination edits off the read until ApplyEdits; a null parameter
                // array starts an empty list.
                restParameters = new List<RestParameter>(endpointRead.Parameters ?? new RestParameter[0]);
                resource = pair.Resource;
            }
        }

        /// <summary>
        /// Fills in missing Next and Initialization objects on the iterator itself, even if the
        /// edit is later abandoned.
        /// </summary>
        public override void DisplayData()
        {
            // create on demand
            if (iterator.Next == null)
                iterator.Next = new IteratorNext();

            // create on demand
            if (iterator.Next.Initialization == null)
                iterator.Next.Initialization = new IteratorInitialization();

            expressionTextBoxValue.Text = iterator.Next.Value;
            if (iterator.Next.Initialization.MethodSpecified)
                comboBoxMethod.SelectedItem = iterator.Next.Initialization.Method;
            else
                comboBoxMethod.SelectedIndex = 0;
            expressionTextBoxUrl.Text = iterator.Next.Initialization.Url;
            expressionTextBoxResult.Text = iterator.Next.Initialization.Result;
            richTextBoxComments.Text = iterator.Next.Documentation;
        }

        public override void ApplyEdits()
        {
            iterator.Next.Value = expressionTextBoxValue.Text;
            iterator.Next.Documentation = CompactTextValue(richTextBoxComments.Text);
            // Replaced by a new object, or by null when empty; DisplayData recreates it on the
            // next display.
            iterator.Next.Initialization = GetIteratorInitialization();
            // An empty list is stored as null, not as an empty array.
            endpointRead.Parameters = restParameters.Count == 0 ? null : restParameters.ToArray();

            resource.Properties = resourceProperties ?? resource.Properties;
        }

        /// <summary>
        /// Builds a fresh object from the controls and returns null when IsEmpty reports no values,
        /// so an untouched initialization group leaves Next without one.
        /// </summary>
        private IteratorInitialization GetIteratorInitialization()
        {
            var initialization = new IteratorInitialization();

            var method = NullableComboBoxHelper.GetValueOrNull(comboBoxMethod.SelectedItem);
            if (method == null)
                initialization.MethodSpecified = false;
            else
            {
                initialization.MethodSpecified = true;
                initialization.Method = (methodType)method;
            }
            initialization.Url = CompactTextValue(expressionTextBoxUrl.Text);
            initialization.Result = expressionTextBoxResult.Text;
            if (initialization.IsEmpty())
                initialization = null;// nullify if no values exist

            return initialization;
        }

        /// <summary>
        /// Reads the iterator rather than the controls, so the result check depends on whether the
        /// last ApplyEdits set Initialization to null or DisplayData created it.
        /// </summary>
        public override void ValidateContent(ValidationContext context)
        {
            if (!iterator.IsEmpty())
            {
                ValidateRequiredField(labelNext.Text, expressionTextBoxValue.Text);
            }

            if (iterator.Next.Initialization != null)
            {
                ValidateRequiredField(labelInitializationResult.Text, expressionTextBoxResult.Text);
            }
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return expressionTextBoxValue;
        }

        private void OnXmlView(object sender, EventArgs e)
        {
            // Flushes the controls first so the XML editor sees current values; on success
            // DisplayData reloads the controls from the edited iterator.
            ApplyEdits();
            var editorDlg = new ConfigElementXmlEditByUser<Iterator>();
            if (editorDlg.EditObjectAsXml(iterator, "iterator"))
                DisplayData();
        }

        private void OnPaginationSetup(object sender, EventArgs e)
        {
            // Gets the resource's stored properties, not a staged value, and the live parameter
            // list.
            using (var setupPagination = new PaginationSetupForm(resource.Properties, restParameters))
            {
                if (setupPagination.ShowDialog() != DialogResult.OK)
                    return;

                // The expression is overwritten on every OK, whatever the chosen usage.
                expressionTextBoxValue.Text = setupPagination.Expression;

                switch (setupPagination.PaginationUsage)
                {
                    case PaginationUsage.AddRestParams:
                        SetPaginationRestParameters(setupPagination.PageParameter, setupPagination.PageSizeParameter,
                            setupPagination.ReplaceExitingParameters);
                        break;
                    case PaginationUsage.AddResourceProps:
                        SetPaginationResourceProperties(setupPagination.PageParameter, setupPagination.PageSizeParameter,
                            setupPagination.ReplaceExitingParameters);
                        break;
                    case PaginationUsage.DoNothing:
                        break;
                    default:
                        // Any usage value not listed above throws here.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Example: the list holds page=5 and the call is ("page", "size", false); page stays 5 and
        /// size=1000 is added. With true, page becomes "1", and an existing size is set to "1000".
        /// </summary>
        private void SetPaginationRestParameters(string pageParamName, string pageSizeParamName, bool replaceExisting)
        {
            const string paramPlaceholder = "1";
            // Only the first parameter whose name matches exactly is updated.
            var lastPageParam = restParameters.FirstOrDefault(d => d.Name == pageParamName);
            if (lastPageParam != null)
            {
                if (replaceExisting)
                    lastPageParam.Value = paramPlaceholder;
            }
            else
                restParameters.Add(new RestParameter {Name = pageParamName, Value = paramPlaceholder});

            if (string.IsNullOrEmpty(pageSizeParamName))
                return;

            const string sizePlaceholder = "1000";
            var pageSizeParam = restParameters.FirstOrDefault(d => d.Name == pageSizeParamName);
            if (pageSizeParam != null)
            {
                if (replaceExisting)
                    pageSizeParam.Value = sizePlaceholder;
            }
            else
                restParameters.Add(new RestParameter {Name = pageSizeParamName, Value = sizePlaceholder});
        }

        private void SetPaginationResourceProperties(string pageParamName, string pageSizeParamName, bool replaceExisting)
        {
            const string newPropertyLine = "\nx-ms-paging=ps-{0} p-{1}";
            // A non-empty properties text is replaced only when replaceExisting is true; otherwise
            // any earlier staged value stays. The staged line replaces the whole properties text
            // at ApplyEdits rather than being appended.
            if (string.IsNullOrEmpty(resource.Properties) || replaceExisting)
                resourceProperties = string.Format(newPropertyLine, pageParamName, pageSizeParamName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls, marks the next-value box as requiring a template expression, and
        /// wires the pagination, XML view and delete buttons to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            labelComments = new Label();
            labelMethod = new Label();
            comboBoxMethod = new ComboBox();
            labelUrl = new Label();
            expressionTextBoxUrl = new ExpressionTextBox();
            labelInitializationResult = new Label();
            expressionTextBoxResult = new ExpressionTextBox();
            richTextBoxComments = new RichTextBox();
            labelNext = new Label();
            expressionTextBoxValue = new ExpressionTextBox();
            groupBoxInitialization = new GroupBox();
            buttonCallPagination = new Button();
            buttonXmlView = new Button();
            buttonDelete = new Button();
            groupBoxInitialization.SuspendLayout();
            SuspendLayout();
            // 
            // labelComments
            // 
            labelComments.AutoSize = true;
            labelComments.Location = new Point(6, 179);
            labelComments.Name = "labelComments";
            labelComments.Size = new Size(29, 13);
            labelComments.TabIndex = 4;
            labelComments.Text = "Notes:";
            // 
            // labelMethod
            // 
            labelMethod.AutoSize = true;
            labelMethod.Location = new Point(13, 29);
            labelMethod.Name = "labelMethod";
            labelMethod.Size = new Size(43, 13);
            labelMethod.TabIndex = 1;
            labelMethod.Text = "Method:";
            // 
            // comboBoxMethod
            // 
            comboBoxMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxMethod.DropDownWidth = 60;
            comboBoxMethod.FormattingEnabled = true;
            comboBoxMethod.ItemHeight = 13;
            comboBoxMethod.Location = new Point(74, 26);
            comboBoxMethod.Name = "comboBoxMethod";
            comboBoxMethod.Size = new Size(76, 21);
            comboBoxMethod.TabIndex = 2;
            // 
            // labelUrl
            // 
            labelUrl.AutoSize = true;
            labelUrl.Location = new Point(13, 55);
            labelUrl.Name = "labelUrl";
            labelUrl.Size = new Size(29, 13);
            labelUrl.TabIndex = 3;
            labelUrl.Text = "URL:";
            // 
            // expressionTextBoxUrl
            // 
            expressionTextBoxUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            expressionTextBoxUrl.Location = new Point(74, 52);
            expressionTextBoxUrl.Name = "expressionTextBoxUrl";
            expressionTextBoxUrl.Size = new Size(460, 20);
            expressionTextBoxUrl.TabIndex = 4;
            // 
            // labelInitializationResult
            // 
            labelInitializationResult.AutoSize = true;
            labelInitializationResult.Location = new Point(13, 89);
            labelInitializationResult.Name = "labelInitializationResult";
            labelInitializationResult.Size = new Size(37, 13);
            labelInitializationResult.TabIndex = 9;
            labelInitializationResult.Text = "Result:";
            // 
            // expressionTextBoxResult
            // 
            expressionTextBoxResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            expressionTextBoxResult.Location = new Point(74, 85);
            expressionTextBoxResult.Name = "expressionTextBoxResult";
            expressionTextBoxResult.Size = new Size(460, 20);
            expressionTextBoxResult.TabIndex = 10;
            // 
            // richTextBoxComments
            // 
            richTextBoxComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            richTextBoxComments.Location = new Point(80, 176);
            richTextBoxComments.Name = "richTextBoxComments";
            richTextBoxComments.Size = new Size(469, 49);
            richTextBoxComments.TabIndex = 5;
            richTextBoxComments.Text = string.Empty;
            // 
            // labelNext
            // 
            labelNext.AutoSize = true;
            labelNext.Location = new Point(6, 14);
            labelNext.Name = "labelNext";
            labelNext.Size = new Size(59, 13);
            labelNext.TabIndex = 0;
            labelNext.Text = "Next value:";
            // 
            // expressionTextBoxValue
            // 
            expressionTextBoxValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            expressionTextBoxValue.Location = new Point(83, 9);
            expressionTextBoxValue.Name = "expressionTextBoxValue";
            expressionTextBoxValue.RequireTemplateExpression = true;
            expressionTextBoxValue.Size = new Size(436, 20);
            expressionTextBoxValue.TabIndex = 1;
            // 
            // groupBoxInitialization
            // 
            groupBoxInitialization.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxInitialization.Controls.Add(labelMethod);
            groupBoxInitialization.Controls.Add(labelInitializationResult);
            groupBoxInitialization.Controls.Add(expressionTextBoxUrl);
            groupBoxInitialization.Controls.Add(labelUrl);
            groupBoxInitialization.Controls.Add(expressionTextBoxResult);
            groupBoxInitialization.Controls.Add(comboBoxMethod);
            groupBoxInitialization.Location = new Point(6, 46);
            groupBoxInitialization.Name = "groupBoxInitialization";
            groupBoxInitialization.Size = new Size(540, 121);
            groupBoxInitialization.TabIndex = 3;
            groupBoxInitialization.TabStop = false;
            groupBoxInitialization.Text = "Initialization";
            // 
            // buttonCallPagination
            // 
            buttonCallPagination.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCallPagination.Image = Properties.Resources.from_template_16x16;
            buttonCallPagination.Location = new Point(525, 7);
            buttonCallPagination.Name = "buttonCallPagination";
            buttonCallPagination.Size = new Size(24, 24);
            buttonCallPagination.TabIndex = 2;
            buttonCallPagination.UseVisualStyleBackColor = true;
            buttonCallPagination.Click += OnPaginationSetup;
            // 
            // buttonXmlView
            // 
            buttonXmlView.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonXmlView.Image = Properties.Resources.xml_16x16;
            buttonXmlView.Location = new Point(6, 242);
            buttonXmlView.Name = "buttonXmlView";
            buttonXmlView.Size = new Size(24, 24);
            buttonXmlView.TabIndex = 6;
            buttonXmlView.UseVisualStyleBackColor = true;
            buttonXmlView.Click += OnXmlView;
            // 
            // buttonDelete
            // 
            buttonDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonDelete.Image = Properties.Resources.erase_16x16;
            buttonDelete.Location = new Point(36, 242);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new Size(24, 24);
            buttonDelete.TabIndex = 7;
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += (sender, e) => DeleteDataObjectAndGoBack();
            // 
            // IteratorPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(buttonCallPagination);
            Controls.Add(buttonXmlView);
            Controls.Add(buttonDelete);
            Controls.Add(groupBoxInitialization);
            Controls.Add(expressionTextBoxValue);
            Controls.Add(labelNext);
            Controls.Add(richTextBoxComments);
            Controls.Add(labelComments);
            Name = "IteratorPage";
            Size = new Size(563, 269);
            groupBoxInitialization.ResumeLayout(false);
            groupBoxInitialization.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
