namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectBudget : BusinessObject {
        
        private ProjectBudgetKey keyField;
        
        private System.Nullable<int> lineSequenceNumberField;
        
        private System.Nullable<bool> isInventoryItemField;
        
        private System.Nullable<ProjectStatus> statusField;
        
        private System.Nullable<ProfitType> profitTypeField;
        
        private System.Nullable<BillingType> billingTypeField;
        
        private MoneyAmount pOCommittedCostsField;
        
        private Quantity pOCommittedQuantityField;
        
        private Percent costCompletedPercentField;
        
        private MoneyAmount costOfEarningsAmountField;
        
        private System.Nullable<bool> doesAcceptEquipmentRateTableReplacementField;
        
        private System.Nullable<bool> doesAcceptLaborRateTableReplacementField;
        
        private MoneyAmount earningsAmountField;
        
        private ProjectEquipmentRateTableKey equipmentRateTableKeyField;
        
        private ProjectLaborRateTableKey laborRateTableKeyField;
        
        private System.Nullable<ProjectLaborRateTableType> laborRateTableTypeField;
        
        private System.Nullable<ProjectOverheadRateMethod> overheadRateMethodField;
        
        private PayCodeKey payCodeHourlyKeyField;
        
        private PayCodeKey payCodeSalaryKeyField;
        
        private MoneyAmount projectAmountField;
        
        private Percent quantityCompletedPercentField;
        
        private MoneyAmount receiptsAmountField;
        
        private MoneyAmount taxPaidAmountField;
        
        private string uofMField;
        
        private UofMScheduleKey uofMScheduleKeyField;
        
        private MoneyAmount writeoffAmountField;
        
        private MoneyAmount writeoffTaxAmountField;
        
        private MoneyAmount writeUpDownAmountField;

        private CurrencyKey transactionalCurrencyCodeField;
        
        private ProjectBudgetForecast forecastField;
        
        private ProjectBudgetBaseline baselineField;
        
        private ProjectBudgetBilled billedField;
        
        private ProjectBudgetPosted postedField;
        
        private ProjectBudgetUnposted unpostedField;
        
        private ProjectBudgetActual actualField;
        
        private ProjectBudgetUncommitted uncommittedField;
        
        /// <remarks/>
        public ProjectBudgetKey Key {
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
        public System.Nullable<bool> IsInventoryItem {
            get {
                return this.isInventoryItemField;
            }
            set {
                this.isInventoryItemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProfitType> ProfitType {
            get {
                return this.profitTypeField;
            }
            set {
                this.profitTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BillingType> BillingType {
            get {
                return this.billingTypeField;
            }
            set {
                this.billingTypeField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount POCommittedCosts {
            get {
                return this.pOCommittedCostsField;
            }
            set {
                this.pOCommittedCostsField = value;
            }
        }
        
        /// <remarks/>
        public Quantity POCommittedQuantity {
            get {
                return this.pOCommittedQuantityField;
            }
            set {
                this.pOCommittedQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Percent CostCompletedPercent {
            get {
                return this.costCompletedPercentField;
            }
            set {
                this.costCompletedPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount CostOfEarningsAmount {
            get {
                return this.costOfEarningsAmountField;
            }
            set {
                this.costOfEarningsAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesAcceptEquipmentRateTableReplacement {
            get {
                return this.doesAcceptEquipmentRateTableReplacementField;
            }
            set {
                this.doesAcceptEquipmentRateTableReplacementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DoesAcceptLaborRateTableReplacement {
            get {
                return this.doesAcceptLaborRateTableReplacementField;
            }
            set {
                this.doesAcceptLaborRateTableReplacementField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount EarningsAmount {
            get {
                return this.earningsAmountField;
            }
            set {
                this.earningsAmountField = value;
            }
        }
        
        /// <remarks/>
        public ProjectEquipmentRateTableKey EquipmentRateTableKey {
            get {
                return this.equipmentRateTableKeyField;
            }
            set {
                this.equipmentRateTableKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectLaborRateTableKey LaborRateTableKey {
            get {
                return this.laborRateTableKeyField;
            }
            set {
                this.laborRateTableKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectLaborRateTableType> LaborRateTableType {
            get {
                return this.laborRateTableTypeField;
            }
            set {
                this.laborRateTableTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ProjectOverheadRateMethod> OverheadRateMethod {
            get {
                return this.overheadRateMethodField;
            }
            set {
                this.overheadRateMethodField = value;
            }
        }
        
        /// <remarks/>
        public PayCodeKey PayCodeHourlyKey {
            get {
                return this.payCodeHourlyKeyField;
            }
            set {
                this.payCodeHourlyKeyField = value;
            }
        }
        
        /// <remarks/>
        public PayCodeKey PayCodeSalaryKey {
            get {
                return this.payCodeSalaryKeyField;
            }
            set {
                this.payCodeSalaryKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ProjectAmount {
            get {
                return this.projectAmountField;
            }
            set {
                this.projectAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent QuantityCompletedPercent {
            get {
                return this.quantityCompletedPercentField;
            }
            set {
                this.quantityCompletedPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ReceiptsAmount {
            get {
                return this.receiptsAmountField;
            }
            set {
                this.receiptsAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TaxPaidAmount {
            get {
                return this.taxPaidAmountField;
            }
            set {
                this.taxPaidAmountField = value;
            }
        }
        
        /// <remarks/>
        public string UofM {
            get {
                return this.uofMField;
            }
            set {
                this.uofMField = value;
            }
        }
        
        /// <remarks/>
        public UofMScheduleKey UofMScheduleKey {
            get {
                return this.uofMScheduleKeyField;
            }
            set {
                this.uofMScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount WriteoffAmount {
            get {
                return this.writeoffAmountField;
            }
            set {
                this.writeoffAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount WriteoffTaxAmount {
            get {
                return this.writeoffTaxAmountField;
            }
            set {
                this.writeoffTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount WriteUpDownAmount {
            get {
                return this.writeUpDownAmountField;
            }
            set {
                this.writeUpDownAmountField = value;
            }
        }
        
        /// <remarks/>
        public CurrencyKey TransactionalCurrencyCode {
            get {
                return this.transactionalCurrencyCodeField;
            }
            set {
                this.transactionalCurrencyCodeField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetForecast Forecast {
            get {
                return this.forecastField;
            }
            set {
                this.forecastField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetBaseline Baseline {
            get {
                return this.baselineField;
            }
            set {
                this.baselineField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetBilled Billed {
            get {
                return this.billedField;
            }
            set {
                this.billedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetPosted Posted {
            get {
                return this.postedField;
            }
            set {
                this.postedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetUnposted Unposted {
            get {
                return this.unpostedField;
            }
            set {
                this.unpostedField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetActual Actual {
            get {
                return this.actualField;
            }
            set {
                this.actualField = value;
            }
        }
        
        /// <remarks/>
        public ProjectBudgetUncommitted Uncommitted {
            get {
                return this.uncommittedField;
            }
            set {
                this.uncommittedField = value;
            }
        }
    }
}
