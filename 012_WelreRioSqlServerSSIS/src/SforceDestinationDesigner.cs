/*
 * Shows or hides the destination's properties in the property grid according to its Action and
 * Mode. The last seen Action and Mode are cached. When a change event finds either one different,
 * the type descriptor is refreshed, which makes the grid filter properties again.
 * PreFilterProperties re-reads both values and toggles visibility before the base filtering runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	class SforceDestinationDesigner : BaseComponentDesigner
	{
		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize (dtsComponentObject);

			ArrayList att = new ArrayList(1);
			// RefreshPropertiesAttribute.All on Action and Mode makes the grid re-query every
			// property when either is edited, so dependent rows appear or vanish at once.
			att.Add(RefreshPropertiesAttribute.All);

			base.CustomAttributes["Action"] = att;
			base.CustomAttributes["Mode"] = att;

			m_action = (SforceDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			// Mode falls back to Regular when the property yields no value.
			m_mode = (SforceDestination.ModeTypes)GetProperty(dtsComponentObject, "Mode", SforceDestination.ModeTypes.Regular);
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			// Changes to other components in the designer are ignored.
			if(e.Component == base.Component)
			{
				SforceDestination.ActionTypes ats = (SforceDestination.ActionTypes)GetProperty(base.DtsComponentObject, "Action");
				SforceDestination.ModeTypes mts = (SforceDestination.ModeTypes)GetProperty(base.DtsComponentObject, "Mode", SforceDestination.ModeTypes.Regular);
				// Refreshing only on a real change avoids rebuilding the grid for unrelated
				// property edits.
				if(m_action != ats || m_mode != mts)
				{
					TypeDescriptor.Refresh(base.Component);
					m_action = ats;
					m_mode = mts;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties){
			// Read again here so visibility follows the stored properties even when no change
			// event preceded this filtering.
			m_action = (SforceDestination.ActionTypes)GetProperty(base.DtsComponentObject, "Action");
			m_mode = (SforceDestination.ModeTypes)GetProperty(base.DtsComponentObject, "Mode", SforceDestination.ModeTypes.Regular);

			ShowProperies();

			base.PreFilterProperties (properties);
		}

		protected virtual void ShowProperies(){
			// ExternalId applies only to Upsert. JobIdVariable and Concurrency apply only outside
			// Regular mode.
			ShowProperty("ExternalId", m_action == SforceDestination.ActionTypes.Upsert);
			ShowProperty("JobIdVariable", m_mode != SforceDestination.ModeTypes.Regular);
			ShowProperty("Concurrency", m_mode != SforceDestination.ModeTypes.Regular);
		}

		SforceDestination.ActionTypes m_action;
		SforceDestination.ModeTypes m_mode;
	}
}
