namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public void GetChangedPricingKeyListAsync(PricingChangedKeyCriteria criteria, Context context, object userState) {
            if ((this.GetChangedPricingKeyListOperationCompleted == null)) {
                this.GetChangedPricingKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedPricingKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedPricingKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedPricingKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedPricingKeyListOperationCompleted(object arg) {
            if ((this.GetChangedPricingKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChangedPricingKeyListCompleted(this, new GetChangedPricingKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedItemKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedItemKey[] GetChangedItemKeyList(ItemChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedItemKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedItemKey[])(results[0]));
        }
        
        public void GetChangedItemKeyListAsync(ItemChangedKeyCriteria criteria, Context context) {
            this.GetChangedItemKeyListAsync(criteria, context, null);
        }
        
        public void GetChangedItemKeyListAsync(ItemChangedKeyCriteria criteria, Context context, object userState) {
            if ((this.GetChangedItemKeyListOperationCompleted == null)) {
                this.GetChangedItemKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedItemKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedItemKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedItemKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedItemKeyListOperationCompleted(object arg) {
            if ((this.GetChangedItemKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetChangedItemKeyListCompleted(this, new GetChangedItemKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPlannedOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PlannedOrder GetPlannedOrderByKey(PlannedOrderKey key, Context context) {
            object[] results = this.Invoke("GetPlannedOrderByKey", new object[] {
                        key,
                        context});
            return ((PlannedOrder)(results[0]));
        }
        
        public void GetPlannedOrderByKeyAsync(PlannedOrderKey key, Context context) {
            this.GetPlannedOrderByKeyAsync(key, context, null);
        }
        
        public void GetPlannedOrderByKeyAsync(PlannedOrderKey key, Context context, object userState) {
            if ((this.GetPlannedOrderByKeyOperationCompleted == null)) {
                this.GetPlannedOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPlannedOrderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetPlannedOrderByKey", new object[] {
                        key,
                        context}, this.GetPlannedOrderByKeyOperationCompleted, userState);
        }
        
        private void OnGetPlannedOrderByKeyOperationCompleted(object arg) {
            if ((this.GetPlannedOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPlannedOrderByKeyCompleted(this, new GetPlannedOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPlannedOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PlannedOrderSummary[] GetPlannedOrderList(PlannedOrderCriteria criteria, Context context) {
            object[] results = this.Invoke("GetPlannedOrderList", new object[] {
                        criteria,
                        context});
            return ((PlannedOrderSummary[])(results[0]));
        }
        
        public void GetPlannedOrderListAsync(PlannedOrderCriteria criteria, Context context) {
            this.GetPlannedOrderListAsync(criteria, context, null);
        }
        
        public void GetPlannedOrderListAsync(PlannedOrderCriteria criteria, Context context, object userState) {
            if ((this.GetPlannedOrderListOperationCompleted == null)) {
                this.GetPlannedOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPlannedOrderListOperationCompleted);
            }
            this.InvokeAsync("GetPlannedOrderList", new object[] {
                        criteria,
                        context}, this.GetPlannedOrderListOperationCompleted, userState);
        }
        
        private void OnGetPlannedOrderListOperationCompleted(object arg) {
            if ((this.GetPlannedOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPlannedOrderListCompleted(this, new GetPlannedOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorPlannedOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorPlannedOrder GetVendorPlannedOrderByKey(PlannedOrderKey key, Context context) {
            object[] results = this.Invoke("GetVendorPlannedOrderByKey", new object[] {
                        key,
                        context});
            return ((VendorPlannedOrder)(results[0]));
        }
        
        public void GetVendorPlannedOrderByKeyAsync(PlannedOrderKey key, Context context) {
            this.GetVendorPlannedOrderByKeyAsync(key, context, null);
        }
        
        public void GetVendorPlannedOrderByKeyAsync(PlannedOrderKey key, Context context, object userState) {
            if ((this.GetVendorPlannedOrderByKeyOperationCompleted == null)) {
                this.GetVendorPlannedOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorPlannedOrderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetVendorPlannedOrderByKey", new object[] {
                        key,
                        context}, this.GetVendorPlannedOrderByKeyOperationCompleted, userState);
        }
        
        private void OnGetVendorPlannedOrderByKeyOperationCompleted(object arg) {
            if ((this.GetVendorPlannedOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVendorPlannedOrderByKeyCompleted(this, new GetVendorPlannedOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorPlannedOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorPlannedOrderSummary[] GetVendorPlannedOrderList(VendorPlannedOrderCriteria criteria, Context context) {
            object[] results = this.Invoke("GetVendorPlannedOrderList", new object[] {
                        criteria,
                        context});
            return ((VendorPlannedOrderSummary[])(results[0]));
        }
        
        public void GetVendorPlannedOrderListAsync(VendorPlannedOrderCriteria criteria, Context context) {
            this.GetVendorPlannedOrderListAsync(criteria, context, null);
        }
        
        public void GetVendorPlannedOrderListAsync(VendorPlannedOrderCriteria criteria, Context context, object userState) {
            if ((this.GetVendorPlannedOrderListOperationCompleted == null)) {
                this.GetVendorPlannedOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorPlannedOrderListOperationCompleted);
            }
            this.InvokeAsync("GetVendorPlannedOrderList", new object[] {
                        criteria,
                        context}, this.GetVendorPlannedOrderListOperationCompleted, userState);
        }
        
        private void OnGetVendorPlannedOrderListOperationCompleted(object arg) {
            if ((this.GetVendorPlannedOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVendorPlannedOrderListCompleted(this, new GetVendorPlannedOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetManufacturingOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ManufacturingOrder GetManufacturingOrderByKey(ManufacturingOrderDocumentKey key, Context context) {
            object[] results = this.Invoke("GetManufacturingOrderByKey", new object[] {
                        key,
                        context});
            return ((ManufacturingOrder)(results[0]));
        }
        
        public void GetManufacturingOrderByKeyAsync(ManufacturingOrderDocumentKey key, Context context) {
            this.GetManufacturingOrderByKeyAsync(key, context, null);
        }
        
        public void GetManufacturingOrderByKeyAsync(ManufacturingOrderDocumentKey key, Context context, object userState) {
            if ((this.GetManufacturingOrderByKeyOperationCompleted == null)) {
                this.GetManufacturingOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetManufacturingOrderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetManufacturingOrderByKey", new object[] {
                        key,
                        context}, this.GetManufacturingOrderByKeyOperationCompleted, userState);
        }
        
        private void OnGetManufacturingOrderByKeyOperationCompleted(object arg) {
            if ((this.GetManufacturingOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetManufacturingOrderByKeyCompleted(this, new GetManufacturingOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetManufacturingOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ManufacturingOrderSummary[] GetManufacturingOrderList(ManufacturingOrderCriteria criteria, Context context) {
            object[] results = this.Invoke("GetManufacturingOrderList", new object[] {
                        criteria,
                        context});
            return ((ManufacturingOrderSummary[])(results[0]));
        }
        
        public void GetManufacturingOrderListAsync(ManufacturingOrderCriteria criteria, Context context) {
            this.GetManufacturingOrderListAsync(criteria, context, null);
        }
        
        public void GetManufacturingOrderListAsync(ManufacturingOrderCriteria criteria, Context context, object userState) {
            if ((this.GetManufacturingOrderListOperationCompleted == null)) {
                this.GetManufacturingOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetManufacturingOrderListOperationCompleted);
            }
            this.InvokeAsync("GetManufacturingOrderList", new object[] {
                        criteria,
                        context}, this.GetManufacturingOrderListOperationCompleted, userState);
        }
        
        private void OnGetManufacturingOrderListOperationCompleted(object arg) {
            if ((this.getManufacturingOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getManufacturingOrderListCompleted(this, new GetManufacturingOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorManufacturingOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorManufacturingOrder GetVendorManufacturingOrderByKey(ManufacturingOrderDocumentKey key, Context context) {
            object[] results = this.Invoke("GetVendorManufacturingOrderByKey", new object[] {
                        key,
                        context});
            return ((VendorManufacturingOrder)(results[0]));
        }
        
        public void GetVendorManufacturingOrderByKeyAsync(ManufacturingOrderDocumentKey key, Context context) {
            this.GetVendorManufacturingOrderByKeyAsync(key, context, null);
        }
        
        public void GetVendorManufacturingOrderByKeyAsync(ManufacturingOrderDocumentKey key, Context context, object userState) {
            if ((this.GetVendorManufacturingOrderByKeyOperationCompleted == null)) {
                this.GetVendorManufacturingOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorManufacturingOrderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetVendorManufacturingOrderByKey", new object[] {
                        key,
                        context}, this.GetVendorManufacturingOrderByKeyOperationCompleted, userState);
        }
        
        private void OnGetVendorManufacturingOrderByKeyOperationCompleted(object arg) {
            if ((this.getVendorManufacturingOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getVendorManufacturingOrderByKeyCompleted(this, new GetVendorManufacturingOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorManufacturingOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorManufacturingOrderSummary[] GetVendorManufacturingOrderList(VendorManufacturingOrderCriteria criteria, Context context) {
            object[] results = this.Invoke("GetVendorManufacturingOrderList", new object[] {
                        criteria,
                        context});
            return ((VendorManufacturingOrderSummary[])(results[0]));
        }
        
        public void GetVendorManufacturingOrderListAsync(VendorManufacturingOrderCriteria criteria, Context context) {
            this.GetVendorManufacturingOrderListAsync(criteria, context, null);
        }
        
        public void GetVendorManufacturingOrderListAsync(VendorManufacturingOrderCriteria criteria, Context context, object userState) {
            if ((this.GetVendorManufacturingOrderListOperationCompleted == null)) {
                this.GetVendorManufacturingOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorManufacturingOrderListOperationCompleted);
            }
            this.InvokeAsync("GetVendorManufacturingOrderList", new object[] {
                        criteria,
                        context}, this.GetVendorManufacturingOrderListOperationCompleted, userState);
        }
        
        private void OnGetVendorManufacturingOrderListOperationCompleted(object arg) {
            if ((this.getVendorManufacturingOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getVendorManufacturingOrderListCompleted(this, new GetVendorManufacturingOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectMiscellaneousLogList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectMiscellaneousLogSummary[] GetProjectMiscellaneousLogList(ProjectMiscellaneousLogCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectMiscellaneousLogList", new object[] {
                        criteria,
                        context});
            return ((ProjectMiscellaneousLogSummary[])(results[0]));
        }
        
        public void GetProjectMiscellaneousLogListAsync(ProjectMiscellaneousLogCriteria criteria, Context context) {
            this.GetProjectMiscellaneousLogListAsync(criteria, context, null);
        }
        
        public void GetProjectMiscellaneousLogListAsync(ProjectMiscellaneousLogCriteria criteria, Context context, object userState) {
            if ((this.GetProjectMiscellaneousLogListOperationCompleted == null)) {
                this.GetProjectMiscellaneousLogListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectMiscellaneousLogListOperationCompleted);
            }
            this.InvokeAsync("GetProjectMiscellaneousLogList", new object[] {
                        criteria,
                        context}, this.GetProjectMiscellaneousLogListOperationCompleted, userState);
        }
        
        private void OnGetProjectMiscellaneousLogListOperationCompleted(object arg) {
            if ((this.getProjectMiscellaneousLogListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectMiscellaneousLogListCompleted(this, new GetProjectMiscellaneousLogListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectBudgetList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectBudgetSummary[] GetProjectBudgetList(ProjectBudgetCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectBudgetList", new object[] {
                        criteria,
                        context});
            return ((ProjectBudgetSummary[])(results[0]));
        }
        
        public void GetProjectBudgetListAsync(ProjectBudgetCriteria criteria, Context context) {
            this.GetProjectBudgetListAsync(criteria, context, null);
        }
        
        public void GetProjectBudgetListAsync(ProjectBudgetCriteria criteria, Context context, object userState) {
            if ((this.GetProjectBudgetListOperationCompleted == null)) {
                this.GetProjectBudgetListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectBudgetListOperationCompleted);
            }
            this.InvokeAsync("GetProjectBudgetList", new object[] {
                        criteria,
                        context}, this.GetProjectBudgetListOperationCompleted, userState);
        }
        
        private void OnGetProjectBudgetListOperationCompleted(object arg) {
            if ((this.getProjectBudgetListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectBudgetListCompleted(this, new GetProjectBudgetListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectChangeOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectChangeOrderSummary[] GetProjectChangeOrderList(ProjectChangeOrderCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectChangeOrderList", new object[] {
                        criteria,
                        context});
            return ((ProjectChangeOrderSummary[])(results[0]));
        }
        
        public void GetProjectChangeOrderListAsync(ProjectChangeOrderCriteria criteria, Context context) {
            this.GetProjectChangeOrderListAsync(criteria, context, null);
        }
        
        public void GetProjectChangeOrderListAsync(ProjectChangeOrderCriteria criteria, Context context, object userState) {
            if ((this.GetProjectChangeOrderListOperationCompleted == null)) {
                this.GetProjectChangeOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectChangeOrderListOperationCompleted);
            }
            this.InvokeAsync("GetProjectChangeOrderList", new object[] {
                        criteria,
                        context}, this.GetProjectChangeOrderListOperationCompleted, userState);
        }
        
        private void OnGetProjectChangeOrderListOperationCompleted(object arg) {
            if ((this.getProjectChangeOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectChangeOrderListCompleted(this, new GetProjectChangeOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectContractList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectContractSummary[] GetProjectContractList(ProjectContractCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectContractList", new object[] {
                        criteria,
                        context});
            return ((ProjectContractSummary[])(results[0]));
        }
        
        public void GetProjectContractListAsync(ProjectContractCriteria criteria, Context context) {
            this.GetProjectContractListAsync(criteria, context, null);
        }
        
        public void GetProjectContractListAsync(ProjectContractCriteria criteria, Context context, object userState) {
            if ((this.GetProjectContractListOperationCompleted == null)) {
                this.GetProjectContractListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectContractListOperationCompleted);
            }
            this.InvokeAsync("GetProjectContractList", new object[] {
                        criteria,
                        context}, this.GetProjectContractListOperationCompleted, userState);
        }
        
        private void OnGetProjectContractListOperationCompleted(object arg) {
            if ((this.getProjectContractListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectContractListCompleted(this, new GetProjectContractListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectSummary[] GetProjectList(ProjectCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectList", new object[] {
                        criteria,
                        context});
            return ((ProjectSummary[])(results[0]));
        }
        
        public void GetProjectListAsync(ProjectCriteria criteria, Context context) {
            this.GetProjectListAsync(criteria, context, null);
        }
        
        public void GetProjectListAsync(ProjectCriteria criteria, Context context, object userState) {
            if ((this.GetProjectListOperationCompleted == null)) {
                this.GetProjectListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectListOperationCompleted);
            }
            this.InvokeAsync("GetProjectList", new object[] {
                        criteria,
                        context}, this.GetProjectListOperationCompleted, userState);
        }
        
        private void OnGetProjectListOperationCompleted(object arg) {
            if ((this.getProjectListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectListCompleted(this, new GetProjectListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectTimesheetList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectTimesheetSummary[] GetProjectTimesheetList(ProjectTimesheetCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectTimesheetList", new object[] {
                        criteria,
                        context});
            return ((ProjectTimesheetSummary[])(results[0]));
        }
        
        public void GetProjectTimesheetListAsync(ProjectTimesheetCriteria criteria, Context context) {
            this.GetProjectTimesheetListAsync(criteria, context, null);
        }
        
        public void GetProjectTimesheetListAsync(ProjectTimesheetCriteria criteria, Context context, object userState) {
            if ((this.GetProjectTimesheetListOperationCompleted == null)) {
                this.GetProjectTimesheetListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectTimesheetListOperationCompleted);
            }
            this.InvokeAsync("GetProjectTimesheetList", new object[] {
                        criteria,
                        context}, this.GetProjectTimesheetListOperationCompleted, userState);
        }
        
        private void OnGetProjectTimesheetListOperationCompleted(object arg) {
            if ((this.getProjectTimesheetListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectTimesheetListCompleted(this, new GetProjectTimesheetListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectEmployeeExpenseList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectEmployeeExpenseSummary[] GetProjectEmployeeExpenseList(ProjectEmployeeExpenseCriteria criteria, Context context) {
            object[] results = this.Invoke("GetProjectEmployeeExpenseList", new object[] {
                        criteria,
                        context});
            return ((ProjectEmployeeExpenseSummary[])(results[0]));
        }
        
        public void GetProjectEmployeeExpenseListAsync(ProjectEmployeeExpenseCriteria criteria, Context context) {
            this.GetProjectEmployeeExpenseListAsync(criteria, context, null);
        }
        
        public void GetProjectEmployeeExpenseListAsync(ProjectEmployeeExpenseCriteria criteria, Context context, object userState) {
            if ((this.GetProjectEmployeeExpenseListOperationCompleted == null)) {
                this.GetProjectEmployeeExpenseListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectEmployeeExpenseListOperationCompleted);
            }
            this.InvokeAsync("GetProjectEmployeeExpenseList", new object[] {
                        criteria,
                        context}, this.GetProjectEmployeeExpenseListOperationCompleted, userState);
        }
        
        private void OnGetProjectEmployeeExpenseListOperationCompleted(object arg) {
            if ((this.getProjectEmployeeExpenseListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getProjectEmployeeExpenseListCompleted(this, new GetProjectEmployeeExpenseListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectMiscellaneousLogByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectMiscellaneousLog GetProjectMiscellaneousLogByKey(ProjectMiscellaneousLogKey key, Context context) {
            object[] results = this.Invoke("GetProjectMiscellaneousLogByKey", new object[] {
                        key,
                        context});
            return ((ProjectMiscellaneousLog)(results[0]));
        }
        
        public void GetProjectMiscellaneousLogByKeyAsync(ProjectMiscellaneousLogKey key, Context context) {
            this.GetProjectMiscellaneousLogByKeyAsync(key, context, null);
        }
        
        public void GetProjectMiscellaneousLogByKeyAsync(ProjectMiscellaneousLogKey key, Context context, object userState) {
            if ((this.GetProjectMiscellaneousLogByKeyOperationCompleted == null)) {
                this.GetProjectMiscellaneousLogByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectMiscellaneousLogByKeyOperationCompleted);
            }
            this.InvokeAsync("GetProjectMiscellaneousLogByKey", new object[] {
                        key,
                        context}, this.GetProjectMiscellaneousLogByKeyOperationCompleted, userState);
        }
    }
}
