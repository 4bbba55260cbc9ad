namespace WelreRio.Dynamics.Gp.Service {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public class PurchaseUserDefined : BusinessObject {
        
        private PurchaseUserDefinedKey keyField;
        
        private string list01Field;
        
        private string list02Field;
        
        private string list03Field;
        
        private string list04Field;
        
        private string list05Field;
        
        private string text01Field;
        
        private string text02Field;
        
        private string text03Field;
        
        private string text04Field;
        
        private string text05Field;
        
        private string text06Field;
        
        private string text07Field;
        
        private string text08Field;
        
        private string text09Field;
        
        private string text10Field;
        
        private System.Nullable<System.DateTime> date01Field;
        
        private System.Nullable<System.DateTime> date02Field;
        
        private System.Nullable<System.DateTime> date03Field;
        
        private System.Nullable<System.DateTime> date04Field;
        
        private System.Nullable<System.DateTime> date05Field;
        
        private System.Nullable<System.DateTime> date06Field;
        
        private System.Nullable<System.DateTime> date07Field;
        
        private System.Nullable<System.DateTime> date08Field;
        
        private System.Nullable<System.DateTime> date09Field;
        
        private System.Nullable<System.DateTime> date10Field;
        
        private System.Nullable<System.DateTime> date11Field;
        
        private System.Nullable<System.DateTime> date12Field;
        
        private System.Nullable<System.DateTime> date13Field;
        
        private System.Nullable<System.DateTime> date14Field;
        
        private System.Nullable<System.DateTime> date15Field;
        
        private System.Nullable<System.DateTime> date16Field;
        
        private System.Nullable<System.DateTime> date17Field;
        
        private System.Nullable<System.DateTime> date18Field;
        
        private System.Nullable<System.DateTime> date19Field;
        
        private System.Nullable<System.DateTime> date20Field;
        
        /// <remarks/>
        public PurchaseUserDefinedKey Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        public string List01 {
            get {
                return this.list01Field;
            }
            set {
                this.list01Field = value;
            }
        }
        
        /// <remarks/>
        public string List02 {
            get {
                return this.list02Field;
            }
            set {
                this.list02Field = value;
            }
        }
        
        /// <remarks/>
        public string List03 {
            get {
                return this.list03Field;
            }
            set {
                this.list03Field = value;
            }
        }
        
        /// <remarks/>
        public string List04 {
            get {
                return this.list04Field;
            }
            set {
                this.list04Field = value;
            }
        }
        
        /// <remarks/>
        public string List05 {
            get {
                return this.list05Field;
            }
            set {
                this.list05Field = value;
            }
        }
        
        /// <remarks/>
        public string Text01 {
            get {
                return this.text01Field;
            }
            set {
                this.text01Field = value;
            }
        }
        
        /// <remarks/>
        public string Text02 {
            get {
                return this.text02Field;
            }
            set {
                this.text02Field = value;
            }
        }
        
        /// <remarks/>
        public string Text03 {
            get {
                return this.text03Field;
            }
            set {
                this.text03Field = value;
            }
        }
        
        /// <remarks/>
        public string Text04 {
            get {
                return this.text04Field;
            }
            set {
                this.text04Field = value;
            }
        }
        
        /// <remarks/>
        public string Text05 {
            get {
                return this.text05Field;
            }
            set {
                this.text05Field = value;
            }
        }
        
        /// <remarks/>
        public string Text06 {
            get {
                return this.text06Field;
            }
            set {
                this.text06Field = value;
            }
        }
        
        /// <remarks/>
        public string Text07 {
            get {
                return this.text07Field;
            }
            set {
                this.text07Field = value;
            }
        }
        
        /// <remarks/>
        public string Text08 {
            get {
                return this.text08Field;
            }
            set {
                this.text08Field = value;
            }
        }
        
        /// <remarks/>
        public string Text09 {
            get {
                return this.text09Field;
            }
            set {
                this.text09Field = value;
            }
        }
        
        /// <remarks/>
        public string Text10 {
            get {
                return this.text10Field;
            }
            set {
                this.text10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date01 {
            get {
                return this.date01Field;
            }
            set {
                this.date01Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date02 {
            get {
                return this.date02Field;
            }
            set {
                this.date02Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date03 {
            get {
                return this.date03Field;
            }
            set {
                this.date03Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date04 {
            get {
                return this.date04Field;
            }
            set {
                this.date04Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date05 {
            get {
                return this.date05Field;
            }
            set {
                this.date05Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date06 {
            get {
                return this.date06Field;
            }
            set {
                this.date06Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date07 {
            get {
                return this.date07Field;
            }
            set {
                this.date07Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date08 {
            get {
                return this.date08Field;
            }
            set {
                this.date08Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date09 {
            get {
                return this.date09Field;
            }
            set {
                this.date09Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date10 {
            get {
                return this.date10Field;
            }
            set {
                this.date10Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date11 {
            get {
                return this.date11Field;
            }
            set {
                this.date11Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date12 {
            get {
                return this.date12Field;
            }
            set {
                this.date12Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date13 {
            get {
                return this.date13Field;
            }
            set {
                this.date13Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date14 {
            get {
                return this.date14Field;
            }
            set {
                this.date14Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date15 {
            get {
                return this.date15Field;
            }
            set {
                this.date15Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date16 {
            get {
                return this.date16Field;
            }
            set {
                this.date16Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date17 {
            get {
                return this.date17Field;
            }
            set {
                this.date17Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date18 {
            get {
                return this.date18Field;
            }
            set {
                this.date18Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date19 {
            get {
                return this.date19Field;
            }
            set {
                this.date19Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date20 {
            get {
                return this.date20Field;
            }
            set {
                this.date20Field = value;
            }
        }
    }
}
