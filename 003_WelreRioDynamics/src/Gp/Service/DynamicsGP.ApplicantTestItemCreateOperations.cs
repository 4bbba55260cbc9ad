namespace WelreRio.Dynamics.Gp.Service {
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public void DeleteApplicantInterviewAsync(ApplicantInterviewTypeKey businessObjectKey, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.DeleteApplicantInterviewOperationCompleted == null)) {
                this.DeleteApplicantInterviewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantInterviewOperationCompleted);
            }
            this.InvokeAsync("DeleteApplicantInterview", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantInterviewOperationCompleted, userState);
        }
        
        private void OnDeleteApplicantInterviewOperationCompleted(object arg) {
            if ((this.deleteApplicantInterviewCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteApplicantInterviewCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantTestByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WelreRio.Dynamics.Gp.Service.ApplicantTest GetApplicantTestByKey(ApplicantTestKey key, WelreRio.Dynamics.Gp.Service.Context context) {
            object[] results = this.Invoke("GetApplicantTestByKey", new object[] {
                        key,
                        context});
            return ((WelreRio.Dynamics.Gp.Service.ApplicantTest)(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantTestByKeyAsync(ApplicantTestKey key, WelreRio.Dynamics.Gp.Service.Context context) {
            this.GetApplicantTestByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantTestByKeyAsync(ApplicantTestKey key, WelreRio.Dynamics.Gp.Service.Context context, object userState) {
            if ((this.GetApplicantTestByKeyOperationCompleted == null)) {
                this.GetApplicantTestByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantTestByKeyOperationCompleted);
            }
            this.InvokeAsync("GetApplicantTestByKey", new object[] {
                        key,
                        context}, this.GetApplicantTestByKeyOperationCompleted, userState);
        }
        
        private void OnGetApplicantTestByKeyOperationCompleted(object arg) {
            if ((this.getApplicantTestByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getApplicantTestByKeyCompleted(this, new GetApplicantTestByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantTestList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WelreRio.Dynamics.Gp.Service.ApplicantTest[] GetApplicantTestList(WelreRio.Dynamics.Gp.Service.ApplicantTestCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context) {
            object[] results = this.Invoke("GetApplicantTestList", new object[] {
                        criteria,
                        context});
            return ((WelreRio.Dynamics.Gp.Service.ApplicantTest[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantTestListAsync(WelreRio.Dynamics.Gp.Service.ApplicantTestCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context) {
            this.GetApplicantTestListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantTestListAsync(WelreRio.Dynamics.Gp.Service.ApplicantTestCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context, object userState) {
            if ((this.GetApplicantTestListOperationCompleted == null)) {
                this.GetApplicantTestListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantTestListOperationCompleted);
            }
            this.InvokeAsync("GetApplicantTestList", new object[] {
                        criteria,
                        context}, this.GetApplicantTestListOperationCompleted, userState);
        }
        
        private void OnGetApplicantTestListOperationCompleted(object arg) {
            if ((this.getApplicantTestListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getApplicantTestListCompleted(this, new GetApplicantTestListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantTest", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantTest(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateApplicantTest", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateApplicantTestAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateApplicantTestOperationCompleted == null)) {
                this.CreateApplicantTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantTestOperationCompleted);
            }
            this.InvokeAsync("CreateApplicantTest", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantTestOperationCompleted, userState);
        }
        
        private void OnCreateApplicantTestOperationCompleted(object arg) {
            if ((this.createApplicantTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createApplicantTestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantTest", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantTest(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("UpdateApplicantTest", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.UpdateApplicantTestAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTest businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.UpdateApplicantTestOperationCompleted == null)) {
                this.UpdateApplicantTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantTestOperationCompleted);
            }
            this.InvokeAsync("UpdateApplicantTest", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantTestOperationCompleted, userState);
        }
        
        private void OnUpdateApplicantTestOperationCompleted(object arg) {
            if ((this.updateApplicantTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateApplicantTestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantTest", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantTest(WelreRio.Dynamics.Gp.Service.ApplicantTestKey businessObjectKey, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("DeleteApplicantTest", new object[] {
                        businessObjectKey,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTestKey businessObjectKey, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.DeleteApplicantTestAsync(businessObjectKey, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteApplicantTestAsync(WelreRio.Dynamics.Gp.Service.ApplicantTestKey businessObjectKey, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.DeleteApplicantTestOperationCompleted == null)) {
                this.DeleteApplicantTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteApplicantTestOperationCompleted);
            }
            this.InvokeAsync("DeleteApplicantTest", new object[] {
                        businessObjectKey,
                        context,
                        policy}, this.DeleteApplicantTestOperationCompleted, userState);
        }
        
        private void OnDeleteApplicantTestOperationCompleted(object arg) {
            if ((this.deleteApplicantTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteApplicantTestCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantWorkHistoryByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory GetApplicantWorkHistoryByKey(ApplicantWorkHistoryKey key, WelreRio.Dynamics.Gp.Service.Context context) {
            object[] results = this.Invoke("GetApplicantWorkHistoryByKey", new object[] {
                        key,
                        context});
            return ((WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory)(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantWorkHistoryByKeyAsync(ApplicantWorkHistoryKey key, WelreRio.Dynamics.Gp.Service.Context context) {
            this.GetApplicantWorkHistoryByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantWorkHistoryByKeyAsync(ApplicantWorkHistoryKey key, WelreRio.Dynamics.Gp.Service.Context context, object userState) {
            if ((this.GetApplicantWorkHistoryByKeyOperationCompleted == null)) {
                this.GetApplicantWorkHistoryByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantWorkHistoryByKeyOperationCompleted);
            }
            this.InvokeAsync("GetApplicantWorkHistoryByKey", new object[] {
                        key,
                        context}, this.GetApplicantWorkHistoryByKeyOperationCompleted, userState);
        }
        
        private void OnGetApplicantWorkHistoryByKeyOperationCompleted(object arg) {
            if ((this.getApplicantWorkHistoryByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getApplicantWorkHistoryByKeyCompleted(this, new GetApplicantWorkHistoryByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantWorkHistoryList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory[] GetApplicantWorkHistoryList(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistoryCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context) {
            object[] results = this.Invoke("GetApplicantWorkHistoryList", new object[] {
                        criteria,
                        context});
            return ((WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory[])(results[0]));
        }
        
        /// <remarks/>
        public void GetApplicantWorkHistoryListAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistoryCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context) {
            this.GetApplicantWorkHistoryListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetApplicantWorkHistoryListAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistoryCriteria criteria, WelreRio.Dynamics.Gp.Service.Context context, object userState) {
            if ((this.GetApplicantWorkHistoryListOperationCompleted == null)) {
                this.GetApplicantWorkHistoryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicantWorkHistoryListOperationCompleted);
            }
            this.InvokeAsync("GetApplicantWorkHistoryList", new object[] {
                        criteria,
                        context}, this.GetApplicantWorkHistoryListOperationCompleted, userState);
        }
        
        private void OnGetApplicantWorkHistoryListOperationCompleted(object arg) {
            if ((this.getApplicantWorkHistoryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getApplicantWorkHistoryListCompleted(this, new GetApplicantWorkHistoryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantWorkHistory", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantWorkHistory(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateApplicantWorkHistory", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateApplicantWorkHistoryAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateApplicantWorkHistoryAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateApplicantWorkHistoryAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateApplicantWorkHistoryOperationCompleted == null)) {
                this.CreateApplicantWorkHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateApplicantWorkHistoryOperationCompleted);
            }
            this.InvokeAsync("CreateApplicantWorkHistory", new object[] {
                        businessObject,
                        context,
                        policy}, this.CreateApplicantWorkHistoryOperationCompleted, userState);
        }
        
        private void OnCreateApplicantWorkHistoryOperationCompleted(object arg) {
            if ((this.createApplicantWorkHistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createApplicantWorkHistoryCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantWorkHistory", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantWorkHistory(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("UpdateApplicantWorkHistory", new object[] {
                        businessObject,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateApplicantWorkHistoryAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.UpdateApplicantWorkHistoryAsync(businessObject, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateApplicantWorkHistoryAsync(WelreRio.Dynamics.Gp.Service.ApplicantWorkHistory businessObject, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.UpdateApplicantWorkHistoryOperationCompleted == null)) {
                this.UpdateApplicantWorkHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicantWorkHistoryOperationCompleted);
            }
            this.InvokeAsync("UpdateApplicantWorkHistory", new object[] {
                        businessObject,
                        context,
                        policy}, this.UpdateApplicantWorkHistoryOperationCompleted, userState);
        }
        
        private void OnUpdateApplicantWorkHistoryOperationCompleted(object arg) {
            if ((this.updateApplicantWorkHistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.updateApplicantWorkHistoryCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateKit", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateKit(WelreRio.Dynamics.Gp.Service.Kit kit, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateKit", new object[] {
                        kit,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateKitAsync(WelreRio.Dynamics.Gp.Service.Kit kit, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateKitAsync(kit, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateKitAsync(WelreRio.Dynamics.Gp.Service.Kit kit, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateKitOperationCompleted == null)) {
                this.CreateKitOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateKitOperationCompleted);
            }
            this.InvokeAsync("CreateKit", new object[] {
                        kit,
                        context,
                        policy}, this.CreateKitOperationCompleted, userState);
        }
        
        private void OnCreateKitOperationCompleted(object arg) {
            if ((this.createKitCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createKitCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateFee", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateFee(WelreRio.Dynamics.Gp.Service.Fee fee, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateFee", new object[] {
                        fee,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateFeeAsync(WelreRio.Dynamics.Gp.Service.Fee fee, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateFeeAsync(fee, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateFeeAsync(WelreRio.Dynamics.Gp.Service.Fee fee, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateFeeOperationCompleted == null)) {
                this.CreateFeeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateFeeOperationCompleted);
            }
            this.InvokeAsync("CreateFee", new object[] {
                        fee,
                        context,
                        policy}, this.CreateFeeOperationCompleted, userState);
        }
        
        private void OnCreateFeeOperationCompleted(object arg) {
            if ((this.createFeeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createFeeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateService", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateService(WelreRio.Dynamics.Gp.Service.Service service, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateService", new object[] {
                        service,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateServiceAsync(WelreRio.Dynamics.Gp.Service.Service service, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateServiceAsync(service, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateServiceAsync(WelreRio.Dynamics.Gp.Service.Service service, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateServiceOperationCompleted == null)) {
                this.CreateServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateServiceOperationCompleted);
            }
            this.InvokeAsync("CreateService", new object[] {
                        service,
                        context,
                        policy}, this.CreateServiceOperationCompleted, userState);
        }
        
        private void OnCreateServiceOperationCompleted(object arg) {
            if ((this.createServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createServiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePricing", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePricing(WelreRio.Dynamics.Gp.Service.Pricing pricing, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreatePricing", new object[] {
                        pricing,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreatePricingAsync(WelreRio.Dynamics.Gp.Service.Pricing pricing, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreatePricingAsync(pricing, context, policy, null);
        }
        
        /// <remarks/>
        public void CreatePricingAsync(WelreRio.Dynamics.Gp.Service.Pricing pricing, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreatePricingOperationCompleted == null)) {
                this.CreatePricingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreatePricingOperationCompleted);
            }
            this.InvokeAsync("CreatePricing", new object[] {
                        pricing,
                        context,
                        policy}, this.CreatePricingOperationCompleted, userState);
        }
        
        private void OnCreatePricingOperationCompleted(object arg) {
            if ((this.createPricingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createPricingCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateItemVendor", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateItemVendor(WelreRio.Dynamics.Gp.Service.ItemVendor itemVendor, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateItemVendor", new object[] {
                        itemVendor,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateItemVendorAsync(WelreRio.Dynamics.Gp.Service.ItemVendor itemVendor, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateItemVendorAsync(itemVendor, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateItemVendorAsync(WelreRio.Dynamics.Gp.Service.ItemVendor itemVendor, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateItemVendorOperationCompleted == null)) {
                this.CreateItemVendorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateItemVendorOperationCompleted);
            }
            this.InvokeAsync("CreateItemVendor", new object[] {
                        itemVendor,
                        context,
                        policy}, this.CreateItemVendorOperationCompleted, userState);
        }
        
        private void OnCreateItemVendorOperationCompleted(object arg) {
            if ((this.createItemVendorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createItemVendorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateItemWarehouse", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateItemWarehouse(WelreRio.Dynamics.Gp.Service.ItemWarehouse itemWarehouse, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateItemWarehouse", new object[] {
                        itemWarehouse,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateItemWarehouseAsync(WelreRio.Dynamics.Gp.Service.ItemWarehouse itemWarehouse, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateItemWarehouseAsync(itemWarehouse, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateItemWarehouseAsync(WelreRio.Dynamics.Gp.Service.ItemWarehouse itemWarehouse, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateItemWarehouseOperationCompleted == null)) {
                this.CreateItemWarehouseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateItemWarehouseOperationCompleted);
            }
            this.InvokeAsync("CreateItemWarehouse", new object[] {
                        itemWarehouse,
                        context,
                        policy}, this.CreateItemWarehouseOperationCompleted, userState);
        }
        
        private void OnCreateItemWarehouseOperationCompleted(object arg) {
            if ((this.createItemWarehouseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createItemWarehouseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateItemCurrency", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateItemCurrency(WelreRio.Dynamics.Gp.Service.ItemCurrency itemCurrency, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateItemCurrency", new object[] {
                        itemCurrency,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateItemCurrencyAsync(WelreRio.Dynamics.Gp.Service.ItemCurrency itemCurrency, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateItemCurrencyAsync(itemCurrency, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateItemCurrencyAsync(WelreRio.Dynamics.Gp.Service.ItemCurrency itemCurrency, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateItemCurrencyOperationCompleted == null)) {
                this.CreateItemCurrencyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateItemCurrencyOperationCompleted);
            }
            this.InvokeAsync("CreateItemCurrency", new object[] {
                        itemCurrency,
                        context,
                        policy}, this.CreateItemCurrencyOperationCompleted, userState);
        }
        
        private void OnCreateItemCurrencyOperationCompleted(object arg) {
            if ((this.createItemCurrencyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createItemCurrencyCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateInventoryAdjustment", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateInventoryAdjustment(WelreRio.Dynamics.Gp.Service.InventoryAdjustment inventoryAdjustment, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateInventoryAdjustment", new object[] {
                        inventoryAdjustment,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateInventoryAdjustmentAsync(WelreRio.Dynamics.Gp.Service.InventoryAdjustment inventoryAdjustment, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateInventoryAdjustmentAsync(inventoryAdjustment, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateInventoryAdjustmentAsync(WelreRio.Dynamics.Gp.Service.InventoryAdjustment inventoryAdjustment, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateInventoryAdjustmentOperationCompleted == null)) {
                this.CreateInventoryAdjustmentOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateInventoryAdjustmentOperationCompleted);
            }
            this.InvokeAsync("CreateInventoryAdjustment", new object[] {
                        inventoryAdjustment,
                        context,
                        policy}, this.CreateInventoryAdjustmentOperationCompleted, userState);
        }
        
        private void OnCreateInventoryAdjustmentOperationCompleted(object arg) {
            if ((this.createInventoryAdjustmentCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createInventoryAdjustmentCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateInventoryVariance", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateInventoryVariance(WelreRio.Dynamics.Gp.Service.InventoryVariance inventoryVariance, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.Invoke("CreateInventoryVariance", new object[] {
                        inventoryVariance,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateInventoryVarianceAsync(WelreRio.Dynamics.Gp.Service.InventoryVariance inventoryVariance, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy) {
            this.CreateInventoryVarianceAsync(inventoryVariance, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateInventoryVarianceAsync(WelreRio.Dynamics.Gp.Service.InventoryVariance inventoryVariance, WelreRio.Dynamics.Gp.Service.Context context, WelreRio.Dynamics.Gp.Service.Policy policy, object userState) {
            if ((this.CreateInventoryVarianceOperationCompleted == null)) {
                this.CreateInventoryVarianceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateInventoryVarianceOperationCompleted);
            }
            this.InvokeAsync("CreateInventoryVariance", new object[] {
                        inventoryVariance,
                        context,
                        policy}, this.CreateInventoryVarianceOperationCompleted, userState);
        }
    }
}
