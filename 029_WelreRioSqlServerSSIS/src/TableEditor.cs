using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	#pragma warning disable 618

	/// <summary>
	///  Класс для выбора целевой таблицы
	///  </summary>
	internal sealed class TableEditor : TypeConverter
	{
		/// <summary>
		/// Конструктор класса <c>TableEditor</c>
		/// </summary>
		public TableEditor() {}

		/// <summary>
		/// Определяет возможность конвертирования в данный тип. 
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="destType">Целевой тип</param>
		/// <returns>Определяет возможность конвертирования в данный тип</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type destType)
		{
			// Accepting every source type means the conversion can only fail inside ConvertFrom.
			return true;
		}

		/// <summary>
		/// Конвертирует тип в значение, которое может использовать вызывающий процесс
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <param name="culture">Языковые предпочтения</param>
		/// <param name="dataValue">Объект для конвертирования</param>
		/// <returns>Сконвертированный объект</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object dataValue) 
		{
			// The value is converted to the type of the property being edited, using the grid's
			// culture.
			return Convert.ChangeType(dataValue, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture );
		}

		/// <summary>
		/// Первоначальная установка значений
		/// </summary>
		/// <param name="context">Контекст</param>
		/// <returns><c>TypeConverter.StandardValuesCollection</c> of string values</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Create a new array list to contain the values for the enumerator to return.
			ArrayList list = new ArrayList( GetTableNames(context) );
			return new TypeConverter.StandardValuesCollection(list);
		}

		/// <summary>
		/// False lets the user type a table name that is not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
		{
			return false;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			return true;
		}

		private string[] GetTableNames(ITypeDescriptorContext context) 
		{
			string[] ret = new string[0];

			using(new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
					// Each cast below throws if the property grid's selection is not a pipeline
					// component node whose CustomerData metadata carries a "Component" custom
					// property.
					UtilsEditor.PipelineComponentNode oNode = 
						(UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
				
					Microsoft.SqlServer.Dts.Pipeline.PipelineComponent oComponent =
						(Microsoft.SqlServer.Dts.Pipeline.PipelineComponent)
						((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)UtilsUI.GetProperty(oNode.GetPropertyOwner(null),"CustomerData")).CustomPropertyCollection["Component"].Value;

					// Only the first runtime connection is read, so the component is expected to
					// have at least one.
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 i = oComponent.ComponentMetaData.RuntimeConnectionCollection[0];
                
					Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService dts =
						(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)oNode.DesignerHost.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService));

					// The runtime connection stores only an ID; the actual connection manager is
					// looked up among the package's connections by that ID.
					Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = 
                            ((Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionBaseService)dts).GetConnections()[i.ConnectionManagerID];
				
									
					// Any failure is shown to the user and an empty list is returned, so the
					// drop-down is then empty instead of throwing.
					ret = ((ITableNamesProvider)oComponent).GetTables(cm);
				}
				catch(Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}
						
			return ret;
		}
	}
}
