/*
 * Gives component designers helpers for reading and writing custom properties on component
 * metadata. It also shows or hides a property in the grid by editing that property's attribute
 * list in CustomAttributes.
 */
using System;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    class BaseComponentDesigner : DtsComponentDesigner
    {
        public BaseComponentDesigner()
        {
        }

        protected void SetProperty(IDTSComponentMetaData100 metaData, string propertyName, object value)
        {
            PipelineUtils.GetCustomProperty(metaData.CustomPropertyCollection, propertyName).Value = value;
        }
	
        /// <summary>
        /// Returns null both when the property is missing and when its value is null.
        /// </summary>
        protected object GetProperty(IDTSComponentMetaData100 metaData, string propertyName)
        {
            object value = null;
            IDTSCustomProperty100 prop = PipelineUtils.GetCustomProperty(metaData.CustomPropertyCollection, propertyName);
            if (prop != null)
            {
                value = prop.Value;
            }
            return value;
        }

        /// <summary>
        /// Both null cases give defaultValue; for example, a missing property with default 0
        /// returns 0.
        /// </summary>
        protected object GetProperty(IDTSComponentMetaData100 metaData, string propertyName, object defaultValue)
        {
            object value = GetProperty(metaData, propertyName);
            if (value == null)
            {
                value = defaultValue;
            }
            return value;
        }

		/// <summary>
		/// Hiding adds BrowsableAttribute.No only if it is absent, and showing removes it if
		/// present, so repeated calls never leave duplicates. The list is created on first use.
		/// </summary>
		protected void ShowProperty(string propertyName, bool visible)
		{
			if(CustomAttributes[propertyName] == null)
				CustomAttributes[propertyName] = new ArrayList();

			var attributes = (ArrayList)CustomAttributes[propertyName];
			var index = attributes.IndexOf(BrowsableAttribute.No);
			if (visible)
			{
				if (index != -1)
					attributes.RemoveAt(index);
			}
			else
			{
				if (index == -1)
					attributes.Add(BrowsableAttribute.No);
			}
		}
	}
}
