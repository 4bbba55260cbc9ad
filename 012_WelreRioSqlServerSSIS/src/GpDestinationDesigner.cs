/*
 * Keeps the designer's property grid for this destination component in step with its Action and
 * DestinationObject settings. Initialize caches both values. OnComponentChanged and
 * PreFilterProperties compare the live values against that cache: a changed Action clears
 * DestinationObject, and a changed object refreshes the grid. ShowProperies then decides what
 * ShowProperty is asked to show, based on whether the object name contains a dot and on the
 * action.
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
	class GpDestinationDesigner : BaseComponentDesigner
	{
		private string m_object = string.Empty;
		private GpDestination.ActionTypes m_action;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			// RefreshPropertiesAttribute.All makes the grid re-query every property after Action
			// or DestinationObject is edited, so the visibility rules are applied again.
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Action"] = tpRefresh;

			tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["DestinationObject"] = tpRefresh;

			m_action = (GpDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			m_object = (string)GetProperty(dtsComponentObject, "DestinationObject");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if (e.Component == Component)
			{
				GpDestination.ActionTypes action = (GpDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
				string entity = (string)GetProperty(DtsComponentObject, "DestinationObject");
				if (action != m_action)
				{
					m_action = action;
					// A new action makes the earlier object choice stale, so the object is cleared
					// and the grid is refreshed.
					SetProperty(DtsComponentObject, "DestinationObject", string.Empty);
					entity = string.Empty;
				}
				// After an action change, entity is already empty here, so an earlier object such
				// as "Order.Line" differs from "" and forces a refresh; if the cached object was
				// already empty, this check does not refresh.
				if (entity != m_object)
				{
					TypeDescriptor.Refresh(Component);
					m_object = entity;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			GpDestination.ActionTypes action = (GpDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
			if (action != m_action)
			{
				m_action = action;
				SetProperty(DtsComponentObject, "DestinationObject", string.Empty);
			}

			// Read after the possible clear, so a changed action yields an empty object here.
			string entity = (string)GetProperty(DtsComponentObject, "DestinationObject");
			if (entity != m_object)
			{
				m_object = entity;
				// ObjectVariable is cleared only when this method, rather than OnComponentChanged,
				// is first to record the new object in m_object, and only when the name has no
				// dot.
				if (!m_object.Contains("."))
				{
					SetProperty(DtsComponentObject, "ObjectVariable", string.Empty);
				}
			}
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, "Order.Line" shows ObjectKey and "Order" hides it; ObjectVariable
			// depends only on the action being Insert or Update.
			ShowProperty("ObjectKey", m_object.Contains("."));
			ShowProperty("ObjectVariable", (m_action == GpDestination.ActionTypes.Insert || m_action == GpDestination.ActionTypes.Update));
		}
	}
}
