/*
 * Property editor that opens a multi-select file dialog and stores the chosen paths as one
 * semicolon-separated string.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	class MultipleFilesEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value){
			using(OpenFileDialog d = new OpenFileDialog()){
				d.Multiselect = true;
				if(d.ShowDialog() == DialogResult.OK){
					// For example, picking a.txt and b.txt yields "a.txt;b.txt". Cancelling leaves
					// the incoming value unchanged.
					value = string.Join(";", d.FileNames);
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle  GetEditStyle(ITypeDescriptorContext context){
			// The modal dialog is offered only when the grid edits a real instance.
			if(context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle (context);
		}
	}
}
