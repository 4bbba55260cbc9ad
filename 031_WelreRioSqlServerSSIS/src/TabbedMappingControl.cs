using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Mapping control of one mapping mode (insert, update or where) of the Database Destination.
    /// </summary>
    public class TabbedMappingControl : DataFlowMappingControl
    {
        private DatabaseDestinationMappings.MappingMode _mappingMode;

        public TabbedMappingControl(DatabaseDestinationMappings.MappingMode mappingMode)
            : base(true, true)
        {
            this.MappingMode = mappingMode;
        }

        /// <summary>
        /// The base control generates automatic mappings in every mode (the component has no empty mode).
        /// </summary>
        protected override bool _ShouldGenerateMappings
        {
            get
            {
                return true;
            }
        }

        public DatabaseDestinationMappings.MappingMode MappingMode
        {
            get { return _mappingMode; }
            set { _mappingMode = value; }
        }
        
        /// <summary>
        /// Removes every connection drawn on the mapping surface, whatever the current MappingMode.
        /// </summary>
        public void Clear()
        {
            MappingSurface.Connections.Clear();
        }
    }
}
