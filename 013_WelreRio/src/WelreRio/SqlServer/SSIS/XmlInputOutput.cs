/*
 * Mutable holder pairing a name with column and property definition lists; Name only wraps a
 * private field, without checks.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class XmlInputOutput
    {
        private string name;
        public List<RefreshColumn> Columns;
        public List<PropertyDefinition> Properties;

        public XmlInputOutput()
        {
        }

        public string Name
        {
            get => name;
            set => name = value;
        }
    }
}
