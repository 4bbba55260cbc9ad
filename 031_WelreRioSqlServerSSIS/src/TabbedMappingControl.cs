/*
 * A DataFlowMappingControl that turns off automatic mapping generation while its MappingMode is
 * EmptyMode. The mode is set in the constructor, can be changed later through the property, and
 * Clear removes all connections from the mapping surface.
 */
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Mapping control that does not generate mappings when working in EmptyMode.
    /// </summary>
    public class TabbedMappingControl : DataFlowMappingControl
    {
        private DatabaseDestinationMappings.MappingMode _mappingMode;

        public TabbedMappingControl(DatabaseDestinationMappings.MappingMode mappingMode)
            : base(true, true)
        {
            this.MappingMode = mappingMode;
        }

        protected override bool _ShouldGenerateMappings
        {
            get
            {
                // The mode is read each time, so a later MappingMode change takes effect.
                return MappingMode != DatabaseDestinationMappings.MappingMode.EmptyMode;
            }
        }

        public DatabaseDestinationMappings.MappingMode MappingMode
        {
            get { return _mappingMode; }
            set { _mappingMode = value; }
        }
        
        public void Clear()
        {
            MappingSurface.Connections.Clear();
        }
    }
}
