/*
 * Exposes a group of remote SOAP operations as proxy methods on this client: one deletion, plus
 * lookups of batches, banks, country/region codes, GL account formats, payment card types, payment
 * terms, salespeople, sales territories and shipping methods, either by key or as lists by
 * criteria. Every operation follows the same pattern. A blocking method calls the base class
 * Invoke and casts the first result. Two Async overloads start the same request through
 * InvokeAsync and return at once. When the request finishes, the base class calls a private
 * completion method through a cached SendOrPostCallback, and that method repackages the
 * InvokeCompletedEventArgs and raises the matching completed handler if one is attached.
 */
namespace WelreRio.Dynamics.Gp.Service {
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteBusinessObjectUserAssignment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteBusinessObjectUserAssignment(BusinessObjectUserAssignment businessObjectUserAssignment, Context context) {
            // Invoke serializes both arguments into one wrapped request element named after the
            // operation, sends it with the SOAP action named in the attribute above and blocks
            // until the reply arrives. Invoke matches the object array to the method's parameters
            // by position, so businessObjectUserAssignment must stay before context. The returned
            // array is discarded because this operation has no return value. A SOAP fault from the
            // server surfaces as an exception thrown from this call.
            this.Invoke("DeleteBusinessObjectUserAssignment", new object[] {
                        businessObjectUserAssignment,
                        context});
        }
        
        /// <remarks/>
        public void DeleteBusinessObjectUserAssignmentAsync(BusinessObjectUserAssignment businessObjectUserAssignment, Context context) {
            // Forwards with a null userState, so the completion handler gets null in UserState and
            // has no way to tell concurrent calls of this operation apart.
            this.DeleteBusinessObjectUserAssignmentAsync(businessObjectUserAssignment, context, null);
        }
        
        /// <remarks/>
        public void DeleteBusinessObjectUserAssignmentAsync(BusinessObjectUserAssignment businessObjectUserAssignment, Context context, object userState) {
            // The callback delegate is built only on the first asynchronous call and kept in this
            // field. Later calls reuse the same SendOrPostCallback instead of allocating a new
            // one.
            if ((this.DeleteBusinessObjectUserAssignmentOperationCompleted == null)) {
                // The delegate points at the private completion method below. The base class posts
                // it back through the synchronization context that was current when the call
                // started, so a UI caller gets its completion on the UI thread.
                this.DeleteBusinessObjectUserAssignmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteBusinessObjectUserAssignmentOperationCompleted);
            }
            // InvokeAsync returns immediately and the request runs in the background. Network and
            // SOAP errors reach the caller only through the callback's Error value, not as an
            // exception from this line.
            this.InvokeAsync("DeleteBusinessObjectUserAssignment", new object[] {
                        businessObjectUserAssignment,
                        context}, this.DeleteBusinessObjectUserAssignmentOperationCompleted, userState);
        }
        
        /// <summary>
        /// The base class calls this when the asynchronous delete ends. arg is typed object because
        /// SendOrPostCallback takes a single object, and it carries the InvokeCompletedEventArgs
        /// built by the base class.
        /// </summary>
        private void OnDeleteBusinessObjectUserAssignmentOperationCompleted(object arg) {
            // With no handler attached, the outcome is dropped, including any error, so a caller
            // who starts the delete asynchronously must subscribe before the reply arrives in
            // order to learn whether it failed.
            if ((this.deleteBusinessObjectUserAssignmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only Error, Cancelled and UserState are forwarded, in a plain
                // AsyncCompletedEventArgs, since a void operation has no Results to carry; the
                // proxy itself is passed as sender.
                this.deleteBusinessObjectUserAssignmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBatchByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Batch GetBatchByKey(BatchKey key, Context context) {
            // The key and the context become the two children of the wrapped request. results
            // holds the deserialized reply parts, with the operation's return value at index 0.
            object[] results = this.Invoke("GetBatchByKey", new object[] {
                        key,
                        context});
            // The cast takes the single return element. If the reply's first element deserialized
            // to some other type, this line would throw InvalidCastException.
            return ((Batch)(results[0]));
        }
        
        /// <remarks/>
        public void GetBatchByKeyAsync(BatchKey key, Context context) {
            // Convenience overload for callers that do not need to correlate completions; it
            // delegates with null state.
            this.GetBatchByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetBatchByKeyAsync(BatchKey key, Context context, object userState) {
            // Each operation has its own cached callback field, so a batch lookup and a batch list
            // can both be in flight without sharing a completion path.
            if ((this.GetBatchByKeyOperationCompleted == null)) {
                this.GetBatchByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBatchByKeyOperationCompleted);
            }
            // userState travels with the request untouched and comes back in the completed event's
            // UserState. For example, requesting two batch keys back to back with the keys
            // themselves as state lets one handler tell which reply is which. Passing the same
            // userState to CancelAsync cancels that pending call, and the event then reports
            // Cancelled as true.
            this.InvokeAsync("GetBatchByKey", new object[] {
                        key,
                        context}, this.GetBatchByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion method for the asynchronous batch lookup; it runs on the context captured
        /// when GetBatchByKeyAsync was called.
        /// </summary>
        private void OnGetBatchByKeyOperationCompleted(object arg) {
            if ((this.getBatchByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Unlike the delete handler, this one passes invokeArgs.Results into
                // GetBatchByKeyCompletedEventArgs, which is where the fetched Batch is read once
                // the call finishes.
                this.getBatchByKeyCompleted(this, new GetBatchByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBatchList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Batch[] GetBatchList(BatchCriteria criteria, Context context) {
            // criteria is serialized as the filter element. The server decides which batches
            // match, and the proxy does no filtering of its own.
            object[] results = this.Invoke("GetBatchList", new object[] {
                        criteria,
                        context});
            // The whole array is a single return value, so results has one entry however many
            // batches match: three batches give results.Length of 1, with a Batch[] of length 3 at
            // index 0. A null entry casts to a null array without error, so callers cannot count
            // on getting a non-null array.
            return ((Batch[])(results[0]));
        }
        
        /// <remarks/>
        public void GetBatchListAsync(BatchCriteria criteria, Context context) {
            this.GetBatchListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetBatchListAsync(BatchCriteria criteria, Context context, object userState) {
            // Lazy creation of the list callback, separate from the one used by the batch key
            // lookup.
            if ((this.GetBatchListOperationCompleted == null)) {
                this.GetBatchListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBatchListOperationCompleted);
            }
            // The criteria object is captured into the argument array now and serialized on the
            // background request, so changing it before completion is not a reliable way to alter
            // this call.
            this.InvokeAsync("GetBatchList", new object[] {
                        criteria,
                        context}, this.GetBatchListOperationCompleted, userState);
        }
        
        private void OnGetBatchListOperationCompleted(object arg) {
            // Skips all work when no listener is attached to the batch list completion.
            if ((this.getBatchListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results still holds the whole reply array; GetBatchListCompletedEventArgs
                // receives it unchanged, and the Batch[] stays at its first position.
                this.getBatchListCompleted(this, new GetBatchListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBankByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Bank GetBankByKey(BankKey key, Context context) {
            // The operation name string must match the name of the method that carries the
            // SoapDocumentMethod attribute, because Invoke looks up the serialization details by
            // that name. Renaming the method without also changing the string breaks the call at
            // run time.
            object[] results = this.Invoke("GetBankByKey", new object[] {
                        key,
                        context});
            // Returns whatever bank the reply carried at index 0. The proxy adds no caching, so
            // each call is a full network round trip.
            return ((Bank)(results[0]));
        }
        
        /// <remarks/>
        public void GetBankByKeyAsync(BankKey key, Context context) {
            // Null-state shortcut for the asynchronous bank lookup.
            this.GetBankByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetBankByKeyAsync(BankKey key, Context context, object userState) {
            // Checked on every call but assigned once per proxy instance, so the cached delegate
            // stays bound to this instance's completion method.
            if ((this.GetBankByKeyOperationCompleted == null)) {
                this.GetBankByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBankByKeyOperationCompleted);
            }
            // The operation name here must be the same string used by the blocking GetBankByKey,
            // since both routes reach the same server operation and serializer settings.
            this.InvokeAsync("GetBankByKey", new object[] {
                        key,
                        context}, this.GetBankByKeyOperationCompleted, userState);
        }
        
        private void OnGetBankByKeyOperationCompleted(object arg) {
            // The null test comes first, so no event arguments are built when nobody is listening.
            if ((this.getBankByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The bank lookup event args wrap the raw Results array, and the Bank sits at
                // index 0 just as in the blocking call.
                this.getBankByKeyCompleted(this, new GetBankByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBankList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Bank[] GetBankList(BankCriteria criteria, Context context) {
            // Like every list operation here, this takes a criteria object instead of a key and
            // answers with an array.
            object[] results = this.Invoke("GetBankList", new object[] {
                        criteria,
                        context});
            // An array cast does not convert element types, so the reply must deserialize to a
            // Bank array. Five matching banks arrive as one Bank[] of length 5 in results[0].
            return ((Bank[])(results[0]));
        }
        
        /// <remarks/>
        public void GetBankListAsync(BankCriteria criteria, Context context) {
            this.GetBankListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetBankListAsync(BankCriteria criteria, Context context, object userState) {
            // Separate cached callback for bank lists; it is never shared with the bank key
            // lookup.
            if ((this.GetBankListOperationCompleted == null)) {
                this.GetBankListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBankListOperationCompleted);
            }
            // Starts the bank list request and returns before any data exists, so the results can
            // be read only in the completed handler.
            this.InvokeAsync("GetBankList", new object[] {
                        criteria,
                        context}, this.GetBankListOperationCompleted, userState);
        }
        
        private void OnGetBankListOperationCompleted(object arg) {
            if ((this.getBankListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the raw Results to GetBankListCompletedEventArgs together with the error
                // and cancellation state, using the proxy as sender.
                this.getBankListCompleted(this, new GetBankListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCountryRegionCodeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CountryRegionCode GetCountryRegionCodeByKey(CountryRegionCodeKey key, Context context) {
            // Sends the country/region key with the shared context as a document-literal request,
            // so the XML matches the schema directly with no SOAP encoding.
            object[] results = this.Invoke("GetCountryRegionCodeByKey", new object[] {
                        key,
                        context});
            // A single CountryRegionCode comes back at index 0 of the reply.
            return ((CountryRegionCode)(results[0]));
        }
        
        /// <remarks/>
        public void GetCountryRegionCodeByKeyAsync(CountryRegionCodeKey key, Context context) {
            this.GetCountryRegionCodeByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetCountryRegionCodeByKeyAsync(CountryRegionCodeKey key, Context context, object userState) {
            // The callback for country/region lookups is created on first use and reused
            // afterwards.
            if ((this.GetCountryRegionCodeByKeyOperationCompleted == null)) {
                this.GetCountryRegionCodeByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCountryRegionCodeByKeyOperationCompleted);
            }
            // The userState passed here is the only value that links this request to its
            // completion event.
            this.InvokeAsync("GetCountryRegionCodeByKey", new object[] {
                        key,
                        context}, this.GetCountryRegionCodeByKeyOperationCompleted, userState);
        }
        
        private void OnGetCountryRegionCodeByKeyOperationCompleted(object arg) {
            if ((this.getCountryRegionCodeByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The country/region code result is read from Results through
                // GetCountryRegionCodeByKeyCompletedEventArgs after completion.
                this.getCountryRegionCodeByKeyCompleted(this, new GetCountryRegionCodeByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCountryRegionCodeList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CountryRegionCode[] GetCountryRegionCodeList(CountryRegionCodeCriteria criteria, Context context) {
            // The criteria choose which country/region codes the server returns; an empty match is
            // still a single return value at index 0.
            object[] results = this.Invoke("GetCountryRegionCodeList", new object[] {
                        criteria,
                        context});
            // Cast of the single return element to the country/region array; the element count
            // comes from the reply, not from the criteria.
            return ((CountryRegionCode[])(results[0]));
        }
        
        /// <remarks/>
        public void GetCountryRegionCodeListAsync(CountryRegionCodeCriteria criteria, Context context) {
            this.GetCountryRegionCodeListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetCountryRegionCodeListAsync(CountryRegionCodeCriteria criteria, Context context, object userState) {
            if ((this.GetCountryRegionCodeListOperationCompleted == null)) {
                this.GetCountryRegionCodeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCountryRegionCodeListOperationCompleted);
            }
            // Queues the country/region list request with its own callback, independent of the
            // by-key lookup.
            this.InvokeAsync("GetCountryRegionCodeList", new object[] {
                        criteria,
                        context}, this.GetCountryRegionCodeListOperationCompleted, userState);
        }
        
        private void OnGetCountryRegionCodeListOperationCompleted(object arg) {
            if ((this.getCountryRegionCodeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards Results, Error, Cancelled and UserState in that order to the list event
                // args constructor.
                this.getCountryRegionCodeListCompleted(this, new GetCountryRegionCodeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetGLAccountFormatList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GLAccountFormat[] GetGLAccountFormatList(GLAccountFormatCriteria criteria, Context context) {
            // GL account formats can only be requested by criteria in this group; the request
            // wraps the criteria and the context.
            object[] results = this.Invoke("GetGLAccountFormatList", new object[] {
                        criteria,
                        context});
            // One GLAccountFormat[] arrives at index 0, whatever its length.
            return ((GLAccountFormat[])(results[0]));
        }
        
        /// <remarks/>
        public void GetGLAccountFormatListAsync(GLAccountFormatCriteria criteria, Context context) {
            this.GetGLAccountFormatListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetGLAccountFormatListAsync(GLAccountFormatCriteria criteria, Context context, object userState) {
            if ((this.GetGLAccountFormatListOperationCompleted == null)) {
                // Binds the GL account format completion to this proxy instance on first
                // asynchronous use.
                this.GetGLAccountFormatListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGLAccountFormatListOperationCompleted);
            }
            // Returns without waiting; the format list arrives only through the completion
            // callback.
            this.InvokeAsync("GetGLAccountFormatList", new object[] {
                        criteria,
                        context}, this.GetGLAccountFormatListOperationCompleted, userState);
        }
        
        private void OnGetGLAccountFormatListOperationCompleted(object arg) {
            if ((this.getGLAccountFormatListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the whole reply through GetGLAccountFormatListCompletedEventArgs, so any
                // error recorded by the base class reaches the subscriber.
                this.getGLAccountFormatListCompleted(this, new GetGLAccountFormatListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPaymentCardTypeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentCardType GetPaymentCardTypeByKey(PaymentCardTypeKey key, Context context) {
            // Looks up one payment card type by its key, using the same wrapped literal style as
            // every other operation here.
            object[] results = this.Invoke("GetPaymentCardTypeByKey", new object[] {
                        key,
                        context});
            // The payment card type is the first and only return element.
            return ((PaymentCardType)(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentCardTypeByKeyAsync(PaymentCardTypeKey key, Context context) {
            this.GetPaymentCardTypeByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetPaymentCardTypeByKeyAsync(PaymentCardTypeKey key, Context context, object userState) {
            if ((this.GetPaymentCardTypeByKeyOperationCompleted == null)) {
                // Caches the payment card type callback so repeated asynchronous lookups reuse one
                // delegate.
                this.GetPaymentCardTypeByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentCardTypeByKeyOperationCompleted);
            }
            this.InvokeAsync("GetPaymentCardTypeByKey", new object[] {
                        key,
                        context}, this.GetPaymentCardTypeByKeyOperationCompleted, userState);
        }
        
        private void OnGetPaymentCardTypeByKeyOperationCompleted(object arg) {
            if ((this.getPaymentCardTypeByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds the payment card event args from the raw reply only when a handler
                // exists.
                this.getPaymentCardTypeByKeyCompleted(this, new GetPaymentCardTypeByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPaymentCardTypeList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentCardType[] GetPaymentCardTypeList(PaymentCardTypeCriteria criteria, Context context) {
            // Payment card types matching the criteria come back as one array element of the
            // reply.
            object[] results = this.Invoke("GetPaymentCardTypeList", new object[] {
                        criteria,
                        context});
            // A null entry yields a null PaymentCardType[] without error, which callers must
            // handle alongside an empty array.
            return ((PaymentCardType[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentCardTypeListAsync(PaymentCardTypeCriteria criteria, Context context) {
            this.GetPaymentCardTypeListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPaymentCardTypeListAsync(PaymentCardTypeCriteria criteria, Context context, object userState) {
            if ((this.GetPaymentCardTypeListOperationCompleted == null)) {
                this.GetPaymentCardTypeListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentCardTypeListOperationCompleted);
            }
            // Starts the payment card list request, tagged with the caller's userState for
            // correlation.
            this.InvokeAsync("GetPaymentCardTypeList", new object[] {
                        criteria,
                        context}, this.GetPaymentCardTypeListOperationCompleted, userState);
        }
        
        private void OnGetPaymentCardTypeListOperationCompleted(object arg) {
            if ((this.getPaymentCardTypeListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raised on the captured synchronization context, so handlers on a UI thread can
                // touch controls directly.
                this.getPaymentCardTypeListCompleted(this, new GetPaymentCardTypeListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPaymentTermsByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentTerms GetPaymentTermsByKey(PaymentTermsKey key, Context context) {
            // Requests one set of payment terms by key; the name string and method name must stay
            // in step.
            object[] results = this.Invoke("GetPaymentTermsByKey", new object[] {
                        key,
                        context});
            // PaymentTerms is read from index 0, the position the base class gives the return
            // value.
            return ((PaymentTerms)(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentTermsByKeyAsync(PaymentTermsKey key, Context context) {
            this.GetPaymentTermsByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetPaymentTermsByKeyAsync(PaymentTermsKey key, Context context, object userState) {
            if ((this.GetPaymentTermsByKeyOperationCompleted == null)) {
                // The payment terms callback is created once per proxy and reused.
                this.GetPaymentTermsByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentTermsByKeyOperationCompleted);
            }
            this.InvokeAsync("GetPaymentTermsByKey", new object[] {
                        key,
                        context}, this.GetPaymentTermsByKeyOperationCompleted, userState);
        }
        
        private void OnGetPaymentTermsByKeyOperationCompleted(object arg) {
            if ((this.getPaymentTermsByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The result reaches the subscriber only through Results in
                // GetPaymentTermsByKeyCompletedEventArgs.
                this.getPaymentTermsByKeyCompleted(this, new GetPaymentTermsByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPaymentTermsList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PaymentTerms[] GetPaymentTermsList(PaymentTermsCriteria criteria, Context context) {
            // Sends the payment terms criteria and context; any matching is done on the server.
            object[] results = this.Invoke("GetPaymentTermsList", new object[] {
                        criteria,
                        context});
            // All matching payment terms arrive as a single array at index 0.
            return ((PaymentTerms[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPaymentTermsListAsync(PaymentTermsCriteria criteria, Context context) {
            this.GetPaymentTermsListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPaymentTermsListAsync(PaymentTermsCriteria criteria, Context context, object userState) {
            if ((this.GetPaymentTermsListOperationCompleted == null)) {
                this.GetPaymentTermsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPaymentTermsListOperationCompleted);
            }
            // Queues the payment terms list call and returns before the reply arrives.
            this.InvokeAsync("GetPaymentTermsList", new object[] {
                        criteria,
                        context}, this.GetPaymentTermsListOperationCompleted, userState);
        }
        
        private void OnGetPaymentTermsListOperationCompleted(object arg) {
            if ((this.getPaymentTermsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the payment terms list reply to its event args, with this proxy as
                // sender.
                this.getPaymentTermsListCompleted(this, new GetPaymentTermsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalespersonByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Salesperson GetSalespersonByKey(SalespersonKey key, Context context) {
            // Fetches one salesperson by key through the blocking call path.
            object[] results = this.Invoke("GetSalespersonByKey", new object[] {
                        key,
                        context});
            // The full Salesperson record is at index 0 of the reply.
            return ((Salesperson)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalespersonByKeyAsync(SalespersonKey key, Context context) {
            this.GetSalespersonByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalespersonByKeyAsync(SalespersonKey key, Context context, object userState) {
            if ((this.GetSalespersonByKeyOperationCompleted == null)) {
                // The cached salesperson lookup callback is bound to this instance's completion
                // method.
                this.GetSalespersonByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalespersonByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalespersonByKey", new object[] {
                        key,
                        context}, this.GetSalespersonByKeyOperationCompleted, userState);
        }
        
        private void OnGetSalespersonByKeyOperationCompleted(object arg) {
            if ((this.getSalespersonByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the salesperson reply for subscribers, leaving them to check Error before
                // reading the result.
                this.getSalespersonByKeyCompleted(this, new GetSalespersonByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalespersonList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalespersonSummary[] GetSalespersonList(SalespersonCriteria criteria, Context context) {
            // The list call for salespeople uses criteria and, unlike the key lookup, answers with
            // summary elements.
            object[] results = this.Invoke("GetSalespersonList", new object[] {
                        criteria,
                        context});
            // Returns SalespersonSummary elements, not the Salesperson type returned by
            // GetSalespersonByKey, so list results and key lookups give back different types and
            // are not interchangeable.
            return ((SalespersonSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalespersonListAsync(SalespersonCriteria criteria, Context context) {
            this.GetSalespersonListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalespersonListAsync(SalespersonCriteria criteria, Context context, object userState) {
            if ((this.GetSalespersonListOperationCompleted == null)) {
                this.GetSalespersonListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalespersonListOperationCompleted);
            }
            // Starts the salesperson list request with its own cached callback.
            this.InvokeAsync("GetSalespersonList", new object[] {
                        criteria,
                        context}, this.GetSalespersonListOperationCompleted, userState);
        }
        
        private void OnGetSalespersonListOperationCompleted(object arg) {
            if ((this.getSalespersonListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Hands the summary array reply to GetSalespersonListCompletedEventArgs without
                // unpacking it.
                this.getSalespersonListCompleted(this, new GetSalespersonListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesTerritoryByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesTerritory GetSalesTerritoryByKey(SalesTerritoryKey key, Context context) {
            // Looks up one sales territory by key and blocks until the reply or a fault arrives.
            object[] results = this.Invoke("GetSalesTerritoryByKey", new object[] {
                        key,
                        context});
            // The SalesTerritory record is taken from the first reply element.
            return ((SalesTerritory)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesTerritoryByKeyAsync(SalesTerritoryKey key, Context context) {
            this.GetSalesTerritoryByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesTerritoryByKeyAsync(SalesTerritoryKey key, Context context, object userState) {
            if ((this.GetSalesTerritoryByKeyOperationCompleted == null)) {
                this.GetSalesTerritoryByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesTerritoryByKeyOperationCompleted);
            }
            // Queues the territory lookup; the caller's userState comes back untouched in the
            // completion event.
            this.InvokeAsync("GetSalesTerritoryByKey", new object[] {
                        key,
                        context}, this.GetSalesTerritoryByKeyOperationCompleted, userState);
        }
        
        private void OnGetSalesTerritoryByKeyOperationCompleted(object arg) {
            if ((this.getSalesTerritoryByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds territory lookup event args only when a subscriber is present.
                this.getSalesTerritoryByKeyCompleted(this, new GetSalesTerritoryByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesTerritoryList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesTerritorySummary[] GetSalesTerritoryList(SalesTerritoryCriteria criteria, Context context) {
            // As with salespeople, the territory list answers with summary elements rather than
            // full records.
            object[] results = this.Invoke("GetSalesTerritoryList", new object[] {
                        criteria,
                        context});
            // SalesTerritorySummary[] is the type for the list, while GetSalesTerritoryByKey
            // returns SalesTerritory.
            return ((SalesTerritorySummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesTerritoryListAsync(SalesTerritoryCriteria criteria, Context context) {
            this.GetSalesTerritoryListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesTerritoryListAsync(SalesTerritoryCriteria criteria, Context context, object userState) {
            if ((this.GetSalesTerritoryListOperationCompleted == null)) {
                this.GetSalesTerritoryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesTerritoryListOperationCompleted);
            }
            // Starts the territory list call asynchronously, tagged with the caller's state.
            this.InvokeAsync("GetSalesTerritoryList", new object[] {
                        criteria,
                        context}, this.GetSalesTerritoryListOperationCompleted, userState);
        }
        
        private void OnGetSalesTerritoryListOperationCompleted(object arg) {
            if ((this.getSalesTerritoryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the raw territory list reply together with its error, cancellation and
                // state.
                this.getSalesTerritoryListCompleted(this, new GetSalesTerritoryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetShippingMethodByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ShippingMethod GetShippingMethodByKey(ShippingMethodKey key, Context context) {
            // Looks up one shipping method by key, sending the key before the context as the
            // signature requires.
            object[] results = this.Invoke("GetShippingMethodByKey", new object[] {
                        key,
                        context});
            // The ShippingMethod is read from index 0 of the reply.
            return ((ShippingMethod)(results[0]));
        }
        
        /// <remarks/>
        public void GetShippingMethodByKeyAsync(ShippingMethodKey key, Context context) {
            this.GetShippingMethodByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetShippingMethodByKeyAsync(ShippingMethodKey key, Context context, object userState) {
            if ((this.GetShippingMethodByKeyOperationCompleted == null)) {
                // The shipping method lookup callback is created once and reused by later
                // asynchronous calls.
                this.GetShippingMethodByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetShippingMethodByKeyOperationCompleted);
            }
            this.InvokeAsync("GetShippingMethodByKey", new object[] {
                        key,
                        context}, this.GetShippingMethodByKeyOperationCompleted, userState);
        }
        
        private void OnGetShippingMethodByKeyOperationCompleted(object arg) {
            if ((this.getShippingMethodByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the shipping method reply in GetShippingMethodByKeyCompletedEventArgs for
                // subscribers.
                this.getShippingMethodByKeyCompleted(this, new GetShippingMethodByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetShippingMethodList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ShippingMethod[] GetShippingMethodList(ShippingMethodCriteria criteria, Context context) {
            // The shipping method list takes criteria and returns full ShippingMethod elements,
            // not summaries.
            object[] results = this.Invoke("GetShippingMethodList", new object[] {
                        criteria,
                        context});
            // One ShippingMethod[] sits at index 0 however many methods match, and it can be null.
            return ((ShippingMethod[])(results[0]));
        }
        
        /// <remarks/>
        public void GetShippingMethodListAsync(ShippingMethodCriteria criteria, Context context) {
            this.GetShippingMethodListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetShippingMethodListAsync(ShippingMethodCriteria criteria, Context context, object userState) {
            if ((this.GetShippingMethodListOperationCompleted == null)) {
                this.GetShippingMethodListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetShippingMethodListOperationCompleted);
            }
            // Starts the shipping method list request; its outcome arrives only through the
            // completion callback.
            this.InvokeAsync("GetShippingMethodList", new object[] {
                        criteria,
                        context}, this.GetShippingMethodListOperationCompleted, userState);
        }
        
        private void OnGetShippingMethodListOperationCompleted(object arg) {
            if ((this.getShippingMethodListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Last completion method in this group; like the others, it raises the event with
                // this proxy as sender and the reply passed through unchanged.
                this.getShippingMethodListCompleted(this, new GetShippingMethodListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
