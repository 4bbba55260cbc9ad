/*
 * Shows the AppendErrorTable property at design time only while the OperatorType property is
 * SqlLoad. Initialize marks OperatorType as refreshing all properties and caches its value in
 * m_operType. OnComponentChanged and PreFilterProperties both re-read OperatorType into that
 * cache, and PreFilterProperties then sets AppendErrorTable's visibility before running the base
 * filtering.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel.Design;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Design;

namespace WelreRio.SqlServer.SSIS
{
    class TeradataDestinationDesigner : BaseComponentDesigner
    {

        TeradataDestination.OperatorTypes m_operType;
        protected override void Initialize(IDTSComponentMetaData90 dtsComponentObject)
        {
            base.Initialize(dtsComponentObject);
            ArrayList arRefreshProp = new ArrayList(1);
            arRefreshProp.Add(RefreshPropertiesAttribute.All);
            // RefreshProperties.All makes the property grid requery every property when
            // OperatorType changes, so PreFilterProperties runs again and AppendErrorTable's
            // visibility follows the new value.
            base.CustomAttributes["OperatorType"] = arRefreshProp;
            m_operType = (TeradataDestination.OperatorTypes)GetProperty(dtsComponentObject, "OperatorType");
 
        }
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);
            if (e.Component == base.Component)
            {
                TeradataDestination.OperatorTypes operType = (TeradataDestination.OperatorTypes)GetProperty(DtsComponentObject, "OperatorType");
                if (operType != m_operType)
                {
                    m_operType = operType;
                }
            }
        }

        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            TeradataDestination.OperatorTypes operType = (TeradataDestination.OperatorTypes)GetProperty(DtsComponentObject, "OperatorType");
            if (operType != m_operType)
            {
                m_operType = operType;
            }
            ShowProperies();
            base.PreFilterProperties(properties);
        }
        protected virtual void ShowProperies()
        {
            // For example, with OperatorType SqlLoad, AppendErrorTable is shown; with any other
            // operator type, it is hidden.
            ShowProperty("AppendErrorTable", m_operType == TeradataDestination.OperatorTypes.SqlLoad);

        }
    }

    
}
