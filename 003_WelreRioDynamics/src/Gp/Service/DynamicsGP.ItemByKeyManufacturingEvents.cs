using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public event GetInventoryTransferListCompletedEventHandler GetInventoryTransferListCompleted;

        /// <remarks/>
        public event GetWarehouseByKeyCompletedEventHandler GetWarehouseByKeyCompleted;

        /// <remarks/>
        public event GetItemByKeyCompletedEventHandler GetItemByKeyCompleted;

        /// <remarks/>
        public event GetInventoriedItemByKeyCompletedEventHandler GetInventoriedItemByKeyCompleted;

        /// <remarks/>
        public event GetFeeByKeyCompletedEventHandler GetFeeByKeyCompleted;

        /// <remarks/>
        public event GetServiceByKeyCompletedEventHandler GetServiceByKeyCompleted;

        /// <remarks/>
        public event GetPricingByKeyCompletedEventHandler GetPricingByKeyCompleted;

        /// <remarks/>
        public event GetUofMScheduleByKeyCompletedEventHandler GetUofMScheduleByKeyCompleted;

        /// <remarks/>
        public event GetItemVendorByKeyCompletedEventHandler GetItemVendorByKeyCompleted;

        /// <remarks/>
        public event GetItemWarehouseByKeyCompletedEventHandler GetItemWarehouseByKeyCompleted;

        /// <remarks/>
        public event GetItemCurrencyByKeyCompletedEventHandler GetItemCurrencyByKeyCompleted;

        /// <remarks/>
        public event GetInventoryAdjustmentByKeyCompletedEventHandler GetInventoryAdjustmentByKeyCompleted;

        /// <remarks/>
        public event GetInventoryVarianceByKeyCompletedEventHandler GetInventoryVarianceByKeyCompleted;

        /// <remarks/>
        public event GetInventoryTransferByKeyCompletedEventHandler GetInventoryTransferByKeyCompleted;

        /// <remarks/>
        public event DiscontinueSalesItemCompletedEventHandler DiscontinueSalesItemCompleted;

        /// <remarks/>
        public event CreateWarehouseCompletedEventHandler CreateWarehouseCompleted;

        /// <remarks/>
        public event CreateSalesItemCompletedEventHandler CreateSalesItemCompleted;

        /// <remarks/>
        public event GetChangedUofMScheduleKeyListCompletedEventHandler GetChangedUofMScheduleKeyListCompleted;

        /// <remarks/>
        public event GetChangedPriceLevelKeyListCompletedEventHandler GetChangedPriceLevelKeyListCompleted;

        /// <remarks/>
        public event GetChangedPricingKeyListCompletedEventHandler GetChangedPricingKeyListCompleted;

        /// <remarks/>
        public event GetChangedItemKeyListCompletedEventHandler GetChangedItemKeyListCompleted;

        /// <remarks/>
        public event GetPlannedOrderByKeyCompletedEventHandler GetPlannedOrderByKeyCompleted;

        /// <remarks/>
        public event GetPlannedOrderListCompletedEventHandler GetPlannedOrderListCompleted;

        /// <remarks/>
        public event GetVendorPlannedOrderByKeyCompletedEventHandler GetVendorPlannedOrderByKeyCompleted;

        /// <remarks/>
        public event GetVendorPlannedOrderListCompletedEventHandler GetVendorPlannedOrderListCompleted;

        /// <remarks/>
        public event GetManufacturingOrderByKeyCompletedEventHandler GetManufacturingOrderByKeyCompleted;
    }
}
