namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SecurityPrivilegeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class SecurityPrivilegeMetadata : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool CanBeBasicField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool CanBeDeepField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool CanBeGlobalField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool CanBeLocalField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private System.Guid PrivilegeIdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private PrivilegeType PrivilegeTypeField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeBasic {
            get {
                return this.CanBeBasicField;
            }
            set {
                if ((this.CanBeBasicField.Equals(value) != true)) {
                    this.CanBeBasicField = value;
                    this.RaisePropertyChanged("CanBeBasic");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeDeep {
            get {
                return this.CanBeDeepField;
            }
            set {
                if ((this.CanBeDeepField.Equals(value) != true)) {
                    this.CanBeDeepField = value;
                    this.RaisePropertyChanged("CanBeDeep");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeGlobal {
            get {
                return this.CanBeGlobalField;
            }
            set {
                if ((this.CanBeGlobalField.Equals(value) != true)) {
                    this.CanBeGlobalField = value;
                    this.RaisePropertyChanged("CanBeGlobal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanBeLocal {
            get {
                return this.CanBeLocalField;
            }
            set {
                if ((this.CanBeLocalField.Equals(value) != true)) {
                    this.CanBeLocalField = value;
                    this.RaisePropertyChanged("CanBeLocal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PrivilegeId {
            get {
                return this.PrivilegeIdField;
            }
            set {
                if ((this.PrivilegeIdField.Equals(value) != true)) {
                    this.PrivilegeIdField = value;
                    this.RaisePropertyChanged("PrivilegeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrivilegeType PrivilegeType {
            get {
                return this.PrivilegeTypeField;
            }
            set {
                if ((this.PrivilegeTypeField.Equals(value) != true)) {
                    this.PrivilegeTypeField = value;
                    this.RaisePropertyChanged("PrivilegeType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeTypeDisplayName", Namespace="http://schemas.microsoft.com/xrm/2013/Metadata")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class AttributeTypeDisplayName : ConstantsBase {
    }

    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StringFormatName", Namespace="http://schemas.microsoft.com/xrm/2013/Metadata")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class StringFormatName : ConstantsBase {
    }
    
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DateTimeBehavior", Namespace="http://schemas.microsoft.com/xrm/7.1/Metadata")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class DateTimeBehavior : ConstantsBase {
    }

    [System.Serializable()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="EntityReferenceCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="EntityReference")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class EntityReferenceCollection : System.Collections.Generic.List<WelreRio.Dynamics.Crm2011.OrganizationService.EntityReference> {
    }

    /// <summary>
    /// Base query class.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryBase", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WelreRio.Dynamics.Crm2011.OrganizationService.QueryExpression))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WelreRio.Dynamics.Crm2011.OrganizationService.FetchExpression))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WelreRio.Dynamics.Crm2011.OrganizationService.QueryByAttribute))]
    public class QueryBase : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Fetch expressions are query language expressions that use the CRM FetchXml
    /// 
    /// data manipulation language (XML DML).
    /// </summary>
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class FetchExpression : WelreRio.Dynamics.Crm2011.OrganizationService.QueryBase {
        
        [System.Runtime.Serialization.OptionalField()]
        private string QueryField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Query {
            get {
                return this.QueryField;
            }
            set {
                if ((object.ReferenceEquals(this.QueryField, value) != true)) {
                    this.QueryField = value;
                    this.RaisePropertyChanged("Query");
                }
            }
        }
    }
    
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrderExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class OrderExpression : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string AttributeNameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private OrderType OrderTypeField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeName {
            get {
                return this.AttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeNameField, value) != true)) {
                    this.AttributeNameField = value;
                    this.RaisePropertyChanged("AttributeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OrderType OrderType {
            get {
                return this.OrderTypeField;
            }
            set {
                if ((this.OrderTypeField.Equals(value) != true)) {
                    this.OrderTypeField = value;
                    this.RaisePropertyChanged("OrderType");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Paging information for queries.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PagingInfo", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PagingInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int CountField;
        
        [System.Runtime.Serialization.OptionalField()]
        private int PageNumberField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string PagingCookieField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool ReturnTotalRecordCountField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Count {
            get {
                return this.CountField;
            }
            set {
                if ((this.CountField.Equals(value) != true)) {
                    this.CountField = value;
                    this.RaisePropertyChanged("Count");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageNumber {
            get {
                return this.PageNumberField;
            }
            set {
                if ((this.PageNumberField.Equals(value) != true)) {
                    this.PageNumberField = value;
                    this.RaisePropertyChanged("PageNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PagingCookie {
            get {
                return this.PagingCookieField;
            }
            set {
                if ((object.ReferenceEquals(this.PagingCookieField, value) != true)) {
                    this.PagingCookieField = value;
                    this.RaisePropertyChanged("PagingCookie");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnTotalRecordCount {
            get {
                return this.ReturnTotalRecordCountField;
            }
            set {
                if ((this.ReturnTotalRecordCountField.Equals(value) != true)) {
                    this.ReturnTotalRecordCountField = value;
                    this.RaisePropertyChanged("ReturnTotalRecordCount");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Defines a combination of conditional expressions and filter operators
    /// 
    /// used in query classes.
    /// </summary>
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FilterExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class FilterExpression : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerialized()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalField()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.ConditionExpression[] ConditionsField;
        
        [System.Runtime.Serialization.OptionalField()]
        private LogicalOperator FilterOperatorField;
        
        [System.Runtime.Serialization.OptionalField()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.FilterExpression[] FiltersField;
        
        [System.Runtime.Serialization.OptionalField()]
        private bool IsQuickFindFilterField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [System.ComponentModel.Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.ConditionExpression[] Conditions {
            get {
                return this.ConditionsField;
            }
            set {
                if ((object.ReferenceEquals(this.ConditionsField, value) != true)) {
                    this.ConditionsField = value;
                    this.RaisePropertyChanged("Conditions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LogicalOperator FilterOperator {
            get {
                return this.FilterOperatorField;
            }
            set {
                if ((this.FilterOperatorField.Equals(value) != true)) {
                    this.FilterOperatorField = value;
                    this.RaisePropertyChanged("FilterOperator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.FilterExpression[] Filters {
            get {
                return this.FiltersField;
            }
            set {
                if ((object.ReferenceEquals(this.FiltersField, value) != true)) {
                    this.FiltersField = value;
                    this.RaisePropertyChanged("Filters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool IsQuickFindFilter {
            get {
                return this.IsQuickFindFilterField;
            }
            set {
                if ((this.IsQuickFindFilterField.Equals(value) != true)) {
                    this.IsQuickFindFilterField = value;
                    this.RaisePropertyChanged("IsQuickFindFilter");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler h = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler y;
                do {
                    y = h;
                    System.ComponentModel.PropertyChangedEventHandler t = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(y, value)));
                    h = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, t, y);
                }
                while ((object.ReferenceEquals(h, y) != true));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
