using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServicePartLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLaborLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallLaborLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteLaborLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceChargeLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallAdditionalChargeLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallExpenseLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteAdditionalChargeLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteExpenseLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuotePartLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallPartLine))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ServiceLine : BusinessObject {
        
        private ServiceLineKey keyField;
        
        private ItemKey itemKeyField;
        
        private PriceLevelKey priceLevelKeyField;
        
        private ServiceTechnicianKey technicianKeyField;
        
        private string itemDescriptionField;
        
        private string noteField;
        
        private string uofMField;
        
        private System.Nullable<System.DateTime> entryDateTimeField;
        
        private System.Nullable<int> equipmentLineSequenceNumberField;
        
        private string frontOfficeIntegrationIdField;
        
        private MoneyAmount taxAmountField;
        
        private MoneyAmount totalAmountField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount unitPriceField;
        
        public ServiceLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        
        public PriceLevelKey PriceLevelKey {
            get {
                return this.priceLevelKeyField;
            }
            set {
                this.priceLevelKeyField = value;
            }
        }
        
        public ServiceTechnicianKey TechnicianKey {
            get {
                return this.technicianKeyField;
            }
            set {
                this.technicianKeyField = value;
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
        
        public string Note {
            get {
                return this.noteField;
            }
            set {
                this.noteField = value;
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
        public System.Nullable<System.DateTime> EntryDateTime {
            get {
                return this.entryDateTimeField;
            }
            set {
                this.entryDateTimeField = value;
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
        
        public string FrontOfficeIntegrationId {
            get {
                return this.frontOfficeIntegrationIdField;
            }
            set {
                this.frontOfficeIntegrationIdField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallLaborLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteLaborLine))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ServiceLaborLine : ServiceLine {
        
        private Percent billableLaborPercentField;
        
        private System.Nullable<int> billableTimeField;
        
        private ServiceDistanceTraveled distanceTraveledField;
        
        private System.Nullable<System.DateTime> endDateTimeField;
        
        private Quantity quantityField;
        
        private Quantity quantitySoldField;
        
        private System.Nullable<System.DateTime> startDateTimeField;
        
        private System.Nullable<int> transactionTimeField;
        
        private ServiceWorkTypeKey workTypeKeyField;
        
        private MoneyAmount totalCostField;
        
        private System.Nullable<ServiceLaborUseType> useTypeField;
        
        public Percent BillableLaborPercent {
            get {
                return this.billableLaborPercentField;
            }
            set {
                this.billableLaborPercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> BillableTime {
            get {
                return this.billableTimeField;
            }
            set {
                this.billableTimeField = value;
            }
        }
        
        public ServiceDistanceTraveled DistanceTraveled {
            get {
                return this.distanceTraveledField;
            }
            set {
                this.distanceTraveledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDateTime {
            get {
                return this.endDateTimeField;
            }
            set {
                this.endDateTimeField = value;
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
        
        public Quantity QuantitySold {
            get {
                return this.quantitySoldField;
            }
            set {
                this.quantitySoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDateTime {
            get {
                return this.startDateTimeField;
            }
            set {
                this.startDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> TransactionTime {
            get {
                return this.transactionTimeField;
            }
            set {
                this.transactionTimeField = value;
            }
        }
        
        public ServiceWorkTypeKey WorkTypeKey {
            get {
                return this.workTypeKeyField;
            }
            set {
                this.workTypeKeyField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ServiceLaborUseType> UseType {
            get {
                return this.useTypeField;
            }
            set {
                this.useTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceCallLaborLine : ServiceLaborLine {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceQuoteLaborLine : ServiceLaborLine {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallAdditionalChargeLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallExpenseLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteAdditionalChargeLine))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceQuoteExpenseLine))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class ServiceChargeLine : ServiceLine {
        
        private Percent billableMiscellaneousPercentField;
        
        private Quantity quantitySoldField;
        
        private ServiceLinePurchaseOrderCreation purchaseOrderField;
        
        private PurchaseTransactionLineKey purchaseOrderLineKeyField;
        
        private MoneyAmount totalCostField;
        
        public Percent BillableMiscellaneousPercent {
            get {
                return this.billableMiscellaneousPercentField;
            }
            set {
                this.billableMiscellaneousPercentField = value;
            }
        }
        
        public Quantity QuantitySold {
            get {
                return this.quantitySoldField;
            }
            set {
                this.quantitySoldField = value;
            }
        }
        
        public ServiceLinePurchaseOrderCreation PurchaseOrder {
            get {
                return this.purchaseOrderField;
            }
            set {
                this.purchaseOrderField = value;
            }
        }
        
        public PurchaseTransactionLineKey PurchaseOrderLineKey {
            get {
                return this.purchaseOrderLineKeyField;
            }
            set {
                this.purchaseOrderLineKeyField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceCallAdditionalChargeLine : ServiceChargeLine {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceCallExpenseLine : ServiceChargeLine {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceQuoteAdditionalChargeLine : ServiceChargeLine {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceQuoteExpenseLine : ServiceChargeLine {
    }
}
