/*
 * A wizard page that edits one TokenRefresh object through its URL, method, result, expiration and
 * description controls, plus a link that opens its parameter list. The host sets DataObject first;
 * DisplayData then copies the object into the controls, and ApplyEdits copies the controls back.
 * ValidateContent checks the required fields only when the object is not empty. The XML button
 * applies edits before opening the editor and redisplays afterwards, so controls and object stay
 * in step.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using i.S;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for RefreshTokenPage.
	/// </summary>
	public class RefreshTokenPage : BaseRestConfigurationPage
	{
		#region Private Members

		/// <summary>
		/// Stays null until DataObject is assigned, and DisplayData, ApplyEdits, ValidateContent
		/// and the parameters link all dereference it.
		/// </summary>
		private TokenRefresh resultDefinition = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor

		public RefreshTokenPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Binding every methodType value makes SelectedItem always a methodType, which is what
			// the cast in ApplyEdits relies on.
			m_cmbMethod.DataSource	= Enum.GetValues(typeof(methodType));
			
			//
			// Cache context specifc variables to avoid too many lookups
			//
			string[] variables = new string[] { strs.get_S(65538), strs.get_S(65468) };
			// One array instance is shared by both expression boxes, so the lookups run once per
			// page.
			m_txtResult.ContextSpecificVariables	= variables;
			m_txtExpiration.ContextSpecificVariables	= variables;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Part's object representation
		/// </summary>
		public override object DataObject
		{
			get { return resultDefinition; }
			// A value that is not a TokenRefresh throws an InvalidCastException here; null is
			// accepted.
			set { resultDefinition = (TokenRefresh)value; }
		}

		#endregion

		#region Display & Edit

		/// <summary>
		/// Reads object state and initializes controls.
		/// </summary>
		public override void DisplayData()
		{
			m_txtUrl.Text			= resultDefinition.Url;
			m_cmbMethod.SelectedItem	= resultDefinition.Method;
			m_txtResult.Text			= resultDefinition.Result;
			m_txtExpiration.Text		= resultDefinition.Expiration;
			m_txtDescription.Text		= resultDefinition.Documentation;		
			
			// Lastly update link to parameter
			m_lnkParameters.Text		= GetTextForLinkToArrayPage(resultDefinition.Parameters, null);
		}
		
		/// <summary>
		/// Writes state of controls back to object state.
		/// </summary>
		public override void ApplyEdits()
		{
			resultDefinition.Url		= m_txtUrl.Text;
			resultDefinition.Method		= (methodType)m_cmbMethod.SelectedItem;
			// Only a non-GET method is flagged as specified, so POST gives true and GET gives
			// false.
			resultDefinition.MethodSpecified	= resultDefinition.Method != methodType.GET;
			resultDefinition.Result		= m_txtResult.Text;
			resultDefinition.Expiration	= m_txtExpiration.Text;
			// Only the description goes through CompactTextValue; the other fields are stored
			// exactly as typed.
			resultDefinition.Documentation	= CompactTextValue(m_txtDescription.Text);
		}
		
		/// <summary>
		/// Checks if object state is valid and all mandatory fields are correctnly specified.
		/// </summary>
		/// <param name="context"></param>
		public override void ValidateContent( ValidationContext context )
		{
			// If our part is used all mandatory properties must be defined
			if (!resultDefinition.IsEmpty())
			{	
				// The checks read the control texts and use the label captions as field names, so
				// an untouched empty part passes without errors.
				ValidateRequiredField(m_lblUrl.Text		, m_txtUrl.Text		);
				ValidateRequiredField(m_lblResult.Text	, m_txtResult.Text	);
				ValidateRequiredField(m_lblExpiration.Text, m_txtExpiration.Text);
			}
		}

		/// <summary>
		/// Default control to focus on when wizard is displayed.
		/// </summary>
		public override Control GetDefaultControlToFocusOn()
		{
			return m_txtUrl;
		}

		#endregion

		/// <summary>
		/// Edit object in XML
		/// </summary>
		void OnEditXml(object sender, System.EventArgs e)
		{
			// Save any changes before we clone the object
			ApplyEdits();
	
			// Invoke XML editor
			ConfigElementXmlEditByUser<TokenRefresh> editor = new ConfigElementXmlEditByUser<TokenRefresh>();
			// Because ApplyEdits ran first, the editor starts from the current control values.
			if (editor.EditObjectAsXml(resultDefinition, strs.get_S(65449)))
			{
				// Redisplays only when the editor reports a change, so the controls pick up values
				// edited in XML.
				DisplayData();
			}
		}

		/// <summary>
		/// Delete object and go back
		/// </summary>
		void OnDelete(object sender, System.EventArgs e)
		{
			DeleteDataObjectAndGoBack();
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer code never creates components, so it can be null here.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lblExpiration = new System.Windows.Forms.Label();
			this.m_lblDeleteAssignment = new System.Windows.Forms.Label();
			this.m_txtExpiration = new ExpressionTextBox();
			this.m_grpRequest = new System.Windows.Forms.GroupBox();
			this.m_lblMethod = new System.Windows.Forms.Label();
			this.m_cmbMethod = new System.Windows.Forms.ComboBox();
			this.m_lblUrl = new System.Windows.Forms.Label();
			this.m_txtUrl = new ExpressionTextBox();
			this.m_lblResult = new System.Windows.Forms.Label();
			this.m_lblParameters = new System.Windows.Forms.Label();
			this.m_lnkParameters = new System.Windows.Forms.LinkLabel();
			this.m_txtResult = new ExpressionTextBox();
			this.m_txtDescription = new System.Windows.Forms.RichTextBox();
			this.cmdEditXml = new System.Windows.Forms.Button();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.m_grpRequest.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_lblExpiration
			// 
			this.m_lblExpiration.AutoSize = true;
			this.m_lblExpiration.Location = new System.Drawing.Point( 6, 145 );
			this.m_lblExpiration.Name = "m_lblExpiration";
			this.m_lblExpiration.Size = new System.Drawing.Size( 53, 13 );
			this.m_lblExpiration.TabIndex = 32;
			this.m_lblExpiration.Text = "Expiration:";
			// 
			// m_lblDeleteAssignment
			// 
			this.m_lblDeleteAssignment.AutoSize = true;
			this.m_lblDeleteAssignment.Location = new System.Drawing.Point( 6, 174 );
			this.m_lblDeleteAssignment.Name = "m_lblDeleteAssignment";
			this.m_lblDeleteAssignment.Size = new System.Drawing.Size( 29, 13 );
			this.m_lblDeleteAssignment.TabIndex = 30;
			this.m_lblDeleteAssignment.Text = "Desc:";
			// 
			// m_txtExpiration
			// 
			this.m_txtExpiration.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_txtExpiration.Location = new System.Drawing.Point( 65, 141 );
			this.m_txtExpiration.Name = "m_txtExpiration";
			this.m_txtExpiration.Size = new System.Drawing.Size( 413, 20 );
			this.m_txtExpiration.TabIndex = 4;
			// 
			// m_grpRequest
			// 
			this.m_grpRequest.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_grpRequest.Controls.Add( this.m_lblMethod );
			this.m_grpRequest.Controls.Add( this.m_cmbMethod );
			this.m_grpRequest.Controls.Add( this.m_lblUrl );
			this.m_grpRequest.Controls.Add( this.m_txtUrl );
			this.m_grpRequest.Controls.Add( this.m_lblResult );
			this.m_grpRequest.Controls.Add( this.m_lblParameters );
			this.m_grpRequest.Controls.Add( this.m_lnkParameters );
			this.m_grpRequest.Controls.Add( this.m_txtResult );
			this.m_grpRequest.Location = new System.Drawing.Point( 6, 3 );
			this.m_grpRequest.Name = "m_grpRequest";
			this.m_grpRequest.Size = new System.Drawing.Size( 472, 130 );
			this.m_grpRequest.TabIndex = 0;
			this.m_grpRequest.TabStop = false;
			this.m_grpRequest.Text = "Authorization";
			// 
			// m_lblMethod
			// 
			this.m_lblMethod.AutoSize = true;
			this.m_lblMethod.Location = new System.Drawing.Point( 9, 26 );
			this.m_lblMethod.Name = "m_lblMethod";
			this.m_lblMethod.Size = new System.Drawing.Size( 43, 13 );
			this.m_lblMethod.TabIndex = 3;
			this.m_lblMethod.Text = "Method:";
			// 
			// m_cmbMethod
			// 
			this.m_cmbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbMethod.DropDownWidth = 60;
			this.m_cmbMethod.FormattingEnabled = true;
			this.m_cmbMethod.ItemHeight = 13;
			this.m_cmbMethod.Location = new System.Drawing.Point( 96, 23 );
			this.m_cmbMethod.Name = "m_cmbMethod";
			this.m_cmbMethod.Size = new System.Drawing.Size( 76, 21 );
			this.m_cmbMethod.TabIndex = 0;
			// 
			// m_lblUrl
			// 
			this.m_lblUrl.AutoSize = true;
			this.m_lblUrl.Location = new System.Drawing.Point( 9, 50 );
			this.m_lblUrl.Name = "m_lblUrl";
			this.m_lblUrl.Size = new System.Drawing.Size( 29, 13 );
			this.m_lblUrl.TabIndex = 2;
			this.m_lblUrl.Text = "URL:";
			// 
			// m_txtUrl
			// 
			this.m_txtUrl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_txtUrl.Location = new System.Drawing.Point( 96, 47 );
			this.m_txtUrl.Name = "m_txtUrl";
			this.m_txtUrl.Size = new System.Drawing.Size( 370, 20 );
			this.m_txtUrl.TabIndex = 1;
			// 
			// m_lblResult
			// 
			this.m_lblResult.AutoSize = true;
			this.m_lblResult.Location = new System.Drawing.Point( 9, 105 );
			this.m_lblResult.Name = "m_lblResult";
			this.m_lblResult.Size = new System.Drawing.Size( 87, 13 );
			this.m_lblResult.TabIndex = 1;
			this.m_lblResult.Text = "New Token @Var:";
			// 
			// m_lblParameters
			// 
			this.m_lblParameters.AutoSize = true;
			this.m_lblParameters.Location = new System.Drawing.Point( 9, 72 );
			this.m_lblParameters.Name = "m_lblParameters";
			this.m_lblParameters.Size = new System.Drawing.Size( 60, 13 );
			this.m_lblParameters.TabIndex = 4;
			this.m_lblParameters.Text = "Parameters:";
			// 
			// m_lnkParameters
			// 
			this.m_lnkParameters.AutoSize = true;
			this.m_lnkParameters.Location = new System.Drawing.Point( 96, 71 );
			this.m_lnkParameters.Name = "m_lnkParameters";
			this.m_lnkParameters.Size = new System.Drawing.Size( 41, 13 );
			this.m_lnkParameters.TabIndex = 2;
			this.m_lnkParameters.TabStop = true;
			this.m_lnkParameters.Text = "[None]";
			this.m_lnkParameters.LinkClicked += delegate( object o, System.Windows.Forms.LinkLabelLinkClickedEventArgs e )  { Mediator.ShowRestParametersList(resultDefinition); };
			// 
			// m_txtResult
			// 
			this.m_txtResult.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_txtResult.Location = new System.Drawing.Point( 96, 100 );
			this.m_txtResult.Name = "m_txtResult";
			this.m_txtResult.RequireTemplateExpression = true;
			this.m_txtResult.Size = new System.Drawing.Size( 370, 20 );
			this.m_txtResult.TabIndex = 3;
			// 
			// m_txtDescription
			// 
			this.m_txtDescription.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.m_txtDescription.Location = new System.Drawing.Point( 65, 174 );
			this.m_txtDescription.Name = "m_txtDescription";
			this.m_txtDescription.Size = new System.Drawing.Size( 413, 49 );
			this.m_txtDescription.TabIndex = 39;
			this.m_txtDescription.Text = "";
			// 
			// cmdEditXml
			// 
			this.cmdEditXml.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.cmdEditXml.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
			this.cmdEditXml.Location = new System.Drawing.Point( 6, 247 );
			this.cmdEditXml.Name = "cmdEditXml";
			this.cmdEditXml.Size = new System.Drawing.Size( 24, 24 );
			this.cmdEditXml.TabIndex = 47;
			this.cmdEditXml.UseVisualStyleBackColor = true;
			this.cmdEditXml.Click += new System.EventHandler( this.OnEditXml );
			// 
			// cmdDelete
			// 
			this.cmdDelete.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.cmdDelete.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
			this.cmdDelete.Location = new System.Drawing.Point( 35, 247 );
			this.cmdDelete.Name = "cmdDelete";
			this.cmdDelete.Size = new System.Drawing.Size( 24, 24 );
			this.cmdDelete.TabIndex = 48;
			this.cmdDelete.UseVisualStyleBackColor = true;
			this.cmdDelete.Click += new System.EventHandler( this.OnDelete );
			//
			// RefreshTokenPage
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.cmdEditXml );
			this.Controls.Add( this.cmdDelete );
			this.Controls.Add( this.m_txtDescription );
			this.Controls.Add( this.m_grpRequest );
			this.Controls.Add( this.m_txtExpiration );
			this.Controls.Add( this.m_lblExpiration );
			this.Controls.Add( this.m_lblDeleteAssignment );
			this.Name = "RefreshTokenPage";
			this.Size = new System.Drawing.Size( 489, 274 );
			this.m_grpRequest.ResumeLayout( false );
			this.m_grpRequest.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Label m_lblDeleteAssignment;
		private System.Windows.Forms.Label m_lblExpiration;
		private ExpressionTextBox m_txtExpiration;
		private System.Windows.Forms.GroupBox m_grpRequest;
		private System.Windows.Forms.Label m_lblMethod;
		private System.Windows.Forms.ComboBox m_cmbMethod;
		private System.Windows.Forms.Label m_lblUrl;
		private ExpressionTextBox m_txtUrl;
		private System.Windows.Forms.Label m_lblResult;
		private System.Windows.Forms.Label m_lblParameters;
		private System.Windows.Forms.LinkLabel m_lnkParameters;
		private ExpressionTextBox m_txtResult;
		private System.Windows.Forms.RichTextBox m_txtDescription;
		private System.Windows.Forms.Button cmdEditXml;
		private System.Windows.Forms.Button cmdDelete;
	}
}
