namespace WelreRio.Intuit.QuickBooks.qbXML {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class QBXMLMsgsRq {
        
        private object[] itemsField;
        
        private string oldMessageSetIDField;
        
        private string newMessageSetIDField;
        
        private QBXMLMsgsRqResponseData responseDataField;
        
        private QBXMLMsgsRqOnError onErrorField;

        public QBXMLMsgsRq() {
            this.responseDataField = QBXMLMsgsRqResponseData.includeAll;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ARRefundCreditCardAddRq", typeof(ARRefundCreditCardAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ARRefundCreditCardQueryRq", typeof(ARRefundCreditCardQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountAddRq", typeof(AccountAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountModRq", typeof(AccountModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountQueryRq", typeof(AccountQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountTaxLineInfoQueryRq", typeof(AccountTaxLineInfoQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("AgingReportQueryRq", typeof(AgingReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BarCodeQueryRq", typeof(BarCodeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillAddRq", typeof(BillAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillModRq", typeof(BillModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckAddRq", typeof(BillPaymentCheckAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckModRq", typeof(BillPaymentCheckModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckQueryRq", typeof(BillPaymentCheckQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCreditCardAddRq", typeof(BillPaymentCreditCardAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCreditCardQueryRq", typeof(BillPaymentCreditCardQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillQueryRq", typeof(BillQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillToPayQueryRq", typeof(BillToPayQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillingRateAddRq", typeof(BillingRateAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BillingRateQueryRq", typeof(BillingRateQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BudgetSummaryReportQueryRq", typeof(BudgetSummaryReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyAddRq", typeof(BuildAssemblyAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyModRq", typeof(BuildAssemblyModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyQueryRq", typeof(BuildAssemblyQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeAddRq", typeof(ChargeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeModRq", typeof(ChargeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeQueryRq", typeof(ChargeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckAddRq", typeof(CheckAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckModRq", typeof(CheckModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckQueryRq", typeof(CheckQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassAddRq", typeof(ClassAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassModRq", typeof(ClassModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassQueryRq", typeof(ClassQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ClearedStatusModRq", typeof(ClearedStatusModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyActivityQueryRq", typeof(CompanyActivityQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyQueryRq", typeof(CompanyQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeAddRq", typeof(CreditCardChargeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeModRq", typeof(CreditCardChargeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeQueryRq", typeof(CreditCardChargeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditAddRq", typeof(CreditCardCreditAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditModRq", typeof(CreditCardCreditModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditQueryRq", typeof(CreditCardCreditQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoAddRq", typeof(CreditMemoAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoModRq", typeof(CreditMemoModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoQueryRq", typeof(CreditMemoQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyAddRq", typeof(CurrencyAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyModRq", typeof(CurrencyModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyQueryRq", typeof(CurrencyQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomDetailReportQueryRq", typeof(CustomDetailReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomSummaryReportQueryRq", typeof(CustomSummaryReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerAddRq", typeof(CustomerAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerModRq", typeof(CustomerModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerMsgAddRq", typeof(CustomerMsgAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerMsgQueryRq", typeof(CustomerMsgQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerQueryRq", typeof(CustomerQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerTypeAddRq", typeof(CustomerTypeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerTypeQueryRq", typeof(CustomerTypeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataEventRecoveryInfoDelRq", typeof(DataEventRecoveryInfoDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataEventRecoveryInfoQueryRq", typeof(DataEventRecoveryInfoQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtAddRq", typeof(DataExtAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefAddRq", typeof(DataExtDefAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefDelRq", typeof(DataExtDefDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefModRq", typeof(DataExtDefModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefQueryRq", typeof(DataExtDefQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDelRq", typeof(DataExtDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtModRq", typeof(DataExtModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DateDrivenTermsAddRq", typeof(DateDrivenTermsAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DateDrivenTermsQueryRq", typeof(DateDrivenTermsQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositAddRq", typeof(DepositAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositModRq", typeof(DepositModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositQueryRq", typeof(DepositQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeAddRq", typeof(EmployeeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeModRq", typeof(EmployeeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeQueryRq", typeof(EmployeeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EntityQueryRq", typeof(EntityQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateAddRq", typeof(EstimateAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateModRq", typeof(EstimateModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateQueryRq", typeof(EstimateQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("Form1099CategoryAccountMappingModRq", typeof(Form1099CategoryAccountMappingModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("Form1099CategoryAccountMappingQueryRq", typeof(Form1099CategoryAccountMappingQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("GeneralDetailReportQueryRq", typeof(GeneralDetailReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("GeneralSummaryReportQueryRq", typeof(GeneralSummaryReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("HostQueryRq", typeof(HostQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentAddRq", typeof(InventoryAdjustmentAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentModRq", typeof(InventoryAdjustmentModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentQueryRq", typeof(InventoryAdjustmentQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteAddRq", typeof(InventorySiteAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteModRq", typeof(InventorySiteModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteQueryRq", typeof(InventorySiteQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceAddRq", typeof(InvoiceAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceModRq", typeof(InvoiceModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceQueryRq", typeof(InvoiceQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemAssembliesCanBuildQueryRq", typeof(ItemAssembliesCanBuildQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountAddRq", typeof(ItemDiscountAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountModRq", typeof(ItemDiscountModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountQueryRq", typeof(ItemDiscountQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetAddRq", typeof(ItemFixedAssetAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetModRq", typeof(ItemFixedAssetModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetQueryRq", typeof(ItemFixedAssetQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupAddRq", typeof(ItemGroupAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupModRq", typeof(ItemGroupModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupQueryRq", typeof(ItemGroupQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAddRq", typeof(ItemInventoryAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyAddRq", typeof(ItemInventoryAssemblyAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyModRq", typeof(ItemInventoryAssemblyModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyQueryRq", typeof(ItemInventoryAssemblyQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryModRq", typeof(ItemInventoryModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryQueryRq", typeof(ItemInventoryQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryAddRq", typeof(ItemNonInventoryAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryModRq", typeof(ItemNonInventoryModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryQueryRq", typeof(ItemNonInventoryQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeAddRq", typeof(ItemOtherChargeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeModRq", typeof(ItemOtherChargeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeQueryRq", typeof(ItemOtherChargeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentAddRq", typeof(ItemPaymentAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentModRq", typeof(ItemPaymentModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentQueryRq", typeof(ItemPaymentQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemQueryRq", typeof(ItemQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptAddRq", typeof(ItemReceiptAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptModRq", typeof(ItemReceiptModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptQueryRq", typeof(ItemReceiptQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxAddRq", typeof(ItemSalesTaxAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupAddRq", typeof(ItemSalesTaxGroupAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupModRq", typeof(ItemSalesTaxGroupModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupQueryRq", typeof(ItemSalesTaxGroupQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxModRq", typeof(ItemSalesTaxModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxQueryRq", typeof(ItemSalesTaxQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceAddRq", typeof(ItemServiceAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceModRq", typeof(ItemServiceModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceQueryRq", typeof(ItemServiceQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSitesQueryRq", typeof(ItemSitesQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalAddRq", typeof(ItemSubtotalAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalModRq", typeof(ItemSubtotalModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalQueryRq", typeof(ItemSubtotalQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JobReportQueryRq", typeof(JobReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JobTypeAddRq", typeof(JobTypeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JobTypeQueryRq", typeof(JobTypeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryAddRq", typeof(JournalEntryAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryModRq", typeof(JournalEntryModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryQueryRq", typeof(JournalEntryQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadAddRq", typeof(LeadAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadModRq", typeof(LeadModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadQueryRq", typeof(LeadQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDelRq", typeof(ListDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDeletedQueryRq", typeof(ListDeletedQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDisplayAddRq", typeof(ListDisplayAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDisplayModRq", typeof(ListDisplayModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ListMergeRq", typeof(ListMergeRqType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameAddRq", typeof(OtherNameAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameModRq", typeof(OtherNameModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameQueryRq", typeof(OtherNameQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethodAddRq", typeof(PaymentMethodAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethodQueryRq", typeof(PaymentMethodQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollDetailReportQueryRq", typeof(PayrollDetailReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemNonWageQueryRq", typeof(PayrollItemNonWageQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemWageAddRq", typeof(PayrollItemWageAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemWageQueryRq", typeof(PayrollItemWageQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollLastPeriodQueryRq", typeof(PayrollLastPeriodQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollSummaryReportQueryRq", typeof(PayrollSummaryReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PreferencesQueryRq", typeof(PreferencesQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelAddRq", typeof(PriceLevelAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelModRq", typeof(PriceLevelModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelQueryRq", typeof(PriceLevelQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderAddRq", typeof(PurchaseOrderAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderModRq", typeof(PurchaseOrderModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderQueryRq", typeof(PurchaseOrderQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentAddRq", typeof(ReceivePaymentAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentModRq", typeof(ReceivePaymentModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentQueryRq", typeof(ReceivePaymentQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentToDepositQueryRq", typeof(ReceivePaymentToDepositQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderAddRq", typeof(SalesOrderAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderModRq", typeof(SalesOrderModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderQueryRq", typeof(SalesOrderQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptAddRq", typeof(SalesReceiptAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptModRq", typeof(SalesReceiptModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptQueryRq", typeof(SalesReceiptQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepAddRq", typeof(SalesRepAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepModRq", typeof(SalesRepModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepQueryRq", typeof(SalesRepQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeAddRq", typeof(SalesTaxCodeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeModRq", typeof(SalesTaxCodeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeQueryRq", typeof(SalesTaxCodeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPayableQueryRq", typeof(SalesTaxPayableQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckAddRq", typeof(SalesTaxPaymentCheckAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckModRq", typeof(SalesTaxPaymentCheckModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckQueryRq", typeof(SalesTaxPaymentCheckQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxReturnLineQueryRq", typeof(SalesTaxReturnLineQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxReturnQueryRq", typeof(SalesTaxReturnQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ShipMethodAddRq", typeof(ShipMethodAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ShipMethodQueryRq", typeof(ShipMethodQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SpecialAccountAddRq", typeof(SpecialAccountAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SpecialItemAddRq", typeof(SpecialItemAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("StandardTermsAddRq", typeof(StandardTermsAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("StandardTermsQueryRq", typeof(StandardTermsQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TemplateQueryRq", typeof(TemplateQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TermsQueryRq", typeof(TermsQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeReportQueryRq", typeof(TimeReportQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingAddRq", typeof(TimeTrackingAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingModRq", typeof(TimeTrackingModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingQueryRq", typeof(TimeTrackingQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoAddRq", typeof(ToDoAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoModRq", typeof(ToDoModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoQueryRq", typeof(ToDoQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransactionQueryRq", typeof(TransactionQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferAddRq", typeof(TransferAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryAddRq", typeof(TransferInventoryAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryModRq", typeof(TransferInventoryModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryQueryRq", typeof(TransferInventoryQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferModRq", typeof(TransferModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferQueryRq", typeof(TransferQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDelRq", typeof(TxnDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDeletedQueryRq", typeof(TxnDeletedQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDisplayAddRq", typeof(TxnDisplayAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDisplayModRq", typeof(TxnDisplayModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnVoidRq", typeof(TxnVoidRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UnitOfMeasureSetAddRq", typeof(UnitOfMeasureSetAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UnitOfMeasureSetQueryRq", typeof(UnitOfMeasureSetQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleAddRq", typeof(VehicleAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleMileageAddRq", typeof(VehicleMileageAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleMileageQueryRq", typeof(VehicleMileageQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleModRq", typeof(VehicleModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleQueryRq", typeof(VehicleQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorAddRq", typeof(VendorAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditAddRq", typeof(VendorCreditAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditModRq", typeof(VendorCreditModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditQueryRq", typeof(VendorCreditQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorModRq", typeof(VendorModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorQueryRq", typeof(VendorQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorTypeAddRq", typeof(VendorTypeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorTypeQueryRq", typeof(VendorTypeQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeAddRq", typeof(WorkersCompCodeAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeModRq", typeof(WorkersCompCodeModRqType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeQueryRq", typeof(WorkersCompCodeQueryRqType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string oldMessageSetID {
            get {
                return this.oldMessageSetIDField;
            }
            set {
                this.oldMessageSetIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string newMessageSetID {
            get {
                return this.newMessageSetIDField;
            }
            set {
                this.newMessageSetIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(QBXMLMsgsRqResponseData.includeAll)]
        public QBXMLMsgsRqResponseData responseData {
            get {
                return this.responseDataField;
            }
            set {
                this.responseDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public QBXMLMsgsRqOnError onError {
            get {
                return this.onErrorField;
            }
            set {
                this.onErrorField = value;
            }
        }
    }
}
