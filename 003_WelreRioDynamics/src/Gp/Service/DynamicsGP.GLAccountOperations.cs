/*
 * Calls remote SOAP operations for general-ledger accounts, general-ledger transactions and one
 * skill-set delete, each in a blocking form and an event-based asynchronous form. A blocking
 * method packs its arguments into an object array in the order of the service's wrapped request
 * and hands it to the base class Invoke. Query methods then cast the first element of the returned
 * array to the declared type. An Async method creates one SendOrPostCallback per operation on
 * first use, caches it, and starts InvokeAsync with it and the caller's userState. When the call
 * ends, the matching private On...Completed method unpacks the InvokeCompletedEventArgs and raises
 * that operation's completion handler, adding Results for operations that return data.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Threading;

namespace WelreRio.Dynamics.Gp.Service {
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Completion callback for the create-posting-account call, run by the base class when that
        /// asynchronous request ends. The operation returns nothing, so only Error, Cancelled and
        /// UserState are forwarded, wrapped in a plain AsyncCompletedEventArgs.
        /// </summary>
        private void OnCreateGLPostingAccountOperationCompleted(object arg) {
            // The handler is checked when the call finishes, not when it starts, so a handler
            // attached while the request is in flight still gets the outcome. If none is attached,
            // the outcome and any Error are dropped without trace.
            if ((this.CreateGLPostingAccountCompleted != null)) {
                // The base class passes an InvokeCompletedEventArgs to callbacks registered
                // through InvokeAsync, so this cast matches how the callback is wired.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error carries the SOAP fault or transport failure that the blocking form would
                // have thrown. Nothing is rethrown here, so handlers must test Error and Cancelled
                // before trusting the call.
                this.CreateGLPostingAccountCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateGLUnitAccount", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateGLUnitAccount(GLUnitAccount unitAccount, Context context, Policy policy) {
            // Sends the request and blocks until the reply arrives. The array order unitAccount,
            // context, policy must match the service's wrapped request, because Invoke serializes
            // the array by position. The returned array is discarded because the operation has no
            // result. Success is signalled only by Invoke returning without throwing.
            this.Invoke("CreateGLUnitAccount", new object[] {
                        unitAccount,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateGLUnitAccountAsync(GLUnitAccount unitAccount, Context context, Policy policy) {
            // Passes a null userState. The base class tracks outstanding calls by their state
            // object, so starting a second call this way before the first ends is rejected. Use
            // the four-argument overload with a distinct userState to run calls side by side.
            this.CreateGLUnitAccountAsync(unitAccount, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateGLUnitAccountAsync(GLUnitAccount unitAccount, Context context, Policy policy, object userState) {
            // The delegate is built on the first asynchronous call and cached, so later calls
            // reuse the same instance instead of allocating a new one.
            if ((this.CreateGLUnitAccountOperationCompleted == null)) {
                this.CreateGLUnitAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGLUnitAccountOperationCompleted);
            }
            // Returns at once. The base class captures the caller's synchronization context, so
            // OnCreateGLUnitAccountOperationCompleted runs on that context (for example a UI
            // thread) once the reply or failure arrives, with userState handed back unchanged.
            this.InvokeAsync("CreateGLUnitAccount", new object[] {
                        unitAccount,
                        context,
                        policy}, this.CreateGLUnitAccountOperationCompleted, userState);
        }

        /// <summary>
        /// Relays the end of an asynchronous CreateGLUnitAccount call to the handler stored in
        /// createGLUnitAccountCompleted, with this proxy as the sender.
        /// </summary>
        private void OnCreateGLUnitAccountOperationCompleted(object arg) {
            // With no handler attached, the completion, including a failure, is ignored.
            if ((this.createGLUnitAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // No Results are read, because the create operation returns nothing.
                this.createGLUnitAccountCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateGLVariableAllocationAccount", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateGLVariableAllocationAccount(GLVariableAllocationAccount variableAllocationAccount, Context context, Policy policy) {
            // Blocking create for a variable-allocation account. The object array mirrors the
            // parameter list in order, and any returned array is ignored.
            this.Invoke("CreateGLVariableAllocationAccount", new object[] {
                        variableAllocationAccount,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateGLVariableAllocationAccountAsync(GLVariableAllocationAccount variableAllocationAccount, Context context, Policy policy) {
            // Forwards with a null userState, so only one such call may be outstanding at a time
            // unless callers supply their own state.
            this.CreateGLVariableAllocationAccountAsync(variableAllocationAccount, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateGLVariableAllocationAccountAsync(GLVariableAllocationAccount variableAllocationAccount, Context context, Policy policy, object userState) {
            // Creates the shared callback only once, the first time an asynchronous
            // variable-allocation create is started.
            if ((this.CreateGLVariableAllocationAccountOperationCompleted == null)) {
                this.CreateGLVariableAllocationAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGLVariableAllocationAccountOperationCompleted);
            }
            // The callback and userState travel with the request, and the base class hands
            // userState back in the completion arguments so callers can match replies to requests.
            this.InvokeAsync("CreateGLVariableAllocationAccount", new object[] {
                        variableAllocationAccount,
                        context,
                        policy}, this.CreateGLVariableAllocationAccountOperationCompleted, userState);
        }

        /// <summary>
        /// Completion relay for the variable-allocation create. Like the other void operations, it
        /// reports only error, cancellation and state.
        /// </summary>
        private void OnCreateGLVariableAllocationAccountOperationCompleted(object arg) {
            // The handler is read at completion time, so detaching it before the reply arrives
            // suppresses the notification.
            if ((this.createGLVariableAllocationAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Cancelled is true when the call was cancelled through the base class using this
                // call's userState. In that case the handler still fires and should not treat the
                // outcome as success.
                this.createGLVariableAllocationAccountCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLTransactionList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLTransactionSummary[] GetGLTransactionList(GLTransactionCriteria criteria, Context context) {
            // With the Wrapped style, criteria and context become children of one request element,
            // and the response's children come back in order. For example, sending object[] {
            // criteria, context } gets back object[] { summaries }, so index 0 holds the list.
            object[] results = this.Invoke("GetGLTransactionList", new object[] {
                        criteria,
                        context});
            // A deserialized element of another type makes this cast throw InvalidCastException. A
            // null element casts to null and is returned as is, so callers should handle null as
            // well as an empty array.
            return ((GLTransactionSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLTransactionListAsync(GLTransactionCriteria criteria, Context context) {
            // Null userState overload for the transaction-list query.
            this.GetGLTransactionListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLTransactionListAsync(GLTransactionCriteria criteria, Context context, object userState) {
            // Lazily caches the transaction-list callback on the first asynchronous call.
            if ((this.GetGLTransactionListOperationCompleted == null)) {
                this.GetGLTransactionListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLTransactionListOperationCompleted);
            }
            // The criteria and context array has the same order as the blocking call, so both
            // forms send the same request body.
            this.InvokeAsync("GetGLTransactionList", new object[] {
                        criteria,
                        context}, this.GetGLTransactionListOperationCompleted, userState);
        }

        /// <summary>
        /// Unlike the void relays, this one hands the whole Results array to a typed event-args
        /// object. The list sits at index 0, as in the blocking form.
        /// </summary>
        private void OnGetGLTransactionListOperationCompleted(object arg) {
            // No handler means the returned list is discarded along with any error.
            if ((this.getGLTransactionListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error is passed alongside Results, so a failed call still produces event args.
                // The typed result should only be used after checking Error.
                this.getGLTransactionListCompleted(this, new GetGLTransactionListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLAccountCategoryList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLAccountCategory[] GetGLAccountCategoryList(Context context) {
            // This operation takes only context, so the request array has one element. The account
            // categories come back as the first response element.
            object[] results = this.Invoke("GetGLAccountCategoryList", new object[] {
                        context});
            // Same cast rule as the other list queries: a wrong element type throws, and null is
            // returned unchanged.
            return ((GLAccountCategory[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLAccountCategoryListAsync(Context context) {
            // Null userState overload, subject to the same one-outstanding-call rule.
            this.GetGLAccountCategoryListAsync(context, null);
        }
        
        /// <remarks/>
        public void GetGLAccountCategoryListAsync(Context context, object userState) {
            // The category-list callback is created once and reused by every later asynchronous
            // category query.
            if ((this.GetGLAccountCategoryListOperationCompleted == null)) {
                this.GetGLAccountCategoryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLAccountCategoryListOperationCompleted);
            }
            // Sends only context, matching the single-parameter blocking form.
            this.InvokeAsync("GetGLAccountCategoryList", new object[] {
                        context}, this.GetGLAccountCategoryListOperationCompleted, userState);
        }

        /// <summary>
        /// Delivers the category list to the handler through
        /// GetGLAccountCategoryListCompletedEventArgs built from the raw Results array.
        /// </summary>
        private void OnGetGLAccountCategoryListOperationCompleted(object arg) {
            if ((this.getGLAccountCategoryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are forwarded together, and nothing is
                // unpacked here.
                this.getGLAccountCategoryListCompleted(this, new GetGLAccountCategoryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLPostingAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLPostingAccountSummary[] GetGLPostingAccountList(GLPostingAccountCriteria criteria, Context context) {
            // Blocking posting-account list query. The request array order criteria, context is
            // fixed by the wrapped request element.
            object[] results = this.Invoke("GetGLPostingAccountList", new object[] {
                        criteria,
                        context});
            // Index 0 of the response holds the posting-account summaries. Other indices would
            // hold out parameters, and this operation declares none.
            return ((GLPostingAccountSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLPostingAccountListAsync(GLPostingAccountCriteria criteria, Context context) {
            // Uses null as the state object for the posting-account list query.
            this.GetGLPostingAccountListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLPostingAccountListAsync(GLPostingAccountCriteria criteria, Context context, object userState) {
            // One cached callback serves all asynchronous posting-account list calls on this proxy
            // instance.
            if ((this.GetGLPostingAccountListOperationCompleted == null)) {
                this.GetGLPostingAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLPostingAccountListOperationCompleted);
            }
            // Returns immediately, and the outcome arrives later through
            // OnGetGLPostingAccountListOperationCompleted.
            this.InvokeAsync("GetGLPostingAccountList", new object[] {
                        criteria,
                        context}, this.GetGLPostingAccountListOperationCompleted, userState);
        }

        /// <summary>
        /// Wraps the posting-account list reply for the handler, keeping Results raw so the
        /// event-args object controls how it is exposed.
        /// </summary>
        private void OnGetGLPostingAccountListOperationCompleted(object arg) {
            // The completion is silently skipped when no handler is set.
            if ((this.getGLPostingAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLPostingAccountListCompleted(this, new GetGLPostingAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLUnitAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLUnitAccountSummary[] GetGLUnitAccountList(GLUnitAccountCriteria criteria, Context context) {
            // Blocking unit-account list query with the usual criteria-then-context request order.
            object[] results = this.Invoke("GetGLUnitAccountList", new object[] {
                        criteria,
                        context});
            // Casts the first response element to the unit-account summary array, and null passes
            // through unchanged.
            return ((GLUnitAccountSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLUnitAccountListAsync(GLUnitAccountCriteria criteria, Context context) {
            // Null userState overload for the unit-account list.
            this.GetGLUnitAccountListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLUnitAccountListAsync(GLUnitAccountCriteria criteria, Context context, object userState) {
            // First asynchronous unit-account list call creates the callback, and later calls
            // reuse it.
            if ((this.GetGLUnitAccountListOperationCompleted == null)) {
                this.GetGLUnitAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLUnitAccountListOperationCompleted);
            }
            // The userState given here is the key the base class uses to track and cancel this
            // call.
            this.InvokeAsync("GetGLUnitAccountList", new object[] {
                        criteria,
                        context}, this.GetGLUnitAccountListOperationCompleted, userState);
        }

        /// <summary>
        /// Relays the unit-account list result, error and state to the registered handler.
        /// </summary>
        private void OnGetGLUnitAccountListOperationCompleted(object arg) {
            if ((this.getGLUnitAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The handler runs on the synchronization context captured when the call started.
                this.getGLUnitAccountListCompleted(this, new GetGLUnitAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLAccountSummary[] GetGLAccountList(GLAccountCriteria criteria, Context context) {
            // Queries general accounts by criteria and blocks until the service replies or Invoke
            // throws.
            object[] results = this.Invoke("GetGLAccountList", new object[] {
                        criteria,
                        context});
            // The cast relies on the service's first response element being a GLAccountSummary
            // array.
            return ((GLAccountSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLAccountListAsync(GLAccountCriteria criteria, Context context) {
            // Null userState overload for the general account list.
            this.GetGLAccountListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLAccountListAsync(GLAccountCriteria criteria, Context context, object userState) {
            // Builds the account-list callback once per proxy instance.
            if ((this.GetGLAccountListOperationCompleted == null)) {
                this.GetGLAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLAccountListOperationCompleted);
            }
            // Starts the asynchronous account-list request with the cached callback and caller
            // state.
            this.InvokeAsync("GetGLAccountList", new object[] {
                        criteria,
                        context}, this.GetGLAccountListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Forwards the account-list outcome, including Results, to the handler if one is attached.
        /// </summary>
        private void OnGetGLAccountListOperationCompleted(object arg) {
            if ((this.getGLAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A typed GetGLAccountListCompletedEventArgs is built from the raw arrays and
                // flags, with the result still at index 0 of Results.
                this.getGLAccountListCompleted(this, new GetGLAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLFixedAllocationAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLFixedAllocationAccountSummary[] GetGLFixedAllocationAccountList(GLFixedAllocationAccountCriteria criteria, Context context) {
            // Blocking fixed-allocation account list query, and the request array mirrors the
            // parameters.
            object[] results = this.Invoke("GetGLFixedAllocationAccountList", new object[] {
                        criteria,
                        context});
            // Null or wrongly typed first element follows the same rules as the other list
            // queries.
            return ((GLFixedAllocationAccountSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLFixedAllocationAccountListAsync(GLFixedAllocationAccountCriteria criteria, Context context) {
            // Null userState overload for the fixed-allocation list.
            this.GetGLFixedAllocationAccountListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLFixedAllocationAccountListAsync(GLFixedAllocationAccountCriteria criteria, Context context, object userState) {
            // Caches the fixed-allocation list callback on first use.
            if ((this.GetGLFixedAllocationAccountListOperationCompleted == null)) {
                this.GetGLFixedAllocationAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLFixedAllocationAccountListOperationCompleted);
            }
            // The request body matches the blocking form because the same ordered array is sent.
            this.InvokeAsync("GetGLFixedAllocationAccountList", new object[] {
                        criteria,
                        context}, this.GetGLFixedAllocationAccountListOperationCompleted, userState);
        }

        /// <summary>
        /// Completion relay for the fixed-allocation list, passing the raw Results on to the typed
        /// event args.
        /// </summary>
        private void OnGetGLFixedAllocationAccountListOperationCompleted(object arg) {
            // No handler attached means the reply is dropped.
            if ((this.getGLFixedAllocationAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLFixedAllocationAccountListCompleted(this, new GetGLFixedAllocationAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLVariableAllocationAccountList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLVariableAllocationAccountSummary[] GetGLVariableAllocationAccountList(GLVariableAllocationAccountCriteria criteria, Context context) {
            // Blocking variable-allocation account list query, with criteria first and context
            // second.
            object[] results = this.Invoke("GetGLVariableAllocationAccountList", new object[] {
                        criteria,
                        context});
            // The first response element is returned as the variable-allocation summary array.
            return ((GLVariableAllocationAccountSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLVariableAllocationAccountListAsync(GLVariableAllocationAccountCriteria criteria, Context context) {
            // Null userState overload for the variable-allocation list.
            this.GetGLVariableAllocationAccountListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLVariableAllocationAccountListAsync(GLVariableAllocationAccountCriteria criteria, Context context, object userState) {
            // The variable-allocation list callback is built once and reused.
            if ((this.GetGLVariableAllocationAccountListOperationCompleted == null)) {
                this.GetGLVariableAllocationAccountListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLVariableAllocationAccountListOperationCompleted);
            }
            // Starts the query without blocking, and the result is delivered later through the
            // typed completion event args.
            this.InvokeAsync("GetGLVariableAllocationAccountList", new object[] {
                        criteria,
                        context}, this.GetGLVariableAllocationAccountListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the variable-allocation list handler with Results, Error, Cancelled and
        /// UserState.
        /// </summary>
        private void OnGetGLVariableAllocationAccountListOperationCompleted(object arg) {
            if ((this.getGLVariableAllocationAccountListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Sender is this proxy, so one handler can tell several proxies apart.
                this.getGLVariableAllocationAccountListCompleted(this, new GetGLVariableAllocationAccountListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLTransactionByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLTransaction GetGLTransactionByKey(GLTransactionKey key, Context context) {
            // Fetches one transaction by key and blocks. Only the operation name and key type set
            // this apart from the posted-transaction lookup, which returns the same GLTransaction
            // type.
            object[] results = this.Invoke("GetGLTransactionByKey", new object[] {
                        key,
                        context});
            // The single response element is cast to GLTransaction, and a null element yields null
            // instead of an exception.
            return ((GLTransaction)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLTransactionByKeyAsync(GLTransactionKey key, Context context) {
            // Null userState overload for the transaction lookup.
            this.GetGLTransactionByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLTransactionByKeyAsync(GLTransactionKey key, Context context, object userState) {
            // Caches the transaction-lookup callback after the first asynchronous call.
            if ((this.GetGLTransactionByKeyOperationCompleted == null)) {
                this.GetGLTransactionByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLTransactionByKeyOperationCompleted);
            }
            // The key and context are sent in the same order as in the blocking lookup.
            this.InvokeAsync("GetGLTransactionByKey", new object[] {
                        key,
                        context}, this.GetGLTransactionByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Delivers the looked-up transaction to the handler inside
        /// GetGLTransactionByKeyCompletedEventArgs.
        /// </summary>
        private void OnGetGLTransactionByKeyOperationCompleted(object arg) {
            if ((this.getGLTransactionByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results is passed raw, and the transaction is its first element.
                this.getGLTransactionByKeyCompleted(this, new GetGLTransactionByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLPostedTransactionByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLTransaction GetGLPostedTransactionByKey(GLTransactionPostedKey key, Context context) {
            // Blocking lookup that takes a posted-transaction key type but returns the same
            // GLTransaction type as GetGLTransactionByKey.
            object[] results = this.Invoke("GetGLPostedTransactionByKey", new object[] {
                        key,
                        context});
            // The cast target is shared with GetGLTransactionByKey, so code consuming the result
            // can treat both lookups alike.
            return ((GLTransaction)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLPostedTransactionByKeyAsync(GLTransactionPostedKey key, Context context) {
            // Null userState overload for the posted-transaction lookup.
            this.GetGLPostedTransactionByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLPostedTransactionByKeyAsync(GLTransactionPostedKey key, Context context, object userState) {
            // The posted-transaction callback is created once per proxy.
            if ((this.GetGLPostedTransactionByKeyOperationCompleted == null)) {
                this.GetGLPostedTransactionByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLPostedTransactionByKeyOperationCompleted);
            }
            // Starts the posted-transaction lookup asynchronously with the caller's state.
            this.InvokeAsync("GetGLPostedTransactionByKey", new object[] {
                        key,
                        context}, this.GetGLPostedTransactionByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Relays the posted-transaction lookup result to its handler.
        /// </summary>
        private void OnGetGLPostedTransactionByKeyOperationCompleted(object arg) {
            if ((this.getGLPostedTransactionByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error and Cancelled travel with Results, so the handler decides whether the
                // transaction in Results can be used.
                this.getGLPostedTransactionByKeyCompleted(this, new GetGLPostedTransactionByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLPostingAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLPostingAccount GetGLPostingAccountByKey(GLAccountNumberKey key, Context context) {
            // First of five lookups that all take GLAccountNumberKey. Only the operation name
            // decides which account type the service returns and which type is cast below.
            object[] results = this.Invoke("GetGLPostingAccountByKey", new object[] {
                        key,
                        context});
            // Casts the first element to GLPostingAccount, and a reply of another account type
            // would throw here.
            return ((GLPostingAccount)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLPostingAccountByKeyAsync(GLAccountNumberKey key, Context context) {
            // Null userState overload for the posting-account lookup.
            this.GetGLPostingAccountByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLPostingAccountByKeyAsync(GLAccountNumberKey key, Context context, object userState) {
            // Posting-account lookup callback, built on first asynchronous use.
            if ((this.GetGLPostingAccountByKeyOperationCompleted == null)) {
                this.GetGLPostingAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLPostingAccountByKeyOperationCompleted);
            }
            // The same key-then-context order as the blocking lookup.
            this.InvokeAsync("GetGLPostingAccountByKey", new object[] {
                        key,
                        context}, this.GetGLPostingAccountByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Raises the posting-account lookup handler with the raw Results array.
        /// </summary>
        private void OnGetGLPostingAccountByKeyOperationCompleted(object arg) {
            if ((this.getGLPostingAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed event args receive Results unchanged, with the account at index 0.
                this.getGLPostingAccountByKeyCompleted(this, new GetGLPostingAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLUnitAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLUnitAccount GetGLUnitAccountByKey(GLAccountNumberKey key, Context context) {
            // Unit-account lookup by the shared account-number key, blocking until the reply
            // arrives.
            object[] results = this.Invoke("GetGLUnitAccountByKey", new object[] {
                        key,
                        context});
            // The first element is cast to GLUnitAccount, and null passes through.
            return ((GLUnitAccount)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLUnitAccountByKeyAsync(GLAccountNumberKey key, Context context) {
            // Null userState overload for the unit-account lookup.
            this.GetGLUnitAccountByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLUnitAccountByKeyAsync(GLAccountNumberKey key, Context context, object userState) {
            // Caches the unit-account lookup callback.
            if ((this.GetGLUnitAccountByKeyOperationCompleted == null)) {
                this.GetGLUnitAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLUnitAccountByKeyOperationCompleted);
            }
            // Starts the unit-account lookup and returns at once.
            this.InvokeAsync("GetGLUnitAccountByKey", new object[] {
                        key,
                        context}, this.GetGLUnitAccountByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Hands the unit-account lookup outcome to its handler, if one is attached.
        /// </summary>
        private void OnGetGLUnitAccountByKeyOperationCompleted(object arg) {
            if ((this.getGLUnitAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLUnitAccountByKeyCompleted(this, new GetGLUnitAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLAccount GetGLAccountByKey(GLAccountNumberKey key, Context context) {
            // General-account lookup by account-number key, sent as a wrapped key-then-context
            // request.
            object[] results = this.Invoke("GetGLAccountByKey", new object[] {
                        key,
                        context});
            // Returns the first response element as GLAccount.
            return ((GLAccount)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLAccountByKeyAsync(GLAccountNumberKey key, Context context) {
            // Null userState overload for the general-account lookup.
            this.GetGLAccountByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLAccountByKeyAsync(GLAccountNumberKey key, Context context, object userState) {
            // Creates the general-account lookup callback only once.
            if ((this.GetGLAccountByKeyOperationCompleted == null)) {
                this.GetGLAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLAccountByKeyOperationCompleted);
            }
            // Starts the general-account lookup without blocking.
            this.InvokeAsync("GetGLAccountByKey", new object[] {
                        key,
                        context}, this.GetGLAccountByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the general-account lookup result to its handler with this proxy as the sender.
        /// </summary>
        private void OnGetGLAccountByKeyOperationCompleted(object arg) {
            if ((this.getGLAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLAccountByKeyCompleted(this, new GetGLAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLFixedAllocationAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLFixedAllocationAccount GetGLFixedAllocationAccountByKey(GLAccountNumberKey key, Context context) {
            // Fixed-allocation account lookup using the shared account-number key.
            object[] results = this.Invoke("GetGLFixedAllocationAccountByKey", new object[] {
                        key,
                        context});
            // The cast to GLFixedAllocationAccount throws if the service returns a different
            // element type at index 0.
            return ((GLFixedAllocationAccount)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLFixedAllocationAccountByKeyAsync(GLAccountNumberKey key, Context context) {
            // Null userState overload for the fixed-allocation lookup.
            this.GetGLFixedAllocationAccountByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLFixedAllocationAccountByKeyAsync(GLAccountNumberKey key, Context context, object userState) {
            // Fixed-allocation lookup callback, cached after the first asynchronous call.
            if ((this.GetGLFixedAllocationAccountByKeyOperationCompleted == null)) {
                this.GetGLFixedAllocationAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLFixedAllocationAccountByKeyOperationCompleted);
            }
            // Starts the fixed-allocation lookup asynchronously.
            this.InvokeAsync("GetGLFixedAllocationAccountByKey", new object[] {
                        key,
                        context}, this.GetGLFixedAllocationAccountByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Delivers the fixed-allocation lookup outcome, including Results, to the handler.
        /// </summary>
        private void OnGetGLFixedAllocationAccountByKeyOperationCompleted(object arg) {
            if ((this.getGLFixedAllocationAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLFixedAllocationAccountByKeyCompleted(this, new GetGLFixedAllocationAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLVariableAllocationAccountByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLVariableAllocationAccount GetGLVariableAllocationAccountByKey(GLAccountNumberKey key, Context context) {
            // Variable-allocation account lookup, the last of the five lookups sharing
            // GLAccountNumberKey.
            object[] results = this.Invoke("GetGLVariableAllocationAccountByKey", new object[] {
                        key,
                        context});
            // Returns the first response element cast to GLVariableAllocationAccount.
            return ((GLVariableAllocationAccount)(results[0]));
        }
        
        /// <remarks/>
        public void GetGLVariableAllocationAccountByKeyAsync(GLAccountNumberKey key, Context context) {
            // Null userState overload for the variable-allocation lookup.
            this.GetGLVariableAllocationAccountByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetGLVariableAllocationAccountByKeyAsync(GLAccountNumberKey key, Context context, object userState) {
            // Variable-allocation lookup callback, built once and reused.
            if ((this.GetGLVariableAllocationAccountByKeyOperationCompleted == null)) {
                this.GetGLVariableAllocationAccountByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLVariableAllocationAccountByKeyOperationCompleted);
            }
            // Starts the variable-allocation lookup and returns immediately.
            this.InvokeAsync("GetGLVariableAllocationAccountByKey", new object[] {
                        key,
                        context}, this.GetGLVariableAllocationAccountByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Relays the variable-allocation lookup outcome to its handler.
        /// </summary>
        private void OnGetGLVariableAllocationAccountByKeyOperationCompleted(object arg) {
            if ((this.getGLVariableAllocationAccountByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGLVariableAllocationAccountByKeyCompleted(this, new GetGLVariableAllocationAccountByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSkillSet", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteSkillSet(SkillSetKey key, Context context, Policy policy) {
            // Deletes a skill set identified by key and blocks. Like the create operations it
            // returns nothing, so an exception from Invoke is the only failure signal.
            this.Invoke("DeleteSkillSet", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteSkillSetAsync(SkillSetKey key, Context context, Policy policy) {
            // Null userState overload for the skill-set delete.
            this.DeleteSkillSetAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteSkillSetAsync(SkillSetKey key, Context context, Policy policy, object userState) {
            // Caches the skill-set delete callback on first use.
            if ((this.DeleteSkillSetOperationCompleted == null)) {
                this.DeleteSkillSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSkillSetOperationCompleted);
            }
            // Key, context and policy are sent in parameter order, matching the blocking delete.
            this.InvokeAsync("DeleteSkillSet", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSkillSetOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for the skill-set delete. With no result to carry, it forwards only
        /// error, cancellation and state in an AsyncCompletedEventArgs.
        /// </summary>
        private void OnDeleteSkillSetOperationCompleted(object arg) {
            // When no handler is attached, a failed delete passes unnoticed.
            if ((this.deleteSkillSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers should check Error, because a fault from the service reaches the caller
                // only through this argument.
                this.deleteSkillSetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
