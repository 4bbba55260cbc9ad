/*
 * Wraps an SSIS component's metadata object, and most collections and items reached through it, so
 * that changes to IDs, names and a few other members can be routed through one ExternalHandler
 * delegate before they reach the real object. Callers subscribe to Handler on the top wrapper.
 * Each getter that returns a child wrapper copies its current Handler onto that child, so the same
 * delegate follows navigation from component to inputs, outputs, their columns, external columns
 * and connections. A handler returns true to claim a call, which skips the wrapped member, or
 * false to let it through; ConnectionCollectionWrapper.NewAt can also take its result from
 * WrapperEventArgs.Result. Enumerators are wrapped too and build a fresh item wrapper on each read
 * of Current, while custom properties are wrapped without any handler.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	// Wrapper class used to intercept all SSIS external calls. Currently, this is only used
	// for two methods, Input and Column, which I need to interiscept to use the HookUpInput and
	// HookupOutput for binding columns. The problem here is that I need the HookUp* calls for
	// removed columns as well. External lineage detection mechanism does not fire in these cases.
	internal class ComponentMetadataWrapper : IDTSComponentMetaData90
	{
		#region delegates and events

		/// <summary>
		/// The first argument is the real SSIS object whose member is about to change, and the
		/// second argument carries the incoming value. Returning true means the handler dealt with
		/// the call, so the wrapper skips the wrapped member; false lets the wrapped member run.
		/// With several subscribers only the last one's return value decides, as with any multicast
		/// delegate.
		/// </summary>
		public delegate bool ExternalHandler(object wrapped, WrapperEventArgs e);

		/// <summary>
		/// Carries the proposed value into the handler and, for calls that produce an object, lets
		/// the handler hand one back through Result.
		/// </summary>
		public class WrapperEventArgs : EventArgs
		{
			/// <summary>
			/// Set once in the constructor and exposed read-only through Value, so a handler cannot
			/// change the value that the wrapper passes on.
			/// </summary>
			private object m_value;
			/// <summary>
			/// Filled in by a handler that wants to supply the return value itself; in this class
			/// only ConnectionCollectionWrapper.NewAt reads it, and only when the handler returned
			/// true.
			/// </summary>
			public object Result;
			public WrapperEventArgs(object value) { m_value = value; }
			public object Value { get { return m_value; } }
		}

		/// <summary>
		/// Lets EnumeratorWrapper create an item through a parameterless constructor and attach the
		/// real object afterwards, because a generic new() constraint cannot pass constructor
		/// arguments.
		/// </summary>
		public interface IEnumerableItem
		{
			event ExternalHandler Handler;
			/// <summary>
			/// Must be called before any other member of the item, since the item wrappers leave
			/// their wrapped reference null until then.
			/// </summary>
			void Initialize(object wrapped);
		}

		/// <summary>
		/// Empty until someone subscribes, and in that state every handler check in this class
		/// falls through to the wrapped object.
		/// </summary>
		public event ExternalHandler Handler;

		#endregion

		/// <summary>
		/// The real metadata object; every member of this class reads from or writes to it.
		/// </summary>
		private IDTSComponentMetaData90 m_wrapped;

		#region enumerator wrapper

		/// <summary>
		/// Turns a raw enumerator over SSIS objects into one that yields item wrappers of type
		/// TClass, so foreach over a wrapped collection still gives intercepted objects.
		/// </summary>
		public class EnumeratorWrapper<TClass> : IEnumerator
			where TClass : IEnumerableItem, new()
		{
			#region delegates and events

			public event ExternalHandler Handler;

			#endregion

			private IEnumerator m_wrapped;

			public EnumeratorWrapper(IEnumerator wrapped) { m_wrapped = wrapped; }

			#region IEnumerator Members

			public object Current
			{
				get
				{
					// A new wrapper is built on each read of Current, so two reads at the same
					// position give different objects around the same underlying item. The handler
					// is copied onto the item as it stands at that moment.
					TClass item = new TClass();
					item.Initialize(m_wrapped.Current);
					if (null != Handler)
						item.Handler += Handler;
					return item;
				}
			}

			public bool MoveNext()
			{
				// Position is kept entirely by the wrapped enumerator; this class holds no index
				// of its own, so MoveNext and Reset behave exactly as the wrapped ones do.
				return m_wrapped.MoveNext();
			}

			public void Reset()
			{
				m_wrapped.Reset();
			}

			#endregion
		}

		#endregion

		#region CustomProperty wrapper

		/// <summary>
		/// Wraps a custom property collection without any Handler, so the property objects it
		/// returns pass their setters straight through. Counts, index lookups and removals go
		/// directly to the wrapped collection.
		/// </summary>
		internal class CustomPropertiesWrapper : IDTSCustomPropertyCollection90
		{
			private IDTSCustomPropertyCollection90 m_wrapped;

			public CustomPropertiesWrapper(IDTSCustomPropertyCollection90 wrapped) { m_wrapped = wrapped; }

			#region IDTSCustomPropertyCollection90 Members

			public int Count
			{
				get { return m_wrapped.Count; }
			}

			public IDTSCustomProperty90 FindObjectByID(int lID)
			{
				// Each lookup creates a new CustomPropertyWrapper, so repeated lookups of the same
				// ID return distinct objects around the same property.
				return new CustomPropertyWrapper(m_wrapped.FindObjectByID(lID));
			}

			public int FindObjectIndexByID(int lID)
			{
				return m_wrapped.FindObjectIndexByID(lID);
			}

			public IEnumerator GetEnumerator()
			{
				return m_wrapped.GetEnumerator();
			}

			public IDTSCustomProperty90 GetObjectByID(int lID)
			{
				return new CustomPropertyWrapper(m_wrapped.GetObjectByID(lID));
			}

			public int GetObjectIndexByID(int lID)
			{
				return m_wrapped.GetObjectIndexByID(lID);
			}

			public IDTSCustomProperty90 New()
			{
				return new CustomPropertyWrapper(m_wrapped.New());
			}

			public IDTSCustomProperty90 NewAt(int lIndex)
			{
				return new CustomPropertyWrapper(m_wrapped.NewAt(lIndex));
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

			public IDTSCustomProperty90 this[object Index]
			{
				get { return new CustomPropertyWrapper(m_wrapped[Index]); }
			}

			#endregion

			#region nested CustomProperty wrapper class

			/// <summary>
			/// Forwards each property member to the wrapped custom property; no handler is involved
			/// at this level.
			/// </summary>
			private class CustomPropertyWrapper : IDTSCustomProperty90
			{
				private IDTSCustomProperty90 m_wrapped;

				public CustomPropertyWrapper(IDTSCustomProperty90 wrapped) { m_wrapped = wrapped; }

				#region IDTSCustomProperty90 Members

				public bool ContainsID
				{
					get
					{
						return m_wrapped.ContainsID;
					}
					set
					{
						m_wrapped.ContainsID = value;
					}
				}

				public string Description
				{
					get { return m_wrapped.Description; }
					set { m_wrapped.Description = value; }
				}

				public bool EncryptionRequired
				{
					get
					{
						return m_wrapped.EncryptionRequired;
					}
					set
					{
						m_wrapped.EncryptionRequired = value;
					}
				}

				public DTSCustomPropertyExpressionType ExpressionType
				{
					get
					{
						return m_wrapped.ExpressionType;
					}
					set
					{
						m_wrapped.ExpressionType = value;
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
					}
				}

				public string IdentificationString
				{
					get { return m_wrapped.IdentificationString; }
				}

				public string Name
				{
					get { return m_wrapped.Name; }
					set { m_wrapped.Name = value; }
				}

				public DTSObjectType ObjectType
				{
					get { return m_wrapped.ObjectType; }
				}

				public DTSPersistState State
				{
					get { return m_wrapped.State; }
					set { m_wrapped.State = value; }
				}

				public string TypeConverter
				{
					get { return m_wrapped.TypeConverter; }
					set { m_wrapped.TypeConverter = value; }
				}

				public string UITypeEditor
				{
					get
					{
						return m_wrapped.UITypeEditor;
					}
					set
					{
						m_wrapped.UITypeEditor = value;
					}
				}

				public object Value
				{
					get { return m_wrapped.Value; }
					set { m_wrapped.Value = value; }
				}

				#endregion
			}

			#endregion
		}

		#endregion

		#region InputCollection wrapper

		/// <summary>
		/// Wraps the component's input collection. Lookups, New, NewAt and the indexer return
		/// InputWrapper objects that carry this collection's Handler, while Count, index lookups,
		/// SetIndex and removals go straight to the wrapped collection without consulting the
		/// handler.
		/// </summary>
		internal class InputCollectionWrapper : IDTSInputCollection90
		{
			#region delegates and events

			public event ExternalHandler Handler;

			#endregion

			private IDTSInputCollection90 m_wrapped;

			public InputCollectionWrapper(IDTSInputCollection90 wrapped) { m_wrapped = wrapped; }

			#region IDTSInputCollection90 Members

			public int Count
			{
				get { return m_wrapped.Count; }
			}

			public IDTSInput90 FindObjectByID(int lID)
			{
				return _GetInputWrapper(m_wrapped.FindObjectByID(lID));
			}

			public int FindObjectIndexByID(int lID)
			{
				return m_wrapped.FindObjectIndexByID(lID);
			}

			public IEnumerator GetEnumerator()
			{
				// Enumeration yields InputWrapper items built by EnumeratorWrapper. The handler is
				// copied onto the enumerator now, so a subscriber added to this collection
				// afterwards does not reach items from this enumerator.
				EnumeratorWrapper<InputWrapper> wrapper = new EnumeratorWrapper<InputWrapper>(m_wrapped.GetEnumerator());
				if (Handler != null)
					wrapper.Handler += Handler;
				return wrapper;
			}

			public IDTSInput90 GetObjectByID(int lID)
			{
				return _GetInputWrapper(m_wrapped.GetObjectByID(lID));
			}

			public int GetObjectIndexByID(int lID)
			{
				return m_wrapped.GetObjectIndexByID(lID);
			}

			public IDTSInput90 New()
			{
				return _GetInputWrapper(m_wrapped.New());
			}

			public IDTSInput90 NewAt(int lIndex)
			{
				return _GetInputWrapper(m_wrapped.NewAt(lIndex));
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

			public IDTSInput90 this[object Index]
			{
				get { return _GetInputWrapper(m_wrapped[Index]); }
			}

			#endregion

			/// <summary>
			/// The shared point where inputs get wrapped and the handler attached. FindObjectByID,
			/// GetObjectByID, New, NewAt and the indexer all pass through here, so a change in how
			/// inputs are wrapped needs to be made only once.
			/// </summary>
			private IDTSInput90 _GetInputWrapper(IDTSInput90 wrapped)
			{
				InputWrapper ret = new InputWrapper(wrapped);
				if (null != Handler)
					ret.Handler += Handler;
				return ret;
			}

			#region nested input wrapper class

			/// <summary>
			/// Stands in for one input. The ID and Name setters consult the Handler before changing
			/// the real input, and the column, external column and component objects it returns are
			/// wrapped so that interception continues below and above it.
			/// </summary>
			public class InputWrapper : IEnumerableItem, IDTSInput90
			{
				#region delegates and events

				public event ExternalHandler Handler;

				#endregion

				private IDTSInput90 m_wrapped;

				/// <summary>
				/// Needed by the new() constraint of EnumeratorWrapper; m_wrapped stays null until
				/// Initialize runs, so no member may be used before that.
				/// </summary>
				public InputWrapper() { }
				public InputWrapper(IDTSInput90 wrapped) { m_wrapped = wrapped; }

				public void Initialize(object wrapped)
				{
					// The cast throws InvalidCastException if the enumerator yields something that
					// is not an IDTSInput90.
					m_wrapped = (IDTSInput90)wrapped;
				}

				#region IDTSInput90 Members

				public int Buffer
				{
					get { return m_wrapped.Buffer; }
				}

				public IDTSComponentMetaData90 Component
				{
					get
					{
						// Returning a fresh ComponentMetadataWrapper with the same handler means
						// that navigating from an input back to its component stays inside the
						// intercepted layer instead of reaching the raw object.
						ComponentMetadataWrapper ret = new ComponentMetadataWrapper(m_wrapped.Component);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
					}
				}

				public IDTSCustomPropertyCollection90 CustomPropertyCollection
				{
					get
					{
						// Custom properties get no handler, unlike the other child collections of
						// an input.
						CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
						return customProperties;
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

				public DTSRowDisposition ErrorRowDisposition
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

				public IDTSExternalMetadataColumnCollection90 ExternalMetadataColumnCollection
				{
					get
					{
						// External metadata columns of the input are wrapped with the handler, so
						// ID changes on them are intercepted as well.
						ExternalColumnCollectionWrapper ret = new ExternalColumnCollectionWrapper(m_wrapped.ExternalMetadataColumnCollection);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
					}
				}

				public IDTSVirtualInput90 GetVirtualInput()
				{
					// The virtual input is returned unwrapped, so anything reached through it
					// bypasses the handler.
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
						// Example: setting ID to 42 with a handler attached calls the handler with
						// the real input and a Value of 42. If it returns true the real input
						// keeps its old ID; if it returns false, or no handler is attached, the
						// real ID becomes 42.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.ID = value;
					}
				}

				public string IdentificationString
				{
					get { return m_wrapped.IdentificationString; }
				}

				public IDTSInputColumnCollection90 InputColumnCollection
				{
					get
					{
						// The handler is passed on so that ID changes on input columns reached
						// from here also go through it.
						InputColumnCollectionWrapper ret = new InputColumnCollectionWrapper(m_wrapped.InputColumnCollection);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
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
						// The handler sees the new name in e.Value while the wrapped object still
						// has the old name, since the wrapped setter has not run yet; a handler
						// can compare the two.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.Name = value;
					}
				}

				public DTSObjectType ObjectType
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

				public DTSRowDisposition TruncationRowDisposition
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

				#endregion

				#region InputcolumnCollection wrapper

				/// <summary>
				/// Wraps an input's column collection in the same way InputCollectionWrapper wraps
				/// inputs, yielding InputColumnWrapper items that carry the handler.
				/// </summary>
				public class InputColumnCollectionWrapper : IDTSInputColumnCollection90
				{
					#region delegates and events

					public event ExternalHandler Handler;

					#endregion

					private IDTSInputColumnCollection90 m_wrapped;

					public InputColumnCollectionWrapper(IDTSInputColumnCollection90 wrapped) { m_wrapped = wrapped; }

					#region IDTSInputColumnCollection90 Members

					public int Count
					{
						get { return m_wrapped.Count; }
					}

					public IDTSInputColumn90 FindObjectByID(int lID)
					{
						return _GetInputColumnWrapper(m_wrapped.FindObjectByID(lID));
					}

					public int FindObjectIndexByID(int lID)
					{
						return m_wrapped.FindObjectIndexByID(lID);
					}

					public IEnumerator GetEnumerator()
					{
						// Enumeration is wrapped so foreach over input columns yields
						// InputColumnWrapper items carrying the handler copied at this point.
						EnumeratorWrapper<InputColumnWrapper> wrapper = new EnumeratorWrapper<InputColumnWrapper>(m_wrapped.GetEnumerator());
						if (Handler != null)
							wrapper.Handler += Handler;
						return wrapper;
					}

					/// <summary>
					/// Lookups by lineage ID and by component and column name are wrapped the same
					/// way as lookups by ID, so every column this collection returns is an
					/// intercepting wrapper.
					/// </summary>
					public IDTSInputColumn90 GetInputColumnByLineageID(int lLineageID)
					{
						return _GetInputColumnWrapper(m_wrapped.GetInputColumnByLineageID(lLineageID));
					}

					public IDTSInputColumn90 GetInputColumnByName(string bstrComponentName, string bstrName)
					{
						return _GetInputColumnWrapper(m_wrapped.GetInputColumnByName(bstrComponentName, bstrName));
					}

					public IDTSInputColumn90 GetObjectByID(int lID)
					{
						return _GetInputColumnWrapper(m_wrapped.GetObjectByID(lID));
					}

					public int GetObjectIndexByID(int lID)
					{
						return m_wrapped.GetObjectIndexByID(lID);
					}

					public IDTSInputColumn90 New()
					{
						return _GetInputColumnWrapper(m_wrapped.New());
					}

					public IDTSInputColumn90 NewAt(int lIndex)
					{
						return _GetInputColumnWrapper(m_wrapped.NewAt(lIndex));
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

					public IDTSInputColumn90 this[object Index]
					{
						get { return _GetInputColumnWrapper(m_wrapped[Index]); }
					}

					#endregion

					/// <summary>
					/// Shared wrapping step for all column lookups and creations in this
					/// collection.
					/// </summary>
					private IDTSInputColumn90 _GetInputColumnWrapper(IDTSInputColumn90 wrapped)
					{
						InputColumnWrapper ret = new InputColumnWrapper(wrapped);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
					}

					#region nested inputcolumn wrapper class

					/// <summary>
					/// On input columns only the ID setter consults the handler; Name, LineageID,
					/// UsageType and the other setters write straight through, unlike the
					/// corresponding members on output columns.
					/// </summary>
					public class InputColumnWrapper : IEnumerableItem, IDTSInputColumn90
					{
						#region delegates and events

						public event ExternalHandler Handler;

						#endregion

						private IDTSInputColumn90 m_wrapped;

						/// <summary>
						/// Required by the new() constraint of EnumeratorWrapper; Initialize must
						/// follow before any other member is used.
						/// </summary>
						public InputColumnWrapper() { }
						public InputColumnWrapper(IDTSInputColumn90 wrapped) { m_wrapped = wrapped; }

						public void Initialize(object wrapped)
						{
							// Throws InvalidCastException if the enumerated object is not an
							// IDTSInput90 column.
							m_wrapped = (IDTSInputColumn90)wrapped;
						}

						#region IDTSInputColumn90 Members

						public int CodePage
						{
							get { return m_wrapped.CodePage; }
						}

						public int ComparisonFlags
						{
							get { return m_wrapped.ComparisonFlags; }
						}

						public IDTSCustomPropertyCollection90 CustomPropertyCollection
						{
							get
							{
								// Custom properties of input columns are wrapped without a
								// handler.
								CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
								return customProperties;
							}
						}

						public DataType DataType
						{
							get { return m_wrapped.DataType; }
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

						public DTSRowDisposition ErrorRowDisposition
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
								// With a handler that returns true the column keeps its old ID;
								// otherwise the new value is written to the wrapped column.
								if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
									m_wrapped.ID = value;
							}
						}

						public string IdentificationString
						{
							get { return m_wrapped.IdentificationString; }
						}

						public bool IsValid
						{
							get { return m_wrapped.IsValid; }
						}

						public int Length
						{
							get { return m_wrapped.Length; }
						}

						public int LineageID
						{
							get
							{
								return m_wrapped.LineageID;
							}
							set
							{
								// Written directly; the handler is not asked about lineage changes
								// on input columns.
								m_wrapped.LineageID = value;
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
								m_wrapped.Name = value;
							}
						}

						public DTSObjectType ObjectType
						{
							get
							{
								return m_wrapped.ObjectType;
							}
						}

						public int Precision
						{
							get { return m_wrapped.Precision; }
						}

						public int Scale
						{
							get { return m_wrapped.Scale; }
						}

						public int SortKeyPosition
						{
							get { return m_wrapped.SortKeyPosition; }
						}

						public DTSRowDisposition TruncationRowDisposition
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
							get { return m_wrapped.UpstreamComponentName; }
						}

						public DTSUsageType UsageType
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

						#endregion

					}

					#endregion
				}

				#endregion
			}
			
			#endregion
		}
		
		#endregion
		
		#region ExternalColumnCollection wrapper

		/// <summary>
		/// Wraps an external metadata column collection, the version used by both inputs and
		/// outputs. It yields ExternalColumnWrapper items that carry the handler, while IsUsed,
		/// removals and index operations go straight through.
		/// </summary>
		internal class ExternalColumnCollectionWrapper : IDTSExternalMetadataColumnCollection90
		{
			#region delegates and events

			public event ExternalHandler Handler;

			#endregion

			private IDTSExternalMetadataColumnCollection90 m_wrapped;

			public ExternalColumnCollectionWrapper(IDTSExternalMetadataColumnCollection90 wrapped) { m_wrapped = wrapped; }

			#region IDTSExternalMetadataColumnCollection90 Members

			public int Count
			{
				get { return m_wrapped.Count; }
			}

			public IDTSExternalMetadataColumn90 FindObjectByID(int lID)
			{
				return _GetExternalColumnWrapper(m_wrapped.FindObjectByID(lID));
			}

			public int FindObjectIndexByID(int lID)
			{
				return m_wrapped.FindObjectIndexByID(lID);
			}

			public IEnumerator GetEnumerator()
			{
				// Items from this enumerator are ExternalColumnWrapper objects carrying the
				// handler copied here.
				EnumeratorWrapper<ExternalColumnWrapper> wrapper = new EnumeratorWrapper<ExternalColumnWrapper>(m_wrapped.GetEnumerator());
				if (Handler != null)
					wrapper.Handler += Handler;
				return wrapper;
			}

			public IDTSExternalMetadataColumn90 GetObjectByID(int lID)
			{
				return _GetExternalColumnWrapper(m_wrapped.GetObjectByID(lID));
			}

			public int GetObjectIndexByID(int lID)
			{
				return m_wrapped.GetObjectIndexByID(lID);
			}

			public bool IsUsed
			{
				get { return m_wrapped.IsUsed; }
				// A collection-level flag passed straight through; the handler does not see
				// changes to it.
				set { m_wrapped.IsUsed = value; }
			}

			public IDTSExternalMetadataColumn90 New()
			{
				return _GetExternalColumnWrapper(m_wrapped.New());
			}

			public IDTSExternalMetadataColumn90 NewAt(int lIndex)
			{
				return _GetExternalColumnWrapper(m_wrapped.NewAt(lIndex));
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

			public IDTSExternalMetadataColumn90 this[object Index]
			{
				get { return _GetExternalColumnWrapper(m_wrapped[Index]); }
			}

			#endregion

			/// <summary>
			/// Shared wrapping step for all external column lookups and creations.
			/// </summary>
			private IDTSExternalMetadataColumn90 _GetExternalColumnWrapper(IDTSExternalMetadataColumn90 wrapped)
			{
				ExternalColumnWrapper ret = new ExternalColumnWrapper(wrapped);
				if (null != Handler)
					ret.Handler += Handler;
				return ret;
			}

			#region nested external column wrapper class

			/// <summary>
			/// Stands in for one external metadata column. Only the ID setter consults the handler;
			/// code page, data type, description, length, name, precision and scale write straight
			/// through.
			/// </summary>
			public class ExternalColumnWrapper : IEnumerableItem, IDTSExternalMetadataColumn90
			{
				#region delegates and events

				public event ExternalHandler Handler;

				#endregion

				private IDTSExternalMetadataColumn90 m_wrapped;

				public ExternalColumnWrapper() { }
				public ExternalColumnWrapper(IDTSExternalMetadataColumn90 wrapped) { m_wrapped = wrapped; }

				public void Initialize(object wrapped)
				{
					// Throws InvalidCastException if the enumerated object is not an external
					// metadata column.
					m_wrapped = (IDTSExternalMetadataColumn90)wrapped;
				}

				#region IDTSExternalMetadataColumn90 Members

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

				public IDTSCustomPropertyCollection90 CustomPropertyCollection
				{
					get
					{
						CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
						return customProperties;
					}
				}

				public DataType DataType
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
						// A handler returning true keeps the old external column ID; otherwise the
						// new ID is written.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.ID = value;
					}
				}

				public string IdentificationString
				{
					get { return m_wrapped.IdentificationString; }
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
						// External column names are not intercepted, so renames here reach the
						// wrapped column directly.
						m_wrapped.Name = value;
					}
				}

				public DTSObjectType ObjectType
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

				#endregion
			}

			#endregion
		}

		#endregion
		
		#region ConnectionCollection wrapper
		
		/// <summary>
		/// Wraps the component's runtime connection collection. Unlike the other collections, NewAt
		/// and RemoveObjectByIndex here also consult the handler, passing the index as the event
		/// value.
		/// </summary>
		internal class ConnectionCollectionWrapper : IDTSRuntimeConnectionCollection90
		{
			#region delegates and events

			public event ExternalHandler Handler;

			#endregion

			private IDTSRuntimeConnectionCollection90 m_wrapped;

			public ConnectionCollectionWrapper(IDTSRuntimeConnectionCollection90 wrapped) { m_wrapped = wrapped; }

			#region IDTSRuntimeConnectionCollection90 Members

			public int Count
			{
				get { return m_wrapped.Count; }
			}

			public IDTSRuntimeConnection90 FindObjectByID(int lID)
			{
				return _GetConnectionWrapper(m_wrapped.FindObjectByID(lID));
			}

			public int FindObjectIndexByID(int lID)
			{
				return m_wrapped.FindObjectIndexByID(lID);
			}

			public IEnumerator GetEnumerator()
			{
				// Enumeration yields ConnectionWrapper items carrying the handler copied at this
				// point.
				EnumeratorWrapper<ConnectionWrapper> wrapper = new EnumeratorWrapper<ConnectionWrapper>(m_wrapped.GetEnumerator());
				if (Handler != null)
					wrapper.Handler += Handler;
				return wrapper;
			}

			public IDTSRuntimeConnection90 GetObjectByID(int lID)
			{
				return _GetConnectionWrapper(m_wrapped.GetObjectByID(lID));
			}

			public int GetObjectIndexByID(int lID)
			{
				return m_wrapped.GetObjectIndexByID(lID);
			}

			public IDTSRuntimeConnection90 New()
			{
				// New is not intercepted; only NewAt gives the handler a chance to create the
				// connection.
				return _GetConnectionWrapper(m_wrapped.New());
			}

			public IDTSRuntimeConnection90 NewAt(int lIndex)
			{
				// The handler receives the boxed index and may create the connection itself.
				IDTSRuntimeConnection90 ret = null;
				if (Handler != null)
				{
					WrapperEventArgs e = new WrapperEventArgs(lIndex);
					// e.Result is cast without a type check, so a handler that returns true must
					// store an IDTSRuntimeConnection90 or null there; anything else throws
					// InvalidCastException.
					if (Handler(m_wrapped, e))
						ret = (IDTSRuntimeConnection90)e.Result;
				}
				// Reached when there is no handler, the handler returns false, or it returns true
				// but leaves Result null; the wrapped collection then creates the connection,
				// which is wrapped as usual. A connection supplied by the handler is returned as
				// it is, without a wrapper.
				if (ret == null)
					ret = _GetConnectionWrapper(m_wrapped.NewAt(lIndex));
				return ret;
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
				// Example: RemoveObjectByIndex(0) with a handler that returns true leaves the
				// wrapped collection unchanged. RemoveObjectByID and RemoveAll do not consult the
				// handler, so removals through them are not seen.
				if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(Index)) == false)
					m_wrapped.RemoveObjectByIndex(Index);
			}

			public void SetIndex(int lOldIndex, int lNewIndex)
			{
				m_wrapped.SetIndex(lOldIndex, lNewIndex);
			}

			public IDTSRuntimeConnection90 this[object Index]
			{
				get { return _GetConnectionWrapper(m_wrapped[Index]); }
			}

			/// <summary>
			/// Shared wrapping step for connection lookups, New, the fallback path of NewAt and the
			/// indexer.
			/// </summary>
			private IDTSRuntimeConnection90 _GetConnectionWrapper(IDTSRuntimeConnection90 wrapped)
			{
				ConnectionWrapper ret = new ConnectionWrapper(wrapped);
				if (null != Handler)
					ret.Handler += Handler;
				return ret;
			}

			#endregion

			#region nested connection wrapper class

			/// <summary>
			/// Stands in for one runtime connection. ID and Name setters consult the handler, while
			/// the connection manager, its ID and the description write straight through.
			/// </summary>
			public class ConnectionWrapper : IEnumerableItem, IDTSRuntimeConnection90
			{
				#region delegates and events

				public event ExternalHandler Handler;

				#endregion

				private IDTSRuntimeConnection90 m_wrapped;

				public ConnectionWrapper() { }
				public ConnectionWrapper(IDTSRuntimeConnection90 wrapped) { m_wrapped = wrapped; }

				public void Initialize(object wrapped)
				{
					// Throws InvalidCastException if the enumerated object is not a runtime
					// connection.
					m_wrapped = (IDTSRuntimeConnection90)wrapped;
				}

				#region IDTSRuntimeConnection90 Members

				public IDTSConnectionManager90 ConnectionManager
				{
					get
					{
						// The connection manager is returned unwrapped; it belongs to the runtime
						// layer rather than to component metadata.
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
						// A handler returning true keeps the connection's old ID.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.ID = value;
					}
				}

				public string IdentificationString
				{
					get { return m_wrapped.IdentificationString; }
				}

				public string Name
				{
					get
					{
						return m_wrapped.Name;
					}
					set
					{
						// A handler returning true keeps the old connection name; the handler sees
						// the proposed name in e.Value.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.Name = value;
					}
				}

				public DTSObjectType ObjectType
				{
					get
					{
						return m_wrapped.ObjectType;
					}
				}

				public void ReleaseConnectionManager()
				{
					// Forwarded as is; the handler is not told about the release.
					m_wrapped.ReleaseConnectionManager();
				}

				#endregion
			}

			#endregion
		}

		#endregion

		#region OutputCollection wrapper

		/// <summary>
		/// Wraps the component's output collection, yielding OutputWrapper objects that carry the
		/// handler, while index operations and removals go straight to the wrapped collection.
		/// </summary>
		internal class OutputCollectionWrapper : IDTSOutputCollection90
		{
			#region delegates and events

			public event ExternalHandler Handler;

			#endregion

			private IDTSOutputCollection90 m_wrapped;

			public OutputCollectionWrapper(IDTSOutputCollection90 wrapped) { m_wrapped = wrapped; }

			#region IDTSOutputCollection90 Members

			public int Count
			{
				get { return m_wrapped.Count; }
			}

			public IDTSOutput90 FindObjectByID(int lID)
			{
				return _GetOutputWrapper(m_wrapped.FindObjectByID(lID));
			}

			public int FindObjectIndexByID(int lID)
			{
				return m_wrapped.FindObjectIndexByID(lID);
			}

			public IEnumerator GetEnumerator()
			{
				// Items from this enumerator are OutputWrapper objects carrying the handler copied
				// here.
				EnumeratorWrapper<OutputWrapper> wrapper = new EnumeratorWrapper<OutputWrapper>(m_wrapped.GetEnumerator());
				if (Handler != null)
					wrapper.Handler += Handler;
				return wrapper;
			}

			public IDTSOutput90 GetObjectByID(int lID)
			{
				return _GetOutputWrapper(m_wrapped.GetObjectByID(lID));
			}

			public int GetObjectIndexByID(int lID)
			{
				return m_wrapped.GetObjectIndexByID(lID);
			}

			public IDTSOutput90 New()
			{
				return _GetOutputWrapper(m_wrapped.New());
			}

			public IDTSOutput90 NewAt(int lIndex)
			{
				return _GetOutputWrapper(m_wrapped.NewAt(lIndex));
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

			public IDTSOutput90 this[object Index]
			{
				get { return _GetOutputWrapper(m_wrapped[Index]); }
			}

			#endregion

			/// <summary>
			/// Shared wrapping step for output lookups, creations and the indexer.
			/// </summary>
			private IDTSOutput90 _GetOutputWrapper(IDTSOutput90 wrapped)
			{
				OutputWrapper ret = new OutputWrapper(wrapped);
				if (null != Handler)
					ret.Handler += Handler;
				return ret;
			}

			#region nested output wrapper class

			/// <summary>
			/// Stands in for one output. ID and Name go through the handler, IsSorted is guarded by
			/// SynchronousInputID, and the component, output column and external column objects it
			/// returns are wrapped with the handler.
			/// </summary>
			public class OutputWrapper : IEnumerableItem, IDTSOutput90
			{
				#region delegates and events

				public event ExternalHandler Handler;

				#endregion

				private IDTSOutput90 m_wrapped;

				public OutputWrapper() { }
				public OutputWrapper(IDTSOutput90 wrapped) { m_wrapped = wrapped; }

				public void Initialize(object wrapped)
				{
					// Throws InvalidCastException if the enumerated object is not an IDTSOutput90.
					m_wrapped = (IDTSOutput90)wrapped;
				}

				#region IDTSOutput90 Members

				public int Buffer
				{
					get { return m_wrapped.Buffer; }
				}

				public IDTSComponentMetaData90 Component
				{
					get
					{
						// Navigating from an output back to its component yields a new
						// intercepting wrapper with the same handler.
						ComponentMetadataWrapper ret = new ComponentMetadataWrapper(m_wrapped.Component);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
					}
				}

				public IDTSCustomPropertyCollection90 CustomPropertyCollection
				{
					get
					{
						// Output custom properties are wrapped without a handler.
						CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
						return customProperties;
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

				public DTSRowDisposition ErrorRowDisposition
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

				public IDTSExternalMetadataColumnCollection90 ExternalMetadataColumnCollection
				{
					get
					{
						// External columns of the output are wrapped with the handler so their ID
						// changes are intercepted.
						ExternalColumnCollectionWrapper ret = new ExternalColumnCollectionWrapper(m_wrapped.ExternalMetadataColumnCollection);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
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
						// A handler returning true keeps the output's old ID; otherwise the new
						// value is written.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.ID = value;
					}
				}

				public string IdentificationString
				{
					get { return m_wrapped.IdentificationString; }
				}

				public bool IsAttached
				{
					get { return m_wrapped.IsAttached; }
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
						// The new value is applied only when SynchronousInputID is 0; for any
						// other value the setter does nothing and reports nothing. Example: with
						// SynchronousInputID 7, setting IsSorted to true leaves the wrapped
						// output's flag unchanged.
						if (SynchronousInputID == 0)
							m_wrapped.IsSorted = value;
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
						// A handler returning true keeps the old output name; it sees the new name
						// in e.Value.
						if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
							m_wrapped.Name = value;
					}
				}

				public DTSObjectType ObjectType
				{
					get
					{
						return m_wrapped.ObjectType;
					}
				}

				public IDTSOutputColumnCollection90 OutputColumnCollection
				{
					get
					{
						// Output columns are wrapped with the handler, which is where most
						// interception in this class takes place.
						OutputColumnCollectionWrapper ret = new OutputColumnCollectionWrapper(m_wrapped.OutputColumnCollection);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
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
						// Written straight through. Since the IsSorted setter checks this value,
						// set SynchronousInputID before IsSorted when both change, or the IsSorted
						// change may be dropped.
						m_wrapped.SynchronousInputID = value;
					}
				}

				public DTSRowDisposition TruncationRowDisposition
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

				#endregion

				#region OutputColumnCollection wrapper

				/// <summary>
				/// Wraps an output's column collection, yielding OutputColumnWrapper items that
				/// carry the handler; removals and index operations go straight through.
				/// </summary>
				public class OutputColumnCollectionWrapper : IDTSOutputColumnCollection90
				{
					#region delegates and events

					public event ExternalHandler Handler;

					#endregion

					private IDTSOutputColumnCollection90 m_wrapped;

					public OutputColumnCollectionWrapper(IDTSOutputColumnCollection90 wrapped) { m_wrapped = wrapped; }

					#region IDTSOutputColumnCollection90 Members

					public int Count
					{
						get { return m_wrapped.Count; }
					}

					public IDTSOutputColumn90 FindObjectByID(int lID)
					{
						return _GetOutputColumnWrapper(m_wrapped.FindObjectByID(lID));
					}

					public int FindObjectIndexByID(int lID)
					{
						return m_wrapped.FindObjectIndexByID(lID);
					}

					public IEnumerator GetEnumerator()
					{
						// Enumeration yields OutputColumnWrapper items carrying the handler copied
						// at this point.
						EnumeratorWrapper<OutputColumnWrapper> wrapper = new EnumeratorWrapper<OutputColumnWrapper>(m_wrapped.GetEnumerator());
						if (Handler != null)
							wrapper.Handler += Handler;
						return wrapper;
					}

					public IDTSOutputColumn90 GetObjectByID(int lID)
					{
						return _GetOutputColumnWrapper(m_wrapped.GetObjectByID(lID));
					}

					public int GetObjectIndexByID(int lID)
					{
						return m_wrapped.GetObjectIndexByID(lID);
					}

					/// <summary>
					/// Lookup by lineage ID is wrapped like the other lookups, so the column
					/// returned still routes its intercepted setters through the handler.
					/// </summary>
					public IDTSOutputColumn90 GetOutputColumnByLineageID(int lLineageID)
					{
						return _GetOutputColumnWrapper(m_wrapped.GetOutputColumnByLineageID(lLineageID));
					}

					public IDTSOutputColumn90 New()
					{
						return _GetOutputColumnWrapper(m_wrapped.New());
					}

					public IDTSOutputColumn90 NewAt(int lIndex)
					{
						return _GetOutputColumnWrapper(m_wrapped.NewAt(lIndex));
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

					public IDTSOutputColumn90 this[object Index]
					{
						get { return _GetOutputColumnWrapper(m_wrapped[Index]); }
					}

					#endregion

					/// <summary>
					/// Shared wrapping step for all output column lookups, creations and the
					/// indexer.
					/// </summary>
					private IDTSOutputColumn90 _GetOutputColumnWrapper(IDTSOutputColumn90 wrapped)
					{
						OutputColumnWrapper ret = new OutputColumnWrapper(wrapped);
						if (null != Handler)
							ret.Handler += Handler;
						return ret;
					}

					#region nested outputcolumn wrapper class

					/// <summary>
					/// Output columns have the most intercepted members in this class: ID,
					/// LineageID, Name and SpecialFlags all go through the handler, and the
					/// ComparisonFlags and SortKeyPosition setters swallow exceptions from the
					/// wrapped column.
					/// </summary>
					public class OutputColumnWrapper : IEnumerableItem, IDTSOutputColumn90
					{
						#region delegates and events

						public event ExternalHandler Handler;

						#endregion

						private IDTSOutputColumn90 m_wrapped;

						public OutputColumnWrapper() { }
						public OutputColumnWrapper(IDTSOutputColumn90 wrapped) { m_wrapped = wrapped; }

						public void Initialize(object wrapped)
						{
							// Throws InvalidCastException if the enumerated object is not an
							// output column.
							m_wrapped = (IDTSOutputColumn90)wrapped;
						}

						#region IDTSOutputColumn90 Members

						public int CodePage
						{
							get { return m_wrapped.CodePage; }
						}

						public int ComparisonFlags
						{
							get
							{
								return m_wrapped.ComparisonFlags;
							}
							set
							{
								// Any exception thrown by the wrapped setter is caught and
								// discarded, so the caller cannot tell whether the flags changed;
								// read the property back to check.
								try
								{
									m_wrapped.ComparisonFlags = value;
								}
								catch (Exception)
								{
								}
							}
						}

						public IDTSCustomPropertyCollection90 CustomPropertyCollection
						{
							get
							{
								// Output column custom properties are wrapped without a handler.
								CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
								return customProperties;
							}
						}

						public DataType DataType
						{
							get { return m_wrapped.DataType; }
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

						public DTSRowDisposition ErrorRowDisposition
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
								// A handler returning true keeps the column's old ID; otherwise
								// the new ID is written.
								if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
									m_wrapped.ID = value;
							}
						}

						public string IdentificationString
						{
							get { return m_wrapped.IdentificationString; }
						}

						public int Length
						{
							get { return m_wrapped.Length; }
						}

						public int LineageID
						{
							get
							{
								return m_wrapped.LineageID;
							}
							set
							{
								// The handler sees the proposed lineage ID in e.Value. Returning
								// true leaves the column's lineage unchanged, so a handler can
								// take over lineage changes for output columns; returning false
								// writes it.
								if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
									m_wrapped.LineageID = value;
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
								// A handler returning true keeps the old column name; false or no
								// handler renames the wrapped column.
								if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
									m_wrapped.Name = value;
							}
						}

						public DTSObjectType ObjectType
						{
							get
							{
								return m_wrapped.ObjectType;
							}
						}

						public int Precision
						{
							get { return m_wrapped.Precision; }
						}

						public int Scale
						{
							get { return m_wrapped.Scale; }
						}

						public void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
						{
							// Changes data type, length, precision, scale and code page in one
							// call with no handler involved; on this wrapper those members are
							// otherwise read-only.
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
								// As with ComparisonFlags, any exception from the wrapped setter
								// is swallowed, so a rejected sort key position leaves the old
								// value in place without notice.
								try
								{
									m_wrapped.SortKeyPosition = value;
								}
								catch (Exception)
								{
								}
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
								// SpecialFlags changes go through the handler with the new flags
								// in e.Value; true keeps the old flags.
								if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
									m_wrapped.SpecialFlags = value;
							}
						}

						public DTSRowDisposition TruncationRowDisposition
						{
							get
							{
								return m_wrapped.TruncationRowDisposition;
							}
							set
							{
								// Written straight through without the handler.
								m_wrapped.TruncationRowDisposition = value;
							}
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

		#region IDTSComponentMetaData90 Members

		/// <summary>
		/// Handler starts empty, so until someone subscribes each handler-checked setter simply
		/// writes to the wrapped object. Subscribe before reading collections, because wrappers
		/// already handed out keep the handler they were given.
		/// </summary>
		public ComponentMetadataWrapper(IDTSComponentMetaData90 wrapped)
		{
			m_wrapped = wrapped;
		}

		public bool AreInputColumnsValid
		{
			get { return m_wrapped.AreInputColumnsValid; }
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

		public IDTSCustomPropertyCollection90 CustomPropertyCollection
		{
			get
			{
				// Component-level custom properties are wrapped without a handler.
				CustomPropertiesWrapper customProperties = new CustomPropertiesWrapper(m_wrapped.CustomPropertyCollection);
				return customProperties;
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
			// The event-raising, logging and performance-counter calls go straight to the wrapped
			// component, with ref and out arguments passed through unchanged.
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

		public IDTSComponentView90 GetComponentView()
		{
			// The component view is returned unwrapped, so changes made through it bypass the
			// handler.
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
				// A handler returning true keeps the component's old ID; otherwise the new ID is
				// written.
				if (null == Handler || Handler(m_wrapped, new WrapperEventArgs(value)) == false)
					m_wrapped.ID = value;
			}
		}

		public string IdentificationString
		{
			get { return m_wrapped.IdentificationString; }
		}

		public void IncrementPipelinePerfCounter(uint dwCounterID, uint dwDifference)
		{
			m_wrapped.IncrementPipelinePerfCounter(dwCounterID, dwDifference);
		}

		public IDTSInputCollection90 InputCollection
		{
			get
			{
				// A new collection wrapper is built on each read and gets the handler as it stands
				// now, so each read reflects the current subscribers while earlier collection
				// wrappers keep the older handler.
				InputCollectionWrapper inputCol = new InputCollectionWrapper(m_wrapped.InputCollection);
				if (null != Handler)
					inputCol.Handler += Handler;
				return inputCol;
			}
		}

		public CManagedComponentWrapper Instantiate()
		{
			// Returns the runtime component object unwrapped; calls made through it act on the
			// real metadata and do not pass through the handler.
			return m_wrapped.Instantiate();
		}

		public bool IsDefaultLocale
		{
			get { return m_wrapped.IsDefaultLocale; }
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
				// The component's own Name is written straight through, unlike the names of
				// inputs, outputs, output columns and connections.
				m_wrapped.Name = value;
			}
		}

		public DTSObjectType ObjectType
		{
			get { return m_wrapped.ObjectType; }
		}

		public IDTSOutputCollection90 OutputCollection
		{
			get
			{
				// Output collection wrappers get the handler as it stands at the time of this
				// read.
				OutputCollectionWrapper outputCol = new OutputCollectionWrapper(m_wrapped.OutputCollection);
				if (null != Handler)
					outputCol.Handler += Handler;
				return outputCol;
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
			m_wrapped.PostLogMessage(bstrEventName, bstrSourceName, bstrMessageText, dateStartTime, dateEndTime, lDataCode, ref psaDataBytes);
		}

		public void RemoveInvalidInputColumns()
		{
			// Removal of invalid input columns happens in the wrapped component, so the handler is
			// not told which columns went away.
			m_wrapped.RemoveInvalidInputColumns();
		}

		public IDTSRuntimeConnectionCollection90 RuntimeConnectionCollection
		{
			get
			{
				// Connection collection wrappers get the current handler, which lets the handler
				// take part in NewAt and RemoveObjectByIndex.
				ConnectionCollectionWrapper connCol = new ConnectionCollectionWrapper(m_wrapped.RuntimeConnectionCollection);
				if (null != Handler)
					connCol.Handler += Handler;
				return connCol;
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

		public DTSValidationStatus Validate()
		{
			// Validation is delegated as it is; the handler is not consulted.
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

		#endregion
	}
}
