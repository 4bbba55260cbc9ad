/*
 * Gives script-component buffers column access by a fixed, declared order. A derived class lists
 * column names in StaticInputColumns and StaticOutputColumns, and the constructor builds a map
 * from each listed position to the column's real index in the pipeline buffer. For an input buffer
 * the map covers input columns first, then the columns of outputs that are synchronous with that
 * input; for an output buffer it covers only that output's columns. The indexer, SetNull and
 * IsNull translate through this map before calling the base buffer.
 */
using System;

using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScriptBufferPlus : _ScriptBuffer
    {
        // column indices mapping
        private int[] columns;

        /// <summary>
        /// The abstract StaticInputColumns and StaticOutputColumns are called from here, before any
        /// derived constructor body runs, so their overrides must not depend on fields that a
        /// derived constructor sets.
        /// </summary>
        public ScriptBufferPlus(
            ScriptComponent component,
            int ObjectID,
            bool IsInput,
            PipelineBuffer BufferToUse,
            OutputNameMap OutputMap
            ) : base(BufferToUse, component.GetColumnIndexes(ObjectID), OutputMap)
        {
            if (IsInput)
                columns = GetStaticInputColumns(component, ObjectID);
            else
            {
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output =
                    component.ComponentMetaData.OutputCollection.GetObjectByID(ObjectID);
                columns = GetStaticOutputColumns(output);
            }
        }

        public abstract string[] StaticInputColumns
        {
            get;
        }

        public abstract string[] StaticOutputColumns
        {
            get;
        }

        public void SetNull(int ColumnIndex)
        {
            // ColumnIndex is a position in the static name lists; a listed name that was not found
            // maps to -1, and that -1 is passed on to the base.
            base.SetNull(columns[ColumnIndex]);
        }

        public bool IsNull(int ColumnIndex)
        {
            return base.IsNull(columns[ColumnIndex]);
        }

        protected object this[int ColumnIndex]
        {
            get
            {
                return GetValue(columns[ColumnIndex]);
            }
            set
            {
                SetValue(columns[ColumnIndex], value);
            }
        }

        public PipelineBuffer Buffer
        {
            get
            {
                return base.Buffer;
            }
        }

        private int[] GetStaticInputColumns(
            ScriptComponent component,
            int inputId)
        {
            // array that will hold column indices
            int[] columnIndices = new int[StaticInputColumns.Length + StaticOutputColumns.Length];
            for (int i = 0; i < columnIndices.Length; i++)
                columnIndices[i] = -1;

            // retrieve input
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100 input = component.ComponentMetaData.InputCollection.GetObjectByID(inputId);

            // loop through columns
            int columnCount = input.InputColumnCollection.Count;
            // i counts every input column, including ignored ones, so a mapped value is the
            // column's position in the input collection.
            for (int i = 0; i < columnCount; i++)
            {
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputColumn100 column = input.InputColumnCollection[i];

                // skip ignored columns
                if (column.UsageType == Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType.UT_IGNORED)
                    continue;

                // find in static input columns
                int index = Array.FindIndex<string>(StaticInputColumns, delegate (string name) { return name == column.Name; });

                // found
                if (index != -1)
                {
                    // FindIndex returns the first matching name, compared case-sensitively, so a
                    // name listed twice maps only at its first position.
                    columnIndices[index] = i;
                    continue;
                }
            }

            // loop through synchronous outputs
            int offset = input.InputColumnCollection.Count;
            // Only outputs whose SynchronousInputID equals this input share its buffer; other
            // outputs are skipped and do not advance offset.
            foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output in component.ComponentMetaData.OutputCollection)
            {
                // check if synchronous
                if ((output.SynchronousInputID == inputId) == false)
                    continue;

                // loop through columns
                columnCount = output.OutputColumnCollection.Count;
                for (int i = 0; i < columnCount; i++)
                {
                    Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                    // find in static output columns
                    int index = Array.FindIndex<string>(StaticOutputColumns, delegate (string name) { return name == column.Name; });

                    // found
                    if (index != -1)
                    {
                        // Synchronous output columns follow all input columns and the columns of
                        // earlier synchronous outputs in the buffer; with 3 input columns, output
                        // column 1 of the first output becomes buffer column 4.
                        columnIndices[StaticInputColumns.Length + index] = offset + i;
                    }
                }
                // Each synchronous output advances offset by its full column count, matched or
                // not, so the next output's columns start after it.
                offset += columnCount;
            }

            return columnIndices;
        }

        private int[] GetStaticOutputColumns(
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output)
        {
            // retrieve column count
            int columnCount = output.OutputColumnCollection.Count;

            // array that will hold column indices
            int[] columnIndices = new int[StaticOutputColumns.Length];
            for (int i = 0; i < columnIndices.Length; i++)
                columnIndices[i] = -1;

            // loop through columns
            for (int i = 0; i < columnCount; i++)
            {
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                // find in static output columns
                int index = Array.FindIndex<string>(StaticOutputColumns, delegate (string name) { return name == column.Name; });

                // found
                if (index != -1)
                {
                    // Maps a static output position to the column's position in this output's
                    // collection; unmatched names stay -1.
                    columnIndices[index] = i;
                    continue;
                }
            }

            return columnIndices;
        }
    }
}
