/*
 * Writes an object graph into a tree of pipeline outputs. OutputRecordWithChildren caches a
 * record's values in DataCache, lets each child write that record's child rows followed by a blank
 * delimiter row, and then writes the record's own row from the cache. Cached values are matched to
 * buffer columns through the column map inherited from CompositeProcessor.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract class CompositeOutputProcessor : CompositeProcessor
	{
        #region Output buffer data caching

        public Dictionary<string, object> DataCache;

        #endregion

        protected PipelineBuffer m_buffer;
		protected IDTSOutput100 m_output;
		
		public void SetBuffer(PipelineBuffer buffer)
		{
			m_buffer = buffer;
		}
		
		public void SetOutput(IDTSOutput100 output)
		{
			m_output = output;
		}

        /// <summary>
        /// Children write before the parent's own row. Each child's group ends with a blank row
        /// even when it wrote no records.
        /// </summary>
        public void OutputRecordWithChildren(object record)
        {
            LoadRecordDataInCache(record);
		    
		    // recursive call below
		    foreach (CompositeOutputProcessor child in m_children)
			{
		        child.OutputChildRecords(record);
                child.AddBlankRowAsDelimiter();
			}
			
			OutputRecord();
		}

        public bool IsAttached
	    {
	        get { return m_output.IsAttached; }
	    }

        protected abstract void OutputChildRecords(object record);

        protected abstract void LoadRecordDataInCache(object record);

        protected virtual void AddBlankRowAsDelimiter()
        {
            if(m_buffer == null) return;
            m_buffer.AddRow();
        }
		
		/// <summary>
		/// Outputs the current record as a row in the output buffer.
		/// </summary>
		void OutputRecord()
		{
			// A processor without a buffer writes nothing, and a child whose cached values are all
			// null adds no row.
			if(m_buffer == null) return;
			if(m_parent != null && _IsDataNull()) return; // do not output for this dummy record
			
			m_buffer.AddRow();
			foreach(DictionaryEntry entry in m_colsMap)
			{
                string propName = (string)entry.Key;
			    object value;
			    // Columns with no cached value or a null value are left unset in the new row.
			    if (!DataCache.TryGetValue(propName, out value)) continue;
				if(value == null) continue;
                
				int index = (int)entry.Value;
				try
				{
					WriteColumnValue(index, value);
				}
				catch(System.Exception e)
				{
					// If the column's disposition allows the failure, the value is skipped and the
					// row is kept. Otherwise the partly filled row is removed before
					// OutputWriteException reports the column.
					IDTSOutputColumn100 outputColumn = m_output.OutputColumnCollection[index];
                    if(!CanIgnoreWriteValueError(outputColumn, e))
                    {
                        m_buffer.RemoveRow();
                        throw new OutputWriteException(string.Format(Res.Common.FailedToProcess_2P, value, propName), e) { OutputColumn = outputColumn };
                    }
				}
			}
		}

        protected virtual void WriteColumnValue(int index, object value)
        {
            m_buffer[index] = value;
        }

        /// <summary>
        /// Truncation failures follow the column's truncation disposition and all other failures
        /// its error disposition; only RD_IgnoreFailure lets the row continue.
        /// </summary>
        internal static bool CanIgnoreWriteValueError(IDTSOutputColumn100 outputColumn, System.Exception exception)
        {
            if(exception is DoesNotFitBufferException)
                return outputColumn.TruncationRowDisposition == DTSRowDisposition.RD_IgnoreFailure;
            
            return outputColumn.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure;
        }

        /// <summary>
        /// Also true when the cache is empty; DataCache must be set before this runs.
        /// </summary>
        public bool _IsDataNull()
        {
            foreach (object data in DataCache.Values)
            {
                if (data != null)
                    return false;
            }

            return true;
        }
	}
}
