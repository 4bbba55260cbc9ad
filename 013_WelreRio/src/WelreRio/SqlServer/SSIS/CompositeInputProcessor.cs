/*
 * Reads the rows of one node in a tree of pipeline inputs. Buffers arrive through EnqueueBuffer,
 * and NextInput consumes them one row at a time, disposing each exhausted buffer and moving to the
 * next queued one. A record is built from the current row. Child records are collected by reading
 * a child processor's rows up to a delimiter row, which is a row whose mapped columns are all
 * null.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class CompositeInputProcessor : CompositeProcessor
	{
		FixedSizeQueue<QueueBuffer> queue = new FixedSizeQueue<QueueBuffer>(5);
		QueueBuffer input;

        /// <summary>
        /// Uses the current row, so NextInput must have returned true first.
        /// </summary>
        public object BuildRootRecord()
        {
            return BuildRecord(input.Buffer);
        }

        /// <summary>
        /// Reads rows until a delimiter row or the end of input; the delimiter stays as the current
        /// row until the next NextInput. The array's element type is the runtime type of the first
        /// record, so later records must share it. When no record comes before the delimiter, the
        /// result is null rather than an empty array.
        /// </summary>
        public object BuildCompositeRecords()
        {
            ArrayList arrayList = new ArrayList();

            while (NextInput())
            {
                if (IsDelimiter(input.Buffer))
                    break;

                arrayList.Add(BuildRecord(input.Buffer));
            }

            if (arrayList.Count > 0)
            {
                return arrayList.ToArray(arrayList[0].GetType());
            }

            return null;
        }

	    /// <summary>
	    /// Returns every buffer column of the current row, mapped or not, in buffer order. Returns
	    /// null when no buffer is current.
	    /// </summary>
	    public object[] GetInputData()
		{
		    if (input == null)
		        return null;

			int numColumns = input.Buffer.ColumnCount;
			object[] recordData = new object[numColumns];

			for(int i = 0; i < numColumns; i++)
			{
                recordData[i] = ReadColumnValue(input.Buffer, i);
			}
			
			return recordData;
		}

        protected abstract object BuildRecord(PipelineBuffer buffer);
		
		/// <summary>
		/// Queue the incoming buffer.
		/// </summary>
		public void EnqueueBuffer(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 componentMetaData, PipelineBuffer buffer)
		{
		    var queueBuffer = new QueueBuffer(componentMetaData, buffer);
		    queue.Enqueue(queueBuffer);

            // The last buffer of a rowset closes the queue with no error.
            if (queueBuffer.IsEndOfRowset)
			    queue.Close(null);
		}
		
		public bool WereAllBuffersEnqueued()
		{
		    // True only when this queue and, recursively, every child's queue are closing. Every
		    // child must be a CompositeInputProcessor, or the cast throws.
		    return queue.IsClosing && m_children.Cast<CompositeInputProcessor>().All(i => i.WereAllBuffersEnqueued());
		}

		public void CompleteInput()
		{
			queue.Close(null);
		}
		
		/// <summary>
		/// Loops because a dequeued buffer may hold no rows: each empty or exhausted buffer is
		/// disposed and the next one taken. False is returned only when TryDequeue yields no
		/// buffer.
		/// </summary>
		public bool NextInput()
		{
			bool hasNext = false;

            while (!hasNext)
            {
                if (input == null)
                {
                    if (queue.TryDequeue(out input) == false)
                        break;
                }

                if (input.Buffer.NextRow())
                {
                    hasNext = true;
                }
                else
                {
                    input.Dispose();
                    input = null;
                }
            }

		    return hasNext;
		}
		
		/// <summary>
		/// Drains and disposes every remaining buffer before closing the queue with the given
		/// exception.
		/// </summary>
		public void Finish(Exception ex)
		{
			while(NextInput());
			queue.Close(ex);
		}

        /// <summary>
        /// The root only recurses into its children. Any other input skips its rows up to a
        /// delimiter, and for each skipped row lets its children skip their matching group, which
        /// keeps nested inputs aligned. It stops with the delimiter row current, without moving
        /// past it.
        /// </summary>
        public void FlushCompositeInputsAfterFailure()
        {
            if (m_parent == null)
            {
                foreach (CompositeInputProcessor child in m_children)
                {
                    child.FlushCompositeInputsAfterFailure();
                }

                return;
            }

            if (input == null && !NextInput())
                return;

            do
            {
                if (IsDelimiter(input.Buffer)) break;
                foreach (CompositeInputProcessor child in m_children)
                {
                    child.FlushCompositeInputsAfterFailure();
                }
            } 
            while (NextInput());
        }
		
		public QueueBuffer Input
		{
			get
			{
				return input;
			}
		}

        protected object ReadColumnValue(PipelineBuffer buffer, string field)
        {
            return ReadColumnValue(buffer, (int) m_colsMap[field]);
        }

        /// <summary>
        /// Text blobs become strings; other blobs are read whole into a byte array.
        /// </summary>
        protected virtual object ReadColumnValue(PipelineBuffer buffer, int column)
        {
            if (buffer.IsDbNull(column))
            {
                return null;
            }

            object value = buffer[column];
            BlobColumn blobColumn = value as BlobColumn;

            if (blobColumn != null)
            {
                if (blobColumn.ColumnInfo.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT ||
                    blobColumn.ColumnInfo.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT)
                {
                    value = buffer.GetString(column);
                }
                else
                {
                    value = blobColumn.GetBlobData(0, (int) blobColumn.Length);
                }
            }

            return value;
        }

        /// <summary>
        /// An empty column map counts as a delimiter. Buffer columns that are not in the map are
        /// not checked.
        /// </summary>
        bool IsDelimiter(PipelineBuffer buffer)
        {
            bool isDelimiter = true;

            foreach (DictionaryEntry entry in m_colsMap)
            {
                int column = (int)entry.Value;
                if (!buffer.IsDbNull(column))
                {
                    isDelimiter = false;
                    break;
                }
            }

            return isDelimiter;
        }
	}
}
