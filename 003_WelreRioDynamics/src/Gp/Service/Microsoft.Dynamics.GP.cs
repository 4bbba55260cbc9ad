namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectBudgetForecast : ProjectBudgetBase {
        
        private MoneyAmount unitCostField;
        
        private MoneyAmount netProfitAmountField;
        
        private Percent overheadPercentField;
        
        private Percent profitPercentField;
        
        private ProjectTaxBasis? purchaseTaxBasisField;
        
        private TaxScheduleKey purchaseTaxScheduleKeyField;
        
        private SalesTaxBasis? salesTaxBasisField;
        
        private TaxScheduleKey salesTaxScheduleKeyField;
        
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
        public MoneyAmount NetProfitAmount {
            get {
                return this.netProfitAmountField;
            }
            set {
                this.netProfitAmountField = value;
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
        public Percent ProfitPercent {
            get {
                return this.profitPercentField;
            }
            set {
                this.profitPercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ProjectTaxBasis? PurchaseTaxBasis {
            get {
                return this.purchaseTaxBasisField;
            }
            set {
                this.purchaseTaxBasisField = value;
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
        public SalesTaxBasis? SalesTaxBasis {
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectPayment {
        
        private ProjectCashDetail cashField;
        
        private CheckDetail checkField;
        
        private PaymentCardDetail paymentCardField;
        
        /// <remarks/>
        public ProjectCashDetail Cash {
            get {
                return this.cashField;
            }
            set {
                this.cashField = value;
            }
        }
        
        /// <remarks/>
        public CheckDetail Check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
        
        /// <remarks/>
        public PaymentCardDetail PaymentCard {
            get {
                return this.paymentCardField;
            }
            set {
                this.paymentCardField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ProjectBillingFull))]
    public partial class ProjectBilling {
        
        private Percent profitPercentField;
        
        private MoneyAmount profitAmountField;
        
        private MoneyAmount amountField;
        
        private MoneyAmount taxAmountField;
        
        private Quantity quantityField;
        
        private BillingStatus? statusField;
        
        private MoneyAmount rateField;
        
        private BillingType? typeField;
        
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
        public MoneyAmount ProfitAmount {
            get {
                return this.profitAmountField;
            }
            set {
                this.profitAmountField = value;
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
        public MoneyAmount TaxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BillingStatus? Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount Rate {
            get {
                return this.rateField;
            }
            set {
                this.rateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BillingType? Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ProjectBillingFull : ProjectBilling {
        
        private MoneyAmount discountAmountField;
        
        /// <remarks/>
        public MoneyAmount DiscountAmount {
            get {
                return this.discountAmountField;
            }
            set {
                this.discountAmountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ManufacturingOrderServiceItem {
        
        private ManufacturingOrderDocumentKey manufacturingOrderDocumentKeyField;
        
        private int routeSequenceNumField;
        
        private ItemKey serviceItemField;
        
        private Quantity qtyToOrderField;
        
        private Quantity suggestedQtyField;
        
        private System.DateTime? requiredDateField;
        
        private System.DateTime? dateReleasedField;
        
        /// <remarks/>
        public ManufacturingOrderDocumentKey ManufacturingOrderDocumentKey {
            get {
                return this.manufacturingOrderDocumentKeyField;
            }
            set {
                this.manufacturingOrderDocumentKeyField = value;
            }
        }
        
        /// <remarks/>
        public int RouteSequenceNum {
            get {
                return this.routeSequenceNumField;
            }
            set {
                this.routeSequenceNumField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ServiceItem {
            get {
                return this.serviceItemField;
            }
            set {
                this.serviceItemField = value;
            }
        }
        
        /// <remarks/>
        public Quantity QtyToOrder {
            get {
                return this.qtyToOrderField;
            }
            set {
                this.qtyToOrderField = value;
            }
        }
        
        /// <remarks/>
        public Quantity SuggestedQty {
            get {
                return this.suggestedQtyField;
            }
            set {
                this.suggestedQtyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? RequiredDate {
            get {
                return this.requiredDateField;
            }
            set {
                this.requiredDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? DateReleased {
            get {
                return this.dateReleasedField;
            }
            set {
                this.dateReleasedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class ManufacturingOrderRouteStep {
        
        private ManufacturingOrderDocumentKey manufacturingOrderDocumentKeyField;
        
        private int? routeSequenceNumField;
        
        private ManufacturingOrderRouteSequenceType? routeSequenceTypeField;
        
        private string closedByField;
        
        private System.DateTime? dateClosedField;
        
        private string routeSeqDescriptionField;
        
        private System.DateTime? actualFinishDateField;
        
        private System.DateTime? actualStartDateField;
        
        private System.DateTime? scheduledFinishDateField;
        
        private System.DateTime? scheduledStartDateField;
        
        private string workCenterField;
        
        private VendorKey vendorKeyField;
        
        private string vendorNameField;
        
        private string operationCodeField;
        
        private string routeWorkCenterField;
        
        private string routeMachineIDField;
        
        private string machineIdField;
        
        private decimal? setupTimeField;
        
        private decimal? machineTimeField;
        
        private decimal? runTimeField;
        
        private decimal? laborTimeField;
        
        private decimal? queueTimeField;
        
        private decimal? cycleTimeField;
        
        private decimal? moveTimeField;
        
        private MoneyAmount mRPAmountField;
        
        private string laborCode_1Field;
        
        private string laborCode_2Field;
        
        private string nextRouteNumberField;
        
        private string routePartNumberField;
        
        private int? percentageCompleteField;
        
        private Quantity quantityField;
        
        private string drawingNumberField;
        
        private int? waitHoursField;
        
        private bool? isMultiEmployeeOperationField;
        
        private int? numberOfEmployeesField;
        
        private int? numberOfCrewsField;
        
        private bool? isLastSequenceofTheDayField;
        
        private string userDef_1Field;
        
        private string userDef_2Field;
        
        private System.DateTime? dateCreatedField;
        
        private System.DateTime? lastModifiedDateField;
        
        private bool? isCapacityRequirementsPlannedField;
        
        private string notesField;
        
        private string manufacturingNoteField;
        
        private Quantity piecesField;
        
        private Quantity rejectsField;
        
        private bool? isAutoBackFlushLaborField;
        
        private bool? isAutoBackFlushMachineField;
        
        private int? numberOfMachinesField;
        
        private bool? isQualityAssuranceNeededField;
        
        private int? pOOffsetDaysField;
        
        private Quantity wIPOutputPerMOStartQtyField;
        
        private bool? isPhantomItemField;
        
        private ManufacturingOrderServiceItem serviceItemField;
        
        private bool? isDoneField;

        /// <remarks/>
        public ManufacturingOrderDocumentKey ManufacturingOrderDocumentKey {
            get {
                return this.manufacturingOrderDocumentKeyField;
            }
            set {
                this.manufacturingOrderDocumentKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? RouteSequenceNum {
            get {
                return this.routeSequenceNumField;
            }
            set {
                this.routeSequenceNumField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ManufacturingOrderRouteSequenceType? RouteSequenceType {
            get {
                return this.routeSequenceTypeField;
            }
            set {
                this.routeSequenceTypeField = value;
            }
        }
        
        /// <remarks/>
        public string ClosedBy {
            get {
                return this.closedByField;
            }
            set {
                this.closedByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? DateClosed {
            get {
                return this.dateClosedField;
            }
            set {
                this.dateClosedField = value;
            }
        }
        
        /// <remarks/>
        public string RouteSeqDescription {
            get {
                return this.routeSeqDescriptionField;
            }
            set {
                this.routeSeqDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ActualFinishDate {
            get {
                return this.actualFinishDateField;
            }
            set {
                this.actualFinishDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ActualStartDate {
            get {
                return this.actualStartDateField;
            }
            set {
                this.actualStartDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ScheduledFinishDate {
            get {
                return this.scheduledFinishDateField;
            }
            set {
                this.scheduledFinishDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? ScheduledStartDate {
            get {
                return this.scheduledStartDateField;
            }
            set {
                this.scheduledStartDateField = value;
            }
        }
        
        /// <remarks/>
        public string WorkCenter {
            get {
                return this.workCenterField;
            }
            set {
                this.workCenterField = value;
            }
        }
        
        /// <remarks/>
        public VendorKey VendorKey {
            get {
                return this.vendorKeyField;
            }
            set {
                this.vendorKeyField = value;
            }
        }
        
        /// <remarks/>
        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }
        
        /// <remarks/>
        public string OperationCode {
            get {
                return this.operationCodeField;
            }
            set {
                this.operationCodeField = value;
            }
        }
        
        /// <remarks/>
        public string RouteWorkCenter {
            get {
                return this.routeWorkCenterField;
            }
            set {
                this.routeWorkCenterField = value;
            }
        }
        
        /// <remarks/>
        public string RouteMachineID {
            get {
                return this.routeMachineIDField;
            }
            set {
                this.routeMachineIDField = value;
            }
        }
        
        /// <remarks/>
        public string MachineId {
            get {
                return this.machineIdField;
            }
            set {
                this.machineIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? SetupTime {
            get {
                return this.setupTimeField;
            }
            set {
                this.setupTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? MachineTime {
            get {
                return this.machineTimeField;
            }
            set {
                this.machineTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? RunTime {
            get {
                return this.runTimeField;
            }
            set {
                this.runTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? LaborTime {
            get {
                return this.laborTimeField;
            }
            set {
                this.laborTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? QueueTime {
            get {
                return this.queueTimeField;
            }
            set {
                this.queueTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? CycleTime {
            get {
                return this.cycleTimeField;
            }
            set {
                this.cycleTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public decimal? MoveTime {
            get {
                return this.moveTimeField;
            }
            set {
                this.moveTimeField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MRPAmount {
            get {
                return this.mRPAmountField;
            }
            set {
                this.mRPAmountField = value;
            }
        }
        
        /// <remarks/>
        public string LaborCode_1 {
            get {
                return this.laborCode_1Field;
            }
            set {
                this.laborCode_1Field = value;
            }
        }
        
        /// <remarks/>
        public string LaborCode_2 {
            get {
                return this.laborCode_2Field;
            }
            set {
                this.laborCode_2Field = value;
            }
        }
        
        /// <remarks/>
        public string NextRouteNumber {
            get {
                return this.nextRouteNumberField;
            }
            set {
                this.nextRouteNumberField = value;
            }
        }
        
        /// <remarks/>
        public string RoutePartNumber {
            get {
                return this.routePartNumberField;
            }
            set {
                this.routePartNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? PercentageComplete {
            get {
                return this.percentageCompleteField;
            }
            set {
                this.percentageCompleteField = value;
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
        public string DrawingNumber {
            get {
                return this.drawingNumberField;
            }
            set {
                this.drawingNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? WaitHours {
            get {
                return this.waitHoursField;
            }
            set {
                this.waitHoursField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsMultiEmployeeOperation {
            get {
                return this.isMultiEmployeeOperationField;
            }
            set {
                this.isMultiEmployeeOperationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? NumberOfEmployees {
            get {
                return this.numberOfEmployeesField;
            }
            set {
                this.numberOfEmployeesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? NumberOfCrews {
            get {
                return this.numberOfCrewsField;
            }
            set {
                this.numberOfCrewsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsLastSequenceofTheDay {
            get {
                return this.isLastSequenceofTheDayField;
            }
            set {
                this.isLastSequenceofTheDayField = value;
            }
        }
        
        /// <remarks/>
        public string UserDef_1 {
            get {
                return this.userDef_1Field;
            }
            set {
                this.userDef_1Field = value;
            }
        }
        
        /// <remarks/>
        public string UserDef_2 {
            get {
                return this.userDef_2Field;
            }
            set {
                this.userDef_2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? DateCreated {
            get {
                return this.dateCreatedField;
            }
            set {
                this.dateCreatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.DateTime? LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsCapacityRequirementsPlanned {
            get {
                return this.isCapacityRequirementsPlannedField;
            }
            set {
                this.isCapacityRequirementsPlannedField = value;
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
        public string ManufacturingNote {
            get {
                return this.manufacturingNoteField;
            }
            set {
                this.manufacturingNoteField = value;
            }
        }
        
        /// <remarks/>
        public Quantity Pieces {
            get {
                return this.piecesField;
            }
            set {
                this.piecesField = value;
            }
        }
        
        /// <remarks/>
        public Quantity Rejects {
            get {
                return this.rejectsField;
            }
            set {
                this.rejectsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsAutoBackFlushLabor {
            get {
                return this.isAutoBackFlushLaborField;
            }
            set {
                this.isAutoBackFlushLaborField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsAutoBackFlushMachine {
            get {
                return this.isAutoBackFlushMachineField;
            }
            set {
                this.isAutoBackFlushMachineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? NumberOfMachines {
            get {
                return this.numberOfMachinesField;
            }
            set {
                this.numberOfMachinesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsQualityAssuranceNeeded {
            get {
                return this.isQualityAssuranceNeededField;
            }
            set {
                this.isQualityAssuranceNeededField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public int? POOffsetDays {
            get {
                return this.pOOffsetDaysField;
            }
            set {
                this.pOOffsetDaysField = value;
            }
        }
        
        /// <remarks/>
        public Quantity WIPOutputPerMOStartQty {
            get {
                return this.wIPOutputPerMOStartQtyField;
            }
            set {
                this.wIPOutputPerMOStartQtyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsPhantomItem {
            get {
                return this.isPhantomItemField;
            }
            set {
                this.isPhantomItemField = value;
            }
        }
        
        /// <remarks/>
        public ManufacturingOrderServiceItem ServiceItem {
            get {
                return this.serviceItemField;
            }
            set {
                this.serviceItemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public bool? IsDone {
            get {
                return this.isDoneField;
            }
            set {
                this.isDoneField = value;
            }
        }
    }
}
