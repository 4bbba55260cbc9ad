/*
 * Exposes a group of remote SOAP operations as methods on a client proxy: clearing logged
 * exceptions, reading and maintaining policies and their roles, listing business objects and role
 * assignments, querying changed keys, and creating or updating service equipment. Each operation
 * has a blocking form that passes its arguments to Invoke and, where the operation returns
 * something, casts the first result slot to the declared type. Each also has an event-based form
 * that hands the same arguments to InvokeAsync. That form creates a SendOrPostCallback on first
 * use, keeps it in a per-operation field, and uses it to reach a private handler that raises the
 * matching Completed event. The string given to Invoke or InvokeAsync must name the attributed
 * blocking method, because the protocol looks up that method's SOAP metadata by name.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Runs when the asynchronous delete-by-key call finishes. The base protocol posts it
        /// through the synchronization context that was current when the call began, so in a forms
        /// app subscribers see the event on the UI thread. If nobody has subscribed, the outcome is
        /// dropped, errors included. The operation returns nothing, so plain
        /// AsyncCompletedEventArgs carries only the error, the cancel flag and the caller's
        /// userState.
        /// </summary>
        private void OnDeleteLoggedExceptionDataByKeyOperationCompleted(object arg) {
            if ((this.DeleteLoggedExceptionDataByKeyCompleted != null)) {
                // InvokeAsync hands its callback an InvokeCompletedEventArgs, so this cast matches
                // what the protocol sends.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteLoggedExceptionDataByKeyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The attribute sets the SOAPAction sent with the request and the namespaces of the
        /// request and response elements. Literal use with the Wrapped style puts each parameter as
        /// a child of one element named after the method. Renaming this method breaks the
        /// name-based lookup done by Invoke and InvokeAsync below.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteAllLoggedExceptionData", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteAllLoggedExceptionData(Context context) {
            // Blocks until the server replies. The returned array is ignored because the operation
            // declares no result, so success shows only as Invoke returning. A SOAP fault reaches
            // the caller as a SoapException and a transport failure as a WebException.
            this.Invoke("DeleteAllLoggedExceptionData", new object[] {
                        context});
        }
        
        /// <summary>
        /// Passes a null userState. A call started this way comes back with a null UserState and
        /// can't be told apart from other calls started the same way.
        /// </summary>
        public void DeleteAllLoggedExceptionDataAsync(Context context) {
            this.DeleteAllLoggedExceptionDataAsync(context, null);
        }
        
        /// <summary>
        /// userState comes back unchanged on the Completed event and is the handle CancelAsync
        /// takes, so give each pending call its own object when several run at once.
        /// </summary>
        public void DeleteAllLoggedExceptionDataAsync(Context context, object userState) {
            // The delegate is built on the first asynchronous call and kept in the field, so later
            // calls reuse it instead of allocating a new one each time.
            if ((this.DeleteAllLoggedExceptionDataOperationCompleted == null)) {
                this.DeleteAllLoggedExceptionDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteAllLoggedExceptionDataOperationCompleted);
            }
            // Returns at once while the request runs in the background. The outcome arrives only
            // through the callback, never as a return value. The name string must equal the
            // blocking method's name so the same SOAP metadata drives serialization.
            this.InvokeAsync("DeleteAllLoggedExceptionData", new object[] {
                        context}, this.DeleteAllLoggedExceptionDataOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises DeleteAllLoggedExceptionDataCompleted with the error, the cancel flag and
        /// userState. No results are forwarded because the operation has none.
        /// </summary>
        private void OnDeleteAllLoggedExceptionDataOperationCompleted(object arg) {
            if ((this.DeleteAllLoggedExceptionDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteAllLoggedExceptionDataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A listing call whose only input is the context; its single result is an array of policy
        /// summaries.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPolicyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PolicySummary[] GetPolicyList(Context context) {
            // Invoke returns one slot per response value, in order. With a return value and no out
            // parameters, the array holds exactly one element: the deserialized summary array.
            object[] results = this.Invoke("GetPolicyList", new object[] {
                        context});
            // The cast throws InvalidCastException only if the slot holds another type. A null
            // slot casts to null, so the caller receives null rather than an empty array in that
            // case.
            return ((PolicySummary[])(results[0]));
        }
        
        public void GetPolicyListAsync(Context context) {
            // Forwards with a null userState, as the other short async overloads do.
            this.GetPolicyListAsync(context, null);
        }
        
        public void GetPolicyListAsync(Context context, object userState) {
            if ((this.GetPolicyListOperationCompleted == null)) {
                // Points the cached callback at the handler below. Because the field is filled
                // only once, the same handler serves every later GetPolicyListAsync call on this
                // instance.
                this.GetPolicyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyListOperationCompleted);
            }
            this.InvokeAsync("GetPolicyList", new object[] {
                        context}, this.GetPolicyListOperationCompleted, userState);
        }
        
        private void OnGetPolicyListOperationCompleted(object arg) {
            if ((this.GetPolicyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Unlike the void operations, this passes the Results array on so the derived
                // event args can give the subscriber the summary array. If Error is set, the
                // results may not hold a usable value.
                this.GetPolicyListCompleted(this, new GetPolicyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Narrows the policy list to one role. The role key is sent ahead of the context, matching
        /// the parameter order declared here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPolicyListByRoleKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PolicySummary[] GetPolicyListByRoleKey(RoleKey roleKey, Context context) {
            // The object array must follow the method's parameter order (roleKey, then context),
            // because the protocol serializes each value by position against the reflected
            // parameter list. Swapping the entries would send each value under the wrong element.
            object[] results = this.Invoke("GetPolicyListByRoleKey", new object[] {
                        roleKey,
                        context});
            // Same one-slot result as the unfiltered list. A null slot reaches the caller as null.
            return ((PolicySummary[])(results[0]));
        }
        
        public void GetPolicyListByRoleKeyAsync(RoleKey roleKey, Context context) {
            this.GetPolicyListByRoleKeyAsync(roleKey, context, null);
        }
        
        public void GetPolicyListByRoleKeyAsync(RoleKey roleKey, Context context, object userState) {
            // Each operation keeps its own delegate field, so the handlers for different
            // operations never mix even when calls overlap.
            if ((this.GetPolicyListByRoleKeyOperationCompleted == null)) {
                this.GetPolicyListByRoleKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyListByRoleKeyOperationCompleted);
            }
            this.InvokeAsync("GetPolicyListByRoleKey", new object[] {
                        roleKey,
                        context}, this.GetPolicyListByRoleKeyOperationCompleted, userState);
        }
        
        private void OnGetPolicyListByRoleKeyOperationCompleted(object arg) {
            if ((this.GetPolicyListByRoleKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are passed through so the role-filtered summaries reach the subscriber
                // through the operation's own event args type.
                this.GetPolicyListByRoleKeyCompleted(this, new GetPolicyListByRoleKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Goes the opposite way from the role-filtered list: given a policy key, it returns the
        /// keys of the roles tied to that policy.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPolicyRoles", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RoleKey[] GetPolicyRoles(PolicyKey policyKey, Context context) {
            object[] results = this.Invoke("GetPolicyRoles", new object[] {
                        policyKey,
                        context});
            // The first slot is cast to an array of role keys. No other slots are read, because
            // the operation declares no out parameters.
            return ((RoleKey[])(results[0]));
        }
        
        public void GetPolicyRolesAsync(PolicyKey policyKey, Context context) {
            this.GetPolicyRolesAsync(policyKey, context, null);
        }
        
        public void GetPolicyRolesAsync(PolicyKey policyKey, Context context, object userState) {
            if ((this.GetPolicyRolesOperationCompleted == null)) {
                this.GetPolicyRolesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyRolesOperationCompleted);
            }
            // The policy key and context are boxed into the array in declared order. The callback
            // reports back on the context captured here.
            this.InvokeAsync("GetPolicyRoles", new object[] {
                        policyKey,
                        context}, this.GetPolicyRolesOperationCompleted, userState);
        }
        
        private void OnGetPolicyRolesOperationCompleted(object arg) {
            if ((this.GetPolicyRolesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the results so the subscriber can read the role key array from the
                // derived event args.
                this.GetPolicyRolesCompleted(this, new GetPolicyRolesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Finds a single Policy by an operation name passed as a plain string instead of a key
        /// object.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPolicyByOperation", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Policy GetPolicyByOperation(string operation, Context context) {
            // The string is serialized as a text element under the wrapper. Whatever the server
            // does with an unknown name comes back either as a fault (thrown) or as whatever the
            // response holds.
            object[] results = this.Invoke("GetPolicyByOperation", new object[] {
                        operation,
                        context});
            // Casts the one slot to a single Policy, not an array. A null slot yields a null
            // Policy.
            return ((Policy)(results[0]));
        }
        
        public void GetPolicyByOperationAsync(string operation, Context context) {
            this.GetPolicyByOperationAsync(operation, context, null);
        }
        
        public void GetPolicyByOperationAsync(string operation, Context context, object userState) {
            if ((this.GetPolicyByOperationOperationCompleted == null)) {
                this.GetPolicyByOperationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyByOperationOperationCompleted);
            }
            // The operation name and context travel in that order. Completion is reported only
            // through GetPolicyByOperationCompleted.
            this.InvokeAsync("GetPolicyByOperation", new object[] {
                        operation,
                        context}, this.GetPolicyByOperationOperationCompleted, userState);
        }
        
        private void OnGetPolicyByOperationOperationCompleted(object arg) {
            if ((this.GetPolicyByOperationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPolicyByOperationCompleted(this, new GetPolicyByOperationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same Policy result as the by-operation lookup, but the policy is chosen by key.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPolicyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Policy GetPolicyByKey(PolicyKey key, Context context) {
            object[] results = this.Invoke("GetPolicyByKey", new object[] {
                        key,
                        context});
            // One slot, cast to Policy. A null slot passes through as null.
            return ((Policy)(results[0]));
        }
        
        public void GetPolicyByKeyAsync(PolicyKey key, Context context) {
            this.GetPolicyByKeyAsync(key, context, null);
        }
        
        public void GetPolicyByKeyAsync(PolicyKey key, Context context, object userState) {
            if ((this.GetPolicyByKeyOperationCompleted == null)) {
                this.GetPolicyByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPolicyByKeyOperationCompleted);
            }
            // The key is boxed first and the context second, mirroring the blocking method's
            // parameter list.
            this.InvokeAsync("GetPolicyByKey", new object[] {
                        key,
                        context}, this.GetPolicyByKeyOperationCompleted, userState);
        }
        
        private void OnGetPolicyByKeyOperationCompleted(object arg) {
            if ((this.GetPolicyByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The single Policy is carried inside the results, which the derived event args
                // expose to the subscriber.
                this.GetPolicyByKeyCompleted(this, new GetPolicyByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes both a policy key and a role key, sending three values where the plain key lookup
        /// sends two.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCompletePolicyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Policy GetCompletePolicyByKey(PolicyKey key, RoleKey roleKey, Context context) {
            // The order key, roleKey, context must match the parameter list exactly; positional
            // serialization would otherwise put a role key under the policy key element.
            object[] results = this.Invoke("GetCompletePolicyByKey", new object[] {
                        key,
                        roleKey,
                        context});
            // The result is still a single Policy in the first slot.
            return ((Policy)(results[0]));
        }
        
        public void GetCompletePolicyByKeyAsync(PolicyKey key, RoleKey roleKey, Context context) {
            this.GetCompletePolicyByKeyAsync(key, roleKey, context, null);
        }
        
        public void GetCompletePolicyByKeyAsync(PolicyKey key, RoleKey roleKey, Context context, object userState) {
            if ((this.GetCompletePolicyByKeyOperationCompleted == null)) {
                this.GetCompletePolicyByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCompletePolicyByKeyOperationCompleted);
            }
            // The asynchronous form passes the same three values in the same order as the blocking
            // call.
            this.InvokeAsync("GetCompletePolicyByKey", new object[] {
                        key,
                        roleKey,
                        context}, this.GetCompletePolicyByKeyOperationCompleted, userState);
        }
        
        private void OnGetCompletePolicyByKeyOperationCompleted(object arg) {
            if ((this.GetCompletePolicyByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are forwarded so the subscriber receives the Policy returned for this
                // key and role.
                this.GetCompletePolicyByKeyCompleted(this, new GetCompletePolicyByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a whole Policy object along with a role key. Nothing comes back, so success is
        /// only the absence of an exception.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePolicy", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePolicy(Policy policy, RoleKey roleKey, Context context) {
            // The results array is discarded. A rejected create surfaces only as a thrown
            // exception.
            this.Invoke("CreatePolicy", new object[] {
                        policy,
                        roleKey,
                        context});
        }
        
        public void CreatePolicyAsync(Policy policy, RoleKey roleKey, Context context) {
            this.CreatePolicyAsync(policy, roleKey, context, null);
        }
        
        public void CreatePolicyAsync(Policy policy, RoleKey roleKey, Context context, object userState) {
            // Like every async method here, this fills the callback field before the first
            // InvokeAsync so the completion has a handler to reach.
            if ((this.CreatePolicyOperationCompleted == null)) {
                this.CreatePolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreatePolicyOperationCompleted);
            }
            this.InvokeAsync("CreatePolicy", new object[] {
                        policy,
                        roleKey,
                        context}, this.CreatePolicyOperationCompleted, userState);
        }
        
        private void OnCreatePolicyOperationCompleted(object arg) {
            if ((this.CreatePolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A void operation, so plain AsyncCompletedEventArgs is enough. Subscribers must
                // check Error to learn whether the create succeeded.
                this.CreatePolicyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same shape as the create call, with a full Policy and a role key; the server's action
        /// name is the only difference on the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdatePolicy", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdatePolicy(Policy policy, RoleKey roleKey, Context context) {
            // Returns nothing. Failure shows up only as an exception out of Invoke.
            this.Invoke("UpdatePolicy", new object[] {
                        policy,
                        roleKey,
                        context});
        }
        
        public void UpdatePolicyAsync(Policy policy, RoleKey roleKey, Context context) {
            this.UpdatePolicyAsync(policy, roleKey, context, null);
        }
        
        public void UpdatePolicyAsync(Policy policy, RoleKey roleKey, Context context, object userState) {
            if ((this.UpdatePolicyOperationCompleted == null)) {
                this.UpdatePolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdatePolicyOperationCompleted);
            }
            // Policy, role key and context go in declared order, and the shared protocol queues
            // the call in the background.
            this.InvokeAsync("UpdatePolicy", new object[] {
                        policy,
                        roleKey,
                        context}, this.UpdatePolicyOperationCompleted, userState);
        }
        
        private void OnUpdatePolicyOperationCompleted(object arg) {
            if ((this.UpdatePolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Completion carries only the error, cancel flag and userState, because there is
                // no result to report.
                this.UpdatePolicyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes by key rather than by full object, still paired with a role key and the context.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeletePolicy", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeletePolicy(PolicyKey policyKey, RoleKey roleKey, Context context) {
            // Three boxed values in declared order. No results are read, so a delete that fails
            // shows only as an exception.
            this.Invoke("DeletePolicy", new object[] {
                        policyKey,
                        roleKey,
                        context});
        }
        
        public void DeletePolicyAsync(PolicyKey policyKey, RoleKey roleKey, Context context) {
            this.DeletePolicyAsync(policyKey, roleKey, context, null);
        }
        
        public void DeletePolicyAsync(PolicyKey policyKey, RoleKey roleKey, Context context, object userState) {
            if ((this.DeletePolicyOperationCompleted == null)) {
                this.DeletePolicyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeletePolicyOperationCompleted);
            }
            this.InvokeAsync("DeletePolicy", new object[] {
                        policyKey,
                        roleKey,
                        context}, this.DeletePolicyOperationCompleted, userState);
        }
        
        private void OnDeletePolicyOperationCompleted(object arg) {
            if ((this.DeletePolicyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Subscribers learn the outcome only from Error and Cancelled, since a delete
                // returns nothing.
                this.DeletePolicyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A context-only listing call whose single result is an array of business-object user
        /// assignments.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBusinessObjectUserAssignmentList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BusinessObjectUserAssignment[] GetBusinessObjectUserAssignmentList(Context context) {
            object[] results = this.Invoke("GetBusinessObjectUserAssignmentList", new object[] {
                        context});
            // The first slot is cast to the assignment array. A null slot passes through as null.
            return ((BusinessObjectUserAssignment[])(results[0]));
        }
        
        public void GetBusinessObjectUserAssignmentListAsync(Context context) {
            this.GetBusinessObjectUserAssignmentListAsync(context, null);
        }
        
        public void GetBusinessObjectUserAssignmentListAsync(Context context, object userState) {
            if ((this.GetBusinessObjectUserAssignmentListOperationCompleted == null)) {
                this.GetBusinessObjectUserAssignmentListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBusinessObjectUserAssignmentListOperationCompleted);
            }
            this.InvokeAsync("GetBusinessObjectUserAssignmentList", new object[] {
                        context}, this.GetBusinessObjectUserAssignmentListOperationCompleted, userState);
        }
        
        private void OnGetBusinessObjectUserAssignmentListOperationCompleted(object arg) {
            if ((this.GetBusinessObjectUserAssignmentListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the results so the assignment array reaches the subscriber through its
                // event args type.
                this.GetBusinessObjectUserAssignmentListCompleted(this, new GetBusinessObjectUserAssignmentListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Lists the business objects that users can be assigned to; it takes only the context.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetUserAssignableBusinessObjectList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserAssignableBusinessObject[] GetUserAssignableBusinessObjectList(Context context) {
            object[] results = this.Invoke("GetUserAssignableBusinessObjectList", new object[] {
                        context});
            // One slot, cast to an array of assignable objects.
            return ((UserAssignableBusinessObject[])(results[0]));
        }
        
        public void GetUserAssignableBusinessObjectListAsync(Context context) {
            this.GetUserAssignableBusinessObjectListAsync(context, null);
        }
        
        public void GetUserAssignableBusinessObjectListAsync(Context context, object userState) {
            if ((this.GetUserAssignableBusinessObjectListOperationCompleted == null)) {
                this.GetUserAssignableBusinessObjectListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUserAssignableBusinessObjectListOperationCompleted);
            }
            this.InvokeAsync("GetUserAssignableBusinessObjectList", new object[] {
                        context}, this.GetUserAssignableBusinessObjectListOperationCompleted, userState);
        }
        
        private void OnGetUserAssignableBusinessObjectListOperationCompleted(object arg) {
            if ((this.GetUserAssignableBusinessObjectListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are forwarded in full; the derived event args pick out the array.
                this.GetUserAssignableBusinessObjectListCompleted(this, new GetUserAssignableBusinessObjectListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The only operation here with four inputs: a type id Guid, an organization key, a
        /// criteria object and the context.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBusinessObjectSummaryList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BusinessObjectSummary[] GetBusinessObjectSummaryList(System.Guid businessObjectTypeId, OrganizationKey organizationKey, BusinessObjectSummaryCriteria criteria, Context context) {
            // The Guid is a value type, so it is boxed into the array and can never be null,
            // unlike the three reference arguments. The four values must stay in declared order
            // for positional serialization.
            object[] results = this.Invoke("GetBusinessObjectSummaryList", new object[] {
                        businessObjectTypeId,
                        organizationKey,
                        criteria,
                        context});
            // The first slot holds the summary array the server built from the given type,
            // organization and criteria.
            return ((BusinessObjectSummary[])(results[0]));
        }
        
        public void GetBusinessObjectSummaryListAsync(System.Guid businessObjectTypeId, OrganizationKey organizationKey, BusinessObjectSummaryCriteria criteria, Context context) {
            this.GetBusinessObjectSummaryListAsync(businessObjectTypeId, organizationKey, criteria, context, null);
        }
        
        public void GetBusinessObjectSummaryListAsync(System.Guid businessObjectTypeId, OrganizationKey organizationKey, BusinessObjectSummaryCriteria criteria, Context context, object userState) {
            if ((this.GetBusinessObjectSummaryListOperationCompleted == null)) {
                this.GetBusinessObjectSummaryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBusinessObjectSummaryListOperationCompleted);
            }
            // The async form repeats the four values in the same order, and userState rides along
            // to the Completed event.
            this.InvokeAsync("GetBusinessObjectSummaryList", new object[] {
                        businessObjectTypeId,
                        organizationKey,
                        criteria,
                        context}, this.GetBusinessObjectSummaryListOperationCompleted, userState);
        }
        
        private void OnGetBusinessObjectSummaryListOperationCompleted(object arg) {
            if ((this.GetBusinessObjectSummaryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are forwarded so the summaries reach the subscriber.
                this.GetBusinessObjectSummaryListCompleted(this, new GetBusinessObjectSummaryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A context-only listing of back-office role assignments.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetBackOfficeRoleAssignmentList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BackOfficeRoleAssignment[] GetBackOfficeRoleAssignmentList(Context context) {
            object[] results = this.Invoke("GetBackOfficeRoleAssignmentList", new object[] {
                        context});
            // Casts the single slot to the assignment array.
            return ((BackOfficeRoleAssignment[])(results[0]));
        }
        
        public void GetBackOfficeRoleAssignmentListAsync(Context context) {
            this.GetBackOfficeRoleAssignmentListAsync(context, null);
        }
        
        public void GetBackOfficeRoleAssignmentListAsync(Context context, object userState) {
            if ((this.GetBackOfficeRoleAssignmentListOperationCompleted == null)) {
                this.GetBackOfficeRoleAssignmentListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetBackOfficeRoleAssignmentListOperationCompleted);
            }
            this.InvokeAsync("GetBackOfficeRoleAssignmentList", new object[] {
                        context}, this.GetBackOfficeRoleAssignmentListOperationCompleted, userState);
        }
        
        private void OnGetBackOfficeRoleAssignmentListOperationCompleted(object arg) {
            if ((this.GetBackOfficeRoleAssignmentListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The derived event args receive the full results so the subscriber can read the
                // array.
                this.GetBackOfficeRoleAssignmentListCompleted(this, new GetBackOfficeRoleAssignmentListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The first of two changed-key queries. A criteria object chooses which currency keys the
        /// server reports.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedCurrencyKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedCurrencyKey[] GetChangedCurrencyKeyList(CurrencyChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedCurrencyKeyList", new object[] {
                        criteria,
                        context});
            // The first slot becomes the array of changed currency keys. A null slot stays null.
            return ((ChangedCurrencyKey[])(results[0]));
        }
        
        public void GetChangedCurrencyKeyListAsync(CurrencyChangedKeyCriteria criteria, Context context) {
            this.GetChangedCurrencyKeyListAsync(criteria, context, null);
        }
        
        public void GetChangedCurrencyKeyListAsync(CurrencyChangedKeyCriteria criteria, Context context, object userState) {
            if ((this.GetChangedCurrencyKeyListOperationCompleted == null)) {
                this.GetChangedCurrencyKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedCurrencyKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedCurrencyKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedCurrencyKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedCurrencyKeyListOperationCompleted(object arg) {
            if ((this.GetChangedCurrencyKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results are forwarded for the subscriber to read through the derived event args.
                this.GetChangedCurrencyKeyListCompleted(this, new GetChangedCurrencyKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same pattern as the currency query, but for internet address keys chosen by their own
        /// criteria type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedInternetAddressKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedInternetAddressKey[] GetChangedInternetAddressKeyList(InternetAddressKeyChangedCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedInternetAddressKeyList", new object[] {
                        criteria,
                        context});
            // One slot, cast to the changed internet address key array.
            return ((ChangedInternetAddressKey[])(results[0]));
        }
        
        public void GetChangedInternetAddressKeyListAsync(InternetAddressKeyChangedCriteria criteria, Context context) {
            this.GetChangedInternetAddressKeyListAsync(criteria, context, null);
        }
        
        public void GetChangedInternetAddressKeyListAsync(InternetAddressKeyChangedCriteria criteria, Context context, object userState) {
            if ((this.GetChangedInternetAddressKeyListOperationCompleted == null)) {
                this.GetChangedInternetAddressKeyListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetChangedInternetAddressKeyListOperationCompleted);
            }
            this.InvokeAsync("GetChangedInternetAddressKeyList", new object[] {
                        criteria,
                        context}, this.GetChangedInternetAddressKeyListOperationCompleted, userState);
        }
        
        private void OnGetChangedInternetAddressKeyListOperationCompleted(object arg) {
            if ((this.GetChangedInternetAddressKeyListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The changed-key array is carried in the results, which are handed to the event
                // args unchanged.
                this.GetChangedInternetAddressKeyListCompleted(this, new GetChangedInternetAddressKeyListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Here a Policy is passed as the last argument, after the context, whereas the policy
        /// operations above put the context last.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateServiceEquipment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateServiceEquipment(ServiceEquipment serviceEquipment, Context context, Policy policy) {
            // The array lists serviceEquipment, context, policy in exactly the declared order.
            // Moving the context to the end to match other calls would misplace values under
            // positional serialization.
            this.Invoke("CreateServiceEquipment", new object[] {
                        serviceEquipment,
                        context,
                        policy});
        }
        
        public void CreateServiceEquipmentAsync(ServiceEquipment serviceEquipment, Context context, Policy policy) {
            this.CreateServiceEquipmentAsync(serviceEquipment, context, policy, null);
        }
        
        public void CreateServiceEquipmentAsync(ServiceEquipment serviceEquipment, Context context, Policy policy, object userState) {
            if ((this.CreateServiceEquipmentOperationCompleted == null)) {
                this.CreateServiceEquipmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateServiceEquipmentOperationCompleted);
            }
            // The same three values in the same order as the blocking call. Completion surfaces
            // only through CreateServiceEquipmentCompleted.
            this.InvokeAsync("CreateServiceEquipment", new object[] {
                        serviceEquipment,
                        context,
                        policy}, this.CreateServiceEquipmentOperationCompleted, userState);
        }
        
        private void OnCreateServiceEquipmentOperationCompleted(object arg) {
            if ((this.CreateServiceEquipmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // No results are forwarded because the create returns nothing. Subscribers check
                // Error for the outcome.
                this.CreateServiceEquipmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Mirrors the create call's parameters and order, with its own SOAP action.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateServiceEquipment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateServiceEquipment(ServiceEquipment serviceEquipment, Context context, Policy policy) {
            // Sends the three values in declared order and discards the results, so success is
            // only Invoke returning normally.
            this.Invoke("UpdateServiceEquipment", new object[] {
                        serviceEquipment,
                        context,
                        policy});
        }
        
        public void UpdateServiceEquipmentAsync(ServiceEquipment serviceEquipment, Context context, Policy policy) {
            // Forwards to the overload that also takes a userState, passing null, so the Completed
            // event reports a null UserState.
            this.UpdateServiceEquipmentAsync(serviceEquipment, context, policy, null);
        }
    }
}
