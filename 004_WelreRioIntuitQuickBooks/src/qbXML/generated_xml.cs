using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks.qbXML
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PriceLevelModRsType
    {
        private PriceLevelRet priceLevelRetField;

        private ErrorRecovery errorRecoveryField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        /// <remarks/>
        public PriceLevelRet PriceLevelRet
        {
            get { return priceLevelRetField; }
            set { priceLevelRetField = value; }
        }

        /// <remarks/>
        public ErrorRecovery ErrorRecovery
        {
            get { return errorRecoveryField; }
            set { errorRecoveryField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PriceLevelAddRsType
    {
        private PriceLevelRet priceLevelRetField;

        private ErrorRecovery errorRecoveryField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        /// <remarks/>
        public PriceLevelRet PriceLevelRet
        {
            get { return priceLevelRetField; }
            set { priceLevelRetField = value; }
        }

        /// <remarks/>
        public ErrorRecovery ErrorRecovery
        {
            get { return errorRecoveryField; }
            set { errorRecoveryField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TemplateQueryRsType
    {
        private TemplateRet[] templateRetField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        private string retCountField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TemplateRet")]
        public TemplateRet[] TemplateRet
        {
            get { return templateRetField; }
            set { templateRetField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string retCount
        {
            get { return retCountField; }
            set { retCountField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PayrollItemNonWageQueryRsType
    {
        private PayrollItemNonWageRet[] payrollItemNonWageRetField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        private string retCountField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemNonWageRet")]
        public PayrollItemNonWageRet[] PayrollItemNonWageRet
        {
            get { return payrollItemNonWageRetField; }
            set { payrollItemNonWageRetField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string retCount
        {
            get { return retCountField; }
            set { retCountField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PayrollItemWageQueryRsType
    {
        private PayrollItemWageRet[] payrollItemWageRetField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        private string retCountField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PayrollItemWageRet")]
        public PayrollItemWageRet[] PayrollItemWageRet
        {
            get { return payrollItemWageRetField; }
            set { payrollItemWageRetField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string retCount
        {
            get { return retCountField; }
            set { retCountField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PayrollItemWageAddRsType
    {
        private PayrollItemWageRet payrollItemWageRetField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        /// <remarks/>
        public PayrollItemWageRet PayrollItemWageRet
        {
            get { return payrollItemWageRetField; }
            set { payrollItemWageRetField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemQueryRsType
    {
        private object[] itemsField;

        private string requestIDField;

        private string statusCodeField;

        private string statusSeverityField;

        private string statusMessageField;

        private string retCountField;

        private string iteratorRemainingCountField;

        private string iteratorIDField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemDiscountRet", typeof(ItemDiscountRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemFixedAssetRet", typeof(ItemFixedAssetRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupRet", typeof(ItemGroupRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryAssemblyRet", typeof(ItemInventoryAssemblyRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemInventoryRet", typeof(ItemInventoryRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemNonInventoryRet", typeof(ItemNonInventoryRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemOtherChargeRet", typeof(ItemOtherChargeRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemPaymentRet", typeof(ItemPaymentRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxGroupRet", typeof(ItemSalesTaxGroupRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSalesTaxRet", typeof(ItemSalesTaxRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemServiceRet", typeof(ItemServiceRet))]
        [System.Xml.Serialization.XmlElementAttribute("ItemSubtotalRet", typeof(ItemSubtotalRet))]
        public object[] Items
        {
            get { return itemsField; }
            set { itemsField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID
        {
            get { return requestIDField; }
            set { requestIDField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string statusCode
        {
            get { return statusCodeField; }
            set { statusCodeField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusSeverity
        {
            get { return statusSeverityField; }
            set { statusSeverityField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string statusMessage
        {
            get { return statusMessageField; }
            set { statusMessageField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string retCount
        {
            get { return retCountField; }
            set { retCountField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "integer")]
        public string iteratorRemainingCount
        {
            get { return iteratorRemainingCountField; }
            set { iteratorRemainingCountField = value; }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID
        {
            get { return iteratorIDField; }
            set { iteratorIDField = value; }
        }
    }
}
