/*
 * Type converter that gives properties marked with VariableAttribute a fixed drop-down of SSIS
 * variable names plus an empty entry and a create-new entry. The static constructor registers this
 * type on VariableAttribute.TheEditor. GetStandardTypes builds the sorted list from the host
 * container's variables, optionally filtered by JavaScript-style type names read from another
 * property. ConvertFrom maps the empty entry to an empty string and the new entry to a prompt that
 * creates a variable and writes its qualified name into the property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.VisualStudio;
namespace WelreRio.SqlServer.SSIS
{
	sealed class VariableEditor : StringConverter
	{
		static VariableEditor()
		{
			// Runs once, before the first use of VariableEditor.
			VariableAttribute.TheEditor = new Type[] { typeof(VariableEditor) };
		}

		public VariableEditor()
		{
		}
		// Override the GetStandardValues method of TypeConverter.
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Return values as a StandardValuesCollection
			return new StandardValuesCollection(GetStandardTypes(context));
		}

		/// <summary>
		/// Exclusive, so typed names not in the list are not offered as valid values.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Return false if the list is a suggested list; true 
			// if the list is an exclusive list. If the list
			// is exclusive, users cannot add their own values,
			// only use provided values.
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Return false if GetStandardValues should not be
			// supported or if it should return null; true if 
			// it should. In this case it returns true, and 
			// GetStandardValues returns a valid list, so the
			// method returns true. 
			return true;
		}

		// Override the ConvertFrom method of TypeConverter.
		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			object outValue = null;

			// When the caller two or three frames up is a method named CreateVariablesDataTable,
			// the value passes through as a plain string, skipping the special entries.
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
			if (stackTrace.GetFrame(2).GetMethod().Name == "CreateVariablesDataTable" ||
				stackTrace.GetFrame(3).GetMethod().Name == "CreateVariablesDataTable")
			{
				outValue = base.ConvertFrom(context, culture, value);
			}
			else if (value.Equals(Res.Common.EmptyVariable))
			{
				outValue = string.Empty;
			}
			else if (value.Equals(Res.Common.NEW_VARIABLE))
			{
				var node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				object o = node.GetPropertyOwner(context.PropertyDescriptor);
				var v = ((DtsContainer)node.Host).Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                using (new WaitCursor())
                {
                    // Prompts with no owner window under a wait cursor; on cancel the property
                    // keeps and returns its current value.
                    Variable variable = v.PromptAndCreateVariable((IWin32Window)null, (DtsContainer)node.Host);
                    if (variable != (DtsObject)null)
                    {
                        outValue = variable.QualifiedName;
                        // Also writes the new name into the property directly, not only through
                        // the return value.
                        context.PropertyDescriptor.SetValue(o, outValue);
                    }
                    else
                        outValue = context.PropertyDescriptor.GetValue(o);
                }
			}
			else
			{
				outValue = base.ConvertFrom(context, culture, value);
			}

			return outValue;
		}

		private ArrayList GetStandardTypes(ITypeDescriptorContext context)
		{
			var tmp = new ArrayList();

			var node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			// A missing attribute falls back to a default one.
			var va = (VariableAttribute)context.PropertyDescriptor.Attributes[typeof(VariableAttribute)];
			if (va == null)
			{
				va = new VariableAttribute();
			}

			Microsoft.SqlServer.Dts.Runtime.Variables vars = ((DtsContainer)node.Host).Variables;

			// Sort runs over the whole list, so these two entries are ordered with the names and
			// not kept on top.
			tmp.Add(Res.Common.EmptyVariable);
			tmp.Add(Res.Common.NEW_VARIABLE);

			if (string.IsNullOrEmpty(va.JavaScriptTypesProperty))
			{
				tmp.AddRange(UtilsUI.GetVariables(node.Host, va.IncludeSystem, null));
			}
			else
			{
				// The named property may hold one type name or an array of them.
				var v = UtilsUI.GetPropertyDynamic(node.GetPropertyOwner(context.PropertyDescriptor), va.JavaScriptTypesProperty);
				var types = new List<string>();
				if (v is string)
				{
					types.Add(v as string);
				}
				else
				{
					types.AddRange(v as string[]);
				}

				foreach (Variable variable in vars)
				{
					// System variables are listed only when IncludeSystem is set.
					if (!variable.SystemVariable || va.IncludeSystem)
					{
						bool processVariable = false;
						// A variable is listed when its data type fits any named type: with
						// "Integer" and "Date", an Int32 variable matches the first and the loop
						// stops. Unknown names match nothing.
						foreach (string type in types)
						{
							if (type == "Boolean")
							{
								processVariable = variable.DataType == TypeCode.Boolean;
							}
							else if (type == "Integer")
							{
								processVariable = Array.IndexOf(new TypeCode[] { TypeCode.SByte, TypeCode.Byte, TypeCode.Int16, TypeCode.UInt16, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64 }, variable.DataType) > -1;
							}
							else if (type == "Number")
							{
								processVariable = Array.IndexOf(new TypeCode[] { TypeCode.Single, TypeCode.Double, TypeCode.Decimal }, variable.DataType) > -1;
							}
							else if (type == "String")
							{
								processVariable = (variable.DataType == TypeCode.Char || variable.DataType == TypeCode.String);
							}
							else if (type == "Date")
							{
								processVariable = variable.DataType == TypeCode.DateTime;
							}
							else if (type == "Object")
							{
								processVariable = variable.DataType == TypeCode.Object;
							}

							if (processVariable)
							{
								break;
							}
						}

						if (processVariable)
						{
							tmp.Add(variable.QualifiedName);
						}
					}
				}
			}

			tmp.Sort();
			return tmp;
		}
	}
}
