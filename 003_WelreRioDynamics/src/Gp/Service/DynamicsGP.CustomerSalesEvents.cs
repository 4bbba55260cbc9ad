/*
 * Declares the events of a SOAP client proxy derived from SoapHttpClientProtocol. Each event has
 * its own handler delegate type, so a subscriber attaches a method with that type's signature
 * using += and detaches it using -=.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// An event with no subscribers holds null. Each += adds one more handler to the multicast
        /// list, so a handler added twice runs twice when the event is raised.
        /// </summary>
        public event UpdateSalesReturnCompletedEventHandler UpdateSalesReturnCompleted;

        public event UpdateSalesBackorderCompletedEventHandler UpdateSalesBackorderCompleted;

        public event UpdateSalesFulfillmentOrderCompletedEventHandler UpdateSalesFulfillmentOrderCompleted;

        public event UpdateSalesQuoteCompletedEventHandler UpdateSalesQuoteCompleted;

        public event UpdateSalesProcessHoldSetupCompletedEventHandler UpdateSalesProcessHoldSetupCompleted;

        /// <summary>
        /// Each operation has its own event, so a handler attached for one operation is not called
        /// for another.
        /// </summary>
        public event DeleteSalesOrderCompletedEventHandler DeleteSalesOrderCompleted;

        public event DeleteSalesInvoiceCompletedEventHandler DeleteSalesInvoiceCompleted;

        public event DeleteSalesReturnCompletedEventHandler DeleteSalesReturnCompleted;

        public event DeleteSalesBackorderCompletedEventHandler DeleteSalesBackorderCompleted;

        public event DeleteSalesFulfillmentOrderCompletedEventHandler DeleteSalesFulfillmentOrderCompleted;

        /// <summary>
        /// Subscriptions belong to this proxy instance, so a handler attached to one DynamicsGP
        /// object is not called by events on another.
        /// </summary>
        public event CreateCorporateAccountCompletedEventHandler CreateCorporateAccountCompleted;

        public event CreateCustomerCompletedEventHandler CreateCustomerCompleted;

        public event CreateCustomerAddressCompletedEventHandler CreateCustomerAddressCompleted;

        public event UpdateCorporateAccountCompletedEventHandler UpdateCorporateAccountCompleted;

        public event UpdateCustomerCompletedEventHandler UpdateCustomerCompleted;

        public event UpdateCustomerAddressCompletedEventHandler UpdateCustomerAddressCompleted;

        public event DeleteCustomerCompletedEventHandler DeleteCustomerCompleted;

        public event DeleteCustomerAddressCompletedEventHandler DeleteCustomerAddressCompleted;

        public event GetCorporateAccountByKeyCompletedEventHandler GetCorporateAccountByKeyCompleted;

        public event GetCustomerByKeyCompletedEventHandler GetCustomerByKeyCompleted;

        public event GetCustomerAddressByKeyCompletedEventHandler GetCustomerAddressByKeyCompleted;

        public event GetCustomerListCompletedEventHandler GetCustomerListCompleted;

        public event GetCustomerAddressListCompletedEventHandler GetCustomerAddressListCompleted;

        /// <summary>
        /// Only code inside DynamicsGP can raise these field-like events, while outside code can
        /// only add or remove handlers.
        /// </summary>
        public event CreateReceivablesInvoiceCompletedEventHandler CreateReceivablesInvoiceCompleted;

        public event CreateReceivablesDebitMemoCompletedEventHandler CreateReceivablesDebitMemoCompleted;

        public event CreateReceivablesServiceRepairCompletedEventHandler CreateReceivablesServiceRepairCompleted;
    }
}
