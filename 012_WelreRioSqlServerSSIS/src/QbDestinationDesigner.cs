/*
 * Keeps the designer's property grid for this destination component in step with its Action and
 * DestinationObject settings. Initialize caches both values, and the two handlers compare the live
 * values against that cache. An Action change clears DestinationObject, and an object change
 * refreshes the grid. ShowProperies chooses what ShowProperty is asked to show from the dot in the
 * object name and the action.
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
	class QbDestinationDesigner : BaseComponentDesigner
	{
		private string                     m_object = string.Empty;
		private QbDestination.ActionTypes m_action;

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
			CustomAttributes["DestinationObject"] = tpRefresh;

			m_action = (QbDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			m_object = (string)GetProperty(dtsComponentObject, "DestinationObject");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if(e.Component == Component)
			{
				QbDestination.ActionTypes action = (QbDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
				string entity = (string)GetProperty(DtsComponentObject, "DestinationObject");
				if (action != m_action)
				{
					m_action = action;
					SetProperty(DtsComponentObject, "DestinationObject", string.Empty);
					// The local copy is emptied too, so a previously chosen object differs from ""
					// below and forces a refresh.
					entity = string.Empty;
				}
				if (entity != m_object)
				{
					TypeDescriptor.Refresh(Component);
					m_object = entity;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			QbDestination.ActionTypes action = (QbDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
			if (action != m_action)
			{
				m_action = action;
				SetProperty(DtsComponentObject, "DestinationObject", string.Empty);
			}

			// Read after the possible clear, so a changed action is seen here as an empty object.
			string entity = (string)GetProperty(DtsComponentObject, "DestinationObject");
			if (entity != m_object)
			{
				m_object = entity;
				// ObjectVariable is cleared only when this method first records the new object in
				// m_object and the name has no dot.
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
			// For example, "Invoice" shows BatchSize and hides ObjectKey, while "Invoice.Line"
			// does the reverse; ObjectVariable shows only for Insert or Update.
			ShowProperty("BatchSize", !m_object.Contains("."));
			ShowProperty("ObjectKey", m_object.Contains("."));
			ShowProperty("ObjectVariable", (m_action == QbDestination.ActionTypes.Insert || m_action == QbDestination.ActionTypes.Update));
		}
	}
}
