using System;
using System.Xml.Serialization;

namespace WelreRio.Dynamics.Gp.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GLAccountCriteria))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GLFixedAllocationAccountCriteria))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GLVariableAllocationAccountCriteria))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GLUnitAccountCriteria))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GLPostingAccountCriteria))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public abstract partial class GLAccountCriteriaBase : Criteria {
        
        private BetweenRestrictionOfNullableOfDateTime createdDateField;
        
        private BetweenRestrictionOfNullableOfDateTime modifiedDateField;
        
        private RestrictionOfNullableOfBoolean isActiveField;
        
        private LikeRestrictionOfString gLAccountIdField;
        
        private LikeRestrictionOfString descriptionField;
        
        private LikeRestrictionOfString aliasField;
        
        public BetweenRestrictionOfNullableOfDateTime CreatedDate {
            get {
                return this.createdDateField;
            }
            set {
                this.createdDateField = value;
            }
        }
        
        public BetweenRestrictionOfNullableOfDateTime ModifiedDate {
            get {
                return this.modifiedDateField;
            }
            set {
                this.modifiedDateField = value;
            }
        }
        
        public RestrictionOfNullableOfBoolean IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public LikeRestrictionOfString GLAccountId {
            get {
                return this.gLAccountIdField;
            }
            set {
                this.gLAccountIdField = value;
            }
        }
        
        public LikeRestrictionOfString Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public LikeRestrictionOfString Alias {
            get {
                return this.aliasField;
            }
            set {
                this.aliasField = value;
            }
        }
    }
}
