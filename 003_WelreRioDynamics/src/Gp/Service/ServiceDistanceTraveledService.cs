using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceDistanceTraveled : BusinessObject {
        
        private System.Nullable<int> endingField;

        private System.Nullable<int> startingField;

        private System.Nullable<int> usedField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Ending {
            get {
                return this.endingField;
            }
            set {
                this.endingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Starting {
            get {
                return this.startingField;
            }
            set {
                this.startingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> Used {
            get {
                return this.usedField;
            }
            set {
                this.usedField = value;
            }
        }
    }
}
