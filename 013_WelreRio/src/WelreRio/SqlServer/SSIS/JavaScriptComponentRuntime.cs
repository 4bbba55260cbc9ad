/*
 * Wraps one component's metadata as a script object, so script can read and change its locale and
 * disposition settings and reach its custom properties, inputs and outputs. The metadata is given
 * at construction, and every property reads it live rather than caching values. Each collection
 * property builds a fresh script wrapper on every read, so two reads of inputCollection return
 * different objects over the same metadata collection.
 */
using System;
using System.Diagnostics;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptComponentRuntime : ObjectInstance
    {
        private IDTSComponentMetaData100 componentMetadata = null;

        public JavaScriptComponentRuntime(ScriptEngine engine, IDTSComponentMetaData100 componentMetadata)
            : base(engine)
        {
            this.componentMetadata = componentMetadata;

            // Registers the attributed properties so that script can see them.
            this.PopulateFunctions();
        }

        [JSProperty(Name = "localeID", IsConfigurable = false)]
        public int LocaleID
        {
            get
            {
                return componentMetadata.LocaleID;
            }
            set
            {
                // Setting localeID from script writes through to the component metadata
                // immediately.
                componentMetadata.LocaleID = value;
            }
        }

        [JSProperty(Name = "usesDispositions", IsConfigurable = false)]
        public bool UsesDispositions
        {
            get
            {
                return componentMetadata.UsesDispositions;
            }
            set
            {
                componentMetadata.UsesDispositions = value;
            }
        }

        [JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
        public JavaScriptCustomPropertyCollection CustomPropertyCollection
        {
            get
            {
                IDTSCustomPropertyCollection100 customPropertyCollection = componentMetadata.CustomPropertyCollection;
                // A new wrapper is built on each access, over the collection read from the
                // metadata at that moment.
                return new JavaScriptCustomPropertyCollection(this.Engine, customPropertyCollection);
            }
        }

        [JSProperty(Name = "inputCollection", IsConfigurable = false)]
        public JavaScriptInputCollection InputCollection
        {
            get
            {
                return new JavaScriptInputCollection(this.Engine, componentMetadata.InputCollection);
            }
        }

        [JSProperty(Name = "outputCollection", IsConfigurable = false)]
        public JavaScriptOutputCollection OutputCollection
        {
            get
            {
                return new JavaScriptOutputCollection(this.Engine, componentMetadata.OutputCollection);
            }
        }
    }
}
