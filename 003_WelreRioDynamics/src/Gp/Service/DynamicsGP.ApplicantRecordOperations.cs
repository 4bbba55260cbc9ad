/*
 * Client-side proxy that sends SOAP document-literal requests for applicant applications,
 * education, references and interviews, in read-by-key, list-by-criteria, create, update and
 * delete forms. Each operation comes as a blocking method, a pair of asynchronous starter
 * overloads and a private completion relay. The blocking path packs the arguments into an object
 * array in declared order and hands it to the inherited Invoke. Invoke serializes the array into a
 * wrapped request under the SOAP action named in the method's attribute, and returns the
 * deserialized response parts. The asynchronous path uses a per-operation SendOrPostCallback
 * field, created on first use and shared by every later call of that operation. The relay turns
 * the base class's completion data into event arguments and passes them to the stored handler
 * delegate.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <remarks/>
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantApplicationByKe" +
            "y", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantApplication GetApplicantApplicationByKey(ApplicantSequenceKey key, Context context) {
            // Invoke finds this method by the name string to read its SOAP attribute and parameter
            // list, so the string must match the method name exactly and the array must list the
            // arguments in declared order. The call blocks until the response arrives. A SOAP
            // fault from the service is thrown as a SoapException, so no result is produced in
            // that case.
            object[] results = this.Invoke("GetApplicantApplicationByKey", new object[] {
                        key,
                        context});
            // Index 0 of the results array holds the deserialized return element; any out
            // parameters would follow it, and this operation has none. A null value passes through
            // the cast unchanged, so callers should be ready for a null record.
            return ((ApplicantApplication)(results[0]));
        }

        /// <remarks/>
        public void GetApplicantApplicationByKeyAsync(ApplicantSequenceKey key, Context context) {
            // Forwards with a null user state, so the call carries no object that a completion
            // handler could match, or that CancelAsync could target.
            this.GetApplicantApplicationByKeyAsync(key, context, null);
        }

        /// <remarks/>
        public void GetApplicantApplicationByKeyAsync(ApplicantSequenceKey key, Context context, object userState) {
            // The callback delegate is built on the first asynchronous call of this operation and
            // kept in a field, so later calls reuse it instead of allocating a new one.
            if ((this.GetApplicantApplicationByKeyOperationCompleted == null)) {
                this.GetApplicantApplicationByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantApplicationByKeyOperationCompleted);
            }
            // InvokeAsync returns at once and sends the same argument array as the blocking call.
            // When the exchange ends, the base class posts the completion delegate through the
            // synchronization context captured at the start. A failure is not thrown here; it
            // arrives in the Error property of the completion data. A non-null user state that is
            // still in use by a pending call is rejected by the base class.
            this.InvokeAsync("GetApplicantApplicationByKey", new object[] {
                        key,
                        context}, this.GetApplicantApplicationByKeyOperationCompleted, userState);
        }

        /// <summary>
        /// Receives the completion that InvokeAsync posts and converts it into the typed event
        /// arguments for this operation before raising the handler.
        /// </summary>
        private void OnGetApplicantApplicationByKeyOperationCompleted(object arg) {
            // When no handler is attached, the outcome is dropped without notice, and that
            // includes any error.
            if ((this.getApplicantApplicationByKeyCompleted != null)) {
                // The cast matches the type the base class passes to callbacks registered through
                // InvokeAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw Results array is passed through unchanged, along with Error, Cancelled
                // and UserState. Subscribers can use these to tell a failed, cancelled or finished
                // call apart and to match it to the state they supplied.
                this.getApplicantApplicationByKeyCompleted(this, new GetApplicantApplicationByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantApplicationList" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantApplicationSummary[] GetApplicantApplicationList(ApplicantApplicationCriteria criteria, Context context) {
            // Same calling pattern as the by-key read, but the request carries a criteria object
            // in place of a key, and the answer is a collection.
            object[] results = this.Invoke("GetApplicantApplicationList", new object[] {
                        criteria,
                        context});
            // The whole list arrives as a single response element at index 0. Its elements are
            // ApplicantApplicationSummary, a different type from the ApplicantApplication that the
            // by-key read returns.
            return ((ApplicantApplicationSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantApplicationListAsync(ApplicantApplicationCriteria criteria, Context context) {
            // Forwards with a null user state, like the other two-argument starters.
            this.GetApplicantApplicationListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantApplicationListAsync(ApplicantApplicationCriteria criteria, Context context, object userState) {
            // Every operation has its own callback field, so creating this one leaves the
            // callbacks of other operations untouched.
            if ((this.GetApplicantApplicationListOperationCompleted == null)) {
                this.GetApplicantApplicationListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantApplicationListOperationCompleted);
            }
            // The operation name string here must match the blocking method's name, because the
            // base class resolves the SOAP metadata through it for asynchronous calls too.
            this.InvokeAsync("GetApplicantApplicationList", new object[] {
                        criteria,
                        context}, this.GetApplicantApplicationListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for the list call; it follows the same path as the by-key relay but
        /// builds the list-specific argument type.
        /// </summary>
        private void OnGetApplicantApplicationListOperationCompleted(object arg) {
            // The handler delegate is checked for null because the relay runs even when nobody
            // subscribed.
            if ((this.getApplicantApplicationListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The summary array is not unpacked here; it travels inside the Results array
                // passed to the event arguments.
                this.getApplicantApplicationListCompleted(this, new GetApplicantApplicationListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantApplication" +
            "", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantApplication(ApplicantSequenceKey businessObjectKey, Context context, Policy policy) {
            // The delete request sends the key, context and policy in that order. The operation
            // returns no value, so the array from Invoke is ignored, and success is shown only by
            // the absence of an exception.
            this.Invoke("DeleteApplicantApplication", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteApplicantApplicationAsync(ApplicantSequenceKey businessObjectKey, Context context, Policy policy) {
            // Supplies null as the user state and delegates to the four-argument overload, which
            // does the real work.
            this.DeleteApplicantApplicationAsync(businessObjectKey, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteApplicantApplicationAsync(ApplicantSequenceKey businessObjectKey, Context context, Policy policy, object userState) {
            // Lazily creates the shared completion callback for application deletes, as the other
            // operations do.
            if ((this.DeleteApplicantApplicationOperationCompleted == null)) {
                this.DeleteApplicantApplicationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantApplicationOperationCompleted);
            }
            // The argument array must keep the same three-element order as the blocking delete,
            // because both are serialized against the same method signature.
            this.InvokeAsync("DeleteApplicantApplication", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantApplicationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for an operation without a return value.
        /// </summary>
        private void OnDeleteApplicantApplicationOperationCompleted(object arg) {
            // When nothing is subscribed, a failed delete goes unreported on the asynchronous
            // path.
            if ((this.deleteApplicantApplicationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Operations with no result use the plain AsyncCompletedEventArgs, which has no
                // Results slot, so the response array from the base class is discarded.
                this.deleteApplicantApplicationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantEducationByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantEducation GetApplicantEducationByKey(ApplicantSequenceKey key, Context context) {
            // The education read takes an ApplicantSequenceKey, the same key type used to read and
            // delete an application.
            object[] results = this.Invoke("GetApplicantEducationByKey", new object[] {
                        key,
                        context});
            // Casts the single response part to ApplicantEducation; a null value passes through.
            return ((ApplicantEducation)(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantEducationByKeyAsync(ApplicantSequenceKey key, Context context) {
            // Two-argument form that starts the education read without a state object.
            this.GetApplicantEducationByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantEducationByKeyAsync(ApplicantSequenceKey key, Context context, object userState) {
            // The callback is created only once for this operation, on the first asynchronous
            // read.
            if ((this.GetApplicantEducationByKeyOperationCompleted == null)) {
                this.GetApplicantEducationByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantEducationByKeyOperationCompleted);
            }
            // Starts the request and returns immediately; the result comes back later through the
            // education by-key completion relay.
            this.InvokeAsync("GetApplicantEducationByKey", new object[] {
                        key,
                        context}, this.GetApplicantEducationByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the finished asynchronous education read to its subscriber, if one is attached.
        /// </summary>
        private void OnGetApplicantEducationByKeyOperationCompleted(object arg) {
            if ((this.getApplicantEducationByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed arguments receive the raw Results array, with the returned
                // ApplicantEducation at index 0.
                this.getApplicantEducationByKeyCompleted(this, new GetApplicantEducationByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantEducationList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantEducation[] GetApplicantEducationList(ApplicantEducationCriteria criteria, Context context) {
            // Education lookup by criteria; it is sent and deserialized exactly like the other
            // list calls.
            object[] results = this.Invoke("GetApplicantEducationList", new object[] {
                        criteria,
                        context});
            // Unlike the application, reference and interview lists, this list returns full
            // ApplicantEducation objects rather than a summary type.
            return ((ApplicantEducation[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantEducationListAsync(ApplicantEducationCriteria criteria, Context context) {
            // Starts the education list call with no user state.
            this.GetApplicantEducationListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantEducationListAsync(ApplicantEducationCriteria criteria, Context context, object userState) {
            // The callback field for education lists is set up on first use and then shared by all
            // later list calls.
            if ((this.GetApplicantEducationListOperationCompleted == null)) {
                this.GetApplicantEducationListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantEducationListOperationCompleted);
            }
            // The criteria and context go into the array in the order the blocking method declares
            // them.
            this.InvokeAsync("GetApplicantEducationList", new object[] {
                        criteria,
                        context}, this.GetApplicantEducationListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for the asynchronous education list.
        /// </summary>
        private void OnGetApplicantEducationListOperationCompleted(object arg) {
            if ((this.getApplicantEducationListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error, cancellation flag and user state are copied straight from the base
                // class's completion data.
                this.getApplicantEducationListCompleted(this, new GetApplicantEducationListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantEducation", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantEducation(ApplicantEducation businessObject, Context context, Policy policy) {
            // Create and update send the whole business object rather than a key, followed by
            // context and policy. The service returns nothing, so only an exception signals
            // failure.
            this.Invoke("CreateApplicantEducation", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateApplicantEducationAsync(ApplicantEducation businessObject, Context context, Policy policy) {
            // Starts the create with a null user state, which leaves the call anonymous in its
            // completion event.
            this.CreateApplicantEducationAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantEducationAsync(ApplicantEducation businessObject, Context context, Policy policy, object userState) {
            // On the first asynchronous create, this stores the delegate that later creates reuse.
            if ((this.CreateApplicantEducationOperationCompleted == null)) {
                this.CreateApplicantEducationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantEducationOperationCompleted);
            }
            // Failures in the asynchronous create arrive through the relay's Error property
            // instead of being thrown here.
            this.InvokeAsync("CreateApplicantEducation", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantEducationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the end of an asynchronous education create.
        /// </summary>
        private void OnCreateApplicantEducationOperationCompleted(object arg) {
            if ((this.createApplicantEducationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // No Results array is passed on, since the create has no return value.
                this.createApplicantEducationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantEducation", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantEducation(ApplicantEducation businessObject, Context context, Policy policy) {
            // The method name string and the SOAP action attribute are the only things that set
            // this apart from the create call. If the operation is renamed, both must change
            // together with the method name.
            this.Invoke("UpdateApplicantEducation", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateApplicantEducationAsync(ApplicantEducation businessObject, Context context, Policy policy) {
            // Starts the update with a null user state.
            this.UpdateApplicantEducationAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantEducationAsync(ApplicantEducation businessObject, Context context, Policy policy, object userState) {
            // Each of create, update and delete has its own callback field, even though their
            // relays look alike.
            if ((this.UpdateApplicantEducationOperationCompleted == null)) {
                this.UpdateApplicantEducationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantEducationOperationCompleted);
            }
            // The same three-part argument array is sent as in the blocking update.
            this.InvokeAsync("UpdateApplicantEducation", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantEducationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relay for asynchronous education updates.
        /// </summary>
        private void OnUpdateApplicantEducationOperationCompleted(object arg) {
            if ((this.updateApplicantEducationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds plain completion arguments, because the update returns nothing.
                this.updateApplicantEducationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantEducation", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantEducation(ApplicantSequenceKey businessObjectKey, Context context, Policy policy) {
            // Education deletes are keyed by ApplicantSequenceKey, the same type that the
            // education read uses.
            this.Invoke("DeleteApplicantEducation", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteApplicantEducationAsync(ApplicantSequenceKey businessObjectKey, Context context, Policy policy) {
            // Forwards to the four-argument delete with no state object.
            this.DeleteApplicantEducationAsync(businessObjectKey, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteApplicantEducationAsync(ApplicantSequenceKey businessObjectKey, Context context, Policy policy, object userState) {
            // The delete callback is created once and kept for reuse.
            if ((this.DeleteApplicantEducationOperationCompleted == null)) {
                this.DeleteApplicantEducationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantEducationOperationCompleted);
            }
            // Errors from this asynchronous delete surface only in the completion event.
            this.InvokeAsync("DeleteApplicantEducation", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantEducationOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the end of an asynchronous education delete.
        /// </summary>
        private void OnDeleteApplicantEducationOperationCompleted(object arg) {
            if ((this.deleteApplicantEducationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // With no handler attached, the outcome of the delete is not observed.
                this.deleteApplicantEducationCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantReferenceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantReference GetApplicantReferenceByKey(ApplicantReferenceKey key, Context context) {
            // References use their own key type, ApplicantReferenceKey, unlike the sequence key
            // used for applications and education.
            object[] results = this.Invoke("GetApplicantReferenceByKey", new object[] {
                        key,
                        context});
            // The single return element at index 0 is cast to ApplicantReference.
            return ((ApplicantReference)(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantReferenceByKeyAsync(ApplicantReferenceKey key, Context context) {
            // Two-argument form of the asynchronous reference read.
            this.GetApplicantReferenceByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantReferenceByKeyAsync(ApplicantReferenceKey key, Context context, object userState) {
            // Creates the reference-read callback on first use.
            if ((this.GetApplicantReferenceByKeyOperationCompleted == null)) {
                this.GetApplicantReferenceByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantReferenceByKeyOperationCompleted);
            }
            // Sends the key and context without blocking; the result arrives through the by-key
            // relay below.
            this.InvokeAsync("GetApplicantReferenceByKey", new object[] {
                        key,
                        context}, this.GetApplicantReferenceByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the asynchronous reference read result to its subscriber.
        /// </summary>
        private void OnGetApplicantReferenceByKeyOperationCompleted(object arg) {
            if ((this.getApplicantReferenceByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The ApplicantReference travels inside the raw Results array given to the typed
                // arguments.
                this.getApplicantReferenceByKeyCompleted(this, new GetApplicantReferenceByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantReferenceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantReferenceSummary[] GetApplicantReferenceList(ApplicantReferenceCriteria criteria, Context context) {
            // Reference lookup by criteria, sent and deserialized like the other list operations.
            object[] results = this.Invoke("GetApplicantReferenceList", new object[] {
                        criteria,
                        context});
            // The result is an array of ApplicantReferenceSummary, not full ApplicantReference
            // objects.
            return ((ApplicantReferenceSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantReferenceListAsync(ApplicantReferenceCriteria criteria, Context context) {
            // Starts the reference list call with a null user state.
            this.GetApplicantReferenceListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantReferenceListAsync(ApplicantReferenceCriteria criteria, Context context, object userState) {
            // The list callback is created on the first asynchronous list call and then reused.
            if ((this.GetApplicantReferenceListOperationCompleted == null)) {
                this.GetApplicantReferenceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantReferenceListOperationCompleted);
            }
            // The argument order must match the blocking list method.
            this.InvokeAsync("GetApplicantReferenceList", new object[] {
                        criteria,
                        context}, this.GetApplicantReferenceListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for asynchronous reference lists.
        /// </summary>
        private void OnGetApplicantReferenceListOperationCompleted(object arg) {
            if ((this.getApplicantReferenceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the summary array along inside Results, together with error, cancellation
                // and state.
                this.getApplicantReferenceListCompleted(this, new GetApplicantReferenceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantReference", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantReference(ApplicantReference businessObject, Context context, Policy policy) {
            // Sends a complete ApplicantReference for creation; nothing comes back apart from a
            // possible fault.
            this.Invoke("CreateApplicantReference", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateApplicantReferenceAsync(ApplicantReference businessObject, Context context, Policy policy) {
            // Starts the reference create anonymously.
            this.CreateApplicantReferenceAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantReferenceAsync(ApplicantReference businessObject, Context context, Policy policy, object userState) {
            // Lazily creates the delegate that asynchronous reference creates use.
            if ((this.CreateApplicantReferenceOperationCompleted == null)) {
                this.CreateApplicantReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantReferenceOperationCompleted);
            }
            // Any failure is reported later through the completion relay, not as an exception
            // here.
            this.InvokeAsync("CreateApplicantReference", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantReferenceOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the end of an asynchronous reference create.
        /// </summary>
        private void OnCreateApplicantReferenceOperationCompleted(object arg) {
            if ((this.createApplicantReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses plain completion arguments because there is no return value.
                this.createApplicantReferenceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantReference", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantReference(ApplicantReference businessObject, Context context, Policy policy) {
            // The reference update is shaped like the create and differs only in its operation
            // name and SOAP action.
            this.Invoke("UpdateApplicantReference", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateApplicantReferenceAsync(ApplicantReference businessObject, Context context, Policy policy) {
            // Forwards to the four-argument update with null state.
            this.UpdateApplicantReferenceAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantReferenceAsync(ApplicantReference businessObject, Context context, Policy policy, object userState) {
            // Creates the reference-update callback once.
            if ((this.UpdateApplicantReferenceOperationCompleted == null)) {
                this.UpdateApplicantReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantReferenceOperationCompleted);
            }
            // Starts the update; the completion relay reports the outcome.
            this.InvokeAsync("UpdateApplicantReference", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantReferenceOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relay for asynchronous reference updates.
        /// </summary>
        private void OnUpdateApplicantReferenceOperationCompleted(object arg) {
            if ((this.updateApplicantReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // No results are forwarded, only error, cancellation flag and user state.
                this.updateApplicantReferenceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantReference", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantReference(ApplicantReferenceKey businessObjectKey, Context context, Policy policy) {
            // The reference delete takes the same ApplicantReferenceKey type as the reference
            // read.
            this.Invoke("DeleteApplicantReference", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteApplicantReferenceAsync(ApplicantReferenceKey businessObjectKey, Context context, Policy policy) {
            // Starts the reference delete without a state object.
            this.DeleteApplicantReferenceAsync(businessObjectKey, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteApplicantReferenceAsync(ApplicantReferenceKey businessObjectKey, Context context, Policy policy, object userState) {
            // The delete callback field is filled on first use.
            if ((this.DeleteApplicantReferenceOperationCompleted == null)) {
                this.DeleteApplicantReferenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantReferenceOperationCompleted);
            }
            // The argument order must match the blocking delete, which is key, context, then
            // policy.
            this.InvokeAsync("DeleteApplicantReference", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantReferenceOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the end of an asynchronous reference delete.
        /// </summary>
        private void OnDeleteApplicantReferenceOperationCompleted(object arg) {
            if ((this.deleteApplicantReferenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A failed delete is visible only through the Error value passed here.
                this.deleteApplicantReferenceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantInterviewByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantInterview GetApplicantInterviewByKey(ApplicantInterviewTypeKey key, Context context) {
            // Interviews are addressed by ApplicantInterviewTypeKey, and the delete below uses the
            // same key type.
            object[] results = this.Invoke("GetApplicantInterviewByKey", new object[] {
                        key,
                        context});
            // The returned element is cast to ApplicantInterview; a null value passes through the
            // cast.
            return ((ApplicantInterview)(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantInterviewByKeyAsync(ApplicantInterviewTypeKey key, Context context) {
            // Two-argument form of the asynchronous interview read.
            this.GetApplicantInterviewByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantInterviewByKeyAsync(ApplicantInterviewTypeKey key, Context context, object userState) {
            // The interview-read callback is built on first use and reused afterwards.
            if ((this.GetApplicantInterviewByKeyOperationCompleted == null)) {
                this.GetApplicantInterviewByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantInterviewByKeyOperationCompleted);
            }
            // Non-blocking counterpart of the interview read.
            this.InvokeAsync("GetApplicantInterviewByKey", new object[] {
                        key,
                        context}, this.GetApplicantInterviewByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes the finished interview read to its subscriber.
        /// </summary>
        private void OnGetApplicantInterviewByKeyOperationCompleted(object arg) {
            if ((this.getApplicantInterviewByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The returned interview stays inside the raw Results array handed to the typed
                // arguments.
                this.getApplicantInterviewByKeyCompleted(this, new GetApplicantInterviewByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantInterviewList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantInterviewSummary[] GetApplicantInterviewList(ApplicantInterviewCriteria criteria, Context context) {
            // Interview lookup by criteria, handled like the other list calls.
            object[] results = this.Invoke("GetApplicantInterviewList", new object[] {
                        criteria,
                        context});
            // Returns ApplicantInterviewSummary elements, a type distinct from the
            // ApplicantInterview that the by-key read returns.
            return ((ApplicantInterviewSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantInterviewListAsync(ApplicantInterviewCriteria criteria, Context context) {
            // Starts the interview list with a null user state.
            this.GetApplicantInterviewListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantInterviewListAsync(ApplicantInterviewCriteria criteria, Context context, object userState) {
            // The list callback is created once and shared by later interview list calls.
            if ((this.GetApplicantInterviewListOperationCompleted == null)) {
                this.GetApplicantInterviewListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantInterviewListOperationCompleted);
            }
            // Sends criteria and context in declared order without waiting for the reply.
            this.InvokeAsync("GetApplicantInterviewList", new object[] {
                        criteria,
                        context}, this.GetApplicantInterviewListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion relay for asynchronous interview lists.
        /// </summary>
        private void OnGetApplicantInterviewListOperationCompleted(object arg) {
            if ((this.getApplicantInterviewListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the raw results together with the error, cancellation and state values.
                this.getApplicantInterviewListCompleted(this, new GetApplicantInterviewListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantInterview", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantInterview(ApplicantInterview businessObject, Context context, Policy policy) {
            // Sends a complete ApplicantInterview for creation; success is shown only by the
            // absence of an exception.
            this.Invoke("CreateApplicantInterview", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateApplicantInterviewAsync(ApplicantInterview businessObject, Context context, Policy policy) {
            // Starts the interview create anonymously.
            this.CreateApplicantInterviewAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantInterviewAsync(ApplicantInterview businessObject, Context context, Policy policy, object userState) {
            // Creates the interview-create callback on first use.
            if ((this.CreateApplicantInterviewOperationCompleted == null)) {
                this.CreateApplicantInterviewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantInterviewOperationCompleted);
            }
            // The outcome is reported later through the create relay.
            this.InvokeAsync("CreateApplicantInterview", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantInterviewOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relays the end of an asynchronous interview create.
        /// </summary>
        private void OnCreateApplicantInterviewOperationCompleted(object arg) {
            if ((this.createApplicantInterviewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses plain completion arguments because the create returns nothing.
                this.createApplicantInterviewCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantInterview", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantInterview(ApplicantInterview businessObject, Context context, Policy policy) {
            // The interview update mirrors the create apart from its operation name and SOAP
            // action.
            this.Invoke("UpdateApplicantInterview", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateApplicantInterviewAsync(ApplicantInterview businessObject, Context context, Policy policy) {
            // Forwards to the four-argument update with a null state.
            this.UpdateApplicantInterviewAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantInterviewAsync(ApplicantInterview businessObject, Context context, Policy policy, object userState) {
            // The update callback is created once and then reused.
            if ((this.UpdateApplicantInterviewOperationCompleted == null)) {
                this.UpdateApplicantInterviewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantInterviewOperationCompleted);
            }
            // Starts the interview update without blocking.
            this.InvokeAsync("UpdateApplicantInterview", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantInterviewOperationCompleted, userState);
        }
        
        /// <summary>
        /// Relay for asynchronous interview updates.
        /// </summary>
        private void OnUpdateApplicantInterviewOperationCompleted(object arg) {
            if ((this.updateApplicantInterviewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only error, cancellation flag and user state are passed on, since there is no
                // result.
                this.updateApplicantInterviewCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantInterview", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantInterview(ApplicantInterviewTypeKey businessObjectKey, Context context, Policy policy) {
            // Deletes an interview identified by the same ApplicantInterviewTypeKey type that the
            // interview read uses.
            this.Invoke("DeleteApplicantInterview", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteApplicantInterviewAsync(ApplicantInterviewTypeKey businessObjectKey, Context context, Policy policy) {
            // Passes null as the user state to the four-argument delete overload.
            this.DeleteApplicantInterviewAsync(businessObjectKey, context, policy, null);
        }
    }
}
