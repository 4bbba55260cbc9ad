/*
 * Switches the designer's property grid for this source component between two property sets,
 * depending on whether its Object name contains a dot. Initialize caches Object, and
 * OnComponentChanged refreshes the grid when the live value differs from that cache.
 * PreFilterProperties re-reads Object before ShowProperies picks what ShowProperty is asked to
 * show.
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
using Res;

namespace WelreRio.SqlServer.SSIS
{
	class GpSourceDesigner : BaseComponentDesigner
	{
		private string m_object = string.Empty;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);
			// Marking Object with RefreshPropertiesAttribute.All makes the grid re-query every
			// property after Object is edited.
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Object"] = tpRefresh;

			m_object = (string)GetProperty(dtsComponentObject, "Object");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if (e.Component == Component)
			{
				string entity = (string)GetProperty(DtsComponentObject, "Object");
				if (entity != m_object)
				{
					TypeDescriptor.Refresh(Component);
					m_object = entity;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			// Read on every call, so visibility follows the current value even if no change event
			// updated the cache.
			m_object = (string)GetProperty(DtsComponentObject, "Object");
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// The two groups are exclusive: "Item.Detail" shows ObjectKey and ObjectVariable,
			// while "Item" shows ObjectCriteriaXML and SummaryOnly.
			ShowProperty("ObjectCriteriaXML", !m_object.Contains("."));
			ShowProperty("ObjectKey", m_object.Contains("."));
			ShowProperty("SummaryOnly", !m_object.Contains("."));
			ShowProperty("ObjectVariable", m_object.Contains("."));
		}
	}
}
