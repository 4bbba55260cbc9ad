using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Property-grid designer that hides the properties that do not apply to the current input type
	/// and transfer mode.
	/// </summary>
	internal sealed class SforceSourceDesigner : BaseComponentDesigner
	{
		private SforceSource.InputTypes inputType;
        private SforceSource.ModeTypes modeType;

		public SforceSourceDesigner()
		{
		}

		protected override void Initialize(IDTSComponentMetaData100 data)
		{
			base.Initialize(data);

			// add refresh handler
            ArrayList list = new ArrayList(1);
			// RefreshProperties.All makes the grid re-query the whole property list whenever the
			// input type changes, so PreFilterProperties runs again and visibility follows the new
			// choice.
			list.Add(RefreshPropertiesAttribute.All);
			CustomAttributes[SforceSource.Consts.InputType] = list;

			// add dynamic editor
            list = new System.Collections.ArrayList(1);
			list.Add(new TextDialogAttribute(Res.SforceSource.StatementTitle, null, WelreRio.Sforce.SelectorBuilder.BuilderName));
            CustomAttributes[SforceSource.Consts.Statement] = list;

            // These cached values are the baseline OnComponentChanged compares against to decide
            // whether a refresh is needed.
            inputType = (SforceSource.InputTypes)GetProperty(data, SforceSource.Consts.InputType);
            modeType = GetModeType(data);
        }
        
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // check if component is changed
            if (e.Component == base.Component)
            {
                // check if mode is changed
                SforceSource.ModeTypes newModeType = GetModeType(base.DtsComponentObject);
                // Refresh only on a real change, because each refresh rebuilds the property list
                // through PreFilterProperties.
                if (modeType != newModeType)
                {
                    // refresh properties
                    TypeDescriptor.Refresh(base.Component);
                    modeType = newModeType;
                }

                // check if input type is changed
                SforceSource.InputTypes newInputType = (SforceSource.InputTypes)GetProperty(base.DtsComponentObject, SforceSource.Consts.InputType);
                if (inputType != newInputType)
                {
                    // refresh properties
                    TypeDescriptor.Refresh(base.Component);
                    inputType = newInputType;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
		{
			// read current properties
            modeType = GetModeType(base.DtsComponentObject);
            inputType = (SforceSource.InputTypes)GetProperty(base.DtsComponentObject, SforceSource.Consts.InputType);

			// customize properties to show
			ShowProperties();
			
			// base implementation
			base.PreFilterProperties(properties);
		}

        protected void ShowProperties()
        {
            // The batch size property is visible only in Regular mode, which matches the general
            // page enabling its batch size box only for Regular.
            ShowProperty(SforceSource.Consts.BatchSize, modeType == SforceSource.ModeTypes.Regular);

            ShowProperty(SforceSource.Consts.Object, inputType == SforceSource.InputTypes.Object);
            ShowProperty(SforceSource.Consts.Statement, inputType == SforceSource.InputTypes.Statement);
            ShowProperty(SforceSource.Consts.Filter, inputType == SforceSource.InputTypes.Object);
        }
        
        private SforceSource.ModeTypes GetModeType(IDTSComponentMetaData100 metaData)
        {
            // Regular is the fallback when the mode property is absent (null), the same default the
            // general page uses.
            SforceSource.ModeTypes modeType = SforceSource.ModeTypes.Regular;
            
            object modeValue = GetProperty(metaData, SforceSource.Consts.Mode);
            if (modeValue != null)
            {
                modeType = (SforceSource.ModeTypes)modeValue;
            }
            
            return modeType;
        }
    }
}
