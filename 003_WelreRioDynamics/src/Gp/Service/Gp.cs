namespace WelreRio.Dynamics.Gp.Service
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFeeLineKey : Key {
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        private ProjectKey projectKeyField;

        private ProjectFeeKey projectFeeKeyField;

        /// <remarks/>
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }

        /// <remarks/>
        public ProjectFeeKey ProjectFeeKey {
            get {
                return this.projectFeeKeyField;
            }
            set {
                this.projectFeeKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFee : BusinessObject {
        
        private ProjectChangeOrderFeeKey keyField;
        
        private System.Nullable<System.DateTime> contractBeginDateField;
        
        private System.Nullable<System.DateTime> contractEndDateField;
        
        private MoneyAmount totalProjectFeeAmountField;
        
        private MoneyAmount totalRetainerFeeAmountField;
        
        private MoneyAmount totalRetentionFeeAmountField;
        
        private MoneyAmount totalServiceFeeAmountField;
        
        private MoneyAmount varianceFeeAmountField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private MoneyAmount varianceProjectFeeAmountField;
        
        private MoneyAmount varianceRetainerFeeAmountField;
        
        private MoneyAmount varianceRetentionFeeAmountField;
        
        private MoneyAmount varianceServiceFeeAmountField;
        
        private MoneyAmount postedProjectFeeAmountField;
        
        private MoneyAmount postedRetainerFeeAmountField;
        
        private MoneyAmount postedRetentionFeeAmountField;
        
        private MoneyAmount postedServiceFeeAmountField;
        
        private ProjectChangeOrderFeeLine[] linesField;
        
        /// <remarks/>
        public ProjectChangeOrderFeeKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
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
        public System.Nullable<System.DateTime> ContractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalProjectFeeAmount {
            get {
                return this.totalProjectFeeAmountField;
            }
            set {
                this.totalProjectFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalRetainerFeeAmount {
            get {
                return this.totalRetainerFeeAmountField;
            }
            set {
                this.totalRetainerFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalRetentionFeeAmount {
            get {
                return this.totalRetentionFeeAmountField;
            }
            set {
                this.totalRetentionFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalServiceFeeAmount {
            get {
                return this.totalServiceFeeAmountField;
            }
            set {
                this.totalServiceFeeAmountField = value;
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
        public MoneyAmount VarianceProjectFeeAmount {
            get {
                return this.varianceProjectFeeAmountField;
            }
            set {
                this.varianceProjectFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceRetainerFeeAmount {
            get {
                return this.varianceRetainerFeeAmountField;
            }
            set {
                this.varianceRetainerFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceRetentionFeeAmount {
            get {
                return this.varianceRetentionFeeAmountField;
            }
            set {
                this.varianceRetentionFeeAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceServiceFeeAmount {
            get {
                return this.varianceServiceFeeAmountField;
            }
            set {
                this.varianceServiceFeeAmountField = value;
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
        public ProjectChangeOrderFeeLine[] Lines {
            get {
                return this.linesField;
            }
            set {
                this.linesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderFeeKey : Key {
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        private ProjectKey projectKeyField;
        
        /// <remarks/>
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderBudget : BusinessObject {
        
        private ProjectChangeOrderBudgetKey keyField;
        
        private ProjectKey projectKeyField;
        
        private CostCategoryKey costCategoryKeyField;
        
        private System.Nullable<int> lineItemSequenceNumberField;
        
        private string uofMField;
        
        private UofMScheduleKey uofMScheduleKeyField;
        
        private System.Nullable<System.DateTime> previousContractBeginDateField;
        
        private System.Nullable<System.DateTime> contractBeginDateField;
        
        private System.Nullable<System.DateTime> previousContractEndDateField;
        
        private System.Nullable<System.DateTime> contractEndDateField;
        
        private ProjectChangeOrderPayCodeSalaryKey previousPayCodeSalaryKeyField;
        
        private ProjectChangeOrderPayCodeSalaryKey payCodeSalaryKeyField;
        
        private ProjectChangeOrderPayCodeHourlyKey previousPayCodeHourlyKeyField;
        
        private ProjectChangeOrderPayCodeHourlyKey payCodeHourlyKeyField;
        
        private System.Nullable<ProfitType> profitTypeField;
        
        private System.Nullable<BillingType> billingTypeField;
        
        private System.Nullable<PurchasingTaxBasis> previousPurchaseTaxBasisField;
        
        private System.Nullable<PurchasingTaxBasis> purchaseTaxBasisField;
        
        private TaxScheduleKey previousTaxScheduleKeyField;
        
        private TaxScheduleKey purchaseTaxScheduleKeyField;
        
        private System.Nullable<SalesTaxBasis> previousSalesTaxBasisField;
        
        private System.Nullable<SalesTaxBasis> salesTaxBasisField;
        
        private TaxScheduleKey previousSalesTaxScheduleKeyField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
        private Quantity varianceQuantityField;
        
        private Quantity quantityField;
        
        private Quantity previousQuantityField;
        
        private MoneyAmount varianceUnitCostField;
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount previousUnitCostField;
        
        private MoneyAmount varianceTotalCostField;
        
        private MoneyAmount varianceOverheadAmountField;
        
        private MoneyAmount totalOverheadAmountField;
        
        private Percent varianceOverheadPercentField;
        
        private Percent overheadPercentField;
        
        private Percent previousOverheadPercentField;
        
        private MoneyAmount previousTotalOverheadAmountField;
        
        private MoneyAmount totalCostField;
        
        private MoneyAmount previousTotalCostField;
        
        private Percent varianceMarkupPercentField;
        
        private Percent profitPercentField;
        
        private Percent previousProfitPercentField;
        
        private MoneyAmount varianceProfitAmountField;
        
        private MoneyAmount profitAmountField;
        
        private MoneyAmount previousProfitAmountField;
        
        private MoneyAmount varianceTotalProfitAmountField;
        
        private MoneyAmount totalProfitAmountField;
        
        private MoneyAmount previousTotalProfitAmountField;
        
        private MoneyAmount varianceTotalBillingAmountField;
        
        private MoneyAmount totalBillingAmountField;
        
        private MoneyAmount previousTotalBillingAmountField;
        
        private MoneyAmount originalBudgetAmountField;
        
        private MoneyAmount originalProjectAmountField;
        
        private MoneyAmount projectAmountField;
        
        private MoneyAmount previousProjectAmountField;
        
        private MoneyAmount varianceProjectAmountField;
        
        private Quantity previousBaselineQuantityField;
        
        private Quantity baselineQuantityField;
        
        private MoneyAmount previousBaselineUnitCostField;
        
        private MoneyAmount baselineUnitCostField;
        
        private MoneyAmount previousBaselineOverheadCostField;
        
        private MoneyAmount baselineOverheadCostField;
        
        private MoneyAmount previousBaselineProfitAmountField;
        
        private MoneyAmount baselineProfitAmountField;
        
        private MoneyAmount initialQuoteAmountField;
        
        private MoneyAmount finalQuoteAmountField;
        
        private string quotePreparedByField;
        
        private string quoteApprovedByField;
        
        private MoneyAmount revisedBudgetTotalAmountField;
        
        private MoneyAmount revisedProjectTotalAmountField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private System.Nullable<System.DateTime> approvalDateField;
        
        private System.Nullable<bool> isClosedField;
        
        private MoneyAmount actualReceiptAmountField;
        
        private MoneyAmount actualWriteoffAmountField;
        
        private MoneyAmount actualWriteoffTaxAmountField;
        
        private ProjectPostedAmount postedField;
        
        /// <remarks/>
        public ProjectChangeOrderBudgetKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectKey ProjectKey {
            get {
                return this.projectKeyField;
            }
            set {
                this.projectKeyField = value;
            }
        }
        
        /// <remarks/>
        public CostCategoryKey CostCategoryKey {
            get {
                return this.costCategoryKeyField;
            }
            set {
                this.costCategoryKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> LineItemSequenceNumber {
            get {
                return this.lineItemSequenceNumberField;
            }
            set {
                this.lineItemSequenceNumberField = value;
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
        public System.Nullable<System.DateTime> PreviousContractEndDate {
            get {
                return this.previousContractEndDateField;
            }
            set {
                this.previousContractEndDateField = value;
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
        public ProjectChangeOrderPayCodeSalaryKey PreviousPayCodeSalaryKey {
            get {
                return this.previousPayCodeSalaryKeyField;
            }
            set {
                this.previousPayCodeSalaryKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderPayCodeSalaryKey PayCodeSalaryKey {
            get {
                return this.payCodeSalaryKeyField;
            }
            set {
                this.payCodeSalaryKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderPayCodeHourlyKey PreviousPayCodeHourlyKey {
            get {
                return this.previousPayCodeHourlyKeyField;
            }
            set {
                this.previousPayCodeHourlyKeyField = value;
            }
        }
        
        /// <remarks/>
        public ProjectChangeOrderPayCodeHourlyKey PayCodeHourlyKey {
            get {
                return this.payCodeHourlyKeyField;
            }
            set {
                this.payCodeHourlyKeyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> PreviousPurchaseTaxBasis {
            get {
                return this.previousPurchaseTaxBasisField;
            }
            set {
                this.previousPurchaseTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PurchasingTaxBasis> PurchaseTaxBasis {
            get {
                return this.purchaseTaxBasisField;
            }
            set {
                this.purchaseTaxBasisField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey PreviousTaxScheduleKey {
            get {
                return this.previousTaxScheduleKeyField;
            }
            set {
                this.previousTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        public TaxScheduleKey PurchaseTaxScheduleKey {
            get {
                return this.purchaseTaxScheduleKeyField;
            }
            set {
                this.purchaseTaxScheduleKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<SalesTaxBasis> PreviousSalesTaxBasis {
            get {
                return this.previousSalesTaxBasisField;
            }
            set {
                this.previousSalesTaxBasisField = value;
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
        public TaxScheduleKey PreviousSalesTaxScheduleKey {
            get {
                return this.previousSalesTaxScheduleKeyField;
            }
            set {
                this.previousSalesTaxScheduleKeyField = value;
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
        public Quantity VarianceQuantity {
            get {
                return this.varianceQuantityField;
            }
            set {
                this.varianceQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity PreviousQuantity {
            get {
                return this.previousQuantityField;
            }
            set {
                this.previousQuantityField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceUnitCost {
            get {
                return this.varianceUnitCostField;
            }
            set {
                this.varianceUnitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount UnitCost {
            get {
                return this.unitCostField;
            }
            set {
                this.unitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousUnitCost {
            get {
                return this.previousUnitCostField;
            }
            set {
                this.previousUnitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceTotalCost {
            get {
                return this.varianceTotalCostField;
            }
            set {
                this.varianceTotalCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceOverheadAmount {
            get {
                return this.varianceOverheadAmountField;
            }
            set {
                this.varianceOverheadAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalOverheadAmount {
            get {
                return this.totalOverheadAmountField;
            }
            set {
                this.totalOverheadAmountField = value;
            }
        }
        
        /// <remarks/>
        public Percent VarianceOverheadPercent {
            get {
                return this.varianceOverheadPercentField;
            }
            set {
                this.varianceOverheadPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent OverheadPercent {
            get {
                return this.overheadPercentField;
            }
            set {
                this.overheadPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent PreviousOverheadPercent {
            get {
                return this.previousOverheadPercentField;
            }
            set {
                this.previousOverheadPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousTotalOverheadAmount {
            get {
                return this.previousTotalOverheadAmountField;
            }
            set {
                this.previousTotalOverheadAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalCost {
            get {
                return this.totalCostField;
            }
            set {
                this.totalCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousTotalCost {
            get {
                return this.previousTotalCostField;
            }
            set {
                this.previousTotalCostField = value;
            }
        }
        
        /// <remarks/>
        public Percent VarianceMarkupPercent {
            get {
                return this.varianceMarkupPercentField;
            }
            set {
                this.varianceMarkupPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent ProfitPercent {
            get {
                return this.profitPercentField;
            }
            set {
                this.profitPercentField = value;
            }
        }
        
        /// <remarks/>
        public Percent PreviousProfitPercent {
            get {
                return this.previousProfitPercentField;
            }
            set {
                this.previousProfitPercentField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceProfitAmount {
            get {
                return this.varianceProfitAmountField;
            }
            set {
                this.varianceProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ProfitAmount {
            get {
                return this.profitAmountField;
            }
            set {
                this.profitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousProfitAmount {
            get {
                return this.previousProfitAmountField;
            }
            set {
                this.previousProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceTotalProfitAmount {
            get {
                return this.varianceTotalProfitAmountField;
            }
            set {
                this.varianceTotalProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalProfitAmount {
            get {
                return this.totalProfitAmountField;
            }
            set {
                this.totalProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousTotalProfitAmount {
            get {
                return this.previousTotalProfitAmountField;
            }
            set {
                this.previousTotalProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceTotalBillingAmount {
            get {
                return this.varianceTotalBillingAmountField;
            }
            set {
                this.varianceTotalBillingAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount TotalBillingAmount {
            get {
                return this.totalBillingAmountField;
            }
            set {
                this.totalBillingAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousTotalBillingAmount {
            get {
                return this.previousTotalBillingAmountField;
            }
            set {
                this.previousTotalBillingAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount OriginalBudgetAmount {
            get {
                return this.originalBudgetAmountField;
            }
            set {
                this.originalBudgetAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount OriginalProjectAmount {
            get {
                return this.originalProjectAmountField;
            }
            set {
                this.originalProjectAmountField = value;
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
        public MoneyAmount PreviousProjectAmount {
            get {
                return this.previousProjectAmountField;
            }
            set {
                this.previousProjectAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount VarianceProjectAmount {
            get {
                return this.varianceProjectAmountField;
            }
            set {
                this.varianceProjectAmountField = value;
            }
        }
        
        /// <remarks/>
        public Quantity PreviousBaselineQuantity {
            get {
                return this.previousBaselineQuantityField;
            }
            set {
                this.previousBaselineQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity BaselineQuantity {
            get {
                return this.baselineQuantityField;
            }
            set {
                this.baselineQuantityField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousBaselineUnitCost {
            get {
                return this.previousBaselineUnitCostField;
            }
            set {
                this.previousBaselineUnitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BaselineUnitCost {
            get {
                return this.baselineUnitCostField;
            }
            set {
                this.baselineUnitCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousBaselineOverheadCost {
            get {
                return this.previousBaselineOverheadCostField;
            }
            set {
                this.previousBaselineOverheadCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BaselineOverheadCost {
            get {
                return this.baselineOverheadCostField;
            }
            set {
                this.baselineOverheadCostField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount PreviousBaselineProfitAmount {
            get {
                return this.previousBaselineProfitAmountField;
            }
            set {
                this.previousBaselineProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount BaselineProfitAmount {
            get {
                return this.baselineProfitAmountField;
            }
            set {
                this.baselineProfitAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount InitialQuoteAmount {
            get {
                return this.initialQuoteAmountField;
            }
            set {
                this.initialQuoteAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount FinalQuoteAmount {
            get {
                return this.finalQuoteAmountField;
            }
            set {
                this.finalQuoteAmountField = value;
            }
        }
        
        /// <remarks/>
        public string QuotePreparedBy {
            get {
                return this.quotePreparedByField;
            }
            set {
                this.quotePreparedByField = value;
            }
        }
        
        /// <remarks/>
        public string QuoteApprovedBy {
            get {
                return this.quoteApprovedByField;
            }
            set {
                this.quoteApprovedByField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RevisedBudgetTotalAmount {
            get {
                return this.revisedBudgetTotalAmountField;
            }
            set {
                this.revisedBudgetTotalAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RevisedProjectTotalAmount {
            get {
                return this.revisedProjectTotalAmountField;
            }
            set {
                this.revisedProjectTotalAmountField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> ApprovalDate {
            get {
                return this.approvalDateField;
            }
            set {
                this.approvalDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsClosed {
            get {
                return this.isClosedField;
            }
            set {
                this.isClosedField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ActualReceiptAmount {
            get {
                return this.actualReceiptAmountField;
            }
            set {
                this.actualReceiptAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ActualWriteoffAmount {
            get {
                return this.actualWriteoffAmountField;
            }
            set {
                this.actualWriteoffAmountField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount ActualWriteoffTaxAmount {
            get {
                return this.actualWriteoffTaxAmountField;
            }
            set {
                this.actualWriteoffTaxAmountField = value;
            }
        }
        
        /// <remarks/>
        public ProjectPostedAmount Posted {
            get {
                return this.postedField;
            }
            set {
                this.postedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderBudgetKey : Key {
        
        private ProjectChangeOrderKey projectChangeOrderKeyField;
        
        private int lineSequenceNumberField;
        
        /// <remarks/>
        public ProjectChangeOrderKey ProjectChangeOrderKey {
            get {
                return this.projectChangeOrderKeyField;
            }
            set {
                this.projectChangeOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        public int LineSequenceNumber {
            get {
                return this.lineSequenceNumberField;
            }
            set {
                this.lineSequenceNumberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderPayCodeSalaryKey : Key {
        
        private string idField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ProjectChangeOrderPayCodeHourlyKey : Key {
        
        private string idField;
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
}
