/*
 * Declares one public completion event per web service operation on the SOAP client class,
 * covering vendor, payables document and purchase document calls. Each is a field-like event:
 * callers attach handlers with += and detach them with -=, and only code inside this class can
 * raise it.
 */
namespace WelreRio.Dynamics.Gp.Service {
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// A field-like event stays null until a handler is attached, so any code raising it must
        /// check for null first or a NullReferenceException follows.
        /// </summary>
        public event DeleteVendorAddressCompletedEventHandler DeleteVendorAddressCompleted;
		
		public event GetVendorByKeyCompletedEventHandler GetVendorByKeyCompleted;
		
		public event GetVendorAddressByKeyCompletedEventHandler GetVendorAddressByKeyCompleted;
		
		public event GetVendorListCompletedEventHandler GetVendorListCompleted;
		
		public event GetVendorAddressListCompletedEventHandler GetVendorAddressListCompleted;
		
		public event CreatePayablesInvoiceCompletedEventHandler CreatePayablesInvoiceCompleted;
		
		public event CreatePayablesFinanceChargeCompletedEventHandler CreatePayablesFinanceChargeCompleted;
		
		public event CreatePayablesMiscellaneousChargeCompletedEventHandler CreatePayablesMiscellaneousChargeCompleted;
		
		public event CreatePayablesReturnCompletedEventHandler CreatePayablesReturnCompleted;
		
		public event CreatePayablesCreditMemoCompletedEventHandler CreatePayablesCreditMemoCompleted;
		
		public event GetPayablesInvoiceByKeyCompletedEventHandler GetPayablesInvoiceByKeyCompleted;
		
		public event GetPayablesFinanceChargeByKeyCompletedEventHandler GetPayablesFinanceChargeByKeyCompleted;
		
		public event GetPayablesMiscellaneousChargeByKeyCompletedEventHandler GetPayablesMiscellaneousChargeByKeyCompleted;
		
		public event GetPayablesReturnByKeyCompletedEventHandler GetPayablesReturnByKeyCompleted;
		
		public event GetPayablesCreditMemoByKeyCompletedEventHandler GetPayablesCreditMemoByKeyCompleted;
		
		/// <summary>
		/// The document list event is declared separately from the per-type list events below, so
		/// each can have its own subscribers.
		/// </summary>
		public event GetPayablesDocumentListCompletedEventHandler GetPayablesDocumentListCompleted;
		
		public event GetPayablesInvoiceListCompletedEventHandler GetPayablesInvoiceListCompleted;
		
		public event GetPayablesFinanceChargeListCompletedEventHandler GetPayablesFinanceChargeListCompleted;
		
		public event GetPayablesMiscellaneousChargeListCompletedEventHandler GetPayablesMiscellaneousChargeListCompleted;
		
		public event GetPayablesReturnListCompletedEventHandler GetPayablesReturnListCompleted;
		
		public event GetPayablesCreditMemoListCompletedEventHandler GetPayablesCreditMemoListCompleted;
		
		public event CreatePurchaseOrderCompletedEventHandler CreatePurchaseOrderCompleted;
		
		public event CreatePurchaseReceiptCompletedEventHandler CreatePurchaseReceiptCompleted;
		
		public event CreatePurchaseInvoiceCompletedEventHandler CreatePurchaseInvoiceCompleted;
		
		/// <summary>
		/// The C# compiler generates thread-safe add and remove accessors for field-like events, so
		/// handlers can be attached or detached from several threads at once.
		/// </summary>
		public event UpdatePurchaseOrderCompletedEventHandler UpdatePurchaseOrderCompleted;
    }
}
