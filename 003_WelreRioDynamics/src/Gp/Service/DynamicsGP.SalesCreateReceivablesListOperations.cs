namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Threading;
    using System.Reflection;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private void OnGetReceivablesInvoiceListOperationCompleted(object arg) {
            if ((this.GetReceivablesInvoiceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesInvoiceListCompleted(this, new GetReceivablesInvoiceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesDebitMemoList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesDebitMemoSummary[] GetReceivablesDebitMemoList(ReceivablesDebitMemoCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesDebitMemoList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesDebitMemoSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesDebitMemoListAsync(ReceivablesDebitMemoCriteria criteria, Context context) {
            this.GetReceivablesDebitMemoListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesDebitMemoListAsync(ReceivablesDebitMemoCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesDebitMemoListOperationCompleted == null)) {
                this.GetReceivablesDebitMemoListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesDebitMemoListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesDebitMemoList", new object[] {
                        criteria,
                        context}, this.GetReceivablesDebitMemoListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesDebitMemoListOperationCompleted(object arg) {
            if ((this.GetReceivablesDebitMemoListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesDebitMemoListCompleted(this, new GetReceivablesDebitMemoListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesServiceRepairList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesServiceRepairSummary[] GetReceivablesServiceRepairList(ReceivablesServiceRepairCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesServiceRepairList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesServiceRepairSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesServiceRepairListAsync(ReceivablesServiceRepairCriteria criteria, Context context) {
            this.GetReceivablesServiceRepairListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesServiceRepairListAsync(ReceivablesServiceRepairCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesServiceRepairListOperationCompleted == null)) {
                this.GetReceivablesServiceRepairListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesServiceRepairListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesServiceRepairList", new object[] {
                        criteria,
                        context}, this.GetReceivablesServiceRepairListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesServiceRepairListOperationCompleted(object arg) {
            if ((this.GetReceivablesServiceRepairListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesServiceRepairListCompleted(this, new GetReceivablesServiceRepairListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesFinanceChargeList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesFinanceChargeSummary[] GetReceivablesFinanceChargeList(ReceivablesFinanceChargeCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesFinanceChargeList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesFinanceChargeSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesFinanceChargeListAsync(ReceivablesFinanceChargeCriteria criteria, Context context) {
            this.GetReceivablesFinanceChargeListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesFinanceChargeListAsync(ReceivablesFinanceChargeCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesFinanceChargeListOperationCompleted == null)) {
                this.GetReceivablesFinanceChargeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesFinanceChargeListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesFinanceChargeList", new object[] {
                        criteria,
                        context}, this.GetReceivablesFinanceChargeListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesFinanceChargeListOperationCompleted(object arg) {
            if ((this.GetReceivablesFinanceChargeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesFinanceChargeListCompleted(this, new GetReceivablesFinanceChargeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesWarrantyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesWarrantySummary[] GetReceivablesWarrantyList(ReceivablesWarrantyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesWarrantyList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesWarrantySummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesWarrantyListAsync(ReceivablesWarrantyCriteria criteria, Context context) {
            this.GetReceivablesWarrantyListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesWarrantyListAsync(ReceivablesWarrantyCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesWarrantyListOperationCompleted == null)) {
                this.GetReceivablesWarrantyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesWarrantyListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesWarrantyList", new object[] {
                        criteria,
                        context}, this.GetReceivablesWarrantyListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesWarrantyListOperationCompleted(object arg) {
            if ((this.GetReceivablesWarrantyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesWarrantyListCompleted(this, new GetReceivablesWarrantyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesCreditMemoList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesCreditMemoSummary[] GetReceivablesCreditMemoList(ReceivablesCreditMemoCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesCreditMemoList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesCreditMemoSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesCreditMemoListAsync(ReceivablesCreditMemoCriteria criteria, Context context) {
            this.GetReceivablesCreditMemoListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesCreditMemoListAsync(ReceivablesCreditMemoCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesCreditMemoListOperationCompleted == null)) {
                this.GetReceivablesCreditMemoListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesCreditMemoListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesCreditMemoList", new object[] {
                        criteria,
                        context}, this.GetReceivablesCreditMemoListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesCreditMemoListOperationCompleted(object arg) {
            if ((this.GetReceivablesCreditMemoListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesCreditMemoListCompleted(this, new GetReceivablesCreditMemoListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesReturnList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesReturnSummary[] GetReceivablesReturnList(ReceivablesReturnCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReceivablesReturnList", new object[] {
                        criteria,
                        context});
            return ((ReceivablesReturnSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesReturnListAsync(ReceivablesReturnCriteria criteria, Context context) {
            this.GetReceivablesReturnListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesReturnListAsync(ReceivablesReturnCriteria criteria, Context context, object userState) {
            if ((this.GetReceivablesReturnListOperationCompleted == null)) {
                this.GetReceivablesReturnListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesReturnListOperationCompleted);
            }
            this.InvokeAsync("GetReceivablesReturnList", new object[] {
                        criteria,
                        context}, this.GetReceivablesReturnListOperationCompleted, userState);
        }
        
        private void OnGetReceivablesReturnListOperationCompleted(object arg) {
            if ((this.GetReceivablesReturnListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetReceivablesReturnListCompleted(this, new GetReceivablesReturnListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCashReceiptList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CashReceiptSummary[] GetCashReceiptList(CashReceiptCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCashReceiptList", new object[] {
                        criteria,
                        context});
            return ((CashReceiptSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCashReceiptListAsync(CashReceiptCriteria criteria, Context context) {
            this.GetCashReceiptListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetCashReceiptListAsync(CashReceiptCriteria criteria, Context context, object userState) {
            if ((this.GetCashReceiptListOperationCompleted == null)) {
                this.GetCashReceiptListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCashReceiptListOperationCompleted);
            }
            this.InvokeAsync("GetCashReceiptList", new object[] {
                        criteria,
                        context}, this.GetCashReceiptListOperationCompleted, userState);
        }
        
        private void OnGetCashReceiptListOperationCompleted(object arg) {
            if ((this.GetCashReceiptListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCashReceiptListCompleted(this, new GetCashReceiptListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCustomerReceivablesSummaryList" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerReceivablesSummary[] GetCustomerReceivablesSummaryList(CustomerReceivablesSummaryCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCustomerReceivablesSummaryList", new object[] {
                        criteria,
                        context});
            return ((CustomerReceivablesSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCustomerReceivablesSummaryListAsync(CustomerReceivablesSummaryCriteria criteria, Context context) {
            this.GetCustomerReceivablesSummaryListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetCustomerReceivablesSummaryListAsync(CustomerReceivablesSummaryCriteria criteria, Context context, object userState) {
            if ((this.GetCustomerReceivablesSummaryListOperationCompleted == null)) {
                this.GetCustomerReceivablesSummaryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomerReceivablesSummaryListOperationCompleted);
            }
            this.InvokeAsync("GetCustomerReceivablesSummaryList", new object[] {
                        criteria,
                        context}, this.GetCustomerReceivablesSummaryListOperationCompleted, userState);
        }
        
        private void OnGetCustomerReceivablesSummaryListOperationCompleted(object arg) {
            if ((this.GetCustomerReceivablesSummaryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomerReceivablesSummaryListCompleted(this, new GetCustomerReceivablesSummaryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPostedPayablesVendorPaymentsLis" +
            "t", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PostedPayablesVendorPaymentSummary[] GetPostedPayablesVendorPaymentsList(PostedPayablesVendorPaymentCriteria criteria, Context context) {
            object[] results = this.Invoke("GetPostedPayablesVendorPaymentsList", new object[] {
                        criteria,
                        context});
            return ((PostedPayablesVendorPaymentSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPostedPayablesVendorPaymentsListAsync(PostedPayablesVendorPaymentCriteria criteria, Context context) {
            this.GetPostedPayablesVendorPaymentsListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPostedPayablesVendorPaymentsListAsync(PostedPayablesVendorPaymentCriteria criteria, Context context, object userState) {
            if ((this.GetPostedPayablesVendorPaymentsListOperationCompleted == null)) {
                this.GetPostedPayablesVendorPaymentsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPostedPayablesVendorPaymentsListOperationCompleted);
            }
            this.InvokeAsync("GetPostedPayablesVendorPaymentsList", new object[] {
                        criteria,
                        context}, this.GetPostedPayablesVendorPaymentsListOperationCompleted, userState);
        }
        
        private void OnGetPostedPayablesVendorPaymentsListOperationCompleted(object arg) {
            if ((this.GetPostedPayablesVendorPaymentsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPostedPayablesVendorPaymentsListCompleted(this, new GetPostedPayablesVendorPaymentsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidReceivablesCreditMemo", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidReceivablesCreditMemo(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidReceivablesCreditMemo", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void VoidReceivablesCreditMemoAsync(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.VoidReceivablesCreditMemoAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void VoidReceivablesCreditMemoAsync(ReceivablesDocumentKey key, Context context, Policy policy, object userState) {
            if ((this.VoidReceivablesCreditMemoOperationCompleted == null)) {
                this.VoidReceivablesCreditMemoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVoidReceivablesCreditMemoOperationCompleted);
            }
            this.InvokeAsync("VoidReceivablesCreditMemo", new object[] {
                        key,
                        context,
                        policy}, this.VoidReceivablesCreditMemoOperationCompleted, userState);
        }
        
        private void OnVoidReceivablesCreditMemoOperationCompleted(object arg) {
            if ((this.VoidReceivablesCreditMemoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VoidReceivablesCreditMemoCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidReceivablesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidReceivablesReturn(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidReceivablesReturn", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void VoidReceivablesReturnAsync(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.VoidReceivablesReturnAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void VoidReceivablesReturnAsync(ReceivablesDocumentKey key, Context context, Policy policy, object userState) {
            if ((this.VoidReceivablesReturnOperationCompleted == null)) {
                this.VoidReceivablesReturnOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVoidReceivablesReturnOperationCompleted);
            }
            this.InvokeAsync("VoidReceivablesReturn", new object[] {
                        key,
                        context,
                        policy}, this.VoidReceivablesReturnOperationCompleted, userState);
        }
        
        private void OnVoidReceivablesReturnOperationCompleted(object arg) {
            if ((this.VoidReceivablesReturnCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VoidReceivablesReturnCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidCashReceipt", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidCashReceipt(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidCashReceipt", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void VoidCashReceiptAsync(ReceivablesDocumentKey key, Context context, Policy policy) {
            this.VoidCashReceiptAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void VoidCashReceiptAsync(ReceivablesDocumentKey key, Context context, Policy policy, object userState) {
            if ((this.VoidCashReceiptOperationCompleted == null)) {
                this.VoidCashReceiptOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVoidCashReceiptOperationCompleted);
            }
            this.InvokeAsync("VoidCashReceipt", new object[] {
                        key,
                        context,
                        policy}, this.VoidCashReceiptOperationCompleted, userState);
        }
        
        private void OnVoidCashReceiptOperationCompleted(object arg) {
            if ((this.VoidCashReceiptCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VoidCashReceiptCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesOrder(SalesOrder salesOrder, Context context, Policy policy) {
            this.Invoke("CreateSalesOrder", new object[] {
                        salesOrder,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesOrderAsync(SalesOrder salesOrder, Context context, Policy policy) {
            this.CreateSalesOrderAsync(salesOrder, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesOrderAsync(SalesOrder salesOrder, Context context, Policy policy, object userState) {
            if ((this.CreateSalesOrderOperationCompleted == null)) {
                this.CreateSalesOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesOrderOperationCompleted);
            }
            this.InvokeAsync("CreateSalesOrder", new object[] {
                        salesOrder,
                        context,
                        policy}, this.CreateSalesOrderOperationCompleted, userState);
        }
        
        private void OnCreateSalesOrderOperationCompleted(object arg) {
            if ((this.CreateSalesOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesInvoice(SalesInvoice salesInvoice, Context context, Policy policy) {
            this.Invoke("CreateSalesInvoice", new object[] {
                        salesInvoice,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesInvoiceAsync(SalesInvoice salesInvoice, Context context, Policy policy) {
            this.CreateSalesInvoiceAsync(salesInvoice, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesInvoiceAsync(SalesInvoice salesInvoice, Context context, Policy policy, object userState) {
            if ((this.CreateSalesInvoiceOperationCompleted == null)) {
                this.CreateSalesInvoiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesInvoiceOperationCompleted);
            }
            this.InvokeAsync("CreateSalesInvoice", new object[] {
                        salesInvoice,
                        context,
                        policy}, this.CreateSalesInvoiceOperationCompleted, userState);
        }
        
        private void OnCreateSalesInvoiceOperationCompleted(object arg) {
            if ((this.CreateSalesInvoiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesInvoiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesReturn(SalesReturn salesReturn, Context context, Policy policy) {
            this.Invoke("CreateSalesReturn", new object[] {
                        salesReturn,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesReturnAsync(SalesReturn salesReturn, Context context, Policy policy) {
            this.CreateSalesReturnAsync(salesReturn, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesReturnAsync(SalesReturn salesReturn, Context context, Policy policy, object userState) {
            if ((this.CreateSalesReturnOperationCompleted == null)) {
                this.CreateSalesReturnOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesReturnOperationCompleted);
            }
            this.InvokeAsync("CreateSalesReturn", new object[] {
                        salesReturn,
                        context,
                        policy}, this.CreateSalesReturnOperationCompleted, userState);
        }
        
        private void OnCreateSalesReturnOperationCompleted(object arg) {
            if ((this.CreateSalesReturnCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesReturnCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesBackorder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesBackorder(SalesBackorder salesBackorder, Context context, Policy policy) {
            this.Invoke("CreateSalesBackorder", new object[] {
                        salesBackorder,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesBackorderAsync(SalesBackorder salesBackorder, Context context, Policy policy) {
            this.CreateSalesBackorderAsync(salesBackorder, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesBackorderAsync(SalesBackorder salesBackorder, Context context, Policy policy, object userState) {
            if ((this.CreateSalesBackorderOperationCompleted == null)) {
                this.CreateSalesBackorderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesBackorderOperationCompleted);
            }
            this.InvokeAsync("CreateSalesBackorder", new object[] {
                        salesBackorder,
                        context,
                        policy}, this.CreateSalesBackorderOperationCompleted, userState);
        }
        
        private void OnCreateSalesBackorderOperationCompleted(object arg) {
            if ((this.CreateSalesBackorderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesBackorderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesFulfillmentOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSalesFulfillmentOrder(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy) {
            this.Invoke("CreateSalesFulfillmentOrder", new object[] {
                        salesFulfillmentOrder,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateSalesFulfillmentOrderAsync(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy) {
            this.CreateSalesFulfillmentOrderAsync(salesFulfillmentOrder, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSalesFulfillmentOrderAsync(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy, object userState) {
            if ((this.CreateSalesFulfillmentOrderOperationCompleted == null)) {
                this.CreateSalesFulfillmentOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesFulfillmentOrderOperationCompleted);
            }
            this.InvokeAsync("CreateSalesFulfillmentOrder", new object[] {
                        salesFulfillmentOrder,
                        context,
                        policy}, this.CreateSalesFulfillmentOrderOperationCompleted, userState);
        }
        
        private void OnCreateSalesFulfillmentOrderOperationCompleted(object arg) {
            if ((this.CreateSalesFulfillmentOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateSalesFulfillmentOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
