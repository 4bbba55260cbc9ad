/*
 * A modal dialog lets the user edit a query object in two ways that stay in step: a designer
 * control on top and the query's XML text below. When the designer raises QueryChanged, the query
 * is serialized into the text box and remembered in _prevText. When the text box loses focus with
 * different text, that text is deserialized back into the designer's query. Connection and Query
 * pass straight through to the designer, and Variables goes to the text box, so callers set them
 * before showing the dialog.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project.Designer;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Design;


	[HelpContextAttribute("http://www.welrerio.com/ssis/quickbooks-source")]
	sealed class QbQueryDlg : BaseForm
	{
		#region Constructor

		public QbQueryDlg()
			: base(Properties.Resources.xml, WelreRio.SqlServer.SSIS.Res.QbSource.QueryBanner, OnLoadHandling.None)
		{
			InitializeComponent();
			ScaleByDpi();
		}

		#endregion


		#region Initialization

		private void InitializeComponent()
		{
			_queryDesigner = new QbQueryDesigner();

			_queryText = new EditBox();

			_splitContainer = new System.Windows.Forms.SplitContainer();
			_helpBtn = new System.Windows.Forms.Button();
			_cancelBtn = new System.Windows.Forms.Button();
			_okBtn = new System.Windows.Forms.Button();

			_splitContainer.Panel1.SuspendLayout();
			_splitContainer.Panel2.SuspendLayout();
			_splitContainer.SuspendLayout();

			SuspendLayout();

			//
			// _queryDesigner
			// 
			_queryDesigner.AutoScroll = true;
			_queryDesigner.AutoScrollMinSize = new System.Drawing.Size(440, 28);
			_queryDesigner.BackColor = System.Drawing.SystemColors.Window;
			_queryDesigner.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_queryDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			_queryDesigner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			_queryDesigner.Location = new System.Drawing.Point(0, 0);
			_queryDesigner.Name = "_queryDesigner";
			_queryDesigner.Size = new System.Drawing.Size(560, 190);
			_queryDesigner.TabIndex = 1;
			_queryDesigner.QueryChanged += QueryDesigner_QueryChanged;

			// 
			// _queryText
			//
			_queryText.Dock = System.Windows.Forms.DockStyle.Fill;
			_queryText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			_queryText.Format = "XML";
			_queryText.Location = new System.Drawing.Point(0, 0);
			_queryText.MinimumSize = new System.Drawing.Size(300, 100);
			_queryText.Name = "_queryText";
			_queryText.ShowFormat = false;
			_queryText.Size = new System.Drawing.Size(560, 167);
			_queryText.TabIndex = 2;
			_queryText.LostFocus += _queryText_LostFocus;

			//
			// _splitContainer
			// 
			_splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			_splitContainer.Location = new System.Drawing.Point(12, 12);
			_splitContainer.Name = "_splitContainer";
			_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			_splitContainer.Panel1.Controls.Add(_queryDesigner);
			// 
			// splitContainer.Panel2
			// 
			_splitContainer.Panel2.AutoScroll = true;
			_splitContainer.Panel2.Controls.Add(_queryText);
			_splitContainer.Size = new System.Drawing.Size(560, 361);
			_splitContainer.SplitterDistance = 190;
			_splitContainer.TabIndex = 0;


			// 
			// _helpBtn
			// 
			_helpBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			_helpBtn.Location = new System.Drawing.Point(12, 379);
			_helpBtn.Name = "_helpBtn";
			_helpBtn.Size = new System.Drawing.Size(75, 23);
			_helpBtn.TabIndex = 3;
			_helpBtn.Text = "Help";
			_helpBtn.UseVisualStyleBackColor = true;
			_helpBtn.Click += helpBtn_Click;


			// 
			// _cancelBtn
			// 
			_cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			_cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_cancelBtn.Location = new System.Drawing.Point(497, 379);
			_cancelBtn.Name = "cancelBtn";
			_cancelBtn.Size = new System.Drawing.Size(75, 23);
			_cancelBtn.TabIndex = 5;
			_cancelBtn.Text = "Cancel";
			_cancelBtn.UseVisualStyleBackColor = true;


			// 
			// _okBtn
			// 
			_okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			_okBtn.Location = new System.Drawing.Point(416, 379);
			_okBtn.Name = "_okBtn";
			_okBtn.Size = new System.Drawing.Size(75, 23);
			_okBtn.TabIndex = 4;
			_okBtn.Text = "OK";
			_okBtn.UseVisualStyleBackColor = true;
			_okBtn.Click += delegate { DialogResult = System.Windows.Forms.DialogResult.OK; };

			// 
			// QbQueryDlg
			// 
			AcceptButton = _okBtn;
			CancelButton = _cancelBtn;
			ClientSize = new System.Drawing.Size(584, 414);
			Controls.Add(_okBtn);
			Controls.Add(_cancelBtn);
			Controls.Add(_helpBtn);
			Controls.Add(_splitContainer);
			Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(600, 400);
			Name = "QbQueryDlg";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Builder";
			Load += delegate { _splitContainer.Panel2MinSize = 165; };
			_splitContainer.Panel1.ResumeLayout(false);
			_splitContainer.Panel2.ResumeLayout(false);
			_splitContainer.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion


		/// <summary>
		/// Serializes using the runtime type of the designer's current query. _prevText is stored
		/// before Text is set, so the LostFocus handler sees no change and does not re-parse this
		/// same XML.
		/// </summary>
		void QueryDesigner_QueryChanged(object sender, EventArgs e)
		{
			StringBuilder sb = new StringBuilder();

			System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
			// Mapping the empty prefix to the empty namespace keeps xmlns attributes off the root
			// element.
			ns.Add(String.Empty, String.Empty);

			System.Xml.Serialization.XmlSerializer xsSubmit = new System.Xml.Serialization.XmlSerializer(
				_queryDesigner.Query.GetType());
			xsSubmit.Serialize(System.Xml.XmlWriter.Create(sb, WelreRio.Common.Utils.GetDefaultXmlWriterSettings()), 
				_queryDesigner.Query, ns);

			_prevText = sb.ToString();
			_queryText.Text = _prevText;
		}


		void helpBtn_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, UtilsUI.ShowException);
		}


		void _queryText_LostFocus(object sender, EventArgs e)
		{
			// Text that matches the last synced copy is not parsed, so leaving the box unedited
			// does nothing.
			if (_prevText != _queryText.Text)
			{
				_prevText = _queryText.Text;

				try
				{
					// The text must describe the same type as the current query, because the
					// serializer is built from Query.GetType().
					System.Xml.Serialization.XmlSerializer xsSubmit = new System.Xml.Serialization.XmlSerializer(Query.GetType());
					Query = xsSubmit.Deserialize(new StringReader(_queryText.Text));
				}
				catch (Exception exc)
				{
					UtilsUI.ShowException(exc);
					_queryText.Focus();
					// Clearing _prevText makes the next focus loss parse the text again, even if
					// it is unchanged, so invalid XML keeps reporting until it is corrected.
					_prevText = String.Empty;
				}
			}
		}


		#region Properties

		public WelreRio.Intuit.QuickBooks.Connection Connection
		{
			get { return _queryDesigner.QbConnection; }
			set { _queryDesigner.QbConnection = value; }
		}


		public object Query
		{
			get { return _queryDesigner.Query; }
			set { _queryDesigner.Query = value; }
		}

		public string[] Variables
		{
			set { _queryText.Variables = value; }
		}

		#endregion


		#region Fields

		private EditBox _queryText;
		private System.Windows.Forms.SplitContainer _splitContainer;
		private System.Windows.Forms.Button _helpBtn;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.Button _okBtn;
		private QbQueryDesigner _queryDesigner;
		/// <summary>
		/// Last XML text that the text box and the designer's query were known to agree on.
		/// </summary>
		private string _prevText;

		#endregion

	}
}
