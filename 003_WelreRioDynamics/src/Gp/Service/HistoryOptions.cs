namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class HistoryOptions {
        
        private System.Nullable<bool> keepCalendarHistoryField;
        
        private System.Nullable<bool> keepFiscalHistoryField;
        
        private System.Nullable<bool> keepTransactionHistoryField;
        
        private System.Nullable<bool> keepDistributionHistoryField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepCalendarHistory {
            get {
                return this.keepCalendarHistoryField;
            }
            set {
                this.keepCalendarHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepFiscalHistory {
            get {
                return this.keepFiscalHistoryField;
            }
            set {
                this.keepFiscalHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepTransactionHistory {
            get {
                return this.keepTransactionHistoryField;
            }
            set {
                this.keepTransactionHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeepDistributionHistory {
            get {
                return this.keepDistributionHistoryField;
            }
            set {
                this.keepDistributionHistoryField = value;
            }
        }
    }
}
