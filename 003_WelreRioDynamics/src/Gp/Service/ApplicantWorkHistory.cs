namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantWorkHistory : BusinessObject {
        
        private ApplicantWorkHistoryKey applicantWorkHistoryKeyField;
        
        private System.Nullable<decimal> wageField;
        
        private System.Nullable<CompensationPeriod> compensationPeriodField;
        
        private PositionKey positionKeyField;
        
        private System.Nullable<System.DateTime> startDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private System.Nullable<int> yearsOfExperienceField;
        
        private string notesField;
        
        private string lastModifiedByField;
        
        private System.DateTime lastModifiedDateField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        /// <remarks/>
        public ApplicantWorkHistoryKey ApplicantWorkHistoryKey {
            get {
                return this.applicantWorkHistoryKeyField;
            }
            set {
                this.applicantWorkHistoryKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> Wage {
            get {
                return this.wageField;
            }
            set {
                this.wageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CompensationPeriod> CompensationPeriod {
            get {
                return this.compensationPeriodField;
            }
            set {
                this.compensationPeriodField = value;
            }
        }
        
        /// <remarks/>
        public PositionKey PositionKey {
            get {
                return this.positionKeyField;
            }
            set {
                this.positionKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDate {
            get {
                return this.startDateField;
            }
            set {
                this.startDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndDate {
            get {
                return this.endDateField;
            }
            set {
                this.endDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> YearsOfExperience {
            get {
                return this.yearsOfExperienceField;
            }
            set {
                this.yearsOfExperienceField = value;
            }
        }
        
        /// <remarks/>
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string LastModifiedBy {
            get {
                return this.lastModifiedByField;
            }
            set {
                this.lastModifiedByField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
}
