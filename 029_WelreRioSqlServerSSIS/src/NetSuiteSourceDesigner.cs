using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// NetSuiteSourceDesigner class. Required to show and hide properties.
    /// </summary>
    internal sealed class NetSuiteSourceDesigner : BaseComponentDesigner
    {
        private NetSuiteSource.InputTypes layout;

        public NetSuiteSourceDesigner()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 metaData)
        {
            base.Initialize(metaData);

            ArrayList array = new ArrayList(1);
            // Changing Layout refreshes all properties, so the grid shows the settings for the new
            // mode.
            array.Add(RefreshPropertiesAttribute.All);  //Indicates that all properties are refreshed when the property value is changed.

            //associate the Layout property with the array list
            base.CustomAttributes["Layout"] = array;

            layout = (NetSuiteSource.InputTypes)GetProperty

                (metaData, "Layout");
        }

        protected override void OnComponentChanged(
            object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // Events from other components are ignored.
            if (e.Component == base.Component)
            {
                NetSuiteSource.InputTypes newLayout =
                    (NetSuiteSource.InputTypes)GetProperty
                    (base.DtsComponentObject, "Layout");

                // Refreshing only on a real Layout change avoids rebuilding the property grid on
                // every edit.
                if (layout != newLayout)
                {
                  TypeDescriptor.Refresh(base.Component);
                  layout = newLayout;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // Layout is read again here because the grid may filter before any change event has
            // updated the cached field.
            layout = (NetSuiteSource.InputTypes)GetProperty

                (base.DtsComponentObject, "Layout");

            //Hide only those properties appropriate 

            //to the value of the Layout property.
            ShowProperties();

            base.PreFilterProperties(properties);
        }

        /// <summary>
        /// UserName and NetSuiteSearch are mutually exclusive; each shows only in its own input
        /// mode.
        /// </summary>
        protected void ShowProperties()
        {
            ShowProperty("UserName", layout == NetSuiteSource.InputTypes.UserName);
            ShowProperty("NetSuiteSearch", layout == NetSuiteSource.InputTypes.NetSuiteSearch);
        }
    }
}
