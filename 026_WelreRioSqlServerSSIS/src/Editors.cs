using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	internal class VariableEditor : StringConverter
	{
		static VariableEditor()
		{
			// Running the static constructor registers this type with the attribute, which needs
			// the editor type.
			VariableAttribute.TheEditor = new Type[]{typeof(VariableEditor)};
		}
		
		//Constructor

		public VariableEditor()
		{
		}
		
		//Methods and Functions to override

		//Returns whether this object supports a standard set of values 
		//that can be picked from a list.
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		//Returns whether the collection of standard values returned from 
		//GetStandardValues() is an exclusive list. If false, 
		//the user can pick from the list or can type a new value. 
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		//Returns a collection of standard values for the data type 
		//this type converter is designed for when provided with a 
		//format context.
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ISelectionNode           sn = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			DtsContainer             dc = (DtsContainer)sn.Host;

			// Only the host container's own Variables collection is listed, each entry shown by
			// its qualified name.
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(this._GetVariables(dc.Variables));
		}

		//Implementation specific

		private ArrayList _GetVariables(Variables variables)
		{
			ArrayList a = new ArrayList();
			
			// Both sentinel entries are added before sorting, so they sort in among the variable
			// names and may not stay at the top of the list.
			a.Add(Res.Common.EmptyVariable);
			a.Add(Res.Common.NEW_VARIABLE);
			
			foreach (Variable v in variables)
			{
				a.Add(v.QualifiedName);
			}
			
			a.Sort();
			
			return a;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			object o = null;
            // Frame 3 is inspected so that, when the drop-down list asks for a value while drawing
            // an item, the sentinel entries convert as plain text and no variable prompt opens
            // during painting.
            if (new System.Diagnostics.StackTrace().GetFrame(3).GetMethod().Name == "OnListDrawItem")
            {
                o = base.ConvertFrom(context, culture, value);
            }
            else if (value.Equals(Res.Common.EmptyVariable))
			{
				// The empty-variable entry is stored as an empty string, not as its display text.
				o = string.Empty;
			}
			else if (value.Equals(Res.Common.NEW_VARIABLE))
			{
				ISelectionNode     sn = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				object        owner = sn.GetPropertyOwner(context.PropertyDescriptor);
				IDtsVariableService var = ((DtsContainer)sn.Host).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				WaitCursor    wc = new WaitCursor();
				// The owner argument passed here is null; a null result means the user cancelled
				// the prompt.
				Variable      v = var.PromptAndCreateVariable(null, (DtsContainer)sn.Host);
				
				if (v != null)
				{
					o = v.QualifiedName;
					// The new variable's name is written straight into the property, so the grid
					// shows it even though the list was built before the variable existed.
					context.PropertyDescriptor.SetValue(owner, o);
				}
				else
				{
					// On cancel the current value is returned, so the property keeps its old
					// setting instead of becoming the new-variable entry.
					o = context.PropertyDescriptor.GetValue(owner);
				}

				// This is not in a finally block, so if the service throws, the wait cursor is not
				// disposed here.
				wc.Dispose();
			}
			else
			{
				o = base.ConvertFrom(context, culture, value);
			}
			
			return o;
		}
	}
	
	internal class SqlStatementEditor : StringConverter
	{
		static SqlStatementEditor()
		{
			SqlStatementAttribute.TheEditor = new Type[]{typeof(SqlStatementEditor)};
		}
		
		//Constructor

		public SqlStatementEditor()
		{
		}
		
		//Methods and Functions to override

		//Returns whether this object supports a standard set of values 
		//that can be picked from a list.
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		//Returns whether the collection of standard values returned from 
		//GetStandardValues() is an exclusive list. If false, 
		//the user can pick from the list or can type a new value. 
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		//Returns a collection of standard values for the data type 
		//this type converter is designed for when provided with a 
		//format context.
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new System.ComponentModel.TypeConverter.StandardValuesCollection(this._GetResult(context));
		}

		//Implementation specific

		public ArrayList _GetResult(ITypeDescriptorContext context)
		{
			ArrayList      lst = new ArrayList();
			WaitCursor     wc = new WaitCursor();
			
			ISelectionNode sn = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			SqlStatementAttribute at = (SqlStatementAttribute)context.PropertyDescriptor.Attributes[typeof(SqlStatementAttribute)];

			object owner = sn.GetPropertyOwner(context.PropertyDescriptor);

			IDtsConnectionService cs = (IDtsConnectionService)(((DtsContainer)sn.Host).Site.GetService(typeof(IDtsConnectionService)));
			// The connection is looked up by the name held in the owner property named by the
			// attribute.
			Connection cnn = UtilsUI.GetConnection(cs.GetConnections(), (string)UtilsUI.GetProperty(owner, at.ConnectionProperty), true);

			if (cnn != null)
			{
				try
				{
					// When no database property is named, the connection keeps its own default
					// database.
					if (!string.IsNullOrEmpty(at.DbProperty))
					{
						cnn.Database = (string)UtilsUI.GetProperty(owner, at.DbProperty);
					}

					DataRowCollection drc = cnn.ExecuteQueryMulti((string)UtilsUI.GetProperty(owner, at.SqlProperty), UtilsUI.GetProperties(owner, at.SqlParams), true);

					if (!string.IsNullOrEmpty(at.ResultMethod))
					{
						try
						{
							// The method named by the attribute receives the whole DataTable and
							// must return an ArrayList; any failure inside it is reported under
							// that method's name.
							DataTable dt = (DataTable)UtilsUI.GetField(drc, "table");
							lst = (ArrayList)owner.GetType().InvokeMember(at.ResultMethod, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, owner, new object[]{dt});
						}
						catch(Exception)
						{
							throw new ApplicationException(string.Format(Res.Common.FailedResultMethod_1P, at.ResultMethod));
						}
					}
					else
					{
						foreach (DataRow dr in drc)
						{
							// Without a result method, only the first column of each row is
							// listed.
							lst.Add(dr[0]);
						}
					}
				}
				catch (Exception ex)
				{
					// Errors are shown and not rethrown, so the list may come back empty or only
					// partly filled.
					UtilsUI.ShowException(ex);
				}
				finally
				{
					// The connection is disposed after each fill, so every drop-down opening opens
					// and runs the query again.
					cnn.Dispose();
					wc.Dispose();
				}
			}
			else
			{
				UtilsUI.ShowException(Res.Common.InvalidDBConnection);
			}

			return lst;
		}
	}
	
	internal class TextDialogEditor : UITypeEditor
	{
		static TextDialogEditor()
		{
			TextDialogAttribute.TheEditor = new Type[]{typeof(TextDialogEditor)};
		}
		
		//Constructor

		public TextDialogEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					using (TextDlg dlg = new TextDlg())
					{
						dlg.StartPosition = FormStartPosition.CenterParent;
						dlg.ShowInTaskbar = false;
						dlg.TextResult = (string)value;
						TextDialogAttribute at = (TextDialogAttribute)context.PropertyDescriptor.Attributes[typeof(TextDialogAttribute)];
						dlg.Text = at.Title;

						ISelectionNode sn = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
						object owner = sn.GetPropertyOwner(context.PropertyDescriptor);

						//Retrieve validate method
						System.Reflection.MethodInfo validate = null;
						if (at.ValidateMethod != null)
						{
							// GetMethod finds public methods only; if no match is found, validate
							// stays null.
							validate = owner.GetType().GetMethod(at.ValidateMethod);
						}

						dlg.Validation = new TextDlg.ValidationInfo(owner, validate);

						dlg.Format = at.Format;
						// The value only changes when the user confirms with OK; otherwise the
						// incoming value is returned unchanged.
						if (edSvc.ShowDialog(dlg) == DialogResult.OK)
						{
							value = dlg.TextResult;
						}
					}
				}
			}
			return value;
		}
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Without a context instance the base style is returned, so the grid offers no dialog
			// button.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}

			return base.GetEditStyle(context);
		}
	}
}
