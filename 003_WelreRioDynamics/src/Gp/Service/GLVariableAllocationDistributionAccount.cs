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
    public partial class GLVariableAllocationDistributionAccount : BusinessObject {
        
        private GLAllocationDistributionAccountKey keyField;
        
        private GLVariableAllocationBreakdownAccount[] breakdownsField;
        
        public GLAllocationDistributionAccountKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public GLVariableAllocationBreakdownAccount[] Breakdowns {
            get {
                return this.breakdownsField;
            }
            set {
                this.breakdownsField = value;
            }
        }
    }
}
