namespace WelreRio.Dynamics.Gp.Service {
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CreateApplicantEducationOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateApplicantInterviewOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateApplicantOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateApplicantReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateApplicantTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateApplicantWorkHistoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateBackOfficeRoleAssignmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateBusinessObjectUserAssignmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCorporateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCustomerAddressOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateCustomerOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateFeeOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGLFixedAllocationAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGLPostingAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGLTransactionOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGLUnitAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateGLVariableAllocationAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateHRRequisitionOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateInventoryAdjustmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateInventoryTransferOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateInventoryVarianceOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateItemCurrencyOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateItemVendorOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateItemWarehouseOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateKitOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreatePolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreatePricingOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateReturnMaterialAuthorizationOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesBackorderOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesFulfillmentOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesInvoiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesItemOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesProcessHoldSetupOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesQuoteOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSalesReturnOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateServiceCallOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateServiceEquipmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateServiceQuoteOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSkillOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateSkillSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateVendorAddressOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateVendorOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateWarehouseOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAllLoggedExceptionDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantApplicationOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantEducationOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantInterviewOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteApplicantTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteBusinessObjectUserAssignmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteLoggedExceptionDataByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeletePolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSalesBackorderOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSalesFulfillmentOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSalesInvoiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSalesOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSalesReturnOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSkillOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteSkillSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteVendorAddressOperationCompleted;
        
        private System.Threading.SendOrPostCallback DiscontinueSalesItemOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantApplicationByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantApplicationListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantEducationByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantEducationListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantInterviewByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantInterviewListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantReferenceByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantReferenceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantTestByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantTestListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantWorkHistoryByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicantWorkHistoryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBackOfficeRoleAssignmentListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBackOfficeRoleByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBackOfficeRoleListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBankByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBankListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBatchByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBatchListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBusinessObjectSummaryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetBusinessObjectUserAssignmentListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCashReceiptListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedCurrencyKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedInternetAddressKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedItemKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedPriceLevelKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedPricingKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetChangedUofMScheduleKeyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyAddressByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyAddressListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompanyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCompletePolicyByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryRegionCodeByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCountryRegionCodeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyAccessByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyAccessListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyPostingAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCurrencyPostingAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomerReceivablesSummaryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFeeByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFeeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLAccountCategoryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLAccountFormatListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLFixedAllocationAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLFixedAllocationAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLPostedTransactionByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLPostingAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLPostingAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLTransactionByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLTransactionListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLUnitAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLUnitAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLVariableAllocationAccountByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetGLVariableAllocationAccountListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHRRequisitionByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetHRRequisitionListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoriedItemByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoriedItemListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryAdjustmentByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryAdjustmentListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryTransferByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryTransferListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryVarianceByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetInventoryVarianceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemClassListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemCurrencyByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemCurrencyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemVendorByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemVendorListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemWarehouseByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetItemWarehouseListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLoggedExceptionDataByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLoggedExceptionDataListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetLoggedValidationResultByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetManufacturingOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetManufacturingOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMulticurrencySetupByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMulticurrencySetupListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentCardTypeByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentCardTypeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentTermsByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPaymentTermsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPlannedOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPlannedOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyByOperationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyListByRoleKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPolicyRolesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPostedPayablesVendorPaymentsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPriceLevelByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPriceLevelListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPricingByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPricingListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectBudgetByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectBudgetListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectChangeOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectChangeOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectContractByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectContractListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectEmployeeExpenseByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectEmployeeExpenseListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectMiscellaneousLogByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectMiscellaneousLogListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectTimesheetByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProjectTimesheetListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPurchaseInvoiceByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPurchaseInvoiceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPurchaseOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPurchaseReceiptByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetPurchaseReceiptListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesCreditMemoListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesDebitMemoListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesFinanceChargeListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesInvoiceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesReturnListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesServiceRepairListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReceivablesWarrantyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReturnMaterialAuthorizationByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetReturnMaterialAuthorizationListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesBackorderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesBackorderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesDocumentListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesFulfillmentOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesFulfillmentOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesInvoiceByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesInvoiceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesProcessHoldSetupByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesProcessHoldSetupListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesQuoteByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesQuoteListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesReturnByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesReturnListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesTerritoryByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalesTerritoryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalespersonByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalespersonCommissionsByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalespersonCommissionsListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSalespersonListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceCallByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceCallListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceEquipmentByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceEquipmentListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceQuoteByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceQuoteListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetShippingMethodByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetShippingMethodListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSkillByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSkillListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSkillSetByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSkillSetListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUofMScheduleByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUofMScheduleListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUserAssignableBusinessObjectListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorAddressByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorManufacturingOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorManufacturingOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorPlannedOrderByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVendorPlannedOrderListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWSEnabledCompanyForUserListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWSEnabledCompanyListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWarehouseByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWarehouseListOperationCompleted;
        
        private System.Threading.SendOrPostCallback OnGetVendorAddressByKeyOperationCompleted;
        
        private System.Threading.SendOrPostCallback OnUpdateCorporateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantEducationOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantInterviewOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantReferenceOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantTestOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateApplicantWorkHistoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateCorporateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateEmployeePayCodeOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateHRRequisitionOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateItemVendorOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdatePolicyOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateReturnMaterialAuthorizationOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesBackorderOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesFulfillmentOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesInvoiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesOrderOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesProcessHoldSetupOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesQuoteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSalesReturnOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateServiceCallOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateServiceEquipmentOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateServiceQuoteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSkillOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSkillSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateVendorAddressOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateVendorOperationCompleted;
        
        private System.Threading.SendOrPostCallback VoidCashReceiptOperationCompleted;
        
        private System.Threading.SendOrPostCallback VoidReceivablesCreditMemoOperationCompleted;
        
        private System.Threading.SendOrPostCallback VoidReceivablesReturnOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesOrder GetSalesOrderByKey(SalesDocumentKey key, Context context) {
            object[] results = this.Invoke("GetSalesOrderByKey", new object[] {
                        key,
                        context});
            return ((SalesOrder)(results[0]));
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
