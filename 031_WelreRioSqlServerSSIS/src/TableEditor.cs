/*
 * A type converter that gives a component property a drop-down of table names while still
 * accepting typed-in text. The list is built on demand. It finds the pipeline component behind the
 * selected designer node, takes the connection manager bound to that component's first runtime
 * connection, and asks the component for the tables that connection can see.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class TableEditor : TypeConverter
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the TableEditor class.
        /// </summary>
        public TableEditor()
		{
		}
		#endregion

		#region Implementation
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Any source type is accepted; ConvertFrom below does the actual conversion.
			return true;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Converts the entered value to the property's own type, honouring the given culture.
			return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(GetTableList(context));
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// False lets the user type a name that is not in the fetched list.
			return false;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
        
		private string[] GetTableList(ITypeDescriptorContext context)
		{
			// Stays empty if any lookup step throws, so the drop-down then shows no entries.
			string[] list = new string[0];

			WaitCursor cursor = new WaitCursor();
			try
			{
				UtilsEditor.PipelineComponentNode node = (UtilsEditor.PipelineComponentNode) UtilsEditor.GetSpecializedObject(context);
				// The component object is read from the PipelineComponent custom property of the
				// node's metadata.
				PipelineComponent component = (PipelineComponent) ((IDTSComponentMetaData100) UtilsUI.GetProperty((IComponent) node.GetPropertyOwner(null), "ComponentMetaData")).CustomPropertyCollection["PipelineComponent"].Value;
				// Only the first runtime connection is used to find tables.
				IDTSRuntimeConnection100 runtimeConnection = component.ComponentMetaData.RuntimeConnectionCollection[0];
				IDtsConnectionService connectionService = (IDtsConnectionService) node.DesignerHost.GetService(typeof(IDtsConnectionService));
				ConnectionManager cm = connectionService.GetConnections()[runtimeConnection.ConnectionManagerID];
				// The component must implement ITableNamesProvider; otherwise the cast throws and
				// the catch below handles it.
				list = ((ITableNamesProvider) component).GetTables(cm);
			}
			catch (Exception e)
			{
				// Errors are shown to the user rather than rethrown, and the empty list is
				// returned.
				UtilsUI.ShowException(e);
			}
			finally
			{
				cursor.Dispose();
			}
			return list;
		}
		#endregion
	}
}
