/*
 * Edits one read endpoint's settings on a form page. The DataObject setter takes an
 * EndpointExtended bundle with the Read object, the resource's fields and the Resource, and gives
 * the field names to the result box. DisplayData copies the Read's values into the controls, and
 * ApplyEdits copies them back through CompactTextValue. Because allInOne is only current after
 * ApplyEdits, the advanced XML editor and the test dialog both call it first. The parameter,
 * header and paging links each open another page through Mediator and pass that same Read
 * instance.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest;
using System.Collections.Generic;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    public class ReadEndpointPage : BaseRestConfigurationPage
    {
        // <summary>
        // Read Web method Component configuration
        // </summary>
        private Read allInOne;

        /// <summary>
        /// Fields of the owning resource, received from the DataObject setter; only their names are
        /// used, as the result box's field list.
        /// </summary>
        private List<Field> allResourceFields;

        /// <summary>
        /// Resource received with the bundle and passed to the paging page; the test button gets
        /// its resource through GetResource instead.
        /// </summary>
        private Resource resource;

        #region Data Declarations
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox group2;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.ComboBox cboAction;
        private System.Windows.Forms.Label lblURL;
        private ExpressionTextBox txtURL;
        private System.Windows.Forms.Label lblBody;
        private System.Windows.Forms.Label lblParameters;
        private System.Windows.Forms.LinkLabel linkParameters;
        private ExpressionTextBox txtResult;
        private RichTextBox txtDoc;
        private System.Windows.Forms.LinkLabel linkHeaders;
        private System.Windows.Forms.Label lblHeaders;
        private System.Windows.Forms.TextBox txtId;
        private System.Windows.Forms.Label lblId;
        private System.Windows.Forms.TextBox txtLabel;
        private System.Windows.Forms.Label lblLabel;
        private System.Windows.Forms.Label lblPaging;
        private System.Windows.Forms.LinkLabel linkPaging;
        private System.Windows.Forms.Button btnAdvanced;
        private System.Windows.Forms.Button btnTest;

        #endregion

        /// <summary>
        /// Creates a new ReadEndpointPage instance.
        /// </summary>
        public ReadEndpointPage()
        {
            InitializeComponent();

            // The list includes a null/empty entry, which ApplyEdits turns back into
            // MethodSpecified = false.
            cboAction.DataSource = NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

            ConfigureControls();

            SetControlToolTip(btnTest, Res.CommonUI.EndpointTestButtonTooltip);
        }

        private void ConfigureControls()
        {
            // Each expression box gets one extra variable name; the result box's field list is set
            // later by the DataObject setter.
            txtURL.ContextSpecificVariables = new[] { "EndpointResult" };
            txtResult.ContextSpecificVariables = new[] {"ItemId"};
        }

        public override object DataObject
        {
            get
            {
                // A new wrapper is built on each read, but it holds the same Read, list and
                // Resource references that this page edits.
                return new EndpointExtended {EndpointRead = allInOne, AllResourceFields = allResourceFields, Resource = resource};
            }
            set
            {
                // The value must be an EndpointExtended, or the cast throws; a null field list
                // would make the Select below throw.
                var ex = (EndpointExtended)value;
                allInOne = ex.EndpointRead;
                allResourceFields = ex.AllResourceFields;
                resource = ex.Resource;

                txtResult.Fields = allResourceFields.Select(a => a.Name).ToList();
            }
        }

        public override void DisplayData()
        {
            txtId.Text = allInOne.Id;
            txtLabel.Text = allInOne.Label;

            if (allInOne.MethodSpecified)
            {
                // Select the correct action combo entry
                cboAction.SelectedItem = allInOne.Method;
            }
            else
            {
                // Select if the method for the current route and verb is not defined - null/empty option is at 0
                cboAction.SelectedIndex = 0;
            }

            txtURL.Text = allInOne.Url;
            txtResult.Text = allInOne.Result;
            txtDoc.Text = allInOne.Documentation;

            linkParameters.Text = GetTextForLinkToArrayPage(allInOne.Parameters);
            linkHeaders.Text    = GetTextForLinkToArrayPage(allInOne.User);

            // An empty iterator is reset to null, so the paging link shows the unset state;
            // linkPaging_LinkClicked creates a new one when it is needed.
            if (allInOne.Iterator.IsEmpty())
            {
                allInOne.Iterator = null;
            }

            linkPaging.Text = GetTextForLinkToObjectPage(allInOne.Iterator);
        }

        public override void ApplyEdits()
        {
            allInOne.Id = CompactTextValue(txtId.Text);
            allInOne.Label = CompactTextValue(txtLabel.Text);

            // GetValueOrNull gives null for the empty first entry.
            var v = NullableComboBoxHelper.GetValueOrNull(cboAction.SelectedItem);

            // With no action chosen, only the flag is cleared; the previous Method value stays in
            // the object.
            if (v == null)
            {
                allInOne.MethodSpecified = false;
            }
            else
            {
                allInOne.MethodSpecified = true;
                allInOne.Method          = (methodType) v;
            }

            // Only values shown in controls on this page are written here; Parameters, User and
            // Iterator are left as they are.
            allInOne.Url                              = CompactTextValue(txtURL.Text);
            allInOne.Result                           = CompactTextValue(txtResult.Text);
            allInOne.Documentation                    = CompactTextValue(txtDoc.Text);
        }

        private void linkParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowRestParametersList(allInOne);
        }

        private void linkHeaders_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowUserParametersList(allInOne);
        }

        private void linkPaging_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // DisplayData may have set Iterator to null, so one is created before the paging page
            // opens.
            if (allInOne.Iterator == null)
            {
                allInOne.Iterator = new Iterator();
            }

            Mediator.ShowIterator(allInOne, resource);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return txtId;
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // Pushes the control values into allInOne first, so the XML editor starts from what
            // the user sees; the controls are refreshed only when the editor returns true.
            ApplyEdits();

            var configOm = new ConfigElementXmlEditByUser<Read>();

            if (configOm.EditObjectAsXml(allInOne, Res.CommonUI.EndpointConfigurationDialogCaption))
            {
                DisplayData();
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // The test runs against allInOne, so pending edits in the controls are applied first.
            ApplyEdits();

            using (var frm = new RestActionTestForm
            {
                EmbeddedConfiguration = Mediator.ConfigurationXml, 
                ReadConfig = allInOne,
                ResourceName = GetResource().Name
            })
            {
                frm.ShowDialog(ParentForm);
            }
        }

        /// <summary>
        /// Looks up the object that Mediator holds for the parent page of type ResourcePage and
        /// casts it to Resource.
        /// </summary>
        private Resource GetResource()
        {
            return (Resource)Mediator.GetParentObjectByPageType(typeof(ResourcePage));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.group2 = new System.Windows.Forms.GroupBox();
            this.lblPaging = new System.Windows.Forms.Label();
            this.linkPaging = new System.Windows.Forms.LinkLabel();
            this.linkHeaders = new System.Windows.Forms.LinkLabel();
            this.lblHeaders = new System.Windows.Forms.Label();
            this.lblAction = new System.Windows.Forms.Label();
            this.cboAction = new System.Windows.Forms.ComboBox();
            this.lblURL = new System.Windows.Forms.Label();
            this.txtURL = new WelreRio.SqlServer.SSIS.ExpressionTextBox();
            this.lblBody = new System.Windows.Forms.Label();
            this.lblParameters = new System.Windows.Forms.Label();
            this.linkParameters = new System.Windows.Forms.LinkLabel();
            this.txtResult = new WelreRio.SqlServer.SSIS.ExpressionTextBox();
            this.txtDoc = new System.Windows.Forms.RichTextBox();
            this.txtId = new System.Windows.Forms.TextBox();
            this.lblId = new System.Windows.Forms.Label();
            this.txtLabel = new System.Windows.Forms.TextBox();
            this.lblLabel = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.group2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 247);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Doc";
            // 
            // group2
            // 
            this.group2.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.group2.Controls.Add(this.lblPaging);
            this.group2.Controls.Add(this.linkPaging);
            this.group2.Controls.Add(this.linkHeaders);
            this.group2.Controls.Add(this.lblHeaders);
            this.group2.Controls.Add(this.lblAction);
            this.group2.Controls.Add(this.cboAction);
            this.group2.Controls.Add(this.lblURL);
            this.group2.Controls.Add(this.txtURL);
            this.group2.Controls.Add(this.lblBody);
            this.group2.Controls.Add(this.lblParameters);
            this.group2.Controls.Add(this.linkParameters);
            this.group2.Controls.Add(this.txtResult);
            this.group2.Location = new System.Drawing.Point(6, 65);
            this.group2.Name = "group2";
            this.group2.Size = new System.Drawing.Size(543, 173);
            this.group2.TabIndex = 4;
            this.group2.TabStop = false;
            this.group2.Text = "Web API Method";
            // 
            // lblPaging
            // 
            this.lblPaging.AutoSize = true;
            this.lblPaging.Location = new System.Drawing.Point(9, 148);
            this.lblPaging.Name = "lblPaging";
            this.lblPaging.Size = new System.Drawing.Size(57, 13);
            this.lblPaging.TabIndex = 11;
            this.lblPaging.Text = "Unchecked";
            // 
            // linkPaging
            // 
            this.linkPaging.AutoSize = true;
            this.linkPaging.Location = new System.Drawing.Point(96, 147);
            this.linkPaging.Name = "linkPaging";
            this.linkPaging.Size = new System.Drawing.Size(41, 13);
            this.linkPaging.TabIndex = 12;
            this.linkPaging.TabStop = true;
            this.linkPaging.Text = "List...";
            this.linkPaging.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPaging_LinkClicked);
            // 
            // linkHeaders
            // 
            this.linkHeaders.AutoSize = true;
            this.linkHeaders.Location = new System.Drawing.Point(97, 92);
            this.linkHeaders.Name = "linkHeaders";
            this.linkHeaders.Size = new System.Drawing.Size(41, 13);
            this.linkHeaders.TabIndex = 8;
            this.linkHeaders.TabStop = true;
            this.linkHeaders.Text = "List...";
            this.linkHeaders.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHeaders_LinkClicked);
            // 
            // lblHeaders
            // 
            this.lblHeaders.AutoSize = true;
            this.lblHeaders.Location = new System.Drawing.Point(9, 93);
            this.lblHeaders.Name = "lblHeaders";
            this.lblHeaders.Size = new System.Drawing.Size(85, 13);
            this.lblHeaders.TabIndex = 7;
            this.lblHeaders.Text = "Headers:";
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new System.Drawing.Point(9, 26);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(43, 13);
            this.lblAction.TabIndex = 1;
            this.lblAction.Text = "Action:";
            // 
            // cboAction
            // 
            this.cboAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAction.DropDownWidth = 60;
            this.cboAction.FormattingEnabled = true;
            this.cboAction.ItemHeight = 13;
            this.cboAction.Location = new System.Drawing.Point(96, 23);
            this.cboAction.Name = "cboAction";
            this.cboAction.Size = new System.Drawing.Size(76, 21);
            this.cboAction.TabIndex = 2;
            // 
            // lblURL
            // 
            this.lblURL.AutoSize = true;
            this.lblURL.Location = new System.Drawing.Point(9, 50);
            this.lblURL.Name = "lblURL";
            this.lblURL.Size = new System.Drawing.Size(29, 13);
            this.lblURL.TabIndex = 3;
            this.lblURL.Text = "URL:";
            // 
            // txtURL
            // 
            this.txtURL.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.txtURL.Location = new System.Drawing.Point(96, 47);
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = new System.Drawing.Size(441, 20);
            this.txtURL.TabIndex = 4;
            // 
            // lblBody
            // 
            this.lblBody.AutoSize = true;
            this.lblBody.Location = new System.Drawing.Point(9, 122);
            this.lblBody.Name = "lblBody";
            this.lblBody.Size = new System.Drawing.Size(87, 13);
            this.lblBody.TabIndex = 9;
            this.lblBody.Text = "Body:";
            // 
            // lblParameters
            // 
            this.lblParameters.AutoSize = true;
            this.lblParameters.Location = new System.Drawing.Point(9, 72);
            this.lblParameters.Name = "lblParameters";
            this.lblParameters.Size = new System.Drawing.Size(60, 13);
            this.lblParameters.TabIndex = 5;
            this.lblParameters.Text = "Parameters:";
            // 
            // linkParameters
            // 
            this.linkParameters.AutoSize = true;
            this.linkParameters.Location = new System.Drawing.Point(96, 71);
            this.linkParameters.Name = "linkParameters";
            this.linkParameters.Size = new System.Drawing.Size(41, 13);
            this.linkParameters.TabIndex = 6;
            this.linkParameters.TabStop = true;
            this.linkParameters.Text = "List...";
            this.linkParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkParameters_LinkClicked);
            // 
            // txtResult
            // 
            this.txtResult.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.txtResult.Location = new System.Drawing.Point(96, 118);
            this.txtResult.Name = "txtResult";
            this.txtResult.RequireTemplateExpression = true;
            this.txtResult.ShowInitSampleButton = true;
            this.txtResult.Size = new System.Drawing.Size(441, 20);
            this.txtResult.TabIndex = 10;
            // 
            // txtDoc
            // 
            this.txtDoc.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.txtDoc.Location = new System.Drawing.Point(65, 244);
            this.txtDoc.Name = "txtDoc";
            this.txtDoc.Size = new System.Drawing.Size(484, 49);
            this.txtDoc.TabIndex = 6;
            this.txtDoc.Text = "";
            // 
            // txtId
            // 
            this.txtId.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.txtId.Location = new System.Drawing.Point(102, 11);
            this.txtId.Name = "txtId";
            this.txtId.Size = new System.Drawing.Size(447, 20);
            this.txtId.TabIndex = 1;
            // 
            // lblId
            // 
            this.lblId.AutoSize = true;
            this.lblId.Location = new System.Drawing.Point(6, 14);
            this.lblId.Name = "lblId";
            this.lblId.Size = new System.Drawing.Size(47, 13);
            this.lblId.TabIndex = 0;
            this.lblId.Text = "Id:";
            // 
            // txtLabel
            // 
            this.txtLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.txtLabel.Location = new System.Drawing.Point(102, 37);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new System.Drawing.Size(447, 20);
            this.txtLabel.TabIndex = 3;
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.lblLabel.Location = new System.Drawing.Point(6, 40);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(72, 13);
            this.lblLabel.TabIndex = 2;
            this.lblLabel.Text = "Comments:";
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTest.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.lab_16x16;
            this.btnTest.Location = new System.Drawing.Point(6, 301);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(24, 24);
            this.btnTest.TabIndex = 46;
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdvanced.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
            this.btnAdvanced.Location = new System.Drawing.Point(36, 301);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(24, 24);
            this.btnAdvanced.TabIndex = 47;
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // ReadEndpointPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.txtLabel);
            this.Controls.Add(this.lblLabel);
            this.Controls.Add(this.txtId);
            this.Controls.Add(this.lblId);
            this.Controls.Add(this.txtDoc);
            this.Controls.Add(this.group2);
            this.Controls.Add(this.label1);
            this.Name = "ReadEndpointPage";
            this.Size = new System.Drawing.Size(563, 328);
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Bundle passed in through DataObject, carrying the endpoint together with the context
        /// that its editor needs.
        /// </summary>
        public class EndpointExtended
        {
            public Read EndpointRead;

            public List<Field> AllResourceFields;

            public Resource Resource;
        }
    }
}
