namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SalesItem : InventoriedItem {
        
        private System.Nullable<ValuationMethod> valuationMethodField;
        
        private System.Nullable<TrackingOption> trackingOptionField;
        
        private LotCategoryKey lotCategoryKeyField;
        
        private System.Nullable<short> minimumShelfLifeDays1Field;
        
        private System.Nullable<short> minimumShelfLifeDays2Field;
        
        private System.Nullable<bool> revalueInventoryField;
        
        private Percent tolerancePercentageField;
        
        private SalesItemWarehouse[] quantitiesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ValuationMethod> ValuationMethod {
            get {
                return this.valuationMethodField;
            }
            set {
                this.valuationMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<TrackingOption> TrackingOption {
            get {
                return this.trackingOptionField;
            }
            set {
                this.trackingOptionField = value;
            }
        }
        
        /// <remarks/>
        public LotCategoryKey LotCategoryKey {
            get {
                return this.lotCategoryKeyField;
            }
            set {
                this.lotCategoryKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<short> MinimumShelfLifeDays1 {
            get {
                return this.minimumShelfLifeDays1Field;
            }
            set {
                this.minimumShelfLifeDays1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<short> MinimumShelfLifeDays2 {
            get {
                return this.minimumShelfLifeDays2Field;
            }
            set {
                this.minimumShelfLifeDays2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> RevalueInventory {
            get {
                return this.revalueInventoryField;
            }
            set {
                this.revalueInventoryField = value;
            }
        }
        
        /// <remarks/>
        public Percent TolerancePercentage {
            get {
                return this.tolerancePercentageField;
            }
            set {
                this.tolerancePercentageField = value;
            }
        }
        
        /// <remarks/>
        public SalesItemWarehouse[] Quantities {
            get {
                return this.quantitiesField;
            }
            set {
                this.quantitiesField = value;
            }
        }
    }
}
