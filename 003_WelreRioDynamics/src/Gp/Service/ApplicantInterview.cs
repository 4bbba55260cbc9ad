namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ApplicantInterview : BusinessObject {
        
        private string companyCodeField;
        
        private ApplicantInterviewItem[] interviewItemsField;
        
        private ApplicantInterviewTypeKey applicantInterviewKeyField;
        
        private System.Nullable<System.DateTime> effectiveDateField;
        
        private DepartmentKey departmentKeyField;
        
        private DivisionKey divisionKeyField;
        
        private PositionKey positionKeyField;
        
        private decimal reviewRatingField;
        
        private int reviewRangeField;
        
        private int weightedScoreField;
        
        private int totalWeightField;
        
        private string notesField;
        
        private System.Nullable<int> interviewTypeCodeField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        /// <remarks/>
        public string CompanyCode {
            get {
                return this.companyCodeField;
            }
            set {
                this.companyCodeField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantInterviewItem[] InterviewItems {
            get {
                return this.interviewItemsField;
            }
            set {
                this.interviewItemsField = value;
            }
        }
        
        /// <remarks/>
        public ApplicantInterviewTypeKey ApplicantInterviewKey {
            get {
                return this.applicantInterviewKeyField;
            }
            set {
                this.applicantInterviewKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EffectiveDate {
            get {
                return this.effectiveDateField;
            }
            set {
                this.effectiveDateField = value;
            }
        }
        
        /// <remarks/>
        public DepartmentKey DepartmentKey {
            get {
                return this.departmentKeyField;
            }
            set {
                this.departmentKeyField = value;
            }
        }
        
        /// <remarks/>
        public DivisionKey DivisionKey {
            get {
                return this.divisionKeyField;
            }
            set {
                this.divisionKeyField = value;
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
        public decimal ReviewRating {
            get {
                return this.reviewRatingField;
            }
            set {
                this.reviewRatingField = value;
            }
        }
        
        /// <remarks/>
        public int ReviewRange {
            get {
                return this.reviewRangeField;
            }
            set {
                this.reviewRangeField = value;
            }
        }
        
        /// <remarks/>
        public int WeightedScore {
            get {
                return this.weightedScoreField;
            }
            set {
                this.weightedScoreField = value;
            }
        }
        
        /// <remarks/>
        public int TotalWeight {
            get {
                return this.totalWeightField;
            }
            set {
                this.totalWeightField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> InterviewTypeCode {
            get {
                return this.interviewTypeCodeField;
            }
            set {
                this.interviewTypeCodeField = value;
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
