/*
 * Presents SSIS pipeline component metadata through delegating wrappers that implement the same
 * COM interop interfaces, so a wrapper can be passed wherever the real metadata object is
 * expected. Each member forwards to a held underlying object. Members that return child objects
 * return fresh wrappers instead, and copy the parent's ExternalHandler delegate onto each one.
 * These child objects are the input, output and connection collections, their items, their column
 * collections, and the owning component. That delegate is the shared hook. Selected setters, such
 * as every ID setter and most Name setters, and two connection-collection methods first offer the
 * new value to it, and skip the underlying call when it returns true. Enumeration goes through
 * EnumeratorWrapper, which builds a new item wrapper on each read of Current and passes the
 * handler on, so a handler attached at the top reaches every object obtained from the tree
 * afterwards.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Root of the wrapper tree: holds one raw IDTSComponentMetaData100 and forwards to it. The
  /// nested classes below are what its InputCollection, OutputCollection and
  /// RuntimeConnectionCollection properties hand out, each already subscribed to this wrapper's
  /// handler.
  /// </summary>
  class ComponentMetadataWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100
  {
    /// <summary>
    /// Interception callback used by every wrapper. It receives the underlying object, not the
    /// wrapper, plus the pending value or index in e.Value. Returning true means the handler has
    /// dealt with the change and the wrapper skips its own call; false lets the wrapper proceed.
    /// Because the raw object is passed, a handler can write the property on it directly without
    /// re-entering the wrapper. When several delegates are subscribed, invoking the combined
    /// delegate runs them all but yields only the last one's return value.
    /// </summary>
    public delegate bool ExternalHandler(object wrapped, WrapperEventArgs e);

    /// <summary>
    /// Carries a pending value from a wrapper to the handler and gives the handler a slot to pass
    /// an object back. In this file only ConnectionCollectionWrapper.NewAt reads anything back.
    /// </summary>
    public class WrapperEventArgs : EventArgs
    {
      /// <summary>
      /// Set once by the constructor and exposed only through the read-only Value property, so a
      /// handler can inspect the pending value but not replace it; the wrapper applies its own
      /// local copy if the handler returns false.
      /// </summary>
      private object m_value;
      /// <summary>
      /// Output slot for the handler, null unless a handler sets it.
      /// ConnectionCollectionWrapper.NewAt casts it directly to IDTSRuntimeConnection100 after a
      /// true return, so any other non-null type placed here throws InvalidCastException there.
      /// </summary>
      public object Result;

      public WrapperEventArgs(object value)
      {
        m_value = value;
      }

      public object Value
      {
        get { return m_value; }
      }
    }

    /// <summary>
    /// Adapts a raw COM enumerator so that each item comes out wrapped. The new() constraint is the
    /// reason every item wrapper keeps an empty constructor, and IEnumerableItem supplies
    /// Initialize to attach the raw item after construction.
    /// </summary>
    public class EnumeratorWrapper<TClass> : IEnumerator where TClass : IEnumerableItem, new()
    {
      private System.Collections.IEnumerator m_wrapped;

      public EnumeratorWrapper(System.Collections.IEnumerator wrapped)
      {
        m_wrapped = wrapped;
      }

      public object Current
      {
        get
        {
          // A new wrapper is built on every read of Current, so two reads at the same position
          // give distinct objects wrapping the same underlying item, and a reference comparison
          // between them is false.
          TClass wrapped = new TClass();
          // Whatever the underlying Current returns is cast inside Initialize, so pairing a TClass
          // with a collection of a different item type throws InvalidCastException on this line
          // rather than at construction of the enumerator.
          wrapped.Initialize(m_wrapped.Current);
          // The handler is attached at the moment of the read, so handlers added to this
          // enumerator between reads apply only to items read after that.
          if (m_Handler != null)
          {
            wrapped.Handler += m_Handler;
          }
          return wrapped;
        }
      }

      /// <summary>
      /// MoveNext and Reset forward unchanged; this class keeps no position of its own, so its
      /// state is exactly the underlying enumerator's, including what happens when Reset is not
      /// supported there.
      /// </summary>
      public bool MoveNext()
      {
        return m_wrapped.MoveNext();
      }

      public void Reset()
      {
        m_wrapped.Reset();
      }

      /// <summary>
      /// Handler to pass on to each item; filled by the owning collection's GetEnumerator before
      /// the enumerator is returned.
      /// </summary>
      private ExternalHandler m_Handler;
      public event ExternalHandler Handler
      {
        // MethodImplOptions.Synchronized makes add and remove lock on this instance, so two
        // concurrent subscriptions cannot lose a delegate while combining. The getters read
        // m_Handler without that lock and see whichever combined delegate was last stored.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_Handler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_Handler -= value; }
      }
    }

    /// <summary>
    /// Contract EnumeratorWrapper needs from an item wrapper: parameterless construction, enforced
    /// by the generic constraint, then Initialize with the raw item, and a Handler event to
    /// subscribe the collection's handler to.
    /// </summary>
    public interface IEnumerableItem
    {
      /// <summary>
      /// Called once by EnumeratorWrapper right after construction. Until it runs, m_wrapped is
      /// null and every forwarding member would throw NullReferenceException.
      /// </summary>
      void Initialize(object wrapped);
      event ExternalHandler Handler;
    }

    /// <summary>
    /// Wraps the component's input collection. Results of lookups, creation and indexing pass
    /// through GetInputWrapper so they come back wrapped with this collection's handler. Counts,
    /// index lookups, reordering and removals forward unchanged and never consult the handler.
    /// </summary>
    internal class InputCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputCollection100, System.Collections.IEnumerable
    {
      /// <summary>
      /// Wraps one input. It is built either with the raw input directly, by the collection's
      /// lookups, or empty and then Initialize'd, by EnumeratorWrapper. Its ID and Name setters
      /// consult the handler, and it hands the handler on to its column collections and to the
      /// owning component wrapper.
      /// </summary>
      public class InputWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100
      {
        /// <summary>
        /// Wraps an input's column collection, following the same pattern as the input collection.
        /// It additionally has two lookups, by lineage ID and by name, whose results are wrapped as
        /// well.
        /// </summary>
        public class InputColumnCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumnCollection100, System.Collections.IEnumerable
        {
          /// <summary>
          /// Wraps one input column. Only the ID setter consults the handler. Name, LineageID,
          /// usage type and the other writable properties go straight to the raw column.
          /// </summary>
          public class InputColumnWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100
          {
            /// <summary>
            /// Needed by EnumeratorWrapper's new() constraint; Initialize must follow before any
            /// other member is used.
            /// </summary>
            public InputColumnWrapper()
            {
            }

            public InputColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 wrapped)
            {
              m_wrapped = wrapped;
            }

            /// <summary>
            /// Uses a direct cast, so an object of another type throws InvalidCastException, while
            /// null is stored as null and fails later on first member access.
            /// </summary>
            public void Initialize(object wrapped)
            {
              m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100)wrapped;
            }

            public int CodePage
            {
              get
              {
                return m_wrapped.CodePage;
              }
            }

            public int ComparisonFlags
            {
              get
              {
                return m_wrapped.ComparisonFlags;
              }
            }

            /// <summary>
            /// Returns a fresh CustomPropertiesWrapper on each read, and this wrapper's handler is
            /// not passed to it, so custom property changes made through it are not offered to the
            /// handler.
            /// </summary>
            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
            {
              get
              {
                return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
              }
            }

            public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType
            {
              get
              {
                return m_wrapped.DataType;
              }
            }

            public string DescribeRedirectedErrorCode(int hrErrorCode)
            {
              return m_wrapped.DescribeRedirectedErrorCode(hrErrorCode);
            }

            public string Description
            {
              get
              {
                return m_wrapped.Description;
              }
              set
              {
                m_wrapped.Description = value;
              }
            }

            public string ErrorOrTruncationOperation
            {
              get
              {
                return m_wrapped.ErrorOrTruncationOperation;
              }
              set
              {
                m_wrapped.ErrorOrTruncationOperation = value;
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition ErrorRowDisposition
            {
              get
              {
                return m_wrapped.ErrorRowDisposition;
              }
              set
              {
                m_wrapped.ErrorRowDisposition = value;
              }
            }

            public int ExternalMetadataColumnID
            {
              get
              {
                return m_wrapped.ExternalMetadataColumnID;
              }
              set
              {
                m_wrapped.ExternalMetadataColumnID = value;
              }
            }

            public int ID
            {
              get
              {
                return m_wrapped.ID;
              }
              set
              {
                // The handler gets the raw column and the new ID boxed as an int in e.Value. A
                // true return suppresses the assignment, so a handler returning true for every
                // value makes the ID read-only through this wrapper; false, or no handler, assigns
                // it. The property name is not passed, only the target object and the value.
                if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
                {
                  m_wrapped.ID = value;
                }
              }
            }

            public string IdentificationString
            {
              get
              {
                return m_wrapped.IdentificationString;
              }
            }

            public bool IsValid
            {
              get
              {
                return m_wrapped.IsValid;
              }
            }

            public int Length
            {
              get
              {
                return m_wrapped.Length;
              }
            }

            /// <summary>
            /// Lineage ID on an input column is written directly, without the handler; on output
            /// columns the same property is intercepted.
            /// </summary>
            public int LineageID
            {
              get
              {
                return m_wrapped.LineageID;
              }
              set
              {
                m_wrapped.LineageID = value;
              }
            }

            /// <summary>
            /// Written directly; input column names are not offered to the handler, while inputs,
            /// outputs, output columns and connections route their names through it.
            /// </summary>
            public string Name
            {
              get
              {
                return m_wrapped.Name;
              }
              set
              {
                m_wrapped.Name = value;
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
            {
              get
              {
                return m_wrapped.ObjectType;
              }
            }

            public int Precision
            {
              get
              {
                return m_wrapped.Precision;
              }
            }

            public int Scale
            {
              get
              {
                return m_wrapped.Scale;
              }
            }

            public int SortKeyPosition
            {
              get
              {
                return m_wrapped.SortKeyPosition;
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition TruncationRowDisposition
            {
              get
              {
                return m_wrapped.TruncationRowDisposition;
              }
              set
              {
                m_wrapped.TruncationRowDisposition = value;
              }
            }

            public string UpstreamComponentName
            {
              get
              {
                return m_wrapped.UpstreamComponentName;
              }
            }

            /// <summary>
            /// Usage type is forwarded both ways with no handler involvement.
            /// </summary>
            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType UsageType
            {
              get
              {
                return m_wrapped.UsageType;
              }
              set
              {
                m_wrapped.UsageType = value;
              }
            }

            /// <summary>
            /// The raw column every member forwards to; null until a constructor or Initialize sets
            /// it.
            /// </summary>
            private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 m_wrapped;
            /// <summary>
            /// Copied from the parent collection or enumerator when this wrapper is created.
            /// Delegates are immutable, so handlers later added to the parent do not reach this
            /// object.
            /// </summary>
            private ExternalHandler m_Handler;
            public event ExternalHandler Handler
            {
              [MethodImpl(MethodImplOptions.Synchronized)]
              add { m_Handler += value; }
              [MethodImpl(MethodImplOptions.Synchronized)]
              remove { m_Handler -= value; }
            }

            public int MappedColumnID
            {
              get
              {
                return m_wrapped.MappedColumnID;
              }
              set
              {
                m_wrapped.MappedColumnID = value;
              }
            }
          }

          /// <summary>
          /// Holds the raw collection; the handler arrives afterwards through the Handler event,
          /// subscribed by the InputWrapper that creates this wrapper.
          /// </summary>
          public InputColumnCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumnCollection100 wrapped)
          {
            m_wrapped = wrapped;
          }

          public int Count
          {
            get
            {
              return m_wrapped.Count;
            }
          }

          /// <summary>
          /// The result is wrapped via GetInputColumnWrapper without a null check. If the raw call
          /// returns null, the caller receives a non-null wrapper around null whose members throw
          /// NullReferenceException.
          /// </summary>
          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 FindObjectByID(int lID)
          {
            return GetInputColumnWrapper(m_wrapped.FindObjectByID(lID));
          }

          /// <summary>
          /// Index results are plain ints and pass through unwrapped, as do GetObjectIndexByID and
          /// Count.
          /// </summary>
          public int FindObjectIndexByID(int lID)
          {
            return m_wrapped.FindObjectIndexByID(lID);
          }

          /// <summary>
          /// Enumerates through EnumeratorWrapper so that foreach yields InputColumnWrapper items
          /// carrying this collection's handler, rather than raw columns.
          /// </summary>
          public System.Collections.IEnumerator GetEnumerator()
          {
            EnumeratorWrapper<InputColumnWrapper> oW = new EnumeratorWrapper<InputColumnWrapper>(m_wrapped.GetEnumerator());
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }

          /// <summary>
          /// Lookup by lineage ID; the found column is wrapped like every other lookup result here.
          /// </summary>
          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 GetInputColumnByLineageID(int lLineageID)
          {
            return GetInputColumnWrapper(m_wrapped.GetInputColumnByLineageID(lLineageID));
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 GetInputColumnByName(string bstrComponentName, string bstrName)
          {
            return GetInputColumnWrapper(m_wrapped.GetInputColumnByName(bstrComponentName, bstrName));
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 GetObjectByID(int lID)
          {
            return GetInputColumnWrapper(m_wrapped.GetObjectByID(lID));
          }

          public int GetObjectIndexByID(int lID)
          {
            return m_wrapped.GetObjectIndexByID(lID);
          }

          /// <summary>
          /// The raw collection creates the column first and the result is then wrapped; creation
          /// itself is not offered to the handler, only later ID changes on the returned wrapper
          /// are.
          /// </summary>
          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 New()
          {
            return GetInputColumnWrapper(m_wrapped.New());
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 NewAt(int lIndex)
          {
            return GetInputColumnWrapper(m_wrapped.NewAt(lIndex));
          }

          /// <summary>
          /// Removals forward straight through. Wrappers already handed out for removed columns
          /// keep pointing at their raw objects.
          /// </summary>
          public void RemoveAll()
          {
            m_wrapped.RemoveAll();
          }

          public void RemoveObjectByID(int lID)
          {
            m_wrapped.RemoveObjectByID(lID);
          }

          public void RemoveObjectByIndex(object Index)
          {
            m_wrapped.RemoveObjectByIndex(Index);
          }

          /// <summary>
          /// Reordering forwards both indexes unchanged, with no range check in the wrapper.
          /// </summary>
          public void SetIndex(int lOldIndex, int lNewIndex)
          {
            m_wrapped.SetIndex(lOldIndex, lNewIndex);
          }

          /// <summary>
          /// The index object is passed as given, and a fresh wrapper is returned on each access.
          /// </summary>
          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 this[object Index]
          {
            get
            {
              return GetInputColumnWrapper(m_wrapped[Index]);
            }
          }

          /// <summary>
          /// Single factory for column wrappers on the lookup paths, so every returned column
          /// shares this collection's handler. The enumeration path attaches the handler separately
          /// in EnumeratorWrapper.Current.
          /// </summary>
          private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 GetInputColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 wrapped)
          {
            InputColumnWrapper oW = new InputColumnWrapper(wrapped);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }

          /// <summary>
          /// Raw collection, fixed at construction; this wrapper never replaces it.
          /// </summary>
          private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumnCollection100 m_wrapped;
          private ExternalHandler m_Handler;
          public event ExternalHandler Handler
          {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_Handler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_Handler -= value; }
          }
        }

        /// <summary>
        /// Needed by EnumeratorWrapper's new() constraint; Initialize supplies the raw input
        /// afterwards.
        /// </summary>
        public InputWrapper()
        {
        }

        public InputWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 wrapped)
        {
          m_wrapped = wrapped;
        }

        /// <summary>
        /// Direct cast of the enumerated item, so a non-input object throws InvalidCastException
        /// here.
        /// </summary>
        public void Initialize(object wrapped)
        {
          m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100)wrapped;
        }

        public int Buffer
        {
          get
          {
            return m_wrapped.Buffer;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 Component
        {
          get
          {
            // Walks back up to the owning component and returns a new ComponentMetadataWrapper
            // rather than the wrapper this input came from, so reference comparison with that
            // wrapper is false.
            ComponentMetadataWrapper oW = new ComponentMetadataWrapper(m_wrapped.Component);
            // The handler is combined into the new wrapper's private m_Handler field directly,
            // which a nested class may do, instead of through the Handler event and its
            // synchronized accessor.
            if (m_Handler != null) oW.m_Handler += m_Handler;
            return oW;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
        {
          get
          {
            return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
          }
        }

        public bool Dangling
        {
          get
          {
            return m_wrapped.Dangling;
          }
          set
          {
            m_wrapped.Dangling = value;
          }
        }

        public string Description
        {
          get
          {
            return m_wrapped.Description;
          }
          set
          {
            m_wrapped.Description = value;
          }
        }

        public string ErrorOrTruncationOperation
        {
          get
          {
            return m_wrapped.ErrorOrTruncationOperation;
          }
          set
          {
            m_wrapped.ErrorOrTruncationOperation = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition ErrorRowDisposition
        {
          get
          {
            return m_wrapped.ErrorRowDisposition;
          }
          set
          {
            m_wrapped.ErrorRowDisposition = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection
        {
          get
          {
            // The external metadata column collection is wrapped and given the handler, so ID
            // changes on external columns reached from here are intercepted.
            ExternalColumnCollectionWrapper oW = new ExternalColumnCollectionWrapper(m_wrapped.ExternalMetadataColumnCollection);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }
        }

        /// <summary>
        /// Returned unwrapped, so anything obtained through the virtual input bypasses the handler
        /// entirely.
        /// </summary>
        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSVirtualInput100 GetVirtualInput()
        {
          return m_wrapped.GetVirtualInput();
        }

        public bool HasSideEffects
        {
          get
          {
            return m_wrapped.HasSideEffects;
          }
          set
          {
            m_wrapped.HasSideEffects = value;
          }
        }

        public int ID
        {
          get
          {
            return m_wrapped.ID;
          }
          set
          {
            // Same interception shape as the other ID setters: the raw input and the boxed int go
            // to the handler, and a true return leaves the old ID in place.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.ID = value;
            }
          }
        }

        public string IdentificationString
        {
          get
          {
            return m_wrapped.IdentificationString;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumnCollection100 InputColumnCollection
        {
          get
          {
            // A new collection wrapper is built on every read, and the handler copied now applies
            // to columns obtained from it.
            InputColumnCollectionWrapper oW = new InputColumnCollectionWrapper(m_wrapped.InputColumnCollection);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }
        }

        public bool IsAttached
        {
          get
          {
            return m_wrapped.IsAttached;
          }
        }

        public bool IsSorted
        {
          get
          {
            return m_wrapped.IsSorted;
          }
        }

        public string Name
        {
          get
          {
            return m_wrapped.Name;
          }
          set
          {
            // Input names go through the handler with the new string in e.Value, so a handler
            // receives either an int (ID) or a string (Name) from an input wrapper.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.Name = value;
            }
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
        {
          get
          {
            return m_wrapped.ObjectType;
          }
        }

        public int SourceLocale
        {
          get
          {
            return m_wrapped.SourceLocale;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition TruncationRowDisposition
        {
          get
          {
            return m_wrapped.TruncationRowDisposition;
          }
          set
          {
            m_wrapped.TruncationRowDisposition = value;
          }
        }

        public int BufferBase
        {
          get
          {
            return m_wrapped.BufferBase;
          }
        }

        /// <summary>
        /// Raw input; null between the parameterless constructor and Initialize.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 m_wrapped;
        /// <summary>
        /// Combined delegate used by the ID and Name setters and copied onto every child wrapper
        /// this input creates.
        /// </summary>
        private ExternalHandler m_Handler;
        public event ExternalHandler Handler
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add { m_Handler += value; }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove { m_Handler -= value; }
        }
      }

      /// <summary>
      /// Holds the raw input collection; ComponentMetadataWrapper.InputCollection subscribes the
      /// handler right after construction.
      /// </summary>
      public InputCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputCollection100 wrapped)
      {
        m_wrapped = wrapped;
      }

      public int Count
      {
        get
        {
          return m_wrapped.Count;
        }
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 FindObjectByID(int lID)
      {
        // As with the column lookups, a null result from the raw collection would still come back
        // as a wrapper around null.
        return GetInputWrapper(m_wrapped.FindObjectByID(lID));
      }

      public int FindObjectIndexByID(int lID)
      {
        return m_wrapped.FindObjectIndexByID(lID);
      }

      /// <summary>
      /// Foreach over this collection yields InputWrapper objects, each freshly built per read of
      /// Current, with the handler attached.
      /// </summary>
      public IEnumerator GetEnumerator()
      {
        EnumeratorWrapper<InputWrapper> oW = new EnumeratorWrapper<InputWrapper>(m_wrapped.GetEnumerator());
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 GetObjectByID(int lID)
      {
        return GetInputWrapper(m_wrapped.GetObjectByID(lID));
      }

      public int GetObjectIndexByID(int lID)
      {
        return m_wrapped.GetObjectIndexByID(lID);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 New()
      {
        // Inputs created through the wrapper come back wrapped, so their later ID and Name changes
        // reach the handler.
        return GetInputWrapper(m_wrapped.New());
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 NewAt(int lIndex)
      {
        return GetInputWrapper(m_wrapped.NewAt(lIndex));
      }

      public void RemoveAll()
      {
        m_wrapped.RemoveAll();
      }

      public void RemoveObjectByID(int lID)
      {
        m_wrapped.RemoveObjectByID(lID);
      }

      public void RemoveObjectByIndex(object Index)
      {
        m_wrapped.RemoveObjectByIndex(Index);
      }

      public void SetIndex(int lOldIndex, int lNewIndex)
      {
        m_wrapped.SetIndex(lOldIndex, lNewIndex);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 this[object Index]
      {
        get
        {
          return GetInputWrapper(m_wrapped[Index]);
        }
      }

      /// <summary>
      /// Lookup-path factory for input wrappers, giving each one this collection's current handler.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 GetInputWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 wrapped)
      {
        InputWrapper oW = new InputWrapper(wrapped);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      /// <summary>
      /// Raw collection every member forwards to.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputCollection100 m_wrapped;
      private ExternalHandler m_Handler;
      public event ExternalHandler Handler
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_Handler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_Handler -= value; }
      }
    }

    /// <summary>
    /// Wraps the component's output collection, mirroring InputCollectionWrapper: object results
    /// come back wrapped with the handler, while index and removal calls forward unchanged.
    /// </summary>
    internal class OutputCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100, System.Collections.IEnumerable
    {
      /// <summary>
      /// Wraps one output. Its ID and Name setters consult the handler, and its IsSorted setter is
      /// conditional on SynchronousInputID.
      /// </summary>
      public class OutputWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100
      {
        /// <summary>
        /// Wraps an output's column collection, with the same forwarding and wrapping pattern as
        /// the input column collection plus a lookup by lineage ID.
        /// </summary>
        public class OutputColumnCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumnCollection100, System.Collections.IEnumerable
        {
          /// <summary>
          /// Wraps one output column. ID, LineageID, Name and SpecialFlags all consult the handler,
          /// and the ComparisonFlags and SortKeyPosition setters discard exceptions.
          /// </summary>
          public class OutputColumnWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100
          {
            /// <summary>
            /// Needed by EnumeratorWrapper's new() constraint; Initialize must follow before use.
            /// </summary>
            public OutputColumnWrapper()
            {
            }

            public OutputColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 wrapped)
            {
              m_wrapped = wrapped;
            }

            /// <summary>
            /// Direct cast of the enumerated item into the output column interface, throwing
            /// InvalidCastException for any other type.
            /// </summary>
            public void Initialize(object wrapped)
            {
              m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100)wrapped;
            }

            public int CodePage
            {
              get
              {
                return m_wrapped.CodePage;
              }
            }

            public int ComparisonFlags
            {
              get
              {
                return m_wrapped.ComparisonFlags;
              }
              set
              {
                // Any exception from the underlying setter is caught and discarded, so when the
                // platform refuses the value the old one stays and the caller gets no signal;
                // reading the property back is the only way to tell.
                try { m_wrapped.ComparisonFlags = value; }
                catch (Exception) { }
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
            {
              get
              {
                // A fresh CustomPropertiesWrapper per read, without this column's handler.
                return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
              }
            }

            public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType
            {
              get
              {
                return m_wrapped.DataType;
              }
            }

            public string Description
            {
              get
              {
                return m_wrapped.Description;
              }
              set
              {
                m_wrapped.Description = value;
              }
            }

            public string ErrorOrTruncationOperation
            {
              get
              {
                return m_wrapped.ErrorOrTruncationOperation;
              }
              set
              {
                m_wrapped.ErrorOrTruncationOperation = value;
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition ErrorRowDisposition
            {
              get
              {
                return m_wrapped.ErrorRowDisposition;
              }
              set
              {
                m_wrapped.ErrorRowDisposition = value;
              }
            }

            public int ExternalMetadataColumnID
            {
              get
              {
                return m_wrapped.ExternalMetadataColumnID;
              }
              set
              {
                m_wrapped.ExternalMetadataColumnID = value;
              }
            }

            public int ID
            {
              get
              {
                return m_wrapped.ID;
              }
              set
              {
                if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
                {
                  m_wrapped.ID = value;
                }
              }
            }

            public string IdentificationString
            {
              get
              {
                return m_wrapped.IdentificationString;
              }
            }

            public int Length
            {
              get
              {
                return m_wrapped.Length;
              }
            }

            public int LineageID
            {
              get
              {
                return m_wrapped.LineageID;
              }
              set
              {
                // Lineage IDs are offered to the handler with the int in e.Value, so for an output
                // column the handler receives identical argument shapes for ID, LineageID and
                // SpecialFlags changes.
                if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
                {
                  m_wrapped.LineageID = value;
                }
              }
            }

            public string Name
            {
              get
              {
                return m_wrapped.Name;
              }
              set
              {
                // Output column names are intercepted like output and input names; a true return
                // keeps the old name.
                if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
                {
                  m_wrapped.Name = value;
                }
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
            {
              get
              {
                return m_wrapped.ObjectType;
              }
            }

            public int Precision
            {
              get
              {
                return m_wrapped.Precision;
              }
            }

            public int Scale
            {
              get
              {
                return m_wrapped.Scale;
              }
            }

            /// <summary>
            /// Data type, length, precision, scale and code page are set together only through this
            /// call, which is forwarded without the handler; the matching properties are read-only
            /// in this wrapper.
            /// </summary>
            public void SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
              m_wrapped.SetDataTypeProperties(eDataType, lLength, lPrecision, lScale, lCodePage);
            }

            public int SortKeyPosition
            {
              get
              {
                return m_wrapped.SortKeyPosition;
              }
              set
              {
                // Same exception-discarding pattern as ComparisonFlags, so a refused sort key
                // position silently leaves the old value.
                try { m_wrapped.SortKeyPosition = value; }
                catch (Exception) { }
              }
            }

            public int SpecialFlags
            {
              get
              {
                return m_wrapped.SpecialFlags;
              }
              set
              {
                // SpecialFlags is the third int-valued property on this class that goes through
                // the handler before assignment.
                if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
                {
                  m_wrapped.SpecialFlags = value;
                }
              }
            }

            public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition TruncationRowDisposition
            {
              get
              {
                return m_wrapped.TruncationRowDisposition;
              }
              set
              {
                m_wrapped.TruncationRowDisposition = value;
              }
            }

            /// <summary>
            /// Raw output column; null until a constructor or Initialize sets it.
            /// </summary>
            private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 m_wrapped;
            /// <summary>
            /// Copied from the creating collection or enumerator; later subscriptions on that
            /// parent do not reach this wrapper.
            /// </summary>
            private ExternalHandler m_Handler;
            public event ExternalHandler Handler
            {
              [MethodImpl(MethodImplOptions.Synchronized)]
              add { m_Handler += value; }
              [MethodImpl(MethodImplOptions.Synchronized)]
              remove { m_Handler -= value; }
            }

            public int MappedColumnID
            {
              get
              {
                return m_wrapped.MappedColumnID;
              }
              set
              {
                m_wrapped.MappedColumnID = value;
              }
            }
          }

          /// <summary>
          /// Holds the raw column collection; OutputWrapper.OutputColumnCollection subscribes the
          /// handler after construction.
          /// </summary>
          public OutputColumnCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumnCollection100 wrapped)
          {
            m_wrapped = wrapped;
          }

          public int Count
          {
            get
            {
              return m_wrapped.Count;
            }
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 FindObjectByID(int lID)
          {
            // Wrapped without a null check, like the input-side lookups.
            return GetOutputColumnWrapper(m_wrapped.FindObjectByID(lID));
          }

          public int FindObjectIndexByID(int lID)
          {
            return m_wrapped.FindObjectIndexByID(lID);
          }

          public System.Collections.IEnumerator GetEnumerator()
          {
            // Foreach yields OutputColumnWrapper items with this collection's handler attached per
            // item.
            EnumeratorWrapper<OutputColumnWrapper> oW = new EnumeratorWrapper<OutputColumnWrapper>(m_wrapped.GetEnumerator());
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 GetObjectByID(int lID)
          {
            return GetOutputColumnWrapper(m_wrapped.GetObjectByID(lID));
          }

          public int GetObjectIndexByID(int lID)
          {
            return m_wrapped.GetObjectIndexByID(lID);
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 GetOutputColumnByLineageID(int lLineageID)
          {
            // Lookup by lineage ID, wrapped like the other lookups.
            return GetOutputColumnWrapper(m_wrapped.GetOutputColumnByLineageID(lLineageID));
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 New()
          {
            // The raw collection creates the column; the returned wrapper then routes the new
            // column's ID, LineageID, Name and SpecialFlags changes through the handler.
            return GetOutputColumnWrapper(m_wrapped.New());
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 NewAt(int lIndex)
          {
            return GetOutputColumnWrapper(m_wrapped.NewAt(lIndex));
          }

          public void RemoveAll()
          {
            // Removals forward unchanged and are not offered to the handler.
            m_wrapped.RemoveAll();
          }

          public void RemoveObjectByID(int lID)
          {
            m_wrapped.RemoveObjectByID(lID);
          }

          public void RemoveObjectByIndex(object Index)
          {
            m_wrapped.RemoveObjectByIndex(Index);
          }

          public void SetIndex(int lOldIndex, int lNewIndex)
          {
            m_wrapped.SetIndex(lOldIndex, lNewIndex);
          }

          public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 this[object Index]
          {
            get
            {
              // A fresh wrapper per indexer access.
              return GetOutputColumnWrapper(m_wrapped[Index]);
            }
          }

          /// <summary>
          /// Lookup-path factory for output column wrappers.
          /// </summary>
          private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 GetOutputColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 wrapped)
          {
            OutputColumnWrapper oW = new OutputColumnWrapper(wrapped);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }

          /// <summary>
          /// Raw column collection every member forwards to.
          /// </summary>
          private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumnCollection100 m_wrapped;
          private ExternalHandler m_Handler;
          public event ExternalHandler Handler
          {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_Handler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_Handler -= value; }
          }
        }

        /// <summary>
        /// Needed by EnumeratorWrapper's new() constraint; Initialize supplies the raw output.
        /// </summary>
        public OutputWrapper()
        {
        }

        public OutputWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 wrapped)
        {
          m_wrapped = wrapped;
        }

        /// <summary>
        /// Direct cast of the enumerated item; a non-output object throws InvalidCastException.
        /// </summary>
        public void Initialize(object wrapped)
        {
          m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100)wrapped;
        }

        public int Buffer
        {
          get
          {
            return m_wrapped.Buffer;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 Component
        {
          get
          {
            // Builds a new ComponentMetadataWrapper for the owning component rather than returning
            // an existing one.
            ComponentMetadataWrapper oW = new ComponentMetadataWrapper(m_wrapped.Component);
            // Writes the parent wrapper's private m_Handler field directly, as
            // InputWrapper.Component does, bypassing the synchronized event accessor.
            if (m_Handler != null) oW.m_Handler += m_Handler;
            return oW;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
        {
          get
          {
            return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
          }
        }

        public bool Dangling
        {
          get
          {
            return m_wrapped.Dangling;
          }
          set
          {
            m_wrapped.Dangling = value;
          }
        }

        public bool DeleteOutputOnPathDetached
        {
          get
          {
            return m_wrapped.DeleteOutputOnPathDetached;
          }
          set
          {
            m_wrapped.DeleteOutputOnPathDetached = value;
          }
        }

        public string Description
        {
          get
          {
            return m_wrapped.Description;
          }
          set
          {
            m_wrapped.Description = value;
          }
        }

        public string ErrorOrTruncationOperation
        {
          get
          {
            return m_wrapped.ErrorOrTruncationOperation;
          }
          set
          {
            m_wrapped.ErrorOrTruncationOperation = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition ErrorRowDisposition
        {
          get
          {
            return m_wrapped.ErrorRowDisposition;
          }
          set
          {
            m_wrapped.ErrorRowDisposition = value;
          }
        }

        public int ExclusionGroup
        {
          get
          {
            return m_wrapped.ExclusionGroup;
          }
          set
          {
            m_wrapped.ExclusionGroup = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection
        {
          get
          {
            // External columns reached from an output are wrapped with the handler, like those
            // reached from an input.
            ExternalColumnCollectionWrapper oW = new ExternalColumnCollectionWrapper(m_wrapped.ExternalMetadataColumnCollection);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }
        }

        public bool HasSideEffects
        {
          get
          {
            return m_wrapped.HasSideEffects;
          }
          set
          {
            m_wrapped.HasSideEffects = value;
          }
        }

        public int ID
        {
          get
          {
            return m_wrapped.ID;
          }
          set
          {
            // The handler sees the raw output and the boxed int; a true return skips the
            // assignment.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.ID = value;
            }
          }
        }

        public string IdentificationString
        {
          get
          {
            return m_wrapped.IdentificationString;
          }
        }

        public bool IsAttached
        {
          get
          {
            return m_wrapped.IsAttached;
          }
        }

        public bool IsErrorOut
        {
          get
          {
            return m_wrapped.IsErrorOut;
          }
          set
          {
            m_wrapped.IsErrorOut = value;
          }
        }

        public bool IsSorted
        {
          get
          {
            return m_wrapped.IsSorted;
          }
          set
          {
            // The sort flag is written only when SynchronousInputID, read through this wrapper's
            // own property, is 0. For an output whose SynchronousInputID is 7, setting IsSorted to
            // true does nothing, raises no error, and IsSorted keeps its old value.
            if (SynchronousInputID == 0) m_wrapped.IsSorted = value;
          }
        }

        public string Name
        {
          get
          {
            return m_wrapped.Name;
          }
          set
          {
            // Output names go through the handler as strings in e.Value; a true return keeps the
            // old name.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.Name = value;
            }
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
        {
          get
          {
            return m_wrapped.ObjectType;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumnCollection100 OutputColumnCollection
        {
          get
          {
            // A new column collection wrapper per read, carrying the handler as of this moment.
            OutputColumnCollectionWrapper oW = new OutputColumnCollectionWrapper(m_wrapped.OutputColumnCollection);
            if (m_Handler != null) oW.Handler += m_Handler;
            return oW;
          }
        }

        public int SynchronousInputID
        {
          get
          {
            return m_wrapped.SynchronousInputID;
          }
          set
          {
            // Written without the handler. Because the IsSorted setter checks this value at the
            // time of its own set, setting SynchronousInputID to 0 before IsSorted lets the flag
            // through, while setting IsSorted first on an output with a nonzero value drops it.
            m_wrapped.SynchronousInputID = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition TruncationRowDisposition
        {
          get
          {
            return m_wrapped.TruncationRowDisposition;
          }
          set
          {
            m_wrapped.TruncationRowDisposition = value;
          }
        }

        /// <summary>
        /// Raw output; null between the parameterless constructor and Initialize.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 m_wrapped;
        /// <summary>
        /// Combined delegate for this output's intercepted setters and for every child wrapper it
        /// creates.
        /// </summary>
        private ExternalHandler m_Handler;
        public event ExternalHandler Handler
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add { m_Handler += value; }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove { m_Handler -= value; }
        }
      }

      /// <summary>
      /// Holds the raw output collection; ComponentMetadataWrapper.OutputCollection subscribes the
      /// handler after construction.
      /// </summary>
      public OutputCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100 wrapped)
      {
        m_wrapped = wrapped;
      }

      public int Count
      {
        get
        {
          return m_wrapped.Count;
        }
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 FindObjectByID(int lID)
      {
        return GetOutputWrapper(m_wrapped.FindObjectByID(lID));
      }

      public int FindObjectIndexByID(int lID)
      {
        return m_wrapped.FindObjectIndexByID(lID);
      }

      public IEnumerator GetEnumerator()
      {
        // Foreach yields OutputWrapper objects built per read of Current, with the handler
        // attached.
        EnumeratorWrapper<OutputWrapper> oW = new EnumeratorWrapper<OutputWrapper>(m_wrapped.GetEnumerator());
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 GetObjectByID(int lID)
      {
        return GetOutputWrapper(m_wrapped.GetObjectByID(lID));
      }

      public int GetObjectIndexByID(int lID)
      {
        return m_wrapped.GetObjectIndexByID(lID);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 New()
      {
        // New outputs come back wrapped, so their later ID and Name changes reach the handler.
        return GetOutputWrapper(m_wrapped.New());
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 NewAt(int lIndex)
      {
        return GetOutputWrapper(m_wrapped.NewAt(lIndex));
      }

      public void RemoveAll()
      {
        m_wrapped.RemoveAll();
      }

      public void RemoveObjectByID(int lID)
      {
        m_wrapped.RemoveObjectByID(lID);
      }

      public void RemoveObjectByIndex(object Index)
      {
        // Removal by index forwards unchanged here; only the connection collection intercepts this
        // call.
        m_wrapped.RemoveObjectByIndex(Index);
      }

      public void SetIndex(int lOldIndex, int lNewIndex)
      {
        m_wrapped.SetIndex(lOldIndex, lNewIndex);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 this[object Index]
      {
        get
        {
          return GetOutputWrapper(m_wrapped[Index]);
        }
      }

      /// <summary>
      /// Lookup-path factory for output wrappers.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 GetOutputWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 wrapped)
      {
        OutputWrapper oW = new OutputWrapper(wrapped);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100 m_wrapped;
      private ExternalHandler m_Handler;
      public event ExternalHandler Handler
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_Handler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_Handler -= value; }
      }
    }

    /// <summary>
    /// Wraps the runtime connection collection. Besides the item setters, NewAt and
    /// RemoveObjectByIndex are themselves offered to the handler, and NewAt can take its result
    /// from the handler.
    /// </summary>
    internal class ConnectionCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnectionCollection100, System.Collections.IEnumerable
    {
      /// <summary>
      /// Wraps one runtime connection; only ID and Name consult the handler.
      /// </summary>
      public class ConnectionWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100
      {
        /// <summary>
        /// Needed by EnumeratorWrapper's new() constraint; Initialize supplies the raw connection.
        /// </summary>
        public ConnectionWrapper()
        {
        }

        public ConnectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 wrapped)
        {
          m_wrapped = wrapped;
        }

        /// <summary>
        /// Direct cast of the enumerated item; a non-connection object throws InvalidCastException.
        /// </summary>
        public void Initialize(object wrapped)
        {
          m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100)wrapped;
        }

        /// <summary>
        /// The connection manager object and its ID forward unchanged and are not offered to the
        /// handler.
        /// </summary>
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 ConnectionManager
        {
          get
          {
            return m_wrapped.ConnectionManager;
          }
          set
          {
            m_wrapped.ConnectionManager = value;
          }
        }

        public string ConnectionManagerID
        {
          get
          {
            return m_wrapped.ConnectionManagerID;
          }
          set
          {
            m_wrapped.ConnectionManagerID = value;
          }
        }

        public string Description
        {
          get
          {
            return m_wrapped.Description;
          }
          set
          {
            m_wrapped.Description = value;
          }
        }

        public int ID
        {
          get
          {
            return m_wrapped.ID;
          }
          set
          {
            // Same interception as every other ID setter: raw connection plus boxed int, and a
            // true return skips the assignment.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.ID = value;
            }
          }
        }

        public string IdentificationString
        {
          get
          {
            return m_wrapped.IdentificationString;
          }
        }

        public string Name
        {
          get
          {
            return m_wrapped.Name;
          }
          set
          {
            // Connection names are intercepted; the handler receives the new string in e.Value.
            if (m_Handler == null || !m_Handler(m_wrapped, new WrapperEventArgs(value)))
            {
              m_wrapped.Name = value;
            }
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
        {
          get
          {
            return m_wrapped.ObjectType;
          }
        }

        public void ReleaseConnectionManager()
        {
          // Forwards unchanged; the wrapper keeps no reference to the connection manager itself.
          m_wrapped.ReleaseConnectionManager();
        }

        /// <summary>
        /// Raw connection; null between the parameterless constructor and Initialize.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 m_wrapped;
        private ExternalHandler m_Handler;
        public event ExternalHandler Handler
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add { m_Handler += value; }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove { m_Handler -= value; }
        }
      }

      /// <summary>
      /// Holds the raw connection collection; ComponentMetadataWrapper.RuntimeConnectionCollection
      /// subscribes the handler after construction.
      /// </summary>
      public ConnectionCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnectionCollection100 wrapped)
      {
        m_wrapped = wrapped;
      }

      public int Count
      {
        get
        {
          return m_wrapped.Count;
        }
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 FindObjectByID(int lID)
      {
        return GetConnectionWrapper(m_wrapped.FindObjectByID(lID));
      }

      public int FindObjectIndexByID(int lID)
      {
        return m_wrapped.FindObjectIndexByID(lID);
      }

      public System.Collections.IEnumerator GetEnumerator()
      {
        // Foreach yields ConnectionWrapper items with the handler attached per read.
        EnumeratorWrapper<ConnectionWrapper> oW = new EnumeratorWrapper<ConnectionWrapper>(m_wrapped.GetEnumerator());
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 GetObjectByID(int lID)
      {
        return GetConnectionWrapper(m_wrapped.GetObjectByID(lID));
      }

      public int GetObjectIndexByID(int lID)
      {
        return m_wrapped.GetObjectIndexByID(lID);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 New()
      {
        // Unlike NewAt, New is not offered to the handler and always creates through the raw
        // collection.
        return GetConnectionWrapper(m_wrapped.New());
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 NewAt(int lIndex)
      {
        // Starts null and stays null unless a handler both returns true and leaves a connection in
        // Result.
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 wrapped = null;
        if (m_Handler != null)
        {
          // The handler receives the raw collection and lIndex boxed as an int in e.Value.
          WrapperEventArgs e = new WrapperEventArgs(lIndex);
          // On a true return, e.Result becomes the new connection. It is cast directly, so a
          // non-connection object throws InvalidCastException, and returned as given without
          // GetConnectionWrapper, so it carries no handler unless the handler supplied a wrapper.
          if (m_Handler(m_wrapped, e)) wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100)e.Result;
        }
        // Fallback when there is no handler, the handler returned false, or it returned true with
        // Result still null. For example, a handler that returns true but sets nothing for index 2
        // still leads to NewAt(2) on the raw collection, wrapped.
        if (wrapped == null) wrapped = GetConnectionWrapper(m_wrapped.NewAt(lIndex));
        return wrapped;
      }

      public void RemoveAll()
      {
        m_wrapped.RemoveAll();
      }

      public void RemoveObjectByID(int lID)
      {
        m_wrapped.RemoveObjectByID(lID);
      }

      public void RemoveObjectByIndex(object Index)
      {
        // The index object goes to the handler unchanged in e.Value; a true return skips the
        // removal, so a handler can veto it or perform it itself on the raw collection.
        // RemoveObjectByID and RemoveAll do not consult the handler.
        if (m_Handler == null || !m_Handler(m_wrapped, new WrapperEventArgs(Index)))
        {
          m_wrapped.RemoveObjectByIndex(Index);
        }
      }

      public void SetIndex(int lOldIndex, int lNewIndex)
      {
        // Reordering forwards unchanged with no handler call.
        m_wrapped.SetIndex(lOldIndex, lNewIndex);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 this[object Index]
      {
        get
        {
          return GetConnectionWrapper(m_wrapped[Index]);
        }
      }

      /// <summary>
      /// Lookup-path factory for connection wrappers; NewAt uses it only on its fallback path.
      /// </summary>
      Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 GetConnectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 wrapped)
      {
        ConnectionWrapper oW = new ConnectionWrapper(wrapped);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      /// <summary>
      /// Raw connection collection every member forwards to.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnectionCollection100 m_wrapped;
      private ExternalHandler m_Handler;
      public event ExternalHandler Handler
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_Handler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_Handler -= value; }
      }
    }

    /// <summary>
    /// Wraps an external metadata column collection, used by both InputWrapper and OutputWrapper.
    /// It adds the collection-level IsUsed flag to the usual forwarding and wrapping pattern.
    /// </summary>
    internal class ExternalColumnCollectionWrapper : Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100, System.Collections.IEnumerable
    {
      /// <summary>
      /// Wraps one external metadata column. Unlike output columns, data type, length, precision,
      /// scale and code page are individually settable here, and only ID consults the handler.
      /// </summary>
      public class ExternalColumnWrapper : ComponentMetadataWrapper.IEnumerableItem, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100
      {
        /// <summary>
        /// Needed by EnumeratorWrapper's new() constraint; Initialize supplies the raw column.
        /// </summary>
        public ExternalColumnWrapper()
        {
        }

        public ExternalColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 wrapped)
        {
          m_wrapped = wrapped;
        }

        /// <summary>
        /// Direct cast of the enumerated item; a mismatched type throws InvalidCastException.
        /// </summary>
        public void Initialize(object wrapped)
        {
          m_wrapped = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100)wrapped;
        }

        public int CodePage
        {
          get
          {
            return m_wrapped.CodePage;
          }
          set
          {
            m_wrapped.CodePage = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
        {
          get
          {
            return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
          }
        }

        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType
        {
          get
          {
            return m_wrapped.DataType;
          }
          set
          {
            m_wrapped.DataType = value;
          }
        }

        public string Description
        {
          get
          {
            return m_wrapped.Description;
          }
          set
          {
            m_wrapped.Description = value;
          }
        }

        public int ID
        {
          get
          {
            return m_wrapped.ID;
          }
          set
          {
            // The raw external column and the boxed int go to the handler; a true return keeps the
            // old ID.
            if (m_Handler == null || !m_Handler(m_wrapped, new ComponentMetadataWrapper.WrapperEventArgs(value)))
            {
              m_wrapped.ID = value;
            }
          }
        }

        public string IdentificationString
        {
          get
          {
            return m_wrapped.IdentificationString;
          }
        }

        public int Length
        {
          get
          {
            return m_wrapped.Length;
          }
          set
          {
            m_wrapped.Length = value;
          }
        }

        public string Name
        {
          get
          {
            return m_wrapped.Name;
          }
          set
          {
            // External column names are written directly, not offered to the handler.
            m_wrapped.Name = value;
          }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
        {
          get
          {
            return m_wrapped.ObjectType;
          }
        }

        public int Precision
        {
          get
          {
            return m_wrapped.Precision;
          }
          set
          {
            m_wrapped.Precision = value;
          }
        }

        public int Scale
        {
          get
          {
            return m_wrapped.Scale;
          }
          set
          {
            m_wrapped.Scale = value;
          }
        }

        public int MappedColumnID
        {
          get
          {
            return m_wrapped.MappedColumnID;
          }
          set
          {
            m_wrapped.MappedColumnID = value;
          }
        }

        /// <summary>
        /// Raw external column; null until a constructor or Initialize sets it.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 m_wrapped;
        /// <summary>
        /// Copied from the creating collection or enumerator at creation time.
        /// </summary>
        private ExternalHandler m_Handler;
        public event ExternalHandler Handler
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add { m_Handler += value; }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove { m_Handler -= value; }
        }
      }

      /// <summary>
      /// Holds the raw collection; the input or output wrapper that creates it subscribes the
      /// handler afterwards.
      /// </summary>
      public ExternalColumnCollectionWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 wrapped)
      {
        m_wrapped = wrapped;
      }

      public int Count
      {
        get
        {
          return m_wrapped.Count;
        }
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 FindObjectByID(int lID)
      {
        return GetExternalColumnWrapper(m_wrapped.FindObjectByID(lID));
      }

      public int FindObjectIndexByID(int lID)
      {
        return m_wrapped.FindObjectIndexByID(lID);
      }

      public IEnumerator GetEnumerator()
      {
        // Foreach yields ExternalColumnWrapper items with the handler attached per read.
        EnumeratorWrapper<ExternalColumnWrapper> oW = new EnumeratorWrapper<ExternalColumnWrapper>(m_wrapped.GetEnumerator());
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 GetObjectByID(int lID)
      {
        return GetExternalColumnWrapper(m_wrapped.GetObjectByID(lID));
      }

      public int GetObjectIndexByID(int lID)
      {
        return m_wrapped.GetObjectIndexByID(lID);
      }

      /// <summary>
      /// Collection-level flag, forwarded both ways without the handler.
      /// </summary>
      public bool IsUsed
      {
        get
        {
          return m_wrapped.IsUsed;
        }
        set
        {
          m_wrapped.IsUsed = value;
        }
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 New()
      {
        // New external columns come back wrapped, so their later ID changes reach the handler.
        return GetExternalColumnWrapper(m_wrapped.New());
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 NewAt(int lIndex)
      {
        return GetExternalColumnWrapper(m_wrapped.NewAt(lIndex));
      }

      public void RemoveAll()
      {
        m_wrapped.RemoveAll();
      }

      public void RemoveObjectByID(int lID)
      {
        m_wrapped.RemoveObjectByID(lID);
      }

      public void RemoveObjectByIndex(object Index)
      {
        // Removal forwards unchanged; only the connection collection intercepts removal by index.
        m_wrapped.RemoveObjectByIndex(Index);
      }

      public void SetIndex(int lOldIndex, int lNewIndex)
      {
        m_wrapped.SetIndex(lOldIndex, lNewIndex);
      }

      public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 this[object Index]
      {
        get
        {
          return GetExternalColumnWrapper(m_wrapped[Index]);
        }
      }

      /// <summary>
      /// Lookup-path factory for external column wrappers.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 GetExternalColumnWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 wrapped)
      {
        ExternalColumnWrapper oW = new ExternalColumnWrapper(wrapped);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }

      /// <summary>
      /// Raw collection every member forwards to.
      /// </summary>
      private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumnCollection100 m_wrapped;
      private ExternalHandler m_Handler;
      public event ExternalHandler Handler
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { m_Handler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { m_Handler -= value; }
      }
    }

    /// <summary>
    /// Holds the raw metadata with no handler until one subscribes through Handler, so until then
    /// every setter forwards unconditionally and every child wrapper is created without a handler.
    /// </summary>
    public ComponentMetadataWrapper(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 wrapped)
    {
      m_wrapped = wrapped;
    }

    public bool AreInputColumnsValid
    {
      get
      {
        return m_wrapped.AreInputColumnsValid;
      }
    }

    public string ComponentClassID
    {
      get
      {
        return m_wrapped.ComponentClassID;
      }
      set
      {
        m_wrapped.ComponentClassID = value;
      }
    }

    public string ContactInfo
    {
      get
      {
        return m_wrapped.ContactInfo;
      }
      set
      {
        m_wrapped.ContactInfo = value;
      }
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 CustomPropertyCollection
    {
      get
      {
        // A fresh CustomPropertiesWrapper per read; the component's handler is not passed to it.
        return new ScriptComponentHostPlus.CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
      }
    }

    public string Description
    {
      get
      {
        return m_wrapped.Description;
      }
      set
      {
        m_wrapped.Description = value;
      }
    }

    public void FireCustomEvent(string EventName, string EventText, ref object[] ppsaArguments, string SubComponent, ref bool pbFireAgain)
    {
      // The event-raising methods forward their ref and out arguments, so values the platform
      // writes back, such as pbFireAgain, pbCancel or ppsaArguments, reach the caller unchanged.
      m_wrapped.FireCustomEvent(EventName, EventText, ref ppsaArguments, SubComponent, ref pbFireAgain);
    }

    public void FireError(int ErrorCode, string SubComponent, string Description, string HelpFile, int HelpContext, out bool pbCancel)
    {
      m_wrapped.FireError(ErrorCode, SubComponent, Description, HelpFile, HelpContext, out pbCancel);
    }

    public void FireInformation(int InformationCode, string SubComponent, string Description, string HelpFile, int HelpContext, ref bool pbFireAgain)
    {
      m_wrapped.FireInformation(InformationCode, SubComponent, Description, HelpFile, HelpContext, ref pbFireAgain);
    }

    public void FireProgress(string bstrProgressDescription, int lPercentComplete, int lProgressCountLow, int lProgressCountHigh, string bstrSubComponent, ref bool pbFireAgain)
    {
      m_wrapped.FireProgress(bstrProgressDescription, lPercentComplete, lProgressCountLow, lProgressCountHigh, bstrSubComponent, ref pbFireAgain);
    }

    public void FireWarning(int WarningCode, string SubComponent, string Description, string HelpFile, int HelpContext)
    {
      m_wrapped.FireWarning(WarningCode, SubComponent, Description, HelpFile, HelpContext);
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentView100 GetComponentView()
    {
      // Returned unwrapped; changes made through the component view bypass the handler.
      return m_wrapped.GetComponentView();
    }

    public string GetErrorDescription(int hrError)
    {
      return m_wrapped.GetErrorDescription(hrError);
    }

    public int ID
    {
      get
      {
        return m_wrapped.ID;
      }
      set
      {
        // The component's own ID change is offered to the handler with the raw metadata object; a
        // true return leaves the old ID in place.
        if (m_Handler == null || !m_Handler(m_wrapped, new WrapperEventArgs(value)))
        {
          m_wrapped.ID = value;
        }
      }
    }

    public string IdentificationString
    {
      get
      {
        return m_wrapped.IdentificationString;
      }
    }

    public void IncrementPipelinePerfCounter(uint dwCounterID, uint dwDifference)
    {
      m_wrapped.IncrementPipelinePerfCounter(dwCounterID, dwDifference);
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputCollection100 InputCollection
    {
      get
      {
        // Each read returns a new InputCollectionWrapper carrying the handler as it is now. A
        // collection held across later subscriptions to this component does not pick them up.
        InputCollectionWrapper oW = new InputCollectionWrapper(m_wrapped.InputCollection);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper Instantiate()
    {
      // Returns the platform's design-time component unwrapped, so metadata changes made through
      // it bypass the handler.
      return m_wrapped.Instantiate();
    }

    public bool IsDefaultLocale
    {
      get
      {
        return m_wrapped.IsDefaultLocale;
      }
    }

    public int LocaleID
    {
      get
      {
        return m_wrapped.LocaleID;
      }
      set
      {
        m_wrapped.LocaleID = value;
      }
    }

    public string Name
    {
      get
      {
        return m_wrapped.Name;
      }
      set
      {
        // The component's own Name is written directly, unlike its ID and unlike the names of its
        // inputs and outputs.
        m_wrapped.Name = value;
      }
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType ObjectType
    {
      get
      {
        return m_wrapped.ObjectType;
      }
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100 OutputCollection
    {
      get
      {
        // A new OutputCollectionWrapper per read, with the handler copied at this moment.
        OutputCollectionWrapper oW = new OutputCollectionWrapper(m_wrapped.OutputCollection);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }
    }

    public int PipelineVersion
    {
      get
      {
        return m_wrapped.PipelineVersion;
      }
      set
      {
        m_wrapped.PipelineVersion = value;
      }
    }

    public void PostLogMessage(string bstrEventName, string bstrSourceName, string bstrMessageText, DateTime dateStartTime, DateTime dateEndTime, int lDataCode, ref byte[] psaDataBytes)
    {
      // The data byte array is passed by reference, so whatever the platform assigns to it reaches
      // the caller.
      m_wrapped.PostLogMessage(bstrEventName, bstrSourceName, bstrMessageText, dateStartTime, dateEndTime, lDataCode, ref psaDataBytes);
    }

    public void RemoveInvalidInputColumns()
    {
      // Forwards unchanged; wrappers already handed out for removed input columns keep their raw
      // references.
      m_wrapped.RemoveInvalidInputColumns();
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection
    {
      get
      {
        // A new ConnectionCollectionWrapper per read; this is the only route in the file to the
        // intercepted NewAt and RemoveObjectByIndex.
        ConnectionCollectionWrapper oW = new ConnectionCollectionWrapper(m_wrapped.RuntimeConnectionCollection);
        if (m_Handler != null) oW.Handler += m_Handler;
        return oW;
      }
    }

    public bool UsesDispositions
    {
      get
      {
        return m_wrapped.UsesDispositions;
      }
      set
      {
        m_wrapped.UsesDispositions = value;
      }
    }

    public Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus Validate()
    {
      // Validation runs on the raw metadata and its status is returned as is.
      return m_wrapped.Validate();
    }

    public bool ValidateExternalMetadata
    {
      get
      {
        return m_wrapped.ValidateExternalMetadata;
      }
      set
      {
        m_wrapped.ValidateExternalMetadata = value;
      }
    }

    public int Version
    {
      get
      {
        return m_wrapped.Version;
      }
      set
      {
        m_wrapped.Version = value;
      }
    }

    /// <summary>
    /// Raw component metadata every member forwards to, fixed at construction.
    /// </summary>
    private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 m_wrapped;
    /// <summary>
    /// Also written directly by InputWrapper.Component and OutputWrapper.Component when they build
    /// a parent wrapper, bypassing the synchronized add accessor.
    /// </summary>
    private ExternalHandler m_Handler;
    /// <summary>
    /// Subscribing here affects only objects obtained from this wrapper afterwards, since
    /// collections are built on each property read and copy the delegate at that moment.
    /// </summary>
    public event ExternalHandler Handler
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { m_Handler += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { m_Handler -= value; }
    }
  }
}
