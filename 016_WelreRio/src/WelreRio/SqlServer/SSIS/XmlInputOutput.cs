/*
 * Holds a named input or output definition with its refresh columns and property definitions as
 * plain public lists.
 */
namespace WelreRio.SqlServer.SSIS
{
    using global::System.Collections.Generic;

    internal sealed class XmlInputOutput
    {
        private string name;

        public List<RefreshColumn> Columns;

        public List<PropertyDefinition> Properties;

        public string Name
        {
            get => this.name;
            set => this.name = value;
        }
    }
}
