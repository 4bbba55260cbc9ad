/*
 * A designer for a Teradata source that shows the Table property or the Statement property
 * according to the InputType setting. InputType is marked to refresh all properties, and Statement
 * gets a text dialog attribute for SQL editing. The designer caches the last InputType it saw. On
 * a component change it refreshes the type descriptor only when the value differs, and
 * PreFilterProperties re-reads the value and sets visibility before the base filtering runs.
 */
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class TdSourceDesigner : BaseComponentDesigner
	{
        /// <summary>
        /// The last InputType seen, compared on each change to decide whether the property list
        /// must be rebuilt.
        /// </summary>
        TeradataSource.InputTypes InputType;
		#region Overrides
		protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
		{
			base.Initialize(dtsComponentMetaData);

			// default properties

			ArrayList _customAttributes = new ArrayList(1);
			// Tells the property grid to re-query every property when InputType is edited.
			_customAttributes.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["InputType"] = _customAttributes;

			// other properties

			_customAttributes = new ArrayList(1);
			_customAttributes.Add(new TextDialogAttribute(Res.TdSource.StatementTitle, null, "SqlCommand"));
			CustomAttributes["Statement"] = _customAttributes;

            // Seeds the cache so the first change event compares against the real starting value.
            InputType = (TeradataSource.InputTypes)GetProperty(dtsComponentMetaData, "InputType");
        }

		protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			// Changes to other components in the designer are ignored.
			if (e.Component == Component)
			{
                TeradataSource.InputTypes newInputType = (TeradataSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
                // Edits that leave InputType unchanged do not trigger a descriptor refresh.
                if (InputType != newInputType) {
					TypeDescriptor.Refresh(Component);
                    InputType = newInputType;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
            // Read again here because a refresh may come from outside OnComponentChanged.
            InputType = (TeradataSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
 			ShowProperties();
			base.PreFilterProperties(properties);
		}
		#endregion

		#region Implementation
		protected void ShowProperties() {
            // Exactly one of Table or Statement is visible, chosen by the input type.
            ShowProperty("Table", InputType == TeradataSource.InputTypes.Table);
            ShowProperty("Statement", InputType == TeradataSource.InputTypes.Statement);
        }
		#endregion
	}
}
