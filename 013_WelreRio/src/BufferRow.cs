using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

/// <summary>
/// Key values read from a pipeline buffer row
/// </summary>
internal sealed class BufferRow
{
    readonly object[] keyValues;

    /// <summary>
    /// idx lists buffer column indexes, and key values are kept in that order.
    /// </summary>
    internal BufferRow(PipelineBuffer buffer, int[] idx)
    {
        this.keyValues = new object[idx.Length];
        for (int i = 0; i < idx.Length; i++)
            this.keyValues[i] = ReadBufferStringLevel(buffer, idx[i]);
    }

    internal BufferRow(object[] keyValues)
    {
        this.keyValues = keyValues;
    }

    internal object this[int index]
    {
        get
        {
            return keyValues[index];
        }
    }

    private static object ReadBufferStringLevel(PipelineBuffer buffer, int idx)
    {
        object obj = null;
        DataType dataType = buffer.GetColumnInfo(idx).DataType;

        // If the column is of type string, read it in the string variable
        if (DataType.DT_WSTR == dataType
            || DataType.DT_NTEXT == dataType
            || DataType.DT_STR == dataType
            || DataType.DT_TEXT == dataType)
            obj = buffer.GetString(idx);
        else // Read data from the other approved types using a general method: []
        {
            obj = buffer[idx];

            // Check for IS DTS blob types (they just make life of SSIS developers more cumbersome)
            BlobColumn blobColumn = obj as BlobColumn;
            // Blob columns are read in full as a byte array. The length is cast to int.
            if (null != blobColumn)
                obj = blobColumn.GetBlobData(0, (int)blobColumn.Length);
        }

        return obj;
    }

}
