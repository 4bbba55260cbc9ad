namespace WelreRio.Dynamics.Gp.Service {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LegacyDynamicsGP", Namespace="http://tempuri.org/")]
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public event GetSalesQuoteListCompletedEventHandler GetSalesQuoteListCompleted;
        
        public event GetSalesProcessHoldSetupListCompletedEventHandler GetSalesProcessHoldSetupListCompleted;
        
        public event GetSalespersonCommissionsListCompletedEventHandler GetSalespersonCommissionsListCompleted;
        
        public event GetReceivablesInvoiceListCompletedEventHandler GetReceivablesInvoiceListCompleted;
        
        public event GetReceivablesDebitMemoListCompletedEventHandler GetReceivablesDebitMemoListCompleted;
        
        public event GetReceivablesServiceRepairListCompletedEventHandler GetReceivablesServiceRepairListCompleted;
        
        public event GetReceivablesFinanceChargeListCompletedEventHandler GetReceivablesFinanceChargeListCompleted;
        
        public event GetReceivablesWarrantyListCompletedEventHandler GetReceivablesWarrantyListCompleted;
        
        public event GetReceivablesCreditMemoListCompletedEventHandler GetReceivablesCreditMemoListCompleted;
        
        public event GetReceivablesReturnListCompletedEventHandler GetReceivablesReturnListCompleted;
        
        public event GetCashReceiptListCompletedEventHandler GetCashReceiptListCompleted;
        
        public event GetCustomerReceivablesSummaryListCompletedEventHandler GetCustomerReceivablesSummaryListCompleted;
        
        public event GetPostedPayablesVendorPaymentsListCompletedEventHandler GetPostedPayablesVendorPaymentsListCompleted;

        public event VoidReceivablesCreditMemoCompletedEventHandler VoidReceivablesCreditMemoCompleted;
        
        public event VoidReceivablesReturnCompletedEventHandler VoidReceivablesReturnCompleted;
        
        public event VoidCashReceiptCompletedEventHandler VoidCashReceiptCompleted;
        
        public event CreateSalesOrderCompletedEventHandler CreateSalesOrderCompleted;
        
        public event CreateSalesInvoiceCompletedEventHandler CreateSalesInvoiceCompleted;
        
        public event CreateSalesReturnCompletedEventHandler CreateSalesReturnCompleted;
        
        public event CreateSalesBackorderCompletedEventHandler CreateSalesBackorderCompleted;
        
        public event CreateSalesFulfillmentOrderCompletedEventHandler CreateSalesFulfillmentOrderCompleted;
        
        public event CreateSalesQuoteCompletedEventHandler CreateSalesQuoteCompleted;
        
        public event CreateSalesProcessHoldSetupCompletedEventHandler CreateSalesProcessHoldSetupCompleted;
        
        public event UpdateSalesOrderCompletedEventHandler UpdateSalesOrderCompleted;
        
        public event UpdateSalesInvoiceCompletedEventHandler UpdateSalesInvoiceCompleted;
    }
}
