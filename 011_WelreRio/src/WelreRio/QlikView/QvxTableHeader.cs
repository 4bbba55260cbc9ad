using System;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelreRio.QlikView
{
    [Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [XmlType(AnonymousType = true)]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    public class QvxTableHeader
    {
        private string majorVersionField;
        private string minorVersionField;
        private string createUtcTimeField;
        private string tableNameField;
        private bool usesSeparatorByteField;
        private bool usesSeparatorByteFieldSpecified;
        private string blockSizeField;
        private QvxTableHeaderQvxFieldHeader[] fieldsField;

        [XmlElement(Form = XmlSchemaForm.Unqualified, DataType = "integer")]
        public string MajorVersion
        {
            get { return majorVersionField; }
            set { majorVersionField = value; }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, DataType = "integer")]
        public string MinorVersion
        {
            get { return minorVersionField; }
            set { minorVersionField = value; }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string CreateUtcTime
        {
            get { return createUtcTimeField; }
            set { createUtcTimeField = value; }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string TableName
        {
            get { return tableNameField; }
            set { tableNameField = value; }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public bool UsesSeparatorByte
        {
            get { return usesSeparatorByteField; }
            set { usesSeparatorByteField = value; }
        }

        [XmlIgnore]
        public bool UsesSeparatorByteSpecified
        {
            get { return usesSeparatorByteFieldSpecified; }
            set { usesSeparatorByteFieldSpecified = value; }
        }

        [XmlElement(Form = XmlSchemaForm.Unqualified, DataType = "integer")]
        public string BlockSize
        {
            get { return blockSizeField; }
            set { blockSizeField = value; }
        }

        [XmlArrayItem("QvxFieldHeader", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        [XmlArray(Form = XmlSchemaForm.Unqualified)]
        public QvxTableHeaderQvxFieldHeader[] Fields
        {
            get { return fieldsField; }
            set { fieldsField = value; }
        }
    }
}
