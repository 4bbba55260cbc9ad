namespace WelreRio.NetSuite.Service {
    using System.Xml.Serialization;

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:financial_2023_1.transactions.webservices.netsuite.com")]
    public partial class Budget : Record {
        
        private RecordRef yearField;
        
        private RecordRef customerField;
        
        private RecordRef itemField;
        
        private RecordRef classField;
        
        private RecordRef departmentField;
        
        private RecordRef locationField;
        
        private RecordRef accountField;
        
        private RecordRef subsidiaryField;
        
        private RecordRef categoryField;
        
        private BudgetBudgetType budgetTypeField;
        
        private bool budgetTypeFieldSpecified;
        
        private RecordRef currencyField;
        
        private double periodAmount1Field;
        
        private bool periodAmount1FieldSpecified;
        
        private double periodAmount2Field;
        
        private bool periodAmount2FieldSpecified;
        
        private double periodAmount3Field;
        
        private bool periodAmount3FieldSpecified;
        
        private double periodAmount4Field;
        
        private bool periodAmount4FieldSpecified;
        
        private double periodAmount5Field;
        
        private bool periodAmount5FieldSpecified;
        
        private double periodAmount6Field;
        
        private bool periodAmount6FieldSpecified;
        
        private double periodAmount7Field;
        
        private bool periodAmount7FieldSpecified;
        
        private double periodAmount8Field;
        
        private bool periodAmount8FieldSpecified;
        
        private double periodAmount9Field;
        
        private bool periodAmount9FieldSpecified;
        
        private double periodAmount10Field;
        
        private bool periodAmount10FieldSpecified;
        
        private double periodAmount11Field;
        
        private bool periodAmount11FieldSpecified;
        
        private double periodAmount12Field;
        
        private bool periodAmount12FieldSpecified;
        
        private double periodAmount13Field;
        
        private bool periodAmount13FieldSpecified;
        
        private double periodAmount14Field;
        
        private bool periodAmount14FieldSpecified;
        
        private double periodAmount15Field;
        
        private bool periodAmount15FieldSpecified;
        
        private double periodAmount16Field;
        
        private bool periodAmount16FieldSpecified;
        
        private double periodAmount17Field;
        
        private bool periodAmount17FieldSpecified;
        
        private double periodAmount18Field;
        
        private bool periodAmount18FieldSpecified;
        
        private double periodAmount19Field;
        
        private bool periodAmount19FieldSpecified;
        
        private double periodAmount20Field;
        
        private bool periodAmount20FieldSpecified;
        
        private double periodAmount21Field;
        
        private bool periodAmount21FieldSpecified;
        
        private double periodAmount22Field;
        
        private bool periodAmount22FieldSpecified;
        
        private double periodAmount23Field;
        
        private bool periodAmount23FieldSpecified;
        
        private double periodAmount24Field;
        
        private bool periodAmount24FieldSpecified;
        
        private double amountField;
        
        private bool amountFieldSpecified;
        
        private RecordRef accountingBookField;
        
        private CustomFieldRef[] customFieldListField;
        
        private string internalIdField;
        
        /// <remarks/>
        public RecordRef year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef customer {
            get {
                return this.customerField;
            }
            set {
                this.customerField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef @class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef department {
            get {
                return this.departmentField;
            }
            set {
                this.departmentField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef subsidiary {
            get {
                return this.subsidiaryField;
            }
            set {
                this.subsidiaryField = value;
            }
        }
        
        /// <remarks/>
        public RecordRef category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        /// <remarks/>
        public BudgetBudgetType budgetType {
            get {
                return this.budgetTypeField;
            }
            set {
                this.budgetTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool budgetTypeSpecified {
            get {
                return this.budgetTypeFieldSpecified;
            }
            set {
                this.budgetTypeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public RecordRef currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount1 {
            get {
                return this.periodAmount1Field;
            }
            set {
                this.periodAmount1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount1Specified {
            get {
                return this.periodAmount1FieldSpecified;
            }
            set {
                this.periodAmount1FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount2 {
            get {
                return this.periodAmount2Field;
            }
            set {
                this.periodAmount2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount2Specified {
            get {
                return this.periodAmount2FieldSpecified;
            }
            set {
                this.periodAmount2FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount3 {
            get {
                return this.periodAmount3Field;
            }
            set {
                this.periodAmount3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount3Specified {
            get {
                return this.periodAmount3FieldSpecified;
            }
            set {
                this.periodAmount3FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount4 {
            get {
                return this.periodAmount4Field;
            }
            set {
                this.periodAmount4Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount4Specified {
            get {
                return this.periodAmount4FieldSpecified;
            }
            set {
                this.periodAmount4FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount5 {
            get {
                return this.periodAmount5Field;
            }
            set {
                this.periodAmount5Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount5Specified {
            get {
                return this.periodAmount5FieldSpecified;
            }
            set {
                this.periodAmount5FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount6 {
            get {
                return this.periodAmount6Field;
            }
            set {
                this.periodAmount6Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount6Specified {
            get {
                return this.periodAmount6FieldSpecified;
            }
            set {
                this.periodAmount6FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount7 {
            get {
                return this.periodAmount7Field;
            }
            set {
                this.periodAmount7Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount7Specified {
            get {
                return this.periodAmount7FieldSpecified;
            }
            set {
                this.periodAmount7FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount8 {
            get {
                return this.periodAmount8Field;
            }
            set {
                this.periodAmount8Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount8Specified {
            get {
                return this.periodAmount8FieldSpecified;
            }
            set {
                this.periodAmount8FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount9 {
            get {
                return this.periodAmount9Field;
            }
            set {
                this.periodAmount9Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount9Specified {
            get {
                return this.periodAmount9FieldSpecified;
            }
            set {
                this.periodAmount9FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount10 {
            get {
                return this.periodAmount10Field;
            }
            set {
                this.periodAmount10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount10Specified {
            get {
                return this.periodAmount10FieldSpecified;
            }
            set {
                this.periodAmount10FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount11 {
            get {
                return this.periodAmount11Field;
            }
            set {
                this.periodAmount11Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount11Specified {
            get {
                return this.periodAmount11FieldSpecified;
            }
            set {
                this.periodAmount11FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount12 {
            get {
                return this.periodAmount12Field;
            }
            set {
                this.periodAmount12Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount12Specified {
            get {
                return this.periodAmount12FieldSpecified;
            }
            set {
                this.periodAmount12FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount13 {
            get {
                return this.periodAmount13Field;
            }
            set {
                this.periodAmount13Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount13Specified {
            get {
                return this.periodAmount13FieldSpecified;
            }
            set {
                this.periodAmount13FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount14 {
            get {
                return this.periodAmount14Field;
            }
            set {
                this.periodAmount14Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount14Specified {
            get {
                return this.periodAmount14FieldSpecified;
            }
            set {
                this.periodAmount14FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount15 {
            get {
                return this.periodAmount15Field;
            }
            set {
                this.periodAmount15Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount15Specified {
            get {
                return this.periodAmount15FieldSpecified;
            }
            set {
                this.periodAmount15FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount16 {
            get {
                return this.periodAmount16Field;
            }
            set {
                this.periodAmount16Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount16Specified {
            get {
                return this.periodAmount16FieldSpecified;
            }
            set {
                this.periodAmount16FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount17 {
            get {
                return this.periodAmount17Field;
            }
            set {
                this.periodAmount17Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount17Specified {
            get {
                return this.periodAmount17FieldSpecified;
            }
            set {
                this.periodAmount17FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount18 {
            get {
                return this.periodAmount18Field;
            }
            set {
                this.periodAmount18Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount18Specified {
            get {
                return this.periodAmount18FieldSpecified;
            }
            set {
                this.periodAmount18FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount19 {
            get {
                return this.periodAmount19Field;
            }
            set {
                this.periodAmount19Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount19Specified {
            get {
                return this.periodAmount19FieldSpecified;
            }
            set {
                this.periodAmount19FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount20 {
            get {
                return this.periodAmount20Field;
            }
            set {
                this.periodAmount20Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount20Specified {
            get {
                return this.periodAmount20FieldSpecified;
            }
            set {
                this.periodAmount20FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount21 {
            get {
                return this.periodAmount21Field;
            }
            set {
                this.periodAmount21Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount21Specified {
            get {
                return this.periodAmount21FieldSpecified;
            }
            set {
                this.periodAmount21FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount22 {
            get {
                return this.periodAmount22Field;
            }
            set {
                this.periodAmount22Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount22Specified {
            get {
                return this.periodAmount22FieldSpecified;
            }
            set {
                this.periodAmount22FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount23 {
            get {
                return this.periodAmount23Field;
            }
            set {
                this.periodAmount23Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount23Specified {
            get {
                return this.periodAmount23FieldSpecified;
            }
            set {
                this.periodAmount23FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double periodAmount24 {
            get {
                return this.periodAmount24Field;
            }
            set {
                this.periodAmount24Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool periodAmount24Specified {
            get {
                return this.periodAmount24FieldSpecified;
            }
            set {
                this.periodAmount24FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool amountSpecified {
            get {
                return this.amountFieldSpecified;
            }
            set {
                this.amountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public RecordRef accountingBook {
            get {
                return this.accountingBookField;
            }
            set {
                this.accountingBookField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("customField", Namespace="urn:core_2023_1.platform.webservices.netsuite.com", IsNullable=false)]
        public CustomFieldRef[] customFieldList {
            get {
                return this.customFieldListField;
            }
            set {
                this.customFieldListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string internalId {
            get {
                return this.internalIdField;
            }
            set {
                this.internalIdField = value;
            }
        }
    }
}
