/*
 * Keeps the design-time property grid in step with the component's InputType setting. Initialize
 * caches the stored value, makes InputType changes refresh the whole grid, and gives Statement a
 * text-dialog editor. Change events compare the cache with the stored value and refresh the
 * descriptors only when they differ. Property filtering shows either Table or Statement, never
 * both.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

using WelreRio.SqlServer.SSIS.Attributes;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal class TdSourceDesigner : BaseComponentDesigner
	{
		private TeradataSource.InputTypes m_inputType;

		protected override void Initialize(IDTSComponentMetaData100 dtsComponentObject)
		{
			base.Initialize(dtsComponentObject);

			System.Collections.ArrayList attributes;

			attributes = new System.Collections.ArrayList(1);
			attributes.Add(RefreshPropertiesAttribute.All);
			this.CustomAttributes["InputType"] = attributes;

			attributes = new System.Collections.ArrayList(1);
            attributes.Add(new TextDialogAttribute(Res.TdSource.StatementTitle, null, "SQL"));
			this.CustomAttributes["Statement"] = attributes;

			m_inputType = (TeradataSource.InputTypes)GetProperty(dtsComponentObject, "InputType");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);

			if (e.Component == this.Component)
			{
				TeradataSource.InputTypes inputType = (TeradataSource.InputTypes)GetProperty(this.DtsComponentObject, "InputType");

				if (m_inputType != inputType)
				{
					// Refreshing only on an actual change avoids rebuilding the grid for every
					// unrelated edit to the component.
					TypeDescriptor.Refresh(this.Component);
					m_inputType = inputType;
				}
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties)
		{
			// The stored value is read again rather than taken from the cache, so visibility
			// always follows the component's current InputType.
			m_inputType = (TeradataSource.InputTypes)GetProperty(this.DtsComponentObject, "InputType");

			ShowProperies();

			base.PreFilterProperties(properties);
		}

		protected virtual void ShowProperies()
		{
			ShowProperty("Table", m_inputType == TeradataSource.InputTypes.Table);
			ShowProperty("Statement", m_inputType == TeradataSource.InputTypes.Statement);
		}
	}
}
