namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Compensation : BusinessObject {
        
        private System.Nullable<CompensationPeriod> compensationPeriodField;
        
        private System.Nullable<decimal> compensationAmountField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CompensationPeriod> CompensationPeriod {
            get {
                return this.compensationPeriodField;
            }
            set {
                this.compensationPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> CompensationAmount {
            get {
                return this.compensationAmountField;
            }
            set {
                this.compensationAmountField = value;
            }
        }
    }
}
