/*
 * Presents one shared inner Foreach enumerator to several loop executions as a single enumerator
 * that hands out items one at a time. ParallelForEachEnumerator is a managed ForEachEnumerator
 * that converts its managed arguments to native interfaces and forwards enumeration, validation
 * and property calls to a Wrapper. The internal Enumerator setter must supply that Wrapper before
 * any other member is used, because each of those members dereferences it. The Wrapper initializes
 * the inner enumerator once and builds the item sequence once. It returns itself as the enumerator
 * and serializes MoveNext and Current across threads with a lock and an auto-reset event.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime;
	using System.Collections;
	using System.Threading;
	using System.ComponentModel;
	using System.Xml;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ParallelForEachEnumerator : Microsoft.SqlServer.Dts.Runtime.ForEachEnumerator, Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist
	{
		/// <summary>
		/// Target of all forwarding; it stays null until the Enumerator setter assigns it.
		/// </summary>
		private Wrapper enumerator;

		public ParallelForEachEnumerator()
		{
		}

		public override void InitializeForEachEnumerator(Microsoft.SqlServer.Dts.Runtime.Connections connections, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events, Microsoft.SqlServer.Dts.Runtime.ObjectReferenceTracker refTracker)
		{
			// The tracker is unwrapped with Utils.GetField and cast to the native reference
			// tracker the Wrapper takes; the Wrapper ignores every call after its first one.
			enumerator.InitializeForEachEnumerator(DtsConvert.GetExtendedInterface(connections), new InfoEventSink(events), (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectReferenceTracker100)Utils.GetField(refTracker, Res.ParallelForEachVariables.Tracker));
		}

		public override object GetEnumerator(Microsoft.SqlServer.Dts.Runtime.Connections connections, Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events, Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
		{
			// Every caller gets back the same Wrapper instance, so all executions sharing this
			// enumerator draw from one item sequence.
			return enumerator.GetEnumerator(DtsConvert.GetExtendedInterface(connections), DtsConvert.GetExtendedInterface(variableDispenser), new InfoEventSink(events), new LogSink(log));
		}

		public override Microsoft.SqlServer.Dts.Runtime.DTSExecResult Validate(Microsoft.SqlServer.Dts.Runtime.Connections connections, Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events, Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
		{
			return (Microsoft.SqlServer.Dts.Runtime.DTSExecResult)enumerator.Validate(DtsConvert.GetExtendedInterface(connections), DtsConvert.GetExtendedInterface(variableDispenser), new InfoEventSink(events), new LogSink(log));
		}

		public override bool CollectionEnumerator
		{
			get
			{
				return enumerator.CollectionEnumerator;
			}
			set
			{
				enumerator.CollectionEnumerator = value;
			}
		}

		public void LoadFromXML(System.Xml.XmlElement node, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents infoEvents)
		{
		}

		public void SaveToXML(System.Xml.XmlDocument doc, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents infoEvents)
		{
		}

		internal Wrapper Enumerator
		{
			set
			{
				enumerator = value;
			}
		}

		/// <summary>
		/// Directory and FileSpec read and write named properties on the inner enumerator through
		/// the Wrapper's property provider, keyed by names held in Res.ForEachLocals.
		/// </summary>
		public string Directory
		{
			get
			{
				return (string)enumerator.GetProperty(global::Res.ForEachLocals.Directory);
			}
			set
			{
				enumerator.SetProperty(global::Res.ForEachLocals.Directory, value);
			}
		}

		public string FileSpec
		{
			get
			{
				return (string)enumerator.GetProperty(global::Res.ForEachLocals.FileSpec);
			}
			set
			{
				enumerator.SetProperty(global::Res.ForEachLocals.FileSpec, value);
			}
		}

		/// <summary>
		/// Holds the inner native enumerator and its property provider, both read from a
		/// ForEachEnumeratorHost, and shares one underlying IEnumerator among all callers.
		/// </summary>
		internal sealed class Wrapper : Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSForEachEnumerator100, IEnumerator
		{
			private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSForEachEnumerator100 enumerator;
			/// <summary>
			/// Item sequence from the inner enumerator, created by the first GetEnumerator call.
			/// </summary>
			private IEnumerator impEnumerator;
			private bool initialized = false;
			private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPropertiesProvider100 properties;

			/// <summary>
			/// Result of the last inner MoveNext; once false it stays false, so later calls on any
			/// thread return false without waiting or touching the inner sequence.
			/// </summary>
			private bool bMoveNext = true;
			/// <summary>
			/// Starts signalled so the first MoveNext passes straight through; Current sets it and
			/// each advancing MoveNext consumes it.
			/// </summary>
			private AutoResetEvent enumDone = new AutoResetEvent(true);

			public Wrapper(Microsoft.SqlServer.Dts.Runtime.ForEachEnumeratorHost a)
			{
				this.enumerator = (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSForEachEnumerator100)Utils.GetField(a, Res.ParallelForEachVariables.Host);
				this.properties = (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPropertiesProvider100)Utils.GetField(a, Res.ParallelForEachVariables.Provider);
			}

			public object GetProperty(string a)
			{
				// Looks up the property by name in the provider and reads its value from the inner
				// enumerator object.
				return this.properties.Properties[a].GetValue(this.enumerator);
			}

			public void SetProperty(string a, object b)
			{
				this.properties.Properties[a].SetValue(this.enumerator, b);
			}

			public bool CollectionEnumerator
			{
				get
				{
					return this.enumerator.CollectionEnumerator;
				}
				set
				{
					this.enumerator.CollectionEnumerator = value;
				}
			}

			public object GetEnumerator(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 a, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 b, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 c, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 d)
			{
				lock (this)
				{
					// Only the first call builds and resets the sequence; later calls reuse it
					// even when they pass different arguments.
					if (impEnumerator == null)
					{
						impEnumerator = (IEnumerator)enumerator.GetEnumerator(a, b, c, d);
						impEnumerator.Reset();
					}
				}
				return this;
			}

			public void InitializeForEachEnumerator(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 a, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 b, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectReferenceTracker100 c)
			{
				lock (this)
				{
					if (!initialized)
					{
						initialized = true;
						enumerator.InitializeForEachEnumerator(a, b, c);
					}
				}
			}

			public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult Validate(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 a, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 b, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 c, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 d)
			{
				return this.enumerator.Validate(a, b, c, d);
			}

			public object Current
			{
				get
				{
					// The item is captured before the event is set, so a MoveNext released by the
					// Set cannot change what this caller returns.
					var result = impEnumerator.Current;
					enumDone.Set();
					return result;
				}
			}

			public bool MoveNext()
			{
				lock (this)
				{
					if (bMoveNext)
					{
						// Blocks until the item from the previous advance has been read through
						// Current, and since the wait is inside the lock, other callers queue on
						// the lock meanwhile. Example: thread A advances and is about to read
						// Current; thread B's MoveNext waits here until A's Current sets the
						// event, then B advances.
						enumDone.WaitOne();

						// Avoid package takeover
						// https://msdn.microsoft.com/en-us/library/aa337519(v=sql.110).aspx
						Thread.Sleep(50);

						bMoveNext = impEnumerator.MoveNext();
					}
				}

				return bMoveNext;
			}

			public void Reset()
			{
			}
		}
	}
}
