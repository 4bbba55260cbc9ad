namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFeeLine : BusinessObject {
        
        private ProjectChangeOrderFeeLineKey keyField;
        
        private System.Nullable<int> lineSequenceNumberField;
        
        private System.Nullable<ProjectFeeType> feeTypeField;
        
        private MoneyAmount previousFeeAmountField;
        
        private MoneyAmount varianceFeeAmountField;
        
        private MoneyAmount amountField;
        
        private Percent previousFeePercentField;
        
        private Percent varianceFeePercentField;
        
        private Percent percentField;
        
        private ProjectFeeKey feeToUseKeyField;
        
        private System.Nullable<SalesTaxBasis> salesTaxBasisField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        private TaxScheduleKey previousSalesTaxScheduleKeyField;
        
        private System.Nullable<System.DateTime> contractBeginDateField;
        
        private System.Nullable<System.DateTime> previousContractBeginDateField;
        
        private System.Nullable<System.DateTime> contractEndDateField;
        
        private System.Nullable<System.DateTime> previousContractEndDateField;
        
        private ProjectFrequency frequencyField;
        
        private ProjectFrequency previousFrequencyField;
        
        private System.Nullable<System.DateTime> startDateField;
        
        private System.Nullable<System.DateTime> endDateField;
        
        private System.Nullable<bool> doesRenewField;
        
        private System.Nullable<System.DateTime> renewDateField;
        
        private MoneyAmount totalAmountField;
        
        private MoneyAmount previousTotalAmountField;
        
        private System.Nullable<int> renewDayField;
        
        private System.Nullable<int> renewMonthField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private MoneyAmount postedProjectFeeAmountField;
        
        private MoneyAmount postedRetainerFeeAmountField;
        
        private MoneyAmount postedRetentionFeeAmountField;
        
        private MoneyAmount postedServiceFeeAmountField;
        
        private ProjectChangeOrderFeeLineSchedule[] schedulesField;
        
        /// <remarks/>
        public ProjectChangeOrderFeeLineKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> LineSequenceNumber {
            get {
                return this.lineSequenceNumberField;
            }
            set {
                this.lineSequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectFeeType> FeeType {
            get {
                return this.feeTypeField;
            }
            set {
                this.feeTypeField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousFeeAmount {
            get {
                return this.previousFeeAmountField;
            }
            set {
                this.previousFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceFeeAmount {
            get {
                return this.varianceFeeAmountField;
            }
            set {
                this.varianceFeeAmountField = value;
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
        public Percent PreviousFeePercent {
            get {
                return this.previousFeePercentField;
            }
            set {
                this.previousFeePercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent VarianceFeePercent {
            get {
                return this.varianceFeePercentField;
            }
            set {
                this.varianceFeePercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent Percent {
            get {
                return this.percentField;
            }
            set {
                this.percentField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFeeKey FeeToUseKey {
            get {
                return this.feeToUseKeyField;
            }
            set {
                this.feeToUseKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTaxBasis> SalesTaxBasis {
            get {
                return this.salesTaxBasisField;
            }
            set {
                this.salesTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey SalesTaxScheduleKey {
            get {
                return this.salesTaxScheduleKeyField;
            }
            set {
                this.salesTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey PreviousSalesTaxScheduleKey {
            get {
                return this.previousSalesTaxScheduleKeyField;
            }
            set {
                this.previousSalesTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ContractBeginDate {
            get {
                return this.contractBeginDateField;
            }
            set {
                this.contractBeginDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PreviousContractBeginDate {
            get {
                return this.previousContractBeginDateField;
            }
            set {
                this.previousContractBeginDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ContractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> PreviousContractEndDate {
            get {
                return this.previousContractEndDateField;
            }
            set {
                this.previousContractEndDateField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFrequency Frequency {
            get {
                return this.frequencyField;
            }
            set {
                this.frequencyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectFrequency PreviousFrequency {
            get {
                return this.previousFrequencyField;
            }
            set {
                this.previousFrequencyField = value;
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
        public System.Nullable<bool> DoesRenew {
            get {
                return this.doesRenewField;
            }
            set {
                this.doesRenewField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> RenewDate {
            get {
                return this.renewDateField;
            }
            set {
                this.renewDateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousTotalAmount {
            get {
                return this.previousTotalAmountField;
            }
            set {
                this.previousTotalAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> RenewDay {
            get {
                return this.renewDayField;
            }
            set {
                this.renewDayField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> RenewMonth {
            get {
                return this.renewMonthField;
            }
            set {
                this.renewMonthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PostedProjectFeeAmount {
            get {
                return this.postedProjectFeeAmountField;
            }
            set {
                this.postedProjectFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PostedRetainerFeeAmount {
            get {
                return this.postedRetainerFeeAmountField;
            }
            set {
                this.postedRetainerFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PostedRetentionFeeAmount {
            get {
                return this.postedRetentionFeeAmountField;
            }
            set {
                this.postedRetentionFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PostedServiceFeeAmount {
            get {
                return this.postedServiceFeeAmountField;
            }
            set {
                this.postedServiceFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderFeeLineSchedule[] Schedules {
            get {
                return this.schedulesField;
            }
            set {
                this.schedulesField = value;
            }
        }
    }
}
