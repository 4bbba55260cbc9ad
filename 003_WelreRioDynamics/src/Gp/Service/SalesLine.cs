#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesReturnLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesInvoiceLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesBackorderLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesOrderLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesQuoteLine))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesFulfillmentOrderLine))]
    public abstract class SalesLine : BusinessObject {        
        
        private SalesLineKey keyField;
        
        private MoneyAmount unitPriceField;
        
        private MoneyAmount totalAmountField;
        
        private Quantity quantityField;
        
        private MoneyPercentChoice discountField;
        
        private MoneyAmount unitCostField;
        
        private string itemDescriptionField;
        
        private System.Nullable<bool> isNonInventoryField;

        private System.Nullable<bool> isDropShipField;
        
        private System.Nullable<System.DateTime> requestedShipDateField;
        
        private string commentField;
        
        private string uofMField;
        
        private System.Nullable<bool> deleteOnUpdateField;

        private MoneyAmount extendedCostField;
        
        private TaxScheduleKey itemTaxScheduleKeyField;

        private System.Nullable<SalesTaxBasis> taxBasisField;

        private MoneyAmount taxAmountField;
        
        private TaxScheduleKey taxScheduleKeyField;
        
        private GLAccountNumberKey costOfSalesGLAccountKeyField;
        
        private GLAccountNumberKey damagedGLAccountKeyField;
        
        private GLAccountNumberKey inServiceGLAccountKeyField;
        
        private GLAccountNumberKey inUseGLAccountKeyField;
        
        private GLAccountNumberKey inventoryGLAccountKeyField;
        
        private GLAccountNumberKey discountGLAccountKeyField;
        
        private GLAccountNumberKey returnsGLAccountKeyField;
        
        private GLAccountNumberKey salesGLAccountKeyField;
        
        private string frontOfficeIntegrationIdField;
        
        private System.Nullable<int> integrationSourceField;
        
        private string integrationIdField;

        private WarehouseKey warehouseKeyField;
        
        private ItemKey itemKeyField;
        
        private ShippingMethodKey shippingMethodKeyField;
        
        private SalesTerritoryKey salesTerritoryKeyField;
        
        private SalespersonKey salespersonKeyField;
        
        private CommentKey commentKeyField;
        
        private PriceLevelKey priceLevelKeyField;
        
        private CustomerAddressKey shipToAddressKeyField;
        
        private BusinessAddress shipToAddressField;
        
        private SalesLineTax[] taxesField;
        
        public SalesLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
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
        
        public MoneyPercentChoice Discount {
            get {
                return this.discountField;
            }
            set {
                this.discountField = value;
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
        
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsNonInventory {
            get {
                return this.isNonInventoryField;
            }
            set {
                this.isNonInventoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDropShip {
            get {
                return this.isDropShipField;
            }
            set {
                this.isDropShipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> RequestedShipDate {
            get {
                return this.requestedShipDateField;
            }
            set {
                this.requestedShipDateField = value;
            }
        }
        
        public string Comment {
            get {
                return this.commentField;
            }
            set {
                this.commentField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
        
        public MoneyAmount ExtendedCost {
            get {
                return this.extendedCostField;
            }
            set {
                this.extendedCostField = value;
            }
        }
        
        public TaxScheduleKey ItemTaxScheduleKey {
            get {
                return this.itemTaxScheduleKeyField;
            }
            set {
                this.itemTaxScheduleKeyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable <SalesTaxBasis> TaxBasis {
            get {
                return this.taxBasisField;
            }
            set {
                this.taxBasisField = value;
            }
        }
        
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        public TaxScheduleKey TaxScheduleKey {
            get {
                return this.taxScheduleKeyField;
            }
            set {
                this.taxScheduleKeyField = value;
            }
        }
        
        public GLAccountNumberKey CostOfSalesGLAccountKey {
            get {
                return this.costOfSalesGLAccountKeyField;
            }
            set {
                this.costOfSalesGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey DamagedGLAccountKey {
            get {
                return this.damagedGLAccountKeyField;
            }
            set {
                this.damagedGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InServiceGLAccountKey {
            get {
                return this.inServiceGLAccountKeyField;
            }
            set {
                this.inServiceGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InUseGLAccountKey {
            get {
                return this.inUseGLAccountKeyField;
            }
            set {
                this.inUseGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey InventoryGLAccountKey {
            get {
                return this.inventoryGLAccountKeyField;
            }
            set {
                this.inventoryGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey DiscountGLAccountKey {
            get {
                return this.discountGLAccountKeyField;
            }
            set {
                this.discountGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey ReturnsGLAccountKey {
            get {
                return this.returnsGLAccountKeyField;
            }
            set {
                this.returnsGLAccountKeyField = value;
            }
        }
        
        public GLAccountNumberKey SalesGLAccountKey {
            get {
                return this.salesGLAccountKeyField;
            }
            set {
                this.salesGLAccountKeyField = value;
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
        public System.Nullable<int> IntegrationSource {
            get {
                return this.integrationSourceField;
            }
            set {
                this.integrationSourceField = value;
            }
        }
        
        public string IntegrationId {
            get {
                return this.integrationIdField;
            }
            set {
                this.integrationIdField = value;
            }
        }
        
        public WarehouseKey WarehouseKey {
            get {
                return this.warehouseKeyField;
            }
            set {
                this.warehouseKeyField = value;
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
        
        public ShippingMethodKey ShippingMethodKey {
            get {
                return this.shippingMethodKeyField;
            }
            set {
                this.shippingMethodKeyField = value;
            }
        }
        
        public SalesTerritoryKey SalesTerritoryKey {
            get {
                return this.salesTerritoryKeyField;
            }
            set {
                this.salesTerritoryKeyField = value;
            }
        }
        
        public SalespersonKey SalespersonKey {
            get {
                return this.salespersonKeyField;
            }
            set {
                this.salespersonKeyField = value;
            }
        }
        
        public CommentKey CommentKey {
            get {
                return this.commentKeyField;
            }
            set {
                this.commentKeyField = value;
            }
        }
        
        public PriceLevelKey PriceLevelKey {
            get {
                return this.priceLevelKeyField;
            }
            set {
                this.priceLevelKeyField = value;
            }
        }
        
        public CustomerAddressKey ShipToAddressKey {
            get {
                return this.shipToAddressKeyField;
            }
            set {
                this.shipToAddressKeyField = value;
            }
        }
        
        public BusinessAddress ShipToAddress {
            get {
                return this.shipToAddressField;
            }
            set {
                this.shipToAddressField = value;
            }
        }
        
        public SalesLineTax[] Taxes {
            get {
                return this.taxesField;
            }
            set {
                this.taxesField = value;
            }
        }
    }
}

#pragma warning restore 1591
