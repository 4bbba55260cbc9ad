// Schema types that the generated classes of this namespace name but the tree lacks, declared in
// their plainest form so the assembly builds: choice enums take the element names that their
// properties list; other enums the members the code and its callers name (the iterator, metaData
// and responseData request attributes their qbXML values); an enum nothing names stays empty and
// classes stay empty (base classes keep the base their subclasses need).
namespace WelreRio.Intuit.QuickBooks {

    [System.SerializableAttribute()]
    public partial class APAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class ARAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class AccountFilter {
    }

    [System.SerializableAttribute()]
    public partial class AccountRef {
    }

    [System.SerializableAttribute()]
    public partial class Address {
    }

    [System.SerializableAttribute()]
    public partial class AgingReportType {
    }

    [System.SerializableAttribute()]
    public partial class AppliedToTxnAdd {
    }

    [System.SerializableAttribute()]
    public partial class ApplyCheckToTxnAddTxnID {
    }

    [System.SerializableAttribute()]
    public partial class AssetAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class BankAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class BillAddress {
    }

    [System.SerializableAttribute()]
    public partial class BillableStatus {
    }

    [System.SerializableAttribute()]
    public partial class BudgetCriterion {
    }

    [System.SerializableAttribute()]
    public partial class BudgetSummaryReportType {
    }

    [System.SerializableAttribute()]
    public partial class COGSAccountRef {
    }

    public enum CheckQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum CheckQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ClassRef {
    }

    public enum CreditCardChargeQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum CreditCardChargeQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class CreditCardTxnInfo {
    }

    [System.SerializableAttribute()]
    public partial class CreditMemoLineGroupAdd {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyFilter {
    }

    [System.SerializableAttribute()]
    public partial class CurrencyRef {
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsgRef {
    }

    [System.SerializableAttribute()]
    public partial class CustomerRef {
    }

    [System.SerializableAttribute()]
    public partial class CustomerSalesTaxCodeRef {
    }

    [System.SerializableAttribute()]
    public partial class DataExt {
    }

    [System.SerializableAttribute()]
    public partial class DataExtRet {
    }

    [System.SerializableAttribute()]
    public partial class DiscountAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class DiscountClassRef {
    }

    [System.SerializableAttribute()]
    public partial class DoneStatus {
    }

    [System.SerializableAttribute()]
    public partial class EntityFilter {
    }

    [System.SerializableAttribute()]
    public partial class EntityRef {
    }

    [System.SerializableAttribute()]
    public partial class ErrorRecovery {
    }

    [System.SerializableAttribute()]
    public partial class ExpenseAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class ExpenseLineAdd {
    }

    [System.SerializableAttribute()]
    public partial class ExpenseLineMod {
    }

    [System.SerializableAttribute()]
    public partial class GeneralDetailReportType {
    }

    [System.SerializableAttribute()]
    public partial class IncludeAccounts {
    }

    [System.SerializableAttribute()]
    public partial class IncludeColumn {
    }

    [System.SerializableAttribute()]
    public partial class IncomeAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class InventorySiteRef {
    }

    public enum Item1ChoiceType13 {
        LotNumber,
        SerialNumber,
    }

    public enum ItemChoiceType10 {
        SerialNumber,
        LotNumber,
    }

    public enum ItemChoiceType11 {
        SerialNumber,
        LotNumber,
    }

    public enum ItemChoiceType13 {
        Amount,
        RatePercent,
    }

    public enum ItemChoiceType14 {
        Amount,
        RatePercent,
    }

    public enum ItemChoiceType30 {
        PriceLevelRef,
        Rate,
        RatePercent,
    }

    public enum ItemChoiceType32 {
        IsToBePrinted,
        RefNumber,
    }

    public enum ItemChoiceType33 {
        IsToBePrinted,
        RefNumber,
    }

    public enum ItemChoiceType4 {
        Price,
        PricePercent,
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupLineAdd {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupLineMod {
    }

    [System.SerializableAttribute()]
    public partial class ItemGroupLineRet {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyAdd {
    }

    [System.SerializableAttribute()]
    public partial class ItemInventoryAssemblyLine {
    }

    public enum ItemInventoryQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ItemInventoryQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ItemLineMod {
    }

    public enum ItemNonInventoryQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ItemNonInventoryQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ItemOtherChargeMod {
    }

    public enum ItemOtherChargeQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ItemOtherChargeQueryRqTypeMetaData {
        NoMetaData,
    }

    public enum ItemReceiptQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ItemReceiptQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class ItemRef {
    }

    [System.SerializableAttribute()]
    public partial class ItemSalesTaxRef {
    }

    public enum ItemServiceQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum ItemServiceQueryRqTypeMetaData {
        NoMetaData,
    }

    public enum ItemsChoiceType47 {
        ActiveStatus,
        NameRangeFilter,
        FromModifiedDate,
        ListID,
        MaxReturned,
        ToModifiedDate,
        NameFilter,
        DoneStatus,
    }

    public enum ItemsChoiceType48 {
        FullName,
        ActiveStatus,
        FromModifiedDate,
        ListID,
        MaxReturned,
        NameFilter,
        NameRangeFilter,
        ToModifiedDate,
    }

    public enum ItemsChoiceType49 {
        NameFilter,
        ToModifiedDate,
        MaxReturned,
        NameRangeFilter,
        ListID,
        FromModifiedDate,
        ActiveStatus,
        FullName,
    }

    public enum ItemsChoiceType50 {
        MaxReturned,
        NameRangeFilter,
        NameFilter,
        ToModifiedDate,
        ActiveStatus,
        FromModifiedDate,
        FullName,
        ListID,
    }

    public enum ItemsChoiceType51 {
        ActiveStatus,
        FromModifiedDate,
        FullName,
        ListID,
        MaxReturned,
        NameFilter,
        NameRangeFilter,
        ToModifiedDate,
    }

    public enum ItemsChoiceType73 {
        RefNumber,
        RefNumberCaseSensitive,
        AccountFilter,
        EntityFilter,
        MaxReturned,
        ModifiedDateRangeFilter,
        CurrencyFilter,
        RefNumberFilter,
        RefNumberRangeFilter,
        TxnDateRangeFilter,
        TxnID,
    }

    public enum ItemsChoiceType79 {
        RefNumberFilter,
        RefNumberRangeFilter,
        ModifiedDateRangeFilter,
        AccountFilter,
        CurrencyFilter,
        TxnID,
        RefNumber,
        RefNumberCaseSensitive,
        EntityFilter,
        MaxReturned,
        TxnDateRangeFilter,
    }

    public enum ItemsChoiceType80 {
        MaxReturned,
        RefNumber,
        RefNumberRangeFilter,
        RefNumberCaseSensitive,
        ModifiedDateRangeFilter,
        AccountFilter,
        EntityFilter,
        TxnID,
        RefNumberFilter,
        CurrencyFilter,
        TxnDateRangeFilter,
    }

    public enum ItemsChoiceType86 {
        AccountFilter,
        RefNumberFilter,
        RefNumberRangeFilter,
        TxnDateRangeFilter,
        TxnID,
        CurrencyFilter,
        EntityFilter,
        MaxReturned,
        ModifiedDateRangeFilter,
        RefNumberCaseSensitive,
        RefNumber,
    }

    public enum ItemsChoiceType87 {
        TxnID,
        RefNumberFilter,
        RefNumberRangeFilter,
        MaxReturned,
        ModifiedDateRangeFilter,
        AccountFilter,
        RefNumber,
        RefNumberCaseSensitive,
        CurrencyFilter,
        EntityFilter,
        TxnDateRangeFilter,
    }

    [System.SerializableAttribute()]
    public partial class JournalEntryRet {
    }

    [System.SerializableAttribute()]
    public partial class ModifiedDateRangeFilter {
    }

    [System.SerializableAttribute()]
    public partial class OverrideItemAccountRef {
    }

    [System.SerializableAttribute()]
    public partial class OverrideUOMSetRef {
    }

    [System.SerializableAttribute()]
    public partial class ParentRef {
    }

    [System.SerializableAttribute()]
    public partial class PrefVendorRef {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelRef {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseTaxCodeRef {
    }

    [System.SerializableAttribute()]
    public partial class RefNumberFilter {
    }

    [System.SerializableAttribute()]
    public partial class RefNumberRangeFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReportAccountFilter {
    }

    public enum ReportAgingAsOf {
        ReportEndDate,
    }

    public enum ReportBasis {
        None,
    }

    [System.SerializableAttribute()]
    public partial class ReportCalendar {
    }

    [System.SerializableAttribute()]
    public partial class ReportClassFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReportDateMacro {
    }

    public enum ReportDetailLevelFilter {
        All,
    }

    [System.SerializableAttribute()]
    public partial class ReportEntityFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReportItemFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReportModifiedDateRangeFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReportModifiedDateRangeMacro {
    }

    public enum ReportOpenBalanceAsOf {
        Today,
    }

    [System.SerializableAttribute()]
    public partial class ReportPeriod {
    }

    [System.SerializableAttribute()]
    public partial class ReportPostingStatusFilter {
    }

    [System.SerializableAttribute()]
    public partial class ReturnColumns {
    }

    [System.SerializableAttribute()]
    public partial class ReturnRows {
    }

    [System.SerializableAttribute()]
    public partial class SalesAndPurchase {
    }

    [System.SerializableAttribute()]
    public partial class SalesOrPurchase {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptLineGroupModTxnLineID {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptLineMod {
    }

    [System.SerializableAttribute()]
    public partial class SalesReceiptMod {
    }

    public enum SalesReceiptQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum SalesReceiptQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class SalesRepRef {
    }

    [System.SerializableAttribute()]
    public partial class SetCredit {
    }

    [System.SerializableAttribute()]
    public partial class ShipAddress {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethodRef {
    }

    [System.SerializableAttribute()]
    public partial class SummarizeBudgetColumnsBy {
    }

    [System.SerializableAttribute()]
    public partial class SummarizeBudgetRowsBy {
    }

    [System.SerializableAttribute()]
    public partial class SummarizeColumnsBy {
    }

    [System.SerializableAttribute()]
    public partial class SummarizeRowsBy {
    }

    [System.SerializableAttribute()]
    public partial class TemplateRef {
    }

    [System.SerializableAttribute()]
    public partial class TermsRef {
    }

    [System.SerializableAttribute()]
    public partial class TimeReportType {
    }

    public enum ToDoQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class TxnDateRangeFilter {
    }

    [System.SerializableAttribute()]
    public partial class TxnTypeFilter {
    }

    [System.SerializableAttribute()]
    public partial class UnitOfMeasureSetRef {
    }

    public enum VendorCreditQueryRqTypeIterator {
        Start,
        Continue,
        Stop,
    }

    public enum VendorCreditQueryRqTypeMetaData {
        NoMetaData,
    }

    [System.SerializableAttribute()]
    public partial class VendorRef {
    }

}
