/*
 * Types the Services element as a container of repeated Service children, exposed through one
 * IList of typed Service wrappers. The list is created on first read and cached in ServiceField.
 * The setter seeds a new list or refills the cached one, and a null assignment resets the cache.
 * The static constructor sets up the name-to-type table and a sequence model naming Service, which
 * LinqToXsd reads through the IXMetaData members.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Xml.Schema;
    using System.Collections.Generic;
    using System;
    using System.Xml.Linq;
    using Xml.Schema.Linq;
    
    public class Services : XTypedElement, IXMetaData {

        /// <summary>
        /// Cached list view over the Service children. It is null until first created and again
        /// after null is assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Service> ServiceField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;


        public static explicit operator Services(XElement xe) {
            return XTypedServices.ToXTypedElement<Services>(xe, LinqToXsdTypeManager.Instance);
        }


        static Services() {
            // The table is created before BuildElementDictionary fills it. The opposite order
            // would fail on first use of the type.
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            // Declares a sequence of Service elements. GetContentModel hands out this one static
            // instance.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Service", ""))});
        }


        public Services() {
        }


        public IList<Service> Service {
            get {
                // The first read builds a list bound to this element and the Service name, and
                // every later read reuses it.
                if ((this.ServiceField == null)) {
                    this.ServiceField = new XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Service>(this, LinqToXsdTypeManager.Instance, XName.Get("Service", ""));
                }
                return this.ServiceField;
            }
            set {
                // Null only clears the cached field. The setter removes no XML, and the next read
                // makes a fresh list.
                if ((value == null)) {
                    this.ServiceField = null;
                }
                else {
                    // Without a cached list, Initialize builds one from the given items. Otherwise
                    // SetList refills the existing object, so callers holding that list keep the
                    // same reference.
                    if ((this.ServiceField == null)) {
                        this.ServiceField = XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Service>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Service", ""));
                    }
                    else {
                        XTypedServices.SetList(this.ServiceField, value);
                    }
                }
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary {
            get { return localElementDictionary; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get { return XName.Get("Services", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Local, because Services is declared inside Configuration rather than as a top-level
            // element.
            get { return SchemaOrigin.Local; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get { return LinqToXsdTypeManager.Instance; }
        }


        /// <summary>
        /// Perform a deep copy of this element and its descendants.
        /// </summary>
        /// <returns>A deep copy of the current element.</returns>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<Services>(this);
        }


        private static void BuildElementDictionary() {
            // Runs once, from the static constructor. A repeated Add of the same name would throw.
            localElementDictionary.Add(XName.Get("Service", ""), typeof(Service));
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
