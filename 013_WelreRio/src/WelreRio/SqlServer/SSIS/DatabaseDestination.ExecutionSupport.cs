/*
 * Writes rows from the input pipeline buffer to the destination database in batches, with one loop
 * per provider and mode. Each pass stages a batch from the buffer through a bulk copy object,
 * batch reader, batch writer or ODBC writer, runs set-based statements over it, counts it with
 * IncrementRowsWritten, then runs cleanup commands before the next pass. If the set-based step
 * throws, the buffer cursor is moved back to the batch's first row and the batch is replayed one
 * row at a time: a select decides update or insert, and returned rows can be routed to the
 * inserted and updated result outputs. At end of rowset the result outputs are closed, and some
 * paths remove target rows that are missing from the source. All methods share the class's command
 * fields, column maps and output buffers, so a method that replaces a command leaves the new one
 * for later passes.
 */
namespace WelreRio.SqlServer.SSIS {
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Data.Odbc;
	using System.Globalization;
	using System.Threading;

	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;

	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider {

		#region Execution Support

		/// <summary>
		/// Loops until oleDbBulkCopy.InsertBatch stages no more rows. _mergeResultCommand's reader
		/// feeds both result outputs for each staged batch, and failed batches are replayed row by
		/// row with oleDbSelectCommand, oleDbUpdateCommand and oleDbInsertCommand.
		/// </summary>
		void ProcessOleDbOdbc( PipelineBufferWS pipelineBuffer, bool paramPK ) {
			int processedRows;

			do {
				try {
					// InsertBatch reads from the buffer's current position, and ProcessedRows
					// reports how many rows it staged in this pass; zero ends the loop.
					oleDbBulkCopy.InsertBatch( pipelineBuffer );

					processedRows = oleDbBulkCopy.ProcessedRows;
					if ( processedRows == 0 ) {
						// all processed rows sent to BulkCopy at this point
						break;
					}

					// insert new rows in SCD
					Pipeline_BulkInsertUpdateResult( _mergeResultCommand.ExecuteReader(), _insertedColumnMap, _updatedColumnMap, outTableInsertResultsBuffer, outTableUpdateResultsBuffer );
					IncrementRowsWritten( processedRows );
				}
				catch ( Exception ex ) {

					// Read again because the exception may come from InsertBatch itself, before
					// processedRows was set in the try, and the loop condition below needs a
					// value.
					processedRows = oleDbBulkCopy.ProcessedRows;

					// Subtracting processedRows - 1 takes the cursor from the batch's last row
					// back to its first: cursor 249 with 100 rows gives 150. If setting CurrentRow
					// throws, the fallback treats the batch as the final processedRows rows of the
					// buffer, for example RowCount 300 gives 200.
					try { pipelineBuffer.Wrapped.CurrentRow -= processedRows - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - processedRows; }

					for ( int ii = 0; ii < processedRows; ii++ ) {
						// A positive scalar means the row already exists and goes down the update
						// branch; zero or less leads to an insert. The ref argument lets the call
						// replace the command object held in the field.
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oleDbSelectCommand, errorColumnIndex );
						if ( 0 < retVal ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref oleDbUpdateCommand, errorColumnIndex ) ) {
										Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );
									}
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oleDbUpdateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref oleDbInsertCommand, errorColumnIndex ) ) {
									Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );
								}
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oleDbInsertCommand, errorColumnIndex );
							}

							// Each inserted row counts as one written. On the update branch retVal
							// keeps the select's scalar, so a select that returns 2 adds 2 to the
							// count.
							retVal = 1;
						}
						IncrementRowsWritten( retVal );
						// NextRow runs only between rows, so the replay ends on the batch's last
						// row rather than past it, which is the position the rewind started from.
						if ( ii < processedRows - 1 ) {
							pipelineBuffer.Wrapped.NextRow();
						}
					}
				}

				// With paramPK, oleDbAuxCommand3 runs after both the bulk path and the replay, and
				// always before oleDbClearTempCommand.
				if ( paramPK ) {
					oleDbAuxCommand3.ExecuteNonQuery();
				}

				// Runs after every non-empty pass on either path. The empty pass leaves through
				// the break above and skips it.
				oleDbClearTempCommand.ExecuteNonQuery();

			} while ( 0 < processedRows );

			// Result outputs are closed only once the input reports end of rowset. Earlier calls
			// leave them open for later buffers.
			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();

				// Removing target rows missing from the source needs the full input, so it runs
				// only at end of rowset. IsEmitDeletedRecords chooses a truncate over a keyed delete.
				if ( paramPK ) {
					if ( IsEmitDeletedRecords )
						BulkDelete2();
					else
						ProcessDeletedRows();
				}
			}
		}

		/// <summary>
		/// Update mode for OLE DB and ODBC: each staged batch goes through an optional key
		/// pre-fill, mergeUpdateCommand and _tempInsertCommand. The replay path can rebuild
		/// updateCommand and insertCommand when a row fails.
		/// </summary>
		void ProcessOleDbOdbcUpdate( PipelineBufferWS pipelineBuffer ) {
			int processedRows;
			// Computed once per call and reused for every batch.
			bool updatingPK = executionMappings.UpdatingPK();

			do {
				try {
					oleDbBulkCopy.InsertBatch( pipelineBuffer );

					processedRows = oleDbBulkCopy.ProcessedRows;
					if ( processedRows == 0 ) {
						// all processed rows sent to BulkCopy at this point
						break;
					}

					// When mapped key columns change, _fillTempUpdateCommand runs before the bulk update so that the
					// update matches on the new key values.
					if ( updatingPK && HasBulkUpdateMappings ) {
						_fillTempUpdateCommand.ExecuteNonQuery();
					}

					// With no bulk update mappings, only the insert step runs for the batch.
					if ( HasBulkUpdateMappings ) {
						if ( IsEmitUpdatedRecords )
							Pipeline_GetUpdatedKeys( mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer );
						else
							mergeUpdateCommand.ExecuteNonQuery();
					}

					// insert new rows
					if ( IsEmitInsertedRecords )
						Pipeline_GetUpdatedKeys( _tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer );
					else
						_tempInsertCommand.ExecuteNonQuery();

					IncrementRowsWritten( processedRows );
				}
				catch ( Exception ex ) {

					processedRows = oleDbBulkCopy.ProcessedRows;

					try { pipelineBuffer.Wrapped.CurrentRow -= processedRows - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - processedRows; }

					for ( int ii = 0; ii < processedRows; ii++ ) {
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oleDbSelectCommand, errorColumnIndex );
						if ( 0 < retVal ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									// When the reader comes back null, updateCommand is disposed
									// and rebuilt so that later rows use a fresh command. This
									// row's Pipeline_BulkInsertResult call still receives the null
									// reader.
									var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
									if ( null == reader ) {
										updateCommand.Dispose();
										updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand( this );
									}

									Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );

									if ( null != reader )
										reader.Dispose();
								}
								else {
									// A result of -1 from the helper triggers the same dispose and
									// rebuild, this time through OleDbCommands.SetupUpdateCommand.
									if ( -1 == DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex ) ) {
										updateCommand.Dispose();
										updateCommand = OleDbCommands.SetupUpdateCommand( this, false );
									}
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
								if ( null == reader ) {
									insertCommand.Dispose();
									insertCommand = DB2DatabaseCommands.SetupInsertResultCommand( this );
								}

								Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );

								if ( null != reader )
									reader.Dispose();
							}
							else {
								// The insert's scalar is used only to detect -1 and rebuild
								// insertCommand. It is then overwritten with 1 for the row count.
								retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
								if ( -1 == retVal ) {
									insertCommand.Dispose();
									insertCommand = OleDbCommands.SetupInsertCommand( this );
								}
							}

							retVal = 1;
						}
						IncrementRowsWritten( retVal );
						if ( ii < processedRows - 1 ) {
							pipelineBuffer.Wrapped.NextRow();
						}
					}
				}

				// Both cleanup commands run after every non-empty pass, in this order.
				oleDbClearTempCommand.ExecuteNonQuery();
				_dropSecondTempTableCommand.ExecuteNonQuery();

			} while ( 0 < processedRows );

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();
			}
		}

		/// <summary>
		/// ODBC path: odbcWriter.ProcessBatch stages rows and returns their count, and each command
		/// in odbcBatchCommands runs over the batch in list order. Being a while loop, an empty
		/// first batch runs no cleanup at all.
		/// </summary>
		void ProcessOdbc( PipelineBufferWS pipelineBuffer, bool paramPK ) {

			int iteratorCount;

			while ( 0 < ( iteratorCount = odbcWriter.ProcessBatch( pipelineBuffer.Wrapped ) ) ) {
				try {
					for ( int ii = 0; ii < odbcBatchCommands.Count; ii++ ) {
						odbcBatchCommands[ii].ExecuteNonQuery();
					}
					IncrementRowsWritten( iteratorCount );
				}
				catch ( Exception ex ) {
					try { pipelineBuffer.Wrapped.CurrentRow -= iteratorCount - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - iteratorCount; }
					// For PostgreSQL over ODBC, the replay runs under the invariant culture. The
					// previous culture is put back once the loop finishes.
					CultureInfo previousCulture = null;
					if ( databaseRecognize.Odbc.IsPostgre ) {
						previousCulture = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					}

					for ( int ii = 0; ii < iteratorCount; ii++ ) {
						// The field is an OdbcCommand but the ref parameter is DbCommand, so a
						// local copy is passed and cast back with as. A non-ODBC replacement would
						// store null in the field.
						DbCommand tempCommand = odbcSelectCommand;
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref tempCommand, errorColumnIndex );
						odbcSelectCommand = tempCommand as OdbcCommand;
						if ( 0 < retVal ) {
							DbCommand tempUpdateCommand = odbcUpdateCommand;
							// On this path the count comes from the update's own result, not from
							// the select.
							retVal = DatabaseCommands.ExecuteSingleNonQueryDbCommand( this, pipelineBuffer, ref tempUpdateCommand, errorColumnIndex );
							odbcUpdateCommand = tempUpdateCommand as OdbcCommand;
						}
						else {
							DbCommand tempInsertCommand = odbcInsertCommand;
							// Unlike the OLE DB paths, the insert's scalar goes straight into the
							// row count without being forced to 1.
							retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref tempInsertCommand, errorColumnIndex );
							odbcInsertCommand = tempInsertCommand as OdbcCommand;
						}
						IncrementRowsWritten( retVal );
						if ( ii < iteratorCount - 1 ) {
							pipelineBuffer.Wrapped.NextRow();
						}
					}

					if ( previousCulture != null ) {
						Thread.CurrentThread.CurrentCulture = previousCulture;
					}
				}

				// With paramPK, odbcAuxCommand5 runs before odbcClearTempCommand on every pass.
				if ( paramPK ) {
					odbcAuxCommand5.ExecuteNonQuery();
				}

				odbcClearTempCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Rows are streamed into the bulk copy object teradataBulkCopy, at most BatchSize per pass, and the
		/// statements in odbcBatchCommands are then run over them.
		/// </summary>
		void ProcessTeradat( PipelineBufferWS pipelineBuffer ) {

			// Declared outside the loop so that the catch and the loop condition see the count of
			// the current pass.
			int iteratorCount = 0;

			do {

				try {
					iteratorCount = 0;
					// Pulls rows with NextRow until BatchSize rows have been sent or the input
					// ends. A batch cut short by end of input can hold fewer than BatchSize rows,
					// which still counts as a non-empty pass.
					while ( iteratorCount < BatchSize && pipelineBuffer.Wrapped.NextRow() ) {
						
						teradataBulkCopy.SendRow( pipelineBuffer.Wrapped );

						iteratorCount++;
					}

					// teradataBulkCopy is disposed before odbcBatchCommands runs so the rows sent to it are complete by the
					// time the statements use them.
					if ( teradataBulkCopy != null ) {
						teradataBulkCopy.Dispose();
						teradataBulkCopy = null;
					}

					// By this point teradataBulkCopy is already disposed and null. The break also
					// skips odbcClearTempCommand and the re-creation below.
					if ( 0 == iteratorCount ) {
						// all processed rows sent to BulkCopy at this point
						break;
					}

					// The statements run in list order over the rows that the disposed bulk copy
					// delivered.
					for ( int ii = 0; ii < odbcBatchCommands.Count; ii++ ) {
						odbcBatchCommands[ii].ExecuteNonQuery();
					}
					IncrementRowsWritten( iteratorCount );
				}
				catch ( Exception ex ) {
					// iteratorCount counts rows already sent when the exception hit, so the rewind
					// covers only those rows.
					try { pipelineBuffer.Wrapped.CurrentRow -= iteratorCount - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - iteratorCount; }
					CultureInfo previousCulture = null;
					if ( databaseRecognize.Odbc.IsPostgre ) {
						previousCulture = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					}

					for ( int ii = 0; ii < iteratorCount; ii++ ) {
						DbCommand tempCommand = odbcSelectCommand;
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref tempCommand, errorColumnIndex );
						odbcSelectCommand = tempCommand as OdbcCommand;
						if ( 0 < retVal ) {
							DbCommand tempUpdateCommand = odbcUpdateCommand;
							retVal = DatabaseCommands.ExecuteSingleNonQueryDbCommand( this, pipelineBuffer, ref tempUpdateCommand, errorColumnIndex );
							odbcUpdateCommand = tempUpdateCommand as OdbcCommand;
						}
						else {
							DbCommand tempInsertCommand = odbcInsertCommand;
							retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref tempInsertCommand, errorColumnIndex );
							odbcInsertCommand = tempInsertCommand as OdbcCommand;
						}
						IncrementRowsWritten( retVal );
						if ( ii < iteratorCount - 1 ) {
							pipelineBuffer.Wrapped.NextRow();
						}
					}

					if ( previousCulture != null ) {
						Thread.CurrentThread.CurrentCulture = previousCulture;
					}
				}

				// Runs after every non-empty pass, whether the batch statements or the replay
				// handled it.
				odbcClearTempCommand.ExecuteNonQuery();

				// A new bulk copy object is created only while input remains. At end of rowset teradataBulkCopy
				// stays null.
				if ( !pipelineBuffer.Wrapped.EndOfRowset ) {
					teradataBulkCopy = new TeradataBulkCopy( this, tempTable, true );
				}

			} while ( 0 < iteratorCount );
		}

		/// <summary>
		/// IBM ADO.NET path: batchReader stages each batch, and batchCommands run over it. The
		/// replay uses _selectTableCommand, updateCommand and insertCommand, and the loop ends when
		/// a pass stages or replays zero rows.
		/// </summary>
		void ProcessAdoNetIBM( PipelineBufferWS pipelineBuffer, IBatchReader batchReader, bool paramPK ) {

			int batchSize;

			do {
				// Reset clears the reader's per-batch state so that RowsWritten reflects only this
				// pass.
				batchReader.Reset();
				batchReader.Process( pipelineBuffer.Wrapped );

				batchSize = batchReader.RowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					for ( int ii = 0; ii < batchCommands.Count; ii++ ) {
						batchCommands[ii].ExecuteNonQuery();
					}

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {

					// For Sybase over ADO.NET, batchCommands is rebuilt by
					// SetupTempCommands_adoNet before the replay. Later passes use the new list.
					if ( databaseRecognize.AdoNet.IsSybase ) {
						batchCommands = SetupTempCommands_adoNet();
					}

					batchSize = batchReader.RowsWritten;

					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					// Declared outside the loop so the number of rows reached survives a break.
					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {


						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( retVal > 0 ) {
							retVal = DatabaseCommands.ExecuteSingleNonQueryDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
						}
						else {
							retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
						}
						IncrementRowsWritten( retVal );

						// The replay stops early if the buffer cannot advance.
						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}

					// A full replay leaves ii equal to batchSize. A break leaves the index of the
					// last row replayed: with 5 rows and NextRow failing at ii 2, batchSize
					// becomes 2, and failing at ii 0 gives 0, which ends the do-while.
					batchSize = ii;
				}

				if ( paramPK ) {
					// With paramPK, _fastLoadCommand runs after each batch, before
					// clearTempCommand.
					_fastLoadCommand.ExecuteNonQuery();
				}

				// clearTempCommand runs after every batch, successful or retried.
				clearTempCommand.ExecuteNonQuery();

			} while ( 0 < batchSize );
		}

		/// <summary>
		/// IBM ADO.NET update mode: one merge reader handles each batch, and failed batches are
		/// replayed with result routing. The loop runs no temp-clearing command, and at end of
		/// rowset the outputs are closed and, with paramPK, missing rows are deleted.
		/// </summary>
		void ProcessAdoNetIBMUpdate( PipelineBufferWS pipelineBuffer, IBatchReader batchReader, bool paramPK ) {

			int batchSize;

			do {
				batchReader.Reset();
				batchReader.Process( pipelineBuffer.Wrapped );

				batchSize = batchReader.RowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					// A single merge reader returns both inserted and updated rows;
					// Pipeline_BulkInsertUpdateResult routes them to the outTableInsertResultsBuffer and outTableUpdateResultsBuffer outputs.
					Pipeline_BulkInsertUpdateResult( _mergeResultCommand.ExecuteReader(), _insertedColumnMap, _updatedColumnMap, outTableInsertResultsBuffer, outTableUpdateResultsBuffer );

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {

					// Re-read so that the rewind uses the reader's count at the moment the merge
					// failed.
					batchSize = batchReader.RowsWritten;

					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {

						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( retVal > 0 ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex ) ) {
										Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );
									}
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex ) ) {
									Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );
								}
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
							}

							// As on the other merge paths, an inserted row counts as one and an
							// updated row adds the select's scalar.
							retVal = 1;
						}
						IncrementRowsWritten( retVal );

						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}

					// Same early-stop accounting as ProcessAdoNetIBM: a batchSize of 0 here ends
					// the loop.
					batchSize = ii;
				}

				if ( paramPK ) {
					_fastLoadCommand.ExecuteNonQuery();
				}

			} while ( 0 < batchSize );

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();

				// Missing-row removal runs only once the full input has been seen, and only when
				// paramPK was passed.
				if ( paramPK ) {
					if ( IsEmitDeletedRecords )
						BulkDelete2();
					else
						ProcessDeletedRows();
				}
			}
		}


		/// <summary>
		/// The IIS variants take batches through WriteIbmBatch, and the writer's NextRow flag, not the
		/// batch size, decides whether another pass follows.
		/// </summary>
		void ProcessAdoNetIBMIIS( PipelineBufferWS pipelineBuffer, IIBMBatchWriter batchWriter ) {

			do {
				// WriteIbmBatch fills the writer from the buffer. BatchRowsWritten is then the row
				// count of this pass.
				WriteIbmBatch( pipelineBuffer, batchWriter );

				int batchSize = batchWriter.BatchRowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					for ( int ii = 0; ii < batchCommands.Count; ii++ ) {
						batchCommands[ii].ExecuteNonQuery();
					}

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {
					// batchSize is not recomputed after the replay, since the loop condition
					// depends on batchWriter.NextRow and not on it.
					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( retVal > 0 ) {
							retVal = DatabaseCommands.ExecuteSingleNonQueryDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
						}
						else {
							retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
						}

						IncrementRowsWritten( retVal );

						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}
				}
				// Runs after every non-empty pass. A zero-row pass breaks out before reaching it.
				clearTempCommand.ExecuteNonQuery();

			} while ( batchWriter.NextRow );

		}

		/// <summary>
		/// IIS update mode: uses the same per-batch statements as ProcessOleDbOdbcUpdate, fed
		/// through WriteIbmBatch, with a row-by-row replay using _selectTableCommand, updateCommand
		/// and insertCommand.
		/// </summary>
		void ProcessAdoNetIBMIISUpdate( PipelineBufferWS pipelineBuffer, IIBMBatchWriter batchWriter ) {
			bool updatingPK = executionMappings.UpdatingPK();

			do {
				WriteIbmBatch( pipelineBuffer, batchWriter );

				int batchSize = batchWriter.BatchRowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					// When key columns are updated, _fillTempUpdateCommand must run before
					// mergeUpdateCommand.
					if ( updatingPK && HasBulkUpdateMappings ) {
						_fillTempUpdateCommand.ExecuteNonQuery();
					}

					if ( HasBulkUpdateMappings ) {
						if ( IsEmitUpdatedRecords )
							Pipeline_GetUpdatedKeys( mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer );
						else
							mergeUpdateCommand.ExecuteNonQuery();
					}

					// insert new rows
					if ( IsEmitInsertedRecords )
						Pipeline_GetUpdatedKeys( _tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer );
					else
						_tempInsertCommand.ExecuteNonQuery();

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {

					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( 0 < retVal ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex ) ) {
										Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );
									}
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex ) ) {
									Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );
								}
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
							}

							retVal = 1;
						}
						IncrementRowsWritten( retVal );
						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}
				}
				// Unlike the other update paths, no second temp table is dropped here, and only
				// clearTempCommand runs.
				clearTempCommand.ExecuteNonQuery();

			} while ( batchWriter.NextRow );

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();
			}

		}

		/// <summary>
		/// Full update mode: result rows come back through output parameter 0 of mergeUpdateCommand
		/// and _tempInsertCommand, not through ExecuteReader. Without result emission, it runs
		/// updateCommand and insertCommand instead of the merge commands.
		/// </summary>
		void ProcessAdoNetFullUpdate( PipelineBufferWS pipelineBuffer, IBatchReader batchReader ) {

			int batchSize;
			bool updatingPK = executionMappings.UpdatingPK();

			do {
				batchReader.Reset();
				batchReader.Process( pipelineBuffer.Wrapped );

				batchSize = batchReader.RowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					if ( updatingPK && HasBulkUpdateMappings ) {
						_fillTempUpdateCommand.ExecuteNonQuery();
					}

					if ( HasBulkUpdateMappings ) {
						if ( IsEmitUpdatedRecords ) {
							mergeUpdateCommand.ExecuteNonQuery();

							// The parameter value is an object whose parameterless Read method,
							// called by reflection, returns the result rows. If the value is not a
							// DbDataReader, the as cast yields null.
							object updatedValue = mergeUpdateCommand.Parameters[0].Value;

							DbDataReader updatedReader = updatedValue.GetType().GetMethod( "Read" ).Invoke( updatedValue, null ) as DbDataReader;
							Pipeline_GetUpdatedKeys( updatedReader, _updatedColumnMap, outTableUpdateResultsBuffer );
						}
						else
							updateCommand.ExecuteNonQuery();
					}

					// insert new rows
					if ( IsEmitInsertedRecords ) {
						_tempInsertCommand.ExecuteNonQuery();

						object insertedValue = _tempInsertCommand.Parameters[0].Value;

						DbDataReader insertedReader = insertedValue.GetType().GetMethod( "Read" ).Invoke( insertedValue, null ) as DbDataReader;
						Pipeline_GetUpdatedKeys( insertedReader, _insertedColumnMap, outTableInsertResultsBuffer );
					}
					else
						insertCommand.ExecuteNonQuery();

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {

					batchSize = batchReader.RowsWritten;

					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					// Declared outside the loop so the early-stop count survives a break, as in
					// ProcessAdoNetIBM.
					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {

						// The retry uses oracleSelectCommand, oracleUpdateCommand and oracleInsertCommand, not the _selectTableCommand, updateCommand and insertCommand used by the
						// other ADO.NET paths.
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oracleSelectCommand, errorColumnIndex );
						if ( retVal > 0 ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									// The delegate executes the command, takes the last
									// parameter's value, gets a reader from it by reflection and
									// calls Read once. It returns the reader positioned on its
									// first row, or disposes it and returns null when there are no
									// rows.
									var rowReader = DatabaseCommands.ExecuteActonDbCommand( this, pipelineBuffer, ref oracleUpdateCommand, errorColumnIndex,
										delegate( DbCommand command ) {
											command.ExecuteNonQuery();

											object paramValue = command.Parameters[command.Parameters.Count - 1].Value;

											DbDataReader reader = paramValue.GetType().GetMethod( "Read" ).Invoke( paramValue, null ) as DbDataReader;
											if ( reader.Read() ) {
												return reader;
											}
											else {
												reader.Dispose();
												return null;
											}
										} );
									// rowReader has already been advanced to its first row inside
									// the delegate.
									Pipeline_BulkInsertResult( rowReader, _updatedColumnMap, outTableUpdateResultsBuffer );
									// _deleteResultUpdateTableCommand runs after each updated row's result has been read.
									_deleteResultUpdateTableCommand.ExecuteNonQuery();
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oracleUpdateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								var rowReader = DatabaseCommands.ExecuteActonDbCommand( this, pipelineBuffer, ref oracleInsertCommand, errorColumnIndex,
									delegate( DbCommand command ) {
										command.ExecuteNonQuery();

										object paramValue = command.Parameters[command.Parameters.Count - 1].Value;

										DbDataReader reader = paramValue.GetType().GetMethod( "Read" ).Invoke( paramValue, null ) as DbDataReader;
										if ( reader.Read() ) {
											return reader;
										}
										else {
											reader.Dispose();
											return null;
										}
									} );
								Pipeline_BulkInsertResult( rowReader, _insertedColumnMap, outTableInsertResultsBuffer );
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref oracleInsertCommand, errorColumnIndex );
							}


							// An inserted row counts as one whatever the insert helper returned.
							retVal = 1;
						}
						IncrementRowsWritten( retVal );

						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}

					// A batchSize of 0 after a break on the first row ends the do-while.
					batchSize = ii;
				}

				// These three cleanup commands run in this order after every non-empty pass, on
				// the merge path and the replay path alike.
				clearBulkResultsCommand.ExecuteNonQuery();
				clearTempCommand.ExecuteNonQuery();
				_dropSecondTempTableCommand.ExecuteNonQuery();

			} while ( 0 < batchSize );

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();
			}
		}

		/// <summary>
		/// Same flow as ProcessAdoNetFullUpdate, but results come from ExecuteReader on
		/// mergeUpdateCommand and _tempInsertCommand. The replay uses _selectTableCommand,
		/// updateCommand and insertCommand.
		/// </summary>
		void ProcessAdoNetBedrock( PipelineBufferWS pipelineBuffer, IBatchReader batchReader ) {

			int batchSize;
			bool updatingPK = executionMappings.UpdatingPK();

			do {
				batchReader.Reset();
				batchReader.Process( pipelineBuffer.Wrapped );

				batchSize = batchReader.RowsWritten;
				if ( 0 == batchSize ) {
					// all processed rows sent to BulkCopy at this point
					break;
				}

				try {
					if ( updatingPK && HasBulkUpdateMappings ) {
						_fillTempUpdateCommand.ExecuteNonQuery();
					}

					if ( HasBulkUpdateMappings ) {
						if ( IsEmitUpdatedRecords )
							Pipeline_GetUpdatedKeys( mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer );
						else
							mergeUpdateCommand.ExecuteNonQuery();
					}

					// insert new rows
					if ( IsEmitInsertedRecords )
						Pipeline_GetUpdatedKeys( _tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer );
					else
						_tempInsertCommand.ExecuteNonQuery();

					IncrementRowsWritten( batchSize );
				}
				catch ( Exception ex ) {
					batchSize = batchReader.RowsWritten;

					try { pipelineBuffer.Wrapped.CurrentRow -= batchSize - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - batchSize; }

					int ii = 0;
					for ( ; ii < batchSize; ii++ ) {

						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( retVal > 0 ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex ) ) {
										Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );
									}
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex ) ) {
									Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );
								}
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
							}

							retVal = 1;
						}
						IncrementRowsWritten( retVal );
						if ( ii < batchSize - 1 && !pipelineBuffer.Wrapped.NextRow() ) {
							break;
						}
					}
					// ii is the number of rows reached, so a break on the first row ends the loop
					// after cleanup.
					batchSize = ii;
				}

				clearTempCommand.ExecuteNonQuery();
				_dropSecondTempTableCommand.ExecuteNonQuery();

			} while ( 0 < batchSize );

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();
			}
		}

		/// <summary>
		/// ADO.NET path that stages batches through odbcWriter.ProcessBatch and runs the merge
		/// statements. It stops when ProcessBatch returns 0, so an empty input runs no cleanup.
		/// </summary>
		void ProcessAdoNet( PipelineBufferWS pipelineBuffer ) {

			bool updatingPK = executionMappings.UpdatingPK();

			int iteratorCount;

			while ( 0 < ( iteratorCount = odbcWriter.ProcessBatch( pipelineBuffer.Wrapped ) ) ) {
				try {
					if ( updatingPK && HasBulkUpdateMappings ) {
						_fillTempUpdateCommand.ExecuteNonQuery();
					}

					if ( HasBulkUpdateMappings ) {
						if ( IsEmitUpdatedRecords )
							Pipeline_GetUpdatedKeys( mergeUpdateCommand.ExecuteReader(), _updatedColumnMap, outTableUpdateResultsBuffer );
						else
							mergeUpdateCommand.ExecuteNonQuery();
					}

					// insert new rows
					if ( IsEmitInsertedRecords )
						Pipeline_GetUpdatedKeys( _tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer );
					else
						_tempInsertCommand.ExecuteNonQuery();

					IncrementRowsWritten( iteratorCount );
				}
				catch ( Exception ex ) {

					try { pipelineBuffer.Wrapped.CurrentRow -= iteratorCount - 1; } catch { pipelineBuffer.Wrapped.CurrentRow = pipelineBuffer.Wrapped.RowCount - iteratorCount; }

					CultureInfo previousCulture = null;
					// The culture switch depends on databaseRecognize.Odbc.IsPostgre even on this
					// ADO.NET path.
					if ( databaseRecognize.Odbc.IsPostgre ) {
						previousCulture = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					}

					for ( int ii = 0; ii < iteratorCount; ii++ ) {
						int retVal = DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref _selectTableCommand, errorColumnIndex );
						if ( 0 < retVal ) {
							if ( HasUpdateMappings ) {
								if ( IsEmitUpdatedRecords ) {
									using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex ) ) {
										Pipeline_BulkInsertResult( reader, _updatedColumnMap, outTableUpdateResultsBuffer );
									}
								}
								else {
									DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref updateCommand, errorColumnIndex );
								}
							}
						}
						else {
							if ( IsEmitInsertedRecords ) {
								using ( var reader = DatabaseCommands.ExecuteReaderDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex ) ) {
									Pipeline_BulkInsertResult( reader, _insertedColumnMap, outTableInsertResultsBuffer );
								}
							}
							else {
								DatabaseCommands.ExecuteScalarDbCommand( this, pipelineBuffer, ref insertCommand, errorColumnIndex );
							}

							retVal = 1;
						}

						IncrementRowsWritten( retVal );

						// The replay always covers iteratorCount rows, with no early stop when
						// NextRow fails.
						if ( ii < iteratorCount - 1 ) {
							pipelineBuffer.Wrapped.NextRow();
						}
					}

					if ( previousCulture != null ) {
						Thread.CurrentThread.CurrentCulture = previousCulture;
					}
				}

				// Both cleanup commands run after every non-empty batch.
				clearTempCommand.ExecuteNonQuery();
				_dropSecondTempTableCommand.ExecuteNonQuery();
			}

			if ( pipelineBuffer.Wrapped.EndOfRowset ) {

				if ( IsEmitInsertedRecords )
					outTableInsertResultsBuffer.SetEndOfRowset();
				if ( IsEmitUpdatedRecords )
					outTableUpdateResultsBuffer.SetEndOfRowset();
			}
		}

		/// <summary>
		/// Removes target rows that are absent from the source. It first tries a single set-based
		/// delete, and if that throws, deletes row by row with a provider-specific command built
		/// for SQL Server over OLE DB, ODBC or ADO.NET.
		/// </summary>
		void ProcessDeletedRows() {
			try {
				// Any exception from building or running the set-based delete sends control to the
				// row-by-row fallback.
				using ( DbCommand delCmd = DatabaseCommands.SetupMergeOnlyDeleteCommand( this, true, false, true ) ) {
					delCmd.ExecuteNonQuery();
				}
			}
			catch {

				DbCommand deleteCommand = null;

				if ( databaseRecognize.OleDb.IsSqlServer ) {
					deleteCommand = OleDbCommands.SetupDeleteCommand( this, true );
				}
				else if ( databaseRecognize.Odbc.IsSqlServer ) {
					deleteCommand = OdbcCommands.SetupDeleteCommand( this, true );
				}
				else if ( databaseRecognize.AdoNet.IsSqlServer ) {
					deleteCommand = SqlServerCommands.SetupDeleteCommand( this, false );
				}

				bool hasWarning = false;

				// For ODBC and ADO.NET, every row to delete is read into memory first. The
				// select's reader is disposed before any delete executes.
				if ( databaseRecognize.Odbc.IsSqlServer || databaseRecognize.AdoNet.IsSqlServer ) {

					List<Dictionary<string, object>> valuesList = new List<Dictionary<string, object>>();
					using ( DbCommand selCmd = SqlServerCommands.SetupSelectToDelete( this ) ) {
						using ( DbDataReader reader = selCmd.ExecuteReader() ) {


							// Column names are read once and reused for every row's dictionary
							// keys.
							int fieldCount = reader.FieldCount;

							string[] inputFieldNames = new string[fieldCount];
							for ( int ii = 0; ii < fieldCount; ii++ ) {
								inputFieldNames[ii] = reader.GetName( ii );
							}

							while ( reader.Read() ) {
								Dictionary<string, object> values = new Dictionary<string, object>();
								for ( int ii = 0; ii < fieldCount; ii++ ) {
									// Keys are column names, so two columns with the same name
									// leave only the later value.
									values[inputFieldNames[ii]] = reader.GetValue( ii );
								}

								valuesList.Add( values );
							}
						}
					}

					foreach ( Dictionary<string, object> values in valuesList ) {
						foreach ( DbParameter param in deleteCommand.Parameters ) {
							string paramName = param.ParameterName;
							// SQL Server parameters whose name starts with
							// DatabaseCommands.DublicatedParamName have that prefix removed. After
							// removal each name must match a selected column, or the dictionary
							// indexer throws KeyNotFoundException.
							if ( SqlServerCommands.IsSqlServerParameter( param ) && param.ParameterName.StartsWith( DatabaseCommands.DublicatedParamName ) ) {
								paramName = paramName.Substring( DatabaseCommands.DublicatedParamName.Length );
							}
							param.Value = values[paramName];
							string sval = param.Value as string;
							if ( null != sval ) {
								// For string values, Size is set to the string's length, so "abc"
								// gives 3. Other value types leave Size as it was.
								param.Size = sval.Length;
							}
						}
						try {
							// One failing row does not stop the loop. It only marks hasWarning.
							deleteCommand.ExecuteNonQuery();
						}
						catch {
							hasWarning = true;
						}
					}
				}
				else {
					using ( DbCommand selCmd = SqlServerCommands.SetupSelectToDelete( this ) ) {
						using ( DbDataReader reader = selCmd.ExecuteReader() ) {
							while ( reader.Read() ) {
								foreach ( DbParameter param in deleteCommand.Parameters ) {
									// On this branch the parameter name is looked up as a column
									// name unchanged, and deletes run while the select's reader is
									// still open.
									param.Value = reader[param.ParameterName];
									string sval = param.Value as string;
									if ( null != sval ) {
										param.Size = sval.Length;
									}
								}
								try {
									deleteCommand.ExecuteNonQuery();
								}
								catch {
									hasWarning = true;
								}
							}
						}
					}
				}

				deleteCommand.Dispose();
				// One warning is raised for the whole run, however many rows failed to delete.
				if ( hasWarning ) {
					componentHelper.FireWarning( Res.DatabaseDestination.RowsCouldNotBeDeleted );
				}
			}
		}
		#endregion

	}
}
