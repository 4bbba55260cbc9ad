namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectFeeSchedule : BusinessObject {
        
        private ProjectFeeScheduleKey keyField;
        
        private MoneyAmount amountField;
        
        private MoneyAmount billedAmountField;
        
        /// <remarks/>
        public ProjectFeeScheduleKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        public MoneyAmount BilledAmount {
            get {
                return this.billedAmountField;
            }
            set {
                this.billedAmountField = value;
            }
        }
    }
}
