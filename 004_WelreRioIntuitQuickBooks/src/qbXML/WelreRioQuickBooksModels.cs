namespace WelreRio.Intuit.QuickBooks.qbXML {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AgingReportQueryRqType {
        
        private AgingReportType agingReportTypeField;
        
        private string displayReportField;
        
        private object itemField;
        
        private ReportAccountFilter reportAccountFilterField;
        
        private ReportEntityFilter reportEntityFilterField;
        
        private ReportItemFilter reportItemFilterField;
        
        private ReportClassFilter reportClassFilterField;
        
        private TxnTypeFilter[] reportTxnTypeFilterField;
        
        private object item1Field;
        
        private ReportDetailLevelFilter reportDetailLevelFilterField;
        
        private bool reportDetailLevelFilterFieldSpecified;
        
        private ReportPostingStatusFilter reportPostingStatusFilterField;
        
        private bool reportPostingStatusFilterFieldSpecified;
        
        private IncludeColumn[] includeColumnField;
        
        private IncludeAccounts includeAccountsField;
        
        private bool includeAccountsFieldSpecified;
        
        private ReportAgingAsOf reportAgingAsOfField;
        
        private bool reportAgingAsOfFieldSpecified;
        
        private string requestIDField;
        
        public AgingReportQueryRqType() {
            this.reportDetailLevelFilterField = ReportDetailLevelFilter.All;
            this.reportAgingAsOfField = ReportAgingAsOf.ReportEndDate;
        }
        
        /// <remarks/>
        public AgingReportType AgingReportType {
            get {
                return this.agingReportTypeField;
            }
            set {
                this.agingReportTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayReport {
            get {
                return this.displayReportField;
            }
            set {
                this.displayReportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportDateMacro", typeof(ReportDateMacro))]
        [System.Xml.Serialization.XmlElementAttribute("ReportPeriod", typeof(ReportPeriod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ReportAccountFilter ReportAccountFilter {
            get {
                return this.reportAccountFilterField;
            }
            set {
                this.reportAccountFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportEntityFilter ReportEntityFilter {
            get {
                return this.reportEntityFilterField;
            }
            set {
                this.reportEntityFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportItemFilter ReportItemFilter {
            get {
                return this.reportItemFilterField;
            }
            set {
                this.reportItemFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportClassFilter ReportClassFilter {
            get {
                return this.reportClassFilterField;
            }
            set {
                this.reportClassFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TxnTypeFilter", IsNullable=false)]
        public TxnTypeFilter[] ReportTxnTypeFilter {
            get {
                return this.reportTxnTypeFilterField;
            }
            set {
                this.reportTxnTypeFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeFilter", typeof(ReportModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeMacro", typeof(ReportModifiedDateRangeMacro))]
        public object Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
            }
        }
        
        /// <remarks/>
        public ReportDetailLevelFilter ReportDetailLevelFilter {
            get {
                return this.reportDetailLevelFilterField;
            }
            set {
                this.reportDetailLevelFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportDetailLevelFilterSpecified {
            get {
                return this.reportDetailLevelFilterFieldSpecified;
            }
            set {
                this.reportDetailLevelFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReportPostingStatusFilter ReportPostingStatusFilter {
            get {
                return this.reportPostingStatusFilterField;
            }
            set {
                this.reportPostingStatusFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportPostingStatusFilterSpecified {
            get {
                return this.reportPostingStatusFilterFieldSpecified;
            }
            set {
                this.reportPostingStatusFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IncludeColumn")]
        public IncludeColumn[] IncludeColumn {
            get {
                return this.includeColumnField;
            }
            set {
                this.includeColumnField = value;
            }
        }
        
        /// <remarks/>
        public IncludeAccounts IncludeAccounts {
            get {
                return this.includeAccountsField;
            }
            set {
                this.includeAccountsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeAccountsSpecified {
            get {
                return this.includeAccountsFieldSpecified;
            }
            set {
                this.includeAccountsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReportAgingAsOf ReportAgingAsOf {
            get {
                return this.reportAgingAsOfField;
            }
            set {
                this.reportAgingAsOfField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportAgingAsOfSpecified {
            get {
                return this.reportAgingAsOfFieldSpecified;
            }
            set {
                this.reportAgingAsOfFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TimeReportQueryRqType {
        
        private TimeReportType timeReportTypeField;
        
        private string displayReportField;
        
        private object itemField;
        
        private ReportEntityFilter reportEntityFilterField;
        
        private ReportItemFilter reportItemFilterField;
        
        private ReportClassFilter reportClassFilterField;
        
        private SummarizeColumnsBy summarizeColumnsByField;
        
        private bool summarizeColumnsByFieldSpecified;
        
        private IncludeColumn[] includeColumnField;
        
        private string includeSubcolumnsField;
        
        private ReportCalendar reportCalendarField;
        
        private bool reportCalendarFieldSpecified;
        
        private ReturnRows returnRowsField;
        
        private bool returnRowsFieldSpecified;
        
        private ReturnColumns returnColumnsField;
        
        private bool returnColumnsFieldSpecified;
        
        private string requestIDField;
        
        /// <remarks/>
        public TimeReportType TimeReportType {
            get {
                return this.timeReportTypeField;
            }
            set {
                this.timeReportTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayReport {
            get {
                return this.displayReportField;
            }
            set {
                this.displayReportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportDateMacro", typeof(ReportDateMacro))]
        [System.Xml.Serialization.XmlElementAttribute("ReportPeriod", typeof(ReportPeriod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ReportEntityFilter ReportEntityFilter {
            get {
                return this.reportEntityFilterField;
            }
            set {
                this.reportEntityFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportItemFilter ReportItemFilter {
            get {
                return this.reportItemFilterField;
            }
            set {
                this.reportItemFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportClassFilter ReportClassFilter {
            get {
                return this.reportClassFilterField;
            }
            set {
                this.reportClassFilterField = value;
            }
        }
        
        /// <remarks/>
        public SummarizeColumnsBy SummarizeColumnsBy {
            get {
                return this.summarizeColumnsByField;
            }
            set {
                this.summarizeColumnsByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SummarizeColumnsBySpecified {
            get {
                return this.summarizeColumnsByFieldSpecified;
            }
            set {
                this.summarizeColumnsByFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IncludeColumn")]
        public IncludeColumn[] IncludeColumn {
            get {
                return this.includeColumnField;
            }
            set {
                this.includeColumnField = value;
            }
        }
        
        /// <remarks/>
        public string IncludeSubcolumns {
            get {
                return this.includeSubcolumnsField;
            }
            set {
                this.includeSubcolumnsField = value;
            }
        }
        
        /// <remarks/>
        public ReportCalendar ReportCalendar {
            get {
                return this.reportCalendarField;
            }
            set {
                this.reportCalendarField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportCalendarSpecified {
            get {
                return this.reportCalendarFieldSpecified;
            }
            set {
                this.reportCalendarFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReturnRows ReturnRows {
            get {
                return this.returnRowsField;
            }
            set {
                this.returnRowsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnRowsSpecified {
            get {
                return this.returnRowsFieldSpecified;
            }
            set {
                this.returnRowsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReturnColumns ReturnColumns {
            get {
                return this.returnColumnsField;
            }
            set {
                this.returnColumnsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnColumnsSpecified {
            get {
                return this.returnColumnsFieldSpecified;
            }
            set {
                this.returnColumnsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class JobReportQueryRqType {
        
        private JobReportType jobReportTypeField;
        
        private string displayReportField;
        
        private object itemField;
        
        private ReportAccountFilter reportAccountFilterField;
        
        private ReportEntityFilter reportEntityFilterField;
        
        private ReportItemFilter reportItemFilterField;
        
        private ReportClassFilter reportClassFilterField;
        
        private TxnTypeFilter[] reportTxnTypeFilterField;
        
        private object item1Field;
        
        private ReportDetailLevelFilter reportDetailLevelFilterField;
        
        private bool reportDetailLevelFilterFieldSpecified;
        
        private ReportPostingStatusFilter reportPostingStatusFilterField;
        
        private bool reportPostingStatusFilterFieldSpecified;
        
        private SummarizeColumnsBy summarizeColumnsByField;
        
        private bool summarizeColumnsByFieldSpecified;
        
        private string includeSubcolumnsField;
        
        private string requestIDField;

        /// <remarks/>
        public JobReportQueryRqType()
        {
            this.reportDetailLevelFilterField = ReportDetailLevelFilter.All;
        }
        
        /// <remarks/>
        public JobReportType JobReportType {
            get {
                return this.jobReportTypeField;
            }
            set {
                this.jobReportTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayReport {
            get {
                return this.displayReportField;
            }
            set {
                this.displayReportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportDateMacro", typeof(ReportDateMacro))]
        [System.Xml.Serialization.XmlElementAttribute("ReportPeriod", typeof(ReportPeriod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ReportAccountFilter ReportAccountFilter {
            get {
                return this.reportAccountFilterField;
            }
            set {
                this.reportAccountFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportEntityFilter ReportEntityFilter {
            get {
                return this.reportEntityFilterField;
            }
            set {
                this.reportEntityFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportItemFilter ReportItemFilter {
            get {
                return this.reportItemFilterField;
            }
            set {
                this.reportItemFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportClassFilter ReportClassFilter {
            get {
                return this.reportClassFilterField;
            }
            set {
                this.reportClassFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TxnTypeFilter", IsNullable=false)]
        public TxnTypeFilter[] ReportTxnTypeFilter {
            get {
                return this.reportTxnTypeFilterField;
            }
            set {
                this.reportTxnTypeFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeFilter", typeof(ReportModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeMacro", typeof(ReportModifiedDateRangeMacro))]
        public object Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
            }
        }
        
        /// <remarks/>
        public ReportDetailLevelFilter ReportDetailLevelFilter {
            get {
                return this.reportDetailLevelFilterField;
            }
            set {
                this.reportDetailLevelFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportDetailLevelFilterSpecified {
            get {
                return this.reportDetailLevelFilterFieldSpecified;
            }
            set {
                this.reportDetailLevelFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReportPostingStatusFilter ReportPostingStatusFilter {
            get {
                return this.reportPostingStatusFilterField;
            }
            set {
                this.reportPostingStatusFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportPostingStatusFilterSpecified {
            get {
                return this.reportPostingStatusFilterFieldSpecified;
            }
            set {
                this.reportPostingStatusFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public SummarizeColumnsBy SummarizeColumnsBy {
            get {
                return this.summarizeColumnsByField;
            }
            set {
                this.summarizeColumnsByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SummarizeColumnsBySpecified {
            get {
                return this.summarizeColumnsByFieldSpecified;
            }
            set {
                this.summarizeColumnsByFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string IncludeSubcolumns {
            get {
                return this.includeSubcolumnsField;
            }
            set {
                this.includeSubcolumnsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GeneralSummaryReportQueryRqType {
        
        private GeneralSummaryReportType generalSummaryReportTypeField;
        
        private string displayReportField;
        
        private object itemField;
        
        private ReportAccountFilter reportAccountFilterField;
        
        private ReportEntityFilter reportEntityFilterField;
        
        private ReportItemFilter reportItemFilterField;
        
        private ReportClassFilter reportClassFilterField;
        
        private TxnTypeFilter[] reportTxnTypeFilterField;
        
        private object item1Field;
        
        private ReportDetailLevelFilter reportDetailLevelFilterField;
        
        private bool reportDetailLevelFilterFieldSpecified;
        
        private ReportPostingStatusFilter reportPostingStatusFilterField;
        
        private bool reportPostingStatusFilterFieldSpecified;
        
        private SummarizeColumnsBy summarizeColumnsByField;
        
        private bool summarizeColumnsByFieldSpecified;
        
        private string includeSubcolumnsField;
        
        private ReportCalendar reportCalendarField;
        
        private bool reportCalendarFieldSpecified;
        
        private ReturnRows returnRowsField;
        
        private bool returnRowsFieldSpecified;
        
        private ReturnColumns returnColumnsField;
        
        private bool returnColumnsFieldSpecified;
        
        private ReportBasis reportBasisField;
        
        private bool reportBasisFieldSpecified;
        
        private string requestIDField;
        
        public GeneralSummaryReportQueryRqType() {
            this.reportDetailLevelFilterField = ReportDetailLevelFilter.All;
            this.reportBasisField = ReportBasis.None;
        }
        
        /// <remarks/>
        public GeneralSummaryReportType GeneralSummaryReportType {
            get {
                return this.generalSummaryReportTypeField;
            }
            set {
                this.generalSummaryReportTypeField = value;
            }
        }
        
        /// <remarks/>
        public string DisplayReport {
            get {
                return this.displayReportField;
            }
            set {
                this.displayReportField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportDateMacro", typeof(ReportDateMacro))]
        [System.Xml.Serialization.XmlElementAttribute("ReportPeriod", typeof(ReportPeriod))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public ReportAccountFilter ReportAccountFilter {
            get {
                return this.reportAccountFilterField;
            }
            set {
                this.reportAccountFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportEntityFilter ReportEntityFilter {
            get {
                return this.reportEntityFilterField;
            }
            set {
                this.reportEntityFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportItemFilter ReportItemFilter {
            get {
                return this.reportItemFilterField;
            }
            set {
                this.reportItemFilterField = value;
            }
        }
        
        /// <remarks/>
        public ReportClassFilter ReportClassFilter {
            get {
                return this.reportClassFilterField;
            }
            set {
                this.reportClassFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TxnTypeFilter", IsNullable=false)]
        public TxnTypeFilter[] ReportTxnTypeFilter {
            get {
                return this.reportTxnTypeFilterField;
            }
            set {
                this.reportTxnTypeFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeFilter", typeof(ReportModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ReportModifiedDateRangeMacro", typeof(ReportModifiedDateRangeMacro))]
        public object Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
            }
        }
        
        /// <remarks/>
        public ReportDetailLevelFilter ReportDetailLevelFilter {
            get {
                return this.reportDetailLevelFilterField;
            }
            set {
                this.reportDetailLevelFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportDetailLevelFilterSpecified {
            get {
                return this.reportDetailLevelFilterFieldSpecified;
            }
            set {
                this.reportDetailLevelFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReportPostingStatusFilter ReportPostingStatusFilter {
            get {
                return this.reportPostingStatusFilterField;
            }
            set {
                this.reportPostingStatusFilterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportPostingStatusFilterSpecified {
            get {
                return this.reportPostingStatusFilterFieldSpecified;
            }
            set {
                this.reportPostingStatusFilterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public SummarizeColumnsBy SummarizeColumnsBy {
            get {
                return this.summarizeColumnsByField;
            }
            set {
                this.summarizeColumnsByField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SummarizeColumnsBySpecified {
            get {
                return this.summarizeColumnsByFieldSpecified;
            }
            set {
                this.summarizeColumnsByFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string IncludeSubcolumns {
            get {
                return this.includeSubcolumnsField;
            }
            set {
                this.includeSubcolumnsField = value;
            }
        }
        
        /// <remarks/>
        public ReportCalendar ReportCalendar {
            get {
                return this.reportCalendarField;
            }
            set {
                this.reportCalendarField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportCalendarSpecified {
            get {
                return this.reportCalendarFieldSpecified;
            }
            set {
                this.reportCalendarFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReturnRows ReturnRows {
            get {
                return this.returnRowsField;
            }
            set {
                this.returnRowsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnRowsSpecified {
            get {
                return this.returnRowsFieldSpecified;
            }
            set {
                this.returnRowsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReturnColumns ReturnColumns {
            get {
                return this.returnColumnsField;
            }
            set {
                this.returnColumnsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnColumnsSpecified {
            get {
                return this.returnColumnsFieldSpecified;
            }
            set {
                this.returnColumnsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ReportBasis ReportBasis {
            get {
                return this.reportBasisField;
            }
            set {
                this.reportBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportBasisSpecified {
            get {
                return this.reportBasisFieldSpecified;
            }
            set {
                this.reportBasisFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TransferQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType99[] itemsElementNameField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        private TransferQueryRqTypeMetaData metaDataField;
        
        private TransferQueryRqTypeIterator iteratorField;
        
        private bool iteratorFieldSpecified;
        
        private string iteratorIDField;
        
        public TransferQueryRqType() {
            this.metaDataField = TransferQueryRqTypeMetaData.NoMetaData;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("ModifiedDateRangeFilter", typeof(ModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDateRangeFilter", typeof(TxnDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnID", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType99[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TransferQueryRqTypeMetaData.NoMetaData)]
        public TransferQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TransferQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TransferModRqType {
        
        private TransferMod transferModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        /// <remarks/>
        public TransferMod TransferMod {
            get {
                return this.transferModField;
            }
            set {
                this.transferModField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TransferMod {
        
        private string txnIDField;
        
        private string editSequenceField;
        
        private string txnDateField;
        
        private TransferFromAccountRef transferFromAccountRefField;
        
        private TransferToAccountRef transferToAccountRefField;
        
        private ClassRef classRefField;
        
        private string amountField;
        
        private string memoField;
        
        /// <remarks/>
        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        /// <remarks/>
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        /// <remarks/>
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        /// <remarks/>
        public TransferFromAccountRef TransferFromAccountRef {
            get {
                return this.transferFromAccountRefField;
            }
            set {
                this.transferFromAccountRefField = value;
            }
        }
        
        /// <remarks/>
        public TransferToAccountRef TransferToAccountRef {
            get {
                return this.transferToAccountRefField;
            }
            set {
                this.transferToAccountRefField = value;
            }
        }
        
        /// <remarks/>
        public ClassRef ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        /// <remarks/>
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        /// <remarks/>
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TransferAddRqType {
        
        private TransferAdd transferAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        /// <remarks/>
        public TransferAdd TransferAdd {
            get {
                return this.transferAddField;
            }
            set {
                this.transferAddField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
}
