/*
 * Typed wrapper for a Services element that holds a repeated Service child. The Service property
 * gives a list created on first access and bound to this element, so list changes act on the
 * Service children in the XML. Set up once in the static constructor, the name-to-type dictionary
 * and a one-entry sequence content model are shared by all instances and used by the runtime to
 * type and place each child.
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
    public class Services : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Service> ServiceField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// Built once in the static constructor and handed back by GetContentModel for every
        /// instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Services(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Services>(xe, LinqToXsdTypeManager.Instance);
        }

        static Services()
        {
            BuildElementDictionary();
            // A single named entry, so all Service children form one repeated run in the sequence.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Service", ""))});
        }

        public Services()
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

        public IList<Service> Service
        {
            get
            {
                if ((ServiceField == null))
                {
                    // The first read binds a new list to this element and the Service name, and
                    // later reads return that same list.
                    ServiceField = new XTypedList<Service>(this, LinqToXsdTypeManager.Instance, XName.Get("Service", ""));
                }
                return ServiceField;
            }
            set
            {
                if ((value == null))
                {
                    // Clearing only the cached list leaves the XML as it is, and the next read
                    // wraps the remaining Service children again.
                    ServiceField = null;
                }
                else
                {
                    if ((ServiceField == null))
                    {
                        // With no cached list, a new one is initialised for this element from the
                        // supplied Service items.
                        ServiceField = XTypedList<Service>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Service", ""));
                    }
                    else
                    {
                        // With an existing list, its contents are swapped in place, so anyone
                        // holding it sees the new Service items.
                        XTypedServices.SetList(ServiceField, value);
                    }
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Services", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // GlobalElement; loading and saving go through the Configuration root, whose
                // Services property returns this type.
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
            return XTypedServices.CloneXTypedElement<Services>(this);
        }

        private static void BuildElementDictionary()
        {
            // Called once from the static constructor, so this Add never meets a duplicate key.
            localElementDictionary.Add(XName.Get("Service", ""), typeof(Service));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
