namespace WelreRio.Dynamics.Gp.Service {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/dynamics/gp/2006/01")]
    public partial class SkillSet : BusinessObject {
        
        private System.Nullable<int> availableSkillsField;
        
        private SkillSetKey skillSetKeyField;
        
        private Skill[] skillsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> AvailableSkills {
            get {
                return this.availableSkillsField;
            }
            set {
                this.availableSkillsField = value;
            }
        }
        
        /// <remarks/>
        public SkillSetKey SkillSetKey {
            get {
                return this.skillSetKeyField;
            }
            set {
                this.skillSetKeyField = value;
            }
        }
        
        /// <remarks/>
        public Skill[] Skills {
            get {
                return this.skillsField;
            }
            set {
                this.skillsField = value;
            }
        }
    }
}
