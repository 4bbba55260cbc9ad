/*
 * Wraps an SSIS runtime property collection so that counting and enumeration see only properties
 * whose names begin with "CompProp." plus one component's name. The filtered list is rebuilt from
 * the wrapped collection when the object is constructed and after each Add. The indexer reads
 * through to the full collection.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public class DtsComponentProperties : Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperties100, IEnumerable
    {
        private IDTSComponentMetaData100 componentMetadata;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperties100 properties;
        /// <summary>
        /// This is a snapshot that is rebuilt only by FilterProperties, so changes made directly to
        /// the wrapped collection appear here only after the next rebuild.
        /// </summary>
        private List<Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperty100> filteredProperties;

        public IEnumerator GetEnumerator() => (IEnumerator)this.filteredProperties.GetEnumerator();

        public DtsComponentProperties(
          IDTSComponentMetaData100 componentMetadata,
          Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperties100 properties)
        {
            this.componentMetadata = componentMetadata;
            this.properties = properties;
            this.FilterProperties();
        }

        public void Add(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperty100 pProperty)
        {
            this.properties.Add(pProperty);
            this.FilterProperties();
        }

        /// <summary>
        /// Lookups go to the whole wrapped collection, so a numeric index counts positions among
        /// all properties, while Count and enumeration cover only the matching ones.
        /// </summary>
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperty100 this[object index] => this.properties[index];

        public int Count => this.filteredProperties.Count;

        private void FilterProperties()
        {
            // For a component named "Sort 1" the prefix is "CompProp.Sort 1". Because the test is
            // a plain StartsWith, names beginning "CompProp.Sort 10" also match.
            string prefix = string.Format("CompProp.{0}", (object)this.componentMetadata.Name);
            // A fresh list is used on each rebuild, so repeated calls never duplicate entries.
            this.filteredProperties = new List<Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperty100>();
            foreach (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProperty100 property in this.properties)
            {
                if (property.Name.StartsWith(prefix))
                    this.filteredProperties.Add(property);
            }
        }
    }
}
