/*
 * Typed wrapper for a CustomBridgeAuthService XML element in which two string attributes name an
 * assembly and an implementation type and a repeated Settings child holds CustomSetting entries.
 * The Settings list wrapper is created lazily, bound to this element and the Settings name, and
 * cached in an instance field. A static dictionary maps the Settings name to CustomSetting, and a
 * static sequence content model containing that one name is returned from GetContentModel, giving
 * the typed services the child layout. Both static members are built once in the static
 * constructor.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using Xml.Schema.Linq;
    
    
    public class CustomBridgeAuthService : XTypedElement, IXMetaData {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<CustomSetting> SettingsField;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, System.Type> localElementDictionary;
        
        /// <summary>
        /// Built once in the static constructor; describes a sequence with a single named entry,
        /// Settings.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        
        public static explicit operator CustomBridgeAuthService(XElement xe) {
            return XTypedServices.ToXTypedElement<CustomBridgeAuthService>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// The dictionary is allocated before BuildElementDictionary fills it; the content model
        /// does not depend on either.
        /// </summary>
        static CustomBridgeAuthService() {
            localElementDictionary = new Dictionary<XName, System.Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Settings", ""))});
        }
        
        public CustomBridgeAuthService() {
        }
        
        public IList<CustomSetting> Settings {
            get {
                // The first read creates the list wrapper and keeps it in SettingsField, so later
                // reads return that same instance.
                if ((this.SettingsField == null)) {
                    this.SettingsField = new XTypedList<CustomSetting>(this, LinqToXsdTypeManager.Instance, XName.Get("Settings", ""));
                }
                return this.SettingsField;
            }
            set {
                // Assigning null only drops the cached wrapper; the next read builds a fresh one
                // bound to this element.
                if ((value == null)) {
                    this.SettingsField = null;
                }
                else {
                    // With no wrapper yet, Initialize creates one from the given items; otherwise
                    // SetList replaces the contents of the existing wrapper, so a list reference
                    // handed out earlier is still the object held in SettingsField.
                    if ((this.SettingsField == null)) {
                        this.SettingsField = XTypedList<CustomSetting>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Settings", ""));
                    }
                    else {
                        XTypedServices.SetList(this.SettingsField, value);
                    }
                }
            }
        }
        
        public string AuthAssemblyName {
            get {
                // AuthAssemblyName and AuthImplementationType are plain xs:string attributes with
                // no presence check; a missing one is handed to ParseValue as null.
                XAttribute xa = Attribute(XName.Get("AuthAssemblyName", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("AuthAssemblyName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public string AuthImplementationType {
            get {
                XAttribute xa = Attribute(XName.Get("AuthImplementationType", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("AuthImplementationType", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("CustomBridgeAuthService", "");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                // This type is a nested element, so it reports the fragment origin.
                return SchemaOrigin.Fragment;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<CustomBridgeAuthService>(this);
        }
        
        /// <summary>
        /// A single entry; Add throws on a duplicate name, which here would fail type
        /// initialisation.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(XName.Get("Settings", ""), typeof(CustomSetting));
        }
        
        /// <summary>
        /// Returns the shared sequence model, whereas the other option classes here return
        /// ContentModelEntity.Default.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return contentModel;
        }
    }
}
