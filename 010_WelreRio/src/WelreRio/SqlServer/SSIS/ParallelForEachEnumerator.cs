/*
 * Lets several loop iterations draw items from one SSIS foreach enumerator. SSIS calls
 * ParallelForEachEnumerator, which reads private fields to unwrap its managed arguments into
 * runtime interfaces. It then forwards them to a Wrapper, which must first be assigned through
 * Enumerator. Wrapper takes the enumerator held by a ForEachEnumeratorHost, initializes and opens
 * it once, and hands the same IEnumerator to every caller. It also paces MoveNext so the next item
 * is fetched only after the previous Current is read.
 */
using System.Collections;
using System.ComponentModel;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime;
using DtsWrapper=Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Xml;

namespace WelreRio.SqlServer.SSIS {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ParallelForEachEnumerator : Microsoft.SqlServer.Dts.Runtime.ForEachEnumerator, IDTSComponentPersist {

		private Wrapper m_enumerator;

		public ParallelForEachEnumerator() {}

		public override void InitializeForEachEnumerator(Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker) {
			// Utils.GetField reads private runtime fields, so these names must match the SSIS
			// assembly in use.
			m_enumerator.InitializeForEachEnumerator(
				(DtsWrapper.IDTSConnections90)Utils.GetField(connections, "m_connections"), 
				new InfoEventSink(events), 
				(DtsWrapper.IDTSObjectReferenceTracker90)Utils.GetField(refTracker, "m_refTracker")
			);
		}

		public override object GetEnumerator(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log) {
			return m_enumerator.GetEnumerator(
				(DtsWrapper.IDTSConnections90)Utils.GetField(connections, "m_connections"),
				(DtsWrapper.IDTSVariableDispenser90)Utils.GetField(variableDispenser, "m_dispenser"),
				new InfoEventSink(events),
				new LogSink(log)
			);
		}


		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log) {
			return m_enumerator.Validate(
				(DtsWrapper.IDTSConnections90)Utils.GetField(connections, "m_connections"),
				(DtsWrapper.IDTSVariableDispenser90)Utils.GetField(variableDispenser, "m_dispenser"),
				new InfoEventSink(events),
				new LogSink(log)
			);
		}


		public override bool CollectionEnumerator {
			get {
				return m_enumerator.CollectionEnumerator;
			}
			set {
				m_enumerator.CollectionEnumerator = value;
			}
		}

		#region IDTSComponentPersist Members

		public void LoadFromXML(System.Xml.XmlElement node, IDTSInfoEvents infoEvents) {
		}

		public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents) {
		}

		#endregion

		internal Wrapper Enumerator {
			set { m_enumerator = value; }
		}


		internal class Wrapper : DtsWrapper.IDTSForEachEnumerator90, IEnumerator {

			private DtsWrapper.IDTSForEachEnumerator90 m_original;
			private IEnumerator m_originalEnum;
			private bool m_init;
			private ParallelLoopTask m_task;
			private bool m_canMove = true;
			private AutoResetEvent m_eventNext = new AutoResetEvent(true);
		
			public Wrapper(ForEachEnumeratorHost enumHost) {
				m_original = (DtsWrapper.IDTSForEachEnumerator90)Utils.GetField(enumHost, "m_forEachEnum");
			}

			public void SetTask(ParallelLoopTask task) {
				m_task = task;
			}

			#region IDTSForEachEnumerator90 Members

			public bool CollectionEnumerator {
				get {
					return m_original.CollectionEnumerator;
				}
				set {
					m_original.CollectionEnumerator = value;
				}
			}

			public object GetEnumerator(DtsWrapper.IDTSConnections90 connections, DtsWrapper.IDTSVariableDispenser90 varDispenser, DtsWrapper.IDTSInfoEvents90 events, DtsWrapper.IDTSLogging90 log) {
				// Only the first caller opens the underlying enumerator; later callers get this
				// same object, so all share one sequence.
				lock(this) {
					if(m_originalEnum == null) {
						m_originalEnum = (IEnumerator)m_original.GetEnumerator(connections, varDispenser, events, log);
						m_originalEnum.Reset();
					}
				}
				return this;
			}

			public void InitializeForEachEnumerator(DtsWrapper.IDTSConnections90 connections, DtsWrapper.IDTSInfoEvents90 events, DtsWrapper.IDTSObjectReferenceTracker90 refTracker) {
				lock(this) {
					// The flag lets initialization reach the original enumerator only once.
					if(!m_init) {
						m_init = true;
						m_original.InitializeForEachEnumerator(connections, events, refTracker);
					}
				}
			}

			public DtsWrapper.DTSExecResult Validate(DtsWrapper.IDTSConnections90 connections, DtsWrapper.IDTSVariableDispenser90 varDispenser, DtsWrapper.IDTSInfoEvents90 events, DtsWrapper.IDTSLogging90 log) {
				return m_original.Validate(connections, varDispenser, events, log);
			}

			#endregion

			#region IEnumerator Members

			public object Current {
				get {
					object o = m_originalEnum.Current;
					// Signals the event MoveNext waits on, allowing the next advance only after an
					// item has been read.
					m_eventNext.Set();
					return o;
				}
			}

			public bool MoveNext() {
				lock(this) {
					if(m_canMove) {
						// The event starts signaled, so the first call proceeds at once; a later
						// call waits here, still holding the lock, until Current is read. Example:
						// thread A advances to item 1; thread B blocks until A reads Current, then
						// advances to item 2.
						m_eventNext.WaitOne();
						Thread.Sleep(50);
						// Once the source reports its end, m_canMove stays false and every later
						// call returns false without waiting.
						m_canMove = m_originalEnum.MoveNext();
					}
				}
				return m_canMove;
			}

			public void Reset() {
			}

			#endregion
		}
	}
}
