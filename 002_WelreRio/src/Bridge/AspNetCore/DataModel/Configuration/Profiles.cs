/*
 * Types the Profiles element as a container of repeated Profile children, exposed as a single
 * IList of typed Profile wrappers. The list is created lazily on first read and cached in
 * ProfileField, so later reads get the same object back. The static constructor builds a shared
 * name-to-type table and a sequence content model that names Profile. LinqToXsd reads both through
 * the IXMetaData members.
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

    public class Profiles : XTypedElement, IXMetaData {

        /// <summary>
        /// Cached list view. It stays null until the getter or setter first creates it, and
        /// assigning null resets it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Profile> ProfileField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;


        public static explicit operator Profiles(XElement xe) {
            return XTypedServices.ToXTypedElement<Profiles>(xe, LinqToXsdTypeManager.Instance);
        }


        static Profiles() {
            // The table is created before BuildElementDictionary fills it. The other order would
            // fail when the type is first used.
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            // A sequence of Profile elements. GetContentModel returns this one static instance for
            // every Profiles object.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Profile", ""))});
        }


        public Profiles() {
        }


        public IList<Profile> Profile {
            get {
                // The first read builds a list bound to this element and the Profile name, and
                // later reads reuse it.
                if ((this.ProfileField == null)) {
                    this.ProfileField = new XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Profile>(this, LinqToXsdTypeManager.Instance, XName.Get("Profile", ""));
                }
                return this.ProfileField;
            }
            set {
                // Null only clears the cached field. This setter removes no XML itself, and the
                // next read builds a fresh list.
                if ((value == null)) {
                    this.ProfileField = null;
                }
                else {
                    // With no cached list, Initialize builds one from the given items. Otherwise
                    // SetList refills the existing list, so the same list object is kept.
                    if ((this.ProfileField == null)) {
                        this.ProfileField = XTypedList<global::WelreRio.Bridge.AspNetCore.DataModel.Configuration.Profile>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Profile", ""));
                    }
                    else {
                        XTypedServices.SetList(this.ProfileField, value);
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
            get { return XName.Get("Profiles", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Local, because Profiles is declared inside its parent rather than as a top-level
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
            return XTypedServices.CloneXTypedElement<Profiles>(this);
        }


        private static void BuildElementDictionary() {
            // Runs once, from the static constructor. A second Add of the same name would throw.
            localElementDictionary.Add(XName.Get("Profile", ""), typeof(Profile));
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
