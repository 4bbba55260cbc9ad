/*
 * Design-time support for the source component. It shows the select-command property or the
 * FetchXml property depending on the input-type property. The input type is cached in inputType
 * and re-read on Initialize, on component changes and before properties are filtered. An actual
 * change triggers TypeDescriptor.Refresh so that the property grid asks for the filtered set
 * again.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

    internal sealed class CrmSourceDesigner : BaseComponentDesigner
    {
        private CrmSource.InputTypes inputType;

        public CrmSourceDesigner() { }

        protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            base.Initialize(dtsComponentMetaData);

            ArrayList attributes = new ArrayList(1);
            // RefreshProperties.All on the input type makes the property grid reload every
            // property whenever that value is edited.
            attributes.Add(RefreshPropertiesAttribute.All);
            CustomAttributes[PropertyNameInputType] = attributes;

            inputType = (CrmSource.InputTypes)GetProperty(dtsComponentMetaData, PropertyNameInputType);
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs ea)
        {
            base.OnComponentChanged(sender, ea);

            if (ea.Component == Component)
            {
                CrmSource.InputTypes newInputType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, PropertyNameInputType);

                // The refresh happens only on a real change, so edits to other properties do not
                // rebuild the property list.
                if (inputType != newInputType)
                {
                    TypeDescriptor.Refresh(Component);

                    inputType = newInputType;
                }
            }
        }

		protected override void PreFilterProperties(IDictionary properties)
		{
            // The value is re-read here because filtering can run before OnComponentChanged has
            // seen the latest edit.
            inputType = (CrmSource.InputTypes)GetProperty(DtsComponentObject, PropertyNameInputType);

            ShowProperties();

            base.PreFilterProperties(properties);
		}

        /// <summary>
        /// Each property is visible only for its own input type. Any other input type hides both.
        /// </summary>
        protected void ShowProperties()
		{
            ShowProperty(PropertyNameSelectCommand, inputType == CrmSource.InputTypes.SqlCommand);
            ShowProperty(PropertyNameFetchXml, inputType == CrmSource.InputTypes.FetchXml);
		}
    }
}
