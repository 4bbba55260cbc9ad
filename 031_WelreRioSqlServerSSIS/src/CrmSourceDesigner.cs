/*
 * Design-time helper for the CRM source component that shows one of two query properties in the
 * property grid, depending on the input type. The input-type property is tagged with
 * RefreshPropertiesAttribute.All, so changing it makes the grid re-query the properties. The last
 * seen input type is cached, and TypeDescriptor.Refresh runs only when a component change actually
 * alters it. PreFilterProperties re-reads the type and applies the visibility before the base
 * filtering runs.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class CrmSourceDesigner : BaseComponentDesigner
    {
        /// <summary>
        /// The input type last read from the component; it is compared on each change to avoid
        /// needless refreshes.
        /// </summary>
        CrmSource.InputTypes inputType;

        public CrmSourceDesigner() 
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 metadata)
        {
            base.Initialize(metadata);

            ArrayList alAttributes = new ArrayList(1);
            alAttributes.Add(RefreshPropertiesAttribute.All);
            CustomAttributes[i.S.A.ha(-1439908209)] = alAttributes;
            inputType = (CrmSource.InputTypes)GetProperty(metadata, i.S.A.ha(-1439908209));
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // Changes to other components are ignored.
            if (e.Component == Component)
            {
                CrmSource.InputTypes newType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, i.S.A.ha(-1439908209));
                if (inputType != newType)
                {
                    TypeDescriptor.Refresh(Component);
                    inputType = newType;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            inputType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, i.S.A.ha(-1439908209));

            ShowProperties();

            base.PreFilterProperties(properties);
        }
        
        protected void ShowProperties()
        {
            // Exactly one of these properties is shown for Entity or FetchXML, and both are hidden
            // for any other input type.
            ShowProperty(i.S.A.ha(-1439908193), inputType == CrmSource.InputTypes.Entity);
            ShowProperty(i.S.A.ha(-1439908116), inputType == CrmSource.InputTypes.FetchXML);
        }
    }
}
