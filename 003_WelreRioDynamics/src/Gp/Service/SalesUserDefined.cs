namespace WelreRio.Dynamics.Gp.Service {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SalesUserDefined {
        
        private System.Nullable<System.DateTime> date01Field;
        
        private System.Nullable<System.DateTime> date02Field;
        
        private string list01Field;
        
        private string list02Field;
        
        private string list03Field;
        
        private string text01Field;
        
        private string text02Field;
        
        private string text03Field;
        
        private string text04Field;
        
        private string text05Field;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date01 {
            get {
                return this.date01Field;
            }
            set {
                this.date01Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Date02 {
            get {
                return this.date02Field;
            }
            set {
                this.date02Field = value;
            }
        }
        
        public string List01 {
            get {
                return this.list01Field;
            }
            set {
                this.list01Field = value;
            }
        }
        
        public string List02 {
            get {
                return this.list02Field;
            }
            set {
                this.list02Field = value;
            }
        }
        
        public string List03 {
            get {
                return this.list03Field;
            }
            set {
                this.list03Field = value;
            }
        }
        
        public string Text01 {
            get {
                return this.text01Field;
            }
            set {
                this.text01Field = value;
            }
        }
        
        public string Text02 {
            get {
                return this.text02Field;
            }
            set {
                this.text02Field = value;
            }
        }
        
        public string Text03 {
            get {
                return this.text03Field;
            }
            set {
                this.text03Field = value;
            }
        }
        
        public string Text04 {
            get {
                return this.text04Field;
            }
            set {
                this.text04Field = value;
            }
        }
        
        public string Text05 {
            get {
                return this.text05Field;
            }
            set {
                this.text05Field = value;
            }
        }
    }
}
