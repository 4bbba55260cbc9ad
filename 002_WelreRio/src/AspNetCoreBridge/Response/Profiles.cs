/*
 * Typed wrapper for a Profiles element whose content is a repeated Profile child. The Profile
 * property exposes those children as a list that is created on first use and bound to this
 * element, so list edits act on the XML beneath it. The static constructor sets up the
 * name-to-type dictionary and a one-entry sequence content model once, and the runtime uses them
 * to type Profile children and place them.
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
    public class Profiles : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Profile> ProfileField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// Built once in the static constructor and handed back by GetContentModel for every
        /// instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Profiles(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Profiles>(xe, LinqToXsdTypeManager.Instance);
        }

        static Profiles()
        {
            BuildElementDictionary();
            // The sequence has a single named entry, so all Profile children form one repeated run
            // within the element.
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Profile", ""))});
        }

        public Profiles()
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

        public IList<Profile> Profile
        {
            get
            {
                if ((ProfileField == null))
                {
                    // The first read builds the list over this element's Profile children, and
                    // later reads return that same instance.
                    ProfileField = new XTypedList<Profile>(this, LinqToXsdTypeManager.Instance, XName.Get("Profile", ""));
                }
                return ProfileField;
            }
            set
            {
                if ((value == null))
                {
                    // Assigning null drops only the cached list. The next read builds a new list
                    // over whatever Profile children the element still has.
                    ProfileField = null;
                }
                else
                {
                    if ((ProfileField == null))
                    {
                        // With no cached list yet, a new list is created for this element and
                        // filled from the given items.
                        ProfileField = XTypedList<Profile>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Profile", ""));
                    }
                    else
                    {
                        // With a cached list, its contents are replaced in place, so code that
                        // already holds the list sees the new items.
                        XTypedServices.SetList(ProfileField, value);
                    }
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Profiles", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // GlobalElement rather than DocRoot, so Profiles has no Load or Save of its own;
                // Configuration.Profiles returns it.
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
            return XTypedServices.CloneXTypedElement<Profiles>(this);
        }

        private static void BuildElementDictionary()
        {
            // Runs once from the static constructor, so the single Add never meets an existing
            // key.
            localElementDictionary.Add(XName.Get("Profile", ""), typeof(Profile));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
