/*
 * Client-side proxy methods that send back-office role lookups and role or user assignment
 * requests to the Dynamics GP web service as document-literal, wrapped SOAP calls; the partial
 * class also declares completion events for receivables and sales operations. Each operation has
 * three entry points: a blocking call through Invoke, an Async overload that passes a null user
 * state, and an Async overload that starts InvokeAsync with a cached callback. When an
 * asynchronous call finishes, the matching private On...OperationCompleted method turns the
 * InvokeCompletedEventArgs into typed event arguments and hands them to the stored handler. If no
 * handler is set, the outcome is silently dropped.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event CreateReceivablesFinanceChargeCompletedEventHandler CreateReceivablesFinanceChargeCompleted;
        
        /// <remarks/>
        public event CreateReceivablesWarrantyCompletedEventHandler CreateReceivablesWarrantyCompleted;
        
        /// <remarks/>
        public event CreateReceivablesCreditMemoCompletedEventHandler CreateReceivablesCreditMemoCompleted;
        
        /// <remarks/>
        public event CreateReceivablesReturnCompletedEventHandler CreateReceivablesReturnCompleted;
        
        /// <remarks/>
        public event CreateCashReceiptCompletedEventHandler CreateCashReceiptCompleted;
        
        /// <remarks/>
        public event GetReceivablesInvoiceByKeyCompletedEventHandler GetReceivablesInvoiceByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesDebitMemoByKeyCompletedEventHandler GetReceivablesDebitMemoByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesServiceRepairByKeyCompletedEventHandler GetReceivablesServiceRepairByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesFinanceChargeByKeyCompletedEventHandler GetReceivablesFinanceChargeByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesWarrantyByKeyCompletedEventHandler GetReceivablesWarrantyByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesCreditMemoByKeyCompletedEventHandler GetReceivablesCreditMemoByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesReturnByKeyCompletedEventHandler GetReceivablesReturnByKeyCompleted;
        
        /// <remarks/>
        public event GetCashReceiptByKeyCompletedEventHandler GetCashReceiptByKeyCompleted;
        
        /// <remarks/>
        public event GetCustomerReceivablesSummaryByKeyCompletedEventHandler GetCustomerReceivablesSummaryByKeyCompleted;
        
        /// <remarks/>
        public event GetPostedPayablesVendorPaymentsByKeyCompletedEventHandler GetPostedPayablesVendorPaymentsByKeyCompleted;
        
        /// <remarks/>
        public event GetReceivablesDocumentListCompletedEventHandler GetReceivablesDocumentListCompleted;
        
        /// <remarks/>
        public event GetChangedSalesOrderKeyListCompletedEventHandler GetChangedSalesOrderKeyListCompleted;
        
        /// <remarks/>
        public event GetChangedSalesInvoiceKeyListCompletedEventHandler GetChangedSalesInvoiceKeyListCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBackOfficeRoleList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BackOfficeRole[] GetBackOfficeRoleList(Context context) {
            // The argument array must follow the order of the SOAP message parts, so context is
            // the only element here; a SOAP fault from the service surfaces as an exception from
            // Invoke.
            object[] results = this.Invoke("GetBackOfficeRoleList", new object[] {
                        context});
            // The wrapped response carries its single return value at index 0, which is cast to
            // the role array.
            return ((BackOfficeRole[])(results[0]));
        }
        
        /// <remarks/>
        public void GetBackOfficeRoleListAsync(Context context) {
            // Passing null as userState means the caller cannot tell concurrent calls apart when
            // the completion arrives.
            this.GetBackOfficeRoleListAsync(context, null);
        }
        
        /// <remarks/>
        public void GetBackOfficeRoleListAsync(Context context, object userState) {
            // The SendOrPostCallback delegate is created only on the first asynchronous call and
            // reused by every later call.
            if ((this.GetBackOfficeRoleListOperationCompleted == null)) {
                this.GetBackOfficeRoleListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBackOfficeRoleListOperationCompleted);
            }
            // InvokeAsync returns at once; the outcome, including any error or cancellation,
            // reaches the callback rather than this method.
            this.InvokeAsync("GetBackOfficeRoleList", new object[] {
                        context}, this.GetBackOfficeRoleListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the asynchronous role-list call ends; arg is the InvokeCompletedEventArgs that
        /// InvokeAsync produced.
        /// </summary>
        private void OnGetBackOfficeRoleListOperationCompleted(object arg) {
            // With no handler stored, the results and any error are discarded and nothing is
            // raised.
            if ((this.getBackOfficeRoleListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are copied unchanged, so the handler
                // must check Error before reading the result.
                this.getBackOfficeRoleListCompleted(this, new GetBackOfficeRoleListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBackOfficeRoleByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BackOfficeRole GetBackOfficeRoleByKey(BackOfficeRoleKey backOfficeRoleKey, Context context) {
            // The key comes before the context, matching the parameter order of the service
            // operation.
            object[] results = this.Invoke("GetBackOfficeRoleByKey", new object[] {
                        backOfficeRoleKey,
                        context});
            // The single role returned by the service sits at index 0 of the results.
            return ((BackOfficeRole)(results[0]));
        }
        
        /// <remarks/>
        public void GetBackOfficeRoleByKeyAsync(BackOfficeRoleKey backOfficeRoleKey, Context context) {
            // Forwards with a null user state to the overload that does the work.
            this.GetBackOfficeRoleByKeyAsync(backOfficeRoleKey, context, null);
        }
        
        /// <remarks/>
        public void GetBackOfficeRoleByKeyAsync(BackOfficeRoleKey backOfficeRoleKey, Context context, object userState) {
            // The completion delegate is created lazily, once per proxy instance, and shared by
            // all later GetBackOfficeRoleByKey calls.
            if ((this.GetBackOfficeRoleByKeyOperationCompleted == null)) {
                this.GetBackOfficeRoleByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBackOfficeRoleByKeyOperationCompleted);
            }
            // Both the key and the context are sent, in the same order as in the blocking call.
            this.InvokeAsync("GetBackOfficeRoleByKey", new object[] {
                        backOfficeRoleKey,
                        context}, this.GetBackOfficeRoleByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Converts the raw completion data into GetBackOfficeRoleByKeyCompletedEventArgs for the
        /// stored handler.
        /// </summary>
        private void OnGetBackOfficeRoleByKeyOperationCompleted(object arg) {
            // Without a handler the completion is ignored.
            if ((this.getBackOfficeRoleByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getBackOfficeRoleByKeyCompleted(this, new GetBackOfficeRoleByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateBusinessObjectUserAssignment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateBusinessObjectUserAssignment(BusinessObjectUserAssignment businessObjectUserAssignment, Context context) {
            // The operation has no return value, so the results of Invoke are not read; success is
            // signalled only by the absence of an exception.
            this.Invoke("CreateBusinessObjectUserAssignment", new object[] {
                        businessObjectUserAssignment,
                        context});
        }

        /// <remarks/>
        public void CreateBusinessObjectUserAssignmentAsync(BusinessObjectUserAssignment businessObjectUserAssignment, Context context) {
            // Forwards with a null user state.
            this.CreateBusinessObjectUserAssignmentAsync(businessObjectUserAssignment, context, null);
        }

        /// <remarks/>
        public void CreateBusinessObjectUserAssignmentAsync(BusinessObjectUserAssignment businessObjectUserAssignment, Context context, object userState) {
            // Caches the completion delegate so that repeated calls do not allocate a new one.
            if ((this.CreateBusinessObjectUserAssignmentOperationCompleted == null)) {
                this.CreateBusinessObjectUserAssignmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateBusinessObjectUserAssignmentOperationCompleted);
            }
            // The assignment and the context are passed in the same order as in the blocking call.
            this.InvokeAsync("CreateBusinessObjectUserAssignment", new object[] {
                        businessObjectUserAssignment,
                        context}, this.CreateBusinessObjectUserAssignmentOperationCompleted, userState);
        }

        /// <summary>
        /// Raises the creation outcome for a call that has no return value.
        /// </summary>
        private void OnCreateBusinessObjectUserAssignmentOperationCompleted(object arg) {
            if ((this.createBusinessObjectUserAssignmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A plain AsyncCompletedEventArgs is used because there is no result to carry,
                // only the error, the cancellation flag and the user state.
                this.createBusinessObjectUserAssignmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateBackOfficeRoleAssignment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateBackOfficeRoleAssignment(BackOfficeRoleAssignment backOfficeRoleAssignment, Context context, Policy policy) {
            // The policy goes after the context, as the third message part; this is the only
            // operation here that takes a Policy argument.
            this.Invoke("CreateBackOfficeRoleAssignment", new object[] {
                        backOfficeRoleAssignment,
                        context,
                        policy});
        }

        /// <remarks/>
        public void CreateBackOfficeRoleAssignmentAsync(BackOfficeRoleAssignment backOfficeRoleAssignment, Context context, Policy policy) {
            // Forwards all three arguments with a null user state.
            this.CreateBackOfficeRoleAssignmentAsync(backOfficeRoleAssignment, context, policy, null);
        }

        /// <remarks/>
        public void CreateBackOfficeRoleAssignmentAsync(BackOfficeRoleAssignment backOfficeRoleAssignment, Context context, Policy policy, object userState) {
            // The completion delegate is built on the first call only.
            if ((this.CreateBackOfficeRoleAssignmentOperationCompleted == null)) {
                this.CreateBackOfficeRoleAssignmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateBackOfficeRoleAssignmentOperationCompleted);
            }
            // The argument order here must stay the same as in the blocking
            // CreateBackOfficeRoleAssignment call.
            this.InvokeAsync("CreateBackOfficeRoleAssignment", new object[] {
                        backOfficeRoleAssignment,
                        context,
                        policy}, this.CreateBackOfficeRoleAssignmentOperationCompleted, userState);
        }

        /// <summary>
        /// Completion target for the asynchronous role assignment creation.
        /// </summary>
        private void OnCreateBackOfficeRoleAssignmentOperationCompleted(object arg) {
            if ((this.createBackOfficeRoleAssignmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // As with the other creation call, only the error, the cancellation flag and the
                // user state reach the handler.
                this.createBackOfficeRoleAssignmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

}
