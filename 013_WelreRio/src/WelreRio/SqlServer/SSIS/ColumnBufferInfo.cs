using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Caches per-column metadata for the first input of a component in parallel arrays indexed by
	/// input column position.
	/// </summary>
	internal class ColumnBufferInfo
	{
		protected PipelineComponentEx m_destinationComponent;

		protected PipelineBuffer m_buffer;

		/// <summary>
		/// All m_ arrays below are sized to this count and share the same index.
		/// </summary>
		protected int m_cCol;							// the number of other metadata elements we care about
		protected Hashtable m_htNameToIndex;				// mapping bewteen a column name and its index in our metadata arrays
		protected string[] m_indexToName;				// for debugging convenience
		protected string[] m_columnId;
		protected int[] m_idxColumn;
		protected Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType[] m_typeCols;
		protected int[] m_lengthCols;
		protected int[] m_precisionCols;
		protected int[] m_scaleCols;
		protected int[] m_codePage;
		protected Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType[] m_typeExtCols;
		protected int[] m_precisionExtCols;

		public ColumnBufferInfo()
		{
		}

		public virtual void InitBuffer(PipelineBuffer buffer)
		{
			m_buffer = buffer;
		}

		/// <summary>
		/// Must run before any per-column array is read; throws when the input has no columns.
		/// </summary>
		public virtual void InitColumns(PipelineComponentEx dc)
		{
			m_destinationComponent = dc;

			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			m_cCol = input.InputColumnCollection.Count;

			if (m_cCol == 0)
				throw new System.Exception(Res.OdbcDestination.NoInputColumns);

			// contiguous array that maps inputColumnIndex to bufferColumnIndex
			m_idxColumn = new int[m_cCol];

			m_typeCols = new Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType[m_cCol];
			m_lengthCols = new int[m_cCol];
			m_precisionCols = new int[m_cCol];
			m_scaleCols = new int[m_cCol];
			m_htNameToIndex = new Hashtable(m_cCol);
			m_indexToName = new string[m_cCol];
			m_columnId = new string[m_cCol];
			m_codePage = new int[m_cCol];

			m_typeExtCols = new Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType[m_cCol];
			m_precisionExtCols = new int[m_cCol];

			for (int i = 0; i < m_cCol; i++)
			{
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				// Looks up the external column paired with each input column; its type and
				// precision are stored beside the input's own.
				IDTSExternalMetadataColumn100 extColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				_AddColumnInfo(input, i, inputColumn, extColumn);
			}
		}

		/// <summary>
		/// Adds to the name map with Hashtable.Add, so two input columns with the same name throw.
		/// </summary>
		protected void _AddColumnInfo(IDTSInput100 input, int i, IDTSInputColumn100 inputColumn, IDTSExternalMetadataColumn100 extColumn)
		{
			m_htNameToIndex.Add(inputColumn.Name, i);
			m_indexToName[i] = inputColumn.Name;
			m_columnId[i] = inputColumn.IdentificationString;

			m_typeCols[i] = inputColumn.DataType;
			m_lengthCols[i] = inputColumn.Length;
			m_precisionCols[i] = inputColumn.Precision;
			m_scaleCols[i] = inputColumn.Scale;
			m_codePage[i] = inputColumn.CodePage;

			m_typeExtCols[i] = extColumn.DataType;
			m_precisionExtCols[i] = extColumn.Precision;

			//
			// Keep in mind, we may not find an existing DT_TEXT or DT_NTEXT column
			// in the input buffer.  These columns are really treated differently
			// anyway, so we don't index into the input buffer for them.
			//
			if (m_destinationComponent.BufferManager != null)
				m_idxColumn[i] = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
		}
	}
}
