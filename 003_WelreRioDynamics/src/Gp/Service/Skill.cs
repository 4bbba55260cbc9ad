namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class Skill : BusinessObject {
        
        private Compensation compensationField;
        
        private SkillKey skillKeyField;
        
        private System.Nullable<bool> deleteOnUpdateField;
        
        /// <remarks/>
        public Compensation Compensation {
            get {
                return this.compensationField;
            }
            set {
                this.compensationField = value;
            }
        }
        
        /// <remarks/>
        public SkillKey SkillKey {
            get {
                return this.skillKeyField;
            }
            set {
                this.skillKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DeleteOnUpdate {
            get {
                return this.deleteOnUpdateField;
            }
            set {
                this.deleteOnUpdateField = value;
            }
        }
    }
}
