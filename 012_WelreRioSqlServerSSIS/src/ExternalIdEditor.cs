/*
 * Makes a property an exclusive drop-down list whose entries are read from the destination
 * component at design time. The owning component is resolved from the property grid context, and
 * its "ComponentObject" custom property supplies the destination instance. An object must already
 * be set on it. Connections are acquired, the instance is asked for its external fields, and the
 * connections are released whether or not that succeeded. Any error is shown to the user and
 * leaves the list null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Editor for ExternalId column.
	/// </summary>
	class ExternalIdEditor : TypeConverter
	{
		public ExternalIdEditor()
		{
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Every source type is accepted; ConvertFrom decides whether the value can actually be
			// converted.
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Converts to the declared type of the property being edited, using the culture the
			// grid supplies.
			return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(_GetFields(context));
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive, so the user can only pick one of the listed fields and cannot type a free
			// value.
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		private object[] _GetFields(ITypeDescriptorContext context)
		{
			object[] externalIdsArray = null;
			using(WaitCursor wc = new WaitCursor())
			{
				try
				{
					UtilsEditor.PipelineComponentNode node = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
					IComponent comp = (IComponent)node.GetPropertyOwner(null);
					IDTSComponentMetaData90 metadata = (IDTSComponentMetaData90)UtilsUI.GetProperty(comp, "DtsComponentMetadata");

					SforceDestination instance = (SforceDestination)metadata.CustomPropertyCollection["ComponentObject"].Value;
					if (string.IsNullOrEmpty(instance.Object))
					{
						// Thrown inside the try, so the user sees this message and the method
						// returns null instead of a list.
						throw new Exception(Res.SforceDestination.ObjectNotSpecified);
					}

					IDTSRuntimeConnection90 cm = ((PipelineComponent)instance).ComponentMetaData.RuntimeConnectionCollection[0];

					IDtsConnectionService cs = (IDtsConnectionService)node.DesignerHost.GetService(typeof (IDtsConnectionService));
					Connections connections = cs.GetConnections();
					bool bAcquired = false;
					UtilsUI.AcquireConnections(metadata, connections);

					try
					{
						((PipelineComponent)instance).AcquireConnections(null);
						// Set only after acquisition returns, so the release call knows whether
						// acquisition completed.
						bAcquired = true;

						externalIdsArray = instance.GetExternalFields();
					}
					finally
					{
						UtilsUI.ReleaseConnections(bAcquired, metadata);
					}
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}	// WaitCursor
			// Null when any step above failed.
			return externalIdsArray;
		}
	}
}
