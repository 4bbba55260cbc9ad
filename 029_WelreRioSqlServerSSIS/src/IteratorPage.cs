/*
 * Edits how a REST read step moves to its next item: a loop expression, an optional initialization
 * request (method, URL, result expression) and documentation text. The DataObject setter loads a
 * Read and its Resource, DisplayData fills the controls, and ApplyEdits writes them back.
 * DisplayData should run before ApplyEdits or ValidateContent, because it creates the Next and
 * Initialization objects that both dereference. Request parameters and a pending
 * resource-properties string are held in fields until ApplyEdits, so the pagination wizard can
 * change them and they are stored with everything else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class IteratorPage : BaseRestConfigurationPage
    {
        private Read _endpointRead;
        private Iterator _iterator;
        /// <summary>
        /// Working copy of the read's parameters; the pagination wizard adds to it and ApplyEdits
        /// copies it back to the read as an array.
        /// </summary>
        private List<RestParameter> _parameters;

        private Resource _resource;
        /// <summary>
        /// Properties text set by the pagination wizard; it stays null unless the wizard sets it,
        /// and ApplyEdits keeps the resource's own properties while it is null.
        /// </summary>
        private string _resourceProperties;

        private IContainer components;
        private Label lblDoc;
        private Label lblMethod;
        private ComboBox cmbMethod;
        private Label lblInitializationUrl;
        private ExpressionTextBox txtInitializationUrl;
        private Label lblInitializationResult;
        private ExpressionTextBox txtInitializationResult;
        private RichTextBox txtDoc;
        private Label lblExpression;
        private ExpressionTextBox txtExpression;
        private GroupBox grpInitialization;
        private Button btnConfigureXml;
        private Button btnDeleteStep;
        private Button btnPaginationWizard;

        public IteratorPage()
        {
            InitializeComponent();

            // Filling the list here, before DisplayData, lets DisplayData pick index 0 as the
            // empty choice.
            cmbMethod.DataSource =
                NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

            SetUpExpressionsContexts();

            SetControlToolTip(btnPaginationWizard, "Set up pagination");
        }

        private void SetUpExpressionsContexts()
        {
            // The loop expression may use both the item and request variables, the initialization
            // URL only the request, and the initialization result only the item.
            txtExpression.ContextSpecificVariables = new[]
            {
                VariablesConverter.ItemName,
                VariablesConverter.RequestName
            };

            txtInitializationUrl.ContextSpecificVariables = new[]
            {
                VariablesConverter.RequestName
            };

            txtInitializationResult.ContextSpecificVariables = new[]
            {
                VariablesConverter.ItemName
            };
        }

        /// <summary>
        ///     Data being configured.
        /// </summary>
        public override object DataObject
        {
            get
            {
                // Iterator edits reach the caller through EndpointRead, since the setter takes
                // _iterator from EndpointRead.Iterator.
                return new IteratorExtended
                {
                    EndpointRead = _endpointRead,
                    Resource = _resource
                };
            }

            set
            {
                var iterator = (IteratorExtended) value;
                _endpointRead = iterator.EndpointRead;
                _iterator = _endpointRead.Iterator;
                // Copying into a list lets the wizard append entries; a null parameter array
                // becomes an empty list.
                _parameters =
                    new List<RestParameter>(_endpointRead.Parameters ?? new RestParameter[0]);
                _resource = iterator.Resource;
            }
        }

        /// <summary>
        ///     Sets UI according to the data being configured.
        /// </summary>
        public override void DisplayData()
        {
            // These guards let the binding below, ApplyEdits and ValidateContent read
            // Next.Initialization without null checks.
            if (_iterator.Next == null)
                _iterator.Next = new IteratorNext();

            if (_iterator.Next.Initialization == null)
                _iterator.Next.Initialization = new IteratorInitialization();

            // iterator

            txtExpression.Text = _iterator.Next.Value;

            // request

            if (_iterator.Next.Initialization.MethodSpecified)
                cmbMethod.SelectedItem = _iterator.Next.Initialization.Method;
            else
                cmbMethod.SelectedIndex = 0; // no selection

            txtInitializationUrl.Text = _iterator.Next.Initialization.Url;

            txtInitializationResult.Text = _iterator.Next.Initialization.Result;

            txtDoc.Text = _iterator.Next.Documentation;
        }

        public override void ApplyEdits()
        {
            _iterator.Next.Value = txtExpression.Text;
            _iterator.Next.Documentation = CompactTextValue(txtDoc.Text);
            _iterator.Next.Initialization = GetInitialization();
            // An empty list is stored as null, matching the null that the setter accepts.
            _endpointRead.Parameters = _parameters.Count == 0 ? null : _parameters.ToArray();
            _resource.Properties = _resourceProperties ?? _resource.Properties;
        }

        /// <summary>
        /// Builds a fresh initialization from the controls and returns null when IsEmpty reports
        /// nothing was entered, so an unused initialization is not stored.
        /// </summary>
        private IteratorInitialization GetInitialization()
        {
            var init = new IteratorInitialization();

            var method = NullableComboBoxHelper.GetValueOrNull(cmbMethod.SelectedItem);

            if (method == null)
            {
                init.MethodSpecified = false;
            }
            else
            {
                init.MethodSpecified = true;
                init.Method = (methodType) method;
            }

            // The URL is compacted like the documentation, but the result text is stored as typed.
            init.Url = CompactTextValue(txtInitializationUrl.Text);

            init.Result = txtInitializationResult.Text;

            if (init.IsEmpty())
                init = null;

            return init;
        }

        #region Validation

        /// <summary>
        /// The result field is required only while an initialization is stored; DisplayData leaves
        /// an empty object there and ApplyEdits replaces it with null when nothing was entered.
        /// </summary>
        public override void ValidateContent(ValidationContext context)
        {
            if (!_iterator.IsEmpty())
                ValidateRequiredField(lblExpression.Text, txtExpression.Text);

            if (_iterator.Next.Initialization != null)
                ValidateRequiredField(lblInitializationResult.Text,
                    txtInitializationResult.Text);
        }

        #endregion

        public override Control GetDefaultControlToFocusOn()
        {
            return txtExpression;
        }

        private void btnConfigureXml_Click(object sender, EventArgs e)
        {
            // Edits are applied first so the XML editor works on the values currently shown, and
            // the page is redisplayed only when the editor reports a change.
            ApplyEdits();

            var dialog = new ConfigElementXmlEditByUser<Iterator>();
            if (dialog.EditObjectAsXml(_iterator, "EDIT ITERATER XML"))
                DisplayData();
        }

        private void btnDeleteStep_Click(object sender, EventArgs e)
        {
            DeleteDataObjectAndGoBack();
        }

        private void btnPaginationWizard_Click(object sender, EventArgs e)
        {
            // The wizard receives the stored resource properties, not a value it set earlier that
            // is still pending, and the live parameter list.
            using (var dlg = new PaginationSetupForm(_resource.Properties, _parameters))
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                // The wizard's expression replaces the loop expression whatever usage is chosen;
                // parameters or properties change only for the two Add cases.
                txtExpression.Text = dlg.Expression;

                switch (dlg.PaginationUsage)
                {
                    case PaginationUsage.AddRestParams:

                        AddRequestParameters(
                            dlg.PageParameter,
                            dlg.PageSizeParameter,
                            dlg.ReplaceExitingParameters);

                        break;
                    case PaginationUsage.AddResourceProps:

                        AddResourceProperty(
                            dlg.PageParameter,
                            dlg.PageSizeParameter,
                            dlg.ReplaceExitingParameters);

                        break;

                    case PaginationUsage.DoNothing:
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void AddRequestParameters(
            string pageParamName,
            string pageSizeParamName,
            bool replaceExitingParameters)
        {
            // The page parameter gets the placeholder {0} and the page-size parameter {1}.
            // Example: names "page" and "limit" with neither present add page={0} and limit={1}. A
            // parameter whose name matches exactly keeps its value unless replacement was
            // requested.
            const string paginationPageParamVal = "{0}";

            var pageParam = _parameters.FirstOrDefault(p => p.Name == pageParamName);

            if (pageParam == null)
            {
                _parameters.Add(new RestParameter
                {
                    Name = pageParamName,
                    Value = paginationPageParamVal
                });
            }
            else if (replaceExitingParameters)
            {
                pageParam.Value = paginationPageParamVal;
            }

            // Without a page-size name only the page parameter is handled.
            if (string.IsNullOrEmpty(pageSizeParamName)) return;

            const string paginationPageSizeParamVal = "{1}";

            var pageSizeParam = _parameters
                .FirstOrDefault(p => p.Name == pageSizeParamName);

            if (pageSizeParam == null)
            {
                _parameters.Add(new RestParameter
                {
                    Name = pageSizeParamName,
                    Value = paginationPageSizeParamVal
                });
            }
            else if (replaceExitingParameters)
            {
                pageSizeParam.Value = paginationPageSizeParamVal;
            }
        }

        private void AddResourceProperty(
            string pageParamName,
            string pageSizeParamName,
            bool replaceExitingParameters)
        {
            // Example: "page" and "limit" give <PaginationParameter Name="page" Size="limit"
            // Offset="0"/>; a null or empty size name leaves Size empty.
            const string paginationParameterPropVal
                = "<PaginationParameter Name=\"{0}\" Size=\"{1}\" Offset=\"0\"/>";

            // The value is written only when the resource has no properties yet or replacement was
            // requested; it reaches the resource in ApplyEdits.
            if (string.IsNullOrEmpty(_resource.Properties) | replaceExitingParameters)
                _resourceProperties =
                    string.Format(paginationParameterPropVal, pageParamName, pageSizeParamName);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls; layout is suspended while they are added so it is
        /// computed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            lblDoc = new Label();
            lblMethod = new Label();
            cmbMethod = new ComboBox();
            lblInitializationUrl = new Label();
            txtInitializationUrl = new ExpressionTextBox();
            lblInitializationResult = new Label();
            txtInitializationResult = new ExpressionTextBox();
            txtDoc = new RichTextBox();
            lblExpression = new Label();
            txtExpression = new ExpressionTextBox();
            grpInitialization = new GroupBox();
            btnPaginationWizard = new Button();
            btnConfigureXml = new Button();
            btnDeleteStep = new Button();
            grpInitialization.SuspendLayout();
            SuspendLayout();

            // lblDoc
            lblDoc.AutoSize = true;
            lblDoc.Location = new Point(6, 179);
            lblDoc.Name = "lblDoc";
            lblDoc.Size = new Size(29, 13);
            lblDoc.TabIndex = 4;
            lblDoc.Text = "Doc:";

            // lblMethod
            lblMethod.AutoSize = true;
            lblMethod.Location = new Point(13, 29);
            lblMethod.Name = "lblMethod";
            lblMethod.Size = new Size(43, 13);
            lblMethod.TabIndex = 1;
            lblMethod.Text = "Method:";

            // cmbMethod
            cmbMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMethod.DropDownWidth = 60;
            cmbMethod.FormattingEnabled = true;
            cmbMethod.ItemHeight = 13;
            cmbMethod.Location = new Point(74, 26);
            cmbMethod.Name = "cmbMethod";
            cmbMethod.Size = new Size(76, 21);
            cmbMethod.TabIndex = 2;

            // lblInitializationUrl
            lblInitializationUrl.AutoSize = true;
            lblInitializationUrl.Location = new Point(13, 55);
            lblInitializationUrl.Name = "lblInitializationUrl";
            lblInitializationUrl.Size = new Size(29, 13);
            lblInitializationUrl.TabIndex = 3;
            lblInitializationUrl.Text = "URL:";

            // txtInitializationUrl
            txtInitializationUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtInitializationUrl.Location = new Point(74, 52);
            txtInitializationUrl.Name = "txtInitializationUrl";
            txtInitializationUrl.Size = new Size(460, 20);
            txtInitializationUrl.TabIndex = 4;

            // lblInitializationResult
            lblInitializationResult.AutoSize = true;
            lblInitializationResult.Location = new Point(13, 89);
            lblInitializationResult.Name = "lblInitializationResult";
            lblInitializationResult.Size = new Size(37, 13);
            lblInitializationResult.TabIndex = 9;
            lblInitializationResult.Text = "Result:";

            // txtInitializationResult
            txtInitializationResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtInitializationResult.Location = new Point(74, 85);
            txtInitializationResult.Name = "txtInitializationResult";
            txtInitializationResult.Size = new Size(460, 20);
            txtInitializationResult.TabIndex = 10;

            // txtDoc
            txtDoc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtDoc.Location = new Point(80, 176);
            txtDoc.Name = "txtDoc";
            txtDoc.Size = new Size(469, 49);
            txtDoc.TabIndex = 5;
            txtDoc.Text = string.Empty;

            // lblExpression
            lblExpression.AutoSize = true;
            lblExpression.Location = new Point(6, 14);
            lblExpression.Name = "lblExpression";
            lblExpression.Size = new Size(59, 13);
            lblExpression.TabIndex = 0;
            lblExpression.Text = "Expression:";

            // txtExpression
            txtExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtExpression.Location = new Point(83, 9);
            txtExpression.Name = "txtExpression";
            txtExpression.RequireTemplateExpression = true;
            txtExpression.Size = new Size(436, 20);
            txtExpression.TabIndex = 1;

            // grpInitialization
            grpInitialization.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grpInitialization.Controls.Add(lblMethod);
            grpInitialization.Controls.Add(lblInitializationResult);
            grpInitialization.Controls.Add(txtInitializationUrl);
            grpInitialization.Controls.Add(lblInitializationUrl);
            grpInitialization.Controls.Add(txtInitializationResult);
            grpInitialization.Controls.Add(cmbMethod);
            grpInitialization.Location = new Point(6, 46);
            grpInitialization.Name = "grpInitialization";
            grpInitialization.Size = new Size(540, 121);
            grpInitialization.TabIndex = 3;
            grpInitialization.TabStop = false;
            grpInitialization.Text = "Initialization";

            // btnPaginationWizard
            btnPaginationWizard.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnPaginationWizard.Image = Properties.Resources.from_template_16x16;
            btnPaginationWizard.Location = new Point(525, 7);
            btnPaginationWizard.Name = "btnPaginationWizard";
            btnPaginationWizard.Size = new Size(24, 24);
            btnPaginationWizard.TabIndex = 2;
            btnPaginationWizard.UseVisualStyleBackColor = true;
            btnPaginationWizard.Click += btnPaginationWizard_Click;

            // btnConfigureXml
            btnConfigureXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnConfigureXml.Image = Properties.Resources.xml_16x16;
            btnConfigureXml.Location = new Point(6, 242);
            btnConfigureXml.Name = "btnConfigureXml";
            btnConfigureXml.Size = new Size(24, 24);
            btnConfigureXml.TabIndex = 6;
            btnConfigureXml.UseVisualStyleBackColor = true;
            btnConfigureXml.Click += btnConfigureXml_Click;

            // btnDeleteStep
            btnDeleteStep.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeleteStep.Image = Properties.Resources.erase_16x16;
            btnDeleteStep.Location = new Point(36, 242);
            btnDeleteStep.Name = "btnDeleteStep";
            btnDeleteStep.Size = new Size(24, 24);
            btnDeleteStep.TabIndex = 7;
            btnDeleteStep.UseVisualStyleBackColor = true;
            btnDeleteStep.Click += btnDeleteStep_Click;

            // IteratorPage
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnPaginationWizard);
            Controls.Add(btnConfigureXml);
            Controls.Add(btnDeleteStep);
            Controls.Add(grpInitialization);
            Controls.Add(txtExpression);
            Controls.Add(lblExpression);
            Controls.Add(txtDoc);
            Controls.Add(lblDoc);
            Name = "IteratorPage";
            Size = new Size(563, 269);
            grpInitialization.ResumeLayout(false);
            grpInitialization.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Carries the read and its resource together so the page can edit the iterator, parameters
        /// and resource properties as one object.
        /// </summary>
        public class IteratorExtended
        {
            public Read EndpointRead;
            public Resource Resource;
        }
    }
}
