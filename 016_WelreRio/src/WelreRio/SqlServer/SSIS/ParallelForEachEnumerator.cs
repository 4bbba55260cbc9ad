/*
 * Exposes an SSIS Foreach enumerator whose calls are all forwarded to a nested Wrapper around a
 * native inner enumerator. The Wrapper pulls the inner enumerator and its property provider out of
 * a ForEachEnumeratorHost with Utils.GetField. It is meant to be shared: initialization runs once,
 * GetEnumerator builds the inner IEnumerator once and hands back the Wrapper itself, and MoveNext
 * is locked and gated by an AutoResetEvent, so each advance waits until the previous item's
 * Current has been read. The internal Enumerator setter must be called before any other member,
 * because every member reads the wrapper it stores.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParallelForEachEnumerator : Microsoft.SqlServer.Dts.Runtime.ForEachEnumerator, IDTSComponentPersist
    {
        /// <summary>
        /// Assigned only through the internal Enumerator setter; stays null until then.
        /// </summary>
        private Wrapper enumerator;

        public ParallelForEachEnumerator() : base()
        {
        }

        public override void InitializeForEachEnumerator(Microsoft.SqlServer.Dts.Runtime.Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker)
        {
            // Converts the managed connections, events and reference tracker to their wrapper
            // interfaces before handing them on; the tracker's inner object is read by field name
            // through Utils.GetField.
            enumerator.InitializeForEachEnumerator(DtsConvert.GetExtendedInterface(connections), new InfoEventSink(events), (IDTSObjectReferenceTracker100)Utils.GetField(refTracker, "inner"));
        }

        public override object GetEnumerator(Microsoft.SqlServer.Dts.Runtime.Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log)
        {
            // Returns the Wrapper itself rather than a fresh enumerator, so every caller walks the
            // same shared sequence.
            return enumerator.GetEnumerator(DtsConvert.GetExtendedInterface(connections), DtsConvert.GetExtendedInterface(variableDispenser), new InfoEventSink(events), new LogSink(log));
        }

        public override Microsoft.SqlServer.Dts.Runtime.DTSExecResult Validate(Microsoft.SqlServer.Dts.Runtime.Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log)
        {
            return (Microsoft.SqlServer.Dts.Runtime.DTSExecResult)enumerator.Validate(DtsConvert.GetExtendedInterface(connections), DtsConvert.GetExtendedInterface(variableDispenser), new InfoEventSink(events), new LogSink(log));
        }

        public override bool CollectionEnumerator
        {
            get { return enumerator.CollectionEnumerator; }
            set { enumerator.CollectionEnumerator = value; }
        }

        public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
        {
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
        }

        /// <summary>
        /// Write-only hook that attaches the shared Wrapper; it must run before any other member is
        /// used.
        /// </summary>
        internal Wrapper Enumerator
        {
            set { this.enumerator = value; }
        }

        /// <summary>
        /// Reads and writes the inner enumerator's "Directory" property by name through the
        /// wrapper's property provider.
        /// </summary>
        public string Directory
        {
            get { return (string)enumerator.GetProperty("Directory"); }
            set { enumerator.SetProperty("Directory", value); }
        }

        public string FileSpec
        {
            get { return (string)enumerator.GetProperty("FileSpec"); }
            set { enumerator.SetProperty("FileSpec", value); }
        }

        /// <summary>
        /// Both the native enumerator interface and IEnumerator are implemented here, so the same
        /// object is returned from GetEnumerator and then iterated by callers.
        /// </summary>
        internal sealed class Wrapper : IDTSForEachEnumerator100, System.Collections.IEnumerator
        {
            private IDTSForEachEnumerator100 inner;
            private IEnumerator innerEnumerator;
            private bool initialized;
            /// <summary>
            /// Latched result of the last inner MoveNext; once it is false, every later MoveNext
            /// returns false without touching the inner enumerator.
            /// </summary>
            private bool moveNext = true;

            private IDTSPropertiesProvider100 propProvider;
            /// <summary>
            /// Starts signaled so the first MoveNext passes at once; each read of Current signals
            /// it again.
            /// </summary>
            private System.Threading.AutoResetEvent autoResetEvent = new System.Threading.AutoResetEvent(true);

            /// <summary>
            /// Reads the private "inner" and "propProvider" fields from the host with
            /// Utils.GetField.
            /// </summary>
            public Wrapper(ForEachEnumeratorHost host)
            {
                inner = (IDTSForEachEnumerator100)Utils.GetField(host, "inner");
                propProvider = (IDTSPropertiesProvider100)Utils.GetField(host, "propProvider");
            }

            public object GetProperty(string propertyName)
            {
                // Looks up the property descriptor by name and reads its value from the inner
                // enumerator.
                return propProvider.Properties[propertyName].GetValue(inner);
            }

            public void SetProperty(string propertyName, object value)
            {
                propProvider.Properties[propertyName].SetValue(inner, value);
            }

            public bool CollectionEnumerator
            {
                get { return inner.CollectionEnumerator; }
                set { inner.CollectionEnumerator = value; }
            }

            public object GetEnumerator(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log)
            {
                lock (this)
                {
                    // The inner enumerator is created and reset only on the first call; later
                    // calls reuse it, whatever connections or variables they pass.
                    if (innerEnumerator == null)
                    {
                        innerEnumerator = (IEnumerator)(object)inner.GetEnumerator(connections, variableDispenser, events, log);
                        innerEnumerator.Reset();
                    }
                }
                return this;
            }

            public void InitializeForEachEnumerator(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectReferenceTracker100 objectReferenceTracker)
            {
                lock (this)
                {
                    // The flag makes repeated initialization calls no-ops, so the inner enumerator
                    // is initialized once.
                    if (!initialized)
                    {
                        initialized = true;
                        inner.InitializeForEachEnumerator(connections, events, objectReferenceTracker);
                    }
                }
            }

            public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log)
            {
                return inner.Validate(connections, variableDispenser, events, log);
            }

            /// <summary>
            /// Reading Current releases the event, which lets exactly one waiting MoveNext go
            /// ahead.
            /// </summary>
            public object Current
            {
                get
                {
                    object val = innerEnumerator.Current;
                    autoResetEvent.Set();
                    return val;
                }
            }

            public bool MoveNext()
            {
                lock (this)
                {
                    // After the inner sequence has ended the lock still serializes callers, but
                    // none of them wait.
                    if (moveNext)
                    {
                        // Blocks until Current has been read since the previous advance, so every
                        // item is fetched before the shared position moves on.
                        autoResetEvent.WaitOne();
                        // Adds a fixed 50 ms pause before each advance while the lock is held, so
                        // concurrent callers queue behind it.
                        System.Threading.Thread.Sleep(50);
                        moveNext =  innerEnumerator.MoveNext();
                    }
                }
                return moveNext;
            }

            /// <summary>
            /// Does nothing; the inner enumerator is reset only once, when GetEnumerator first
            /// creates it.
            /// </summary>
            public void Reset()
            {
            }
        }

    }
}
