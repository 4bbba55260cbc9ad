/*
 * Builds entity records from pipeline buffer rows for one entity. WriteRecord creates a record,
 * sets each mapped column's non-null value on it as a string, then attaches the records that child
 * processors have already produced. Processor nesting follows entity names joined by dots.
 */
using System;
using System.Collections;

using WelreRio.Sage;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	partial class SageDestination
	{
		/// <summary>
		/// Input processor.
		/// </summary>
		internal class InputProcessor : CompositeInputProcessor
		{
			#region Members

			private WelreRio.Sage.IEntity m_entity;

			#endregion

			#region Cons/Decons

			public InputProcessor(WelreRio.Sage.IEntity entity)
			{
				m_entity = entity;
			}

			#endregion

			#region Public

			public WelreRio.Sage.IEntity GetEntity()
			{
				return m_entity;
			}

			#endregion

			#region Protected

			protected override bool IsParent(CompositeProcessor proc)
			{
				InputProcessor gen = (InputProcessor)proc;

				// True when the other processor's entity name is this one's name plus a dot and
				// more, e.g. "Order" against "Order.Lines"; "OrderX" fails the dot check.
				return gen.m_entity.Name.StartsWith(m_entity.Name + ".");
			}

			protected override bool IsComposite()
			{
				return m_entity.IsComposite;
			}

			protected override object WriteRecord(PipelineBuffer buffer)
			{
				// Create new record
				object rec = m_entity.NewEntity();

				foreach(DictionaryEntry de in m_colsMap)
				{
					string name = (string)de.Key;
					int    offset = (int)de.Value;

					object val = ReadColumnValue(buffer, name);
					
					// A null value leaves the property unset on the new record.
					if(val != null)
					{
						try
						{
							m_entity.SetPropertyValue(rec, name, val.ToString());
						}
						catch(Exception ex)
						{
							// Keeps the original failure as the inner exception and adds the
							// offending value and column name.
							throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, name), ex);
						}
					}
				}

				// In composites children go last.
				foreach(CompositeProcessor proc in m_children)
				{
					InputProcessor childProc = (InputProcessor)proc;
					// A child with no data contributes nothing; otherwise its result is passed on
					// as an array of records.
					object childRecs = childProc.GetData();
					if(childRecs != null)
						childProc.GetEntity().UpdateComposite(rec, string.Empty, (object[])childRecs);
				}

				return rec;
			}

			#endregion
		}
	}
}
