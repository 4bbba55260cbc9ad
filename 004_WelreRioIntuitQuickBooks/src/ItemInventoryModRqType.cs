namespace WelreRio.Intuit.QuickBooks {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ItemInventoryModRqType {
        
        private ItemInventoryMod itemInventoryModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemInventoryMod ItemInventoryMod {
            get {
                return this.itemInventoryModField;
            }
            set {
                this.itemInventoryModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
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
