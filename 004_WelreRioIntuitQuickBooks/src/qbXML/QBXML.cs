using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    /// <summary>
    /// The root element of a qbXML document: a sign-on message set and/or a request or response
    /// message set. ItemsElementName names each entry of Items, in the same order.
    /// </summary>
    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class QBXML
    {
        [XmlElementAttribute("SignonMsgsRq", typeof(SignonMsgsRq))]
        [XmlElementAttribute("SignonMsgsRs", typeof(SignonMsgsRs))]
        [XmlElementAttribute("QBXMLMsgsRq", typeof(QBXMLMsgsRq))]
        [XmlElementAttribute("QBXMLMsgsRs", typeof(QBXMLMsgsRs))]
        [XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items { get; set; }

        [XmlElementAttribute("ItemsElementName")]
        [XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    [XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        SignonMsgsRq,
        SignonMsgsRs,
        QBXMLMsgsRq,
        QBXMLMsgsRs,
    }

    public enum QBXMLMsgsRqOnError
    {
        stopOnError,
        continueOnError,
        rollbackOnError,
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public class SignonMsgsRq
    {
        [XmlElementAttribute("SignonDesktopRq", typeof(SignonDesktopRqType))]
        [XmlElementAttribute("SignonTicketRq", typeof(SignonTicketRqType))]
        public object[] Items { get; set; }
    }

    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public class SignonMsgsRs
    {
        [XmlElementAttribute("SignonDesktopRs", typeof(SignonDesktopRsType))]
        public object[] Items { get; set; }
    }

    [System.SerializableAttribute()]
    public class SignonDesktopRqType
    {
        public string ClientDateTime { get; set; }
        public string ApplicationLogin { get; set; }
        public string ConnectionTicket { get; set; }
        public string Language { get; set; }
        public string AppID { get; set; }
        public string AppVer { get; set; }
    }

    [System.SerializableAttribute()]
    public class SignonTicketRqType
    {
        public string ClientDateTime { get; set; }
        public string SessionTicket { get; set; }
        public string Language { get; set; }
        public string AppID { get; set; }
        public string AppVer { get; set; }
    }

    [System.SerializableAttribute()]
    public class SignonDesktopRsType
    {
        public string SessionTicket { get; set; }
    }

    [System.SerializableAttribute()]
    public class HostQueryRqType
    {
        [XmlAttributeAttribute()]
        public string requestID { get; set; }
    }

    [System.SerializableAttribute()]
    public class HostQueryRsType
    {
        public HostRet HostRet { get; set; }

        [XmlAttributeAttribute()]
        public string requestID { get; set; }

        [XmlAttributeAttribute(DataType = "integer")]
        public string statusCode { get; set; }

        [XmlAttributeAttribute()]
        public string statusSeverity { get; set; }

        [XmlAttributeAttribute()]
        public string statusMessage { get; set; }
    }

    [System.SerializableAttribute()]
    public class HostRet
    {
        public string Country { get; set; }

        [XmlElementAttribute("SupportedQBXMLVersion")]
        public string[] SupportedQBXMLVersion { get; set; }
    }

    [System.SerializableAttribute()]
    public class ListDelRqType
    {
        public ListDelType ListDelType { get; set; }
        public string ListID { get; set; }
    }

    [System.SerializableAttribute()]
    public class ListDelRsType
    {
        public string ListID { get; set; }

        [XmlAttributeAttribute(DataType = "integer")]
        public string statusCode { get; set; }

        [XmlAttributeAttribute()]
        public string statusSeverity { get; set; }

        [XmlAttributeAttribute()]
        public string statusMessage { get; set; }
    }

    [System.SerializableAttribute()]
    public class TxnDelRqType
    {
        public TxnDelType TxnDelType { get; set; }
        public string TxnID { get; set; }
    }

    [System.SerializableAttribute()]
    public class TxnDelRsType
    {
        public string TxnID { get; set; }

        [XmlAttributeAttribute(DataType = "integer")]
        public string statusCode { get; set; }

        [XmlAttributeAttribute()]
        public string statusSeverity { get; set; }

        [XmlAttributeAttribute()]
        public string statusMessage { get; set; }
    }

    [System.SerializableAttribute()]
    public class TxnVoidRqType
    {
        public TxnVoidType TxnVoidType { get; set; }
        public string TxnID { get; set; }
    }

    [System.SerializableAttribute()]
    public class TxnVoidRsType
    {
        public string TxnID { get; set; }

        [XmlAttributeAttribute(DataType = "integer")]
        public string statusCode { get; set; }

        [XmlAttributeAttribute()]
        public string statusSeverity { get; set; }

        [XmlAttributeAttribute()]
        public string statusMessage { get; set; }
    }

    /// <summary>The list objects of QBXMLMsgsRq that a ListDelRq removes.</summary>
    public enum ListDelType
    {
        Account, BillingRate, Class, Currency, Customer, CustomerMsg, CustomerType, DateDrivenTerms,
        Employee, InventorySite, ItemDiscount, ItemFixedAsset, ItemGroup, ItemInventory,
        ItemInventoryAssembly, ItemNonInventory, ItemOtherCharge, ItemPayment, ItemSalesTax,
        ItemSalesTaxGroup, ItemService, ItemSubtotal, JobType, OtherName, PaymentMethod,
        PayrollItemWage, PriceLevel, SalesRep, SalesTaxCode, ShipMethod, StandardTerms, ToDo,
        UnitOfMeasureSet, Vehicle, Vendor, VendorType, WorkersCompCode,
    }

    /// <summary>The transaction objects of QBXMLMsgsRq that a TxnDelRq removes.</summary>
    public enum TxnDelType
    {
        ARRefundCreditCard, Bill, BillPaymentCheck, BillPaymentCreditCard, BuildAssembly, Charge,
        Check, CreditCardCharge, CreditCardCredit, CreditMemo, Deposit, Estimate,
        InventoryAdjustment, Invoice, ItemReceipt, JournalEntry, PurchaseOrder, ReceivePayment,
        SalesOrder, SalesReceipt, SalesTaxPaymentCheck, TimeTracking, Transfer, TransferInventory,
        VehicleMileage, VendorCredit,
    }

    /// <summary>The transaction objects of QBXMLMsgsRq that a TxnVoidRq voids.</summary>
    public enum TxnVoidType
    {
        ARRefundCreditCard, Bill, BillPaymentCheck, BillPaymentCreditCard, Charge, Check,
        CreditCardCharge, CreditCardCredit, CreditMemo, Deposit, InventoryAdjustment, Invoice,
        ItemReceipt, JournalEntry, SalesReceipt, VendorCredit,
    }
}
