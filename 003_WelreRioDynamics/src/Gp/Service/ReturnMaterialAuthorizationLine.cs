using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;
namespace WelreRio.Dynamics.Gp.Service {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ReturnMaterialAuthorizationLine : BusinessObject {
        
        private ServiceLineKey keyField;
        
        private string billOfLadingField;
        
        private System.Nullable<System.DateTime> closedDateTimeField;
        
        private System.Nullable<System.DateTime> commitDateTimeField;
        
        private ReturnMaterialAuthorizationLineReplacement replacementField;
        
        private string customerNameField;
        
        private string customerPONumberField;
        
        private System.Nullable<System.DateTime> entryDateTimeField;
        
        private System.Nullable<System.DateTime> estimatedArrivalDateTimeField;
        
        private System.Nullable<bool> isClosedField;
        
        private System.Nullable<bool> isCustomerOwnedField;
        
        private System.Nullable<bool> isFactorySealedField;
        
        private System.Nullable<bool> isReadyToCloseField;
        
        private string itemDescriptionField;
        
        private ItemKey itemKeyField;
        
        private string noteField;
        
        private OfficeKey officeKeyField;
        
        private string originatingDocumentIdField;
        
        private System.Nullable<System.DateTime> promiseDateTimeField;
        
        private Quantity quantityField;
        
        private ReturnMaterialAuthorizationReasonCodeKey reasonCodeKeyField;
        
        private ReturnMaterialAuthorizationLineRepair repairField;
        
        private System.Nullable<System.DateTime> returnDateTimeField;
        
        private string returnedItemDescriptionField;
        
        private ItemKey returnedItemKeyField;
        
        private PriceLevelKey returnedPriceLevelKeyField;
        
        private Quantity returnedQuantityField;
        
        private MoneyAmount returnedTotalAmountField;
        
        private MoneyAmount returnedUnitCostField;
        
        private MoneyAmount returnedUnitPriceField;
        
        private string returnedUofMField;
        
        private WarehouseKey returnedWarehouseKeyField;
        
        private ReturnMaterialAuthorizationStatusCodeKey returnStatusCodeKeyField;
        
        private ReturnMaterialAuthorizationReturnToAddress returnToAddressField;
        
        private ReturnMaterialAuthorizationTypeKey returnTypeKeyField;
        
        private WarehouseKey returnWarehouseKeyField;
        
        private SalesLineKey salesInvoiceLineKeyField;
        
        private System.Nullable<int> salesInvoiceComponentSequenceNumberField;
        
        private System.Nullable<int> equipmentLineSequenceNumberField;
        
        private ServiceLineKey serviceLineKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private ReturnMaterialAuthorizationShipToAddress shipToAddressField;
        
        private AddressKey shipToAddressKeyField;
        
        private MoneyAmount totalAmountField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount unitPriceField;
        
        private string uofMField;
        
        private string userDefined01Field;
        
        private string userDefined02Field;
        
        private string userDefined03Field;
        
        private string userDefined04Field;
        
        private string userDefined05Field;
        
        private string createdByField;
        
        private string frontOfficeIntegrationIdField;
        
        private System.Nullable<bool> isFromServiceCallField;
        
        private System.Nullable<bool> isReceivedField;

        private System.Nullable<bool> isTravelerPrintedField;

        private string reasonCodeDescriptionField;
        
        private string referenceField;
        
        private MoneyAmount returnedTotalCostField;
        
        private System.Nullable<ReturnMaterialAuthorizationReturnStatus> returnStatusField;
        
        private SalesLineKey salesReturnLineKeyField;
        
        private SalesLineKey salesOrderLineKeyField;
        
        private MoneyAmount totalCostField;
        
        private ServiceLineKey transferDocumentLineKeyField;
        
        private System.Nullable<ReturnMaterialAuthorizationTransferDocumentStatus> transferStatusField;
        
        private ReturnMaterialAuthorizationDistribution[] distributionsField;
        
        private ReturnMaterialAuthorizationLineLot[] lotsField;
        
        private ReturnMaterialAuthorizationLineSerial[] serialsField;
        
        public ServiceLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string BillOfLading {
            get {
                return this.billOfLadingField;
            }
            set {
                this.billOfLadingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ClosedDateTime {
            get {
                return this.closedDateTimeField;
            }
            set {
                this.closedDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> CommitDateTime {
            get {
                return this.commitDateTimeField;
            }
            set {
                this.commitDateTimeField = value;
            }
        }
        
        public ReturnMaterialAuthorizationLineReplacement Replacement {
            get {
                return this.replacementField;
            }
            set {
                this.replacementField = value;
            }
        }
        
        public string CustomerName {
            get {
                return this.customerNameField;
            }
            set {
                this.customerNameField = value;
            }
        }
        
        public string CustomerPONumber {
            get {
                return this.customerPONumberField;
            }
            set {
                this.customerPONumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EntryDateTime {
            get {
                return this.entryDateTimeField;
            }
            set {
                this.entryDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EstimatedArrivalDateTime {
            get {
                return this.estimatedArrivalDateTimeField;
            }
            set {
                this.estimatedArrivalDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsClosed {
            get {
                return this.isClosedField;
            }
            set {
                this.isClosedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsCustomerOwned {
            get {
                return this.isCustomerOwnedField;
            }
            set {
                this.isCustomerOwnedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsFactorySealed {
            get {
                return this.isFactorySealedField;
            }
            set {
                this.isFactorySealedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsReadyToClose {
            get {
                return this.isReadyToCloseField;
            }
            set {
                this.isReadyToCloseField = value;
            }
        }
        
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
            }
        }
        
        public OfficeKey OfficeKey {
            get {
                return this.officeKeyField;
            }
            set {
                this.officeKeyField = value;
            }
        }
        
        public string OriginatingDocumentId {
            get {
                return this.originatingDocumentIdField;
            }
            set {
                this.originatingDocumentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PromiseDateTime {
            get {
                return this.promiseDateTimeField;
            }
            set {
                this.promiseDateTimeField = value;
            }
        }
        
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        public ReturnMaterialAuthorizationReasonCodeKey ReasonCodeKey {
            get {
                return this.reasonCodeKeyField;
            }
            set {
                this.reasonCodeKeyField = value;
            }
        }
        
        public ReturnMaterialAuthorizationLineRepair Repair {
            get {
                return this.repairField;
            }
            set {
                this.repairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ReturnDateTime {
            get {
                return this.returnDateTimeField;
            }
            set {
                this.returnDateTimeField = value;
            }
        }
        
        public string ReturnedItemDescription {
            get {
                return this.returnedItemDescriptionField;
            }
            set {
                this.returnedItemDescriptionField = value;
            }
        }
        
        public ItemKey ReturnedItemKey {
            get {
                return this.returnedItemKeyField;
            }
            set {
                this.returnedItemKeyField = value;
            }
        }
        
        public PriceLevelKey ReturnedPriceLevelKey {
            get {
                return this.returnedPriceLevelKeyField;
            }
            set {
                this.returnedPriceLevelKeyField = value;
            }
        }
        
        public Quantity ReturnedQuantity {
            get {
                return this.returnedQuantityField;
            }
            set {
                this.returnedQuantityField = value;
            }
        }
        
        public MoneyAmount ReturnedTotalAmount {
            get {
                return this.returnedTotalAmountField;
            }
            set {
                this.returnedTotalAmountField = value;
            }
        }
        
        public MoneyAmount ReturnedUnitCost {
            get {
                return this.returnedUnitCostField;
            }
            set {
                this.returnedUnitCostField = value;
            }
        }
        
        public MoneyAmount ReturnedUnitPrice {
            get {
                return this.returnedUnitPriceField;
            }
            set {
                this.returnedUnitPriceField = value;
            }
        }
        
        public string ReturnedUofM {
            get {
                return this.returnedUofMField;
            }
            set {
                this.returnedUofMField = value;
            }
        }
        
        public WarehouseKey ReturnedWarehouseKey {
            get {
                return this.returnedWarehouseKeyField;
            }
            set {
                this.returnedWarehouseKeyField = value;
            }
        }
        
        public ReturnMaterialAuthorizationStatusCodeKey ReturnStatusCodeKey {
            get {
                return this.returnStatusCodeKeyField;
            }
            set {
                this.returnStatusCodeKeyField = value;
            }
        }
        
        public ReturnMaterialAuthorizationReturnToAddress ReturnToAddress {
            get {
                return this.returnToAddressField;
            }
            set {
                this.returnToAddressField = value;
            }
        }
        
        public ReturnMaterialAuthorizationTypeKey ReturnTypeKey {
            get {
                return this.returnTypeKeyField;
            }
            set {
                this.returnTypeKeyField = value;
            }
        }
        
        public WarehouseKey ReturnWarehouseKey {
            get {
                return this.returnWarehouseKeyField;
            }
            set {
                this.returnWarehouseKeyField = value;
            }
        }
        
        public SalesLineKey SalesInvoiceLineKey {
            get {
                return this.salesInvoiceLineKeyField;
            }
            set {
                this.salesInvoiceLineKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SalesInvoiceComponentSequenceNumber {
            get {
                return this.salesInvoiceComponentSequenceNumberField;
            }
            set {
                this.salesInvoiceComponentSequenceNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> EquipmentLineSequenceNumber {
            get {
                return this.equipmentLineSequenceNumberField;
            }
            set {
                this.equipmentLineSequenceNumberField = value;
            }
        }
        
        public ServiceLineKey ServiceLineKey {
            get {
                return this.serviceLineKeyField;
            }
            set {
                this.serviceLineKeyField = value;
            }
        }
        
        public ShippingMethodKey ShippingMethodKey {
            get {
                return this.shippingMethodKeyField;
            }
            set {
                this.shippingMethodKeyField = value;
            }
        }
        
        public ReturnMaterialAuthorizationShipToAddress ShipToAddress {
            get {
                return this.shipToAddressField;
            }
            set {
                this.shipToAddressField = value;
            }
        }
        
        public AddressKey ShipToAddressKey {
            get {
                return this.shipToAddressKeyField;
            }
            set {
                this.shipToAddressKeyField = value;
            }
        }
        
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        public MoneyAmount UnitPrice {
            get {
                return this.unitPriceField;
            }
            set {
                this.unitPriceField = value;
            }
        }
        
        public string UofM {
            get {
                return this.uofMField;
            }
            set {
                this.uofMField = value;
            }
        }
        
        public string UserDefined01 {
            get {
                return this.userDefined01Field;
            }
            set {
                this.userDefined01Field = value;
            }
        }
        
        public string UserDefined02 {
            get {
                return this.userDefined02Field;
            }
            set {
                this.userDefined02Field = value;
            }
        }
        
        public string UserDefined03 {
            get {
                return this.userDefined03Field;
            }
            set {
                this.userDefined03Field = value;
            }
        }
        
        public string UserDefined04 {
            get {
                return this.userDefined04Field;
            }
            set {
                this.userDefined04Field = value;
            }
        }
        
        public string UserDefined05 {
            get {
                return this.userDefined05Field;
            }
            set {
                this.userDefined05Field = value;
            }
        }
        
        public string CreatedBy {
            get {
                return this.createdByField;
            }
            set {
                this.createdByField = value;
            }
        }
        
        public string FrontOfficeIntegrationId {
            get {
                return this.frontOfficeIntegrationIdField;
            }
            set {
                this.frontOfficeIntegrationIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsFromServiceCall {
            get {
                return this.isFromServiceCallField;
            }
            set {
                this.isFromServiceCallField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsReceived {
            get {
                return this.isReceivedField;
            }
            set {
                this.isReceivedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTravelerPrinted {
            get {
                return this.isTravelerPrintedField;
            }
            set {
                this.isTravelerPrintedField = value;
            }
        }
        
        public string ReasonCodeDescription {
            get {
                return this.reasonCodeDescriptionField;
            }
            set {
                this.reasonCodeDescriptionField = value;
            }
        }
        
        public string Reference {
            get {
                return this.referenceField;
            }
            set {
                this.referenceField = value;
            }
        }
        
        public MoneyAmount ReturnedTotalCost {
            get {
                return this.returnedTotalCostField;
            }
            set {
                this.returnedTotalCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReturnMaterialAuthorizationReturnStatus> ReturnStatus {
            get {
                return this.returnStatusField;
            }
            set {
                this.returnStatusField = value;
            }
        }
        
        public SalesLineKey SalesReturnLineKey {
            get {
                return this.salesReturnLineKeyField;
            }
            set {
                this.salesReturnLineKeyField = value;
            }
        }
        
        public SalesLineKey SalesOrderLineKey {
            get {
                return this.salesOrderLineKeyField;
            }
            set {
                this.salesOrderLineKeyField = value;
            }
        }
        
        public MoneyAmount TotalCost {
            get {
                return this.totalCostField;
            }
            set {
                this.totalCostField = value;
            }
        }
        
        public ServiceLineKey TransferDocumentLineKey {
            get {
                return this.transferDocumentLineKeyField;
            }
            set {
                this.transferDocumentLineKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReturnMaterialAuthorizationTransferDocumentStatus> TransferStatus {
            get {
                return this.transferStatusField;
            }
            set {
                this.transferStatusField = value;
            }
        }
        
        public ReturnMaterialAuthorizationDistribution[] Distributions {
            get {
                return this.distributionsField;
            }
            set {
                this.distributionsField = value;
            }
        }
        
        public ReturnMaterialAuthorizationLineLot[] Lots {
            get {
                return this.lotsField;
            }
            set {
                this.lotsField = value;
            }
        }
        
        public ReturnMaterialAuthorizationLineSerial[] Serials {
            get {
                return this.serialsField;
            }
            set {
                this.serialsField = value;
            }
        }
    }
}
