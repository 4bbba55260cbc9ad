/*
 * Runs the write side of the component on the thread started in PreExecute. _ProcessBuffers takes
 * rows from the primary input's processor, asks it for one composite record per row, and collects
 * rows and records in parallel lists up to BatchSize. _SetupData then creates, updates or deletes
 * the batch according to Action. _HandleResult turns the per-record results into error-output rows
 * and, under fail-component disposition, into one combined exception. Any exception ends the loop
 * and is stored for PostExecute, and the error rowset is closed either way.
 */
using System;
using System.Collections;
using System.Text;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	partial class SageDestination : PipelineComponent
	{
		#region Helpers

		/// <summary>
		/// Requires inputRows and records to be parallel, with row i producing record i. Both lists
		/// are emptied after a successful call so the caller can keep filling them.
		/// </summary>
		private uint _SetupData(ArrayList inputRows, ArrayList records)
		{
			uint numPassed = 0;

			// An empty batch makes no API call, as on the final flush after an exact multiple of
			// BatchSize.
			if(inputRows.Count == 0)
				return numPassed;

			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			InputProcessor proc = (InputProcessor)m_procs[input.ID];
			// Only the primary input's entity is written; child records arrive inside the
			// composites.
			WelreRio.Sage.IEntity entity = proc.GetEntity();
			switch(Action)
			{
				case ActionTypes.Create:
					{
						object[] results = entity.Create(records);
						numPassed = _HandleResult(inputRows, results);
					}
					break;

				case ActionTypes.Update:
					{
						object[] results = entity.Update(records);
						numPassed = _HandleResult(inputRows, results);
					}
					break;

				case ActionTypes.Delete:
					{
						object[] results = entity.Delete(records);
						numPassed = _HandleResult(inputRows, results);
					}
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
			}

			records.Clear();
			inputRows.Clear();

			return numPassed;
		}

		private uint _HandleResult(ArrayList inputRows, object[] resList)
		{
			uint numPassed = 0;

			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			// Iterates over the results, one per submitted record, and indexes inputRows in the
			// same order.
			int nInputRows = resList.Length;
			StringBuilder errorToThrow = new StringBuilder();
			// Position used to number failed rows in the combined message. If the error buffer's
			// current row is 4 after the first AddRow, the first failure reads "(5) ..."; without
			// an error buffer, numbering starts at "(1)".
			int nextOutputRowID = -1;

			// Analyze results.
			for(int i = 0; i < nInputRows; i++)
			{
				object res = resList[i];
				int errorCode = -1;

				// Add row to error output if one is initialized.
				if(m_errorBuffer != null)
				{
					// Adds one error-output row per result, successful or not, so the Id column
					// can carry the value returned for successes.
					m_errorBuffer.AddRow();

					// Populate output with input info.
					CompositeUtils.InsertInputToOutput(
						(object[])inputRows[i],
						m_inputIdx,
						output,
						m_errorIdx,
						m_errorBuffer);
				}

				// If next output row ID is not set yet, set it
				if(nextOutputRowID == -1)
					nextOutputRowID = m_errorBuffer != null ? m_errorBuffer.CurrentRow : 0;

				// Success?
				if(res is string)
				{
					// A string result counts as a success and is written to the Id column.
					numPassed ++;

					// Populate additional existing columns.

					int index = (int)m_errorIdx[Consts.ErrorId];
					if(index != -1)
						m_errorBuffer[index] = (string)res;
				}
				else
				{
					string errFullText = res.ToString();

					// Log if needed.
					switch(input.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_FailComponent:
							errorToThrow.Append(Environment.NewLine)
								.Append(string.Format("({0}) ", nextOutputRowID + 1))
								.Append(errFullText);
							break;

						case DTSRowDisposition.RD_RedirectRow:

							// Populate error column with verbose errors.
							m_helper.SetErrorColumn(
								m_errorBuffer,
								(int)m_errorIdx[Consts.ErrorDescription],
								errFullText);

							// Error Code.
							errorCode = (int)res;
							break;
					}
				}

				// The code is -1 for successes and for failures under fail-component; only
				// redirected failures carry the result itself.
				m_helper.SetErrorColumn(
					m_errorBuffer,
					(int)m_errorIdx[Consts.ErrorCode],
					errorCode);

				nextOutputRowID ++;
			}

			// Shall we log errors and fail the component?
			if(input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
			{
				// Thrown after the whole batch, so every result has already been written to the
				// error output.
				if(errorToThrow.Length > 0)
					throw new Exception(errorToThrow.ToString());
			}

			// Return number of rows which were passed to api.
			return numPassed;
		}

		/// <summary>
		/// Pushes data to target.
		/// </summary>
		private void _ProcessBuffers()
		{
			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			InputProcessor proc = (InputProcessor)m_procs[input.ID];

			ArrayList inputRows = new ArrayList();
			ArrayList composites = new ArrayList();

			int batchSize = BatchSize;

			try
			{
				// Loops until the processor reports no more queued input.
				while(proc.NextInput())
				{
					// Populate array list.

					object[] row = proc.GetInputData();

					object composite = null;

					try
					{
						// Building the record can throw, e.g. when WriteRecord cannot set a
						// property; the input's row disposition decides what happens next.
						composite = proc.GetData();
					}
					catch (Exception ex)
					{
						switch(input.ErrorRowDisposition)
						{
							// Fail?
							case DTSRowDisposition.RD_FailComponent:
								// Escapes to the outer catch, which stores the exception and stops
								// processing.
								throw;

							// Skip?
							case DTSRowDisposition.RD_IgnoreFailure:
								// The row is dropped without an error-output row.
								continue;

							// Redirect?
							case DTSRowDisposition.RD_RedirectRow:

								if(m_errorBuffer != null)
								{
									m_errorBuffer.AddRow();
									CompositeUtils.InsertInputToOutput(
										row,
										m_inputIdx,
										output,
										m_errorIdx,
										m_errorBuffer);

									m_helper.SetErrorColumn(
										m_errorBuffer,
										(int)m_errorIdx[Consts.ErrorDescription],
										ex.ToString());

									// Record-building failures are marked with code 1 alongside
									// the exception text.
									m_helper.SetErrorColumn(
										m_errorBuffer,
										(int)m_errorIdx[Consts.ErrorCode],
										1);
								}
								continue;
						}
					}

					inputRows.Add(row);
					composites.Add(composite);

					// With batchSize 200, the 200th row sends the batch and empties both lists.
					if(composites.Count >= batchSize)
						_SetupData(inputRows, composites);
				}

				// Sends whatever remains after the input ends.
				_SetupData(inputRows, composites);
			}
			catch (Exception ex)
			{
				// Kept for PostExecute to rethrow on the pipeline thread.
				m_procException = ex;
				proc.Finish();
			}

			// Set end of row set for error buffer.
			if(m_errorBuffer != null)
				m_errorBuffer.SetEndOfRowset();
		}

		#endregion
	}
}
