/*
 * Design-time helper for SforceSource that shows either Object or Statement, depending on the
 * InputType custom property. A property is hidden by putting BrowsableAttribute.No in its
 * CustomAttributes list and shown by removing it. PreFilterProperties recomputes this each time,
 * and a change of InputType calls TypeDescriptor.Refresh so the grid asks again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using COMTypes = System.Runtime.InteropServices.ComTypes;
using Microsoft.DataTransformationServices.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	class SforceSourceDesigner : DtsComponentDesigner
	{
		SforceSource.InputTypes m_inputType;

		/// <summary>
		/// InputType gets RefreshProperties.All, and Statement gets a SQL text dialog. The current
		/// input type is cached for comparison.
		/// </summary>
		protected override void Initialize(IDTSComponentMetaData100 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			ArrayList al = new ArrayList(1);
			al.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["InputType"] = al;

			al = new ArrayList(1);
			al.Add(new TextDialogAttribute(Res.SforceSource.StatementTitle, null, "SQL"));
			CustomAttributes["Statement"] = al;

			m_inputType = (SforceSource.InputTypes)_GetProperty(dtsComponentObject, "InputType");
		}

		/// <summary>
		/// Only changes to this component count. The refresh runs only when InputType differs from
		/// the cached value, so other edits do not rebuild the property list.
		/// </summary>
		protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			if (e.Component == Component)
			{
				// Refresh properties if input type has been changed
				SforceSource.InputTypes inputType = (SforceSource.InputTypes)_GetProperty(DtsComponentObject, "InputType");
				if (m_inputType != inputType)
				{
					TypeDescriptor.Refresh(Component);
					m_inputType = inputType;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			m_inputType = (SforceSource.InputTypes)_GetProperty(DtsComponentObject, "InputType");
			ShowProperies();
			base.PreFilterProperties(properties);
		}

		/// <summary>
		/// Example: UseTable shows Object and hides Statement, and UseSQLQuery does the reverse.
		/// Any other value hides both.
		/// </summary>
		protected virtual void ShowProperies()
		{
			_ShowProperty("Object", m_inputType == SforceSource.InputTypes.UseTable);
			_ShowProperty("Statement", m_inputType == SforceSource.InputTypes.UseSQLQuery);
		}

		object _GetProperty(IDTSComponentMetaData100 componentMetadata, string propertyName)
		{
			IDTSCustomProperty100 customProperty = PipelineUtils.GetCustomProperty(componentMetadata.CustomPropertyCollection, propertyName);
			return customProperty.Value;
		}

		/// <summary>
		/// Creates a missing list first. BrowsableAttribute.No is added only when absent and
		/// removed only when present, so repeated calls with the same flag change nothing.
		/// </summary>
		protected void _ShowProperty(string propertyName, bool show)
		{
			if (CustomAttributes[propertyName] == null)
				CustomAttributes[propertyName] = new ArrayList();

			ArrayList al = (ArrayList)(CustomAttributes[propertyName]);
			int i = al.IndexOf(BrowsableAttribute.No);

			if (show)
			{
				if (i != -1)
					al.RemoveAt(i);
			}
			else
			{
				if (i == -1)
					al.Add(BrowsableAttribute.No);
			}
		}
	}
}
