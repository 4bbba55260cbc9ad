/*
 * A configuration page that edits a Get object handed in through DataObject. DisplayData copies
 * the URL, item, value and documentation into the controls and shows a link summarizing the
 * parameters. ApplyEdits writes the compacted text back. The XML button applies pending edits,
 * opens the object as XML, and redisplays on success. The delete button removes the object and
 * goes back. Parameters are not edited here; the link opens them through Mediator.
 */
using WelreRio.Rest.Configuration;
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Common;

namespace WelreRio.SqlServer.SSIS
{
    public class GetPage : BaseRestConfigurationPage
    {
        private Get _get;
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private ExpressionTextBox tbURL;
        private Label label3;
        private ExpressionTextBox tbItem;
        private RichTextBox rDocumentation;
        private Label label5;
        private ExpressionTextBox tbValue;
        private Button btnEditXML;
        private Button btnDelete;
        private Label label4;
        private LinkLabel lbParameters;

        public GetPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Each expression box is offered a different set of context variable names.
            tbURL.ContextSpecificVariables = new string[]{"Item", "RootNodeName", "System"};
            tbValue.ContextSpecificVariables = new string[]{"Header", "Item", "ExtraMethodParameters", "RootNodeName"};
            tbItem.ContextSpecificVariables = new string[]{"Item", "Header"};
        }

        #region Properties

        public override object DataObject
        {
            get 
            {
                return _get;
            }
            set 
            {
                // The cast throws unless the value is a Get. DisplayData and ApplyEdits both rely
                // on this having been set.
                _get = (Get)value;
            }
        }

        #endregion

        #region Methods

        public override void DisplayData()
        {
            tbURL.Text = _get.Url;
            // Only the summary text is shown here; the parameter list is edited through the link.
            lbParameters.Text = GetTextForLinkToArrayPage(_get.Parameters, null);
            tbItem.Text = _get.Item;
            tbValue.Text = _get.Value;
            rDocumentation.Text = _get.Documentation;
		}

        public override void ApplyEdits()
        {
            // Documentation goes through the same compaction as the expression fields.
            _get.Value = CompactTextValue(tbValue.Text);
            _get.Url = CompactTextValue(tbURL.Text);
            _get.Item = CompactTextValue(tbItem.Text);
            _get.Documentation = CompactTextValue(rDocumentation.Text);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return tbURL;
        }

        #endregion

        #region EventHandlers

        private void editXML(object sender, EventArgs e)
        {

            // Pending text is applied first so the XML editor sees it; otherwise the redisplay
            // after editing would discard what was typed.
            ApplyEdits();
            ConfigElementXmlEditByUser<Get> w = new ConfigElementXmlEditByUser<Get>();
            // The controls are refreshed only when the XML edit reports success.
            if (w.EditObjectAsXml(_get, "Get"))
                DisplayData();
        }

        private void clearSetup(object sender, EventArgs e)
        {
            DeleteDataObjectAndGoBack();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.tbURL = new ExpressionTextBox();
            this.label3 = new Label();
            this.tbItem = new ExpressionTextBox();
            this.rDocumentation = new RichTextBox();
            this.label5 = new Label();
            this.tbValue = new ExpressionTextBox();
            this.label4 = new Label();
            this.lbParameters = new LinkLabel();
            this.btnEditXML = new Button();
            this.btnDelete = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 119);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Doc.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "URL:";
            // 
            // tbURL
            // 
            this.tbURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbURL.Location = new System.Drawing.Point(78, 9);
            this.tbURL.Name = "tbURL";
            this.tbURL.Size = new System.Drawing.Size(471, 20);
            this.tbURL.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Item:";
            // 
            // tbItem
            // 
            this.tbItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbItem.Location = new System.Drawing.Point(78, 57);
            this.tbItem.Name = "tbItem";
            this.tbItem.RequireTemplateExpression = true;
            this.tbItem.Size = new System.Drawing.Size(471, 20);
            this.tbItem.TabIndex = 5;
            // 
            // rDocumentation
            // 
            this.rDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rDocumentation.Location = new System.Drawing.Point(78, 116);
            this.rDocumentation.Name = "rDocumentation";
            this.rDocumentation.Size = new System.Drawing.Size(471, 49);
            this.rDocumentation.TabIndex = 9;
            this.rDocumentation.Text = "";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 85);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(34, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Value:";
            // 
            // tbValue
            // 
            this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbValue.Location = new System.Drawing.Point(78, 85);
            this.tbValue.Name = "tbValue";
            this.tbValue.RequireTemplateExpression = true;
            this.tbValue.Size = new System.Drawing.Size(471, 20);
            this.tbValue.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 33);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Parameters:";
            // 
            // lbParameters
            // 
            this.lbParameters.AutoSize = true;
            this.lbParameters.Location = new System.Drawing.Point(75, 33);
            this.lbParameters.Name = "lbParameters";
            this.lbParameters.Size = new System.Drawing.Size(41, 13);
            this.lbParameters.TabIndex = 3;
            this.lbParameters.TabStop = true;
            this.lbParameters.Text = "(empty)";
            this.lbParameters.LinkClicked += delegate (object sender, LinkLabelLinkClickedEventArgs e) { Mediator.ShowRestParametersList(_get); };
            // 
            // btnEditXML
            // 
            this.btnEditXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEditXML.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
            this.btnEditXML.Location = new System.Drawing.Point(6, 179);
            this.btnEditXML.Name = "btnEditXML";
            this.btnEditXML.Size = new System.Drawing.Size(24, 24);
            this.btnEditXML.TabIndex = 10;
            this.btnEditXML.UseVisualStyleBackColor = true;
            this.btnEditXML.Click += new System.EventHandler(editXML);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
            this.btnDelete.Location = new System.Drawing.Point(36, 179);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(24, 24);
            this.btnDelete.TabIndex = 11;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(clearSetup);
            // 
            // GetPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lbParameters);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbItem);
            this.Controls.Add(this.btnEditXML);
            this.Controls.Add(this.tbURL);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbValue);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rDocumentation);
            this.Controls.Add(this.label1);
            this.Name = "GetPage";
            this.Size = new System.Drawing.Size(563, 206);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
