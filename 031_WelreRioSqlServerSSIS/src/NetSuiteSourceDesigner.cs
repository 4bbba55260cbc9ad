/*
 * Keeps the property grid in step with InputType. Initialize marks InputType with
 * RefreshProperties.All and caches its value. OnComponentChanged compares that cache with the
 * current value and calls TypeDescriptor.Refresh only on a real change. PreFilterProperties then
 * re-reads InputType and toggles Record and SearchXML through ShowProperties before the base
 * filtering runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Shows either Record or SearchXML in the property grid, depending on the current
    /// InputType.
    /// </summary>
    sealed class NetSuiteSourceDesigner : BaseComponentDesigner
    {
        /// <summary>
        /// Last InputType seen, kept so the grid is refreshed only when the value actually changes.
        /// </summary>
        NetSuiteSource.InputTypes inputType;

        public NetSuiteSourceDesigner()
        {

        }

        protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            base.Initialize(dtsComponentMetaData);

            ArrayList attribute = new ArrayList(1);
            attribute.Add(RefreshPropertiesAttribute.All);
            // RefreshProperties.All makes the grid re-query every property after InputType is
            // edited, so a hidden property can appear.
            CustomAttributes["InputType"] = attribute;

            inputType = (NetSuiteSource.InputTypes)GetProperty(dtsComponentMetaData, "InputType");
        }

        protected override void OnComponentChanged(Object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // Changes to other components are ignored.
            if (e.Component == Component)
            {
                NetSuiteSource.InputTypes v = (NetSuiteSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
                if (inputType != v)
                {
                    TypeDescriptor.Refresh(Component);
                    inputType = v;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // InputType is re-read here because a refresh can arrive from outside
            // OnComponentChanged.
            inputType = (NetSuiteSource.InputTypes)GetProperty(DtsComponentObject, "InputType");

            ShowProperties();

            base.PreFilterProperties(properties);
        }

        protected void ShowProperties()
        {
            // If InputType is neither Record nor SearchXML, both properties are hidden.
            ShowProperty("Record", inputType == NetSuiteSource.InputTypes.Record);
            ShowProperty("SearchXML", inputType == NetSuiteSource.InputTypes.SearchXML);
        }
    }
}
