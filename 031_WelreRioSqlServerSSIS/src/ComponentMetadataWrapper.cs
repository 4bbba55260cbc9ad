/*
 * Wraps the SSIS data-flow metadata tree (a component, its inputs and outputs, their columns,
 * external metadata columns, runtime connections and custom properties) in proxy classes. Each
 * proxy forwards its members to the wrapped object, but a shared ExternalHandler chain can
 * intercept selected setters and collection calls. A chain attached to a wrapper is copied onto
 * every child wrapper that a property, indexer, lookup, New/NewAt or enumerator hands out, so it
 * travels down the tree as callers navigate. At each interception point the wrapper puts the
 * incoming value into a WrapperEventArgs and invokes the chain with the wrapped object as sender;
 * a true result skips the wrapped call. Each child copies the chain when it is created, so
 * handlers must be attached before children are fetched.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Proxy for a component's metadata. It forwards every interface member to impl. Only the ID
    /// setter is offered to the handler chain. The input, output and runtime-connection collections
    /// are returned inside wrappers that carry the same chain.
    /// </summary>
    internal sealed class ComponentMetadataWrapper : IDTSComponentMetaData100
    {
        #region Fields

        /// <summary>
        /// The combined ExternalHandler chain, or null when nothing is subscribed. Members read
        /// this field once without a lock. A member therefore runs with whichever chain the last
        /// completed add or remove published, and child wrappers receive that chain as it stands at
        /// that moment.
        /// </summary>
        private ExternalHandler handlerDelegates;

        /// <summary>
        /// The wrapped metadata object. It is assigned only by the constructor and never replaced,
        /// and every forwarding member dereferences it.
        /// </summary>
        private IDTSComponentMetaData100 impl;

        #endregion

        #region Constructor

        /// <summary>
        /// The argument is stored as given, with no null check. The wrapper and any code that still
        /// holds impl share one underlying object, so changes made through either one show in both.
        /// </summary>
        public ComponentMetadataWrapper(IDTSComponentMetaData100 impl)
        {
            this.impl = impl;
        }

        #endregion

        #region Events

        /// <summary>
        /// Custom event accessors publish a new chain with a lock-free compare-and-swap loop
        /// instead of the lock that a field-like event would take. Concurrent subscriptions from
        /// several threads therefore never lose one another.
        /// </summary>
        public event ExternalHandler Handler
        {
            add
            {
                ExternalHandler oldHandler;

                // Takes a snapshot of the current chain. The loop below retries from this value
                // whenever another thread has replaced the field in the meantime.
                ExternalHandler currHandler = handlerDelegates;

                do
                {
                    oldHandler = currHandler;

                    // Delegate.Combine builds a new immutable delegate and leaves oldHandler
                    // untouched. Combining with a null oldHandler simply returns value, which is
                    // how the first subscriber gets in.
                    ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                    // The new chain is written only if the field still holds oldHandler.
                    // CompareExchange always returns the value that was in the field. If that
                    // differs from oldHandler, another thread won the race, and the loop repeats
                    // with the newer chain as its base.
                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                }
                while (currHandler != oldHandler);
            }

            remove
            {
                ExternalHandler oldHandler;

                ExternalHandler currHandler = handlerDelegates;

                do
                {
                    oldHandler = currHandler;

                    // Delegate.Remove drops the last occurrence of value's invocation list. If
                    // value is not subscribed, it returns oldHandler unchanged, so the exchange
                    // succeeds and nothing changes. Removing the only subscriber yields null,
                    // which switches interception off.
                    ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                }
                while (currHandler != oldHandler);
            }
        }

        #endregion

        #region IDTSComponentMetaData100 Members

        public bool AreInputColumnsValid
        {
            get { return impl.AreInputColumnsValid; }
        }

        public string ComponentClassID
        {
            get { return impl.ComponentClassID; }
            set { impl.ComponentClassID = value; }
        }

        public string ContactInfo
        {
            get { return impl.ContactInfo; }
            set { impl.ContactInfo = value; }
        }

        /// <summary>
        /// Each read builds a fresh CustomPropertiesWrapper, with no handler chain attached. The
        /// returned items only stop ID assignments from reaching the wrapped properties.
        /// </summary>
        public IDTSCustomPropertyCollection100 CustomPropertyCollection
        {
            get
            {
                return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
            }
        }

        public string Description
        {
            get { return impl.Description; }
            set { impl.Description = value; }
        }

        /// <summary>
        /// Both ref arguments are passed straight through. Whatever the wrapped object writes into
        /// arguments and fireAgain reaches the caller's own variables.
        /// </summary>
        public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
        {
            impl.FireCustomEvent(eventName, eventText, ref arguments, subComponent, ref fireAgain);
        }

        /// <summary>
        /// The out parameter cancel is filled by the wrapped call and handed back unchanged. The
        /// wrapper adds nothing before or after raising the error.
        /// </summary>
        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            impl.FireError(errorCode, subComponent, description, helpFile, helpContext, out cancel);
        }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            impl.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        /// <summary>
        /// Progress figures go through as given. The wrapper does no range checking on
        /// percentComplete or on the low and high count values.
        /// </summary>
        public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
            impl.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent, ref fireAgain);
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            impl.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }

        /// <summary>
        /// Returns the wrapped object's view without wrapping it. Anything reached through that
        /// view bypasses the handler chain.
        /// </summary>
        public IDTSComponentView100 GetComponentView()
        {
            return impl.GetComponentView();
        }

        public string GetErrorDescription(int errorCode)
        {
            return impl.GetErrorDescription(errorCode);
        }

        /// <summary>
        /// The getter always reads the wrapped ID. The setter is the only member of this class that
        /// consults the handler chain.
        /// </summary>
        public int ID
        {
            get { return impl.ID; }
            set
            {
                // A missing chain lets the assignment through. Otherwise the chain gets impl as
                // sender and the new ID, boxed as an int, as Value. For example, setting ID to 7
                // with a handler that returns true leaves impl.ID as it was. With several
                // handlers, only the last one's return value decides, as for any multicast
                // delegate. An exception from a handler skips the assignment and reaches the
                // caller.
                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                {
                    impl.ID = value;
                }
            }
        }

        public string IdentificationString
        {
            get { return impl.IdentificationString; }
        }

        public void IncrementPipelinePerfCounter(uint id, uint value)
        {
            impl.IncrementPipelinePerfCounter(id, value);
        }

        public void IncrementRowsRead(long rowsRead)
        {
            impl.IncrementRowsRead(rowsRead);
        }

        public void IncrementRowsWritten(long rowsWritten)
        {
            impl.IncrementRowsWritten(rowsWritten);
        }

        /// <summary>
        /// Each read creates a new InputCollectionWrapper, so two reads return different objects
        /// over the same inputs.
        /// </summary>
        public IDTSInputCollection100 InputCollection
        {
            get
            {
                InputCollectionWrapper dtsInputs = new InputCollectionWrapper(impl.InputCollection);
                // The chain is passed on only if one exists at this moment. Handlers subscribed to
                // this wrapper later do not reach a collection wrapper already handed out.
                if (handlerDelegates != null)
                {
                    // Adding the whole multicast chain appends all of its entries to the child's
                    // empty chain in their current order.
                    dtsInputs.Handler += handlerDelegates;
                }
                return dtsInputs;
            }
        }

        /// <summary>
        /// The managed component wrapper comes back unwrapped, because it is not part of the
        /// metadata tree these proxies cover.
        /// </summary>
        public CManagedComponentWrapper Instantiate()
        {
            return impl.Instantiate();
        }

        public bool IsDefaultLocale
        {
            get { return impl.IsDefaultLocale; }
        }

        public int LocaleID
        {
            get { return impl.LocaleID; }
            set { impl.LocaleID = value; }
        }

        public string Name
        {
            get { return impl.Name; }
            set { impl.Name = value; }
        }

        public DTSObjectType ObjectType
        {
            get { return impl.ObjectType; }
        }

        /// <summary>
        /// Built like InputCollection: a fresh OutputCollectionWrapper per read, carrying the chain
        /// as it stands now.
        /// </summary>
        public IDTSOutputCollection100 OutputCollection
        {
            get
            {
                // The chain given to the outputs here reaches each OutputWrapper, its output
                // columns and its external metadata columns as they are fetched.
                OutputCollectionWrapper dtsOutputs = new OutputCollectionWrapper(impl.OutputCollection);
                if (handlerDelegates != null)
                {
                    dtsOutputs.Handler += handlerDelegates;
                }
                return dtsOutputs;
            }
        }

        public int PipelineVersion
        {
            get { return impl.PipelineVersion; }
            set { impl.PipelineVersion = value; }
        }

        /// <summary>
        /// The log data is passed by ref, so any change the wrapped call makes to the byte array
        /// reference reaches the caller.
        /// </summary>
        public void PostLogMessage(string logEntryName, string computerName, string executionID, DateTime starttime, DateTime endtime, int dataSize, ref byte[] dataCode)
        {
            impl.PostLogMessage(logEntryName, computerName, executionID, starttime, endtime, dataSize, ref dataCode);
        }

        public void RemoveInvalidInputColumns()
        {
            impl.RemoveInvalidInputColumns();
        }

        /// <summary>
        /// Built like the other collections: a fresh ConnectionCollectionWrapper per read with the
        /// current chain. Through this collection a handler can intercept NewAt and
        /// RemoveObjectByIndex as well as connection ID and Name changes.
        /// </summary>
        public IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection
        {
            get
            {
                ConnectionCollectionWrapper connections = new ConnectionCollectionWrapper(impl.RuntimeConnectionCollection);
                if (handlerDelegates != null)
                {
                    connections.Handler += handlerDelegates;
                }
                return connections;
            }
        }

        public bool UsesDispositions
        {
            get { return impl.UsesDispositions; }
            set { impl.UsesDispositions = value; }
        }

        /// <summary>
        /// Validation runs on the wrapped object, which does not go through these proxies. The
        /// handler chain plays no part in validation.
        /// </summary>
        public DTSValidationStatus Validate()
        {
            return impl.Validate();
        }

        public bool ValidateExternalMetadata
        {
            get { return impl.ValidateExternalMetadata; }
            set { impl.ValidateExternalMetadata = value; }
        }

        public int Version
        {
            get { return impl.Version; }
            set { impl.Version = value; }
        }

        #endregion

        #region ExternalHandler Delegate

        /// <summary>
        /// Signature of an interceptor. sender is always the wrapped, unwrapped object whose member
        /// is being called, not the proxy. Returning true tells the proxy the call has been handled
        /// and the wrapped member must not be invoked. Returning false lets the proxy continue.
        /// </summary>
        public delegate bool ExternalHandler(object sender, WrapperEventArgs e);

        /// <summary>
        /// Contract for items that EnumeratorWrapper creates. A parameterless-constructed instance
        /// must accept its wrapped object later through Initialize and must expose the same Handler
        /// event as the other proxies.
        /// </summary>
        public interface IEnumerableItem
        {
            event ExternalHandler Handler;

            /// <summary>
            /// Receives the raw item from the underlying enumerator as object. Each implementation
            /// casts it to its own interface, so an item of another type throws
            /// InvalidCastException.
            /// </summary>
            void Initialize(object impl);
        }

        #endregion

        #region WrapperEventArgs Class

        /// <summary>
        /// Carries an intercepted value to the handler chain. For most setters it also carries a
        /// way back out, through the Result field.
        /// </summary>
        public sealed class WrapperEventArgs : EventArgs
        {
            #region Fields

            /// <summary>
            /// The incoming value, boxed for value types. It is exposed read-only through Value, so
            /// handlers cannot change what the proxy would have assigned.
            /// </summary>
            private object value;

            /// <summary>
            /// A slot that handlers may fill. Only ConnectionCollectionWrapper.NewAt reads it, as
            /// the connection to return when the chain reports true. Every other interception point
            /// ignores it.
            /// </summary>
            public object Result;

            #endregion

            #region Constructor

            /// <summary>
            /// value is whatever the caller passed: an int for IDs, lineage IDs, flags and NewAt
            /// indexes, a string for names, or the index object for RemoveObjectByIndex.
            /// </summary>
            public WrapperEventArgs(object value)
            {
                this.value = value;
            }

            #endregion

            #region Public properties

            public object Value
            {
                get { return value; }
            }

            #endregion
        }

        #endregion

        #region EnumeratorWrapper Class

        /// <summary>
        /// Enumerator that wraps each item of an underlying enumerator in a TClass proxy carrying
        /// the chain. The new() constraint is the reason every item proxy has an empty public
        /// constructor.
        /// </summary>
        public sealed class EnumeratorWrapper<TClass> : IEnumerator where TClass : IEnumerableItem, new()
        {
            #region Fields

            /// <summary>
            /// The chain copied from the collection wrapper that created this enumerator. It is
            /// given to every item produced by Current.
            /// </summary>
            private ExternalHandler handlerDelegates;

            /// <summary>
            /// The underlying enumerator. MoveNext and Reset drive it directly, so positioning and
            /// end-of-sequence behaviour are exactly its own.
            /// </summary>
            private IEnumerator impl;

            #endregion

            #region Constructor

            public EnumeratorWrapper(IEnumerator impl)
            {
                this.impl = impl;
            }

            #endregion

            #region Events

            /// <summary>
            /// Same lock-free subscribe and unsubscribe as on ComponentMetadataWrapper. Items
            /// already returned by Current keep the chain they were given.
            /// </summary>
            public event ExternalHandler Handler
            {
                add
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }

                remove
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }
            }

            #endregion

            #region IEnumerator Members

            /// <summary>
            /// The wrapped item is produced lazily, on each read, rather than once per MoveNext.
            /// </summary>
            public object Current
            {
                get
                {
                    // A new proxy is created on every read. Reading Current twice at one position
                    // gives two distinct objects around the same underlying item, so reference
                    // comparison between them fails.
                    TClass item = new TClass();

                    // Any exception the underlying Current raises, for example before the first
                    // MoveNext or after the end, propagates from here before a proxy is returned.
                    item.Initialize(impl.Current);

                    // The chain is attached after Initialize so that the proxy has its wrapped
                    // item before any handler could be invoked through it.
                    if (handlerDelegates != null)
                    {
                        item.Handler += handlerDelegates;
                    }

                    return item;
                }
            }

            /// <summary>
            /// Returns the underlying result unchanged. A false here means Current must not be read
            /// again until Reset.
            /// </summary>
            public bool MoveNext()
            {
                return impl.MoveNext();
            }

            public void Reset()
            {
                impl.Reset();
            }

            #endregion
        }

        #endregion

        #region ConnectionCollectionWrapper Class

        /// <summary>
        /// Proxy for a component's runtime connection collection. Besides wrapping each connection
        /// it returns, it is the only collection proxy that offers NewAt and RemoveObjectByIndex to
        /// the handler chain.
        /// </summary>
        internal sealed class ConnectionCollectionWrapper : IDTSRuntimeConnectionCollection100
        {
            #region Fields

            /// <summary>
            /// The chain copied from the component wrapper. ToWrapper and GetEnumerator pass it on
            /// to each ConnectionWrapper they hand out.
            /// </summary>
            private ExternalHandler handlerDelegates;

            private IDTSRuntimeConnectionCollection100 impl;

            #endregion

            #region Constructor

            public ConnectionCollectionWrapper(IDTSRuntimeConnectionCollection100 impl)
            {
                this.impl = impl;
            }

            #endregion

            #region Events

            /// <summary>
            /// Same lock-free accessors as the component wrapper. Connection wrappers handed out
            /// earlier do not see later changes.
            /// </summary>
            public event ExternalHandler Handler
            {
                add
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }

                remove
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }
            }

            #endregion

            #region IDTSRuntimeConnectionCollection100 Members

            public int Count
            {
                get { return impl.Count; }
            }

            /// <summary>
            /// The result is wrapped through ToWrapper, so the found connection carries the chain.
            /// ToWrapper wraps whatever impl.FindObjectByID returns.
            /// </summary>
            public IDTSRuntimeConnection100 FindObjectByID(int ID)
            {
                return ToWrapper(impl.FindObjectByID(ID));
            }

            public int FindObjectIndexByID(int ID)
            {
                return impl.FindObjectIndexByID(ID);
            }

            /// <summary>
            /// foreach over this collection yields ConnectionWrapper items with the chain attached.
            /// The underlying enumerator is created once, here.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                EnumeratorWrapper<ConnectionWrapper> connections = new EnumeratorWrapper<ConnectionWrapper>(impl.GetEnumerator());
                if (handlerDelegates != null)
                {
                    connections.Handler += handlerDelegates;
                }
                return connections;
            }

            /// <summary>
            /// Wrapped like FindObjectByID, so the connection it returns has its ID and Name
            /// setters intercepted.
            /// </summary>
            public IDTSRuntimeConnection100 GetObjectByID(int ID)
            {
                return ToWrapper(impl.GetObjectByID(ID));
            }

            public int GetObjectIndexByID(int ID)
            {
                return impl.GetObjectIndexByID(ID);
            }

            /// <summary>
            /// Plain New is not offered to the handler chain. It always creates the connection in
            /// the wrapped collection and wraps the result.
            /// </summary>
            public IDTSRuntimeConnection100 New()
            {
                return ToWrapper(impl.New());
            }

            /// <summary>
            /// Lets the handler chain supply or veto the connection created at index. A null result
            /// from the chain falls back to the wrapped collection's own NewAt.
            /// </summary>
            public IDTSRuntimeConnection100 NewAt(int index)
            {
                IDTSRuntimeConnection100 runtimeConnection = null;

                if (handlerDelegates != null)
                {
                    // The index is boxed as an int in Value. A handler that wants to take over
                    // must set args.Result to an IDTSRuntimeConnection100 before returning true.
                    WrapperEventArgs args = new WrapperEventArgs(index);

                    // With a true result the handler's object is used as is. It is not passed
                    // through ToWrapper, so it carries no chain unless the handler supplied a
                    // wrapper. A Result of another type throws InvalidCastException here.
                    if (handlerDelegates(impl, args))
                    {
                        runtimeConnection = (IDTSRuntimeConnection100)args.Result;
                    }
                }

                // This is reached when there is no chain, when the chain returned false, or when
                // it returned true but left Result null. For example, a handler that returns true
                // without setting Result still ends with impl.NewAt(index) being called.
                if (runtimeConnection == null)
                {
                    // The fallback connection goes through ToWrapper like New, so it carries the
                    // chain.
                    runtimeConnection = ToWrapper(impl.NewAt(index));
                }

                return runtimeConnection;
            }


            /// <summary>
            /// Clearing and removal by ID bypass the handler chain. Only RemoveObjectByIndex is
            /// intercepted.
            /// </summary>
            public void RemoveAll()
            {
                impl.RemoveAll();
            }

            public void RemoveObjectByID(int ID)
            {
                impl.RemoveObjectByID(ID);
            }

            /// <summary>
            /// index is typed object, as in the wrapped interface, and is handed to the chain as it
            /// was passed, without boxing into any other shape.
            /// </summary>
            public void RemoveObjectByIndex(object index)
            {
                // A true result from the chain skips the removal, so the connection stays in the
                // wrapped collection. Result is not read here.
                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(index)))
                {
                    impl.RemoveObjectByIndex(index);
                }
            }

            /// <summary>
            /// Reordering goes straight to the wrapped collection and is not offered to the chain.
            /// </summary>
            public void SetIndex(int index, int value)
            {
                impl.SetIndex(index, value);
            }

            /// <summary>
            /// Read-only indexer. Every access wraps the element again, so the same index returns a
            /// new ConnectionWrapper each time.
            /// </summary>
            public IDTSRuntimeConnection100 this[object index]
            {
                get { return ToWrapper(impl[index]); }
            }


            /// <summary>
            /// Unlike the other lookups, the connection found by name is returned without
            /// ToWrapper. Changes made through it bypass the handler chain.
            /// </summary>
            public IDTSRuntimeConnection100 GetRuntimeConnectionByName(string name)
            {
                return impl.GetRuntimeConnectionByName(name);
            }

            #endregion

            #region Helper methods

            /// <summary>
            /// Wraps one connection and gives it this collection's chain as it stands now.
            /// FindObjectByID, GetObjectByID, New, NewAt and the indexer all share this helper.
            /// </summary>
            private IDTSRuntimeConnection100 ToWrapper(IDTSRuntimeConnection100 impl)
            {
                ConnectionWrapper runtimeConnection = new ConnectionWrapper(impl);

                if (handlerDelegates != null)
                {
                    runtimeConnection.Handler += handlerDelegates;
                }

                return runtimeConnection;
            }

            #endregion

            #region ConnectionWrapper Class

            /// <summary>
            /// Proxy for one runtime connection. Only ID and Name assignments are offered to the
            /// handler chain. The other members pass straight through to impl.
            /// </summary>
            public sealed class ConnectionWrapper : IEnumerableItem, IDTSRuntimeConnection100
            {
                #region Fields

                /// <summary>
                /// The chain this connection received from its collection or enumerator. A null
                /// value means ID and Name assignments go straight through.
                /// </summary>
                private ExternalHandler handlerDelegates;

                /// <summary>
                /// The wrapped connection. It is set by the constructor or, for enumerator-built
                /// instances, by Initialize. Members read it without a null check.
                /// </summary>
                private IDTSRuntimeConnection100 impl;

                #endregion

                #region Constructors

                /// <summary>
                /// Required by EnumeratorWrapper's new() constraint. An instance built this way has
                /// no impl until Initialize runs.
                /// </summary>
                public ConnectionWrapper()
                { }

                public ConnectionWrapper(IDTSRuntimeConnection100 impl)
                {
                    this.impl = impl;
                }
                #endregion

                #region Events

                /// <summary>
                /// Same lock-free accessors as the component wrapper. Normally only the creating
                /// collection or enumerator subscribes.
                /// </summary>
                public event ExternalHandler Handler
                {
                    add
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }

                    remove
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }
                }

                #endregion

                #region IEnumerableItem

                /// <summary>
                /// Called once by EnumeratorWrapper.Current right after construction. The cast
                /// fails with InvalidCastException if the enumerated item is not a runtime
                /// connection.
                /// </summary>
                public void Initialize(object impl)
                {
                    this.impl = (IDTSRuntimeConnection100)impl;
                }

                #endregion

                #region IDTSRuntimeConnection100 Members

                /// <summary>
                /// The connection manager assignment is not intercepted, so a handler cannot veto
                /// linking this connection to a manager.
                /// </summary>
                public IDTSConnectionManager100 ConnectionManager
                {
                    get { return impl.ConnectionManager; }
                    set { impl.ConnectionManager = value; }
                }

                public string ConnectionManagerID
                {
                    get { return impl.ConnectionManagerID; }
                    set { impl.ConnectionManagerID = value; }
                }

                public string Description
                {
                    get { return impl.Description; }
                    set { impl.Description = value; }
                }

                /// <summary>
                /// Setting ID asks the chain first, with the wrapped connection as sender and the
                /// boxed int as Value.
                /// </summary>
                public int ID
                {
                    get { return impl.ID; }
                    set
                    {
                        // true from the chain keeps the existing ID. false, or no chain, assigns
                        // it.
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.ID = value;
                        }
                    }
                }

                public string IdentificationString
                {
                    get { return impl.IdentificationString; }
                }

                /// <summary>
                /// Name changes are offered to the chain with the new string as Value. A handler
                /// can tell them from ID changes only by the type of Value, because sender is the
                /// same connection.
                /// </summary>
                public string Name
                {
                    get { return impl.Name; }
                    set
                    {
                        // With no handler, or a false result, the wrapped connection takes the new
                        // name. A true result leaves the old name in place.
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.Name = value;
                        }
                    }
                }

                public DTSObjectType ObjectType
                {
                    get { return impl.ObjectType; }
                }

                /// <summary>
                /// Passes straight through to the wrapped connection.
                /// </summary>
                public void ReleaseConnectionManager()
                {
                    impl.ReleaseConnectionManager();
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region CustomPropertiesWrapper Class

        /// <summary>
        /// Proxy for a custom property collection. It has no handler chain. Its lookups, New, NewAt
        /// and indexer wrap each property in CustomPropertyWrapper.
        /// </summary>
        internal sealed class CustomPropertiesWrapper : IDTSCustomPropertyCollection100
        {
            #region Fields

            /// <summary>
            /// The wrapped collection, set once by the constructor. Count, index lookups and
            /// removals read it directly.
            /// </summary>
            private IDTSCustomPropertyCollection100 impl;

            #endregion

            #region Constructor

            public CustomPropertiesWrapper(IDTSCustomPropertyCollection100 impl)
            {
                this.impl = impl;
            }

            #endregion

            #region IDTSCustomPropertyCollection100 Members

            public int Count
            {
                get { return impl.Count; }
            }

            /// <summary>
            /// A CustomPropertyWrapper is built around whatever the wrapped lookup returns.
            /// </summary>
            public IDTSCustomProperty100 FindObjectByID(int ID)
            {
                return new CustomPropertyWrapper(impl.FindObjectByID(ID));
            }

            public int FindObjectIndexByID(int ID)
            {
                return impl.FindObjectIndexByID(ID);
            }

            /// <summary>
            /// The underlying enumerator is returned unwrapped. foreach over this collection yields
            /// the raw properties, whose ID setter works normally, unlike the items from the
            /// indexer and lookups.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return impl.GetEnumerator();
            }

            public IDTSCustomProperty100 GetObjectByID(int ID)
            {
                return new CustomPropertyWrapper(impl.GetObjectByID(ID));
            }

            public int GetObjectIndexByID(int ID)
            {
                return impl.GetObjectIndexByID(ID);
            }

            /// <summary>
            /// The new property is created in the wrapped collection, so it is persisted there even
            /// though the caller holds only the wrapper.
            /// </summary>
            public IDTSCustomProperty100 New()
            {
                return new CustomPropertyWrapper(impl.New());
            }

            public IDTSCustomProperty100 NewAt(int index)
            {
                return new CustomPropertyWrapper(impl.NewAt(index));
            }

            public void RemoveAll()
            {
                impl.RemoveAll();
            }

            public void RemoveObjectByID(int ID)
            {
                impl.RemoveObjectByID(ID);
            }

            public void RemoveObjectByIndex(object index)
            {
                impl.RemoveObjectByIndex(index);
            }

            public void SetIndex(int index, int value)
            {
                impl.SetIndex(index, value);
            }

            /// <summary>
            /// A new CustomPropertyWrapper is created on each access, even for the same index.
            /// </summary>
            public IDTSCustomProperty100 this[object index]
            {
                get { return new CustomPropertyWrapper(impl[index]); }
            }

            #endregion

            #region CustomPropertyWrapper Class

            /// <summary>
            /// Private proxy for one custom property. Its ID setter accepts and discards any
            /// assignment, while every other settable member writes through to the wrapped
            /// property.
            /// </summary>
            private sealed class CustomPropertyWrapper : IDTSCustomProperty100
            {
                #region Fields

                /// <summary>
                /// The wrapped property, set once by the constructor. The getters and every setter
                /// except ID read or write it.
                /// </summary>
                private IDTSCustomProperty100 impl;

                #endregion

                #region Constructor

                public CustomPropertyWrapper(IDTSCustomProperty100 impl)
                {
                    this.impl = impl;
                }

                #endregion

                #region IDTSCustomProperty100 Members

                public bool ContainsID
                {
                    get { return impl.ContainsID; }
                    set { impl.ContainsID = value; }
                }

                public string Description
                {
                    get { return impl.Description; }
                    set { impl.Description = value; }
                }

                public bool EncryptionRequired
                {
                    get { return impl.EncryptionRequired; }
                    set { impl.EncryptionRequired = value; }
                }

                public DTSCustomPropertyExpressionType ExpressionType
                {
                    get { return impl.ExpressionType; }
                    set { impl.ExpressionType = value; }
                }

                /// <summary>
                /// The getter reports the wrapped property's ID. Assignments are silently dropped,
                /// so code that sets ID through this proxy sees no change and gets no error.
                /// </summary>
                public int ID
                {
                    get { return impl.ID; }
                    set { }
                }

                public string IdentificationString
                {
                    get { return impl.IdentificationString; }
                }

                public string Name
                {
                    get { return impl.Name; }
                    set { impl.Name = value; }
                }

                public DTSObjectType ObjectType
                {
                    get { return impl.ObjectType; }
                }

                /// <summary>
                /// Persistence state is forwarded both ways.
                /// </summary>
                public DTSPersistState State
                {
                    get { return impl.State; }
                    set { impl.State = value; }
                }

                public string TypeConverter
                {
                    get { return impl.TypeConverter; }
                    set { impl.TypeConverter = value; }
                }

                public string UITypeEditor
                {
                    get { return impl.UITypeEditor; }
                    set { impl.UITypeEditor = value; }
                }

                /// <summary>
                /// Value is forwarded as an object in both directions. Boxing, conversion and type
                /// checks are left to the wrapped property.
                /// </summary>
                public object Value
                {
                    get { return impl.Value; }
                    set { impl.Value = value; }
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region ExternalColumnCollectionWrapper Class

        /// <summary>
        /// Proxy for an input's or output's external metadata columns. Every column it returns is
        /// wrapped with the chain. The collection's own members, including NewAt and
        /// RemoveObjectByIndex, are not intercepted.
        /// </summary>
        internal sealed class ExternalColumnCollectionWrapper : IDTSExternalMetadataColumnCollection100
        {
            #region Fields

            /// <summary>
            /// The chain copied from the owning InputWrapper or OutputWrapper. It is passed to each
            /// ExternalColumnWrapper created here.
            /// </summary>
            private ExternalHandler handlerDelegates;

            private IDTSExternalMetadataColumnCollection100 impl;

            #endregion

            #region Constructor

            public ExternalColumnCollectionWrapper(IDTSExternalMetadataColumnCollection100 impl)
            {
                this.impl = impl;
            }

            #endregion

            #region Events

            public event ExternalHandler Handler
            {
                add
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }

                remove
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }
            }

            #endregion

            #region IDTSExternalMetadataColumnCollection100 Members

            public int Count
            {
                get { return impl.Count; }
            }

            public IDTSExternalMetadataColumn100 FindObjectByID(int ID)
            {
                return ToWrapper(impl.FindObjectByID(ID));
            }

            public int FindObjectIndexByID(int ID)
            {
                return impl.FindObjectIndexByID(ID);
            }

            /// <summary>
            /// foreach yields ExternalColumnWrapper items carrying the chain, as built by
            /// EnumeratorWrapper.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                EnumeratorWrapper<ExternalColumnWrapper> columns = new EnumeratorWrapper<ExternalColumnWrapper>(impl.GetEnumerator());
                if (handlerDelegates != null)
                {
                    columns.Handler += handlerDelegates;
                }
                return columns;
            }

            public IDTSExternalMetadataColumn100 GetObjectByID(int ID)
            {
                return ToWrapper(impl.GetObjectByID(ID));
            }

            public int GetObjectIndexByID(int ID)
            {
                return impl.GetObjectIndexByID(ID);
            }

            /// <summary>
            /// Whether the external metadata is used, forwarded in both directions without
            /// interception.
            /// </summary>
            public bool IsUsed
            {
                get { return impl.IsUsed; }
                set { impl.IsUsed = value; }
            }

            /// <summary>
            /// New and NewAt create in the wrapped collection and then wrap. Unlike the connection
            /// collection, the chain is not asked first.
            /// </summary>
            public IDTSExternalMetadataColumn100 New()
            {
                return ToWrapper(impl.New());
            }

            public IDTSExternalMetadataColumn100 NewAt(int index)
            {
                return ToWrapper(impl.NewAt(index));
            }

            public void RemoveAll()
            {
                impl.RemoveAll();
            }

            public void RemoveObjectByID(int ID)
            {
                impl.RemoveObjectByID(ID);
            }

            /// <summary>
            /// Removal by index goes straight to the wrapped collection here. Only the connection
            /// collection offers RemoveObjectByIndex to handlers.
            /// </summary>
            public void RemoveObjectByIndex(object index)
            {
                impl.RemoveObjectByIndex(index);
            }

            public void SetIndex(int index, int value)
            {
                impl.SetIndex(index, value);
            }

            /// <summary>
            /// Re-wrapped on every access. The returned column's ID setter is intercepted.
            /// </summary>
            public IDTSExternalMetadataColumn100 this[object index]
            {
                get { return ToWrapper(impl[index]); }
            }

            #endregion

            #region Helper methods

            /// <summary>
            /// Wraps one external column with this collection's current chain. All lookups, New,
            /// NewAt and the indexer go through this helper.
            /// </summary>
            private IDTSExternalMetadataColumn100 ToWrapper(IDTSExternalMetadataColumn100 impl)
            {
                ExternalColumnWrapper column = new ExternalColumnWrapper(impl);

                if (handlerDelegates != null)
                {
                    column.Handler += handlerDelegates;
                }

                return column;
            }

            #endregion

            #region ExternalColumnWrapper Class

            /// <summary>
            /// Proxy for one external metadata column. Only ID assignments reach the chain. Name,
            /// data type, length, precision, scale, code page and mapping go straight to the
            /// wrapped column.
            /// </summary>
            public sealed class ExternalColumnWrapper : IEnumerableItem, IDTSExternalMetadataColumn100
            {
                #region Fields

                /// <summary>
                /// The chain received from the collection or enumerator. A null value means no
                /// interception.
                /// </summary>
                private ExternalHandler handlerDelegates;

                /// <summary>
                /// The wrapped column, set by the constructor or by Initialize.
                /// </summary>
                private IDTSExternalMetadataColumn100 impl;

                #endregion

                #region Constructors

                /// <summary>
                /// Parameterless form for EnumeratorWrapper. It is unusable until Initialize
                /// supplies the column.
                /// </summary>
                public ExternalColumnWrapper()
                { }

                public ExternalColumnWrapper(IDTSExternalMetadataColumn100 impl)
                {
                    this.impl = impl;
                }
                #endregion

                #region Events

                /// <summary>
                /// Same lock-free accessors as the other proxies.
                /// </summary>
                public event ExternalHandler Handler
                {
                    add
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }

                    remove
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }
                }

                #endregion

                #region IEnumerableItem

                /// <summary>
                /// Cast fails with InvalidCastException if the enumerated item is not an external
                /// metadata column.
                /// </summary>
                public void Initialize(object impl)
                {
                    this.impl = (IDTSExternalMetadataColumn100)impl;
                }

                #endregion

                #region IDTSExternalMetadataColumn100 Members

                public int CodePage
                {
                    get { return impl.CodePage; }
                    set { impl.CodePage = value; }
                }

                /// <summary>
                /// Custom properties are wrapped without the chain, as everywhere in this file.
                /// </summary>
                public IDTSCustomPropertyCollection100 CustomPropertyCollection
                {
                    get
                    {
                        return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
                    }
                }

                public DataType DataType
                {
                    get { return impl.DataType; }
                    set { impl.DataType = value; }
                }

                public string Description
                {
                    get { return impl.Description; }
                    set { impl.Description = value; }
                }

                /// <summary>
                /// Only this setter consults the chain. The Value passed is the boxed int ID.
                /// </summary>
                public int ID
                {
                    get { return impl.ID; }
                    set
                    {
                        // A true result leaves the column's ID unchanged. A false result or no
                        // chain assigns it.
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.ID = value;
                        }
                    }
                }

                public string IdentificationString
                {
                    get { return impl.IdentificationString; }
                }

                public int Length
                {
                    get { return impl.Length; }
                    set { impl.Length = value; }
                }

                /// <summary>
                /// Name is forwarded directly on external columns, unlike on inputs, outputs and
                /// output columns, where the chain can veto it.
                /// </summary>
                public string Name
                {
                    get { return impl.Name; }
                    set { impl.Name = value; }
                }

                public DTSObjectType ObjectType
                {
                    get { return impl.ObjectType; }
                }

                public int Precision
                {
                    get { return impl.Precision; }
                    set { impl.Precision = value; }
                }

                public int Scale
                {
                    get { return impl.Scale; }
                    set { impl.Scale = value; }
                }

                /// <summary>
                /// The mapped column ID is forwarded without interception.
                /// </summary>
                public int MappedColumnID
                {
                    get { return impl.MappedColumnID; }
                    set { impl.MappedColumnID = value; }
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region InputCollectionWrapper Class

        /// <summary>
        /// Proxy for a component's input collection. It wraps every input it returns with the chain
        /// and forwards all collection operations to the wrapped collection.
        /// </summary>
        internal sealed class InputCollectionWrapper : IDTSInputCollection100
        {
            #region Fields

            /// <summary>
            /// The chain copied from ComponentMetadataWrapper.InputCollection, passed on to each
            /// InputWrapper.
            /// </summary>
            private ExternalHandler handlerDelegates;

            private IDTSInputCollection100 impl;

            #endregion

            #region Constructor

            public InputCollectionWrapper(IDTSInputCollection100 impl)
            {
                this.impl = impl;
            }

            #endregion

            #region Events

            public event ExternalHandler Handler
            {
                add
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }

                remove
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }
            }

            #endregion

            #region IDTSInputCollection100 Members

            public int Count
            {
                get { return impl.Count; }
            }

            public IDTSInput100 FindObjectByID(int ID)
            {
                return ToWrapper(impl.FindObjectByID(ID));
            }

            public int FindObjectIndexByID(int ID)
            {
                return impl.FindObjectIndexByID(ID);
            }

            /// <summary>
            /// Enumerating gives InputWrapper items, each with the chain attached when Current is
            /// read.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                EnumeratorWrapper<InputWrapper> inputs = new EnumeratorWrapper<InputWrapper>(impl.GetEnumerator());
                if (handlerDelegates != null)
                {
                    inputs.Handler += handlerDelegates;
                }
                return inputs;
            }

            public IDTSInput100 GetObjectByID(int ID)
            {
                return ToWrapper(impl.GetObjectByID(ID));
            }

            public int GetObjectIndexByID(int ID)
            {
                return impl.GetObjectIndexByID(ID);
            }

            /// <summary>
            /// New and NewAt add the input to the wrapped collection first, then wrap it. They are
            /// not intercepted.
            /// </summary>
            public IDTSInput100 New()
            {
                return ToWrapper(impl.New());
            }

            public IDTSInput100 NewAt(int index)
            {
                return ToWrapper(impl.NewAt(index));
            }

            public void RemoveAll()
            {
                impl.RemoveAll();
            }

            public void RemoveObjectByID(int ID)
            {
                impl.RemoveObjectByID(ID);
            }

            public void RemoveObjectByIndex(object index)
            {
                impl.RemoveObjectByIndex(index);
            }

            public void SetIndex(int index, int value)
            {
                impl.SetIndex(index, value);
            }

            /// <summary>
            /// Each access builds a fresh InputWrapper around the indexed input.
            /// </summary>
            public IDTSInput100 this[object index]
            {
                get { return ToWrapper(impl[index]); }
            }

            #endregion

            #region Helper methods

            /// <summary>
            /// Wraps one input with this collection's current chain. Every lookup, New, NewAt and
            /// the indexer use it.
            /// </summary>
            private IDTSInput100 ToWrapper(IDTSInput100 impl)
            {
                InputWrapper input = new InputWrapper(impl);

                if (handlerDelegates != null)
                {
                    input.Handler += handlerDelegates;
                }

                return input;
            }

            #endregion

            #region InputWrapper Class

            /// <summary>
            /// Proxy for one input. ID and Name assignments reach the chain. Its component,
            /// external metadata column and input column collections are handed out as wrappers
            /// with the same chain, so interception continues further down and back up the tree.
            /// </summary>
            public sealed class InputWrapper : IEnumerableItem, IDTSInput100
            {
                #region Fields

                /// <summary>
                /// The chain received from the input collection or enumerator, and passed on to
                /// every wrapper this input creates.
                /// </summary>
                private ExternalHandler handlerDelegates;

                /// <summary>
                /// The wrapped input, set by the constructor or by Initialize.
                /// </summary>
                private IDTSInput100 impl;

                #endregion

                #region Constructors

                /// <summary>
                /// Parameterless form required by EnumeratorWrapper. It has no impl until
                /// Initialize runs.
                /// </summary>
                public InputWrapper()
                { }
                public InputWrapper(IDTSInput100 impl)
                {

                    this.impl = impl;
                }

                #endregion

                #region Events

                /// <summary>
                /// Same lock-free accessors as the other proxies.
                /// </summary>
                public event ExternalHandler Handler
                {
                    add
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }

                    remove
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }
                }

                #endregion

                #region Helper methods

                /// <summary>
                /// Called by EnumeratorWrapper after construction. It throws InvalidCastException
                /// if the item is not an input.
                /// </summary>
                public void Initialize(object impl)
                {
                    this.impl = (IDTSInput100)impl;
                }

                #endregion

                #region IDTSInput100 Members

                public int Buffer
                {
                    get { return impl.Buffer; }
                }

                /// <summary>
                /// Navigates back up to the owning component. The result is a new
                /// ComponentMetadataWrapper carrying this input's chain, so a component ID change
                /// made through it is intercepted too.
                /// </summary>
                public IDTSComponentMetaData100 Component
                {
                    get
                    {
                        ComponentMetadataWrapper component = new ComponentMetadataWrapper(impl.Component);
                        if (handlerDelegates != null)
                        {
                            component.Handler += handlerDelegates;
                        }
                        return component;
                    }
                }

                /// <summary>
                /// Custom properties are wrapped without the chain.
                /// </summary>
                public IDTSCustomPropertyCollection100 CustomPropertyCollection
                {
                    get
                    {
                        return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
                    }
                }

                public bool Dangling
                {
                    get { return impl.Dangling; }
                    set { impl.Dangling = value; }
                }

                public string Description
                {
                    get { return impl.Description; }
                    set { impl.Description = value; }
                }

                public string ErrorOrTruncationOperation
                {
                    get { return impl.ErrorOrTruncationOperation; }
                    set { impl.ErrorOrTruncationOperation = value; }
                }

                public DTSRowDisposition ErrorRowDisposition
                {
                    get { return impl.ErrorRowDisposition; }
                    set { impl.ErrorRowDisposition = value; }
                }

                /// <summary>
                /// Each read gives a new ExternalColumnCollectionWrapper whose columns inherit this
                /// input's chain.
                /// </summary>
                public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection
                {
                    get
                    {
                        ExternalColumnCollectionWrapper externalMetadataColumns = new ExternalColumnCollectionWrapper(impl.ExternalMetadataColumnCollection);
                        if (handlerDelegates != null)
                        {
                            externalMetadataColumns.Handler += handlerDelegates;
                        }
                        return externalMetadataColumns;
                    }
                }

                /// <summary>
                /// The virtual input is returned unwrapped. Columns reached through it bypass the
                /// handler chain.
                /// </summary>
                public IDTSVirtualInput100 GetVirtualInput()
                {
                    return impl.GetVirtualInput();
                }

                public bool HasSideEffects
                {
                    get { return impl.HasSideEffects; }
                    set { impl.HasSideEffects = value; }
                }

                /// <summary>
                /// The input's ID setter asks the chain first, with the wrapped input as sender.
                /// </summary>
                public int ID
                {
                    get { return impl.ID; }
                    set
                    {
                        // A true result from the chain leaves impl.ID unchanged.
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.ID = value;
                        }
                    }
                }

                public string IdentificationString
                {
                    get { return impl.IdentificationString; }
                }

                /// <summary>
                /// A fresh InputColumnCollectionWrapper per read, carrying the chain, so each input
                /// column's ID setter can be vetoed.
                /// </summary>
                public IDTSInputColumnCollection100 InputColumnCollection
                {
                    get
                    {
                        InputColumnCollectionWrapper inputColumns = new InputColumnCollectionWrapper(impl.InputColumnCollection);
                        if (handlerDelegates != null)
                        {
                            inputColumns.Handler += handlerDelegates;
                        }
                        return inputColumns;
                    }
                }

                public bool IsAttached
                {
                    get { return impl.IsAttached; }
                }

                public bool IsSorted
                {
                    get { return impl.IsSorted; }
                }

                /// <summary>
                /// Name changes reach the chain with the new string as Value. A true result keeps
                /// the old name.
                /// </summary>
                public string Name
                {
                    get { return impl.Name; }
                    set
                    {
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.Name = value;
                        }
                    }
                }

                public DTSObjectType ObjectType
                {
                    get { return impl.ObjectType; }
                }

                public int SourceLocale
                {
                    get { return impl.SourceLocale; }
                }

                public DTSRowDisposition TruncationRowDisposition
                {
                    get { return impl.TruncationRowDisposition; }
                    set { impl.TruncationRowDisposition = value; }
                }

                public bool AreInputColumnsAssociatedWithOutputColumns
                {
                    get { return impl.AreInputColumnsAssociatedWithOutputColumns; }
                }

                /// <summary>
                /// Both arrays are passed by ref, so the arrays the wrapped call produces come back
                /// to the caller directly.
                /// </summary>
                public void SuggestNameBasedLineageIDMappings(ref int[] inputCols, ref int[] outputCols)
                {
                    impl.SuggestNameBasedLineageIDMappings(ref inputCols, ref outputCols);
                }

                public int BufferBase { get { return impl.BufferBase; } }

                #endregion

                #region InputColumnCollectionWrapper Class

                /// <summary>
                /// Proxy for one input's column collection. Lookups by ID, lineage ID and name,
                /// New, NewAt and the indexer all return InputColumnWrapper items with the chain
                /// attached.
                /// </summary>
                public sealed class InputColumnCollectionWrapper : IDTSInputColumnCollection100
                {
                    #region Fields

                    /// <summary>
                    /// The chain copied from the owning InputWrapper, given to each input column
                    /// wrapper.
                    /// </summary>
                    private ExternalHandler handlerDelegates;

                    private IDTSInputColumnCollection100 impl;

                    #endregion

                    #region Constructor

                    public InputColumnCollectionWrapper(IDTSInputColumnCollection100 impl)
                    {
                        this.impl = impl;
                    }

                    #endregion

                    #region Events

                    public event ExternalHandler Handler
                    {
                        add
                        {
                            ExternalHandler oldHandler;

                            ExternalHandler currHandler = handlerDelegates;

                            do
                            {
                                oldHandler = currHandler;

                                ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                                currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                            }
                            while (currHandler != oldHandler);
                        }

                        remove
                        {
                            ExternalHandler oldHandler;

                            ExternalHandler currHandler = handlerDelegates;

                            do
                            {
                                oldHandler = currHandler;

                                ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                                currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                            }
                            while (currHandler != oldHandler);
                        }
                    }

                    #endregion

                    #region IDTSInputColumnCollection100 Members

                    public int Count
                    {
                        get { return impl.Count; }
                    }

                    public IDTSInputColumn100 FindObjectByID(int ID)
                    {
                        return ToWrapper(impl.FindObjectByID(ID));
                    }

                    public int FindObjectIndexByID(int ID)
                    {
                        return impl.FindObjectIndexByID(ID);
                    }

                    /// <summary>
                    /// Enumerating yields InputColumnWrapper items built by EnumeratorWrapper.
                    /// </summary>
                    public IEnumerator GetEnumerator()
                    {
                        EnumeratorWrapper<InputColumnWrapper> columns = new EnumeratorWrapper<InputColumnWrapper>(impl.GetEnumerator());
                        if (handlerDelegates != null)
                        {
                            columns.Handler += handlerDelegates;
                        }
                        return columns;
                    }

                    /// <summary>
                    /// The column found by lineage ID is wrapped in the same way as a lookup by ID.
                    /// </summary>
                    public IDTSInputColumn100 GetInputColumnByLineageID(int lineageID)
                    {
                        return ToWrapper(impl.GetInputColumnByLineageID(lineageID));
                    }

                    /// <summary>
                    /// Both names are passed through unchanged, and the result is wrapped with the
                    /// chain.
                    /// </summary>
                    public IDTSInputColumn100 GetInputColumnByName(string virtualInputName, string name)
                    {
                        return ToWrapper(impl.GetInputColumnByName(virtualInputName, name));
                    }

                    public IDTSInputColumn100 GetObjectByID(int ID)
                    {
                        return ToWrapper(impl.GetObjectByID(ID));
                    }

                    public int GetObjectIndexByID(int ID)
                    {
                        return impl.GetObjectIndexByID(ID);
                    }

                    /// <summary>
                    /// Creation goes to the wrapped collection without consulting the chain.
                    /// </summary>
                    public IDTSInputColumn100 New()
                    {
                        return ToWrapper(impl.New());
                    }

                    public IDTSInputColumn100 NewAt(int index)
                    {
                        return ToWrapper(impl.NewAt(index));
                    }

                    public void RemoveAll()
                    {
                        impl.RemoveAll();
                    }

                    public void RemoveObjectByID(int ID)
                    {
                        impl.RemoveObjectByID(ID);
                    }

                    /// <summary>
                    /// Removal by index is not intercepted for input columns.
                    /// </summary>
                    public void RemoveObjectByIndex(object index)
                    {
                        impl.RemoveObjectByIndex(index);
                    }

                    public void SetIndex(int index, int value)
                    {
                        impl.SetIndex(index, value);
                    }

                    public IDTSInputColumn100 this[object index]
                    {
                        get { return ToWrapper(impl[index]); }
                    }

                    #endregion

                    #region Helper methods

                    /// <summary>
                    /// Wraps one input column with the collection's current chain.
                    /// </summary>
                    private IDTSInputColumn100 ToWrapper(IDTSInputColumn100 impl)
                    {
                        InputColumnWrapper column = new InputColumnWrapper(impl);

                        if (handlerDelegates != null)
                        {
                            column.Handler += handlerDelegates;
                        }

                        return column;
                    }

                    #endregion

                    #region InputColumnWrapper Class

                    /// <summary>
                    /// Proxy for one input column. Only ID assignments reach the chain. LineageID,
                    /// name, usage type and the other settable values go straight through.
                    /// </summary>
                    public sealed class InputColumnWrapper : IEnumerableItem, IDTSInputColumn100
                    {
                        #region Fields

                        /// <summary>
                        /// The chain received from the column collection or enumerator.
                        /// </summary>
                        private ExternalHandler handlerDelegates;

                        /// <summary>
                        /// The wrapped input column, set by the constructor or by Initialize.
                        /// </summary>
                        private IDTSInputColumn100 impl;

                        #endregion

                        #region Constructors

                        /// <summary>
                        /// Parameterless form for EnumeratorWrapper's new() constraint.
                        /// </summary>
                        public InputColumnWrapper()
                        { }

                        public InputColumnWrapper(IDTSInputColumn100 impl)
                        {
                            this.impl = impl;
                        }

                        #endregion

                        #region Events

                        /// <summary>
                        /// Same lock-free accessors as the other proxies.
                        /// </summary>
                        public event ExternalHandler Handler
                        {
                            add
                            {
                                ExternalHandler oldHandler;

                                ExternalHandler currHandler = handlerDelegates;

                                do
                                {
                                    oldHandler = currHandler;

                                    ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                                }
                                while (currHandler != oldHandler);
                            }

                            remove
                            {
                                ExternalHandler oldHandler;

                                ExternalHandler currHandler = handlerDelegates;

                                do
                                {
                                    oldHandler = currHandler;

                                    ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                                }
                                while (currHandler != oldHandler);
                            }
                        }

                        #endregion

                        #region IEnumerableItem

                        /// <summary>
                        /// Throws InvalidCastException if the enumerated item is not an input
                        /// column.
                        /// </summary>
                        public void Initialize(object impl)
                        {
                            this.impl = (IDTSInputColumn100)impl;
                        }

                        #endregion

                        #region IDTSInputColumn100 Members

                        /// <summary>
                        /// Code page, comparison flags, data type, length, precision and scale are
                        /// read-only on this proxy and simply read the wrapped column.
                        /// </summary>
                        public int CodePage
                        {
                            get { return impl.CodePage; }
                        }

                        public int ComparisonFlags
                        {
                            get { return impl.ComparisonFlags; }
                        }

                        public IDTSCustomPropertyCollection100 CustomPropertyCollection
                        {
                            get
                            {
                                return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
                            }
                        }

                        public DataType DataType
                        {
                            get { return impl.DataType; }
                        }

                        /// <summary>
                        /// The error code is passed through, and the wrapped column's description
                        /// comes back.
                        /// </summary>
                        public string DescribeRedirectedErrorCode(int errCode)
                        {
                            return impl.DescribeRedirectedErrorCode(errCode);
                        }

                        public string Description
                        {
                            get { return impl.Description; }
                            set { impl.Description = value; }
                        }

                        public string ErrorOrTruncationOperation
                        {
                            get { return impl.ErrorOrTruncationOperation; }
                            set { impl.ErrorOrTruncationOperation = value; }
                        }

                        public DTSRowDisposition ErrorRowDisposition
                        {
                            get { return impl.ErrorRowDisposition; }
                            set { impl.ErrorRowDisposition = value; }
                        }

                        public int ExternalMetadataColumnID
                        {
                            get { return impl.ExternalMetadataColumnID; }
                            set { impl.ExternalMetadataColumnID = value; }
                        }

                        /// <summary>
                        /// Setting the input column ID is offered to the chain with the boxed int
                        /// value.
                        /// </summary>
                        public int ID
                        {
                            get { return impl.ID; }
                            set
                            {
                                // A true result leaves the wrapped column's ID unchanged.
                                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                                {
                                    impl.ID = value;
                                }
                            }
                        }

                        public string IdentificationString
                        {
                            get { return impl.IdentificationString; }
                        }

                        public bool IsValid
                        {
                            get { return impl.IsValid; }
                        }

                        public int Length
                        {
                            get { return impl.Length; }
                        }

                        /// <summary>
                        /// LineageID is forwarded directly here. On output columns the same setter
                        /// goes through the chain.
                        /// </summary>
                        public int LineageID
                        {
                            get { return impl.LineageID; }
                            set { impl.LineageID = value; }
                        }

                        public string Name
                        {
                            get { return impl.Name; }
                            set { impl.Name = value; }
                        }

                        public DTSObjectType ObjectType
                        {
                            get { return impl.ObjectType; }
                        }

                        public int Precision
                        {
                            get { return impl.Precision; }
                        }

                        public int Scale
                        {
                            get { return impl.Scale; }
                        }

                        public int SortKeyPosition
                        {
                            get { return impl.SortKeyPosition; }
                        }

                        public DTSRowDisposition TruncationRowDisposition
                        {
                            get { return impl.TruncationRowDisposition; }
                            set { impl.TruncationRowDisposition = value; }
                        }

                        public string UpstreamComponentName
                        {
                            get { return impl.UpstreamComponentName; }
                        }

                        /// <summary>
                        /// Usage type changes go straight to the wrapped column without
                        /// interception.
                        /// </summary>
                        public DTSUsageType UsageType
                        {
                            get { return impl.UsageType; }
                            set { impl.UsageType = value; }
                        }

                        public bool IsAssociatedWithOutputColumn
                        {
                            get { return impl.IsAssociatedWithOutputColumn; }
                        }

                        public int MappedColumnID
                        {
                            get { return impl.MappedColumnID; }
                            set { impl.MappedColumnID = value; }
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region OutputCollectionWrapper Class

        /// <summary>
        /// Proxy for a component's output collection. Each output it returns is wrapped with the
        /// chain, and every collection operation is forwarded.
        /// </summary>
        internal sealed class OutputCollectionWrapper : IDTSOutputCollection100
        {
            #region Fields

            /// <summary>
            /// The chain copied from ComponentMetadataWrapper.OutputCollection, passed to each
            /// OutputWrapper.
            /// </summary>
            private ExternalHandler handlerDelegates;

            private IDTSOutputCollection100 impl;

            #endregion

            #region Constructor

            public OutputCollectionWrapper(IDTSOutputCollection100 impl)
            {
                this.impl = impl;
            }

            #endregion

            #region Events

            public event ExternalHandler Handler
            {
                add
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }

                remove
                {
                    ExternalHandler oldHandler;

                    ExternalHandler currHandler = handlerDelegates;

                    do
                    {
                        oldHandler = currHandler;

                        ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                        currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                    }
                    while (currHandler != oldHandler);
                }
            }

            #endregion

            #region IDTSOutputCollection100 Members

            public int Count
            {
                get { return impl.Count; }
            }

            public IDTSOutput100 FindObjectByID(int ID)
            {
                return ToWrapper(impl.FindObjectByID(ID));
            }

            public int FindObjectIndexByID(int ID)
            {
                return impl.FindObjectIndexByID(ID);
            }

            /// <summary>
            /// Enumerating gives OutputWrapper items with the chain attached.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                EnumeratorWrapper<OutputWrapper> outputs = new EnumeratorWrapper<OutputWrapper>(impl.GetEnumerator());
                if (handlerDelegates != null)
                {
                    outputs.Handler += handlerDelegates;
                }
                return outputs;
            }

            public IDTSOutput100 GetObjectByID(int ID)
            {
                return ToWrapper(impl.GetObjectByID(ID));
            }

            public int GetObjectIndexByID(int ID)
            {
                return impl.GetObjectIndexByID(ID);
            }

            /// <summary>
            /// The output is created in the wrapped collection first and then wrapped. The chain is
            /// not consulted.
            /// </summary>
            public IDTSOutput100 New()
            {
                return ToWrapper(impl.New());
            }

            public IDTSOutput100 NewAt(int index)
            {
                return ToWrapper(impl.NewAt(index));
            }

            public void RemoveAll()
            {
                impl.RemoveAll();
            }

            public void RemoveObjectByID(int ID)
            {
                impl.RemoveObjectByID(ID);
            }

            /// <summary>
            /// Removal by index is not intercepted for outputs.
            /// </summary>
            public void RemoveObjectByIndex(object index)
            {
                impl.RemoveObjectByIndex(index);
            }

            public void SetIndex(int index, int value)
            {
                impl.SetIndex(index, value);
            }

            /// <summary>
            /// Re-wrapped on each access.
            /// </summary>
            public IDTSOutput100 this[object index]
            {
                get { return ToWrapper(impl[index]); }
            }

            #endregion

            #region Helper methods

            /// <summary>
            /// Wraps one output, despite the local's name, with the collection's current chain.
            /// </summary>
            private IDTSOutput100 ToWrapper(IDTSOutput100 impl)
            {
                OutputWrapper column = new OutputWrapper(impl);

                if (handlerDelegates != null)
                {
                    column.Handler += handlerDelegates;
                }

                return column;
            }

            #endregion

            #region OutputWrapper Class

            /// <summary>
            /// Proxy for one output. ID and Name assignments reach the chain, and IsSorted can be
            /// set only while the output has no synchronous input. The component, external metadata
            /// columns and output columns are handed out as wrappers with the same chain.
            /// </summary>
            public sealed class OutputWrapper : IEnumerableItem, IDTSOutput100
            {
                #region Fields

                /// <summary>
                /// The chain received from the output collection or enumerator, and passed on to
                /// the wrappers this output creates.
                /// </summary>
                private ExternalHandler handlerDelegates;

                /// <summary>
                /// The wrapped output, set by the constructor or by Initialize.
                /// </summary>
                private IDTSOutput100 impl;

                #endregion

                #region Constructors

                /// <summary>
                /// Parameterless form for EnumeratorWrapper. It has no impl until Initialize.
                /// </summary>
                public OutputWrapper()
                { }
                public OutputWrapper(IDTSOutput100 impl)
                {

                    this.impl = impl;
                }

                #endregion

                #region Events

                /// <summary>
                /// Same lock-free accessors as the other proxies.
                /// </summary>
                public event ExternalHandler Handler
                {
                    add
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }

                    remove
                    {
                        ExternalHandler oldHandler;

                        ExternalHandler currHandler = handlerDelegates;

                        do
                        {
                            oldHandler = currHandler;

                            ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                            currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                        }
                        while (currHandler != oldHandler);
                    }
                }

                #endregion

                #region IEnumerableItem

                /// <summary>
                /// Throws InvalidCastException if the enumerated item is not an output.
                /// </summary>
                public void Initialize(object impl)
                {
                    this.impl = (IDTSOutput100)impl;
                }

                #endregion

                #region IDTSOutput100 Members

                public int Buffer
                {
                    get { return impl.Buffer; }
                }

                /// <summary>
                /// Goes back up to the owning component as a new ComponentMetadataWrapper with this
                /// output's chain.
                /// </summary>
                public IDTSComponentMetaData100 Component
                {
                    get
                    {
                        ComponentMetadataWrapper component = new ComponentMetadataWrapper(impl.Component);
                        if (handlerDelegates != null)
                        {
                            component.Handler += handlerDelegates;
                        }
                        return component;
                    }
                }

                /// <summary>
                /// Custom properties are wrapped without the chain.
                /// </summary>
                public IDTSCustomPropertyCollection100 CustomPropertyCollection
                {
                    get
                    {
                        return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
                    }
                }

                public bool Dangling
                {
                    get { return impl.Dangling; }
                    set { impl.Dangling = value; }
                }

                public bool DeleteOutputOnPathDetached
                {
                    get { return impl.DeleteOutputOnPathDetached; }
                    set { impl.DeleteOutputOnPathDetached = value; }
                }

                public string Description
                {
                    get { return impl.Description; }
                    set { impl.Description = value; }
                }

                public string ErrorOrTruncationOperation
                {
                    get { return impl.ErrorOrTruncationOperation; }
                    set { impl.ErrorOrTruncationOperation = value; }
                }

                public DTSRowDisposition ErrorRowDisposition
                {
                    get { return impl.ErrorRowDisposition; }
                    set { impl.ErrorRowDisposition = value; }
                }

                public int ExclusionGroup
                {
                    get { return impl.ExclusionGroup; }
                    set { impl.ExclusionGroup = value; }
                }

                /// <summary>
                /// A new ExternalColumnCollectionWrapper per read, carrying this output's chain.
                /// </summary>
                public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection
                {
                    get
                    {
                        ExternalColumnCollectionWrapper externalMetadataColumns = new ExternalColumnCollectionWrapper(impl.ExternalMetadataColumnCollection);
                        if (handlerDelegates != null)
                        {
                            externalMetadataColumns.Handler += handlerDelegates;
                        }
                        return externalMetadataColumns;
                    }
                }

                public bool HasSideEffects
                {
                    get { return impl.HasSideEffects; }
                    set { impl.HasSideEffects = value; }
                }

                /// <summary>
                /// The output ID setter is offered to the chain with the boxed int as Value.
                /// </summary>
                public int ID
                {
                    get { return impl.ID; }
                    set
                    {
                        // A true result keeps the existing output ID.
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.ID = value;
                        }
                    }
                }

                public string IdentificationString
                {
                    get { return impl.IdentificationString; }
                }

                public bool IsAttached
                {
                    get { return impl.IsAttached; }
                }

                public bool IsErrorOut
                {
                    get { return impl.IsErrorOut; }
                    set { impl.IsErrorOut = value; }
                }

                /// <summary>
                /// The getter always reads the wrapped output. The setter depends on
                /// SynchronousInputID, read through this proxy.
                /// </summary>
                public bool IsSorted
                {
                    get { return impl.IsSorted; }
                    set
                    {
                        // The flag is written only when SynchronousInputID is 0. For example, with
                        // SynchronousInputID 5, setting IsSorted to true does nothing and raises
                        // no error, and the getter still returns the wrapped value.
                        if (SynchronousInputID == 0)
                        {
                            impl.IsSorted = value;
                        }
                    }
                }

                /// <summary>
                /// Name changes reach the chain. A true result keeps the old name.
                /// </summary>
                public string Name
                {
                    get { return impl.Name; }
                    set
                    {
                        if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                        {
                            impl.Name = value;
                        }
                    }
                }

                public DTSObjectType ObjectType
                {
                    get { return impl.ObjectType; }
                }

                /// <summary>
                /// A fresh OutputColumnCollectionWrapper per read with the chain. Its columns
                /// intercept ID, LineageID, Name and SpecialFlags.
                /// </summary>
                public IDTSOutputColumnCollection100 OutputColumnCollection
                {
                    get
                    {
                        OutputColumnCollectionWrapper outputColumns = new OutputColumnCollectionWrapper(impl.OutputColumnCollection);
                        if (handlerDelegates != null)
                        {
                            outputColumns.Handler += handlerDelegates;
                        }
                        return outputColumns;
                    }
                }

                /// <summary>
                /// Forwarded both ways without interception. Its current value decides whether the
                /// IsSorted setter takes effect.
                /// </summary>
                public int SynchronousInputID
                {
                    get { return impl.SynchronousInputID; }
                    set { impl.SynchronousInputID = value; }
                }

                public DTSRowDisposition TruncationRowDisposition
                {
                    get { return impl.TruncationRowDisposition; }
                    set { impl.TruncationRowDisposition = value; }
                }

                #endregion

                #region OutputColumnCollectionWrapper Class

                /// <summary>
                /// Proxy for one output's column collection. Every column it returns, by ID, by
                /// lineage ID, by index, through New or NewAt, or while enumerating, is wrapped
                /// with the chain.
                /// </summary>
                public sealed class OutputColumnCollectionWrapper : IDTSOutputColumnCollection100
                {
                    #region Fields

                    /// <summary>
                    /// The chain copied from the owning OutputWrapper, given to each output column
                    /// wrapper.
                    /// </summary>
                    private ExternalHandler handlerDelegates;

                    private IDTSOutputColumnCollection100 impl;

                    #endregion

                    #region Constructor

                    public OutputColumnCollectionWrapper(IDTSOutputColumnCollection100 impl)
                    {
                        this.impl = impl;
                    }

                    #endregion

                    #region Events

                    /// <summary>
                    /// Same lock-free accessors as the other proxies.
                    /// </summary>
                    public event ExternalHandler Handler
                    {
                        add
                        {
                            ExternalHandler oldHandler;

                            ExternalHandler currHandler = handlerDelegates;

                            do
                            {
                                oldHandler = currHandler;

                                ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                                currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                            }
                            while (currHandler != oldHandler);
                        }

                        remove
                        {
                            ExternalHandler oldHandler;

                            ExternalHandler currHandler = handlerDelegates;

                            do
                            {
                                oldHandler = currHandler;

                                ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                                currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                            }
                            while (currHandler != oldHandler);
                        }
                    }

                    #endregion

                    #region IDTSOutputColumnCollection100 Members

                    public int Count
                    {
                        get { return impl.Count; }
                    }

                    public IDTSOutputColumn100 FindObjectByID(int ID)
                    {
                        return ToWrapper(impl.FindObjectByID(ID));
                    }

                    public int FindObjectIndexByID(int ID)
                    {
                        return impl.FindObjectIndexByID(ID);
                    }

                    /// <summary>
                    /// Enumerating yields OutputColumnWrapper items with the chain attached.
                    /// </summary>
                    public IEnumerator GetEnumerator()
                    {
                        EnumeratorWrapper<OutputColumnWrapper> columns = new EnumeratorWrapper<OutputColumnWrapper>(impl.GetEnumerator());
                        if (handlerDelegates != null)
                        {
                            columns.Handler += handlerDelegates;
                        }
                        return columns;
                    }

                    public IDTSOutputColumn100 GetObjectByID(int ID)
                    {
                        return ToWrapper(impl.GetObjectByID(ID));
                    }

                    public int GetObjectIndexByID(int ID)
                    {
                        return impl.GetObjectIndexByID(ID);
                    }

                    /// <summary>
                    /// The column found by lineage ID is wrapped with the chain like any other
                    /// lookup.
                    /// </summary>
                    public IDTSOutputColumn100 GetOutputColumnByLineageID(int lineageID)
                    {
                        return ToWrapper(impl.GetOutputColumnByLineageID(lineageID));
                    }

                    /// <summary>
                    /// New and NewAt add the column in the wrapped collection without asking the
                    /// chain, then wrap it.
                    /// </summary>
                    public IDTSOutputColumn100 New()
                    {
                        return ToWrapper(impl.New());
                    }

                    public IDTSOutputColumn100 NewAt(int index)
                    {
                        return ToWrapper(impl.NewAt(index));
                    }

                    public void RemoveAll()
                    {
                        impl.RemoveAll();
                    }

                    public void RemoveObjectByID(int ID)
                    {
                        impl.RemoveObjectByID(ID);
                    }

                    /// <summary>
                    /// Removal by index goes straight through for output columns.
                    /// </summary>
                    public void RemoveObjectByIndex(object index)
                    {
                        impl.RemoveObjectByIndex(index);
                    }

                    public void SetIndex(int index, int value)
                    {
                        impl.SetIndex(index, value);
                    }

                    /// <summary>
                    /// A new OutputColumnWrapper is created on each access.
                    /// </summary>
                    public IDTSOutputColumn100 this[object index]
                    {
                        get { return ToWrapper(impl[index]); }
                    }

                    #endregion

                    #region Helper methods

                    /// <summary>
                    /// Wraps one output column with the collection's current chain.
                    /// </summary>
                    private IDTSOutputColumn100 ToWrapper(IDTSOutputColumn100 impl)
                    {
                        OutputColumnWrapper column = new OutputColumnWrapper(impl);

                        if (handlerDelegates != null)
                        {
                            column.Handler += handlerDelegates;
                        }

                        return column;
                    }

                    #endregion

                    #region OutputColumnWrapper Class

                    /// <summary>
                    /// Proxy for one output column. ID, LineageID, Name and SpecialFlags
                    /// assignments reach the chain. Exceptions from ComparisonFlags and
                    /// SortKeyPosition assignments are discarded. The rest is forwarded.
                    /// </summary>
                    public sealed class OutputColumnWrapper : IEnumerableItem, IDTSOutputColumn100
                    {
                        #region Fields

                        /// <summary>
                        /// The chain received from the column collection or enumerator.
                        /// </summary>
                        private ExternalHandler handlerDelegates;

                        /// <summary>
                        /// The wrapped output column, set by the constructor or by Initialize.
                        /// </summary>
                        private IDTSOutputColumn100 impl;

                        #endregion

                        #region Constructors

                        /// <summary>
                        /// Parameterless form for EnumeratorWrapper's new() constraint.
                        /// </summary>
                        public OutputColumnWrapper()
                        { }

                        public OutputColumnWrapper(IDTSOutputColumn100 impl)
                        {
                            this.impl = impl;
                        }

                        #endregion

                        #region Events

                        /// <summary>
                        /// Same lock-free accessors as the other proxies.
                        /// </summary>
                        public event ExternalHandler Handler
                        {
                            add
                            {
                                ExternalHandler oldHandler;

                                ExternalHandler currHandler = handlerDelegates;

                                do
                                {
                                    oldHandler = currHandler;

                                    ExternalHandler newHandler = (ExternalHandler)Delegate.Combine(oldHandler, value);

                                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                                }
                                while (currHandler != oldHandler);
                            }

                            remove
                            {
                                ExternalHandler oldHandler;

                                ExternalHandler currHandler = handlerDelegates;

                                do
                                {
                                    oldHandler = currHandler;

                                    ExternalHandler newHandler = (ExternalHandler)Delegate.Remove(oldHandler, value);

                                    currHandler = System.Threading.Interlocked.CompareExchange(ref handlerDelegates, newHandler, oldHandler);
                                }
                                while (currHandler != oldHandler);
                            }
                        }

                        #endregion

                        #region IEnumerableItem

                        /// <summary>
                        /// Throws InvalidCastException if the enumerated item is not an output
                        /// column.
                        /// </summary>
                        public void Initialize(object impl)
                        {
                            this.impl = (IDTSOutputColumn100)impl;
                        }

                        #endregion

                        #region IDTSOutputColumn100 Members

                        public int CodePage
                        {
                            get { return impl.CodePage; }
                        }

                        /// <summary>
                        /// The getter reads the wrapped flags. The setter is not offered to the
                        /// chain.
                        /// </summary>
                        public int ComparisonFlags
                        {
                            get { return impl.ComparisonFlags; }
                            set
                            {
                                // Any exception from the wrapped setter is caught and discarded.
                                // The caller sees no error, and the flags keep whatever value the
                                // wrapped column has.
                                try
                                {
                                    impl.ComparisonFlags = value;
                                }
                                catch (Exception)
                                { }
                            }
                        }

                        public IDTSCustomPropertyCollection100 CustomPropertyCollection
                        {
                            get
                            {
                                return new CustomPropertiesWrapper(impl.CustomPropertyCollection);
                            }
                        }

                        public DataType DataType
                        {
                            get { return impl.DataType; }
                        }

                        public string Description
                        {
                            get { return impl.Description; }
                            set { impl.Description = value; }
                        }

                        public string ErrorOrTruncationOperation
                        {
                            get { return impl.ErrorOrTruncationOperation; }
                            set { impl.ErrorOrTruncationOperation = value; }
                        }

                        public DTSRowDisposition ErrorRowDisposition
                        {
                            get { return impl.ErrorRowDisposition; }
                            set { impl.ErrorRowDisposition = value; }
                        }

                        public int ExternalMetadataColumnID
                        {
                            get { return impl.ExternalMetadataColumnID; }
                            set { impl.ExternalMetadataColumnID = value; }
                        }

                        /// <summary>
                        /// The ID setter is offered to the chain with the boxed int.
                        /// </summary>
                        public int ID
                        {
                            get { return impl.ID; }
                            set
                            {
                                // A true result leaves the wrapped column's ID unchanged.
                                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                                {
                                    impl.ID = value;
                                }
                            }
                        }

                        public string IdentificationString
                        {
                            get { return impl.IdentificationString; }
                        }

                        public int Length
                        {
                            get { return impl.Length; }
                        }

                        /// <summary>
                        /// Unlike on input columns, lineage ID changes reach the chain, as a boxed
                        /// int. A handler sees the same sender and value type as for ID, so it
                        /// cannot tell the two apart from the arguments alone.
                        /// </summary>
                        public int LineageID
                        {
                            get { return impl.LineageID; }
                            set
                            {
                                // With no chain, or a false result, the new lineage ID is written.
                                // A true result keeps the old one.
                                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                                {
                                    impl.LineageID = value;
                                }
                            }
                        }

                        /// <summary>
                        /// Name changes are offered to the chain with the string as Value.
                        /// </summary>
                        public string Name
                        {
                            get { return impl.Name; }
                            set
                            {
                                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                                {
                                    impl.Name = value;
                                }
                            }
                        }

                        public DTSObjectType ObjectType
                        {
                            get { return impl.ObjectType; }
                        }

                        public int Precision
                        {
                            get { return impl.Precision; }
                        }

                        public int Scale
                        {
                            get { return impl.Scale; }
                        }

                        /// <summary>
                        /// Data type, length, precision, scale and code page are set in one call
                        /// that goes straight to the wrapped column. The chain is not consulted.
                        /// </summary>
                        public void SetDataTypeProperties(DataType dataType, int length, int precision, int scale, int codePage)
                        {
                            impl.SetDataTypeProperties(dataType, length, precision, scale, codePage);
                        }

                        /// <summary>
                        /// The getter reads the wrapped position. The setter is not offered to the
                        /// chain.
                        /// </summary>
                        public int SortKeyPosition
                        {
                            get { return impl.SortKeyPosition; }
                            set
                            {
                                // Exceptions from the wrapped setter are caught and discarded, as
                                // for ComparisonFlags, so a rejected sort key position leaves the
                                // old value with no error.
                                try
                                {
                                    impl.SortKeyPosition = value;
                                }
                                catch (Exception)
                                { }
                            }
                        }

                        /// <summary>
                        /// SpecialFlags changes reach the chain as a boxed int, the same value
                        /// shape as ID and LineageID.
                        /// </summary>
                        public int SpecialFlags
                        {
                            get { return impl.SpecialFlags; }
                            set
                            {
                                // A true result keeps the existing flags. Otherwise they are
                                // written to the wrapped column.
                                if (handlerDelegates == null || !handlerDelegates(impl, new WrapperEventArgs(value)))
                                {
                                    impl.SpecialFlags = value;
                                }
                            }
                        }

                        public DTSRowDisposition TruncationRowDisposition
                        {
                            get { return impl.TruncationRowDisposition; }
                            set { impl.TruncationRowDisposition = value; }
                        }

                        /// <summary>
                        /// The mapped column ID is forwarded without interception.
                        /// </summary>
                        public int MappedColumnID
                        {
                            get { return impl.MappedColumnID; }
                            set { impl.MappedColumnID = value; }
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
