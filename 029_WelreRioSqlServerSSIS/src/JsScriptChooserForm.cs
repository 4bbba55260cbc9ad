/*
 * Lets the user pick a JavaScript script from one of three sources: the template, a cache of
 * downloaded scripts, or a file on disk. It shows a preview of the script and the parameters it
 * declares. On load it fills the combo from the downloader's cached names, and if the cache is
 * stale it refreshes it on a background worker. Every radio, combo or path change runs
 * UpdatePreview, which reads the content through scriptPath and enables OK only when that content
 * is non-empty. Callers set JsDownloader and Template before showing the form, then read
 * SelectedScriptContent.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jurassic;
using Jurassic.Library;
using WelreRio.SqlServer.SSIS;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Microsoft.NetEnterpriseServers;
using Microsoft.SqlServer.Dts.Runtime;
using System.Collections.Specialized;

namespace WelreRio.SqlServer.SSIS
{
	public partial class JsScriptChooserForm:Form {
		string	template;
		JavaScriptDownloader	javaScript;
		string	initialDirectory;

		public JsScriptChooserForm(){
			InitializeComponent();
			rtbHelp.EnableOpeningLinksInBrowser();
			rtbHelp.SetInnerMargins(10,10,0,0);

			eScript.Format=FormatType.JavaScript;
		}

		private void Form1_Load(object sender,EventArgs e){
			MinimumSize=this.Size;
			tslStatus.Text=string.Empty;
			// The downloader is used here, so JsDownloader must be assigned before the form loads.
			string[]	scriptNames=javaScript.GetScriptNames();
			if(scriptNames.Length > 0){
				tslStatus.Image=Properties.Resources.info_20x20;
				tslMessage.Text=string.Format(Res.JavaScriptCommon.TotalScriptsAvailableInCache_1P,scriptNames.Length);
			}
			RefreshScriptCombo(scriptNames);

			// The combo's selection handler is attached only after the combo has been filled.
			// Otherwise the DataSource assignment and SelectedIndex=0 would raise it and switch
			// the checked radio from the template to the cache.
			if(javaScript.CacheNeedsUpdate)
				StartUpdateScriptCache();
			else
				cbScript.SelectedIndexChanged+=(s,e1)=>{
					rbFromCache.Checked=true;
					UpdatePreview();
				};

			UpdatePreview();
		}

		private void StartUpdateScriptCache(){
			tslStatus.Image=Properties.Resources.download_32x32;
			// DoWork runs off the UI thread, so it touches only the downloader. All control
			// updates wait for RunWorkerCompleted.
			buScriptsCacheUpdater.DoWork+=(s,e)=>{
				javaScript.UpdateScriptsCacheIfNecessary();
			};
			buScriptsCacheUpdater.RunWorkerCompleted+=(s,e)=>{
				// A closing form requests cancellation. The work itself still runs to its end, and
				// this check keeps the handler from touching the form's controls.
				if(e.Cancelled || buScriptsCacheUpdater.CancellationPending)
					return;
				if(e.Error==null){
					string[]	scriptNames=javaScript.GetScriptNames();
					tslStatus.Image=Properties.Resources.info_20x20;
					tslMessage.Text=string.Format(Res.JavaScriptCommon.ScriptsCacheUpdateSuccess_1P,
						scriptNames.Length);
					RefreshScriptCombo(scriptNames);
				}
				else{
					tslStatus.Image=Properties.Resources.erase_16x16;
					// On failure, both the status icon and the message become clickable and show
					// the stored exception.
					tslStatus.Click+=(s2,e2)=>{
						UtilsUI.ShowException(e.Error);
					};
					tslMessage.Text=Res.JavaScriptCommon.FailedRetrieveLatestScripts;
					tslMessage.Click+=(s1,e1)=>{
						UtilsUI.ShowException(e.Error);
					};
				}
				cbScript.SelectedIndexChanged+=(s1,e1)=>{
					rbFromCache.Checked=true;
					UpdatePreview();
				};
			};
			FormClosing+=(s,e)=>{
				if(buScriptsCacheUpdater.IsBusy)
					buScriptsCacheUpdater.CancelAsync();
			};
			buScriptsCacheUpdater.RunWorkerAsync();
		}

		private void RefreshScriptCombo(string[] scriptNames){
			// Rebinding resets the selection, so the previous name is restored when it is still
			// listed. Otherwise the first entry is selected.
			string	text=cbScript.Text;
			cbScript.DataSource=scriptNames;
			cbScript.Text=text;
			if(cbScript.SelectedIndex < 0 && scriptNames.Length > 0)
				cbScript.SelectedIndex=0;
			// These three controls are enabled only when at least one cached script exists,
			// because the help page URL comes from the combo's name.
			rbFromCache.Enabled=
				cbScript.Enabled=
				buInformation.Enabled=
					scriptNames.Length > 0;
		}

		public string SelectedScriptContent{
			get {
				return scriptPath(true);
			}
		}

		/// <summary>
		/// With useTemplate true, a cached script gets a leading "/// &lt;page url&gt;" line. The
		/// preview passes false. A missing file yields "", which disables OK.
		/// </summary>
		string scriptPath(bool useTemplate){
			if(rbShowTemplate.Checked)
				return template;

			if(rbFromCache.Checked)
				return validate(
					(useTemplate
					? "/// " + GetPageUrl() + "\r\n"
					: "") + javaScript.GetScriptContent(cbScript.Text));

			if(!File.Exists(txtScriptPath.Text))
				return "";

			return validate(File.ReadAllText(txtScriptPath.Text));
		}

		/// <summary>
		/// Removes the version suffix ".2016.1" or ".2016.1.0" after that one namespace name,
		/// leaving the bare name.
		/// </summary>
		static string validate(string text){
			return Regex.Replace(text,@"Puzzle\.NetSuite\.2016\.1(\.0)?",
					"Puzzle.NetSuite");
		}

		private void buHelp_Click(object sender,EventArgs e){
			Process.Start(GetPageUrl());
		}

		private void buBrowse_Click(object sender,EventArgs e){
			using(var dlg=new OpenFileDialog{ Filter=Res.JavaScriptCommon.FileType }){
				if(initialDirectory!=null)
					dlg.InitialDirectory=initialDirectory;
				if(dlg.ShowDialog()==DialogResult.OK){
					txtScriptPath.Text=dlg.FileName;
					rbFromFile.Checked=true;
				}
			}
		}

		string GetPageUrl(){
			return JavaScriptDownloader.GetDrupalPage(cbScript.Text);
		}

		void UpdatePreview(){
			var	scriptContent=scriptPath(false);
			buOK.Enabled=!string.IsNullOrEmpty(scriptContent);
			UpdateScriptText(scriptContent);
			eScript.Text=scriptContent;
			// After the text is replaced, the caret and view are reset to the first line.
			eScript.Caret.Position.Y=0;
			eScript.ScrollIntoView(0);
		}

		private void UpdateScriptText(string scriptContent){
			rtbHelp.Clear();
			if(string.IsNullOrEmpty(scriptContent)){
				rtbHelp.AppendText(Res.JavaScriptCommon.ScriptShouldFollow);
				return;
			}
			// These fonts are copies so they can be disposed in finally. In each line, the
			// parameter name is written in bold and its label in regular.
			Font	nameFont=new Font(rtbHelp.SelectionFont,rtbHelp.SelectionFont.Style);
			Font	valueFont=new Font(rtbHelp.SelectionFont,FontStyle.Bold|rtbHelp.SelectionFont.Style);
			try{
				// Any exception while reading parameters, such as a syntax error or a missing
				// label, ends in the red "not valid" message.
				NameValueCollection	nvc=readParameters(scriptContent);
				if(nvc.Count > 0){
					rtbHelp.AppendText(Res.JavaScriptCommon.RequiredParameters);
					foreach(string name in nvc){
						rtbHelp.SelectionFont=nameFont;
						rtbHelp.AppendText(" ");
						rtbHelp.SelectionFont=valueFont;
						rtbHelp.AppendText(name);
						rtbHelp.SelectionFont=nameFont;
						rtbHelp.AppendText(@" : "+nvc[name]);
						rtbHelp.AppendText(Environment.NewLine);
					}
				}
				else{
					if(rbShowTemplate.Checked)
						rtbHelp.AppendText(Res.JavaScriptCommon.UseScriptPickerAndSelectScript);
					else
						rtbHelp.AppendText(Res.JavaScriptCommon.ScriptSeemsToBeFine);
				}
				if(rbFromCache.Checked)
					rtbHelp.AppendText(Res.JavaScriptCommon.AccessOnlineVersion+" "+GetPageUrl());
			}
			catch(Exception){
				Color	c=rtbHelp.SelectionColor;
				rtbHelp.SelectionColor=Color.Red;
				rtbHelp.AppendText(Res.JavaScriptCommon.ScriptIsNotValidJavaScript);
				rtbHelp.SelectionColor=c;
			}
			finally{
				nameFont.Dispose();
				valueFont.Dispose();
			}
		}

		NameValueCollection readParameters(string scriptContent){
			// The first argument is true only for transform scripts. An empty task id is passed
			// because only the script's own parameter definitions are read.
			var	storage=new JavaScriptParametersStorage(
				javaScript.ScriptType==JsScriptType.Transform,
				string.Empty/*ScriptTaskId*/,
				scriptContent);
			var	parametersDefinitionObject=storage.ExecutionHelper.Parameters;
			var	result=new NameValueCollection();
			if(parametersDefinitionObject!=null)
				foreach(var p in parametersDefinitionObject.Prototype.Properties){
					var	iValue=p.Value as ObjectInstance;
					result.Add(p.Key.ToString(),(string)iValue["label"]);
				}
			return result;
		}

		public string Template{
			set {
				this.template=value;
			}
		}

		public JavaScriptDownloader JsDownloader{
			set {
				this.javaScript=value;
			}
		}

		public string InitialDirectory{
			set {
				this.initialDirectory=value;
			}
		}

		/// <summary>
		/// CheckedChanged fires on both the button being unchecked and the one being checked.
		/// Acting only on the checked one refreshes once per switch.
		/// </summary>
		private void radioCheckedChanged(object sender,EventArgs e){
			var	rb=(RadioButton)sender;
			if(rb.Checked)
				UpdatePreview();
		}

		private void textBox1_TextChanged(object sender,EventArgs e){
			UpdatePreview();
		}

		private void Form1_FormClosed(object sender,FormClosedEventArgs e){
			// The telemetry event is sent only when a cached script is confirmed with OK.
			if(rbFromCache.Checked && DialogResult==DialogResult.OK)
				Telemetry.TrackEvent("SSISJS User-Selects-Script", new Dictionary<string,string> {
					{ "Script Chosen", cbScript.Text },
					{ "Script Type", javaScript.ScriptType.ToString() },
					{ "Url", GetPageUrl() }
				} );
		}
	}
}
