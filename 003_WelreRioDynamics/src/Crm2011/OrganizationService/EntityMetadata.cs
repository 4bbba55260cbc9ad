namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class EntityMetadata : MetadataBase {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ActivityTypeMaskField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AttributeMetadata[] AttributesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> AutoCreateAccessTeamsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> AutoRouteToOwnerQueueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanBeInManyToManyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanBePrimaryEntityInRelationshipField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanBeRelatedEntityInRelationshipField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanCreateAttributesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanCreateChartsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanCreateFormsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanCreateViewsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanModifyAdditionalSettingsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> CanTriggerWorkflowField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> ChangeTrackingEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DescriptionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DisplayCollectionNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DisplayNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> EnforceStateTransitionsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IconLargeNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IconMediumNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IconSmallNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsAIRUpdatedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsActivityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsActivityPartyField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsAuditEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsAvailableOfflineField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsBusinessProcessEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsChildEntityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsConnectionsEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsCustomEntityField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsCustomizableField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsDocumentManagementEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsDuplicateDetectionEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsEnabledForChartsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsEnabledForTraceField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsImportableField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsIntersectField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsKnowledgeManagementEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsMailMergeEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsMappableField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsOneNoteIntegrationEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsQuickCreateEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsReadOnlyInMobileClientField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsReadingPaneEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsRenameableField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsStateModelAwareField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsValidForAdvancedFindField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsValidForQueueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsVisibleInMobileField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsVisibleInMobileClientField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ManyToManyRelationshipMetadata[] ManyToManyRelationshipsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OneToManyRelationshipMetadata[] ManyToOneRelationshipsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ObjectTypeCodeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OneToManyRelationshipMetadata[] OneToManyRelationshipsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<OwnershipTypes> OwnershipTypeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrimaryIdAttributeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrimaryNameAttributeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SecurityPrivilegeMetadata[] PrivilegesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RecurrenceBaseEntityLogicalNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReportViewNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SchemaNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntroducedVersionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrimaryImageAttributeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanChangeHierarchicalRelationshipField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityHelpUrlField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> EntityHelpUrlEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CollectionSchemaNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityColorField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsOptimisticConcurrencyEnabledField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EntityKeyMetadata[] KeysField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalCollectionNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ActivityTypeMask {
            get {
                return this.ActivityTypeMaskField;
            }
            set {
                if ((this.ActivityTypeMaskField.Equals(value) != true)) {
                    this.ActivityTypeMaskField = value;
                    this.RaisePropertyChanged("ActivityTypeMask");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AttributeMetadata[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributesField, value) != true)) {
                    this.AttributesField = value;
                    this.RaisePropertyChanged("Attributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> AutoCreateAccessTeams {
            get {
                return this.AutoCreateAccessTeamsField;
            }
            set {
                if ((this.AutoCreateAccessTeamsField.Equals(value) != true)) {
                    this.AutoCreateAccessTeamsField = value;
                    this.RaisePropertyChanged("AutoCreateAccessTeams");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> AutoRouteToOwnerQueue {
            get {
                return this.AutoRouteToOwnerQueueField;
            }
            set {
                if ((this.AutoRouteToOwnerQueueField.Equals(value) != true)) {
                    this.AutoRouteToOwnerQueueField = value;
                    this.RaisePropertyChanged("AutoRouteToOwnerQueue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanBeInManyToMany {
            get {
                return this.CanBeInManyToManyField;
            }
            set {
                if ((object.ReferenceEquals(this.CanBeInManyToManyField, value) != true)) {
                    this.CanBeInManyToManyField = value;
                    this.RaisePropertyChanged("CanBeInManyToMany");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanBePrimaryEntityInRelationship {
            get {
                return this.CanBePrimaryEntityInRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.CanBePrimaryEntityInRelationshipField, value) != true)) {
                    this.CanBePrimaryEntityInRelationshipField = value;
                    this.RaisePropertyChanged("CanBePrimaryEntityInRelationship");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanBeRelatedEntityInRelationship {
            get {
                return this.CanBeRelatedEntityInRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.CanBeRelatedEntityInRelationshipField, value) != true)) {
                    this.CanBeRelatedEntityInRelationshipField = value;
                    this.RaisePropertyChanged("CanBeRelatedEntityInRelationship");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanCreateAttributes {
            get {
                return this.CanCreateAttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.CanCreateAttributesField, value) != true)) {
                    this.CanCreateAttributesField = value;
                    this.RaisePropertyChanged("CanCreateAttributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanCreateCharts {
            get {
                return this.CanCreateChartsField;
            }
            set {
                if ((object.ReferenceEquals(this.CanCreateChartsField, value) != true)) {
                    this.CanCreateChartsField = value;
                    this.RaisePropertyChanged("CanCreateCharts");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanCreateForms {
            get {
                return this.CanCreateFormsField;
            }
            set {
                if ((object.ReferenceEquals(this.CanCreateFormsField, value) != true)) {
                    this.CanCreateFormsField = value;
                    this.RaisePropertyChanged("CanCreateForms");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanCreateViews {
            get {
                return this.CanCreateViewsField;
            }
            set {
                if ((object.ReferenceEquals(this.CanCreateViewsField, value) != true)) {
                    this.CanCreateViewsField = value;
                    this.RaisePropertyChanged("CanCreateViews");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty CanModifyAdditionalSettings {
            get {
                return this.CanModifyAdditionalSettingsField;
            }
            set {
                if ((object.ReferenceEquals(this.CanModifyAdditionalSettingsField, value) != true)) {
                    this.CanModifyAdditionalSettingsField = value;
                    this.RaisePropertyChanged("CanModifyAdditionalSettings");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CanTriggerWorkflow {
            get {
                return this.CanTriggerWorkflowField;
            }
            set {
                if ((this.CanTriggerWorkflowField.Equals(value) != true)) {
                    this.CanTriggerWorkflowField = value;
                    this.RaisePropertyChanged("CanTriggerWorkflow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> ChangeTrackingEnabled {
            get {
                return this.ChangeTrackingEnabledField;
            }
            set {
                if ((this.ChangeTrackingEnabledField.Equals(value) != true)) {
                    this.ChangeTrackingEnabledField = value;
                    this.RaisePropertyChanged("ChangeTrackingEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Label Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Label DisplayCollectionName {
            get {
                return this.DisplayCollectionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayCollectionNameField, value) != true)) {
                    this.DisplayCollectionNameField = value;
                    this.RaisePropertyChanged("DisplayCollectionName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Label DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> EnforceStateTransitions {
            get {
                return this.EnforceStateTransitionsField;
            }
            set {
                if ((this.EnforceStateTransitionsField.Equals(value) != true)) {
                    this.EnforceStateTransitionsField = value;
                    this.RaisePropertyChanged("EnforceStateTransitions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IconLargeName {
            get {
                return this.IconLargeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IconLargeNameField, value) != true)) {
                    this.IconLargeNameField = value;
                    this.RaisePropertyChanged("IconLargeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IconMediumName {
            get {
                return this.IconMediumNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IconMediumNameField, value) != true)) {
                    this.IconMediumNameField = value;
                    this.RaisePropertyChanged("IconMediumName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IconSmallName {
            get {
                return this.IconSmallNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IconSmallNameField, value) != true)) {
                    this.IconSmallNameField = value;
                    this.RaisePropertyChanged("IconSmallName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsAIRUpdated {
            get {
                return this.IsAIRUpdatedField;
            }
            set {
                if ((this.IsAIRUpdatedField.Equals(value) != true)) {
                    this.IsAIRUpdatedField = value;
                    this.RaisePropertyChanged("IsAIRUpdated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsActivity {
            get {
                return this.IsActivityField;
            }
            set {
                if ((this.IsActivityField.Equals(value) != true)) {
                    this.IsActivityField = value;
                    this.RaisePropertyChanged("IsActivity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsActivityParty {
            get {
                return this.IsActivityPartyField;
            }
            set {
                if ((this.IsActivityPartyField.Equals(value) != true)) {
                    this.IsActivityPartyField = value;
                    this.RaisePropertyChanged("IsActivityParty");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsAuditEnabled {
            get {
                return this.IsAuditEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.IsAuditEnabledField, value) != true)) {
                    this.IsAuditEnabledField = value;
                    this.RaisePropertyChanged("IsAuditEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsAvailableOffline {
            get {
                return this.IsAvailableOfflineField;
            }
            set {
                if ((this.IsAvailableOfflineField.Equals(value) != true)) {
                    this.IsAvailableOfflineField = value;
                    this.RaisePropertyChanged("IsAvailableOffline");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsBusinessProcessEnabled {
            get {
                return this.IsBusinessProcessEnabledField;
            }
            set {
                if ((this.IsBusinessProcessEnabledField.Equals(value) != true)) {
                    this.IsBusinessProcessEnabledField = value;
                    this.RaisePropertyChanged("IsBusinessProcessEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsChildEntity {
            get {
                return this.IsChildEntityField;
            }
            set {
                if ((this.IsChildEntityField.Equals(value) != true)) {
                    this.IsChildEntityField = value;
                    this.RaisePropertyChanged("IsChildEntity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsConnectionsEnabled {
            get {
                return this.IsConnectionsEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.IsConnectionsEnabledField, value) != true)) {
                    this.IsConnectionsEnabledField = value;
                    this.RaisePropertyChanged("IsConnectionsEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsCustomEntity {
            get {
                return this.IsCustomEntityField;
            }
            set {
                if ((this.IsCustomEntityField.Equals(value) != true)) {
                    this.IsCustomEntityField = value;
                    this.RaisePropertyChanged("IsCustomEntity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsCustomizable {
            get {
                return this.IsCustomizableField;
            }
            set {
                if ((object.ReferenceEquals(this.IsCustomizableField, value) != true)) {
                    this.IsCustomizableField = value;
                    this.RaisePropertyChanged("IsCustomizable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsDocumentManagementEnabled {
            get {
                return this.IsDocumentManagementEnabledField;
            }
            set {
                if ((this.IsDocumentManagementEnabledField.Equals(value) != true)) {
                    this.IsDocumentManagementEnabledField = value;
                    this.RaisePropertyChanged("IsDocumentManagementEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsDuplicateDetectionEnabled {
            get {
                return this.IsDuplicateDetectionEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.IsDuplicateDetectionEnabledField, value) != true)) {
                    this.IsDuplicateDetectionEnabledField = value;
                    this.RaisePropertyChanged("IsDuplicateDetectionEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsEnabledForCharts {
            get {
                return this.IsEnabledForChartsField;
            }
            set {
                if ((this.IsEnabledForChartsField.Equals(value) != true)) {
                    this.IsEnabledForChartsField = value;
                    this.RaisePropertyChanged("IsEnabledForCharts");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsEnabledForTrace {
            get {
                return this.IsEnabledForTraceField;
            }
            set {
                if ((this.IsEnabledForTraceField.Equals(value) != true)) {
                    this.IsEnabledForTraceField = value;
                    this.RaisePropertyChanged("IsEnabledForTrace");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsImportable {
            get {
                return this.IsImportableField;
            }
            set {
                if ((this.IsImportableField.Equals(value) != true)) {
                    this.IsImportableField = value;
                    this.RaisePropertyChanged("IsImportable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsIntersect {
            get {
                return this.IsIntersectField;
            }
            set {
                if ((this.IsIntersectField.Equals(value) != true)) {
                    this.IsIntersectField = value;
                    this.RaisePropertyChanged("IsIntersect");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsKnowledgeManagementEnabled {
            get {
                return this.IsKnowledgeManagementEnabledField;
            }
            set {
                if ((this.IsKnowledgeManagementEnabledField.Equals(value) != true)) {
                    this.IsKnowledgeManagementEnabledField = value;
                    this.RaisePropertyChanged("IsKnowledgeManagementEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsMailMergeEnabled {
            get {
                return this.IsMailMergeEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.IsMailMergeEnabledField, value) != true)) {
                    this.IsMailMergeEnabledField = value;
                    this.RaisePropertyChanged("IsMailMergeEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsManaged {
            get {
                return this.IsManagedField;
            }
            set {
                if ((this.IsManagedField.Equals(value) != true)) {
                    this.IsManagedField = value;
                    this.RaisePropertyChanged("IsManaged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsMappable {
            get {
                return this.IsMappableField;
            }
            set {
                if ((object.ReferenceEquals(this.IsMappableField, value) != true)) {
                    this.IsMappableField = value;
                    this.RaisePropertyChanged("IsMappable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsOneNoteIntegrationEnabled {
            get {
                return this.IsOneNoteIntegrationEnabledField;
            }
            set {
                if ((this.IsOneNoteIntegrationEnabledField.Equals(value) != true)) {
                    this.IsOneNoteIntegrationEnabledField = value;
                    this.RaisePropertyChanged("IsOneNoteIntegrationEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsQuickCreateEnabled {
            get {
                return this.IsQuickCreateEnabledField;
            }
            set {
                if ((this.IsQuickCreateEnabledField.Equals(value) != true)) {
                    this.IsQuickCreateEnabledField = value;
                    this.RaisePropertyChanged("IsQuickCreateEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsReadOnlyInMobileClient {
            get {
                return this.IsReadOnlyInMobileClientField;
            }
            set {
                if ((object.ReferenceEquals(this.IsReadOnlyInMobileClientField, value) != true)) {
                    this.IsReadOnlyInMobileClientField = value;
                    this.RaisePropertyChanged("IsReadOnlyInMobileClient");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsReadingPaneEnabled {
            get {
                return this.IsReadingPaneEnabledField;
            }
            set {
                if ((this.IsReadingPaneEnabledField.Equals(value) != true)) {
                    this.IsReadingPaneEnabledField = value;
                    this.RaisePropertyChanged("IsReadingPaneEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsRenameable {
            get {
                return this.IsRenameableField;
            }
            set {
                if ((object.ReferenceEquals(this.IsRenameableField, value) != true)) {
                    this.IsRenameableField = value;
                    this.RaisePropertyChanged("IsRenameable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsStateModelAware {
            get {
                return this.IsStateModelAwareField;
            }
            set {
                if ((this.IsStateModelAwareField.Equals(value) != true)) {
                    this.IsStateModelAwareField = value;
                    this.RaisePropertyChanged("IsStateModelAware");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForAdvancedFind {
            get {
                return this.IsValidForAdvancedFindField;
            }
            set {
                if ((this.IsValidForAdvancedFindField.Equals(value) != true)) {
                    this.IsValidForAdvancedFindField = value;
                    this.RaisePropertyChanged("IsValidForAdvancedFind");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsValidForQueue {
            get {
                return this.IsValidForQueueField;
            }
            set {
                if ((object.ReferenceEquals(this.IsValidForQueueField, value) != true)) {
                    this.IsValidForQueueField = value;
                    this.RaisePropertyChanged("IsValidForQueue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsVisibleInMobile {
            get {
                return this.IsVisibleInMobileField;
            }
            set {
                if ((object.ReferenceEquals(this.IsVisibleInMobileField, value) != true)) {
                    this.IsVisibleInMobileField = value;
                    this.RaisePropertyChanged("IsVisibleInMobile");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsVisibleInMobileClient {
            get {
                return this.IsVisibleInMobileClientField;
            }
            set {
                if ((object.ReferenceEquals(this.IsVisibleInMobileClientField, value) != true)) {
                    this.IsVisibleInMobileClientField = value;
                    this.RaisePropertyChanged("IsVisibleInMobileClient");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LogicalNameField, value) != true)) {
                    this.LogicalNameField = value;
                    this.RaisePropertyChanged("LogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManyToManyRelationshipMetadata[] ManyToManyRelationships {
            get {
                return this.ManyToManyRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.ManyToManyRelationshipsField, value) != true)) {
                    this.ManyToManyRelationshipsField = value;
                    this.RaisePropertyChanged("ManyToManyRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OneToManyRelationshipMetadata[] ManyToOneRelationships {
            get {
                return this.ManyToOneRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.ManyToOneRelationshipsField, value) != true)) {
                    this.ManyToOneRelationshipsField = value;
                    this.RaisePropertyChanged("ManyToOneRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ObjectTypeCode {
            get {
                return this.ObjectTypeCodeField;
            }
            set {
                if ((this.ObjectTypeCodeField.Equals(value) != true)) {
                    this.ObjectTypeCodeField = value;
                    this.RaisePropertyChanged("ObjectTypeCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OneToManyRelationshipMetadata[] OneToManyRelationships {
            get {
                return this.OneToManyRelationshipsField;
            }
            set {
                if ((object.ReferenceEquals(this.OneToManyRelationshipsField, value) != true)) {
                    this.OneToManyRelationshipsField = value;
                    this.RaisePropertyChanged("OneToManyRelationships");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<OwnershipTypes> OwnershipType {
            get {
                return this.OwnershipTypeField;
            }
            set {
                if ((this.OwnershipTypeField.Equals(value) != true)) {
                    this.OwnershipTypeField = value;
                    this.RaisePropertyChanged("OwnershipType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrimaryIdAttribute {
            get {
                return this.PrimaryIdAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryIdAttributeField, value) != true)) {
                    this.PrimaryIdAttributeField = value;
                    this.RaisePropertyChanged("PrimaryIdAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrimaryNameAttribute {
            get {
                return this.PrimaryNameAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryNameAttributeField, value) != true)) {
                    this.PrimaryNameAttributeField = value;
                    this.RaisePropertyChanged("PrimaryNameAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SecurityPrivilegeMetadata[] Privileges {
            get {
                return this.PrivilegesField;
            }
            set {
                if ((object.ReferenceEquals(this.PrivilegesField, value) != true)) {
                    this.PrivilegesField = value;
                    this.RaisePropertyChanged("Privileges");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RecurrenceBaseEntityLogicalName {
            get {
                return this.RecurrenceBaseEntityLogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.RecurrenceBaseEntityLogicalNameField, value) != true)) {
                    this.RecurrenceBaseEntityLogicalNameField = value;
                    this.RaisePropertyChanged("RecurrenceBaseEntityLogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReportViewName {
            get {
                return this.ReportViewNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ReportViewNameField, value) != true)) {
                    this.ReportViewNameField = value;
                    this.RaisePropertyChanged("ReportViewName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SchemaName {
            get {
                return this.SchemaNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SchemaNameField, value) != true)) {
                    this.SchemaNameField = value;
                    this.RaisePropertyChanged("SchemaName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=63)]
        public string IntroducedVersion {
            get {
                return this.IntroducedVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.IntroducedVersionField, value) != true)) {
                    this.IntroducedVersionField = value;
                    this.RaisePropertyChanged("IntroducedVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=64)]
        public string PrimaryImageAttribute {
            get {
                return this.PrimaryImageAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryImageAttributeField, value) != true)) {
                    this.PrimaryImageAttributeField = value;
                    this.RaisePropertyChanged("PrimaryImageAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=65)]
        public BooleanManagedProperty CanChangeHierarchicalRelationship {
            get {
                return this.CanChangeHierarchicalRelationshipField;
            }
            set {
                if ((object.ReferenceEquals(this.CanChangeHierarchicalRelationshipField, value) != true)) {
                    this.CanChangeHierarchicalRelationshipField = value;
                    this.RaisePropertyChanged("CanChangeHierarchicalRelationship");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=66)]
        public string EntityHelpUrl {
            get {
                return this.EntityHelpUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityHelpUrlField, value) != true)) {
                    this.EntityHelpUrlField = value;
                    this.RaisePropertyChanged("EntityHelpUrl");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=67)]
        public System.Nullable<bool> EntityHelpUrlEnabled {
            get {
                return this.EntityHelpUrlEnabledField;
            }
            set {
                if ((this.EntityHelpUrlEnabledField.Equals(value) != true)) {
                    this.EntityHelpUrlEnabledField = value;
                    this.RaisePropertyChanged("EntityHelpUrlEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=68)]
        public string CollectionSchemaName {
            get {
                return this.CollectionSchemaNameField;
            }
            set {
                if ((object.ReferenceEquals(this.CollectionSchemaNameField, value) != true)) {
                    this.CollectionSchemaNameField = value;
                    this.RaisePropertyChanged("CollectionSchemaName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=69)]
        public string EntityColor {
            get {
                return this.EntityColorField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityColorField, value) != true)) {
                    this.EntityColorField = value;
                    this.RaisePropertyChanged("EntityColor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=70)]
        public System.Nullable<bool> IsOptimisticConcurrencyEnabled {
            get {
                return this.IsOptimisticConcurrencyEnabledField;
            }
            set {
                if ((this.IsOptimisticConcurrencyEnabledField.Equals(value) != true)) {
                    this.IsOptimisticConcurrencyEnabledField = value;
                    this.RaisePropertyChanged("IsOptimisticConcurrencyEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=71)]
        public EntityKeyMetadata[] Keys {
            get {
                return this.KeysField;
            }
            set {
                if ((object.ReferenceEquals(this.KeysField, value) != true)) {
                    this.KeysField = value;
                    this.RaisePropertyChanged("Keys");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=72)]
        public string LogicalCollectionName {
            get {
                return this.LogicalCollectionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LogicalCollectionNameField, value) != true)) {
                    this.LogicalCollectionNameField = value;
                    this.RaisePropertyChanged("LogicalCollectionName");
                }
            }
        }
    }
}
