/*
 * Client-side proxy operations that call SOAP endpoints for employee pay codes, HR requisitions,
 * skills, skill sets and applicants. Each request goes out as a document/literal wrapped message
 * through the SoapHttpClientProtocol base class. Every operation has a blocking method that calls
 * Invoke and, for reads, casts the first element of the returned array. It also has an async
 * overload that forwards a null user state, and an async overload that lazily creates a
 * per-operation SendOrPostCallback, stores it in a field and passes it to InvokeAsync. When a call
 * finishes, the matching private On...Completed method unpacks the InvokeCompletedEventArgs and
 * raises the operation's completed event if a handler is attached. Read operations take a key or
 * criteria plus a Context, while create, update and delete operations also pass a Policy.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The action URI is sent as the SOAPAction header, and the two namespaces qualify the
        /// request and response wrapper elements. With Literal use and Wrapped style, the three
        /// arguments become child elements of one element named after the operation, so editing any
        /// of these values changes the XML the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateEmployeePayCode", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateEmployeePayCode(EmployeePayCode employeePayCode, Context context, Policy policy) {
            // Invoke finds this method's SOAP metadata by the name passed here, so the string must
            // match the method name exactly. The array must list the arguments in parameter order
            // because the serializer writes them by position. The call blocks until the response
            // is read and throws a SoapException when the server answers with a fault. The
            // returned array is discarded because the operation declares no result.
            this.Invoke("UpdateEmployeePayCode", new object[] {
                        employeePayCode,
                        context,
                        policy});
        }

        /// <remarks/>
        public void UpdateEmployeePayCodeAsync(EmployeePayCode employeePayCode, Context context, Policy policy) {
            // Passes null as the user state, so the completion event carries a null UserState and
            // handlers cannot use it to tell concurrent calls of this operation apart.
            this.UpdateEmployeePayCodeAsync(employeePayCode, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateEmployeePayCodeAsync(EmployeePayCode employeePayCode, Context context, Policy policy, object userState) {
            // The callback delegate is built on first use and kept in the field, so later async
            // calls of this operation reuse the same delegate instead of allocating a new one.
            if ((this.UpdateEmployeePayCodeOperationCompleted == null)) {
                this.UpdateEmployeePayCodeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateEmployeePayCodeOperationCompleted);
            }
            // InvokeAsync returns at once while the request runs in the background. The callback
            // is posted to the synchronization context that was current when this method was
            // called, so a call started on a UI thread completes on that thread. userState travels
            // with the call, comes back in the completion arguments and can be passed to
            // CancelAsync to cancel this particular call.
            this.InvokeAsync("UpdateEmployeePayCode", new object[] {
                        employeePayCode,
                        context,
                        policy}, this.UpdateEmployeePayCodeOperationCompleted, userState);
        }
        
        /// <summary>
        /// Target of the callback created above; arg is the InvokeCompletedEventArgs produced by
        /// the base class, holding the exception if any, the cancel flag and the caller's user
        /// state.
        /// </summary>
        private void OnUpdateEmployeePayCodeOperationCompleted(object arg) {
            // With no handler attached the completion is dropped, including any error, and nothing
            // is rethrown, so a failed async update goes unnoticed unless someone subscribes
            // before the call ends.
            if ((this.updateEmployeePayCodeCompleted != null)) {
                // The base class always supplies InvokeCompletedEventArgs for callbacks passed to
                // InvokeAsync, so the cast recovers the Results, Error, Cancelled and UserState
                // values.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // An operation without a result reports through a plain AsyncCompletedEventArgs;
                // handlers must check Error and Cancelled to learn whether the update actually
                // happened.
                this.updateEmployeePayCodeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetHRRequisitionByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public HRRequisition GetHRRequisitionByKey(HRRequisitionNumberKey key, Context context) {
            // The key and context are written, in this order, as children of the
            // GetHRRequisitionByKey wrapper element; the call blocks until the response is
            // deserialized.
            object[] results = this.Invoke("GetHRRequisitionByKey", new object[] {
                        key,
                        context});
            // The wrapped response carries one return value, deserialized as the declared return
            // type and placed at index 0, so this cast must change together with the method's
            // return type.
            return ((HRRequisition)(results[0]));
        }

        /// <remarks/>
        public void GetHRRequisitionByKeyAsync(HRRequisitionNumberKey key, Context context) {
            // Convenience overload that passes a null user state to the full async overload.
            this.GetHRRequisitionByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetHRRequisitionByKeyAsync(HRRequisitionNumberKey key, Context context, object userState) {
            // Same lazy creation as for the other operations: one delegate per operation, reused
            // for every later call.
            if ((this.GetHRRequisitionByKeyOperationCompleted == null)) {
                this.GetHRRequisitionByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHRRequisitionByKeyOperationCompleted);
            }
            // Starts the request without blocking; the deserialized requisition reaches the
            // handler through the callback below.
            this.InvokeAsync("GetHRRequisitionByKey", new object[] {
                        key,
                        context}, this.GetHRRequisitionByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for GetHRRequisitionByKeyAsync, run on the context captured when the
        /// call started.
        /// </summary>
        private void OnGetHRRequisitionByKeyOperationCompleted(object arg) {
            // Skips all work when no handler is subscribed, so the fetched requisition and any
            // error are discarded.
            if ((this.getHRRequisitionByKeyCompleted != null)) {
                // Recovers the results array and status that the base class collected for this
                // call.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Read operations hand the raw results array to a typed event-args object together
                // with the status values, so the handler gets the requisition through that object;
                // if Error is set, the call failed.
                this.getHRRequisitionByKeyCompleted(this, new GetHRRequisitionByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetHRRequisitionList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public HRRequisitionSummary[] GetHRRequisitionList(HRRequisitionCriteria criteria, Context context) {
            // Sends the criteria and context as a wrapped request; the server decides which
            // requisitions match, and this method applies no filtering of its own.
            object[] results = this.Invoke("GetHRRequisitionList", new object[] {
                        criteria,
                        context});
            // The list comes back as the first result and is cast to an array of summary objects
            // rather than full requisitions; fetch a full record with GetHRRequisitionByKey.
            return ((HRRequisitionSummary[])(results[0]));
        }

        /// <remarks/>
        public void GetHRRequisitionListAsync(HRRequisitionCriteria criteria, Context context) {
            // Forwards with a null user state.
            this.GetHRRequisitionListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetHRRequisitionListAsync(HRRequisitionCriteria criteria, Context context, object userState) {
            // Builds the list callback once and keeps it for reuse.
            if ((this.GetHRRequisitionListOperationCompleted == null)) {
                this.GetHRRequisitionListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHRRequisitionListOperationCompleted);
            }
            // The criteria and context go in the same order as in the blocking call, since the
            // wrapped serializer maps arguments by position.
            this.InvokeAsync("GetHRRequisitionList", new object[] {
                        criteria,
                        context}, this.GetHRRequisitionListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Delivers the summary list, or the error, to subscribers of the list completion event.
        /// </summary>
        private void OnGetHRRequisitionListOperationCompleted(object arg) {
            // No subscriber means the result is dropped.
            if ((this.getHRRequisitionListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the results array so handlers can read the summaries through the typed
                // event args.
                this.getHRRequisitionListCompleted(this, new GetHRRequisitionListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateHRRequisition", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateHRRequisition(HRRequisition businessObject, Context context, Policy policy) {
            // Sends the whole requisition as the business object with the context and policy;
            // nothing is returned, so success shows only as the absence of an exception from
            // Invoke.
            this.Invoke("CreateHRRequisition", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void CreateHRRequisitionAsync(HRRequisition businessObject, Context context, Policy policy) {
            // Null user state overload of CreateHRRequisitionAsync.
            this.CreateHRRequisitionAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateHRRequisitionAsync(HRRequisition businessObject, Context context, Policy policy, object userState) {
            // Lazily creates and caches the create-requisition callback.
            if ((this.CreateHRRequisitionOperationCompleted == null)) {
                this.CreateHRRequisitionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateHRRequisitionOperationCompleted);
            }
            // Non-blocking create; the outcome is reported only through the completion event.
            this.InvokeAsync("CreateHRRequisition", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateHRRequisitionOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for CreateHRRequisitionAsync; there is no result to pass on, only status.
        /// </summary>
        private void OnCreateHRRequisitionOperationCompleted(object arg) {
            // Without a handler, a failed create is silently lost.
            if ((this.createHRRequisitionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs because the create operation declares no return
                // value.
                this.createHRRequisitionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateHRRequisition", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateHRRequisition(HRRequisition businessObject, Context context, Policy policy) {
            // Same message shape as CreateHRRequisition but with the UpdateHRRequisition action,
            // so the server treats the object as an update rather than a create.
            this.Invoke("UpdateHRRequisition", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void UpdateHRRequisitionAsync(HRRequisition businessObject, Context context, Policy policy) {
            // Null user state overload of UpdateHRRequisitionAsync.
            this.UpdateHRRequisitionAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateHRRequisitionAsync(HRRequisition businessObject, Context context, Policy policy, object userState) {
            // Builds the update callback on first use.
            if ((this.UpdateHRRequisitionOperationCompleted == null)) {
                this.UpdateHRRequisitionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateHRRequisitionOperationCompleted);
            }
            // Argument order matches the blocking update so the serialized message is identical
            // apart from running in the background.
            this.InvokeAsync("UpdateHRRequisition", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateHRRequisitionOperationCompleted, userState);
        }
        
        /// <summary>
        /// Reports the update outcome to subscribers.
        /// </summary>
        private void OnUpdateHRRequisitionOperationCompleted(object arg) {
            if ((this.updateHRRequisitionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only status is reported; Error is the way to see that the update failed.
                this.updateHRRequisitionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSkillByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Skill GetSkillByKey(SkillKey key, Context context) {
            // Fetches one skill by its key; the key and context are the only inputs, and no policy
            // is sent for reads.
            object[] results = this.Invoke("GetSkillByKey", new object[] {
                        key,
                        context});
            // The deserialized skill sits at index 0 of the results array.
            return ((Skill)(results[0]));
        }

        /// <remarks/>
        public void GetSkillByKeyAsync(SkillKey key, Context context) {
            // Null user state overload of GetSkillByKeyAsync.
            this.GetSkillByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSkillByKeyAsync(SkillKey key, Context context, object userState) {
            // Caches the skill-by-key callback for reuse.
            if ((this.GetSkillByKeyOperationCompleted == null)) {
                this.GetSkillByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSkillByKeyOperationCompleted);
            }
            // Starts the skill lookup in the background.
            this.InvokeAsync("GetSkillByKey", new object[] {
                        key,
                        context}, this.GetSkillByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetSkillByKeyAsync.
        /// </summary>
        private void OnGetSkillByKeyOperationCompleted(object arg) {
            // Dropped when nobody listens.
            if ((this.getSkillByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the results array to the typed args so the handler can read the skill.
                this.getSkillByKeyCompleted(this, new GetSkillByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSkillList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Skill[] GetSkillList(SkillCriteria criteria, Context context) {
            // Unlike the requisition, skill set and applicant lists, this list operation returns
            // full Skill objects rather than summaries.
            object[] results = this.Invoke("GetSkillList", new object[] {
                        criteria,
                        context});
            // Casts the first result to an array of complete skills.
            return ((Skill[])(results[0]));
        }

        /// <remarks/>
        public void GetSkillListAsync(SkillCriteria criteria, Context context) {
            // Null user state overload of GetSkillListAsync.
            this.GetSkillListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSkillListAsync(SkillCriteria criteria, Context context, object userState) {
            // Builds the skill-list callback once.
            if ((this.GetSkillListOperationCompleted == null)) {
                this.GetSkillListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSkillListOperationCompleted);
            }
            // Non-blocking skill list request.
            this.InvokeAsync("GetSkillList", new object[] {
                        criteria,
                        context}, this.GetSkillListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetSkillListAsync.
        /// </summary>
        private void OnGetSkillListOperationCompleted(object arg) {
            // No subscriber means the list is discarded.
            if ((this.getSkillListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Typed args give handlers access to the returned skills.
                this.getSkillListCompleted(this, new GetSkillListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSkill(Skill businessObject, Context context, Policy policy) {
            // Creates a skill on the server from the supplied object under the given policy; there
            // is no return value.
            this.Invoke("CreateSkill", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void CreateSkillAsync(Skill businessObject, Context context, Policy policy) {
            // Null user state overload of CreateSkillAsync.
            this.CreateSkillAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSkillAsync(Skill businessObject, Context context, Policy policy, object userState) {
            // Lazily creates the create-skill callback.
            if ((this.CreateSkillOperationCompleted == null)) {
                this.CreateSkillOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSkillOperationCompleted);
            }
            // Background create; errors arrive only through the completion event.
            this.InvokeAsync("CreateSkill", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateSkillOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for CreateSkillAsync.
        /// </summary>
        private void OnCreateSkillOperationCompleted(object arg) {
            // A failed create is lost if no handler is attached.
            if ((this.createSkillCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status only, since the create returns nothing.
                this.createSkillCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateSkill(Skill businessObject, Context context, Policy policy) {
            // Same arguments as CreateSkill, sent under the UpdateSkill action.
            this.Invoke("UpdateSkill", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void UpdateSkillAsync(Skill businessObject, Context context, Policy policy) {
            // Null user state overload of UpdateSkillAsync.
            this.UpdateSkillAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateSkillAsync(Skill businessObject, Context context, Policy policy, object userState) {
            // Caches the update-skill callback.
            if ((this.UpdateSkillOperationCompleted == null)) {
                this.UpdateSkillOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSkillOperationCompleted);
            }
            // Non-blocking update with the same argument order as the blocking form.
            this.InvokeAsync("UpdateSkill", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateSkillOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for UpdateSkillAsync.
        /// </summary>
        private void OnUpdateSkillOperationCompleted(object arg) {
            if ((this.updateSkillCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Reports only error, cancel and user state.
                this.updateSkillCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteSkill(SkillKey key, Context context, Policy policy) {
            // Deletion sends only the skill key, not a full skill object, plus context and policy.
            this.Invoke("DeleteSkill", new object[] {
                        key,
                        context,
                        policy});
        }

        /// <remarks/>
        public void DeleteSkillAsync(SkillKey key, Context context, Policy policy) {
            // Null user state overload of DeleteSkillAsync.
            this.DeleteSkillAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteSkillAsync(SkillKey key, Context context, Policy policy, object userState) {
            // Builds the delete-skill callback on first use.
            if ((this.DeleteSkillOperationCompleted == null)) {
                this.DeleteSkillOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSkillOperationCompleted);
            }
            // Background delete; the key goes first, as in the blocking call.
            this.InvokeAsync("DeleteSkill", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSkillOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for DeleteSkillAsync.
        /// </summary>
        private void OnDeleteSkillOperationCompleted(object arg) {
            // A failed delete is not surfaced unless someone subscribes.
            if ((this.deleteSkillCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status only, because the delete declares no result.
                this.deleteSkillCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSkillSetByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SkillSet GetSkillSetByKey(SkillSetKey key, Context context) {
            // Fetches one skill set by key with the caller's context.
            object[] results = this.Invoke("GetSkillSetByKey", new object[] {
                        key,
                        context});
            // The skill set is the single wrapped result at index 0.
            return ((SkillSet)(results[0]));
        }

        /// <remarks/>
        public void GetSkillSetByKeyAsync(SkillSetKey key, Context context) {
            // Null user state overload of GetSkillSetByKeyAsync.
            this.GetSkillSetByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSkillSetByKeyAsync(SkillSetKey key, Context context, object userState) {
            // Caches the skill-set-by-key callback.
            if ((this.GetSkillSetByKeyOperationCompleted == null)) {
                this.GetSkillSetByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSkillSetByKeyOperationCompleted);
            }
            // Starts the skill set lookup without blocking.
            this.InvokeAsync("GetSkillSetByKey", new object[] {
                        key,
                        context}, this.GetSkillSetByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetSkillSetByKeyAsync.
        /// </summary>
        private void OnGetSkillSetByKeyOperationCompleted(object arg) {
            if ((this.getSkillSetByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Typed args carry the results array so the handler can read the skill set.
                this.getSkillSetByKeyCompleted(this, new GetSkillSetByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSkillSetList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SkillSetSummary[] GetSkillSetList(SkillSetCriteria criteria, Context context) {
            // Returns summaries of matching skill sets, chosen by the server from the criteria.
            object[] results = this.Invoke("GetSkillSetList", new object[] {
                        criteria,
                        context});
            // Cast to summaries; load a full skill set with GetSkillSetByKey.
            return ((SkillSetSummary[])(results[0]));
        }

        /// <remarks/>
        public void GetSkillSetListAsync(SkillSetCriteria criteria, Context context) {
            // Null user state overload of GetSkillSetListAsync.
            this.GetSkillSetListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSkillSetListAsync(SkillSetCriteria criteria, Context context, object userState) {
            // Builds the skill-set-list callback once.
            if ((this.GetSkillSetListOperationCompleted == null)) {
                this.GetSkillSetListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSkillSetListOperationCompleted);
            }
            // Non-blocking skill set list request.
            this.InvokeAsync("GetSkillSetList", new object[] {
                        criteria,
                        context}, this.GetSkillSetListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetSkillSetListAsync.
        /// </summary>
        private void OnGetSkillSetListOperationCompleted(object arg) {
            if ((this.getSkillSetListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the summary list for the handler.
                this.getSkillSetListCompleted(this, new GetSkillSetListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSkillSet", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateSkillSet(SkillSet businessObject, Context context, Policy policy) {
            // Creates a skill set from the full object under the given policy.
            this.Invoke("CreateSkillSet", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void CreateSkillSetAsync(SkillSet businessObject, Context context, Policy policy) {
            // Null user state overload of CreateSkillSetAsync.
            this.CreateSkillSetAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateSkillSetAsync(SkillSet businessObject, Context context, Policy policy, object userState) {
            // Lazily creates the create-skill-set callback.
            if ((this.CreateSkillSetOperationCompleted == null)) {
                this.CreateSkillSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSkillSetOperationCompleted);
            }
            // Background create of the skill set.
            this.InvokeAsync("CreateSkillSet", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateSkillSetOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for CreateSkillSetAsync.
        /// </summary>
        private void OnCreateSkillSetOperationCompleted(object arg) {
            if ((this.createSkillSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status only; check Error to learn whether the create succeeded.
                this.createSkillSetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSkillSet", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateSkillSet(SkillSet businessObject, Context context, Policy policy) {
            // Sends the full skill set under the UpdateSkillSet action.
            this.Invoke("UpdateSkillSet", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void UpdateSkillSetAsync(SkillSet businessObject, Context context, Policy policy) {
            // Null user state overload of UpdateSkillSetAsync.
            this.UpdateSkillSetAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateSkillSetAsync(SkillSet businessObject, Context context, Policy policy, object userState) {
            // Caches the update-skill-set callback.
            if ((this.UpdateSkillSetOperationCompleted == null)) {
                this.UpdateSkillSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSkillSetOperationCompleted);
            }
            // Non-blocking update, with arguments in the same order as the blocking call.
            this.InvokeAsync("UpdateSkillSet", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateSkillSetOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for UpdateSkillSetAsync.
        /// </summary>
        private void OnUpdateSkillSetOperationCompleted(object arg) {
            if ((this.updateSkillSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Reports error, cancel and user state only.
                this.updateSkillSetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Applicant GetApplicantByKey(ApplicantKey key, Context context) {
            // Fetches one applicant by key with the caller's context.
            object[] results = this.Invoke("GetApplicantByKey", new object[] {
                        key,
                        context});
            // The applicant is the single wrapped result at index 0.
            return ((Applicant)(results[0]));
        }

        /// <remarks/>
        public void GetApplicantByKeyAsync(ApplicantKey key, Context context) {
            // Null user state overload of GetApplicantByKeyAsync.
            this.GetApplicantByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantByKeyAsync(ApplicantKey key, Context context, object userState) {
            // Caches the applicant-by-key callback.
            if ((this.GetApplicantByKeyOperationCompleted == null)) {
                this.GetApplicantByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantByKeyOperationCompleted);
            }
            // Starts the applicant lookup without blocking.
            this.InvokeAsync("GetApplicantByKey", new object[] {
                        key,
                        context}, this.GetApplicantByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetApplicantByKeyAsync.
        /// </summary>
        private void OnGetApplicantByKeyOperationCompleted(object arg) {
            if ((this.getApplicantByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Typed args expose the returned applicant to the handler.
                this.getApplicantByKeyCompleted(this, new GetApplicantByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantSummary[] GetApplicantList(ApplicantCriteria criteria, Context context) {
            // Returns applicant summaries matching the criteria, as selected by the server.
            object[] results = this.Invoke("GetApplicantList", new object[] {
                        criteria,
                        context});
            // Cast to summaries; use GetApplicantByKey for the full record.
            return ((ApplicantSummary[])(results[0]));
        }

        /// <remarks/>
        public void GetApplicantListAsync(ApplicantCriteria criteria, Context context) {
            // Null user state overload of GetApplicantListAsync.
            this.GetApplicantListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantListAsync(ApplicantCriteria criteria, Context context, object userState) {
            // Builds the applicant-list callback once.
            if ((this.GetApplicantListOperationCompleted == null)) {
                this.GetApplicantListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantListOperationCompleted);
            }
            // Non-blocking applicant list request.
            this.InvokeAsync("GetApplicantList", new object[] {
                        criteria,
                        context}, this.GetApplicantListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for GetApplicantListAsync.
        /// </summary>
        private void OnGetApplicantListOperationCompleted(object arg) {
            if ((this.getApplicantListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the summary array for the handler.
                this.getApplicantListCompleted(this, new GetApplicantListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicant", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicant(Applicant businessObject, Context context, Policy policy) {
            // Creates an applicant from the full object under the given policy.
            this.Invoke("CreateApplicant", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void CreateApplicantAsync(Applicant businessObject, Context context, Policy policy) {
            // Null user state overload of CreateApplicantAsync.
            this.CreateApplicantAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantAsync(Applicant businessObject, Context context, Policy policy, object userState) {
            // Lazily creates the create-applicant callback.
            if ((this.CreateApplicantOperationCompleted == null)) {
                this.CreateApplicantOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantOperationCompleted);
            }
            // Background create; the outcome arrives through the completion event.
            this.InvokeAsync("CreateApplicant", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for CreateApplicantAsync.
        /// </summary>
        private void OnCreateApplicantOperationCompleted(object arg) {
            if ((this.createApplicantCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status only, because the create returns nothing.
                this.createApplicantCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicant", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicant(Applicant businessObject, Context context, Policy policy) {
            // Sends the full applicant under the UpdateApplicant action.
            this.Invoke("UpdateApplicant", new object[] {
                        businessObject,
                        context,
                        policy});
        }

        /// <remarks/>
        public void UpdateApplicantAsync(Applicant businessObject, Context context, Policy policy) {
            // Null user state overload of UpdateApplicantAsync.
            this.UpdateApplicantAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantAsync(Applicant businessObject, Context context, Policy policy, object userState) {
            // Caches the update-applicant callback.
            if ((this.UpdateApplicantOperationCompleted == null)) {
                this.UpdateApplicantOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantOperationCompleted);
            }
            // Non-blocking update, with argument order matching the blocking form.
            this.InvokeAsync("UpdateApplicant", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for UpdateApplicantAsync.
        /// </summary>
        private void OnUpdateApplicantOperationCompleted(object arg) {
            if ((this.updateApplicantCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Reports error, cancel and user state only.
                this.updateApplicantCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicant", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicant(ApplicantKey businessObjectKey, Context context, Policy policy) {
            // Deletion sends only the applicant key as the business object key, plus context and
            // policy.
            this.Invoke("DeleteApplicant", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }

        /// <remarks/>
        public void DeleteApplicantAsync(ApplicantKey businessObjectKey, Context context, Policy policy) {
            // Null user state overload of DeleteApplicantAsync.
            this.DeleteApplicantAsync(businessObjectKey, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteApplicantAsync(ApplicantKey businessObjectKey, Context context, Policy policy, object userState) {
            // Builds the delete-applicant callback on first use.
            if ((this.DeleteApplicantOperationCompleted == null)) {
                this.DeleteApplicantOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantOperationCompleted);
            }
            // Background delete; the key is the first argument, as in the blocking call.
            this.InvokeAsync("DeleteApplicant", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for DeleteApplicantAsync.
        /// </summary>
        private void OnDeleteApplicantOperationCompleted(object arg) {
            // A failed delete goes unreported when no handler is subscribed.
            if ((this.deleteApplicantCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status only, since the delete declares no result.
                this.deleteApplicantCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
