using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceCallEquipmentCode))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceEquipmentCode : BusinessObject {
        
        private string serialNumberField;
        
        private ItemKey itemKeyField;
        
        private ServiceCallLineProblemCodeKey problemCodeKeyField;
        
        private ServiceCallLineCauseCodeKey causeCodeKeyField;
        
        private ServiceCallLineRepairCodeKey repairCodeKeyField;
        
        private ServiceLineKey keyField;
        
        private System.Nullable<int> equipmentLineSequenceNumberField;
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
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
        
        public ServiceCallLineProblemCodeKey ProblemCodeKey {
            get {
                return this.problemCodeKeyField;
            }
            set {
                this.problemCodeKeyField = value;
            }
        }
        
        public ServiceCallLineCauseCodeKey CauseCodeKey {
            get {
                return this.causeCodeKeyField;
            }
            set {
                this.causeCodeKeyField = value;
            }
        }
        
        public ServiceCallLineRepairCodeKey RepairCodeKey {
            get {
                return this.repairCodeKeyField;
            }
            set {
                this.repairCodeKeyField = value;
            }
        }
        
        public ServiceLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ServiceCallEquipmentCode : ServiceEquipmentCode {
        
        private System.Nullable<bool> performedPreventiveMaintenanceField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> PerformedPreventiveMaintenance {
            get {
                return this.performedPreventiveMaintenanceField;
            }
            set {
                this.performedPreventiveMaintenanceField = value;
            }
        }
    }
}
