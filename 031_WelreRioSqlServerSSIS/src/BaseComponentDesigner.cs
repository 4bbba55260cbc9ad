/*
 * A shared base for component designers. Its helpers read and write custom properties on a
 * component's metadata, and toggle a custom property's visibility in the property grid by adding
 * or removing BrowsableAttribute.No in its CustomAttributes list.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System.Collections;
    using System.ComponentModel;

    /// <summary>
    /// Base component designer
    /// </summary>
    class BaseComponentDesigner : DtsComponentDesigner
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseComponentDesigner()
            : base()
        {
        }

        /// <summary>
        /// Set property value
        /// </summary>
        protected void SetProperty(IDTSComponentMetaData100 dtsComponentMetaData,
            string name, object value)
        {
            // Unlike GetProperty, the lookup result is used without a null check, so the name must
            // exist in the collection.
            PipelineUtils.GetCustomProperty(dtsComponentMetaData.CustomPropertyCollection, name).Value = value;
        }

        /// <summary>
        /// Get property value
        /// </summary>
        protected object GetProperty(IDTSComponentMetaData100 dtsComponentMetaData,
            string name)
        {
            object value = null;

            IDTSCustomProperty100 property = PipelineUtils.GetCustomProperty(dtsComponentMetaData.CustomPropertyCollection, name);
            // A missing property yields null, the same as a property whose value is null.
            if (property != null)
            {
                value = property.Value;
            }

            return value;
        }
        protected object GetProperty(IDTSComponentMetaData100 dtsComponentMetaData,
            string name, object defaultValue)
        {
            // The default replaces null whether the property is missing or holds null; a stored 0
            // or empty string is returned as it is.
            var ret = GetProperty(dtsComponentMetaData, name);
            if (ret == null)
                ret = defaultValue;
            return ret;
        }

        protected void ShowProperty(string strPropertyName, bool show)
        {
            if (CustomAttributes[strPropertyName] == null)
            {
                CustomAttributes[strPropertyName] = new ArrayList();
            }

            ArrayList customAttributeList = (ArrayList)CustomAttributes[strPropertyName];
            // No is added only when absent and removed only when present, so the list holds it at
            // most once and repeated calls with the same flag change nothing.
            int index = customAttributeList.IndexOf(BrowsableAttribute.No);

            if (show)
            {
                if (index != -1)
                {
                    customAttributeList.RemoveAt(index);
                }
            }
            else
            {
                if (index == -1)
                {
                    customAttributeList.Add(BrowsableAttribute.No);
                }
            }
        }
    }
}
