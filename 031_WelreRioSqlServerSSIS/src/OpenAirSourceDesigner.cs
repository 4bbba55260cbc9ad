/*
 * Tailors how the property grid shows an OpenAir source at design time. It attaches a text dialog
 * to Filter and shows MethodCriteria only when Method is not All. The cached methodType is set at
 * initialization and re-read before each property filtering. After a component change it is
 * compared with the current Method, and the grid's properties are refreshed only when the value
 * differs.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.NetSuite.OpenAir;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OpenAirSourceDesigner : BaseComponentDesigner
	{
		public OpenAirSourceDesigner()
		{
		}

		protected override void Initialize(IDTSComponentMetaData100 metaData)
		{
			base.Initialize(metaData);
			// RefreshProperties.All on Method makes the grid re-query properties when it
			// changes, so MethodCriteria can appear or disappear.
			ArrayList arrayList = new ArrayList(1);
			arrayList.Add(RefreshPropertiesAttribute.All);
			base.CustomAttributes["Method"] = arrayList;
			arrayList = new ArrayList(1);
			// Filter gets a text dialog with a title from resources; the last argument names the
			// property it edits.
			arrayList.Add(new TextDialogAttribute(Res.OpenAirSource.FilterTitle, null, "Filter"));
			base.CustomAttributes["Filter"] = arrayList;
			this.methodType = (OpenAirSource.MethodTypes)base.GetProperty(metaData, "Method");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			// Change events for other components are ignored.
			if (e.Component == base.Component)
			{
				OpenAirSource.MethodTypes methodTypes = (OpenAirSource.MethodTypes)base.GetProperty(base.DtsComponentObject, "Method");
				// Refreshing only on an actual Method change avoids rebuilding the grid on every
				// edit of other properties.
				if (this.methodType != methodTypes)
				{
					TypeDescriptor.Refresh(base.Component);
					this.methodType = methodTypes;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// Method is read again here instead of trusting the cache, so visibility matches the
			// stored value even if no change event arrived first.
			this.methodType = (OpenAirSource.MethodTypes)base.GetProperty(base.DtsComponentObject, "Method");
			this.ShowProperties();
			base.PreFilterProperties(properties);
		}

		protected void ShowProperties()
		{
			// The criteria apply only to EqualTo and NotEqualTo; fetching all hides them.
			base.ShowProperty("MethodCriteria", this.methodType != OpenAirSource.MethodTypes.All);
		}

		/// <summary>
		/// Last Method value seen, used to detect changes and to decide MethodCriteria visibility.
		/// </summary>
		private OpenAirSource.MethodTypes methodType;
	}
}
