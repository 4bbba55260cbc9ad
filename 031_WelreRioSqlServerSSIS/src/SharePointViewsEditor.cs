/*
 * Supplies the property grid with an exclusive drop-down of a SharePoint list's view names.
 * GetStandardValuesInternal resolves the component and its metadata from the grid context,
 * requires a list, gets the package connections from the designer service and hands off to
 * GetViews, which the General page also calls. GetViews opens the component's first runtime
 * connection, reads the list's view collection and returns each view's DisplayName, closing the
 * connection afterwards. Errors are shown to the user and yield an empty list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using WelreRio.SharePoint;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class SharePointViewsEditor : StringConverter
	{
		#region Constructor

		public SharePointViewsEditor()
		{ }

		#endregion

		#region Overrides

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(GetStandardValuesInternal(context));
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// True restricts the grid to the listed views, so typed text outside them is not
			// offered as a choice.
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Converts the picked value to the property's declared type using the supplied
			// culture.
			return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
		}

		#endregion

		#region Public Methods

		public static ArrayList GetViews(SharePointSource component, IDTSComponentMetaData100 metadata, Connections connections)
		{
			var views = new ArrayList();

			using (var wc = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				IConnection connection = null;

				try
				{
					// Only the first runtime connection is used; its manager ID selects the
					// connection manager from the package connections.
					IDTSRuntimeConnection100 runtimeConnectionCollection = metadata.RuntimeConnectionCollection[0];

					ConnectionManager acquireConnection = connections[runtimeConnectionCollection.ConnectionManagerID];

					connection = (IConnection)acquireConnection.AcquireConnection(null);
					connection.Connect();

					foreach (XmlElement e in ((WelreRio.SharePoint.Views.Views)connection.GetService(ServiceTypes.View)).GetViewCollection(component.List).ChildNodes)
					{
						views.Add(e.Attributes["DisplayName"].Value);
					}
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					// Closed whether or not reading the views succeeded, provided acquisition
					// returned a connection.
					if (connection != null)
						connection.Close();
				}
			}

			return views;
		}

		#endregion

		#region Private Methods

		private ArrayList GetStandardValuesInternal(ITypeDescriptorContext context)
		{
			ArrayList views = new ArrayList();

			using (var wc = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
					var gridItem = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
					IDTSComponentMetaData100 dtsComponentMetaData = (IDTSComponentMetaData100)UtilsUI.GetProperty((IComponent)gridItem.GetPropertyOwner(null), "DtsComponentMetadata");

					SharePointSource component = (SharePointSource)dtsComponentMetaData.CustomPropertyCollection[ComponentHelper.Consts.ComponentObject].Value;

					// Without a list there are no views to fetch; the thrown error is shown and
					// the empty list returned.
					if (string.IsNullOrEmpty(component.List))
						throw new ApplicationException(Res.SpSource.ListNotSpecified);

					IDTSRuntimeConnection100 runtimeConnectionCollection = dtsComponentMetaData.RuntimeConnectionCollection[0];

					IDtsConnectionService service = (IDtsConnectionService)gridItem.DesignerHost.GetService(typeof(IDtsConnectionService));

					Connections connections = service.GetConnections();

					return GetViews(component, dtsComponentMetaData, connections);
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}

			return views;
		}

		#endregion
	}
}
