/*
 * Sends field-service, return-authorization and general-ledger requests to a SOAP endpoint through
 * the base SoapHttpClientProtocol, with one group of members per remote operation. Each group has
 * a blocking method that hands its arguments to Invoke and casts the first reply element. It also
 * has an Async pair that hands the same arguments to InvokeAsync along with a cached
 * SendOrPostCallback. When the reply arrives, the matching private On...OperationCompleted method
 * raises the public ...Completed event. Create and update calls wrap the outcome in plain
 * AsyncCompletedEventArgs, while get calls use a typed event-args object that also carries the
 * reply array. The cached callback fields and the events are the only state these members share
 * between calls.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Starts the update without blocking the caller. The userState object is handed back
        /// untouched in the completion event, so a caller running several updates at once can match
        /// each result to its request.
        /// </summary>
        public void UpdateServiceEquipmentAsync(ServiceEquipment serviceEquipment, Context context, Policy policy, object userState) {
            // The delegate is built on the first asynchronous call and kept in the field, so later
            // calls reuse one instance instead of allocating a new callback each time.
            if ((this.UpdateServiceEquipmentOperationCompleted == null)) {
                this.UpdateServiceEquipmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateServiceEquipmentOperationCompleted);
            }
            // The operation name must match a method on this class that carries a
            // SoapDocumentMethod attribute, because the base looks up the action, namespaces and
            // parameter types by that name. The array must list serviceEquipment, context and
            // policy in that method's parameter order, since the serializer maps the array by
            // position.
            this.InvokeAsync("UpdateServiceEquipment", new object[] {
                        serviceEquipment,
                        context,
                        policy}, this.UpdateServiceEquipmentOperationCompleted, userState);
        }
        
        /// <summary>
        /// Called when the base finishes the asynchronous update. In the event-based pattern it
        /// runs on the synchronization context captured when InvokeAsync started, so a handler
        /// subscribed from a UI thread is called back on that thread.
        /// </summary>
        private void OnUpdateServiceEquipmentOperationCompleted(object arg) {
            // With no subscriber the outcome is dropped, including any error, because nothing else
            // records it. Subscribe to the event before calling the Async method if failures
            // matter.
            if ((this.UpdateServiceEquipmentCompleted != null)) {
                // The base hands its InvokeCompletedEventArgs in as a plain object. The cast
                // unpacks the error, the cancelled flag and the user state it carries.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // An update returns nothing, so only the error, the cancelled flag and the
                // caller's userState are forwarded. A server fault shows up in Error rather than
                // being thrown on any thread.
                this.UpdateServiceEquipmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The action URI, the request and response namespaces, literal use and wrapped parameter
        /// style together fix the envelope shape. The body holds one element named after the
        /// operation, and its children are key and context in declaration order.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceEquipmentByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceEquipment GetServiceEquipmentByKey(ServiceEquipmentKey key, Context context) {
            // Invoke blocks the calling thread until the reply has been read and deserialized. A
            // SOAP fault surfaces as a SoapException and a transport failure as a WebException, so
            // in those cases nothing is returned.
            object[] results = this.Invoke("GetServiceEquipmentByKey", new object[] {
                        key,
                        context});
            // The reply's single return value sits at index 0. If results[0] is null, the cast
            // yields null rather than throwing, so callers should check the returned equipment
            // before using it.
            return ((ServiceEquipment)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState. The completion event then reports null, and the call
        /// carries no token that tells it apart from other lookups in flight.
        /// </summary>
        public void GetServiceEquipmentByKeyAsync(ServiceEquipmentKey key, Context context) {
            this.GetServiceEquipmentByKeyAsync(key, context, null);
        }
        
        public void GetServiceEquipmentByKeyAsync(ServiceEquipmentKey key, Context context, object userState) {
            // This uses the same lazy caching as the other operations, but with a field of its
            // own. Each operation keeps its own callback, so the completion handlers never get
            // mixed up.
            if ((this.GetServiceEquipmentByKeyOperationCompleted == null)) {
                this.GetServiceEquipmentByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceEquipmentByKeyOperationCompleted);
            }
            // The key comes before context, matching the synchronous lookup, since the wrapped
            // request is built positionally from this array.
            this.InvokeAsync("GetServiceEquipmentByKey", new object[] {
                        key,
                        context}, this.GetServiceEquipmentByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for the equipment lookup. Unlike create and update, it keeps the reply so the
        /// handler can read the fetched record.
        /// </summary>
        private void OnGetServiceEquipmentByKeyOperationCompleted(object arg) {
            if ((this.GetServiceEquipmentByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The whole Results array goes into the typed event args next to Error, Cancelled
                // and UserState. Any unpacking of index 0 happens inside
                // GetServiceEquipmentByKeyCompletedEventArgs, not here.
                this.GetServiceEquipmentByKeyCompleted(this, new GetServiceEquipmentByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// List lookups take a criteria object instead of a key. The server, not this client,
        /// decides which records match and how many come back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceEquipmentList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceEquipmentSummary[] GetServiceEquipmentList(ServiceEquipmentCriteria criteria, Context context) {
            // Blocks like the keyed lookup. The criteria object is serialized as the first child
            // of the wrapped request and context as the second.
            object[] results = this.Invoke("GetServiceEquipmentList", new object[] {
                        criteria,
                        context});
            // The reply element is cast to a ServiceEquipmentSummary array. A null element becomes
            // a null array, so callers should handle both a null array and an empty one.
            return ((ServiceEquipmentSummary[])(results[0]));
        }
        
        public void GetServiceEquipmentListAsync(ServiceEquipmentCriteria criteria, Context context) {
            this.GetServiceEquipmentListAsync(criteria, context, null);
        }
        
        /// <summary>
        /// Asynchronous form of the list lookup. The summaries reach the caller only through
        /// GetServiceEquipmentListCompleted, so nothing is returned here.
        /// </summary>
        public void GetServiceEquipmentListAsync(ServiceEquipmentCriteria criteria, Context context, object userState) {
            if ((this.GetServiceEquipmentListOperationCompleted == null)) {
                this.GetServiceEquipmentListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceEquipmentListOperationCompleted);
            }
            this.InvokeAsync("GetServiceEquipmentList", new object[] {
                        criteria,
                        context}, this.GetServiceEquipmentListOperationCompleted, userState);
        }
        
        private void OnGetServiceEquipmentListOperationCompleted(object arg) {
            if ((this.GetServiceEquipmentListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the raw Results array into GetServiceEquipmentListCompletedEventArgs.
                // That type, not this method, is where the summary array is taken out.
                this.GetServiceEquipmentListCompleted(this, new GetServiceEquipmentListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates return no value, so the only sign of success is that Invoke comes back without
        /// throwing. The policy argument travels with the entity and context to the server
        /// unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateServiceQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateServiceQuote(ServiceQuote serviceQuote, Context context, Policy policy) {
            // The array Invoke returns is ignored, because this operation's signature declares no
            // return value to read from it.
            this.Invoke("CreateServiceQuote", new object[] {
                        serviceQuote,
                        context,
                        policy});
        }
        
        /// <summary>
        /// Convenience overload that forwards with a null userState to the four-argument form
        /// below.
        /// </summary>
        public void CreateServiceQuoteAsync(ServiceQuote serviceQuote, Context context, Policy policy) {
            this.CreateServiceQuoteAsync(serviceQuote, context, policy, null);
        }
        
        public void CreateServiceQuoteAsync(ServiceQuote serviceQuote, Context context, Policy policy, object userState) {
            if ((this.CreateServiceQuoteOperationCompleted == null)) {
                this.CreateServiceQuoteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateServiceQuoteOperationCompleted);
            }
            // The entity, context and policy are in the same order as the synchronous create.
            // Reordering them would shift every value onto the wrong request element.
            this.InvokeAsync("CreateServiceQuote", new object[] {
                        serviceQuote,
                        context,
                        policy}, this.CreateServiceQuoteOperationCompleted, userState);
        }
        
        private void OnCreateServiceQuoteOperationCompleted(object arg) {
            if ((this.CreateServiceQuoteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards only the error, the cancelled flag and the user state. There is no
                // reply content to carry for a create.
                this.CreateServiceQuoteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The update takes the same three arguments in the same order as the create. Only the
        /// operation name and action URI differ, so the two must not be swapped when editing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateServiceQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateServiceQuote(ServiceQuote serviceQuote, Context context, Policy policy) {
            // Sends the whole quote object. Whatever fields it holds are serialized as they stand
            // at the moment of this call.
            this.Invoke("UpdateServiceQuote", new object[] {
                        serviceQuote,
                        context,
                        policy});
        }
        
        public void UpdateServiceQuoteAsync(ServiceQuote serviceQuote, Context context, Policy policy) {
            this.UpdateServiceQuoteAsync(serviceQuote, context, policy, null);
        }
        
        /// <summary>
        /// Each call may supply its own userState. The cached callback is shared across all
        /// quote-update calls and is told apart only by that state.
        /// </summary>
        public void UpdateServiceQuoteAsync(ServiceQuote serviceQuote, Context context, Policy policy, object userState) {
            if ((this.UpdateServiceQuoteOperationCompleted == null)) {
                this.UpdateServiceQuoteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateServiceQuoteOperationCompleted);
            }
            this.InvokeAsync("UpdateServiceQuote", new object[] {
                        serviceQuote,
                        context,
                        policy}, this.UpdateServiceQuoteOperationCompleted, userState);
        }
        
        private void OnUpdateServiceQuoteOperationCompleted(object arg) {
            if ((this.UpdateServiceQuoteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A failed update reaches the handler through Error on these event args. Check
                // Error before treating the quote as saved.
                this.UpdateServiceQuoteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The quote lookup takes a ServiceDocumentKey. The service-call and return-authorization
        /// lookups below use the same key type, so one key type addresses three kinds of document.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceQuoteByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceQuote GetServiceQuoteByKey(ServiceDocumentKey key, Context context) {
            object[] results = this.Invoke("GetServiceQuoteByKey", new object[] {
                        key,
                        context});
            // Same index-0 rule as the other keyed lookups. A null element yields a null
            // ServiceQuote rather than an exception.
            return ((ServiceQuote)(results[0]));
        }
        
        public void GetServiceQuoteByKeyAsync(ServiceDocumentKey key, Context context) {
            this.GetServiceQuoteByKeyAsync(key, context, null);
        }
        
        /// <summary>
        /// The key and context are queued for sending. The calling thread returns at once and the
        /// quote arrives later through GetServiceQuoteByKeyCompleted.
        /// </summary>
        public void GetServiceQuoteByKeyAsync(ServiceDocumentKey key, Context context, object userState) {
            if ((this.GetServiceQuoteByKeyOperationCompleted == null)) {
                this.GetServiceQuoteByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceQuoteByKeyOperationCompleted);
            }
            this.InvokeAsync("GetServiceQuoteByKey", new object[] {
                        key,
                        context}, this.GetServiceQuoteByKeyOperationCompleted, userState);
        }
        
        private void OnGetServiceQuoteByKeyOperationCompleted(object arg) {
            if ((this.GetServiceQuoteByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed GetServiceQuoteByKeyCompletedEventArgs receives the untouched Results
                // array along with the error state.
                this.GetServiceQuoteByKeyCompleted(this, new GetServiceQuoteByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Quote search by criteria. The reply holds summaries rather than full quotes, so a full
        /// record needs a follow-up call to GetServiceQuoteByKey.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceQuoteList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceQuoteSummary[] GetServiceQuoteList(ServiceQuoteCriteria criteria, Context context) {
            object[] results = this.Invoke("GetServiceQuoteList", new object[] {
                        criteria,
                        context});
            // The cast to a ServiceQuoteSummary array relies on the serializer having built that
            // exact array type for the reply element.
            return ((ServiceQuoteSummary[])(results[0]));
        }
        
        public void GetServiceQuoteListAsync(ServiceQuoteCriteria criteria, Context context) {
            this.GetServiceQuoteListAsync(criteria, context, null);
        }
        
        /// <summary>
        /// Asynchronous quote search. Its callback field is separate from the keyed quote lookup,
        /// so both can run at once without sharing completion handlers.
        /// </summary>
        public void GetServiceQuoteListAsync(ServiceQuoteCriteria criteria, Context context, object userState) {
            if ((this.GetServiceQuoteListOperationCompleted == null)) {
                this.GetServiceQuoteListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceQuoteListOperationCompleted);
            }
            this.InvokeAsync("GetServiceQuoteList", new object[] {
                        criteria,
                        context}, this.GetServiceQuoteListOperationCompleted, userState);
        }
        
        private void OnGetServiceQuoteListOperationCompleted(object arg) {
            if ((this.GetServiceQuoteListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the list reply to GetServiceQuoteListCompletedEventArgs, keeping the user
                // state so the caller can match the result to its request.
                this.GetServiceQuoteListCompleted(this, new GetServiceQuoteListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Service-call creation follows the same shape as quote creation: an entity, context and
        /// policy, with no reply value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateServiceCall", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateServiceCall(ServiceCall serviceCall, Context context, Policy policy) {
            // The serviceCall object is sent as the first child of the wrapped request, so its
            // position in this array must stay first.
            this.Invoke("CreateServiceCall", new object[] {
                        serviceCall,
                        context,
                        policy});
        }
        
        public void CreateServiceCallAsync(ServiceCall serviceCall, Context context, Policy policy) {
            this.CreateServiceCallAsync(serviceCall, context, policy, null);
        }
        
        /// <summary>
        /// The callback delegate is cached on first use, exactly as for the other operations, and
        /// is reused for every later service-call create.
        /// </summary>
        public void CreateServiceCallAsync(ServiceCall serviceCall, Context context, Policy policy, object userState) {
            if ((this.CreateServiceCallOperationCompleted == null)) {
                this.CreateServiceCallOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateServiceCallOperationCompleted);
            }
            this.InvokeAsync("CreateServiceCall", new object[] {
                        serviceCall,
                        context,
                        policy}, this.CreateServiceCallOperationCompleted, userState);
        }
        
        private void OnCreateServiceCallOperationCompleted(object arg) {
            if ((this.CreateServiceCallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs is enough here, because the create brings back no
                // data beyond success, failure or cancellation.
                this.CreateServiceCallCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The service-call update mirrors the create: the same argument types and order, with only
        /// the action and operation name changed.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateServiceCall", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateServiceCall(ServiceCall serviceCall, Context context, Policy policy) {
            this.Invoke("UpdateServiceCall", new object[] {
                        serviceCall,
                        context,
                        policy});
        }
        
        public void UpdateServiceCallAsync(ServiceCall serviceCall, Context context, Policy policy) {
            this.UpdateServiceCallAsync(serviceCall, context, policy, null);
        }
        
        /// <summary>
        /// Queues the update and returns at once. The outcome arrives only through
        /// UpdateServiceCallCompleted, and only if a handler is attached.
        /// </summary>
        public void UpdateServiceCallAsync(ServiceCall serviceCall, Context context, Policy policy, object userState) {
            if ((this.UpdateServiceCallOperationCompleted == null)) {
                this.UpdateServiceCallOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateServiceCallOperationCompleted);
            }
            this.InvokeAsync("UpdateServiceCall", new object[] {
                        serviceCall,
                        context,
                        policy}, this.UpdateServiceCallOperationCompleted, userState);
        }
        
        private void OnUpdateServiceCallOperationCompleted(object arg) {
            if ((this.UpdateServiceCallCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateServiceCallCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches one service call by the shared ServiceDocumentKey, using the same key and
        /// context envelope as the quote lookup.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceCallByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceCall GetServiceCallByKey(ServiceDocumentKey key, Context context) {
            object[] results = this.Invoke("GetServiceCallByKey", new object[] {
                        key,
                        context});
            // A null reply element gives a null ServiceCall, so callers should check before
            // dereferencing.
            return ((ServiceCall)(results[0]));
        }
        
        public void GetServiceCallByKeyAsync(ServiceDocumentKey key, Context context) {
            this.GetServiceCallByKeyAsync(key, context, null);
        }
        
        /// <summary>
        /// This overload lets a caller attach its own state, which comes back in
        /// GetServiceCallByKeyCompletedEventArgs.
        /// </summary>
        public void GetServiceCallByKeyAsync(ServiceDocumentKey key, Context context, object userState) {
            if ((this.GetServiceCallByKeyOperationCompleted == null)) {
                this.GetServiceCallByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceCallByKeyOperationCompleted);
            }
            this.InvokeAsync("GetServiceCallByKey", new object[] {
                        key,
                        context}, this.GetServiceCallByKeyOperationCompleted, userState);
        }
        
        private void OnGetServiceCallByKeyOperationCompleted(object arg) {
            if ((this.GetServiceCallByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServiceCallByKeyCompleted(this, new GetServiceCallByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The service-call search returns summaries matched by the server against the given
        /// criteria.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetServiceCallList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ServiceCallSummary[] GetServiceCallList(ServiceCallCriteria criteria, Context context) {
            object[] results = this.Invoke("GetServiceCallList", new object[] {
                        criteria,
                        context});
            // A null reply becomes a null array, while no matches may come back as a zero-length
            // array. Both need handling.
            return ((ServiceCallSummary[])(results[0]));
        }
        
        public void GetServiceCallListAsync(ServiceCallCriteria criteria, Context context) {
            this.GetServiceCallListAsync(criteria, context, null);
        }
        
        /// <summary>
        /// Asynchronous service-call search. It keeps its own cached callback separate from the
        /// keyed lookup.
        /// </summary>
        public void GetServiceCallListAsync(ServiceCallCriteria criteria, Context context, object userState) {
            if ((this.GetServiceCallListOperationCompleted == null)) {
                this.GetServiceCallListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceCallListOperationCompleted);
            }
            this.InvokeAsync("GetServiceCallList", new object[] {
                        criteria,
                        context}, this.GetServiceCallListOperationCompleted, userState);
        }
        
        private void OnGetServiceCallListOperationCompleted(object arg) {
            if ((this.GetServiceCallListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the reply array into GetServiceCallListCompletedEventArgs for the handler
                // to read.
                this.GetServiceCallListCompleted(this, new GetServiceCallListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The action literal is split into two parts joined with an empty string. The compiler
        /// folds them into one constant, so the attribute still sees the operation name appended to
        /// the namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReturnMaterialAuthorization" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReturnMaterialAuthorization(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy) {
            // Creates a return material authorization. Like other creates, it returns nothing, and
            // failures surface as exceptions from Invoke.
            this.Invoke("CreateReturnMaterialAuthorization", new object[] {
                        returnMaterialAuthorization,
                        context,
                        policy});
        }
        
        public void CreateReturnMaterialAuthorizationAsync(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy) {
            this.CreateReturnMaterialAuthorizationAsync(returnMaterialAuthorization, context, policy, null);
        }
        
        /// <summary>
        /// The argument order for the return authorization is the entity, then context, then
        /// policy, matching the synchronous call.
        /// </summary>
        public void CreateReturnMaterialAuthorizationAsync(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy, object userState) {
            if ((this.CreateReturnMaterialAuthorizationOperationCompleted == null)) {
                this.CreateReturnMaterialAuthorizationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateReturnMaterialAuthorizationOperationCompleted);
            }
            this.InvokeAsync("CreateReturnMaterialAuthorization", new object[] {
                        returnMaterialAuthorization,
                        context,
                        policy}, this.CreateReturnMaterialAuthorizationOperationCompleted, userState);
        }
        
        private void OnCreateReturnMaterialAuthorizationOperationCompleted(object arg) {
            if ((this.CreateReturnMaterialAuthorizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the outcome of the return-authorization create without any reply
                // content.
                this.CreateReturnMaterialAuthorizationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same empty-string split as the create. Any edit to the URI has to keep the joined
        /// constant identical to the operation's action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateReturnMaterialAuthorization" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateReturnMaterialAuthorization(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy) {
            // Updates an existing return authorization by sending the full object, in the same
            // shape as the create.
            this.Invoke("UpdateReturnMaterialAuthorization", new object[] {
                        returnMaterialAuthorization,
                        context,
                        policy});
        }
        
        public void UpdateReturnMaterialAuthorizationAsync(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy) {
            this.UpdateReturnMaterialAuthorizationAsync(returnMaterialAuthorization, context, policy, null);
        }
        
        /// <summary>
        /// Queues the update. With a null userState from the three-argument overload, concurrent
        /// updates cannot be told apart in the event.
        /// </summary>
        public void UpdateReturnMaterialAuthorizationAsync(ReturnMaterialAuthorization returnMaterialAuthorization, Context context, Policy policy, object userState) {
            if ((this.UpdateReturnMaterialAuthorizationOperationCompleted == null)) {
                this.UpdateReturnMaterialAuthorizationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateReturnMaterialAuthorizationOperationCompleted);
            }
            this.InvokeAsync("UpdateReturnMaterialAuthorization", new object[] {
                        returnMaterialAuthorization,
                        context,
                        policy}, this.UpdateReturnMaterialAuthorizationOperationCompleted, userState);
        }
        
        private void OnUpdateReturnMaterialAuthorizationOperationCompleted(object arg) {
            if ((this.UpdateReturnMaterialAuthorizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateReturnMaterialAuthorizationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The split here falls inside the word, "ByKe" followed by "y". The folded constant still
        /// reads GetReturnMaterialAuthorizationByKey, and both halves must stay joined exactly.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReturnMaterialAuthorizationByKe" +
            "y", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReturnMaterialAuthorization GetReturnMaterialAuthorizationByKey(ServiceDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReturnMaterialAuthorizationByKey", new object[] {
                        key,
                        context});
            // The reply is cast to ReturnMaterialAuthorization. A null element yields null rather
            // than throwing.
            return ((ReturnMaterialAuthorization)(results[0]));
        }
        
        public void GetReturnMaterialAuthorizationByKeyAsync(ServiceDocumentKey key, Context context) {
            this.GetReturnMaterialAuthorizationByKeyAsync(key, context, null);
        }
        
        /// <summary>
        /// Asynchronous return-authorization lookup by key. Its result reaches the caller through
        /// GetReturnMaterialAuthorizationByKeyCompleted.
        /// </summary>
        public void GetReturnMaterialAuthorizationByKeyAsync(ServiceDocumentKey key, Context context, object userState) {
            if ((this.GetReturnMaterialAuthorizationByKeyOperationCompleted == null)) {
                this.GetReturnMaterialAuthorizationByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReturnMaterialAuthorizationByKeyOperationCompleted);
            }
            this.InvokeAsync("GetReturnMaterialAuthorizationByKey", new object[] {
                        key,
                        context}, this.GetReturnMaterialAuthorizationByKeyOperationCompleted, userState);
        }
        
        private void OnGetReturnMaterialAuthorizationByKeyOperationCompleted(object arg) {
            if ((this.GetReturnMaterialAuthorizationByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Results array, error, cancelled flag and user state all go into the typed
                // event args unchanged.
                this.GetReturnMaterialAuthorizationByKeyCompleted(this, new GetReturnMaterialAuthorizationByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The return-authorization search takes criteria and replies with summaries, just like the
        /// equipment, quote and call searches.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReturnMaterialAuthorizationList" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReturnMaterialAuthorizationSummary[] GetReturnMaterialAuthorizationList(ReturnMaterialAuthorizationCriteria criteria, Context context) {
            object[] results = this.Invoke("GetReturnMaterialAuthorizationList", new object[] {
                        criteria,
                        context});
            // The cast expects a ReturnMaterialAuthorizationSummary array. Handle null as well as
            // empty.
            return ((ReturnMaterialAuthorizationSummary[])(results[0]));
        }
        
        public void GetReturnMaterialAuthorizationListAsync(ReturnMaterialAuthorizationCriteria criteria, Context context) {
            this.GetReturnMaterialAuthorizationListAsync(criteria, context, null);
        }
        
        /// <summary>
        /// This overload queues the search with the caller's state. The three-argument overload
        /// passes null instead.
        /// </summary>
        public void GetReturnMaterialAuthorizationListAsync(ReturnMaterialAuthorizationCriteria criteria, Context context, object userState) {
            if ((this.GetReturnMaterialAuthorizationListOperationCompleted == null)) {
                this.GetReturnMaterialAuthorizationListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReturnMaterialAuthorizationListOperationCompleted);
            }
            this.InvokeAsync("GetReturnMaterialAuthorizationList", new object[] {
                        criteria,
                        context}, this.GetReturnMaterialAuthorizationListOperationCompleted, userState);
        }
        
        private void OnGetReturnMaterialAuthorizationListOperationCompleted(object arg) {
            if ((this.GetReturnMaterialAuthorizationListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the search reply to GetReturnMaterialAuthorizationListCompletedEventArgs.
                this.GetReturnMaterialAuthorizationListCompleted(this, new GetReturnMaterialAuthorizationListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// From here the operations move to the general ledger. They follow the same create
        /// pattern, taking context and policy and returning nothing.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateGLTransaction", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateGLTransaction(GLTransaction glTransaction, Context context, Policy policy) {
            // Sends the GL transaction as the first wrapped child. Success is known only from
            // Invoke returning without throwing.
            this.Invoke("CreateGLTransaction", new object[] {
                        glTransaction,
                        context,
                        policy});
        }
        
        public void CreateGLTransactionAsync(GLTransaction glTransaction, Context context, Policy policy) {
            this.CreateGLTransactionAsync(glTransaction, context, policy, null);
        }
        
        /// <summary>
        /// Asynchronous GL transaction create. Its outcome is delivered through
        /// CreateGLTransactionCompleted.
        /// </summary>
        public void CreateGLTransactionAsync(GLTransaction glTransaction, Context context, Policy policy, object userState) {
            if ((this.CreateGLTransactionOperationCompleted == null)) {
                this.CreateGLTransactionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGLTransactionOperationCompleted);
            }
            this.InvokeAsync("CreateGLTransaction", new object[] {
                        glTransaction,
                        context,
                        policy}, this.CreateGLTransactionOperationCompleted, userState);
        }
        
        private void OnCreateGLTransactionOperationCompleted(object arg) {
            if ((this.CreateGLTransactionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A rejected transaction appears in Error here. No data comes back on success.
                this.CreateGLTransactionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The URI is again split with an empty string, and the two halves fold into a single
        /// action constant.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateGLFixedAllocationAccount" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateGLFixedAllocationAccount(GLFixedAllocationAccount fixedAllocationAccount, Context context, Policy policy) {
            // Creates a fixed allocation account. The parameter is named fixedAllocationAccount,
            // but its position in the array is what matters for serialization.
            this.Invoke("CreateGLFixedAllocationAccount", new object[] {
                        fixedAllocationAccount,
                        context,
                        policy});
        }
        
        public void CreateGLFixedAllocationAccountAsync(GLFixedAllocationAccount fixedAllocationAccount, Context context, Policy policy) {
            this.CreateGLFixedAllocationAccountAsync(fixedAllocationAccount, context, policy, null);
        }
        
        /// <summary>
        /// Queues the allocation-account create, caching the callback on first use.
        /// </summary>
        public void CreateGLFixedAllocationAccountAsync(GLFixedAllocationAccount fixedAllocationAccount, Context context, Policy policy, object userState) {
            if ((this.CreateGLFixedAllocationAccountOperationCompleted == null)) {
                this.CreateGLFixedAllocationAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGLFixedAllocationAccountOperationCompleted);
            }
            this.InvokeAsync("CreateGLFixedAllocationAccount", new object[] {
                        fixedAllocationAccount,
                        context,
                        policy}, this.CreateGLFixedAllocationAccountOperationCompleted, userState);
        }
        
        private void OnCreateGLFixedAllocationAccountOperationCompleted(object arg) {
            if ((this.CreateGLFixedAllocationAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards only the completion status for the allocation-account create.
                this.CreateGLFixedAllocationAccountCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates a posting account, with the same argument shape and void result as the other GL
        /// creates.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateGLPostingAccount", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateGLPostingAccount(GLPostingAccount postingAccount, Context context, Policy policy) {
            // A fault from the server is thrown from this call. No return value is read.
            this.Invoke("CreateGLPostingAccount", new object[] {
                        postingAccount,
                        context,
                        policy});
        }
        
        public void CreateGLPostingAccountAsync(GLPostingAccount postingAccount, Context context, Policy policy) {
            this.CreateGLPostingAccountAsync(postingAccount, context, policy, null);
        }
        
        /// <summary>
        /// Asynchronous posting-account create. The cached callback routes completion through
        /// OnCreateGLPostingAccountOperationCompleted, as with the other creates.
        /// </summary>
        public void CreateGLPostingAccountAsync(GLPostingAccount postingAccount, Context context, Policy policy, object userState) {
            if ((this.CreateGLPostingAccountOperationCompleted == null)) {
                this.CreateGLPostingAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateGLPostingAccountOperationCompleted);
            }
            // The posting account, context and policy are queued in parameter order, and the
            // caller's userState is passed through to the completion event.
            this.InvokeAsync("CreateGLPostingAccount", new object[] {
                        postingAccount,
                        context,
                        policy}, this.CreateGLPostingAccountOperationCompleted, userState);
        }
    }
}
