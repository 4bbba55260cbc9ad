/*
 * Typed wrapper for a Queues element that contains a repeated Queue child. The Queue property
 * returns a list that is created lazily and tied to this element, so adding or removing list items
 * changes the Queue children in the XML. The static constructor fills the dictionary that maps
 * Queue to its wrapper type and builds a one-entry sequence content model. Both are shared by all
 * instances, and the runtime consults them when typing and placing children.
 */
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Collections.Generic;
using Xml.Schema.Linq;
using System;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
namespace WelreRio.AspNetCoreBridge.Response
{
    public class Queues : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Queue> QueueField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// Built once in the static constructor and handed back by GetContentModel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Queues(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Queues>(xe, LinqToXsdTypeManager.Instance);
        }

        static Queues()
        {
            BuildElementDictionary();
            // One named entry in the sequence, so the Queue children form a single repeated run.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Queue", ""))});
        }

        public Queues()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get
            {
                return localElementDictionary;
            }
        }

        public IList<Queue> Queue
        {
            get
            {
                if ((QueueField == null))
                {
                    // Created on the first read and bound to this element and the Queue name;
                    // later reads return the same object.
                    QueueField = new XTypedList<Queue>(this, LinqToXsdTypeManager.Instance, XName.Get("Queue", ""));
                }
                return QueueField;
            }
            set
            {
                if ((value == null))
                {
                    // Only the cached list is cleared here. A later read wraps whatever Queue
                    // children remain under the element.
                    QueueField = null;
                }
                else
                {
                    if ((QueueField == null))
                    {
                        // No cached list yet, so one is initialised for this element from the
                        // supplied items.
                        QueueField = XTypedList<Queue>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Queue", ""));
                    }
                    else
                    {
                        // An existing list is refilled in place, which keeps earlier references to
                        // it in step with the new contents.
                        XTypedServices.SetList(QueueField, value);
                    }
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Queues", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // GlobalElement, so Queues relies on Configuration for loading and saving.
                return SchemaOrigin.GlobalElement;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get
            {
                return LinqToXsdTypeManager.Instance;
            }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement<Queues>(this);
        }

        private static void BuildElementDictionary()
        {
            // Called once from the static constructor, so the single entry is never added twice.
            localElementDictionary.Add(XName.Get("Queue", ""), typeof(Queue));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
