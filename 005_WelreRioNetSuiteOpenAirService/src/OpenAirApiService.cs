namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTerm))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaModule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaFieldAttribute))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaDate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaWorkspaceuser))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaWorkspacelink))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaWorkspace))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaWorkscheduleWorkhour))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaViewfilterrule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaViewfilter))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaVendor))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaUserWorkschedule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaUserLocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaUser))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaUprate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTodo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTimetype))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTimesheet))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTimecard))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTicket))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTaxRate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTaxLocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTaskTimecard))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTaskAdjustment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTask))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTargetUtilization))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTagGroupAttribute))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaTagGroup))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSwitch))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSummaryView))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSlipstage))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSlipProjection))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSlip))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaServerStatus))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSchedulerequest_item))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSchedulerequest))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaScheduleexception))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaSchedulebyday))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRole))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenue_recognition_transaction))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenue_recognition_rule_amount))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenue_recognition_rule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenueStage))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenueProjection))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRevenueContainer))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourcesearch))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourceprofile_type))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourceprofile))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourceRequestQueue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourceRequest))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaResourceAttachment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRequest_item))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaReport))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRepeat))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaReimbursement))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRatecard))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRateLimit))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaRateCardItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPurchaserequest))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPurchaser))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPurchaseorder))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPurchase_item))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProxy))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProposalblock))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProposal))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjecttaskassign))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjecttask_type))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjecttaskEstimate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjecttask))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectstage))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectlocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectgroup))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectbillingtransaction))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectbillingrule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectassign))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectPricing))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectBudgetTransaction))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectBudgetRule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectBudgetGroup))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProjectAssignmentProfile))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProject))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaProduct))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPreference))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPendingBooking))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPayrolltype))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPaymenttype))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPaymentterms))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaPayment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaNewsfeedMessage))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaNewsfeed))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaLoadedCost))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaLeave_accrual_transaction))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaLeave_accrual_rule_to_user))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaLeave_accrual_rule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaJobcode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaJobCodeUsed))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaItemToUserLocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssueStatus))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssueStage))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssueSource))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssueSeverity))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssueCategory))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaIssue))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaInvoiceLayout))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaInvoice))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaImportExport))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaHistoryNotes))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaHistory))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaHierarchyNode))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaHierarchy))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaFulfillment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaFormPermissionField))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaForexInput))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaFilterset))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaExpensePolicyItem))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaExpensePolicy))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEvent))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimatephase))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimatemarkup))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimatelabor))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimateexpense))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimateadjustment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEstimate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaError))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEnvelope))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaEntitytag))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaDepartment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaDealschedule))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaDealcontact))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaDeal))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustomerpo_to_project))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustomerpo))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustomerLocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustomer))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustomField))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCustField))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCurrencyrate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCurrency))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCosttype))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCostcenter))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCostcategory))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaContact))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCompany))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCcrate))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory_5))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory_4))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory_3))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory_2))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory_1))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaCategory))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBudgetAllocation))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBudget))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBooking_request))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBookingType))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBookingByDay))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBooking))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaBillingSplit))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAttributeset))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAttributeDescription))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAttribute))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAttachment))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaApprovalprocess))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaApprovalLine))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaApproval))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAgreement_to_project))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAgreement))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAddress))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaActualcost))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(oaAccountingPeriod))]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaBase {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaFieldAttribute : oaBase {
        
        private string nameField;
        
        private string valueField;
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaDate : oaBase {
        
        private string yearField;
        
        private string monthField;
        
        private string dayField;
        
        private string hourField;
        
        private string minuteField;
        
        private string secondField;
        
        /// <remarks/>
        public string year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
            }
        }
        
        /// <remarks/>
        public string month {
            get {
                return this.monthField;
            }
            set {
                this.monthField = value;
            }
        }
        
        /// <remarks/>
        public string day {
            get {
                return this.dayField;
            }
            set {
                this.dayField = value;
            }
        }
        
        /// <remarks/>
        public string hour {
            get {
                return this.hourField;
            }
            set {
                this.hourField = value;
            }
        }
        
        /// <remarks/>
        public string minute {
            get {
                return this.minuteField;
            }
            set {
                this.minuteField = value;
            }
        }
        
        /// <remarks/>
        public string second {
            get {
                return this.secondField;
            }
            set {
                this.secondField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaWorkspaceuser : oaBase {
        
        private string createdField;
        
        private string projectgroupidField;
        
        private string useridField;
        
        private string accessField;
        
        private string idField;
        
        private string updatedField;
        
        private string workspaceidField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string projectgroupid {
            get {
                return this.projectgroupidField;
            }
            set {
                this.projectgroupidField = value;
            }
        }
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string access {
            get {
                return this.accessField;
            }
            set {
                this.accessField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string workspaceid {
            get {
                return this.workspaceidField;
            }
            set {
                this.workspaceidField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaWorkspacelink : oaBase {
        
        private string externalField;
        
        private string descriptionField;
        
        private string createdField;
        
        private string recordidField;
        
        private string urlField;
        
        private string updatedField;
        
        private string idField;
        
        private string table_nameField;
        
        private string workspaceidField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string external {
            get {
                return this.externalField;
            }
            set {
                this.externalField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string recordid {
            get {
                return this.recordidField;
            }
            set {
                this.recordidField = value;
            }
        }
        
        /// <remarks/>
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string table_name {
            get {
                return this.table_nameField;
            }
            set {
                this.table_nameField = value;
            }
        }
        
        /// <remarks/>
        public string workspaceid {
            get {
                return this.workspaceidField;
            }
            set {
                this.workspaceidField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaWorkspace : oaBase {
        
        private string globalField;
        
        private string dateField;
        
        private string useridField;
        
        private string nameField;
        
        private string descriptionField;
        
        private string global_accessField;
        
        private string createdField;
        
        private string openField;
        
        private string notesField;
        
        private string idField;
        
        private string updatedField;
        
        private string allow_guestsField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string global {
            get {
                return this.globalField;
            }
            set {
                this.globalField = value;
            }
        }
        
        /// <remarks/>
        public string date {
            get {
                return this.dateField;
            }
            set {
                this.dateField = value;
            }
        }
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public string global_access {
            get {
                return this.global_accessField;
            }
            set {
                this.global_accessField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string open {
            get {
                return this.openField;
            }
            set {
                this.openField = value;
            }
        }
        
        /// <remarks/>
        public string notes {
            get {
                return this.notesField;
            }
            set {
                this.notesField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string allow_guests {
            get {
                return this.allow_guestsField;
            }
            set {
                this.allow_guestsField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaWorkscheduleWorkhour : oaBase {
        
        private string createdField;
        
        private string workhoursField;
        
        private string idField;
        
        private string workscheduleidField;
        
        private string workdayField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string workhours {
            get {
                return this.workhoursField;
            }
            set {
                this.workhoursField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string workscheduleid {
            get {
                return this.workscheduleidField;
            }
            set {
                this.workscheduleidField = value;
            }
        }
        
        /// <remarks/>
        public string workday {
            get {
                return this.workdayField;
            }
            set {
                this.workdayField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaViewfilterrule : oaBase {
        
        private string valueField;
        
        private string createdField;
        
        private string viewfilteridField;
        
        private string requiredField;
        
        private string updatedField;
        
        private string idField;
        
        private string typeField;
        
        private string conditionField;
        
        private string fieldField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string viewfilterid {
            get {
                return this.viewfilteridField;
            }
            set {
                this.viewfilteridField = value;
            }
        }
        
        /// <remarks/>
        public string required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public string condition {
            get {
                return this.conditionField;
            }
            set {
                this.conditionField = value;
            }
        }
        
        /// <remarks/>
        public string field {
            get {
                return this.fieldField;
            }
            set {
                this.fieldField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public partial class oaViewfilter : oaBase {
        
        private string useridField;
        
        private string nameField;
        
        private string limit_valuesField;
        
        private string createdField;
        
        private string fieldsField;
        
        private string actionField;
        
        private string match_allField;
        
        private string labelField;
        
        private string idField;
        
        private string updatedField;
        
        private oaBase[] attributesField;
        
        /// <remarks/>
        public string userid {
            get {
                return this.useridField;
            }
            set {
                this.useridField = value;
            }
        }
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string limit_values {
            get {
                return this.limit_valuesField;
            }
            set {
                this.limit_valuesField = value;
            }
        }
        
        /// <remarks/>
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        /// <remarks/>
        public string fields {
            get {
                return this.fieldsField;
            }
            set {
                this.fieldsField = value;
            }
        }
        
        /// <remarks/>
        public string action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        /// <remarks/>
        public string match_all {
            get {
                return this.match_allField;
            }
            set {
                this.match_allField = value;
            }
        }
        
        /// <remarks/>
        public string label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        /// <remarks/>
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        /// <remarks/>
        public oaBase[] attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
    }
}
