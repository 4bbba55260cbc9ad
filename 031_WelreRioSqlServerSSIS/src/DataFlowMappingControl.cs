/*
 * Provides a destination-side column mapping control whose titles come from resources. LoadData
 * first runs the base load. Then, only when the mapping surface has no connections and
 * _ShouldGenerateMappings allows it, it generates mappings and refreshes the data.
 */
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    public class DataFlowMappingControl : DataFlowMappingControlLogic
    {
        private Container components;

        public DataFlowMappingControl(bool allowRefresh, bool isBaseDestination) : base(allowRefresh, isBaseDestination)
        {
            InitializeComponent();
            this.DestinationMapping = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.ExternalColumnTitle = Res.DataFlowMappingControlResources.DestinationExternalColumnTitle;
            this.InternalColumnTitle = Res.DataFlowMappingControlResources.DestinationInternalColumnTitle;
            this.ExternalTableTitle = Res.DataFlowMappingControlResources.DestinationExternalTableTitle;
            this.InternalTableTitle = Res.DataFlowMappingControlResources.DestinationInternalTableTitle;
        }


        /// <summary>
        /// Returns true here, but a subclass can override it to turn off automatic mapping
        /// generation.
        /// </summary>
        protected virtual bool _ShouldGenerateMappings => true;


        protected override void LoadData()
        {
            base.LoadData();
            // Any existing connection means the mappings are left as loaded and nothing is
            // generated.
            if (MappingSurface.Connections.Count != 0)
                return;

            if (_ShouldGenerateMappings)
            {
                GenerateMappings(true);
                _RefreshData();
            }
        }
    }
}
