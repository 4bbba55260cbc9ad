using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A destination UI class. Implements the IDtsComponentUI interface.
	/// </summary>
	internal sealed class NavDestinationDesigner : BaseComponentDesigner
	{
		private NavDestination.ActionTypes m_actionType;

		public NavDestinationDesigner()
		{
		}

		// Methods
		protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetadata)
		{
			base.Initialize(dtsComponentMetadata);

            // Add the RefreshPropertiesAttribute to cause properties to be reloaded after the
            // ActionType property is set. This allows the UI to make the component properties
            // visible or invisible depending on the selection.
            ArrayList customAttributes = new ArrayList(1);
            customAttributes.Add(RefreshPropertiesAttribute.All);
            this.CustomAttributes[ "ActionType" ] = customAttributes;

            // Get value of ActionType property.
            this.m_actionType = (NavDestination.ActionTypes)this.GetProperty(dtsComponentMetadata, "ActionType");
		}

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // Only changes to this component are relevant. Change events for other components are
            // ignored.
            if (e.Component == this.Component)
            {
                NavDestination.ActionTypes actionType = (NavDestination.ActionTypes)this.GetProperty(this.DtsComponentObject, "ActionType");

                // Refreshing only when ActionType really changed avoids rebuilding the property
                // grid after every other edit.
                if (m_actionType != actionType)
                {
                    // Refresh the UI property collection if it has changed.

                    TypeDescriptor.Refresh(this.Component);

                    m_actionType = actionType;
                }
            }
        }

		/// <summary>
		/// ActionType is re-read before the base filtering runs, so the visibility reflects the
		/// current value even if no change event was seen.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			// Save the current ActionType value.
            m_actionType = (NavDestination.ActionTypes)this.GetProperty(this.DtsComponentObject, "ActionType");

            // Make the properties visible or invisible according to the ActionType property.
            ShowProperties();

            base.PreFilterProperties(properties);
		}

        /// <summary>
        /// Set the visibility of properties base on the ActionType property value.
        /// </summary>
        protected void ShowProperties()
        {
            // TargetEntity is visible only for Insert and Update. Every other action hides it.
            ShowProperty("TargetEntity", m_actionType == NavDestination.ActionTypes.Create || m_actionType == NavDestination.ActionTypes.Update);
        }
    }
}
