/*
 * Types the Queues element as a container of repeated Queue children, exposed as one IList of
 * typed Queue wrappers. The first read of Queue builds that list and caches it in QueueField, and
 * the setter either seeds a new list or refills the cached one. The static constructor prepares a
 * shared name-to-type table and a sequence model naming Queue, which LinqToXsd reads through the
 * IXMetaData members.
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


    public class Queues : XTypedElement, IXMetaData {

        /// <summary>
        /// Cached list view over the Queue children. It is null until first use and again after
        /// null is assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Queue> QueueField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;


        public static explicit operator Queues(XElement xe) {
            return XTypedServices.ToXTypedElement<Queues>(xe, LinqToXsdTypeManager.Instance);
        }


        static Queues() {
            // Created before BuildElementDictionary adds to it. Reversing these lines would make
            // the type fail on first use.
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            // Declares a sequence of Queue elements. This single static instance is shared by
            // every Queues object.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Queue", ""))});
        }


        public Queues() {
        }


        public IList<Queue> Queue {
            get {
                // Lazy creation: the first read binds a list to this element and the Queue name,
                // and later reads return that same list.
                if ((this.QueueField == null)) {
                    this.QueueField = new XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Queue>(this, LinqToXsdTypeManager.Instance, XName.Get("Queue", ""));
                }
                return this.QueueField;
            }
            set {
                // Assigning null only drops the cached list. No XML is removed here, and the next
                // read creates a new list.
                if ((value == null)) {
                    this.QueueField = null;
                }
                else {
                    // The first assignment builds the list through Initialize. Later assignments
                    // go through SetList into the existing object, so references already handed
                    // out stay the same list.
                    if ((this.QueueField == null)) {
                        this.QueueField = XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Queue>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Queue", ""));
                    }
                    else {
                        XTypedServices.SetList(this.QueueField, value);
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
            get { return XName.Get("Queues", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Local, because Queues is declared inside Configuration rather than as a top-level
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
            return XTypedServices.CloneXTypedElement<Queues>(this);
        }


        private static void BuildElementDictionary() {
            // Called once, from the static constructor. A repeated Add of the same name would
            // throw.
            localElementDictionary.Add(XName.Get("Queue", ""), typeof(Queue));
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Returns the sequence model built in the static constructor.
            return contentModel;
        }
    }
}
