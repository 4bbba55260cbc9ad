/*
 * Gives an Outputs element a typed list of its Output children, kept in step with those child
 * elements. A static constructor prepares a lookup from element name to type and a sequence
 * content model naming Output. Every instance shares both, and the IXMetaData members hand them to
 * the LinqToXsd runtime. The Output property creates its list wrapper on first read and caches it
 * in OutputField.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response 
{ 
    public class Outputs : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Output> OutputField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Outputs(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Outputs>(xe, LinqToXsdTypeManager.Instance);
        }

        /// <summary>
        /// The order matters here. BuildElementDictionary writes into localElementDictionary, so
        /// the dictionary must be created first or the type initializer fails.
        /// </summary>
        static Outputs()
        {
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new NamedContentModelEntity(XName.Get("Output", "")));
        }

        public Outputs()
        {
        }

        public IList<Output> Output
        {
            get
            {
                // The wrapper is created on demand and tied to this element and the Output name,
                // so later reads return the same list object.
                if (OutputField == null)
                    OutputField = new XTypedList<Output>(this, LinqToXsdTypeManager.Instance, XName.Get("Output", ""));
                return OutputField;
            }
            set
            {
                // A null value clears only the cached field. A later read wraps the element again,
                // and any Output children still present show up in the new list.
                if (value == null)
                {
                    OutputField = null;
                    return;
                }

                if (OutputField == null)
                {
                    OutputField = XTypedList<Output>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Output", ""));
                    return;
                }

                // An existing wrapper is kept, and SetList loads the items of value into it.
                XTypedServices.SetList<Output>(OutputField, value);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get { return localElementDictionary; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Outputs", ""); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Fragment; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement<Outputs>(this);
        }

        private static void BuildElementDictionary()
        {
            // This single entry tells the runtime that children named Output map to the Output
            // class.
            localElementDictionary.Add(XName.Get("Output", ""), typeof(Output));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
