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
    public partial class EmployeePayCode : BusinessObject {
        
        private EmployeePayCodeKey employeePayCodeKeyField;
        
        private System.Nullable<bool> isInactiveField;
        
        private System.Nullable<EmployeePayTypes> payTypeField;
        
        private System.Nullable<CompensationPeriod> payPeriodField;
        
        private System.Nullable<bool> isTaxableField;
        
        private System.Nullable<decimal> payRateField;
        
        private string payUnitField;
        
        private EmployeeW2Boxes w2BoxesLabelsField;
        
        private PayCodeKey basePayRecordField;
        
        private System.Nullable<CompensationPeriod> payUnitPeriodField;
        
        private System.Nullable<decimal> payPerPeriodField;
        
        private System.Nullable<decimal> maxPayPerPeriodField;
        
        private System.Nullable<EmployeeTipType> tipTypeField;
        
        private System.Nullable<decimal> payAdvanceField;
        
        private System.Nullable<bool> isReportAsWagesField;
        
        private EmployeeApplicableTaxes applicableTaxesField;
        
        private string notesField;
        
        private System.Nullable<bool> isDataEntryField;
        
        private EmployeePayStep payStepField;
        
        private EmployeeFlatTaxRates flatTaxRatesField;
        
        private System.Nullable<bool> isVacationAccruedField;
        
        private System.Nullable<bool> isSickTimeAccruedField;
        
        private string shiftCodeField;
        
        private System.Nullable<decimal> payFactorField;
        
        private string workersCompField;
        
        private System.Nullable<decimal> payAdvanceTakenField;
        
        private System.Nullable<decimal> basedOnRateField;
        
        private bool isPrimaryPayRecordField;
        
        public EmployeePayCodeKey EmployeePayCodeKey {
            get {
                return this.employeePayCodeKeyField;
            }
            set {
                this.employeePayCodeKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsInactive {
            get {
                return this.isInactiveField;
            }
            set {
                this.isInactiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EmployeePayTypes> PayType {
            get {
                return this.payTypeField;
            }
            set {
                this.payTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CompensationPeriod> PayPeriod {
            get {
                return this.payPeriodField;
            }
            set {
                this.payPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTaxable {
            get {
                return this.isTaxableField;
            }
            set {
                this.isTaxableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PayRate {
            get {
                return this.payRateField;
            }
            set {
                this.payRateField = value;
            }
        }
        
        public string PayUnit {
            get {
                return this.payUnitField;
            }
            set {
                this.payUnitField = value;
            }
        }
        
        public EmployeeW2Boxes W2BoxesLabels {
            get {
                return this.w2BoxesLabelsField;
            }
            set {
                this.w2BoxesLabelsField = value;
            }
        }
        
        public PayCodeKey BasePayRecord {
            get {
                return this.basePayRecordField;
            }
            set {
                this.basePayRecordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<CompensationPeriod> PayUnitPeriod {
            get {
                return this.payUnitPeriodField;
            }
            set {
                this.payUnitPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PayPerPeriod {
            get {
                return this.payPerPeriodField;
            }
            set {
                this.payPerPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> MaxPayPerPeriod {
            get {
                return this.maxPayPerPeriodField;
            }
            set {
                this.maxPayPerPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<EmployeeTipType> TipType {
            get {
                return this.tipTypeField;
            }
            set {
                this.tipTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PayAdvance {
            get {
                return this.payAdvanceField;
            }
            set {
                this.payAdvanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsReportAsWages {
            get {
                return this.isReportAsWagesField;
            }
            set {
                this.isReportAsWagesField = value;
            }
        }
        
        public EmployeeApplicableTaxes ApplicableTaxes {
            get {
                return this.applicableTaxesField;
            }
            set {
                this.applicableTaxesField = value;
            }
        }
        
        public string Notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsDataEntry {
            get {
                return this.isDataEntryField;
            }
            set {
                this.isDataEntryField = value;
            }
        }
        
        public EmployeePayStep PayStep {
            get {
                return this.payStepField;
            }
            set {
                this.payStepField = value;
            }
        }
        
        public EmployeeFlatTaxRates FlatTaxRates {
            get {
                return this.flatTaxRatesField;
            }
            set {
                this.flatTaxRatesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsVacationAccrued {
            get {
                return this.isVacationAccruedField;
            }
            set {
                this.isVacationAccruedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsSickTimeAccrued {
            get {
                return this.isSickTimeAccruedField;
            }
            set {
                this.isSickTimeAccruedField = value;
            }
        }
        
        public string ShiftCode {
            get {
                return this.shiftCodeField;
            }
            set {
                this.shiftCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PayFactor {
            get {
                return this.payFactorField;
            }
            set {
                this.payFactorField = value;
            }
        }
        
        public string WorkersComp {
            get {
                return this.workersCompField;
            }
            set {
                this.workersCompField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PayAdvanceTaken {
            get {
                return this.payAdvanceTakenField;
            }
            set {
                this.payAdvanceTakenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> BasedOnRate {
            get {
                return this.basedOnRateField;
            }
            set {
                this.basedOnRateField = value;
            }
        }
        
        public bool IsPrimaryPayRecord {
            get {
                return this.isPrimaryPayRecordField;
            }
            set {
                this.isPrimaryPayRecordField = value;
            }
        }
    }
}
