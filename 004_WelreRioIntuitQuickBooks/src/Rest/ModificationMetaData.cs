  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class ModificationMetaData {
        
        private ReferenceType createdByRefField;
        
        private System.DateTime createTimeField;
        
        private bool createTimeFieldSpecified;
        
        private ReferenceType lastModifiedByRefField;
        
        private System.DateTime lastUpdatedTimeField;
        
        private bool lastUpdatedTimeFieldSpecified;
        
        private System.DateTime lastChangedInQBField;
        
        private bool lastChangedInQBFieldSpecified;
        
        private bool synchronizedField;
        
        private bool synchronizedFieldSpecified;
        
        public ReferenceType CreatedByRef {
            get {
                return this.createdByRefField;
            }
            set {
                this.createdByRefField = value;
            }
        }
        
        public System.DateTime CreateTime {
            get {
                return this.createTimeField;
            }
            set {
                this.createTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CreateTimeSpecified {
            get {
                return this.createTimeFieldSpecified;
            }
            set {
                this.createTimeFieldSpecified = value;
            }
        }
        
        public ReferenceType LastModifiedByRef {
            get {
                return this.lastModifiedByRefField;
            }
            set {
                this.lastModifiedByRefField = value;
            }
        }
        
        public System.DateTime LastUpdatedTime {
            get {
                return this.lastUpdatedTimeField;
            }
            set {
                this.lastUpdatedTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastUpdatedTimeSpecified {
            get {
                return this.lastUpdatedTimeFieldSpecified;
            }
            set {
                this.lastUpdatedTimeFieldSpecified = value;
            }
        }
        
        public System.DateTime LastChangedInQB {
            get {
                return this.lastChangedInQBField;
            }
            set {
                this.lastChangedInQBField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LastChangedInQBSpecified {
            get {
                return this.lastChangedInQBFieldSpecified;
            }
            set {
                this.lastChangedInQBFieldSpecified = value;
            }
        }
        
        public bool Synchronized {
            get {
                return this.synchronizedField;
            }
            set {
                this.synchronizedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SynchronizedSpecified {
            get {
                return this.synchronizedFieldSpecified;
            }
            set {
                this.synchronizedFieldSpecified = value;
            }
        }
    }
}
