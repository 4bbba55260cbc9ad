// Schema types that the generated classes of this namespace name but the tree lacks, declared in
// their plainest form so the assembly builds: choice enums take the element names that their
// properties list; other enums the members the code and its callers name (the iterator, metaData
// and responseData request attributes their qbXML values); an enum nothing names stays empty and
// classes stay empty (base classes keep the base their subclasses need).
namespace WelreRio.Intuit.QuickBooks.qbXML {

    [System.SerializableAttribute()]
    public partial class ARRefundCreditCardAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ARRefundCreditCardAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ARRefundCreditCardQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ARRefundCreditCardQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class AccountAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class AccountModRqType {
    }

    [System.SerializableAttribute()]
    public partial class AccountTaxLineInfoQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class AccountTaxLineInfoRet {
    }

    [System.SerializableAttribute()]
    public partial class AccrualPeriod {
    }

    [System.SerializableAttribute()]
    public partial class AdditionalContactRef {
    }

    [System.SerializableAttribute()]
    public partial class AdditionalNotesRet {
    }

    [System.SerializableAttribute()]
    public partial class AgingReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BarCodeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BarCodeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillModRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillModRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCheckAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCheckModRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCheckModRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCheckQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCheckQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCreditCardAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCreditCardAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCreditCardQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillPaymentCreditCardQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillToPayQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillToPayQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillingRateAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillingRateAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillingRateQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BillingRateQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BillingRateRef {
    }

    [System.SerializableAttribute()]
    public partial class BudgetSummaryReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyModRqType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyModRsType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class BuildAssemblyQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ChargeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ChargeModRsType {
    }

    public enum ChargeQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ChargeQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ChargeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CheckAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CheckModRsType {
    }

    [System.SerializableAttribute()]
    public partial class CheckQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ClassAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ClassAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ClassModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ClassModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ClassQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ClassQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ClearedStatusModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ClearedStatusModRsType {
    }

    [System.SerializableAttribute()]
    public partial class CompanyActivityQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CompanyActivityQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CompanyQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CompanyQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardChargeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardChargeModRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardChargeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardCreditAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardCreditModRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardCreditQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardTxnInfoMod {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoModRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoModRsType {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyModRqType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyModRsType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomDetailReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomDetailReportType {
    }

    [System.SerializableAttribute()]
    public partial class CustomSummaryReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomSummaryReportType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerModRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsgAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsgAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsgQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsgQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerTypeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerTypeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerTypeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class CustomerTypeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventRecoveryInfoDelRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventRecoveryInfoDelRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventRecoveryInfoQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventRecoveryInfoQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventSubscriptionAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataEventSubscriptionQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefDelRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefDelRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefModRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefModRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDefQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDelRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtDelRsType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtModRqType {
    }

    [System.SerializableAttribute()]
    public partial class DataExtModRsType {
    }

    [System.SerializableAttribute()]
    public partial class DateDrivenTermsAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class DateDrivenTermsAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class DateDrivenTermsQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class DateDrivenTermsQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class DepositAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class DepositAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class DepositModRqType {
    }

    [System.SerializableAttribute()]
    public partial class DepositModRsType {
    }

    [System.SerializableAttribute()]
    public partial class DepositQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class DepositQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class DepositToAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class Disabled {
    }

    [System.SerializableAttribute()]
    public partial class Earnings {
    }

    [System.SerializableAttribute()]
    public partial class EmergencyContacts {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeAddress {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeModRqType {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeModRsType {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class EmployeeQueryRsType {
    }

    public enum EmployeeType {
        Regular,
    }

    [System.SerializableAttribute()]
    public partial class EntityQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class EntityQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateModRqType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateModRsType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class EstimateQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class Ethnicity {
    }

    [System.SerializableAttribute()]
    public partial class Exempt {
    }

    [System.SerializableAttribute()]
    public partial class Form1099CategoryAccountMappingModRqType {
    }

    [System.SerializableAttribute()]
    public partial class Form1099CategoryAccountMappingModRsType {
    }

    [System.SerializableAttribute()]
    public partial class Form1099CategoryAccountMappingQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class Form1099CategoryAccountMappingQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class Gender {
    }

    [System.SerializableAttribute()]
    public partial class GeneralDetailReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class GeneralSummaryReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class GeneralSummaryReportType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentModRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentModRsType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventoryAdjustmentQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteLocationRef {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteModRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteModRsType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceModRqType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceModRsType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class InvoiceQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemAssembliesCanBuildQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemAssembliesCanBuildQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemDiscountRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemFixedAssetRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemNonInventoryAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemNonInventoryModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemNonInventoryQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemNonInventoryRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemOtherChargeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemOtherChargeModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemOtherChargeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemOtherChargeRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemPaymentRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemReceiptAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemReceiptModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemReceiptQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxGroupRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemServiceAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemServiceModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemServiceQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemServiceRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemSitesQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSitesQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ItemSubtotalRet {
    }

    public enum ItemsChoiceType77 {
        AccountFilter,
        CurrencyFilter,
        EntityFilter,
        MaxReturned,
        ModifiedDateRangeFilter,
        RefNumber,
        RefNumberCaseSensitive,
        RefNumberFilter,
        RefNumberRangeFilter,
        TxnDateRangeFilter,
        TxnID,
    }

    public enum ItemsChoiceType78 {
        AccountFilter,
        EntityFilter,
        MaxReturned,
        ModifiedDateRangeFilter,
        PaidStatus,
        RefNumber,
        RefNumberCaseSensitive,
        RefNumberFilter,
        RefNumberRangeFilter,
        TxnDateRangeFilter,
        TxnID,
    }

    public enum ItemsChoiceType99 {
        MaxReturned,
        ModifiedDateRangeFilter,
        TxnDateRangeFilter,
        TxnID,
    }

    [System.SerializableAttribute()]
    public partial class JobReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class JobReportType {
    }

    [System.SerializableAttribute()]
    public partial class JobTypeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class JobTypeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class JobTypeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class JobTypeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class JournalEntryAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class JournalEntryModRqType {
    }

    [System.SerializableAttribute()]
    public partial class JournalEntryQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class JournalEntryQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class KeyEmployee {
    }

    [System.SerializableAttribute()]
    public partial class LeadAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class LeadAddress {
    }

    [System.SerializableAttribute()]
    public partial class LeadContactsRet {
    }

    [System.SerializableAttribute()]
    public partial class LeadModRqType {
    }

    [System.SerializableAttribute()]
    public partial class LeadQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ListDeletedQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ListDeletedQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ListDisplayAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ListDisplayAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ListDisplayModRqType {
    }

    [System.SerializableAttribute()]
    public partial class ListDisplayModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ListMergeRqType {
    }

    [System.SerializableAttribute()]
    public partial class ListMergeRsType {
    }

    [System.SerializableAttribute()]
    public partial class MilitaryStatus {
    }

    [System.SerializableAttribute()]
    public partial class OnFile {
    }

    [System.SerializableAttribute()]
    public partial class OptionForPriceRuleConflict {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameModRqType {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameModRsType {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class OtherNameQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PaidStatus {
    }

    [System.SerializableAttribute()]
    public partial class PartOrFullTime {
    }

    [System.SerializableAttribute()]
    public partial class PayPeriod {
    }

    [System.SerializableAttribute()]
    public partial class PaymentMethodAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class PaymentMethodAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class PaymentMethodQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PaymentMethodQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PaymentMethodRef {
    }

    [System.SerializableAttribute()]
    public partial class PayrollDetailReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollDetailReportType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollItemNonWageQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollItemNonWageRet {
    }

    [System.SerializableAttribute()]
    public partial class PayrollItemWageAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollItemWageQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollItemWageRet {
    }

    [System.SerializableAttribute()]
    public partial class PayrollLastPeriodQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollLastPeriodQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollSummaryReportQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PayrollSummaryReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PreferencesQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PreferencesRet {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelModRqType {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelRet {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderModRqType {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderModRsType {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseOrderQueryRsType {
    }

    public enum QBXMLMsgsRqResponseData {
        includeAll,
    }

    [System.SerializableAttribute()]
    public partial class ReceivePaymentAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ReceivePaymentAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ReceivePaymentModRsType {
    }

    public enum ReceivePaymentQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ReceivePaymentQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ReceivePaymentQueryRsType {
    }

    public enum ReceivePaymentToDepositQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ReceivePaymentToDepositQueryRsType {
    }

    public enum ReportBasis {
        None,
    }

    public enum ReportDetailLevelFilter {
        All,
    }

    public enum ReportOpenBalanceAsOf {
        Today,
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderModRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderModRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrderQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptModRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepModRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepModRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesRepQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeModRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeModRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxCodeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPayableQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPayableQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckModRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckModRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxPaymentCheckQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxReturnLineQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxReturnLineQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxReturnQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class SalesTaxReturnQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethodAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethodAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethodQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethodQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class SpecialAccountAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SpecialItemAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class SpecialItemAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class StandardTermsAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class StandardTermsAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class StandardTermsQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class StandardTermsQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class Status {
    }

    [System.SerializableAttribute()]
    public partial class SubscriptionDelRqType {
    }

    [System.SerializableAttribute()]
    public partial class SupervisorRef {
    }

    [System.SerializableAttribute()]
    public partial class TemplateQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TemplateRet {
    }

    [System.SerializableAttribute()]
    public partial class TermsQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TermsQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TimeReportQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingModRqType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingModRsType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TimeTrackingQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class ToDoAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class ToDoAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class ToDoModRsType {
    }

    [System.SerializableAttribute()]
    public partial class ToDoQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransactionQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TransactionQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferAdd {
    }

    [System.SerializableAttribute()]
    public partial class TransferAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferFromAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryModRqType {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryModRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TransferInventoryQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferModRsType {
    }

    public enum TransferQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum TransferQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class TransferQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TransferToAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class TxnDeletedQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class TxnDeletedQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class TxnDisplayAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class TxnDisplayAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class TxnDisplayModRqType {
    }

    [System.SerializableAttribute()]
    public partial class TxnDisplayModRsType {
    }

    [System.SerializableAttribute()]
    public partial class UIEventSubscriptionAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class UIEventSubscriptionQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class UIExtensionSubscriptionAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class UIExtensionSubscriptionQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class USCitizen {
    }

    [System.SerializableAttribute()]
    public partial class USVeteran {
    }

    [System.SerializableAttribute()]
    public partial class UnitOfMeasureSetAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class UnitOfMeasureSetAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class UnitOfMeasureSetQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class UnitOfMeasureSetQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class UseTimeDataToCreatePaychecks {
    }

    [System.SerializableAttribute()]
    public partial class VehicleAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleMileageAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleMileageAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleMileageQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleMileageQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleModRqType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleModRsType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class VehicleQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class VendorAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorCreditAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorCreditModRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorCreditQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorModRqType {
    }

    [System.SerializableAttribute()]
    public partial class VendorModRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class VendorQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorTypeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class VendorTypeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class VendorTypeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class VendorTypeQueryRsType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeAddRqType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeAddRsType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeModRqType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeModRsType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeQueryRqType {
    }

    [System.SerializableAttribute()]
    public partial class WorkersCompCodeQueryRsType {
    }

}
