namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private void OnCreateInventoryVarianceOperationCompleted(object arg) {
            if ((this.createInventoryVarianceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createInventoryVarianceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateInventoryTransfer", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateInventoryTransfer(InventoryTransfer inventoryTransfer, Context context, Policy policy) {
            this.Invoke("CreateInventoryTransfer", new object[] {
                        inventoryTransfer,
                        context,
                        policy});
        }

        public void CreateInventoryTransferAsync(InventoryTransfer inventoryTransfer, Context context, Policy policy) {
            this.CreateInventoryTransferAsync(inventoryTransfer, context, policy, null);
        }

        public void CreateInventoryTransferAsync(InventoryTransfer inventoryTransfer, Context context, Policy policy, object userState) {
            if ((this.CreateInventoryTransferOperationCompleted == null)) {
                this.CreateInventoryTransferOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateInventoryTransferOperationCompleted);
            }
            this.InvokeAsync("CreateInventoryTransfer", new object[] {
                        inventoryTransfer,
                        context,
                        policy}, this.CreateInventoryTransferOperationCompleted, userState);
        }
        
        private void OnCreateInventoryTransferOperationCompleted(object arg) {
            if ((this.createInventoryTransferCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createInventoryTransferCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateItemVendor", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateItemVendor(ItemVendor itemVendor, Context context, Policy policy) {
            this.Invoke("UpdateItemVendor", new object[] {
                        itemVendor,
                        context,
                        policy});
        }

        public void UpdateItemVendorAsync(ItemVendor itemVendor, Context context, Policy policy) {
            this.UpdateItemVendorAsync(itemVendor, context, policy, null);
        }

        public void UpdateItemVendorAsync(ItemVendor itemVendor, Context context, Policy policy, object userState) {
            if ((this.UpdateItemVendorOperationCompleted == null)) {
                this.UpdateItemVendorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateItemVendorOperationCompleted);
            }
            this.InvokeAsync("UpdateItemVendor", new object[] {
                        itemVendor,
                        context,
                        policy}, this.UpdateItemVendorOperationCompleted, userState);
        }
        
        private void OnUpdateItemVendorOperationCompleted(object arg) {
            if ((this.updateItemVendorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateItemVendorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetWarehouseList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WarehouseSummary[] GetWarehouseList(WarehouseCriteria criteria, Context context) {
            object[] results = this.Invoke("GetWarehouseList", new object[] {
                        criteria,
                        context});
            return ((WarehouseSummary[])(results[0]));
        }

        public void GetWarehouseListAsync(WarehouseCriteria criteria, Context context) {
            this.GetWarehouseListAsync(criteria, context, null);
        }

        public void GetWarehouseListAsync(WarehouseCriteria criteria, Context context, object userState) {
            if ((this.GetWarehouseListOperationCompleted == null)) {
                this.GetWarehouseListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWarehouseListOperationCompleted);
            }
            this.InvokeAsync("GetWarehouseList", new object[] {
                        criteria,
                        context}, this.GetWarehouseListOperationCompleted, userState);
        }
        
        private void OnGetWarehouseListOperationCompleted(object arg) {
            if ((this.getWarehouseListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getWarehouseListCompleted(this, new GetWarehouseListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemSummary[] GetItemList(ItemCriteria criteria, Context context) {
            object[] results = this.Invoke("GetItemList", new object[] {
                        criteria,
                        context});
            return ((ItemSummary[])(results[0]));
        }

        public void GetItemListAsync(ItemCriteria criteria, Context context) {
            this.GetItemListAsync(criteria, context, null);
        }

        public void GetItemListAsync(ItemCriteria criteria, Context context, object userState) {
            if ((this.GetItemListOperationCompleted == null)) {
                this.GetItemListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemListOperationCompleted);
            }
            this.InvokeAsync("GetItemList", new object[] {
                        criteria,
                        context}, this.GetItemListOperationCompleted, userState);
        }
        
        private void OnGetItemListOperationCompleted(object arg) {
            if ((this.getItemListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemListCompleted(this, new GetItemListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoriedItemList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoriedItemSummary[] GetInventoriedItemList(InventoriedItemCriteria criteria, Context context) {
            object[] results = this.Invoke("GetInventoriedItemList", new object[] {
                        criteria,
                        context});
            return ((InventoriedItemSummary[])(results[0]));
        }

        public void GetInventoriedItemListAsync(InventoriedItemCriteria criteria, Context context) {
            this.GetInventoriedItemListAsync(criteria, context, null);
        }

        public void GetInventoriedItemListAsync(InventoriedItemCriteria criteria, Context context, object userState) {
            if ((this.GetInventoriedItemListOperationCompleted == null)) {
                this.GetInventoriedItemListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoriedItemListOperationCompleted);
            }
            this.InvokeAsync("GetInventoriedItemList", new object[] {
                        criteria,
                        context}, this.GetInventoriedItemListOperationCompleted, userState);
        }
        
        private void OnGetInventoriedItemListOperationCompleted(object arg) {
            if ((this.getInventoriedItemListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getInventoriedItemListCompleted(this, new GetInventoriedItemListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetFeeList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FeeSummary[] GetFeeList(FeeCriteria criteria, Context context) {
            object[] results = this.Invoke("GetFeeList", new object[] {
                        criteria,
                        context});
            return ((FeeSummary[])(results[0]));
        }

        public void GetFeeListAsync(FeeCriteria criteria, Context context) {
            this.GetFeeListAsync(criteria, context, null);
        }

        public void GetFeeListAsync(FeeCriteria criteria, Context context, object userState) {
            if ((this.GetFeeListOperationCompleted == null)) {
                this.GetFeeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFeeListOperationCompleted);
            }
            this.InvokeAsync("GetFeeList", new object[] {
                        criteria,
                        context}, this.GetFeeListOperationCompleted, userState);
        }
        
        private void OnGetFeeListOperationCompleted(object arg) {
            if ((this.getFeeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getFeeListCompleted(this, new GetFeeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceSummary[] GetServiceList(ServiceCriteria criteria, Context context) {
            object[] results = this.Invoke("GetServiceList", new object[] {
                        criteria,
                        context});
            return ((ServiceSummary[])(results[0]));
        }

        public void GetServiceListAsync(ServiceCriteria criteria, Context context) {
            this.GetServiceListAsync(criteria, context, null);
        }

        public void GetServiceListAsync(ServiceCriteria criteria, Context context, object userState) {
            if ((this.GetServiceListOperationCompleted == null)) {
                this.GetServiceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceListOperationCompleted);
            }
            this.InvokeAsync("GetServiceList", new object[] {
                        criteria,
                        context}, this.GetServiceListOperationCompleted, userState);
        }
        
        private void OnGetServiceListOperationCompleted(object arg) {
            if ((this.getServiceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServiceListCompleted(this, new GetServiceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPricingList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PricingSummary[] GetPricingList(PricingCriteria criteria, Context context) {
            object[] results = this.Invoke("GetPricingList", new object[] {
                        criteria,
                        context});
            return ((PricingSummary[])(results[0]));
        }

        public void GetPricingListAsync(PricingCriteria criteria, Context context) {
            this.GetPricingListAsync(criteria, context, null);
        }

        public void GetPricingListAsync(PricingCriteria criteria, Context context, object userState) {
            if ((this.GetPricingListOperationCompleted == null)) {
                this.GetPricingListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPricingListOperationCompleted);
            }
            this.InvokeAsync("GetPricingList", new object[] {
                        criteria,
                        context}, this.GetPricingListOperationCompleted, userState);
        }
        
        private void OnGetPricingListOperationCompleted(object arg) {
            if ((this.getPricingListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPricingListCompleted(this, new GetPricingListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetUofMScheduleList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UofMScheduleSummary[] GetUofMScheduleList(UofMScheduleCriteria criteria, Context context) {
            object[] results = this.Invoke("GetUofMScheduleList", new object[] {
                        criteria,
                        context});
            return ((UofMScheduleSummary[])(results[0]));
        }

        public void GetUofMScheduleListAsync(UofMScheduleCriteria criteria, Context context) {
            this.GetUofMScheduleListAsync(criteria, context, null);
        }

        public void GetUofMScheduleListAsync(UofMScheduleCriteria criteria, Context context, object userState) {
            if ((this.GetUofMScheduleListOperationCompleted == null)) {
                this.GetUofMScheduleListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUofMScheduleListOperationCompleted);
            }
            this.InvokeAsync("GetUofMScheduleList", new object[] {
                        criteria,
                        context}, this.GetUofMScheduleListOperationCompleted, userState);
        }
        
        private void OnGetUofMScheduleListOperationCompleted(object arg) {
            if ((this.getUofMScheduleListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getUofMScheduleListCompleted(this, new GetUofMScheduleListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemVendorList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemVendorSummary[] GetItemVendorList(ItemVendorCriteria criteria, Context context) {
            object[] results = this.Invoke("GetItemVendorList", new object[] {
                        criteria,
                        context});
            return ((ItemVendorSummary[])(results[0]));
        }

        public void GetItemVendorListAsync(ItemVendorCriteria criteria, Context context) {
            this.GetItemVendorListAsync(criteria, context, null);
        }

        public void GetItemVendorListAsync(ItemVendorCriteria criteria, Context context, object userState) {
            if ((this.GetItemVendorListOperationCompleted == null)) {
                this.GetItemVendorListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemVendorListOperationCompleted);
            }
            this.InvokeAsync("GetItemVendorList", new object[] {
                        criteria,
                        context}, this.GetItemVendorListOperationCompleted, userState);
        }
        
        private void OnGetItemVendorListOperationCompleted(object arg) {
            if ((this.getItemVendorListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemVendorListCompleted(this, new GetItemVendorListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemWarehouseList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemWarehouseSummary[] GetItemWarehouseList(ItemWarehouseCriteria criteria, Context context) {
            object[] results = this.Invoke("GetItemWarehouseList", new object[] {
                        criteria,
                        context});
            return ((ItemWarehouseSummary[])(results[0]));
        }

        public void GetItemWarehouseListAsync(ItemWarehouseCriteria criteria, Context context) {
            this.GetItemWarehouseListAsync(criteria, context, null);
        }

        public void GetItemWarehouseListAsync(ItemWarehouseCriteria criteria, Context context, object userState) {
            if ((this.GetItemWarehouseListOperationCompleted == null)) {
                this.GetItemWarehouseListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemWarehouseListOperationCompleted);
            }
            this.InvokeAsync("GetItemWarehouseList", new object[] {
                        criteria,
                        context}, this.GetItemWarehouseListOperationCompleted, userState);
        }
        
        private void OnGetItemWarehouseListOperationCompleted(object arg) {
            if ((this.getItemWarehouseListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemWarehouseListCompleted(this, new GetItemWarehouseListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemCurrencyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemCurrency[] GetItemCurrencyList(ItemCurrencyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetItemCurrencyList", new object[] {
                        criteria,
                        context});
            return ((ItemCurrency[])(results[0]));
        }

        public void GetItemCurrencyListAsync(ItemCurrencyCriteria criteria, Context context) {
            this.GetItemCurrencyListAsync(criteria, context, null);
        }

        public void GetItemCurrencyListAsync(ItemCurrencyCriteria criteria, Context context, object userState) {
            if ((this.GetItemCurrencyListOperationCompleted == null)) {
                this.GetItemCurrencyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemCurrencyListOperationCompleted);
            }
            this.InvokeAsync("GetItemCurrencyList", new object[] {
                        criteria,
                        context}, this.GetItemCurrencyListOperationCompleted, userState);
        }
        
        private void OnGetItemCurrencyListOperationCompleted(object arg) {
            if ((this.getItemCurrencyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemCurrencyListCompleted(this, new GetItemCurrencyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPriceLevelList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PriceLevel[] GetPriceLevelList(PriceLevelCriteria criteria, Context context) {
            object[] results = this.Invoke("GetPriceLevelList", new object[] {
                        criteria,
                        context});
            return ((PriceLevel[])(results[0]));
        }

        public void GetPriceLevelListAsync(PriceLevelCriteria criteria, Context context) {
            this.GetPriceLevelListAsync(criteria, context, null);
        }

        public void GetPriceLevelListAsync(PriceLevelCriteria criteria, Context context, object userState) {
            if ((this.GetPriceLevelListOperationCompleted == null)) {
                this.GetPriceLevelListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPriceLevelListOperationCompleted);
            }
            this.InvokeAsync("GetPriceLevelList", new object[] {
                        criteria,
                        context}, this.GetPriceLevelListOperationCompleted, userState);
        }
        
        private void OnGetPriceLevelListOperationCompleted(object arg) {
            if ((this.getPriceLevelListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPriceLevelListCompleted(this, new GetPriceLevelListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPriceLevelByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PriceLevel GetPriceLevelByKey(PriceLevelKey key, Context context) {
            object[] results = this.Invoke("GetPriceLevelByKey", new object[] {
                        key,
                        context});
            return ((PriceLevel)(results[0]));
        }

        public void GetPriceLevelByKeyAsync(PriceLevelKey key, Context context) {
            this.GetPriceLevelByKeyAsync(key, context, null);
        }

        public void GetPriceLevelByKeyAsync(PriceLevelKey key, Context context, object userState) {
            if ((this.GetPriceLevelByKeyOperationCompleted == null)) {
                this.GetPriceLevelByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPriceLevelByKeyOperationCompleted);
            }
            this.InvokeAsync("GetPriceLevelByKey", new object[] {
                        key,
                        context}, this.GetPriceLevelByKeyOperationCompleted, userState);
        }
        
        private void OnGetPriceLevelByKeyOperationCompleted(object arg) {
            if ((this.getPriceLevelByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getPriceLevelByKeyCompleted(this, new GetPriceLevelByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetItemClassList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ItemClass[] GetItemClassList(ItemClassCriteria criteria, Context context) {
            object[] results = this.Invoke("GetItemClassList", new object[] {
                        criteria,
                        context});
            return ((ItemClass[])(results[0]));
        }

        public void GetItemClassListAsync(ItemClassCriteria criteria, Context context) {
            this.GetItemClassListAsync(criteria, context, null);
        }

        public void GetItemClassListAsync(ItemClassCriteria criteria, Context context, object userState) {
            if ((this.GetItemClassListOperationCompleted == null)) {
                this.GetItemClassListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetItemClassListOperationCompleted);
            }
            this.InvokeAsync("GetItemClassList", new object[] {
                        criteria,
                        context}, this.GetItemClassListOperationCompleted, userState);
        }
        
        private void OnGetItemClassListOperationCompleted(object arg) {
            if ((this.getItemClassListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getItemClassListCompleted(this, new GetItemClassListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryAdjustmentList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryAdjustmentSummary[] GetInventoryAdjustmentList(InventoryAdjustmentCriteria criteria, Context context) {
            object[] results = this.Invoke("GetInventoryAdjustmentList", new object[] {
                        criteria,
                        context});
            return ((InventoryAdjustmentSummary[])(results[0]));
        }

        public void GetInventoryAdjustmentListAsync(InventoryAdjustmentCriteria criteria, Context context) {
            this.GetInventoryAdjustmentListAsync(criteria, context, null);
        }

        public void GetInventoryAdjustmentListAsync(InventoryAdjustmentCriteria criteria, Context context, object userState) {
            if ((this.GetInventoryAdjustmentListOperationCompleted == null)) {
                this.GetInventoryAdjustmentListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryAdjustmentListOperationCompleted);
            }
            this.InvokeAsync("GetInventoryAdjustmentList", new object[] {
                        criteria,
                        context}, this.GetInventoryAdjustmentListOperationCompleted, userState);
        }
        
        private void OnGetInventoryAdjustmentListOperationCompleted(object arg) {
            if ((this.getInventoryAdjustmentListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getInventoryAdjustmentListCompleted(this, new GetInventoryAdjustmentListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryVarianceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryVarianceSummary[] GetInventoryVarianceList(InventoryVarianceCriteria criteria, Context context) {
            object[] results = this.Invoke("GetInventoryVarianceList", new object[] {
                        criteria,
                        context});
            return ((InventoryVarianceSummary[])(results[0]));
        }

        public void GetInventoryVarianceListAsync(InventoryVarianceCriteria criteria, Context context) {
            this.GetInventoryVarianceListAsync(criteria, context, null);
        }

        public void GetInventoryVarianceListAsync(InventoryVarianceCriteria criteria, Context context, object userState) {
            if ((this.GetInventoryVarianceListOperationCompleted == null)) {
                this.GetInventoryVarianceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryVarianceListOperationCompleted);
            }
            this.InvokeAsync("GetInventoryVarianceList", new object[] {
                        criteria,
                        context}, this.GetInventoryVarianceListOperationCompleted, userState);
        }
        
        private void OnGetInventoryVarianceListOperationCompleted(object arg) {
            if ((this.getInventoryVarianceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getInventoryVarianceListCompleted(this, new GetInventoryVarianceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetInventoryTransferList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public InventoryTransferSummary[] GetInventoryTransferList(InventoryTransferCriteria criteria, Context context) {
            object[] results = this.Invoke("GetInventoryTransferList", new object[] {
                        criteria,
                        context});
            return ((InventoryTransferSummary[])(results[0]));
        }

        public void GetInventoryTransferListAsync(InventoryTransferCriteria criteria, Context context) {
            this.GetInventoryTransferListAsync(criteria, context, null);
        }

        public void GetInventoryTransferListAsync(InventoryTransferCriteria criteria, Context context, object userState) {
            if ((this.GetInventoryTransferListOperationCompleted == null)) {
                this.GetInventoryTransferListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetInventoryTransferListOperationCompleted);
            }
            this.InvokeAsync("GetInventoryTransferList", new object[] {
                        criteria,
                        context}, this.GetInventoryTransferListOperationCompleted, userState);
        }
        
        private void OnGetInventoryTransferListOperationCompleted(object arg) {
            if ((this.GetInventoryTransferListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetInventoryTransferListCompleted(this, new GetInventoryTransferListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetWarehouseByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Warehouse GetWarehouseByKey(WarehouseKey key, Context context) {
            object[] results = this.Invoke("GetWarehouseByKey", new object[] {
                        key,
                        context});
            return ((Warehouse)(results[0]));
        }
    }
}
