namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFeeLineSchedule : BusinessObject {
        
        private ProjectChangeOrderFeeLineScheduleKey keyField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private MoneyAmount amountField;
        
        private System.Nullable<System.DateTime> previousDateField;
        
        private MoneyAmount previousFeeAmountField;
        
        private MoneyAmount amountBilledField;
        
        /// <remarks/>
        public ProjectChangeOrderFeeLineScheduleKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PreviousDate {
            get {
                return this.previousDateField;
            }
            set {
                this.previousDateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousFeeAmount {
            get {
                return this.previousFeeAmountField;
            }
            set {
                this.previousFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount AmountBilled {
            get {
                return this.amountBilledField;
            }
            set {
                this.amountBilledField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFeeLineScheduleKey : Key {
        
        private ProjectFeeKey projectFeeKeyField;
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        private ProjectKey projectKeyField;
        
        private int lineSequenceNumberField;
        
        private System.DateTime dateField;
        
        /// <remarks/>
        public ProjectFeeKey ProjectFeeKey {
            get {
                return this.projectFeeKeyField;
            }
            set {
                this.projectFeeKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        /// <remarks/>
        public int LineSequenceNumber {
            get {
                return this.lineSequenceNumberField;
            }
            set {
                this.lineSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime Date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
    }
}
