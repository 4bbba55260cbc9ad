/*
 * Keeps the designer's property grid for this destination component consistent with its Action and
 * DestinationEntity settings. Initialize caches both values, and the two handlers compare the live
 * values against that cache. A new Action clears DestinationEntity, and an entity change refreshes
 * the grid. ShowProperies chooses what ShowProperty is asked to show from the dot in the entity
 * name and the action.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections.Generic;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	class SageDestinationDesigner : BaseComponentDesigner
	{
		private string                      m_entity = string.Empty;
		private SageDestination.ActionTypes m_action;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			// RefreshPropertiesAttribute.All on both properties makes the grid re-query all
			// properties after either is edited.
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Action"] = tpRefresh;

			tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["DestinationEntity"] = tpRefresh;

			m_action = (SageDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			m_entity = (string)GetProperty(dtsComponentObject, "DestinationEntity");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if(e.Component == Component)
			{
				SageDestination.ActionTypes action = (SageDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
				string entity = (string)GetProperty(DtsComponentObject, "DestinationEntity");
				if (action != m_action)
				{
					m_action = action;
					SetProperty(DtsComponentObject, "DestinationEntity", string.Empty);
					// The local copy is emptied as well, so a previously chosen entity differs
					// from "" below and forces a refresh.
					entity = string.Empty;
				}
				if (entity != m_entity)
				{
					TypeDescriptor.Refresh(Component);
					m_entity = entity;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			SageDestination.ActionTypes action = (SageDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
			if (action != m_action)
			{
				m_action = action;
				SetProperty(DtsComponentObject, "DestinationEntity", string.Empty);
			}

			// Read after the possible clear, so a changed action is seen here as an empty entity.
			string entity = (string)GetProperty(DtsComponentObject, "DestinationEntity");
			if (entity != m_entity)
			{
				m_entity = entity;
				// EntityVariable is cleared only when this method first records the new entity in
				// m_entity and the name has no dot.
				if (!m_entity.Contains("."))
				{
					SetProperty(DtsComponentObject, "EntityVariable", string.Empty);
				}
			}
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, "Vendor" shows BatchSize and hides EntityId, while "Vendor.Address"
			// does the reverse; EntityVariable shows only for Insert or Update.
			ShowProperty("BatchSize", !m_entity.Contains("."));
			ShowProperty("EntityId", m_entity.Contains("."));
			ShowProperty("EntityVariable", (m_action == SageDestination.ActionTypes.Insert || m_action == SageDestination.ActionTypes.Update));
		}
	}
}
