namespace WelreRio.QlikView {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class QvxTableHeader {
        
        private string majorVersionField;
        
        private string minorVersionField;
        
        private string createUtcTimeField;
        
        private string tableNameField;
        
        private bool usesSeparatorByteField;
        
        private bool usesSeparatorByteFieldSpecified;
        
        private string blockSizeField;
        
        private QvxTableHeaderQvxFieldHeader[] fieldsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string MajorVersion {
            get {
                return this.majorVersionField;
            }
            set {
                this.majorVersionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string MinorVersion {
            get {
                return this.minorVersionField;
            }
            set {
                this.minorVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CreateUtcTime {
            get {
                return this.createUtcTimeField;
            }
            set {
                this.createUtcTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TableName {
            get {
                return this.tableNameField;
            }
            set {
                this.tableNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool UsesSeparatorByte {
            get {
                return this.usesSeparatorByteField;
            }
            set {
                this.usesSeparatorByteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsesSeparatorByteSpecified {
            get {
                return this.usesSeparatorByteFieldSpecified;
            }
            set {
                this.usesSeparatorByteFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string BlockSize {
            get {
                return this.blockSizeField;
            }
            set {
                this.blockSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("QvxFieldHeader", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QvxTableHeaderQvxFieldHeader[] Fields {
            get {
                return this.fieldsField;
            }
            set {
                this.fieldsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class QvxTableHeaderQvxFieldHeader {
        
        private string fieldNameField;
        
        private QvxFieldType typeField;
        
        private QvxFieldExtent extentField;
        
        private QvxNullRepresentation nullRepresentationField;
        
        private bool bigEndianField;
        
        private bool bigEndianFieldSpecified;
        
        private bool littleEndianField;
        
        private bool littleEndianFieldSpecified;
        
        private string codePageField;
        
        private string byteWidthField;
        
        private string fixPointDecimalsField;
        
        private FieldAttributes fieldFormatField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FieldName {
            get {
                return this.fieldNameField;
            }
            set {
                this.fieldNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QvxFieldType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QvxFieldExtent Extent {
            get {
                return this.extentField;
            }
            set {
                this.extentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public QvxNullRepresentation NullRepresentation {
            get {
                return this.nullRepresentationField;
            }
            set {
                this.nullRepresentationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BigEndian {
            get {
                return this.bigEndianField;
            }
            set {
                this.bigEndianField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BigEndianSpecified {
            get {
                return this.bigEndianFieldSpecified;
            }
            set {
                this.bigEndianFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool LittleEndian {
            get {
                return this.littleEndianField;
            }
            set {
                this.littleEndianField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LittleEndianSpecified {
            get {
                return this.littleEndianFieldSpecified;
            }
            set {
                this.littleEndianFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string CodePage {
            get {
                return this.codePageField;
            }
            set {
                this.codePageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string ByteWidth {
            get {
                return this.byteWidthField;
            }
            set {
                this.byteWidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string FixPointDecimals {
            get {
                return this.fixPointDecimalsField;
            }
            set {
                this.fixPointDecimalsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FieldAttributes FieldFormat {
            get {
                return this.fieldFormatField;
            }
            set {
                this.fieldFormatField = value;
            }
        }
    }
}
