/*
 * Shows or hides the destination's properties in the designer, based on the current Action and
 * UpsertMatch. Initialize marks Action and UpsertMatch with RefreshProperties.All and caches both
 * values. OnComponentChanged compares fresh values against the cache and calls
 * TypeDescriptor.Refresh when either differs, so the property list is rebuilt through
 * PreFilterProperties. PreFilterProperties sets visibility in ShowProperies before calling the
 * base filtering.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel;
using System.ComponentModel.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Windows.Forms;
using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
	class CrmDestinationDesigner : BaseComponentDesigner
	{
		/// <summary>
		/// Last-seen values, compared in OnComponentChanged to detect a change.
		/// </summary>
		private CrmDestination.ActionTypes m_action;
		private UpsertMatch m_upsertMatch;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			ArrayList attrs = new ArrayList(1);
			attrs.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Action"] = attrs;

			attrs = new ArrayList(1);
			attrs.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["UpsertMatch"] = attrs;

			attrs = new ArrayList(1);
			ListAttribute attr = new ListAttribute("GetKeys", true, false);
			attrs.Add(attr);
			CustomAttributes["UpsertAlternateKeys"] = attrs;

			m_action = (CrmDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			m_upsertMatch = _GetUpsertMatch(dtsComponentObject);
		}
		
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			// Only changes to this designer's own component trigger a check.
			if (e.Component==Component)
			{
				CrmDestination.ActionTypes action = (CrmDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
				if (m_action != action)
				{
					TypeDescriptor.Refresh(Component);
					m_action = action;
				}

				UpsertMatch upsertMatch = _GetUpsertMatch(DtsComponentObject);
				if (m_upsertMatch != upsertMatch)
				{
					TypeDescriptor.Refresh(Component);
					m_upsertMatch = upsertMatch;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// Values are re-read here so visibility matches the stored properties even when no
			// change event has updated the cache.
			m_action = (CrmDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
			m_upsertMatch = _GetUpsertMatch(DtsComponentObject);

			ShowProperies();

			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, Upsert with ALTERNATEKEY shows MultipleMatch, IgnoreUnchanged,
			// UpsertMatch and UpsertAlternateKeys and hides DetectDuplicate. Upsert with NONE also
			// hides MultipleMatch and UpsertAlternateKeys.
			ShowProperty("DetectDuplicate", m_action == CrmDestination.ActionTypes.Insert || m_action == CrmDestination.ActionTypes.Update);
			ShowProperty("MultipleMatch", m_action == CrmDestination.ActionTypes.Upsert && m_upsertMatch!=WelreRio.Dynamics.Crm.UpsertMatch.NONE);
			ShowProperty("IgnoreUnchanged", m_action == CrmDestination.ActionTypes.Update || m_action == CrmDestination.ActionTypes.Upsert);
			ShowProperty("UpsertMatch", m_action == CrmDestination.ActionTypes.Upsert);
			ShowProperty("UpsertAlternateKeys", m_action == CrmDestination.ActionTypes.Upsert && m_upsertMatch==WelreRio.Dynamics.Crm.UpsertMatch.ALTERNATEKEY);

		}

		/// <summary>
		/// Returns TARGET_FIELD when reading or casting UpsertMatch throws, since every exception
		/// is swallowed.
		/// </summary>
		private UpsertMatch _GetUpsertMatch(IDTSComponentMetaData90 dtsComponentObject)
		{
			UpsertMatch retval = UpsertMatch.TARGET_FIELD;
			try
			{
				retval = (WelreRio.Dynamics.Crm.UpsertMatch)GetProperty(dtsComponentObject, "UpsertMatch");
            }
			catch { }
            return retval;
		}
	}

}
