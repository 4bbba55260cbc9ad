/*
 * Adjusts the designer's property grid for this source component according to whether its Object
 * name contains a dot. Initialize caches Object, marks it for a full grid refresh and attaches a
 * TextDialogAttribute to QueryXML. OnComponentChanged refreshes the grid when Object differs from
 * the cache. PreFilterProperties re-reads Object before ShowProperies picks what ShowProperty is
 * asked to show.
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
	class QbSourceDesigner : BaseComponentDesigner
	{
		private string m_object = string.Empty;

		protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);
			System.Collections.ArrayList tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["Object"] = tpRefresh;

			// A fresh list is needed here because the previous one is already assigned to Object.
			tpRefresh = new System.Collections.ArrayList(1);
			tpRefresh.Add(new TextDialogAttribute(Res.QbSource.StatementTitle,"ValidateStatement","XML"));
			CustomAttributes["QueryXML"] = tpRefresh;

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
			// Read on every call, so visibility tracks the current value even if no change event
			// updated the cache.
			m_object = (string)GetProperty(DtsComponentObject, "Object");
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			// For example, "Customer" shows BatchSize and QueryXML and hides ObjectKey, while
			// "Customer.Contact" does the reverse.
			ShowProperty("BatchSize", !m_object.Contains("."));
			ShowProperty("QueryXML", !m_object.Contains("."));
			ShowProperty("ObjectKey", m_object.Contains("."));
		}
	}
}
