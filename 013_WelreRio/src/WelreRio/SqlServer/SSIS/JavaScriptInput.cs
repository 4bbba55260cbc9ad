/*
 * Exposes one SSIS pipeline input, an IDTSInput100, to Jurassic scripts. Scalar properties read
 * and write the input directly. Enum-typed values are wrapped with TypeUtilities.WrapClrValues on
 * read, and unwrapped and cast back to DTSRowDisposition on write. The virtual input and the
 * nested collections are handed out as new wrapper objects on every access, so a script works on
 * live SSIS metadata rather than on copies. Any change a script makes through these wrappers is a
 * change to the underlying input.
 */
using System;
using Jurassic;
using Jurassic.Library;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptInput : ObjectInstance
    {
        private IDTSInput100 input;

        public JavaScriptInput(ScriptEngine engine, IDTSInput100 input)
            : base(engine)
        {
            this.input = input;

            PopulateFunctions();
        }

        /// <summary>
        /// Calls GetVirtualInput on the input and wraps the result in a new JavaScriptVirtualInput
        /// each time.
        /// </summary>
        [JSFunction(Name = "getVirtualInput")]
        public JavaScriptVirtualInput GetVirtualInput()
        {
            IDTSVirtualInput100 virtualInput = this.input.GetVirtualInput();
            return new JavaScriptVirtualInput(Engine, virtualInput);
        }

        #region IDTSInput100
        /// <summary>
        /// Writable from script. The new value goes straight to the input's ID, with no check here.
        /// </summary>
        [JSProperty(Name = "id", IsConfigurable = false)]
        public int ID
        {
            get { return this.input.ID; }
            set { this.input.ID = value; }
        }

        [JSProperty(Name = "description", IsConfigurable = false)]
        public string Description
        {
            get { return this.input.Description; }
            set { this.input.Description = value; }
        }

        [JSProperty(Name = "name", IsConfigurable = false)]
        public string Name
        {
            get { return this.input.Name; }
            set { this.input.Name = value; }
        }

        /// <summary>
        /// Read-only. The enum value is wrapped for the script with TypeUtilities.WrapClrValues
        /// rather than turned into a number.
        /// </summary>
        [JSProperty(Name = "objectType", IsConfigurable = false)]
        public object ObjectType
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.input.ObjectType); }
        }

        [JSProperty(Name = "identificationString", IsConfigurable = false)]
        public string IdentificationString
        {
            get { return this.input.IdentificationString; }
        }

        [JSProperty(Name = "hasSideEffects", IsConfigurable = false)]
        public bool HasSideEffects
        {
            get { return this.input.HasSideEffects; }
            set { this.input.HasSideEffects = value; }
        }

        [JSProperty(Name = "buffer", IsConfigurable = false)]
        public int Buffer
        {
            get { return this.input.Buffer; }
        }

        /// <summary>
        /// Each read builds a new wrapper, so two reads yield different script objects over the
        /// same collection, and comparing them with === gives false.
        /// </summary>
        [JSProperty(Name = "customPropertyCollection", IsConfigurable = false)]
        public JavaScriptCustomPropertyCollection CustomPropertyCollection
        {
            get
            {
                IDTSCustomPropertyCollection100 propertyCollection = this.input.CustomPropertyCollection;
                return new JavaScriptCustomPropertyCollection(Engine, propertyCollection);
            }
        }

        /// <summary>
        /// Like customPropertyCollection, this builds a fresh JavaScriptInputColumnCollection over
        /// the live column collection on every read.
        /// </summary>
        [JSProperty(Name = "inputColumnCollection", IsConfigurable = false)]
        public JavaScriptInputColumnCollection InputColumnCollection
        {
            get
            {
                IDTSInputColumnCollection100 inputColumnCollection = this.input.InputColumnCollection;
                return new JavaScriptInputColumnCollection(Engine, inputColumnCollection);
            }
        }

        [JSProperty(Name = "dangling", IsConfigurable = false)]
        public bool Dangling
        {
            get { return this.input.Dangling; }
            set { this.input.Dangling = value; }
        }

        [JSProperty(Name = "isAttached", IsConfigurable = false)]
        public bool IsAttached
        {
            get { return this.input.IsAttached; }
        }

        [JSProperty(Name = "isSorted", IsConfigurable = false)]
        public bool IsSorted
        {
            get { return this.input.IsSorted; }
        }

        [JSProperty(Name = "sourceLocale", IsConfigurable = false)]
        public int SourceLocale
        {
            get { return this.input.SourceLocale; }
        }

        /// <summary>
        /// The setter unwraps the script value and casts it to DTSRowDisposition. A value that does
        /// not unwrap to that enum type, such as a plain script number, makes the cast throw
        /// InvalidCastException.
        /// </summary>
        [JSProperty(Name = "errorRowDisposition", IsConfigurable = false)]
        public object ErrorRowDisposition
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.input.ErrorRowDisposition); }
            set { this.input.ErrorRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value); }
        }

        /// <summary>
        /// Same wrap-on-read and cast-on-write handling as errorRowDisposition.
        /// </summary>
        [JSProperty(Name = "truncationRowDisposition", IsConfigurable = false)]
        public object TruncationRowDisposition
        {
            get { return TypeUtilities.WrapClrValues(Engine, this.input.TruncationRowDisposition); }
            set { this.input.TruncationRowDisposition = (DTSRowDisposition)TypeUtilities.UnwrapClrValues(value); }
        }

        [JSProperty(Name = "errorOrTruncationOperation", IsConfigurable = false)]
        public string ErrorOrTruncationOperation
        {
            get { return this.input.ErrorOrTruncationOperation; }
            set { this.input.ErrorOrTruncationOperation = value; }
        }

        /// <summary>
        /// Each read wraps the live external metadata column collection in a new
        /// JavaScriptExternalMetadataColumnCollection.
        /// </summary>
        [JSProperty(Name = "externalMetadataColumnCollection", IsConfigurable = false)]
        public JavaScriptExternalMetadataColumnCollection ExternalMetadataColumnCollection
        {
            get
            {
                IDTSExternalMetadataColumnCollection100 collection = this.input.ExternalMetadataColumnCollection;
                return new JavaScriptExternalMetadataColumnCollection(Engine, collection);
            }
        }

        /// <summary>
        /// Read-only pass-through, like buffer, isAttached, isSorted and sourceLocale.
        /// </summary>
        [JSProperty(Name = "bufferBase", IsConfigurable = false)]
        public int BufferBase
        {
            get { return this.input.BufferBase; }
        }

        [JSProperty(Name = "areInputColumnsAssociatedWithOutputColumns", IsConfigurable = false)]
        public bool AreInputColumnsAssociatedWithOutputColumns
        {
            get { return this.input.AreInputColumnsAssociatedWithOutputColumns; }
        }
        #endregion
    }
}
