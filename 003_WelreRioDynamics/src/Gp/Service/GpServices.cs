namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class ManufacturingOrderPickListItem {
        
        private Quantity currentReturnToStockQtyField;
        
        private ManufacturingOrderDocumentKey manufacturingOrderDocumentKeyField;
        
        private System.Nullable<int> sequenceField;
        
        private System.Nullable<ManufacturingOrderStatus> orderStatusField;
        
        private ItemKey parentPartNumberField;
        
        private ItemKey itemKeyField;
        
        private System.Nullable<int> positionNumberField;
        
        private string routingNameField;
        
        private string routingSequenceField;
        
        private MoneyAmount mRPAmountField;
        
        private MoneyAmount mRPAmount2Field;
        
        private Quantity suggestedQtyField;
        
        private System.Nullable<System.DateTime> dateResourcePlanIssuedField;
        
        private System.Nullable<System.DateTime> dateAllocatedField;
        
        private string workCenterField;
        
        private VendorKey vendorKeyField;
        
        private string vendorNameField;
        
        private System.Nullable<bool> isBackFlushedField;
        
        private System.Nullable<bool> isBackOrderedField;
        
        private System.Nullable<bool> isAlternateItemField;
        
        private ItemKey alternateItemForField;
        
        private System.Nullable<int> alternateItemSequenceField;
        
        private System.Nullable<bool> isSubAssemblyItemField;
        
        private ItemKey subAssemblyItemForField;
        
        private System.Nullable<int> subAssemblyItemSequenceField;
        
        private System.Nullable<bool> isBOMApprovedField;
        
        private System.Nullable<bool> isBOMSingleLotField;
        
        private string locationField;
        
        private System.Nullable<bool> isAllocatedField;
        
        private System.Nullable<bool> isIssuedField;
        
        private System.Nullable<bool> isFloorStockField;
        
        private System.Nullable<bool> isResourcePlanCalculatedField;
        
        private System.Nullable<bool> isPhantomItemField;
        
        private System.Nullable<System.DateTime> lastModifiedDateField;
        
        private string allocatedByField;
        
        private string issuedByField;
        
        private MoneyAmount refillCostField;
        
        private Quantity returnToStockQtyField;
        
        private Quantity scrappedQtyField;
        
        private Quantity actualConsumedQtyField;
        
        private PurchaseTransactionLineKey pOLineField;
        
        private Quantity allowedQtyField;
        
        private Quantity currentConsumedQtyField;
        
        private Quantity currentScrappedQtyField;
        
        private System.Nullable<bool> isOptionedItemField;
        
        private MoneyAmount markdownAmtField;
        
        private System.Nullable<BOMCategory> bOMCategoryField;
        
        private string bOMNameField;
        
        private string promotionField;
        
        private System.Nullable<bool> isActualConsumedCheckedField;
        
        private System.Nullable<System.DateTime> dateRequiredField;
        
        private string uofMField;
        
        private Quantity allocatedQtyField;
        
        private MoneyAmount unitCostField;
        
        private System.Nullable<int> nonInventoryCreditIndexField;
        
        private Quantity baseUOMQtyField;
        
        private Quantity issuedQtyField;
        
        private Quantity backFlushedQtyField;
        
        private string nonInventoryItemDescriptionField;
        
        private System.Nullable<int> linkToSequenceField;
        
        private Quantity fixedQtyField;
        
        private System.Nullable<decimal> leadTimeOffsetField;
        
        private System.Nullable<decimal> offsetFromField;
        
        private string bOMUserDef1Field;
        
        private string bOMUserDef2Field;
        
        private Quantity explodedQtyField;
        
        private string manufacturingNoteField;
        
        private System.Nullable<int> bOMSequenceField;
        
        private System.Nullable<int> positionNumber2Field;
        
        /// <remarks/>
        public Quantity CurrentReturnToStockQty {
            get {
                return this.currentReturnToStockQtyField;
            }
            set {
                this.currentReturnToStockQtyField = value;
            }
        }
        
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
        public System.Nullable<int> Sequence {
            get {
                return this.sequenceField;
            }
            set {
                this.sequenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ManufacturingOrderStatus> OrderStatus {
            get {
                return this.orderStatusField;
            }
            set {
                this.orderStatusField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ParentPartNumber {
            get {
                return this.parentPartNumberField;
            }
            set {
                this.parentPartNumberField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> PositionNumber {
            get {
                return this.positionNumberField;
            }
            set {
                this.positionNumberField = value;
            }
        }
        
        /// <remarks/>
        public string RoutingName {
            get {
                return this.routingNameField;
            }
            set {
                this.routingNameField = value;
            }
        }
        
        /// <remarks/>
        public string RoutingSequence {
            get {
                return this.routingSequenceField;
            }
            set {
                this.routingSequenceField = value;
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
        public MoneyAmount MRPAmount2 {
            get {
                return this.mRPAmount2Field;
            }
            set {
                this.mRPAmount2Field = value;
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
        public System.Nullable<System.DateTime> DateResourcePlanIssued {
            get {
                return this.dateResourcePlanIssuedField;
            }
            set {
                this.dateResourcePlanIssuedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateAllocated {
            get {
                return this.dateAllocatedField;
            }
            set {
                this.dateAllocatedField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBackFlushed {
            get {
                return this.isBackFlushedField;
            }
            set {
                this.isBackFlushedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBackOrdered {
            get {
                return this.isBackOrderedField;
            }
            set {
                this.isBackOrderedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsAlternateItem {
            get {
                return this.isAlternateItemField;
            }
            set {
                this.isAlternateItemField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey AlternateItemFor {
            get {
                return this.alternateItemForField;
            }
            set {
                this.alternateItemForField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> AlternateItemSequence {
            get {
                return this.alternateItemSequenceField;
            }
            set {
                this.alternateItemSequenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsSubAssemblyItem {
            get {
                return this.isSubAssemblyItemField;
            }
            set {
                this.isSubAssemblyItemField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey SubAssemblyItemFor {
            get {
                return this.subAssemblyItemForField;
            }
            set {
                this.subAssemblyItemForField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> SubAssemblyItemSequence {
            get {
                return this.subAssemblyItemSequenceField;
            }
            set {
                this.subAssemblyItemSequenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBOMApproved {
            get {
                return this.isBOMApprovedField;
            }
            set {
                this.isBOMApprovedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsBOMSingleLot {
            get {
                return this.isBOMSingleLotField;
            }
            set {
                this.isBOMSingleLotField = value;
            }
        }
        
        /// <remarks/>
        public string Location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsAllocated {
            get {
                return this.isAllocatedField;
            }
            set {
                this.isAllocatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsIssued {
            get {
                return this.isIssuedField;
            }
            set {
                this.isIssuedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsFloorStock {
            get {
                return this.isFloorStockField;
            }
            set {
                this.isFloorStockField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsResourcePlanCalculated {
            get {
                return this.isResourcePlanCalculatedField;
            }
            set {
                this.isResourcePlanCalculatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPhantomItem {
            get {
                return this.isPhantomItemField;
            }
            set {
                this.isPhantomItemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> LastModifiedDate {
            get {
                return this.lastModifiedDateField;
            }
            set {
                this.lastModifiedDateField = value;
            }
        }
        
        /// <remarks/>
        public string AllocatedBy {
            get {
                return this.allocatedByField;
            }
            set {
                this.allocatedByField = value;
            }
        }
        
        /// <remarks/>
        public string IssuedBy {
            get {
                return this.issuedByField;
            }
            set {
                this.issuedByField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount RefillCost {
            get {
                return this.refillCostField;
            }
            set {
                this.refillCostField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ReturnToStockQty {
            get {
                return this.returnToStockQtyField;
            }
            set {
                this.returnToStockQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ScrappedQty {
            get {
                return this.scrappedQtyField;
            }
            set {
                this.scrappedQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ActualConsumedQty {
            get {
                return this.actualConsumedQtyField;
            }
            set {
                this.actualConsumedQtyField = value;
            }
        }
        
        /// <remarks/>
        public PurchaseTransactionLineKey POLine {
            get {
                return this.pOLineField;
            }
            set {
                this.pOLineField = value;
            }
        }
        
        /// <remarks/>
        public Quantity AllowedQty {
            get {
                return this.allowedQtyField;
            }
            set {
                this.allowedQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity CurrentConsumedQty {
            get {
                return this.currentConsumedQtyField;
            }
            set {
                this.currentConsumedQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity CurrentScrappedQty {
            get {
                return this.currentScrappedQtyField;
            }
            set {
                this.currentScrappedQtyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsOptionedItem {
            get {
                return this.isOptionedItemField;
            }
            set {
                this.isOptionedItemField = value;
            }
        }
        
        /// <remarks/>
        public MoneyAmount MarkdownAmt {
            get {
                return this.markdownAmtField;
            }
            set {
                this.markdownAmtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<BOMCategory> BOMCategory {
            get {
                return this.bOMCategoryField;
            }
            set {
                this.bOMCategoryField = value;
            }
        }
        
        /// <remarks/>
        public string BOMName {
            get {
                return this.bOMNameField;
            }
            set {
                this.bOMNameField = value;
            }
        }
        
        /// <remarks/>
        public string Promotion {
            get {
                return this.promotionField;
            }
            set {
                this.promotionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsActualConsumedChecked {
            get {
                return this.isActualConsumedCheckedField;
            }
            set {
                this.isActualConsumedCheckedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateRequired {
            get {
                return this.dateRequiredField;
            }
            set {
                this.dateRequiredField = value;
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
        public Quantity AllocatedQty {
            get {
                return this.allocatedQtyField;
            }
            set {
                this.allocatedQtyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> NonInventoryCreditIndex {
            get {
                return this.nonInventoryCreditIndexField;
            }
            set {
                this.nonInventoryCreditIndexField = value;
            }
        }
        
        /// <remarks/>
        public Quantity BaseUOMQty {
            get {
                return this.baseUOMQtyField;
            }
            set {
                this.baseUOMQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity IssuedQty {
            get {
                return this.issuedQtyField;
            }
            set {
                this.issuedQtyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity BackFlushedQty {
            get {
                return this.backFlushedQtyField;
            }
            set {
                this.backFlushedQtyField = value;
            }
        }
        
        /// <remarks/>
        public string NonInventoryItemDescription {
            get {
                return this.nonInventoryItemDescriptionField;
            }
            set {
                this.nonInventoryItemDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> LinkToSequence {
            get {
                return this.linkToSequenceField;
            }
            set {
                this.linkToSequenceField = value;
            }
        }
        
        /// <remarks/>
        public Quantity FixedQty {
            get {
                return this.fixedQtyField;
            }
            set {
                this.fixedQtyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> LeadTimeOffset {
            get {
                return this.leadTimeOffsetField;
            }
            set {
                this.leadTimeOffsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> OffsetFrom {
            get {
                return this.offsetFromField;
            }
            set {
                this.offsetFromField = value;
            }
        }
        
        /// <remarks/>
        public string BOMUserDef1 {
            get {
                return this.bOMUserDef1Field;
            }
            set {
                this.bOMUserDef1Field = value;
            }
        }
        
        /// <remarks/>
        public string BOMUserDef2 {
            get {
                return this.bOMUserDef2Field;
            }
            set {
                this.bOMUserDef2Field = value;
            }
        }
        
        /// <remarks/>
        public Quantity ExplodedQty {
            get {
                return this.explodedQtyField;
            }
            set {
                this.explodedQtyField = value;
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
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> BOMSequence {
            get {
                return this.bOMSequenceField;
            }
            set {
                this.bOMSequenceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> PositionNumber2 {
            get {
                return this.positionNumber2Field;
            }
            set {
                this.positionNumber2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PlannedOrderItemExceptions {
        
        private System.Nullable<bool> hasException1Field;
        
        private System.Nullable<bool> hasException2Field;
        
        private System.Nullable<bool> hasException3Field;
        
        private System.Nullable<bool> hasException4Field;
        
        private System.Nullable<bool> hasException5Field;
        
        private System.Nullable<bool> hasException6Field;
        
        private System.Nullable<bool> hasException7Field;
        
        private System.Nullable<bool> hasException8Field;
        
        private System.Nullable<bool> hasException9Field;
        
        private System.Nullable<bool> hasException10Field;
        
        private System.Nullable<bool> hasException11Field;
        
        private System.Nullable<bool> hasException12Field;
        
        private System.Nullable<bool> hasException13Field;
        
        private System.Nullable<bool> hasException14Field;
        
        private System.Nullable<bool> hasException15Field;
        
        private System.Nullable<bool> hasException16Field;
        
        private System.Nullable<bool> hasException17Field;
        
        private System.Nullable<bool> hasException18Field;
        
        private System.Nullable<bool> hasException19Field;
        
        private System.Nullable<bool> hasException20Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException1 {
            get {
                return this.hasException1Field;
            }
            set {
                this.hasException1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException2 {
            get {
                return this.hasException2Field;
            }
            set {
                this.hasException2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException3 {
            get {
                return this.hasException3Field;
            }
            set {
                this.hasException3Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException4 {
            get {
                return this.hasException4Field;
            }
            set {
                this.hasException4Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException5 {
            get {
                return this.hasException5Field;
            }
            set {
                this.hasException5Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException6 {
            get {
                return this.hasException6Field;
            }
            set {
                this.hasException6Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException7 {
            get {
                return this.hasException7Field;
            }
            set {
                this.hasException7Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException8 {
            get {
                return this.hasException8Field;
            }
            set {
                this.hasException8Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException9 {
            get {
                return this.hasException9Field;
            }
            set {
                this.hasException9Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException10 {
            get {
                return this.hasException10Field;
            }
            set {
                this.hasException10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException11 {
            get {
                return this.hasException11Field;
            }
            set {
                this.hasException11Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException12 {
            get {
                return this.hasException12Field;
            }
            set {
                this.hasException12Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException13 {
            get {
                return this.hasException13Field;
            }
            set {
                this.hasException13Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException14 {
            get {
                return this.hasException14Field;
            }
            set {
                this.hasException14Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException15 {
            get {
                return this.hasException15Field;
            }
            set {
                this.hasException15Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException16 {
            get {
                return this.hasException16Field;
            }
            set {
                this.hasException16Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException17 {
            get {
                return this.hasException17Field;
            }
            set {
                this.hasException17Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException18 {
            get {
                return this.hasException18Field;
            }
            set {
                this.hasException18Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException19 {
            get {
                return this.hasException19Field;
            }
            set {
                this.hasException19Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> HasException20 {
            get {
                return this.hasException20Field;
            }
            set {
                this.hasException20Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PlannedOrderItem {
        
        private Quantity requiredByOpenMOField;
        
        private System.Nullable<System.DateTime> dueDateField;
        
        private ItemKey itemKeyField;
        
        private WarehouseKey locationKeyField;
        
        private PlannedOrderKey plannedOrderKeyField;
        
        private System.Nullable<PlannedOrderMRPType> mRPTypeField;
        
        private System.Nullable<PlannedOrderParentMRPType> mRPParentTypeField;
        
        private System.Nullable<int> sequenceNumberField;
        
        private string phantomParentField;
        
        private System.Nullable<PlannedOrderItemStatus> statusField;
        
        private string statusDescriptionField;
        
        private Quantity allocatedByOpenMOField;
        
        private Quantity allocatedByReleasedMOField;
        
        private Quantity consumedByOpenMOField;
        
        private Quantity consumedByReleasedMOField;
        
        private Quantity requiredByReleasedMOField;
        
        private System.Nullable<bool> moveInField;
        
        private System.Nullable<bool> moveOutField;
        
        private System.Nullable<System.DateTime> originalDueDateField;
        
        private System.Nullable<bool> canceledField;
        
        private PlannedOrderItemExceptions exceptionsField;
        
        /// <remarks/>
        public Quantity RequiredByOpenMO {
            get {
                return this.requiredByOpenMOField;
            }
            set {
                this.requiredByOpenMOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DueDate {
            get {
                return this.dueDateField;
            }
            set {
                this.dueDateField = value;
            }
        }
        
        /// <remarks/>
        public ItemKey ItemKey {
            get {
                return this.itemKeyField;
            }
            set {
                this.itemKeyField = value;
            }
        }
        
        /// <remarks/>
        public WarehouseKey LocationKey {
            get {
                return this.locationKeyField;
            }
            set {
                this.locationKeyField = value;
            }
        }
        
        /// <remarks/>
        public PlannedOrderKey PlannedOrderKey {
            get {
                return this.plannedOrderKeyField;
            }
            set {
                this.plannedOrderKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PlannedOrderMRPType> MRPType {
            get {
                return this.mRPTypeField;
            }
            set {
                this.mRPTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PlannedOrderParentMRPType> MRPParentType {
            get {
                return this.mRPParentTypeField;
            }
            set {
                this.mRPParentTypeField = value;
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
        public string PhantomParent {
            get {
                return this.phantomParentField;
            }
            set {
                this.phantomParentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<PlannedOrderItemStatus> Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        public string StatusDescription {
            get {
                return this.statusDescriptionField;
            }
            set {
                this.statusDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public Quantity AllocatedByOpenMO {
            get {
                return this.allocatedByOpenMOField;
            }
            set {
                this.allocatedByOpenMOField = value;
            }
        }
        
        /// <remarks/>
        public Quantity AllocatedByReleasedMO {
            get {
                return this.allocatedByReleasedMOField;
            }
            set {
                this.allocatedByReleasedMOField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ConsumedByOpenMO {
            get {
                return this.consumedByOpenMOField;
            }
            set {
                this.consumedByOpenMOField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ConsumedByReleasedMO {
            get {
                return this.consumedByReleasedMOField;
            }
            set {
                this.consumedByReleasedMOField = value;
            }
        }
        
        /// <remarks/>
        public Quantity RequiredByReleasedMO {
            get {
                return this.requiredByReleasedMOField;
            }
            set {
                this.requiredByReleasedMOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MoveIn {
            get {
                return this.moveInField;
            }
            set {
                this.moveInField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MoveOut {
            get {
                return this.moveOutField;
            }
            set {
                this.moveOutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> OriginalDueDate {
            get {
                return this.originalDueDateField;
            }
            set {
                this.originalDueDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Canceled {
            get {
                return this.canceledField;
            }
            set {
                this.canceledField = value;
            }
        }
        
        /// <remarks/>
        public PlannedOrderItemExceptions Exceptions {
            get {
                return this.exceptionsField;
            }
            set {
                this.exceptionsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class Planning {
        
        private System.Nullable<OrderPolicy> orderPolicyField;
        
        private Quantity fixedOrderQuantityField;
        
        private Quantity orderPointQuantityField;
        
        private Quantity orderUpToLevelQuantityField;
        
        private System.Nullable<ReplenishmentMethod> replenishmentMethodField;
        
        private Percent shrinkageFactorField;
        
        private System.Nullable<decimal> purchasingLeadTimeField;
        
        private System.Nullable<decimal> manufacturingLeadTimeField;
        
        private System.Nullable<short> timeFenceField;
        
        private Quantity minimumOrderQuantityField;
        
        private Quantity maximumOrderQuantityField;
        
        private Quantity orderMultipleQuantityField;
        
        private Quantity reorderVarianceQuantityField;
        
        private Quantity safetyStockQuantityField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<OrderPolicy> OrderPolicy {
            get {
                return this.orderPolicyField;
            }
            set {
                this.orderPolicyField = value;
            }
        }
        
        /// <remarks/>
        public Quantity FixedOrderQuantity {
            get {
                return this.fixedOrderQuantityField;
            }
            set {
                this.fixedOrderQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity OrderPointQuantity {
            get {
                return this.orderPointQuantityField;
            }
            set {
                this.orderPointQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity OrderUpToLevelQuantity {
            get {
                return this.orderUpToLevelQuantityField;
            }
            set {
                this.orderUpToLevelQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<ReplenishmentMethod> ReplenishmentMethod {
            get {
                return this.replenishmentMethodField;
            }
            set {
                this.replenishmentMethodField = value;
            }
        }
        
        /// <remarks/>
        public Percent ShrinkageFactor {
            get {
                return this.shrinkageFactorField;
            }
            set {
                this.shrinkageFactorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> PurchasingLeadTime {
            get {
                return this.purchasingLeadTimeField;
            }
            set {
                this.purchasingLeadTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> ManufacturingLeadTime {
            get {
                return this.manufacturingLeadTimeField;
            }
            set {
                this.manufacturingLeadTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<short> TimeFence {
            get {
                return this.timeFenceField;
            }
            set {
                this.timeFenceField = value;
            }
        }
        
        /// <remarks/>
        public Quantity MinimumOrderQuantity {
            get {
                return this.minimumOrderQuantityField;
            }
            set {
                this.minimumOrderQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity MaximumOrderQuantity {
            get {
                return this.maximumOrderQuantityField;
            }
            set {
                this.maximumOrderQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity OrderMultipleQuantity {
            get {
                return this.orderMultipleQuantityField;
            }
            set {
                this.orderMultipleQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity ReorderVarianceQuantity {
            get {
                return this.reorderVarianceQuantityField;
            }
            set {
                this.reorderVarianceQuantityField = value;
            }
        }
        
        /// <remarks/>
        public Quantity SafetyStockQuantity {
            get {
                return this.safetyStockQuantityField;
            }
            set {
                this.safetyStockQuantityField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PricingDetailPrice {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Percent", typeof(Percent))]
        [System.Xml.Serialization.XmlElementAttribute("Amount", typeof(MoneyAmount))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
