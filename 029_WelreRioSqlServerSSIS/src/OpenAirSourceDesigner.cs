/*
 * Design-time behaviour for the OpenAir source component, showing the Filter property only when
 * the method type is Filter or QueryAll. MethodType is marked so that changing it refreshes all
 * properties, and Filter gets a text dialog tied to OpenAirFilterEditor. A cached copy of
 * MethodType is compared on each component change, so the type descriptor is refreshed only when
 * the value actually differs.
 */
using WelreRio.NetSuite.OpenAir;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OpenAirSourceDesigner : BaseComponentDesigner
	{
		private OpenAirSource.MethodTypes MethodType
		{
			get;
			set;
		}

		public OpenAirSourceDesigner()
		{
		}

		protected override void Initialize(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 metaData)
		{
			base.Initialize(metaData);
			// RefreshProperties.All makes the property grid rebuild its properties whenever
			// MethodType changes, which lets Filter appear or disappear.
			ArrayList arrayLists = new ArrayList(1)
			{
				RefreshPropertiesAttribute.All
			};
			 base.CustomAttributes["MethodType"] = arrayLists;
			arrayLists = new ArrayList(1);
			// The editor is named by the string "OpenAirFilterEditor" rather than by a type
			// reference.
			arrayLists.Add(new TextDialogAttribute(Res.OpenAirSource.FilterTitle, null, "OpenAirFilterEditor"));
			 base.CustomAttributes["Filter"] = arrayLists;
			this.MethodType = (OpenAirSource.MethodTypes)GetProperty(metaData, "MethodType");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
		{
			base.OnComponentChanged(sender, ce);
			if (ce.Component == this.Component)
			{
				OpenAirSource.MethodTypes methodType = (OpenAirSource.MethodTypes)this.GetProperty(base.DtsComponentObject, "MethodType");
				// Refreshing only on a real change avoids rebuilding the descriptor on every
				// unrelated component edit.
				if (this.MethodType != methodType)
				{
					TypeDescriptor.Refresh(this.Component);
					this.MethodType = methodType;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// The method type is read again here so the visibility chosen by ShowProperties
			// matches the current value, not a stale cached one.
			this.MethodType = (OpenAirSource.MethodTypes)this.GetProperty(base.DtsComponentObject, "MethodType");
			this.ShowProperties();
			base.PreFilterProperties(properties);
		}

		protected void ShowProperties()
		{
			this.ShowProperty("Filter", this.MethodType == OpenAirSource.MethodTypes.Filter || this.MethodType == OpenAirSource.MethodTypes.QueryAll);
		}
	}
}
