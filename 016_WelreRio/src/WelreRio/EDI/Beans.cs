using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Org.BouncyCastle.Crypto.Digests;

namespace WelreRio.EDI
{
    internal sealed class Connection : IConnection
    {
        public const int DefaultColumnLength = 250;

        public const int DefaultCodePage = 28591;

        private edimap _edimap;

        private int _columnLength;

        private string _filePath;

        private int _codePage;

        private string _edimapHash;

        public Connection()
        {
            ColumnLength = DefaultColumnLength;
            CodePage = DefaultCodePage;
        }

        public edimap Configuration { get => _edimap; set => _edimap = value; }
        public int ColumnLength { get => _columnLength; set => _columnLength = value; }
        public string FilePath { get => _filePath; set => _filePath = value; }
        public int CodePage { get => _codePage; set => _codePage = value; }
        public string ConnectionString { get => FilePath; set => FilePath = value; }
        public string EDIMapConfigurationHash { get => _edimapHash; set => _edimapHash = value; }
        public string ConfigurationHash { get => $"{EDIMapConfigurationHash}#{ColumnLength}"; }

        public void UpdateEDIMapConfigurationHash(string ediMapConfigurationAsText)
        {
            var bytes = Encoding.UTF8.GetBytes(ediMapConfigurationAsText);
            var digest = new MD5Digest();
            digest.BlockUpdate(bytes, 0, bytes.Length);

            var hashBytes = new byte[digest.GetDigestSize()];
            digest.DoFinal(hashBytes, 0);

            this.EDIMapConfigurationHash = 
                hashBytes.Aggregate(new StringBuilder(), (sb, b) => sb.Append(b.ToString("x2")))
                .ToString();
        }

        public void ParseConfiguration(TextReader Configuration)
        {
            edimap c = ModelUtils.parseMappingModel(Configuration);

            if (WelreRio.SqlServer.SSIS.Utils.IsRunningInDesignMode())
            {
                if (c.segments?.segment != null)
                    foreach (var segment in c.segments.segment)
                        ValidateSegment(segment);
            }

            this.Configuration = c;
        }

        static private void ValidateSegment(segment s)
        {
            if (s == null)
                return;
            if (s.maxOccurs != 1)
                ValidateOutputName(s.xmltag);

            if (s.segment1 != null)
                foreach (var subSegment in s.segment1)
                    ValidateSegment(subSegment);
        }

        static void ValidateOutputName(string name)
        {
            foreach (var forbiddenChar in WelreRio.SqlServer.SSIS.Utils.ForbiddenCharsOutputInputName)
                if (name.Contains(forbiddenChar))
                    throw new Exception(string.Format("EDI Parser: max repeat occurrence node name ({1}) contains invalid character ({0}). Please rename this node first or uncheck repeat occurrence box.", forbiddenChar, name));
        }

        public string ConfigurationAsString()
        {
            if (Configuration == null)
                return null;

            using (var stream = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(edimap));
                serializer.Serialize(stream, Configuration);
                stream.Position = 0;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        public Connection Clone()
        {
            return new Connection
            {
                FilePath = this.FilePath,
                Configuration = this.Configuration,
                ColumnLength = this.ColumnLength,
                EDIMapConfigurationHash = this.EDIMapConfigurationHash,
                CodePage = this.CodePage
            };
        }
    }

    public class EDIParseException : Exception
    {
        public EDIParseException(edimap mappingModel, string message) :base(
          GetMessagePrefix(mappingModel) + ":" + message) { }

        public EDIParseException(edimap mappingModel, string message, Exception cause) : base(
          GetMessagePrefix(mappingModel) + ":" + message, cause){ }

        static string GetMessagePrefix(edimap a) => $"EDI {a.description.name} {a.description.version}";
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class component : mappingnode
    {
        private subcomponent[] subcomponentField;

        private bool requiredField;

        private bool truncatableField;

        public component()
        {
            requiredField = false;
            truncatableField = false;
        }

        [XmlElement("sub-component")]
        public subcomponent[] subcomponent
        {
            get
            {
                return subcomponentField;
            }
            set
            {
                subcomponentField = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool required
        {
            get
            {
                return requiredField;
            }
            set
            {
                requiredField = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool truncatable
        {
            get
            {
                return truncatableField;
            }
            set
            {
                truncatableField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class delimiters
    {
        private string segmentField;

        private string fieldField;

        private string componentField;

        private string subcomponentField;

        [XmlAttribute]
        public string segment
        {
            get
            {
                return segmentField;
            }
            set
            {
                segmentField = value;
            }
        }

        [XmlAttribute]
        public string field
        {
            get
            {
                return fieldField;
            }
            set
            {
                fieldField = value;
            }
        }

        [XmlAttribute]
        public string component
        {
            get
            {
                return componentField;
            }
            set
            {
                componentField = value;
            }
        }

        [XmlAttribute("sub-component")]
        public string subcomponent
        {
            get
            {
                return subcomponentField;
            }
            set
            {
                subcomponentField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class description
    {
        private string nameField;

        private string versionField;

        [XmlAttribute]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        [XmlAttribute]
        public string version
        {
            get
            {
                return versionField;
            }
            set
            {
                versionField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class edimap
    {
        private description descriptionField;

        private delimiters delimitersField;

        private options optionsField;

        private segments segmentsField;

        public description description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }

        public delimiters delimiters
        {
            get
            {
                return delimitersField;
            }
            set
            {
                delimitersField = value;
            }
        }

        public options options
        {
            get
            {
                return optionsField;
            }
            set
            {
                optionsField = value;
            }
        }

        public segments segments
        {
            get
            {
                return segmentsField;
            }
            set
            {
                segmentsField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class field : mappingnode
    {
        private component[] componentField;
        private bool requiredField;
        private bool truncatableField;

        public field()
        {
            requiredField = false;
            truncatableField = false;
        }

        [XmlElement("component")]
        public component[] component
        {
            get
            {
                return componentField;
            }
            set
            {
                componentField = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool required
        {
            get
            {
                return requiredField;
            }
            set
            {
                requiredField = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool truncatable
        {
            get
            {
                return truncatableField;
            }
            set
            {
                truncatableField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(TypeName = "mapping-node", Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    public class mappingnode
    {
        private string xmltagField;

        [XmlAttribute]
        public string xmltag
        {
            get
            {
                return xmltagField;
            }
            set
            {
                xmltagField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class options
    {
        private bool skipNewlineField;

        private bool undefinedFailField;

        private string skipCharactersField;

        private string escapeField;

        public options()
        {
            skipNewlineField = false;
            undefinedFailField = true;
            skipCharactersField = "0x1a";
            escapeField = string.Empty;
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool skipNewline
        {
            get
            {
                return skipNewlineField;
            }
            set
            {
                skipNewlineField = value;
            }
        }

        [DefaultValue(true)]
        [XmlAttribute]
        public bool undefinedFail
        {
            get
            {
                return undefinedFailField;
            }
            set
            {
                undefinedFailField = value;
            }
        }

        [DefaultValue("\u001a")]
        [XmlAttribute]
        public string skipCharacters
        {
            get
            {
                return skipCharactersField;
            }
            set
            {
                skipCharactersField = value;
            }
        }

        [DefaultValue("")]
        [XmlAttribute]
        public string escape
        {
            get
            {
                return escapeField;
            }
            set
            {
                escapeField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class segment : mappingnode
    {
        private field[] fieldField;

        private segment[] segment1Field;

        private int minOccursField;

        private int maxOccursField;

        private string segcodeField;

        private bool truncatableField;

        private string segnameField;

        private string segidField;

        public segment()
        {
            minOccursField = 1;
            maxOccursField = 1;
            truncatableField = false;
        }

        [XmlElement("field")]
        public field[] field
        {
            get
            {
                return fieldField;
            }
            set
            {
                fieldField = value;
            }
        }

        [XmlElement("segment")]
        public segment[] segment1
        {
            get
            {
                return segment1Field;
            }
            set
            {
                segment1Field = value;
            }
        }

        [DefaultValue(1)]
        [XmlAttribute]
        public int minOccurs
        {
            get
            {
                return minOccursField;
            }
            set
            {
                minOccursField = value;
            }
        }

        [DefaultValue(1)]
        [XmlAttribute]
        public int maxOccurs
        {
            get
            {
                return maxOccursField;
            }
            set
            {
                maxOccursField = value;
            }
        }

        [XmlAttribute]
        public string segcode
        {
            get
            {
                return segcodeField;
            }
            set
            {
                segcodeField = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool truncatable
        {
            get
            {
                return truncatableField;
            }
            set
            {
                truncatableField = value;
            }
        }

        [XmlAttribute]
        public string segname
        {
            get
            {
                return segnameField;
            }
            set
            {
                segnameField = value;
            }
        }

        [XmlAttribute]
        public string segid
        {
            get
            {
                return segidField;
            }
            set
            {
                segidField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot(Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class segments : mappingnode
    {
        private segment[] segmentField;

        [XmlElement("segment")]
        public segment[] segment
        {
            get
            {
                return segmentField;
            }
            set
            {
                segmentField = value;
            }
        }
    }

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true, Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd")]
    [XmlRoot("sub-component", Namespace = "http://www.milyn.org/schema/edi-message-mapping-1.0.xsd", IsNullable = false)]
    public class subcomponent : mappingnode
    {
        private bool requiredField;

        public subcomponent()
        {
            requiredField = false;
        }

        [DefaultValue(false)]
        [XmlAttribute]
        public bool required
        {
            get
            {
                return requiredField;
            }
            set
            {
                requiredField = value;
            }
        }
    }
}
