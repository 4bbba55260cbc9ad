namespace WelreRio.NetSuite.OpenAir.Service {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://namespaces.soaplite.com/perl")]
    public class oaNewsfeedMessage : oaBase {
        
        private string contentField;
        
        private string newsfeedidField;
        
        private string authoridField;
        
        private string editoridField;
        
        private string createdField;
        
        private string tagidField;
        
        private string titleField;
        
        private string updatedField;
        
        private string idField;
        
        private oaBase[] attributesField;
        
        public string content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }
        
        public string newsfeedid {
            get {
                return this.newsfeedidField;
            }
            set {
                this.newsfeedidField = value;
            }
        }
        
        public string authorid {
            get {
                return this.authoridField;
            }
            set {
                this.authoridField = value;
            }
        }
        
        public string editorid {
            get {
                return this.editoridField;
            }
            set {
                this.editoridField = value;
            }
        }
        
        public string created {
            get {
                return this.createdField;
            }
            set {
                this.createdField = value;
            }
        }
        
        public string tagid {
            get {
                return this.tagidField;
            }
            set {
                this.tagidField = value;
            }
        }
        
        public string title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public string updated {
            get {
                return this.updatedField;
            }
            set {
                this.updatedField = value;
            }
        }
        
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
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
