/*
 * Controls which CRM source properties the property grid shows: Entity is visible only when
 * InputType is Entity, and FetchXML only when it is FetchXML. Initialize tags InputType with
 * RefreshProperties.All and caches its value. OnComponentChanged refreshes the component's type
 * descriptor when the cached value no longer matches the current one. PreFilterProperties rereads
 * InputType and sets both visibilities before the base class filters the property list.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class CrmSourceDesigner : BaseComponentDesigner
    {
        private CrmSource.InputTypes m_inputType;

        protected override void Initialize(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 dtsComponentObject)
        {
            base.Initialize(dtsComponentObject);

            ArrayList attributes = new ArrayList(1);
            attributes.Add(RefreshPropertiesAttribute.All);
            CustomAttributes["InputType"] = attributes;

            m_inputType = (CrmSource.InputTypes)GetProperty(dtsComponentObject, "InputType");
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            if (e.Component == Component)
            {
                var inputType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
                // Refreshing only on a real change avoids rebuilding the property list for every
                // unrelated edit; the cache is updated after the refresh.
                if (m_inputType != inputType)
                {
                    TypeDescriptor.Refresh(Component);
                    m_inputType = inputType;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            m_inputType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, "InputType");

            ShowProperies();

            base.PreFilterProperties(properties);
        }

        virtual protected void ShowProperies()
        {
            ShowProperty("Entity", m_inputType == CrmSource.InputTypes.Entity);
            ShowProperty("FetchXML", m_inputType == CrmSource.InputTypes.FetchXML);
        }



    }
}
