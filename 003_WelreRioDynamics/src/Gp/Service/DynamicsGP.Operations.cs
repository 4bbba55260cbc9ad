namespace WelreRio.Dynamics.Gp.Service {
    
    
    // Operations whose completion events the client declares but whose methods were missing; their
    // parameter and result types follow the client's other operations of the same kind and family.
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateApplicantSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateApplicantSkill(ApplicantSkill applicantSkill, Context context, Policy policy) {
            this.Invoke("CreateApplicantSkill", new object[] {
                        applicantSkill,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateCashReceipt", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateCashReceipt(CashReceipt cashReceipt, Context context, Policy policy) {
            this.Invoke("CreateCashReceipt", new object[] {
                        cashReceipt,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateEmployee", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateEmployee(Employee employee, Context context, Policy policy) {
            this.Invoke("CreateEmployee", new object[] {
                        employee,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateEmployeeAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateEmployeeAddress(EmployeeAddress employeeAddress, Context context, Policy policy) {
            this.Invoke("CreateEmployeeAddress", new object[] {
                        employeeAddress,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateEmployeePayCode", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateEmployeePayCode(EmployeePayCode employeePayCode, Context context, Policy policy) {
            this.Invoke("CreateEmployeePayCode", new object[] {
                        employeePayCode,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePayablesCreditMemo", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePayablesCreditMemo(PayablesCreditMemo payablesCreditMemo, Context context, Policy policy) {
            this.Invoke("CreatePayablesCreditMemo", new object[] {
                        payablesCreditMemo,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePayablesFinanceCharge", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePayablesFinanceCharge(PayablesFinanceCharge payablesFinanceCharge, Context context, Policy policy) {
            this.Invoke("CreatePayablesFinanceCharge", new object[] {
                        payablesFinanceCharge,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePayablesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePayablesInvoice(PayablesInvoice payablesInvoice, Context context, Policy policy) {
            this.Invoke("CreatePayablesInvoice", new object[] {
                        payablesInvoice,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePayablesMiscellaneousCharge", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePayablesMiscellaneousCharge(PayablesMiscellaneousCharge payablesMiscellaneousCharge, Context context, Policy policy) {
            this.Invoke("CreatePayablesMiscellaneousCharge", new object[] {
                        payablesMiscellaneousCharge,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePayablesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePayablesReturn(PayablesReturn payablesReturn, Context context, Policy policy) {
            this.Invoke("CreatePayablesReturn", new object[] {
                        payablesReturn,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePurchaseInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePurchaseInvoice(PurchaseInvoice purchaseInvoice, Context context, Policy policy) {
            this.Invoke("CreatePurchaseInvoice", new object[] {
                        purchaseInvoice,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePurchaseOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePurchaseOrder(PurchaseOrder purchaseOrder, Context context, Policy policy) {
            this.Invoke("CreatePurchaseOrder", new object[] {
                        purchaseOrder,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreatePurchaseReceipt", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreatePurchaseReceipt(PurchaseReceipt purchaseReceipt, Context context, Policy policy) {
            this.Invoke("CreatePurchaseReceipt", new object[] {
                        purchaseReceipt,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesCreditMemo", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesCreditMemo(ReceivablesCreditMemo receivablesCreditMemo, Context context, Policy policy) {
            this.Invoke("CreateReceivablesCreditMemo", new object[] {
                        receivablesCreditMemo,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesDebitMemo", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesDebitMemo(ReceivablesDebitMemo receivablesDebitMemo, Context context, Policy policy) {
            this.Invoke("CreateReceivablesDebitMemo", new object[] {
                        receivablesDebitMemo,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesFinanceCharge", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesFinanceCharge(ReceivablesFinanceCharge receivablesFinanceCharge, Context context, Policy policy) {
            this.Invoke("CreateReceivablesFinanceCharge", new object[] {
                        receivablesFinanceCharge,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesInvoice(ReceivablesInvoice receivablesInvoice, Context context, Policy policy) {
            this.Invoke("CreateReceivablesInvoice", new object[] {
                        receivablesInvoice,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesReturn(ReceivablesReturn receivablesReturn, Context context, Policy policy) {
            this.Invoke("CreateReceivablesReturn", new object[] {
                        receivablesReturn,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesServiceRepair", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesServiceRepair(ReceivablesServiceRepair receivablesServiceRepair, Context context, Policy policy) {
            this.Invoke("CreateReceivablesServiceRepair", new object[] {
                        receivablesServiceRepair,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateReceivablesWarranty", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateReceivablesWarranty(ReceivablesWarranty receivablesWarranty, Context context, Policy policy) {
            this.Invoke("CreateReceivablesWarranty", new object[] {
                        receivablesWarranty,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantSkill(ApplicantSkillKey key, Context context, Policy policy) {
            this.Invoke("DeleteApplicantSkill", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteApplicantWorkHistory", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteApplicantWorkHistory(ApplicantWorkHistoryKey key, Context context, Policy policy) {
            this.Invoke("DeleteApplicantWorkHistory", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteCustomer", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteCustomer(CustomerKey key, Context context, Policy policy) {
            this.Invoke("DeleteCustomer", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteCustomerAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteCustomerAddress(CustomerAddressKey key, Context context, Policy policy) {
            this.Invoke("DeleteCustomerAddress", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteEmployeeAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteEmployeeAddress(EmployeeAddressKey key, Context context, Policy policy) {
            this.Invoke("DeleteEmployeeAddress", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeletePurchaseOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeletePurchaseOrder(PurchaseTransactionKey key, Context context, Policy policy) {
            this.Invoke("DeletePurchaseOrder", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteSalesQuote(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("DeleteSalesQuote", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetApplicantSkillByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ApplicantSkill GetApplicantSkillByKey(ApplicantSkillKey key, Context context) {
            object[] results = this.Invoke("GetApplicantSkillByKey", new object[] {
                        key,
                        context});
            return ((ApplicantSkill)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCashReceiptByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CashReceipt GetCashReceiptByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetCashReceiptByKey", new object[] {
                        key,
                        context});
            return ((CashReceipt)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedCustomerAddressKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedCustomerAddressKey[] GetChangedCustomerAddressKeyList(CustomerAddressChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedCustomerAddressKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedCustomerAddressKey[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedCustomerKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedCustomerKey[] GetChangedCustomerKeyList(CustomerChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedCustomerKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedCustomerKey[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedSalesInvoiceKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedSalesInvoiceKey[] GetChangedSalesInvoiceKeyList(SalesInvoiceChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedSalesInvoiceKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedSalesInvoiceKey[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedSalesOrderKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedSalesOrderKey[] GetChangedSalesOrderKeyList(SalesOrderChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedSalesOrderKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedSalesOrderKey[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetChangedSalespersonKeyList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ChangedSalespersonKey[] GetChangedSalespersonKeyList(SalespersonChangedKeyCriteria criteria, Context context) {
            object[] results = this.Invoke("GetChangedSalespersonKeyList", new object[] {
                        criteria,
                        context});
            return ((ChangedSalespersonKey[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCustomerAddressByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerAddress GetCustomerAddressByKey(CustomerAddressKey key, Context context) {
            object[] results = this.Invoke("GetCustomerAddressByKey", new object[] {
                        key,
                        context});
            return ((CustomerAddress)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCustomerAddressList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerAddressSummary[] GetCustomerAddressList(CustomerAddressCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCustomerAddressList", new object[] {
                        criteria,
                        context});
            return ((CustomerAddressSummary[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCustomerByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Customer GetCustomerByKey(CustomerKey key, Context context) {
            object[] results = this.Invoke("GetCustomerByKey", new object[] {
                        key,
                        context});
            return ((Customer)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetCustomerList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomerSummary[] GetCustomerList(CustomerCriteria criteria, Context context) {
            object[] results = this.Invoke("GetCustomerList", new object[] {
                        criteria,
                        context});
            return ((CustomerSummary[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetEmployeeAddressByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EmployeeAddress GetEmployeeAddressByKey(EmployeeAddressKey key, Context context) {
            object[] results = this.Invoke("GetEmployeeAddressByKey", new object[] {
                        key,
                        context});
            return ((EmployeeAddress)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetEmployeeAddressList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EmployeeAddressSummary[] GetEmployeeAddressList(EmployeeAddressCriteria criteria, Context context) {
            object[] results = this.Invoke("GetEmployeeAddressList", new object[] {
                        criteria,
                        context});
            return ((EmployeeAddressSummary[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetEmployeeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Employee GetEmployeeByKey(EmployeeKey key, Context context) {
            object[] results = this.Invoke("GetEmployeeByKey", new object[] {
                        key,
                        context});
            return ((Employee)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetEmployeePayCodeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EmployeePayCode GetEmployeePayCodeByKey(EmployeePayCodeKey key, Context context) {
            object[] results = this.Invoke("GetEmployeePayCodeByKey", new object[] {
                        key,
                        context});
            return ((EmployeePayCode)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPayablesCreditMemoByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PayablesCreditMemo GetPayablesCreditMemoByKey(PayablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetPayablesCreditMemoByKey", new object[] {
                        key,
                        context});
            return ((PayablesCreditMemo)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPayablesFinanceChargeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PayablesFinanceCharge GetPayablesFinanceChargeByKey(PayablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetPayablesFinanceChargeByKey", new object[] {
                        key,
                        context});
            return ((PayablesFinanceCharge)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPayablesInvoiceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PayablesInvoice GetPayablesInvoiceByKey(PayablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetPayablesInvoiceByKey", new object[] {
                        key,
                        context});
            return ((PayablesInvoice)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPayablesMiscellaneousChargeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PayablesMiscellaneousCharge GetPayablesMiscellaneousChargeByKey(PayablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetPayablesMiscellaneousChargeByKey", new object[] {
                        key,
                        context});
            return ((PayablesMiscellaneousCharge)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPayablesReturnByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PayablesReturn GetPayablesReturnByKey(PayablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetPayablesReturnByKey", new object[] {
                        key,
                        context});
            return ((PayablesReturn)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseOrder GetPurchaseOrderByKey(PurchaseTransactionKey key, Context context) {
            object[] results = this.Invoke("GetPurchaseOrderByKey", new object[] {
                        key,
                        context});
            return ((PurchaseOrder)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesCreditMemoByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesCreditMemo GetReceivablesCreditMemoByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesCreditMemoByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesCreditMemo)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesDebitMemoByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesDebitMemo GetReceivablesDebitMemoByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesDebitMemoByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesDebitMemo)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesFinanceChargeByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesFinanceCharge GetReceivablesFinanceChargeByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesFinanceChargeByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesFinanceCharge)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesInvoiceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesInvoice GetReceivablesInvoiceByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesInvoiceByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesInvoice)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesReturnByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesReturn GetReceivablesReturnByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesReturnByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesReturn)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesServiceRepairByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesServiceRepair GetReceivablesServiceRepairByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesServiceRepairByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesServiceRepair)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesWarrantyByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesWarranty GetReceivablesWarrantyByKey(ReceivablesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetReceivablesWarrantyByKey", new object[] {
                        key,
                        context});
            return ((ReceivablesWarranty)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorAddressList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorAddressSummary[] GetVendorAddressList(VendorAddressCriteria criteria, Context context) {
            object[] results = this.Invoke("GetVendorAddressList", new object[] {
                        criteria,
                        context});
            return ((VendorAddressSummary[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateApplicantSkill", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicantSkill(ApplicantSkill applicantSkill, Context context, Policy policy) {
            this.Invoke("UpdateApplicantSkill", new object[] {
                        applicantSkill,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateCustomer", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateCustomer(Customer customer, Context context, Policy policy) {
            this.Invoke("UpdateCustomer", new object[] {
                        customer,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateCustomerAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateCustomerAddress(CustomerAddress customerAddress, Context context, Policy policy) {
            this.Invoke("UpdateCustomerAddress", new object[] {
                        customerAddress,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateEmployee", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateEmployee(Employee employee, Context context, Policy policy) {
            this.Invoke("UpdateEmployee", new object[] {
                        employee,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateEmployeeAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateEmployeeAddress(EmployeeAddress employeeAddress, Context context, Policy policy) {
            this.Invoke("UpdateEmployeeAddress", new object[] {
                        employeeAddress,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdatePurchaseOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdatePurchaseOrder(PurchaseOrder purchaseOrder, Context context, Policy policy) {
            this.Invoke("UpdatePurchaseOrder", new object[] {
                        purchaseOrder,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidPurchaseOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidPurchaseOrder(PurchaseTransactionKey key, Context context, Policy policy) {
            this.Invoke("VoidPurchaseOrder", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidSalesBackorder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidSalesBackorder(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidSalesBackorder", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidSalesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidSalesInvoice(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidSalesInvoice", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidSalesOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidSalesOrder(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidSalesOrder", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidSalesQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidSalesQuote(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidSalesQuote", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/VoidSalesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VoidSalesReturn(SalesDocumentKey key, Context context, Policy policy) {
            this.Invoke("VoidSalesReturn", new object[] {
                        key,
                        context,
                        policy});
        }
    }
}
