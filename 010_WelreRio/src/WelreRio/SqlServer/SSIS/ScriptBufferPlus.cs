/*
 * Wraps an SSIS script component pipeline buffer so that strongly typed derived buffers can reach
 * columns by a fixed position instead of by buffer order. _ScriptBuffer exposes the base indexer
 * as GetValue and SetValue. At construction ScriptBufferPlus builds a table mapping each position
 * in StaticInputColumns, followed by StaticOutputColumns, to that column's place in the component
 * metadata. SetNull, IsNull and its indexer all go through that table. Derived classes supply the
 * two name lists.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    // this class has the dome SetValue & GetValue methods, base class resovles the name (shold use the parameterless version of SetValue/GetValue for Null handling)
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class _ScriptBuffer : ScriptBuffer
    {
        public _ScriptBuffer(PipelineBuffer BufferToUse, int[] BufferColumnIndexesToUse)
            : base(BufferToUse, BufferColumnIndexesToUse)
        {
        }

        /// <summary>
        /// Protected pass-throughs to the base indexer, so ScriptBufferPlus can still reach raw
        /// indexes after hiding the indexer.
        /// </summary>
        protected object GetValue(int ColumnIndex)
        {
            return base[ColumnIndex];
        }

        protected void SetValue(int ColumnIndex, object value)
        {
            base[ColumnIndex] = value;
        }
    }

    // * derived buffers must implement input columns, output columns & 'this' indexer methods with strongly typed columns in order to fire accurate code completion intellisense.
    // * base class inherites ovverides.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScriptBufferPlus : _ScriptBuffer
    {
        // combined list of input & output columns (if output belongs to the same compoent which input belongs to).
        private int[] m_staticColumnIndexes;
        /// <summary>
        /// Cache for the buffer read by reflection in the Buffer property; null until the first
        /// read.
        /// </summary>
        private PipelineBuffer m_buffer;

        /// <summary>
        /// This constructor calls the abstract StaticInputColumns and StaticOutputColumns before
        /// the derived constructor body runs, so their overrides must not rely on fields set there.
        /// Inputs map input columns plus synchronous output columns; outputs map only their own
        /// columns.
        /// </summary>
        public ScriptBufferPlus(ScriptComponent component, int ObjectID, bool IsInput, PipelineBuffer BufferToUse) : 
            base(BufferToUse, component.GetColumnIndexes(ObjectID))
        {
            if (IsInput)
            {
                m_staticColumnIndexes = _GetSyncStaticIndexes(component, ObjectID);
            }
            else
            {
                IDTSOutput90 output = component.ComponentMetaData.OutputCollection.GetObjectByID(ObjectID);
                m_staticColumnIndexes = _GetOutputStaticIndexes(output);
            }
        }

        // abstract members
        public abstract string[] StaticInputColumns { get; }
        public abstract string[] StaticOutputColumns { get; }

        // hide ovverides on 'ScriptBuffer'
        public new void SetNull(int ColumnIndex)
        {
            // ColumnIndex is a static position. A -1 entry, left for a name with no matching
            // column, is passed on unchanged, and a position past the table throws
            // IndexOutOfRangeException.
            base.SetNull(m_staticColumnIndexes[ColumnIndex]);
        }

        public new bool IsNull(int ColumnIndex)
        {
            return base.IsNull(m_staticColumnIndexes[ColumnIndex]);
        }

        protected new object this[int ColumnIndex]
        {
            get { return (GetValue(m_staticColumnIndexes[ColumnIndex])); }
            set { SetValue(m_staticColumnIndexes[ColumnIndex], value); }
        }

        // hide ovverides on 'ScriptBuffer' base - buffer
        public new PipelineBuffer Buffer
        {
            get
            {
                // GetType returns the runtime type, so for a class derived directly from
                // ScriptBufferPlus the three BaseType steps reach ScriptBuffer, whose non-public
                // Buffer property is then read once and cached.
                if (m_buffer == null)
                    m_buffer = (PipelineBuffer)base.GetType().BaseType.BaseType.BaseType.InvokeMember("Buffer", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);

                return m_buffer;
            }
        }

        #region Helpers
        private int[] _GetSyncStaticIndexes(ScriptComponent component, int inputID)
        {
            // Entries start at -1 for names with no matching column. Input positions are indexes
            // in InputColumnCollection, counting ignored columns: with columns A, B (ignored), C
            // and StaticInputColumns {C}, entry 0 becomes 2.
            int[] listIdx = new int[this.StaticInputColumns.Length + this.StaticOutputColumns.Length];

            for (int i = 0; i < listIdx.Length; i++)
                listIdx[i] = -1;

            //inputs
            IDTSInput90 input = component.ComponentMetaData.InputCollection.GetObjectByID(inputID);
            int count = input.InputColumnCollection.Count;
            for (int i = 0; i < count; i++)
            {
                IDTSInputColumn90 column = input.InputColumnCollection[i];
                if (column.UsageType == DTSUsageType.UT_IGNORED)
                    continue;

                int idx = Array.FindIndex(StaticInputColumns, delegate(string item) { return item == column.Name; });
                if (idx != -1)
                    listIdx[idx] = i;
            }
            //outputs
            int offset = count;
            // Columns of outputs synchronous with this input follow the input columns: with three
            // input columns, the first column of the first such output maps to 3, and offset grows
            // by each output's column count.
            foreach (IDTSOutput90 output in component.ComponentMetaData.OutputCollection)
            {   //for sync transformation only
                if (output.SynchronousInputID != inputID)
                    continue;
                int count2 = output.OutputColumnCollection.Count;
                for (int i = 0; i < count2; i++)
                {
                    IDTSOutputColumn90 column = output.OutputColumnCollection[i];
                    int idx = Array.FindIndex(StaticOutputColumns, delegate(string item) { return item == column.Name; });
                    if (idx != -1)
                        listIdx[StaticInputColumns.Length + idx] = offset + i;
                }
                offset += count2;
            }

            return listIdx;
        }

        private int[] _GetOutputStaticIndexes(IDTSOutput90 output)
        {
            // For an asynchronous output only StaticOutputColumns are mapped, each to its index in
            // the output's column collection, or -1 when absent.
            int count = output.OutputColumnCollection.Count;
            int[] listIdx = new int[StaticOutputColumns.Length];
            for (int i = 0; i < listIdx.Length; i++)
                listIdx[i] = -1;
            {
                for (int i = 0; i < count; i++)
                {
                    IDTSOutputColumn90 column = output.OutputColumnCollection[i];
                    int idx = Array.FindIndex(StaticOutputColumns, delegate(string item) { return item == column.Name; });
                    if (idx != -1)
                        listIdx[idx] = i;
                }
            }

            return listIdx;
        }
        #endregion
    }
}
