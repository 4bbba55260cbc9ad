/*
 * Feeds rows from one SSIS pipeline buffer into a DB2 bulk copy, acting as the reader the bulk
 * copy pulls rows from. Init stores the connection, table, timeout, buffer and optional batch size
 * in the shared parameters. Process then runs the copy, and Read advances the buffer until the
 * batch limit is reached. Afterwards, rows the copy reported as failed are ignored, fail the
 * component or are redirected to the error output, depending on the input's error disposition.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	sealed class DB2DatabaseWriter : DB2DataWriter, IIBMBatchWriter
	{
		#region variable definitions

		private int _batchRowsWritten;
		/// <summary>
		/// Stays true after a batch-limit stop, because Read returns before touching the buffer, so
		/// a caller can tell that rows remain.
		/// </summary>
		private bool _nextRow = false;
		#endregion

		#region constructors

		public DB2DatabaseWriter()
			: base()
		{
		}
		#endregion

		#region public methods

		public void Init(DatabaseDestination sender, PipelineBuffer buffer, string destinationTableName, int? batchSize = null)
		{
			m_destinationComponent = sender;

			m_parameters.Connection = sender.Connection;
			m_parameters.DestinationTableName = destinationTableName;
			m_parameters.BulkCopyTimeout = sender.Timeout;
			m_parameters.Buffer = buffer;
			m_parameters.HasErrorOut = true;
			m_parameters.BatchSize = batchSize;

			_Init();
		}

		public override void Process()
		{
			m_bulkCopy.WriteToServer(this);
			m_destinationComponent.ComponentMetaData.IncrementRowsWritten((int)m_rowsProcessed - m_bulkCopy.Errors.Count);

			_WriteErrors(m_parameters.Buffer);

			// The buffer is dropped here, so Init must run again before another Process.
			m_parameters.Buffer = null;
		}

		/// <summary>
		/// With BatchSize 1000, the 1001st call returns false without advancing the buffer, and
		/// keeps doing so until Reset zeroes the count; with no batch size, only the buffer's end
		/// stops reading.
		/// </summary>
		public override bool Read()
		{
			if (m_parameters.BatchSize.HasValue && _batchRowsWritten >= m_parameters.BatchSize.GetValueOrDefault() && m_parameters.BatchSize.HasValue)
				return false;

			if (!(_nextRow = m_parameters.Buffer.NextRow()))
				return false;

			m_rowsProcessed++;
			_batchRowsWritten++;

			return true;
		}

		public void Reset()
		{
			_batchRowsWritten = 0;
		}

		public int BatchRowsWritten
		{
			get
			{
				return _batchRowsWritten;
			}
		}

		public bool NextRow
		{
			get
			{
				return _nextRow;
			}
		}

		#endregion

		#region protected & private methods

		public override string GetString(int idx)
		{
			return m_parameters.Buffer.GetString(m_idxColumn[idx]);
		}

		public override Decimal GetDecimal(int idx)
		{
			return m_parameters.Buffer.GetDecimal(m_idxColumn[idx]);
		}

		protected override object _GetValue(int idx)
		{
			// idx is the bulk-copy column index, and m_idxColumn maps it to the buffer column.
			int col = m_idxColumn[idx];

			object o = m_parameters.Buffer[col];

			if (o == null)
				o = DBNull.Value;

			BlobColumn blob;

			// A blob is converted by its target type: string reads it as text, and byte[] reads
			// the whole blob from offset 0; any other target type gets the BlobColumn itself.
			if ((blob = o as BlobColumn) != null)
			{
				if (blob.IsNull)
					o = DBNull.Value;
				else if (m_typeCols[idx] == typeof(string))
					o = m_parameters.Buffer.GetString(col);
				else if (m_typeCols[idx] == typeof(byte[]))
				{
					BlobColumn blobColumn = (BlobColumn)o;
					o = blobColumn.GetBlobData(0, (int)blobColumn.Length);
				}
			}

			return o;
		}

		private void _WriteErrors(PipelineBuffer buffer)
		{
			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			IDTSOutput100 errorOutput = m_destinationComponent.ComponentMetaData.OutputCollection[0];

			if ((m_bulkCopy.Errors.Count == 0) || (input.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure))
				return;

			// Errors are handled only after the whole copy, so every failed row appears in one
			// exception, with row numbers shown from one.
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
			{
				StringBuilder sb = new StringBuilder();

				foreach (DB2Error bulkOp in m_bulkCopy.Errors)
				{
					sb.Append(Environment.NewLine).Append(String.Format(Res.Common.RowError_1P, bulkOp.RowNumber + 1)).Append(bulkOp);
				}

				throw new Exception(sb.ToString());
			}

			int iColError = -1;

			try
			{
				// If the error-description column cannot be found, the exception is swallowed and
				// iColError stays -1, so rows are redirected without a message.
				iColError = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, errorOutput.OutputColumnCollection[ComponentHelper.Consts.ErrorDescriptionColumn].LineageID);
			}
			catch (Exception)
			{
			}

			foreach (DB2Error e in m_bulkCopy.Errors)
			{
				// The error row number is zero-based and is used as the buffer row index.
				buffer.CurrentRow = e.RowNumber;

				if (iColError != -1)
					buffer[iColError] = e.Message.TrimEnd(new[] { '\n' }).TrimEnd(new[] { '\r' });

				buffer.DirectErrorRow(errorOutput.ID, _GetIdxError(e.NativeError), -1);
			}
		}


		static int _GetIdxError(int iErr)
		{
			// A native error of zero is passed to DirectErrorRow as -1.
			if (iErr == 0)
				return -1;

			return iErr;
		}
		#endregion
	}
}
