namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantEducation : BusinessObject {
        
        private ApplicantSequenceKey applicantEducationKeyField;
        
        private string schoolField;
        
        private string degreeField;
        
        private string majorField;
        
        private string gradePointAverageField;
        
        private string yearGraduatedField;
        
        private string gPABaseField;
        
        private string notesField;
        
        private string lastModifiedByField;
        
        private System.DateTime lastModifiedDateField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        /// <remarks/>
        public ApplicantSequenceKey ApplicantEducationKey {
            get {
                return this.applicantEducationKeyField;
            }
            set {
                this.applicantEducationKeyField = value;
            }
        }
        
        /// <remarks/>
        public string School {
            get {
                return this.schoolField;
            }
            set {
                this.schoolField = value;
            }
        }
        
        /// <remarks/>
        public string Degree {
            get {
                return this.degreeField;
            }
            set {
                this.degreeField = value;
            }
        }
        
        /// <remarks/>
        public string Major {
            get {
                return this.majorField;
            }
            set {
                this.majorField = value;
            }
        }
        
        /// <remarks/>
        public string GradePointAverage {
            get {
                return this.gradePointAverageField;
            }
            set {
                this.gradePointAverageField = value;
            }
        }
        
        /// <remarks/>
        public string YearGraduated {
            get {
                return this.yearGraduatedField;
            }
            set {
                this.yearGraduatedField = value;
            }
        }
        
        /// <remarks/>
        public string GPABase {
            get {
                return this.gPABaseField;
            }
            set {
                this.gPABaseField = value;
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
