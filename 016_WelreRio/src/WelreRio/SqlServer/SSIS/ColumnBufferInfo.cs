using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Caches, per input column, its name, lineage identification, types and buffer position, so
    /// rows can be read by index without repeated metadata lookups.
    /// </summary>
    internal class ColumnBufferInfo
    {
        protected PipelineComponentEx m_destinationComponent;
        protected PipelineBuffer m_buffer;

        protected int m_cCol; //Number of columns

        protected Hashtable m_htNameToIndex;
        protected string[] m_indexToName;     // Column Name
        protected string[] m_columnId;        // LineageId.
        protected int[] m_idxColumn;          // The index of this column in PipelineBuffer
        protected DataType[] m_typeCols;
        protected int[] m_lengthCols;
        protected int[] m_precisionCols;
        protected int[] m_scaleCols;
        protected int[] m_codePage;
        // External metadata column types
        protected DataType[] m_typeExtCols;
        protected int[] m_precisionExtCols;

        public ColumnBufferInfo() { }

        public virtual void InitBuffer(PipelineBuffer buffer)
        {
            m_buffer = buffer;
        }

        /// <summary>
        /// Create a mapping that can be used at a later time for PipelineBuffer values.
        /// </summary>
        public virtual void InitColumns(PipelineComponentEx destinationComponent)
        {
            // Cache the size of the required array.
            m_destinationComponent = destinationComponent;
            // Only the first input is mapped.
            IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
            m_cCol = input.InputColumnCollection.Count;
            // Verify that we have any columns.
            if (m_cCol == 0)
                throw new Exception(Res.OdbcDestination.NoInputColumns);

            // All arrays share the same index as the input column collection.
            m_idxColumn = new int[m_cCol];
            m_typeCols = new DataType[m_cCol];
            m_lengthCols = new int[m_cCol];
            m_precisionCols = new int[m_cCol];
            m_scaleCols = new int[m_cCol];
            // Id or localization-independent name to index
            m_htNameToIndex = new Hashtable(m_cCol);
            // Name of the parameter for this column
            m_indexToName = new string[m_cCol];
            // Unique and localization-independent Lineage ID.
            m_columnId = new string[m_cCol];
            // Code page
            m_codePage = new int[m_cCol];
            // External/third-party data type
            m_typeExtCols = new DataType[m_cCol];
            m_precisionExtCols = new int[m_cCol];

            for (int i = 0; i < m_cCol; i++)
            {
                IDTSInputColumn100 column = input.InputColumnCollection[i];
                // Assumes every input column is mapped to an external metadata column; its type
                // and precision are copied per column.
                IDTSExternalMetadataColumn100 columnMetadata =
                    input.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                _AddColumnInfo(input, i, column, columnMetadata);
            }
        }

        protected void _AddColumnInfo(IDTSInput100 dtsInput, int indexColumn,
            IDTSInputColumn100 column, IDTSExternalMetadataColumn100 columnMetadata)
        {
            // Each column is mapped by name, idx and DataType
            m_htNameToIndex.Add(column.Name, indexColumn);
            m_indexToName[indexColumn] = column.Name;
            m_columnId[indexColumn] = column.IdentificationString;
            m_typeCols[indexColumn] = column.DataType;
            m_lengthCols[indexColumn] = column.Length;
            m_precisionCols[indexColumn] = column.Precision;
            m_scaleCols[indexColumn] = column.Scale;
            m_codePage[indexColumn] = column.CodePage;
            m_typeExtCols[indexColumn] = columnMetadata.DataType;
            m_precisionExtCols[indexColumn] = columnMetadata.Precision;

            // Find this lineageId in the PipelineBuffer
            // If the ExecutionTree wasn't set, DataBufferManager will be null.
            if (m_destinationComponent.BufferManager != null)
            {
                m_idxColumn[indexColumn] =
                    m_destinationComponent.BufferManager.FindColumnByLineageID(
                        dtsInput.Buffer, column.LineageID);
            }
        }
    }
}
