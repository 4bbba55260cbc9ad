/*
 * Switches the designer's property grid for this source component between two property sets,
 * depending on whether its Entity name contains a dot. Initialize caches Entity and marks it for a
 * full grid refresh. OnComponentChanged refreshes the grid when the live value differs from that
 * cache. PreFilterProperties re-reads Entity before ShowProperies picks what ShowProperty is asked
 * to show.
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
	class SageSourceDesigner : BaseComponentDesigner
	{
		private string m_entity = string.Empty;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Entity"] = tpRefresh;

			m_entity = (string)GetProperty(DtsComponentObject, "Entity");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if (e.Component == Component)
			{
				string entity = (string)GetProperty(DtsComponentObject, "Entity");
				if (m_entity != entity)
				{
					TypeDescriptor.Refresh(Component);
					m_entity = entity;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			// Read on every call, so visibility follows the current value even if no change event
			// updated the cache.
			m_entity = (string)GetProperty(DtsComponentObject, "Entity");
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, "Item" shows BatchSize and QueryParameters, while "Item.Price" shows
			// only EntityId.
			ShowProperty("BatchSize", !m_entity.Contains("."));
			ShowProperty("EntityId", m_entity.Contains("."));
			ShowProperty("QueryParameters", !m_entity.Contains("."));
		}
	}
}
