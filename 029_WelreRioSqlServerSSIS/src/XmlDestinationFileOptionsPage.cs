/*
 * Edits the Xml Destination's output options: code page, date/time format, and the format-output,
 * CDATA and CR/LF decoding flags. LoadData copies component properties into the controls, so the
 * checkbox states set in InitializeComponent are replaced by the stored values or their defaults.
 * The SavePageState handler writes every control back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Res = WelreRio.SqlServer.SSIS.Resources;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A data flow component page.
	/// </summary>
	[HelpContext("http://www.components.example/ssis/xml-destination")]
	internal sealed class XmlDestinationFileOptionsPage : BaseDataFlowComponentPage
	{
		#region Member variables

		private System.Windows.Forms.Label _lblEncoding;
		private System.Windows.Forms.Label _lblDateFormat;
		private System.Windows.Forms.TextBox _txtDateFormat;
		private System.Windows.Forms.CheckBox _cbFormatOutput;
		private System.Windows.Forms.CheckBox _cbUseCData;
		private System.Windows.Forms.CheckBox _cbDecodeCRLF;
		private System.Windows.Forms.ComboBox _cbCodePage;

		#endregion

		public XmlDestinationFileOptionsPage()
		{
			InitializeComponent();
			InitializeEncodingCombo();
			SavePageState += new SavePageStateEventHandler(XmlDestinationDataLocationPage_SavePageState);
		}

		#region Properties

		private string DateFormatString
		{
			get
			{
				// A blank stored format reads as the component locale's short date pattern; for
				// example, locale 1033 (en-US) gives "M/d/yyyy", which LoadData shows and a later
				// save stores explicitly.
				return GetFormatString(GetPropertyAsString(PropertyID.DateFormatString));
			}
			set
			{
				SetProperty(PropertyID.DateFormatString, value);
			}
		}

		private int CodePage
		{
			get
			{
				object val = GetProperty(PropertyID.CodePage);
				if (val != null)
				{
					return Convert.ToInt32(val);
				}
				else
				{
					// With no stored code page, the system's default code page from
					// Encoding.Default is used.
					return System.Text.Encoding.Default.CodePage;
				}
			}
			set
			{
				SetProperty(PropertyID.CodePage, value);
			}
		}

		private bool UseCData
		{
			get
			{
				return GetPropertyAsBool(PropertyID.UseCData, false);
			}
			set
			{
				SetProperty(PropertyID.UseCData, value);
			}
		}

		private bool FormatOutput
		{
			get
			{
				// Unlike the CDATA and CR/LF flags, format output defaults to true when unset.
				return GetPropertyAsBool(PropertyID.FormatOutput, true);
			}
			set
			{
				SetProperty(PropertyID.FormatOutput, value);
			}
		}

		private bool DecodeCRLF
		{
			get
			{
				return GetPropertyAsBool(PropertyID.DecodeCRLF, false);
			}
			set
			{
				SetProperty(PropertyID.DecodeCRLF, value);
			}
		}

		#endregion
		#region Overrides

		protected override void LoadData()
		{
			try
			{
				_txtDateFormat.Text = DateFormatString;
				// Selects by code page number; the items are KeyValuePair<int, string> entries, as
				// the save handler casts them.
				_cbCodePage.SelectedValue = this.CodePage;
				_cbFormatOutput.Checked = FormatOutput;
				_cbDecodeCRLF.Checked = DecodeCRLF;
				_cbUseCData.Checked = UseCData;

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private void InitializeEncodingCombo()
		{
			_cbCodePage.BindEncodingCodePages();
		}

		#endregion

		#region Implementation

		private void InitializeComponent()
		{
			this._lblEncoding = new System.Windows.Forms.Label();
			this._lblDateFormat = new System.Windows.Forms.Label();
			this._txtDateFormat = new System.Windows.Forms.TextBox();
			this._cbFormatOutput = new System.Windows.Forms.CheckBox();
			this._cbUseCData = new System.Windows.Forms.CheckBox();
			this._cbDecodeCRLF = new System.Windows.Forms.CheckBox();
			this._cbCodePage = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// _lblEncoding
			// 
			this._lblEncoding.AutoSize = true;
			this._lblEncoding.Location = new System.Drawing.Point(8, 13);
			this._lblEncoding.Name = "_lblEncoding";
			this._lblEncoding.Size = new System.Drawing.Size(69, 13);
			this._lblEncoding.TabIndex = 1;
			this._lblEncoding.Text = "Output Format";
			// 
			// _lblDateFormat
			// 
			this._lblDateFormat.AutoSize = true;
			this._lblDateFormat.Location = new System.Drawing.Point(8, 41);
			this._lblDateFormat.Name = "_lblDateFormat";
			this._lblDateFormat.Size = new System.Drawing.Size(126, 13);
			this._lblDateFormat.TabIndex = 3;
			this._lblDateFormat.Text = "Date/time format in data";
			// 
			// _txtDateFormat
			// 
			this._txtDateFormat.Location = new System.Drawing.Point(140, 38);
			this._txtDateFormat.Name = "_txtDateFormat";
			this._txtDateFormat.Size = new System.Drawing.Size(205, 21);
			this._txtDateFormat.TabIndex = 20;
			// 
			// _cbFormatOutput
			// 
			this._cbFormatOutput.AutoSize = true;
			this._cbFormatOutput.Checked = true;
			this._cbFormatOutput.CheckState = System.Windows.Forms.CheckState.Checked;
			this._cbFormatOutput.Location = new System.Drawing.Point(11, 70);
			this._cbFormatOutput.Name = "_cbFormatOutput";
			this._cbFormatOutput.Size = new System.Drawing.Size(93, 17);
			this._cbFormatOutput.TabIndex = 40;
			this._cbFormatOutput.Text = "Format output";
			this._cbFormatOutput.UseVisualStyleBackColor = true;
			// 
			// _cbUseCData
			// 
			this._cbUseCData.AutoSize = true;
			this._cbUseCData.Checked = true;
			this._cbUseCData.CheckState = System.Windows.Forms.CheckState.Checked;
			this._cbUseCData.Location = new System.Drawing.Point(11, 93);
			this._cbUseCData.Name = "_cbUseCData";
			this._cbUseCData.Size = new System.Drawing.Size(168, 17);
			this._cbUseCData.TabIndex = 50;
			this._cbUseCData.Text = "Use CDATA in text columns";
			this._cbUseCData.UseVisualStyleBackColor = true;
			// 
			// _cbDecodeCRLF
			// 
			this._cbDecodeCRLF.AutoSize = true;
			this._cbDecodeCRLF.Location = new System.Drawing.Point(11, 116);
			this._cbDecodeCRLF.Name = "_cbDecodeCRLF";
			this._cbDecodeCRLF.Size = new System.Drawing.Size(316, 17);
			this._cbDecodeCRLF.TabIndex = 60;
			this._cbDecodeCRLF.Text = "Decode CR and LF characters from Unicode [0xd/0xa] string";
			this._cbDecodeCRLF.UseVisualStyleBackColor = true;
			// 
			// _cbCodePage
			// 
			this._cbCodePage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbCodePage.ForeColor = System.Drawing.SystemColors.WindowText;
			this._cbCodePage.FormattingEnabled = true;
			this._cbCodePage.Location = new System.Drawing.Point(140, 8);
			this._cbCodePage.Name = "_cbCodePage";
			this._cbCodePage.Size = new System.Drawing.Size(205, 21);
			this._cbCodePage.TabIndex = 62;
			// 
			// XmlDestinationFileOptionsPage
			// 
			this.Controls.Add(this._cbCodePage);
			this.Controls.Add(this._cbDecodeCRLF);
			this.Controls.Add(this._cbUseCData);
			this.Controls.Add(this._cbFormatOutput);
			this.Controls.Add(this._lblDateFormat);
			this.Controls.Add(this._txtDateFormat);
			this.Controls.Add(this._lblEncoding);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(401, 419);
			this.Name = "XmlDestinationFileOptionsPage";
			this.Size = new System.Drawing.Size(401, 419);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Private methods and data

		/// <summary>
		/// Gets the date/time format to use.
		/// </summary>
		/// <returns>The given format, or if it is empty
		/// the culture's short date pattern.</returns>
		string GetFormatString(string selected)
		{
			if (!string.IsNullOrWhiteSpace(selected))
				return selected;
			else
			{
				return System.Globalization.CultureInfo.GetCultureInfo(this.ComponentMetadata.LocaleID).DateTimeFormat.ShortDatePattern;
			}
		}

		protected override bool DoHidePage(out string validationMessage)
		{
			validationMessage = string.Empty;
			Visible = false;

			// Returns true without saving; values are written only by the SavePageState handler.
			return true;
		}

		bool XmlDestinationDataLocationPage_SavePageState(object sender, EventArgs e)
		{
			bool ret = true;
			using (new WaitCursor())
			{
				try
				{
					DateFormatString = _txtDateFormat.Text;
					FormatOutput = _cbFormatOutput.Checked;
					DecodeCRLF = _cbDecodeCRLF.Checked;
					UseCData = _cbUseCData.Checked;

					// The selected item's key is the code page; with nothing selected the cast
					// throws and the catch below reports it.
					CodePage = ((KeyValuePair<int, string>)_cbCodePage.SelectedItem).Key;
				}
				catch (Exception ex)
				{
					// On failure the page is shown again with the error, and false reports the
					// save as incomplete.
					ret = false;
					ShowPage();
					DisplayErrorMessage(ex);
				}
			}
			return ret;
		}

		#endregion
		#endregion
	}
}
