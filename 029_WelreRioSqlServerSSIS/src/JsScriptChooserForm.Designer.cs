using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	partial class JsScriptChooserForm {
		private IContainer	components;
		private ComboBox	cbScript;
		private Button	buCancel;
		private Button	buOK;
		private RadioButton	rbFromFile;
		private RadioButton	rbFromCache;
		private BackgroundWorker	buScriptsCacheUpdater;
		private StatusStrip	statusStrip;
		private ToolStripStatusLabel	tslMessage;
		private ToolStripStatusLabel	tslStatus;
		private ToolStripStatusLabel	tslSpacer;
		private TextBox	txtScriptPath;
		private Button	buInformation;
		private RadioButton	rbShowTemplate;
		private Button	buBrowse;
		private EditBox	eScript;
		private TabControl	tabControl;
		private TabPage	tpHelp;
		private TabPage	tpScript;
		private RichTextBox	rtbHelp;

		protected override void Dispose(bool disposing){
			if(disposing && components!=null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			this.cbScript=new ComboBox();
			this.buCancel=new Button();
			this.buOK=new Button();
			this.rbFromFile=new RadioButton();
			this.rbFromCache=new RadioButton();
			this.buScriptsCacheUpdater=new BackgroundWorker();
			this.statusStrip=new StatusStrip();
			this.tslSpacer=new ToolStripStatusLabel();
			this.tslStatus=new ToolStripStatusLabel();
			this.tslMessage=new ToolStripStatusLabel();
			this.txtScriptPath=new TextBox();
			this.buInformation=new Button();
			this.rbShowTemplate=new RadioButton();
			this.buBrowse=new Button();
			this.tabControl=new TabControl();
			this.tpHelp=new TabPage();
			this.rtbHelp=new RichTextBox();
			this.tpScript=new TabPage();
			this.eScript=new EditBox();
			this.statusStrip.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpHelp.SuspendLayout();
			this.tpScript.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbScript
			// 
			this.cbScript.Anchor=AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.cbScript.DropDownStyle=ComboBoxStyle.DropDownList;
			this.cbScript.Enabled=false;
			this.cbScript.FormattingEnabled=true;
			this.cbScript.Location=new Point(159,43);
			this.cbScript.Name="cbScript";
			this.cbScript.Size=new Size(338,21);
			this.cbScript.TabIndex=2;
			// 
			// buCancel
			// 
			this.buCancel.Anchor=AnchorStyles.Bottom|AnchorStyles.Right;
			this.buCancel.DialogResult=DialogResult.Cancel;
			this.buCancel.ImeMode=ImeMode.NoControl;
			this.buCancel.Location=new Point(451,447);
			this.buCancel.Name="buCancel";
			this.buCancel.Size=new Size(88,23);
			this.buCancel.TabIndex=9;
			this.buCancel.Text="Cancel";
			// 
			// buOK
			// 
			this.buOK.Anchor=AnchorStyles.Bottom|AnchorStyles.Right;
			this.buOK.DialogResult=DialogResult.OK;
			this.buOK.ImeMode=ImeMode.NoControl;
			this.buOK.Location=new Point(356,447);
			this.buOK.Name="buOK";
			this.buOK.Size=new Size(88,23);
			this.buOK.TabIndex=8;
			this.buOK.Text="OK";
			// 
			// rbFromFile
			// 
			this.rbFromFile.AutoSize=true;
			this.rbFromFile.Location=new Point(15,78);
			this.rbFromFile.Name="rbFromFile";
			this.rbFromFile.Size=new Size(135,17);
			this.rbFromFile.TabIndex=4;
			this.rbFromFile.Text="Load script from file:";
			this.rbFromFile.UseVisualStyleBackColor=true;
			this.rbFromFile.CheckedChanged+=new System.EventHandler(this.radioCheckedChanged);
			// 
			// rbFromCache
			// 
			this.rbFromCache.AutoSize=true;
			this.rbFromCache.Enabled=false;
			this.rbFromCache.Location=new Point(15,46);
			this.rbFromCache.Name="rbFromCache";
			this.rbFromCache.Size=new Size(138,17);
			this.rbFromCache.TabIndex=1;
			this.rbFromCache.Text="Select script from cache:";
			this.rbFromCache.UseVisualStyleBackColor=true;
			this.rbFromCache.CheckedChanged+=new System.EventHandler(this.radioCheckedChanged);
			// 
			// buScriptsCacheUpdater
			// 
			this.buScriptsCacheUpdater.WorkerSupportsCancellation=true;
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new ToolStripItem[]{
				this.tslSpacer,
				this.tslStatus,
				this.tslMessage});
			this.statusStrip.Location=new Point(0,481);
			this.statusStrip.Name="statusStrip";
			this.statusStrip.Size=new Size(551,22);
			this.statusStrip.SizingGrip=false;
			this.statusStrip.TabIndex=18;
			this.statusStrip.Text="statusStrip";
			// 
			// tslSpacer
			// 
			this.tslSpacer.Name="tslSpacer";
			this.tslSpacer.Size=new Size(10,17);
			this.tslSpacer.Text=" ";
			// 
			// tslStatus
			// 
			this.tslStatus.Name="tslStatus";
			this.tslStatus.Size=new Size(56,17);
			this.tslStatus.Text="Status";
			// 
			// tslMessage
			// 
			this.tslMessage.Name="tslMessage";
			this.tslMessage.Size=new Size(220,17);
			this.tslMessage.Text="Message";
			// 
			// txtScriptPath
			// 
			this.txtScriptPath.Anchor=AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.txtScriptPath.Location=new Point(159,78);
			this.txtScriptPath.Name="txtScriptPath";
			this.txtScriptPath.Size=new Size(338,20);
			this.txtScriptPath.TabIndex=5;
			this.txtScriptPath.TextChanged+=new System.EventHandler(this.textBox1_TextChanged);
			// 
			// buInformation
			// 
			this.buInformation.Anchor=AnchorStyles.Top|AnchorStyles.Right;
			this.buInformation.BackgroundImageLayout=ImageLayout.Center;
			this.buInformation.Image=Properties.Resources.help;
			this.buInformation.Location=new Point(503,38);
			this.buInformation.Name="buInformation";
			this.buInformation.Size=new Size(32,32);
			this.buInformation.TabIndex=3;
			this.buInformation.UseVisualStyleBackColor=true;
			this.buInformation.Click+=new System.EventHandler(this.buHelp_Click);
			// 
			// rbShowTemplate
			// 
			this.rbShowTemplate.AutoSize=true;
			this.rbShowTemplate.Checked=true;
			this.rbShowTemplate.Location=new Point(15,16);
			this.rbShowTemplate.Name="rbShowTemplate";
			this.rbShowTemplate.Size=new Size(488,17);
			this.rbShowTemplate.TabIndex=0;
			this.rbShowTemplate.TabStop=true;
			this.rbShowTemplate.Text="Use the default template script";
			this.rbShowTemplate.UseVisualStyleBackColor=true;
			this.rbShowTemplate.CheckedChanged+=new System.EventHandler(this.radioCheckedChanged);
			// 
			// buBrowse
			// 
			this.buBrowse.Anchor=AnchorStyles.Top|AnchorStyles.Right;
			this.buBrowse.Location=new Point(503,76);
			this.buBrowse.Name="buBrowse";
			this.buBrowse.Size=new Size(32,25);
			this.buBrowse.TabIndex=6;
			this.buBrowse.Text="...";
			this.buBrowse.UseVisualStyleBackColor=true;
			this.buBrowse.Click+=new System.EventHandler(this.buBrowse_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tpHelp);
			this.tabControl.Controls.Add(this.tpScript);
			this.tabControl.Location=new Point(12,119);
			this.tabControl.Name="tabControl";
			this.tabControl.SelectedIndex=0;
			this.tabControl.Size=new Size(523,322);
			this.tabControl.TabIndex=7;
			// 
			// tpHelp
			// 
			this.tpHelp.Controls.Add(this.rtbHelp);
			this.tpHelp.Location=new Point(4,22);
			this.tpHelp.Name="tpHelp";
			this.tpHelp.Padding=new Padding(3);
			this.tpHelp.Size=new Size(515,296);
			this.tpHelp.TabIndex=0;
			this.tpHelp.Text="Help";
			this.tpHelp.UseVisualStyleBackColor=true;
			// 
			// rtbHelp
			// 
			this.rtbHelp.BackColor=Color.White;
			this.rtbHelp.BorderStyle=BorderStyle.None;
			this.rtbHelp.Dock=DockStyle.Fill;
			this.rtbHelp.Location=new Point(3,3);
			this.rtbHelp.Name="rtbHelp";
			this.rtbHelp.ReadOnly=true;
			this.rtbHelp.Size=new Size(509,290);
			this.rtbHelp.TabIndex=0;
			this.rtbHelp.Text="";
			// 
			// tpScript
			// 
			this.tpScript.Controls.Add(this.eScript);
			this.tpScript.Location=new Point(4,22);
			this.tpScript.Name="tpScript";
			this.tpScript.Padding=new Padding(3);
			this.tpScript.Size=new Size(515,296);
			this.tpScript.TabIndex=1;
			this.tpScript.Text="Script";
			this.tpScript.UseVisualStyleBackColor=true;
			// 
			// eScript
			// 
			this.eScript.Dock=DockStyle.Fill;
			this.eScript.Font=new Font("Courier New",8.25F,FontStyle.Regular,GraphicsUnit.Point,((byte)(0)));
			this.eScript.Format="Text";
			this.eScript.Location=new Point(3,3);
			this.eScript.MinimumSize=new Size(300,150);
			this.eScript.Name="eScript";
			this.eScript.ReadOnly=true;
			this.eScript.ShowFormat=false;
			this.eScript.ShowToolbar=false;
			this.eScript.Size=new Size(509,290);
			this.eScript.TabIndex=26;
			// 
			// JsScriptChooserForm
			// 
			this.AutoScaleDimensions=new SizeF(6F,13F);
			this.AutoScaleMode=AutoScaleMode.Font;
			this.BackgroundImageLayout=ImageLayout.None;
			this.CancelButton=this.buCancel;
			this.ClientSize=new Size(551,503);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.rbShowTemplate);
			this.Controls.Add(this.buInformation);
			this.Controls.Add(this.buBrowse);
			this.Controls.Add(this.txtScriptPath);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.rbFromCache);
			this.Controls.Add(this.rbFromFile);
			this.Controls.Add(this.buCancel);
			this.Controls.Add(this.buOK);
			this.Controls.Add(this.cbScript);
			this.Name="JsScriptChooserForm";
			this.ShowIcon=false;
			this.ShowInTaskbar=false;
			this.StartPosition=FormStartPosition.CenterParent;
			this.Text="Choose Script";
			this.FormClosed+=new FormClosedEventHandler(this.Form1_FormClosed);
			this.Load+=new System.EventHandler(this.Form1_Load);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tpHelp.ResumeLayout(false);
			this.tpScript.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
