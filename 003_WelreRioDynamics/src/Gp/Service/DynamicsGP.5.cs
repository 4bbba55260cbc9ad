namespace WelreRio.Dynamics.Gp.Service {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscriptions to this event go through a lock-free retry loop instead of a lock, so
        /// concurrent add and remove calls from different threads never lose a handler. Every other
        /// event in this class repeats the same pattern over its own field.
        /// </summary>
        public event CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompleted;
        
        /// <summary>
        /// Same lock-free add and remove pattern as CreateApplicantWorkHistoryCompleted, over its
        /// own field.
        /// </summary>
        public event UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern, so handlers added from several threads are all
        /// kept.
        /// </summary>
        public event CreateKitCompletedEventHandler CreateKitCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateFeeCompletedEventHandler CreateFeeCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateServiceCompletedEventHandler CreateServiceCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreatePricingCompletedEventHandler CreatePricingCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateItemVendorCompletedEventHandler CreateItemVendorCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event UpdateItemVendorCompletedEventHandler UpdateItemVendorCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetWarehouseListCompletedEventHandler GetWarehouseListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetItemListCompletedEventHandler GetItemListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetFeeListCompletedEventHandler GetFeeListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetServiceListCompletedEventHandler GetServiceListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetPricingListCompletedEventHandler GetPricingListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetItemVendorListCompletedEventHandler GetItemVendorListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetPriceLevelListCompletedEventHandler GetPriceLevelListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetItemClassListCompletedEventHandler GetItemClassListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompleted;
        
        /// <summary>
        /// Same lock-free subscription pattern over its own field.
        /// </summary>
        public event GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompleted;
    }
}
