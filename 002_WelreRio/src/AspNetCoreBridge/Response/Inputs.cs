/*
 * Exposes the Input children of an Inputs element as a typed list backed by those child elements.
 * The static constructor fills a name-to-type map and a one-item sequence content model, and every
 * instance shares them. The IXMetaData members pass these to the LinqToXsd runtime. The list
 * wrapper is created on first access and then kept in a field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response
{
    public class Inputs : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Input> InputField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Inputs(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Inputs>(xe, LinqToXsdTypeManager.Instance);
        }

        /// <summary>
        /// The dictionary has to exist before BuildElementDictionary adds to it. If these two steps
        /// were swapped, the type would fail on its first use.
        /// </summary>
        static Inputs()
        {
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new NamedContentModelEntity(XName.Get("Input", "")));
        }

        public Inputs()
        {
        }

        public IList<Input> Input
        {
            get
            {
                // The wrapper is built lazily, bound to this element and the Input name, so an
                // Inputs that is never read allocates no list.
                if (InputField == null)
                    InputField = new XTypedList<Input>(this, LinqToXsdTypeManager.Instance, XName.Get("Input", ""));
                return InputField;
            }
            set
            {
                // Setting null drops only the cached wrapper. The next get builds a fresh one over
                // whatever Input children the element still holds.
                if (value == null)
                {
                    InputField = null;
                    return;
                }

                if (InputField == null)
                {
                    InputField = XTypedList<Input>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Input", ""));
                    return;
                }

                // When a wrapper already exists, SetList fills it from value instead of replacing
                // the wrapper object.
                XTypedServices.SetList<Input>(InputField, value);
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
            get { return XName.Get("Inputs", ""); }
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
            return XTypedServices.CloneXTypedElement<Inputs>(this);
        }

        private static void BuildElementDictionary()
        {
            // Maps the child name Input to the Input type, so the runtime can choose the typed
            // class for each matching child.
            localElementDictionary.Add(XName.Get("Input", ""), typeof(Input));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
