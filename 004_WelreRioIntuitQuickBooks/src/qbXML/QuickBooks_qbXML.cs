namespace WelreRio.Intuit.QuickBooks.qbXML
{
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents the root element for all qbXML response messages.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class QBXMLMsgsRs
    {

        private object[] itemsField;

        private string newMessageSetIDField;

        private string messageSetStatusCodeField;

        [System.Xml.Serialization.XmlElementAttribute("ARRefundCreditCardAddRs", typeof(ARRefundCreditCardAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ARRefundCreditCardQueryRs", typeof(ARRefundCreditCardQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountAddRs", typeof(AccountAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountModRs", typeof(AccountModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountQueryRs", typeof(AccountQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("AccountTaxLineInfoQueryRs", typeof(AccountTaxLineInfoQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("AgingReportQueryRs", typeof(AgingReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BarCodeQueryRs", typeof(BarCodeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillAddRs", typeof(BillAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillModRs", typeof(BillModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckAddRs", typeof(BillPaymentCheckAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckModRs", typeof(BillPaymentCheckModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCheckQueryRs", typeof(BillPaymentCheckQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCreditCardAddRs", typeof(BillPaymentCreditCardAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillPaymentCreditCardQueryRs", typeof(BillPaymentCreditCardQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillQueryRs", typeof(BillQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillToPayQueryRs", typeof(BillToPayQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillingRateAddRs", typeof(BillingRateAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BillingRateQueryRs", typeof(BillingRateQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BudgetSummaryReportQueryRs", typeof(BudgetSummaryReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyAddRs", typeof(BuildAssemblyAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyModRs", typeof(BuildAssemblyModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("BuildAssemblyQueryRs", typeof(BuildAssemblyQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeAddRs", typeof(ChargeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeModRs", typeof(ChargeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeQueryRs", typeof(ChargeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckAddRs", typeof(CheckAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckModRs", typeof(CheckModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CheckQueryRs", typeof(CheckQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassAddRs", typeof(ClassAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassModRs", typeof(ClassModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ClassQueryRs", typeof(ClassQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ClearedStatusModRs", typeof(ClearedStatusModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyActivityQueryRs", typeof(CompanyActivityQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyQueryRs", typeof(CompanyQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeAddRs", typeof(CreditCardChargeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeModRs", typeof(CreditCardChargeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardChargeQueryRs", typeof(CreditCardChargeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditAddRs", typeof(CreditCardCreditAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditModRs", typeof(CreditCardCreditModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditCardCreditQueryRs", typeof(CreditCardCreditQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoAddRs", typeof(CreditMemoAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoModRs", typeof(CreditMemoModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemoQueryRs", typeof(CreditMemoQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyAddRs", typeof(CurrencyAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyModRs", typeof(CurrencyModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyQueryRs", typeof(CurrencyQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomDetailReportQueryRs", typeof(CustomDetailReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomSummaryReportQueryRs", typeof(CustomSummaryReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerAddRs", typeof(CustomerAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerModRs", typeof(CustomerModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerMsgAddRs", typeof(CustomerMsgAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerMsgQueryRs", typeof(CustomerMsgQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerQueryRs", typeof(CustomerQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerTypeAddRs", typeof(CustomerTypeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerTypeQueryRs", typeof(CustomerTypeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataEventRecoveryInfoDelRs", typeof(DataEventRecoveryInfoDelRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataEventRecoveryInfoQueryRs", typeof(DataEventRecoveryInfoQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtAddRs", typeof(DataExtAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefAddRs", typeof(DataExtDefAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefDelRs", typeof(DataExtDefDelRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefModRs", typeof(DataExtDefModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDefQueryRs", typeof(DataExtDefQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtDelRs", typeof(DataExtDelRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DataExtModRs", typeof(DataExtModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DateDrivenTermsAddRs", typeof(DateDrivenTermsAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DateDrivenTermsQueryRs", typeof(DateDrivenTermsQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositAddRs", typeof(DepositAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositModRs", typeof(DepositModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("DepositQueryRs", typeof(DepositQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeAddRs", typeof(EmployeeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeModRs", typeof(EmployeeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EmployeeQueryRs", typeof(EmployeeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EntityQueryRs", typeof(EntityQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateAddRs", typeof(EstimateAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateModRs", typeof(EstimateModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("EstimateQueryRs", typeof(EstimateQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("Form1099CategoryAccountMappingModRs", typeof(Form1099CategoryAccountMappingModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("Form1099CategoryAccountMappingQueryRs", typeof(Form1099CategoryAccountMappingQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("GeneralDetailReportQueryRs", typeof(GeneralDetailReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("GeneralSummaryReportQueryRs", typeof(GeneralSummaryReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("HostQueryRs", typeof(HostQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentAddRs", typeof(InventoryAdjustmentAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentModRs", typeof(InventoryAdjustmentModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventoryAdjustmentQueryRs", typeof(InventoryAdjustmentQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteAddRs", typeof(InventorySiteAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteModRs", typeof(InventorySiteModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteQueryRs", typeof(InventorySiteQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceAddRs", typeof(InvoiceAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceModRs", typeof(InvoiceModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("InvoiceQueryRs", typeof(InvoiceQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemAssembliesCanBuildQueryRs", typeof(ItemAssembliesCanBuildQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountAddRs", typeof(ItemDiscountAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountModRs", typeof(ItemDiscountModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountQueryRs", typeof(ItemDiscountQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetAddRs", typeof(ItemFixedAssetAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetModRs", typeof(ItemFixedAssetModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetQueryRs", typeof(ItemFixedAssetQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupAddRs", typeof(ItemGroupAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupModRs", typeof(ItemGroupModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupQueryRs", typeof(ItemGroupQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAddRs", typeof(ItemInventoryAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyAddRs", typeof(ItemInventoryAssemblyAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyModRs", typeof(ItemInventoryAssemblyModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyQueryRs", typeof(ItemInventoryAssemblyQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryModRs", typeof(ItemInventoryModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryQueryRs", typeof(ItemInventoryQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryAddRs", typeof(ItemNonInventoryAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryModRs", typeof(ItemNonInventoryModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryQueryRs", typeof(ItemNonInventoryQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeAddRs", typeof(ItemOtherChargeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeModRs", typeof(ItemOtherChargeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeQueryRs", typeof(ItemOtherChargeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentAddRs", typeof(ItemPaymentAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentModRs", typeof(ItemPaymentModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentQueryRs", typeof(ItemPaymentQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemQueryRs", typeof(ItemQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptAddRs", typeof(ItemReceiptAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptModRs", typeof(ItemReceiptModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemReceiptQueryRs", typeof(ItemReceiptQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxAddRs", typeof(ItemSalesTaxAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupAddRs", typeof(ItemSalesTaxGroupAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupModRs", typeof(ItemSalesTaxGroupModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupQueryRs", typeof(ItemSalesTaxGroupQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxModRs", typeof(ItemSalesTaxModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxQueryRs", typeof(ItemSalesTaxQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceAddRs", typeof(ItemServiceAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceModRs", typeof(ItemServiceModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceQueryRs", typeof(ItemServiceQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSitesQueryRs", typeof(ItemSitesQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalAddRs", typeof(ItemSubtotalAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalModRs", typeof(ItemSubtotalModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalQueryRs", typeof(ItemSubtotalQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JobReportQueryRs", typeof(JobReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JobTypeAddRs", typeof(JobTypeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JobTypeQueryRs", typeof(JobTypeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryAddRs", typeof(JournalEntryAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryModRs", typeof(JournalEntryModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntryQueryRs", typeof(JournalEntryQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadAddRs", typeof(LeadAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadModRs", typeof(LeadModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("LeadQueryRs", typeof(LeadQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDelRs", typeof(ListDelRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDeletedQueryRs", typeof(ListDeletedQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDisplayAddRs", typeof(ListDisplayAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ListDisplayModRs", typeof(ListDisplayModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ListMergeRs", typeof(ListMergeRsType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameAddRs", typeof(OtherNameAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameModRs", typeof(OtherNameModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("OtherNameQueryRs", typeof(OtherNameQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethodAddRs", typeof(PaymentMethodAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethodQueryRs", typeof(PaymentMethodQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollDetailReportQueryRs", typeof(PayrollDetailReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemNonWageQueryRs", typeof(PayrollItemNonWageQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemWageAddRs", typeof(PayrollItemWageAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemWageQueryRs", typeof(PayrollItemWageQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollLastPeriodQueryRs", typeof(PayrollLastPeriodQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PayrollSummaryReportQueryRs", typeof(PayrollSummaryReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PreferencesQueryRs", typeof(PreferencesQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelAddRs", typeof(PriceLevelAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelModRs", typeof(PriceLevelModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevelQueryRs", typeof(PriceLevelQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderAddRs", typeof(PurchaseOrderAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderModRs", typeof(PurchaseOrderModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderQueryRs", typeof(PurchaseOrderQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentAddRs", typeof(ReceivePaymentAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentModRs", typeof(ReceivePaymentModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentQueryRs", typeof(ReceivePaymentQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ReceivePaymentToDepositQueryRs", typeof(ReceivePaymentToDepositQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderAddRs", typeof(SalesOrderAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderModRs", typeof(SalesOrderModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrderQueryRs", typeof(SalesOrderQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptAddRs", typeof(SalesReceiptAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptModRs", typeof(SalesReceiptModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceiptQueryRs", typeof(SalesReceiptQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepAddRs", typeof(SalesRepAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepModRs", typeof(SalesRepModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRepQueryRs", typeof(SalesRepQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeAddRs", typeof(SalesTaxCodeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeModRs", typeof(SalesTaxCodeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeQueryRs", typeof(SalesTaxCodeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPayableQueryRs", typeof(SalesTaxPayableQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckAddRs", typeof(SalesTaxPaymentCheckAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckModRs", typeof(SalesTaxPaymentCheckModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxPaymentCheckQueryRs", typeof(SalesTaxPaymentCheckQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxReturnLineQueryRs", typeof(SalesTaxReturnLineQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SalesTaxReturnQueryRs", typeof(SalesTaxReturnQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ShipMethodAddRs", typeof(ShipMethodAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ShipMethodQueryRs", typeof(ShipMethodQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SpecialAccountAddRs", typeof(SpecialAccountAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("SpecialItemAddRs", typeof(SpecialItemAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("StandardTermsAddRs", typeof(StandardTermsAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("StandardTermsQueryRs", typeof(StandardTermsQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TemplateQueryRs", typeof(TemplateQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TermsQueryRs", typeof(TermsQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeReportQueryRs", typeof(TimeReportQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingAddRs", typeof(TimeTrackingAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingModRs", typeof(TimeTrackingModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TimeTrackingQueryRs", typeof(TimeTrackingQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoAddRs", typeof(ToDoAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoModRs", typeof(ToDoModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("ToDoQueryRs", typeof(ToDoQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransactionQueryRs", typeof(TransactionQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferAddRs", typeof(TransferAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryAddRs", typeof(TransferInventoryAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryModRs", typeof(TransferInventoryModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferInventoryQueryRs", typeof(TransferInventoryQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferModRs", typeof(TransferModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TransferQueryRs", typeof(TransferQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDelRs", typeof(TxnDelRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDeletedQueryRs", typeof(TxnDeletedQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDisplayAddRs", typeof(TxnDisplayAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDisplayModRs", typeof(TxnDisplayModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("TxnVoidRs", typeof(TxnVoidRsType))]
        [System.Xml.Serialization.XmlElementAttribute("UnitOfMeasureSetAddRs", typeof(UnitOfMeasureSetAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("UnitOfMeasureSetQueryRs", typeof(UnitOfMeasureSetQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleAddRs", typeof(VehicleAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleMileageAddRs", typeof(VehicleMileageAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleMileageQueryRs", typeof(VehicleMileageQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleModRs", typeof(VehicleModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VehicleQueryRs", typeof(VehicleQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorAddRs", typeof(VendorAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditAddRs", typeof(VendorCreditAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditModRs", typeof(VendorCreditModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCreditQueryRs", typeof(VendorCreditQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorModRs", typeof(VendorModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorQueryRs", typeof(VendorQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorTypeAddRs", typeof(VendorTypeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("VendorTypeQueryRs", typeof(VendorTypeQueryRsType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeAddRs", typeof(WorkersCompCodeAddRsType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeModRs", typeof(WorkersCompCodeModRsType))]
        [System.Xml.Serialization.XmlElementAttribute("WorkersCompCodeQueryRs", typeof(WorkersCompCodeQueryRsType))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string newMessageSetID
        {
            get
            {
                return this.newMessageSetIDField;
            }
            set
            {
                this.newMessageSetIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string messageSetStatusCode
        {
            get
            {
                return this.messageSetStatusCodeField;
            }
            set
            {
                this.messageSetStatusCodeField = value;
            }
        }
    }

    /// <summary>
    /// Represents the root element for qbXMLSubscription messages.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class QBXMLSubscriptionMsgsRq
    {

        private object[] itemsField;
        
        [System.Xml.Serialization.XmlElementAttribute("DataEventSubscriptionAddRq", typeof(DataEventSubscriptionAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("DataEventSubscriptionQueryRq", typeof(DataEventSubscriptionQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("SubscriptionDelRq", typeof(SubscriptionDelRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UIEventSubscriptionAddRq", typeof(UIEventSubscriptionAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UIEventSubscriptionQueryRq", typeof(UIEventSubscriptionQueryRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UIExtensionSubscriptionAddRq", typeof(UIExtensionSubscriptionAddRqType))]
        [System.Xml.Serialization.XmlElementAttribute("UIExtensionSubscriptionQueryRq", typeof(UIExtensionSubscriptionQueryRqType))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }
}
