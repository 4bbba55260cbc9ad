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
    public class CostPlus : Profit {
        
        private ProfitCalculation itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("PercentOfActual", typeof(PercentOfActual))]
        [System.Xml.Serialization.XmlElementAttribute("ProfitVariable", typeof(ProfitVariable))]
        [System.Xml.Serialization.XmlElementAttribute("PercentOfBaseline", typeof(PercentOfBaseline))]
        [System.Xml.Serialization.XmlElementAttribute("ProfitFixed", typeof(ProfitFixed))]
        [System.Xml.Serialization.XmlElementAttribute("TotalProfit", typeof(TotalProfit))]
        [System.Xml.Serialization.XmlElementAttribute("None", typeof(NoProfit))]
        public ProfitCalculation Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
