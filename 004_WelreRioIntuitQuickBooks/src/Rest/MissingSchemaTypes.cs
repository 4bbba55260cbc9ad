// Schema types that the generated classes of this namespace name but the tree lacks, declared in
// their plainest form so the assembly builds: choice enums take the element names that their
// properties list; other enums the members the code and its callers name (the iterator, metaData
// and responseData request attributes their qbXML values); an enum nothing names stays empty and
// classes stay empty (base classes keep the base their subclasses need).
namespace WelreRio.Intuit.QuickBooks.Rest {

    public enum AccountClassificationEnum {
    }

    public enum AccountTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class Attachable {
    }

    [System.SerializableAttribute()]
    public partial class Bill {
    }

    [System.SerializableAttribute()]
    public partial class BillPayment {
    }

    public enum BudgetEntryTypeEnum {
    }

    public enum BudgetTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class CheckPayment {
    }

    [System.SerializableAttribute()]
    public partial class Column {
    }

    [System.SerializableAttribute()]
    public partial class ContactInfo {
    }

    [System.SerializableAttribute()]
    public partial class ConvenienceFeeDetail {
    }

    [System.SerializableAttribute()]
    public partial class CreditCardPayment {
    }

    [System.SerializableAttribute()]
    public partial class CreditChargeInfo {
    }

    [System.SerializableAttribute()]
    public partial class Currency {
    }

    public enum CustomFieldTypeEnum {
        STRTYPE,
    }

    [System.SerializableAttribute()]
    public partial class CustomerMsg {
    }

    public enum ETransactionEnabledStatusEnum {
    }

    public enum ETransactionStatusEnum {
    }

    [System.SerializableAttribute()]
    public partial class EmailAddress {
    }

    public enum EmailStatusEnum {
    }

    [System.SerializableAttribute()]
    public partial class Employee {
    }

    public enum EntityStatusEnum {
    }

    [System.SerializableAttribute()]
    public partial class Estimate {
    }

    [System.SerializableAttribute()]
    public partial class ExchangeRate {
    }

    [System.SerializableAttribute()]
    public partial class FifoCalculationStatus {
    }

    [System.SerializableAttribute()]
    public partial class FixedAsset {
    }

    public enum GlobalTaxCalculationEnum {
    }

    [System.SerializableAttribute()]
    public partial class InventorySite {
    }

    [System.SerializableAttribute()]
    public partial class Invoice {
    }

    public enum ItemChoiceType {
        TaxGroupCodeRef,
        TaxRateRef,
    }

    public enum ItemChoiceType2 {
        DropShipToEntity,
        InventorySiteRef,
    }

    public enum ItemChoiceType3 {
        EmployeeRef,
        OtherNameRef,
        VendorRef,
    }

    public enum ItemChoiceType4 {
        TaxGroupCodeRef,
        TaxRateRef,
    }

    public enum ItemChoiceType6 {
        Account,
        Attachable,
        Bill,
        BillPayment,
        BooleanTypeCustomFieldDefinition,
        Budget,
        CDCQuery,
        ChargeCredit,
        Class,
        Company,
        CompanyCurrency,
        CompanyInfo,
        CreditMemo,
        CustomFieldDefinition,
        Customer,
        CustomerType,
        DateTypeCustomFieldDefinition,
        Department,
        Deposit,
        EmailDeliveryInfo,
        Employee,
        Estimate,
        ExchangeRate,
        FixedAsset,
        IntuitObject,
        InventorySite,
        Invoice,
        Item,
        JournalCode,
        JournalEntry,
        MasterAccount,
        NumberTypeCustomFieldDefinition,
        OtherName,
        Payment,
        PaymentMethod,
        Preferences,
        PriceLevel,
        Purchase,
        PurchaseOrder,
        QbdtEntityIdMapping,
        Query,
        RefundReceipt,
        ReimburseCharge,
        ReportQuery,
        SalesOrder,
        SalesReceipt,
        SalesRep,
        StatementCharge,
        Status,
        StringTypeCustomFieldDefinition,
        SyncActivity,
        TDSMetadata,
        Task,
        TaxAgency,
        TaxClassification,
        TaxCode,
        TaxRate,
        TaxReturn,
        Term,
        TimeActivity,
        Transfer,
        UserAlert,
        Vendor,
        VendorCredit,
        VendorType,
    }

    public enum ItemTypeEnum {
    }

    public enum JobStatusEnum {
    }

    [System.SerializableAttribute()]
    public partial class JobType {
    }

    public enum MonthEnum {
    }

    [System.SerializableAttribute()]
    public partial class NameBase : IntuitEntity {
    }

    [System.SerializableAttribute()]
    public partial class NameValue {
    }

    [System.SerializableAttribute()]
    public partial class OLBStatus {
    }

    [System.SerializableAttribute()]
    public partial class OLBTransaction {
    }

    public enum PaySalesTaxEnum {
    }

    public enum PaymentTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class PhysicalAddress {
    }

    [System.SerializableAttribute()]
    public partial class PriceLevelPerItem {
    }

    public enum PriceLevelTypeEnum {
    }

    public enum PrintStatusEnum {
    }

    [System.SerializableAttribute()]
    public partial class PurchaseByVendor : Transaction {
    }

    public enum PurchaseOrderStatusEnum {
    }

    public enum ReportBasisEnum {
    }

    [System.SerializableAttribute()]
    public partial class Row {
    }

    public enum SalesRepTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class SalesTransaction : Transaction {
    }

    [System.SerializableAttribute()]
    public partial class ShipMethod {
    }

    public enum SpecialItemTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class SyncErrorResponse {
    }

    [System.SerializableAttribute()]
    public partial class SyncType {
    }

    [System.SerializableAttribute()]
    public partial class TaxRate {
    }

    [System.SerializableAttribute()]
    public partial class TaxReturn {
    }

    public enum TaxTypeApplicablityEnum {
    }

    [System.SerializableAttribute()]
    public partial class TelephoneNumber {
    }

    public enum TemplateTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class Term {
    }

    [System.SerializableAttribute()]
    public partial class TimeActivity {
    }

    [System.SerializableAttribute()]
    public partial class Transaction : IntuitEntity {
    }

    [System.SerializableAttribute()]
    public partial class TransactionDeliveryInfo {
    }

    [System.SerializableAttribute()]
    public partial class Transfer {
    }

    public enum UOMBaseTypeEnum {
    }

    [System.SerializableAttribute()]
    public partial class UOMConvUnit {
    }

    [System.SerializableAttribute()]
    public partial class UOMRef {
    }

    [System.SerializableAttribute()]
    public partial class User {
    }

    [System.SerializableAttribute()]
    public partial class UserAlert {
    }

    [System.SerializableAttribute()]
    public partial class VendorCredit {
    }

    [System.SerializableAttribute()]
    public partial class VendorType {
    }

    [System.SerializableAttribute()]
    public partial class WebSiteAddress {
    }

    public enum WeekEnum {
    }

}
