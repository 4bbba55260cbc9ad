/*
 * Keeps the designer's property grid for this destination component consistent with its Action,
 * DestinationRecord and RecordVariable settings. Initialize caches all three. OnComponentChanged
 * and PreFilterProperties compare the live values against the cache: a new Action clears
 * DestinationRecord, and a changed record or variable refreshes the grid. ShowProperies decides
 * what ShowProperty is asked to show from the dot in the record name, the variable and the action.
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
	class NetSuiteDestinationDesigner : BaseComponentDesigner
	{
		private string m_record = string.Empty;
		private string m_recordVar = string.Empty;
		private NetSuiteDestination.ActionTypes m_action;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			// With RefreshPropertiesAttribute.All on each of the three properties, editing any one
			// makes the grid re-query all properties.
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Action"] = tpRefresh;

			tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["DestinationRecord"] = tpRefresh;

			tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["RecordVariable"] = tpRefresh;

			m_action = (NetSuiteDestination.ActionTypes)GetProperty(dtsComponentObject, "Action");
			m_record = (string)GetProperty(dtsComponentObject, "DestinationRecord");
			m_recordVar = (string)GetProperty(dtsComponentObject, "RecordVariable");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			if (e.Component == Component)
			{
				NetSuiteDestination.ActionTypes action = (NetSuiteDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
				string entity = (string)GetProperty(DtsComponentObject, "DestinationRecord");
				string entityVar = (string)GetProperty(DtsComponentObject, "RecordVariable");
				if (action != m_action)
				{
					m_action = action;
					// Emptying the local copy as well lets the comparison below see the cleared
					// record, so a previously chosen record forces a refresh.
					entity = string.Empty;
					SetProperty(DtsComponentObject, "DestinationRecord", string.Empty);
				}
				// A change to either value forces a refresh, because BatchSize visibility depends
				// on both.
				if (entity != m_record || entityVar != m_recordVar)
				{
					TypeDescriptor.Refresh(Component);
					m_record = entity;
					m_recordVar = entityVar;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			NetSuiteDestination.ActionTypes action = (NetSuiteDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
			if (action != m_action)
			{
				m_action = action;
				SetProperty(DtsComponentObject, "DestinationRecord", string.Empty);
			}

			string entity = (string)GetProperty(DtsComponentObject, "DestinationRecord");
			if (entity != m_record)
			{
				m_record = entity;
				// RecordVariable is cleared only when this method is first to record the new
				// record in m_record, and only for a name without a dot.
				if (!m_record.Contains("."))
				{
					SetProperty(DtsComponentObject, "RecordVariable", string.Empty);
				}
			}
			// Read after the possible clear above, so BatchSize is judged on the variable as it
			// now stands.
			m_recordVar = (string)GetProperty(DtsComponentObject, "RecordVariable");
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, "SalesOrder" with an empty RecordVariable shows BatchSize, while
			// setting a variable or choosing "SalesOrder.Item" hides it and shows RecordId.
			ShowProperty("BatchSize", !m_record.Contains(".") && string.IsNullOrEmpty(m_recordVar));
			ShowProperty("RecordId", m_record.Contains("."));
			ShowProperty("RecordVariable", (m_action == NetSuiteDestination.ActionTypes.Insert || m_action == NetSuiteDestination.ActionTypes.Update));
		}
	}
}
