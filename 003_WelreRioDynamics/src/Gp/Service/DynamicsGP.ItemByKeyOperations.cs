namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public void GetWarehouseByKeyAsync(WarehouseKey key, Context context) {
            this.GetWarehouseByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetWarehouseByKeyAsync(WarehouseKey key, Context context, object userState) {
            if ((this.GetWarehouseByKeyOperationCompleted == null)) {
                this.GetWarehouseByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWarehouseByKeyOperationCompleted);
            }
            this.InvokeAsync("GetWarehouseByKey", new object[] {
                        key,
                        context}, this.GetWarehouseByKeyOperationCompleted, userState);
        }
        
        private void OnGetWarehouseByKeyOperationCompleted(object arg) {
            if ((this.GetWarehouseByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWarehouseByKeyCompleted(this, new GetWarehouseByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Item GetItemByKey(ItemKey key, Context context) {
            object[] results = this.Invoke("GetItemByKey", new object[] {
                        key,
                        context});
            return ((Item)(results[0]));
        }
        
        /// <remarks/>
        public void GetItemByKeyAsync(ItemKey key, Context context) {
            this.GetItemByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetItemByKeyAsync(ItemKey key, Context context, object userState) {
            if ((this.GetItemByKeyOperationCompleted == null)) {
                this.GetItemByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemByKeyOperationCompleted);
            }
            this.InvokeAsync("GetItemByKey", new object[] {
                        key,
                        context}, this.GetItemByKeyOperationCompleted, userState);
        }
        
        private void OnGetItemByKeyOperationCompleted(object arg) {
            if ((this.GetItemByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetItemByKeyCompleted(this, new GetItemByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoriedItemByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoriedItem GetInventoriedItemByKey(ItemKey key, Context context) {
            object[] results = this.Invoke("GetInventoriedItemByKey", new object[] {
                        key,
                        context});
            return ((InventoriedItem)(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoriedItemByKeyAsync(ItemKey key, Context context) {
            this.GetInventoriedItemByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetInventoriedItemByKeyAsync(ItemKey key, Context context, object userState) {
            if ((this.GetInventoriedItemByKeyOperationCompleted == null)) {
                this.GetInventoriedItemByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoriedItemByKeyOperationCompleted);
            }
            this.InvokeAsync("GetInventoriedItemByKey", new object[] {
                        key,
                        context}, this.GetInventoriedItemByKeyOperationCompleted, userState);
        }
        
        private void OnGetInventoriedItemByKeyOperationCompleted(object arg) {
            if ((this.GetInventoriedItemByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoriedItemByKeyCompleted(this, new GetInventoriedItemByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetFeeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Fee GetFeeByKey(ItemKey key, Context context) {
            object[] results = this.Invoke("GetFeeByKey", new object[] {
                        key,
                        context});
            return ((Fee)(results[0]));
        }
        
        /// <remarks/>
        public void GetFeeByKeyAsync(ItemKey key, Context context) {
            this.GetFeeByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetFeeByKeyAsync(ItemKey key, Context context, object userState) {
            if ((this.GetFeeByKeyOperationCompleted == null)) {
                this.GetFeeByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFeeByKeyOperationCompleted);
            }
            this.InvokeAsync("GetFeeByKey", new object[] {
                        key,
                        context}, this.GetFeeByKeyOperationCompleted, userState);
        }
        
        private void OnGetFeeByKeyOperationCompleted(object arg) {
            if ((this.GetFeeByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFeeByKeyCompleted(this, new GetFeeByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Service GetServiceByKey(ItemKey key, Context context) {
            object[] results = this.Invoke("GetServiceByKey", new object[] {
                        key,
                        context});
            return ((Service)(results[0]));
        }
        
        /// <remarks/>
        public void GetServiceByKeyAsync(ItemKey key, Context context) {
            this.GetServiceByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetServiceByKeyAsync(ItemKey key, Context context, object userState) {
            if ((this.GetServiceByKeyOperationCompleted == null)) {
                this.GetServiceByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceByKeyOperationCompleted);
            }
            this.InvokeAsync("GetServiceByKey", new object[] {
                        key,
                        context}, this.GetServiceByKeyOperationCompleted, userState);
        }
        
        private void OnGetServiceByKeyOperationCompleted(object arg) {
            if ((this.GetServiceByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServiceByKeyCompleted(this, new GetServiceByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPricingByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Pricing GetPricingByKey(PricingKey key, Context context) {
            object[] results = this.Invoke("GetPricingByKey", new object[] {
                        key,
                        context});
            return ((Pricing)(results[0]));
        }
        
        /// <remarks/>
        public void GetPricingByKeyAsync(PricingKey key, Context context) {
            this.GetPricingByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetPricingByKeyAsync(PricingKey key, Context context, object userState) {
            if ((this.GetPricingByKeyOperationCompleted == null)) {
                this.GetPricingByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPricingByKeyOperationCompleted);
            }
            this.InvokeAsync("GetPricingByKey", new object[] {
                        key,
                        context}, this.GetPricingByKeyOperationCompleted, userState);
        }
        
        private void OnGetPricingByKeyOperationCompleted(object arg) {
            if ((this.GetPricingByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPricingByKeyCompleted(this, new GetPricingByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetUofMScheduleByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UofMSchedule GetUofMScheduleByKey(UofMScheduleKey key, Context context) {
            object[] results = this.Invoke("GetUofMScheduleByKey", new object[] {
                        key,
                        context});
            return ((UofMSchedule)(results[0]));
        }
        
        /// <remarks/>
        public void GetUofMScheduleByKeyAsync(UofMScheduleKey key, Context context) {
            this.GetUofMScheduleByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetUofMScheduleByKeyAsync(UofMScheduleKey key, Context context, object userState) {
            if ((this.GetUofMScheduleByKeyOperationCompleted == null)) {
                this.GetUofMScheduleByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUofMScheduleByKeyOperationCompleted);
            }
            this.InvokeAsync("GetUofMScheduleByKey", new object[] {
                        key,
                        context}, this.GetUofMScheduleByKeyOperationCompleted, userState);
        }
        
        private void OnGetUofMScheduleByKeyOperationCompleted(object arg) {
            if ((this.GetUofMScheduleByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUofMScheduleByKeyCompleted(this, new GetUofMScheduleByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemVendorByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemVendor GetItemVendorByKey(ItemVendorKey key, Context context) {
            object[] results = this.Invoke("GetItemVendorByKey", new object[] {
                        key,
                        context});
            return ((ItemVendor)(results[0]));
        }
        
        /// <remarks/>
        public void GetItemVendorByKeyAsync(ItemVendorKey key, Context context) {
            this.GetItemVendorByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetItemVendorByKeyAsync(ItemVendorKey key, Context context, object userState) {
            if ((this.GetItemVendorByKeyOperationCompleted == null)) {
                this.GetItemVendorByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemVendorByKeyOperationCompleted);
            }
            this.InvokeAsync("GetItemVendorByKey", new object[] {
                        key,
                        context}, this.GetItemVendorByKeyOperationCompleted, userState);
        }
        
        private void OnGetItemVendorByKeyOperationCompleted(object arg) {
            if ((this.GetItemVendorByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetItemVendorByKeyCompleted(this, new GetItemVendorByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemWarehouseByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemWarehouse GetItemWarehouseByKey(ItemWarehouseKey key, Context context) {
            object[] results = this.Invoke("GetItemWarehouseByKey", new object[] {
                        key,
                        context});
            return ((ItemWarehouse)(results[0]));
        }
        
        /// <remarks/>
        public void GetItemWarehouseByKeyAsync(ItemWarehouseKey key, Context context) {
            this.GetItemWarehouseByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetItemWarehouseByKeyAsync(ItemWarehouseKey key, Context context, object userState) {
            if ((this.GetItemWarehouseByKeyOperationCompleted == null)) {
                this.GetItemWarehouseByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemWarehouseByKeyOperationCompleted);
            }
            this.InvokeAsync("GetItemWarehouseByKey", new object[] {
                        key,
                        context}, this.GetItemWarehouseByKeyOperationCompleted, userState);
        }
        
        private void OnGetItemWarehouseByKeyOperationCompleted(object arg) {
            if ((this.GetItemWarehouseByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetItemWarehouseByKeyCompleted(this, new GetItemWarehouseByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemCurrencyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemCurrency GetItemCurrencyByKey(ItemCurrencyKey key, Context context) {
            object[] results = this.Invoke("GetItemCurrencyByKey", new object[] {
                        key,
                        context});
            return ((ItemCurrency)(results[0]));
        }
        
        /// <remarks/>
        public void GetItemCurrencyByKeyAsync(ItemCurrencyKey key, Context context) {
            this.GetItemCurrencyByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetItemCurrencyByKeyAsync(ItemCurrencyKey key, Context context, object userState) {
            if ((this.GetItemCurrencyByKeyOperationCompleted == null)) {
                this.GetItemCurrencyByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemCurrencyByKeyOperationCompleted);
            }
            this.InvokeAsync("GetItemCurrencyByKey", new object[] {
                        key,
                        context}, this.GetItemCurrencyByKeyOperationCompleted, userState);
        }
        
        private void OnGetItemCurrencyByKeyOperationCompleted(object arg) {
            if ((this.GetItemCurrencyByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetItemCurrencyByKeyCompleted(this, new GetItemCurrencyByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryAdjustmentByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryAdjustment GetInventoryAdjustmentByKey(InventoryKey key, Context context) {
            object[] results = this.Invoke("GetInventoryAdjustmentByKey", new object[] {
                        key,
                        context});
            return ((InventoryAdjustment)(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryAdjustmentByKeyAsync(InventoryKey key, Context context) {
            this.GetInventoryAdjustmentByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetInventoryAdjustmentByKeyAsync(InventoryKey key, Context context, object userState) {
            if ((this.GetInventoryAdjustmentByKeyOperationCompleted == null)) {
                this.GetInventoryAdjustmentByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryAdjustmentByKeyOperationCompleted);
            }
            this.InvokeAsync("GetInventoryAdjustmentByKey", new object[] {
                        key,
                        context}, this.GetInventoryAdjustmentByKeyOperationCompleted, userState);
        }
        
        private void OnGetInventoryAdjustmentByKeyOperationCompleted(object arg) {
            if ((this.GetInventoryAdjustmentByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryAdjustmentByKeyCompleted(this, new GetInventoryAdjustmentByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryVarianceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryVariance GetInventoryVarianceByKey(InventoryKey key, Context context) {
            object[] results = this.Invoke("GetInventoryVarianceByKey", new object[] {
                        key,
                        context});
            return ((InventoryVariance)(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryVarianceByKeyAsync(InventoryKey key, Context context) {
            this.GetInventoryVarianceByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetInventoryVarianceByKeyAsync(InventoryKey key, Context context, object userState) {
            if ((this.GetInventoryVarianceByKeyOperationCompleted == null)) {
                this.GetInventoryVarianceByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryVarianceByKeyOperationCompleted);
            }
            this.InvokeAsync("GetInventoryVarianceByKey", new object[] {
                        key,
                        context}, this.GetInventoryVarianceByKeyOperationCompleted, userState);
        }
        
        private void OnGetInventoryVarianceByKeyOperationCompleted(object arg) {
            if ((this.GetInventoryVarianceByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryVarianceByKeyCompleted(this, new GetInventoryVarianceByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryTransferByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryTransfer GetInventoryTransferByKey(InventoryKey key, Context context) {
            object[] results = this.Invoke("GetInventoryTransferByKey", new object[] {
                        key,
                        context});
            return ((InventoryTransfer)(results[0]));
        }
        
        /// <remarks/>
        public void GetInventoryTransferByKeyAsync(InventoryKey key, Context context) {
            this.GetInventoryTransferByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetInventoryTransferByKeyAsync(InventoryKey key, Context context, object userState) {
            if ((this.GetInventoryTransferByKeyOperationCompleted == null)) {
                this.GetInventoryTransferByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryTransferByKeyOperationCompleted);
            }
            this.InvokeAsync("GetInventoryTransferByKey", new object[] {
                        key,
                        context}, this.GetInventoryTransferByKeyOperationCompleted, userState);
        }
        
        private void OnGetInventoryTransferByKeyOperationCompleted(object arg) {
            if ((this.GetInventoryTransferByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryTransferByKeyCompleted(this, new GetInventoryTransferByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DiscontinueSalesItem", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DiscontinueSalesItem(ItemKey key, Context context, Policy policy) {
            this.Invoke("DiscontinueSalesItem", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DiscontinueSalesItemAsync(ItemKey key, Context context, Policy policy) {
            this.DiscontinueSalesItemAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void DiscontinueSalesItemAsync(ItemKey key, Context context, Policy policy, object userState) {
            if ((this.DiscontinueSalesItemOperationCompleted == null)) {
                this.DiscontinueSalesItemOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDiscontinueSalesItemOperationCompleted);
            }
            this.InvokeAsync("DiscontinueSalesItem", new object[] {
                        key,
                        context,
                        policy}, this.DiscontinueSalesItemOperationCompleted, userState);
        }
        
        private void OnDiscontinueSalesItemOperationCompleted(object arg) {
            if ((this.DiscontinueSalesItemCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DiscontinueSalesItemCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateWarehouse", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateWarehouse(Warehouse warehouse, Context context, Policy policy) {
            this.Invoke("CreateWarehouse", new object[] {
                        warehouse,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateWarehouseAsync(Warehouse warehouse, Context context, Policy policy) {
            this.CreateWarehouseAsync(warehouse, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateWarehouseAsync(Warehouse warehouse, Context context, Policy policy, object userState) {
            if ((this.CreateWarehouseOperationCompleted == null)) {
                this.CreateWarehouseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateWarehouseOperationCompleted);
            }
            this.InvokeAsync("CreateWarehouse", new object[] {
                        warehouse,
                        context,
                        policy}, this.CreateWarehouseOperationCompleted, userState);
        }
        
        private void OnCreateWarehouseOperationCompleted(object arg) {
            if ((this.CreateWarehouseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateWarehouseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesItem", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesItem(SalesItem salesItem, Context context, Policy policy) {
            this.Invoke("CreateSalesItem", new object[] {
                        salesItem,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesItemAsync(SalesItem salesItem, Context context, Policy policy) {
            this.CreateSalesItemAsync(salesItem, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesItemAsync(SalesItem salesItem, Context context, Policy policy, object userState) {
            if ((this.CreateSalesItemOperationCompleted == null)) {
                this.CreateSalesItemOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesItemOperationCompleted);
            }
            this.InvokeAsync("CreateSalesItem", new object[] {
                        salesItem,
                        context,
                        policy}, this.CreateSalesItemOperationCompleted, userState);
        }
        
        private void OnCreateSalesItemOperationCompleted(object arg) {
            if ((this.CreateSalesItemCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesItemCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedUofMScheduleKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedUofMScheduleKey[] GetChangedUofMScheduleKeyList(UofMScheduleChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedUofMScheduleKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedUofMScheduleKey[])(results[0]));
        }
        
        /// <remarks/>
        public void GetChangedUofMScheduleKeyListAsync(UofMScheduleChangedKeyCriteria criteria, Context context) {
            this.GetChangedUofMScheduleKeyListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetChangedUofMScheduleKeyListAsync(UofMScheduleChangedKeyCriteria criteria, Context context, object userState) {
            if ((this.GetChangedUofMScheduleKeyListOperationCompleted == null)) {
                this.GetChangedUofMScheduleKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedUofMScheduleKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedUofMScheduleKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedUofMScheduleKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedUofMScheduleKeyListOperationCompleted(object arg) {
            if ((this.GetChangedUofMScheduleKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChangedUofMScheduleKeyListCompleted(this, new GetChangedUofMScheduleKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedPriceLevelKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedPriceLevelKey[] GetChangedPriceLevelKeyList(PriceLevelChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedPriceLevelKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedPriceLevelKey[])(results[0]));
        }
        
        /// <remarks/>
        public void GetChangedPriceLevelKeyListAsync(PriceLevelChangedKeyCriteria criteria, Context context) {
            this.GetChangedPriceLevelKeyListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetChangedPriceLevelKeyListAsync(PriceLevelChangedKeyCriteria criteria, Context context, object userState) {
            if ((this.GetChangedPriceLevelKeyListOperationCompleted == null)) {
                this.GetChangedPriceLevelKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedPriceLevelKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedPriceLevelKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedPriceLevelKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedPriceLevelKeyListOperationCompleted(object arg) {
            if ((this.GetChangedPriceLevelKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChangedPriceLevelKeyListCompleted(this, new GetChangedPriceLevelKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedPricingKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedPricingKey[] GetChangedPricingKeyList(PricingChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedPricingKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedPricingKey[])(results[0]));
        }
        
        /// <remarks/>
        public void GetChangedPricingKeyListAsync(PricingChangedKeyCriteria criteria, Context context) {
            this.GetChangedPricingKeyListAsync(criteria, context, null);
        }
    }
}
