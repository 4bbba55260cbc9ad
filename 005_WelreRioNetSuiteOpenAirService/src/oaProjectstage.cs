namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaProjectstage : oaBase {
        
        private string nameField;
        
        private string positionField;
        
        private string enable_teamField;
        
        private string enable_utilizationField;
        
        private string picklist_labelField;
        
        private string createdField;
        
        private string enable_project_assignmentsField;
        
        private string enable_phase_and_taskField;
        
        private string enable_billingField;
        
        private string enable_analysisField;
        
        private string notesField;
        
        private string enable_recognitionField;
        
        private string idField;
        
        private string updatedField;
        
        private string enable_pricingField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        public string enable_team {
            get {
                return this.enable_teamField;
            }
            set {
                this.enable_teamField = value;
            }
        }
        
        /// <remarks/>
        public string enable_utilization {
            get {
                return this.enable_utilizationField;
            }
            set {
                this.enable_utilizationField = value;
            }
        }
        
        /// <remarks/>
        public string picklist_label {
            get {
                return this.picklist_labelField;
            }
            set {
                this.picklist_labelField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string enable_project_assignments {
            get {
                return this.enable_project_assignmentsField;
            }
            set {
                this.enable_project_assignmentsField = value;
            }
        }
        
        /// <remarks/>
        public string enable_phase_and_task {
            get {
                return this.enable_phase_and_taskField;
            }
            set {
                this.enable_phase_and_taskField = value;
            }
        }
        
        /// <remarks/>
        public string enable_billing {
            get {
                return this.enable_billingField;
            }
            set {
                this.enable_billingField = value;
            }
        }
        
        /// <remarks/>
        public string enable_analysis {
            get {
                return this.enable_analysisField;
            }
            set {
                this.enable_analysisField = value;
            }
        }
        
        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string enable_recognition {
            get {
                return this.enable_recognitionField;
            }
            set {
                this.enable_recognitionField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string enable_pricing {
            get {
                return this.enable_pricingField;
            }
            set {
                this.enable_pricingField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
}
