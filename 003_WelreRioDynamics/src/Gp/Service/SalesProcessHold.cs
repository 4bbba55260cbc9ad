#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Xml.Serialization;

    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class SalesProcessHold : BusinessObject {
        
        private SalesProcessHoldKey keyField;
        
        private string descriptionField;
        
        private string passwordField;
        
        private System.Nullable<bool> isTransferHoldField;
        
        private System.Nullable<bool> isPostHoldField;
        
        private System.Nullable<bool> isFulfillHoldField;
        
        private System.Nullable<bool> isPrintHoldField;
        
        private System.Nullable<System.DateTime> holdDateTimeField;
        
        private string userField;
        
        private System.Nullable<bool> deleteOnUpdateField;

        private System.Nullable <bool> isDeletedField;
        
        public SalesProcessHoldKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsTransferHold {
            get {
                return this.isTransferHoldField;
            }
            set {
                this.isTransferHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPostHold {
            get {
                return this.isPostHoldField;
            }
            set {
                this.isPostHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsFulfillHold {
            get {
                return this.isFulfillHoldField;
            }
            set {
                this.isFulfillHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> IsPrintHold {
            get {
                return this.isPrintHoldField;
            }
            set {
                this.isPrintHoldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> HoldDateTime {
            get {
                return this.holdDateTimeField;
            }
            set {
                this.holdDateTimeField = value;
            }
        }
        
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
        public System.Nullable<bool> IsDeleted {
            get {
                return isDeletedField;
            }
            set {
                this.isDeletedField = value;
            }
        }
    }
}

#pragma warning restore 1591
