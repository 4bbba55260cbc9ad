using System;
using System.Collections.Generic;
using System.Collections;
using System.Security;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

using WelreRio.Intuit.QuickBooks;

namespace WelreRio.SqlServer.SSIS
{
	public partial class QbDestination
	{
		#region Constants
		/// <summary>
		/// Names of properties, the connection and output columns. Packages store these names, so
		/// renaming them breaks saved packages.
		/// </summary>
		internal static class Consts
		{
			// connections
			public const string QbConnection = "QUICKBOOKS";

			// component properties
			public const string Object = "DestinationObject";
			public const string BatchSize = "BatchSize";
			public const string Action = "Action";

			public const string ErrorCode = "ErrorCode";
            public const string ErrorId = "Id";
            public const string ErrorSeq = "EditSequence";
			/// <summary>
			/// Name of the input column that holds a whole record as XML. It is also a path segment
			/// skipped when parent names are resolved.
			/// </summary>
			public const string Xml = "[Xml]";
		}
		
		#endregion

		#region Object properties
		internal ActionTypes Action
		{
			get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
		}

		internal int BatchSize
		{
			get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
		}

		internal string Object
		{
			get { return m_helper.GetPropertyAsString(Consts.Object, string.Empty, null, null, null); }
		}
		#endregion

		#region Input rows/batches handling
		/// <summary>
		/// The order matters: GetTables indexes its action array by these values.
		/// </summary>
		public enum ActionTypes
		{
			Create,
			Update,
			Delete,
			Void
		};

		private const string ObjSeparator = ".";


		private string m_cacheKey = string.Empty;
		private List<string> m_tables = null;

		/// <summary>
		/// Sends one batch and clears both lists. An empty batch makes no call. Delete and Void
		/// need the cached items to be strings, which is what BuildRecord returns for action 0.
		/// </summary>
		private void WriteBuffer(System.Collections.ArrayList cachedRows, System.Collections.ArrayList cachedInputs)
		{
			// batch should contain at least one row
			if (cachedRows.Count == 0)
				return;

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IObject obj = ((InputProcessor)m_processorsByInput[input.ID]).GetObject();

			switch (Action)
			{
				case ActionTypes.Create:
					IStatus[] created = obj.Create(cachedInputs.ToArray());
					WriteComposedDataToOutput(cachedRows, created);
					break;

				case ActionTypes.Update:
					IStatus[] updated = obj.Update(cachedInputs.ToArray());
					WriteComposedDataToOutput(cachedRows, updated);
					break;

				case ActionTypes.Delete:
					string[] deleting = (string[])cachedInputs.ToArray(typeof(string));
					IStatus[] deleted = obj.Delete(deleting);
					WriteComposedDataToOutput(cachedRows, deleted);
					break;

				case ActionTypes.Void:
					string[] voiding = (string[])cachedInputs.ToArray(typeof(string));
					IStatus[] voided = obj.Void(voiding);
					WriteComposedDataToOutput(cachedRows, voided);
					break;

				default:
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
			}

			cachedInputs.Clear();
			cachedRows.Clear();
		}

		/// <summary>
		/// Expects one status per row, in the same order as the rows, so rows[i] pairs with
		/// responses[i].
		/// </summary>
		private void WriteComposedDataToOutput(System.Collections.ArrayList rows, IStatus[] responses)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			int statusCount = responses.Length;
			StringBuilder failures = new StringBuilder();
			// Set from the buffer position of the first row in this batch, so failure messages
			// number rows within the output. Without an output buffer, numbering starts at 0.
			int rowNumber = -1;
			for (int i = 0; i != statusCount; i++)
			{
				IStatus status = responses[i];

				// -1 marks success in the error-code column.
				int errorCode = -1;

				// If we are using an error output, add a row for the failure
				if (m_outputBuffer != null)
				{
					m_outputBuffer.AddRow();
					CompositeUtils.InsertInputToOutput((object[])rows[i], m_inputColumnOrdinals, output, m_outputColumnIndexes, m_outputBuffer);
				}

				if (rowNumber == -1)
					rowNumber = m_outputBuffer != null ? m_outputBuffer.CurrentRow : 0;

				if (status.Code == 0)
				{
					// Success, Increment our row count
					IncrementRowsWritten(1);
					int idColIndex = (int)m_outputColumnIndexes[Consts.ErrorId];
					if (idColIndex != -1)
						m_outputBuffer[(int)m_outputColumnIndexes[Consts.ErrorId]] = status.ID;

					int seqColIndex = (int)m_outputColumnIndexes[Consts.ErrorSeq];
					if (seqColIndex != -1)
						m_outputBuffer[(int)m_outputColumnIndexes[Consts.ErrorSeq]] = status.EditSequence;
				}
				else
				{
					// Under the fail disposition every failure, a server error included, is
					// collected instead of thrown, so the rest of the batch is still written out
					// before the component fails.
					if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
						failures.Append(Environment.NewLine).Append(string.Format(RowErrorFormat, rowNumber + 1)).Append(status.Message);

					if (status.Severity == Consts.ErrorCode)
					{
						// Server-reported errors are stored negated, which keeps them apart from
						// exception-based codes.
						errorCode = -status.Code;

						// Failure due to an error message array returned by the server
						m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnIndexes[Constants.ErrorColumnErrorDescriptionName], status.Message);
					}
					else
					{
						// Failure due to an Exception
						string errorMsg = status.Message;

						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_IgnoreFailure:
								break;
							case DTSRowDisposition.RD_RedirectRow:
								// write it out manually
								m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnIndexes[Constants.ErrorColumnErrorDescriptionName], errorMsg);
								errorCode = status.Code;
								break;
						}
					}
				}

				m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnIndexes[Constants.ErrorColumnName], errorCode);
				rowNumber++;
			}

			// Raised only after every status has been handled, with one line per failed row.
			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && failures.Length > 0)
				throw new Exception(failures.ToString());
		}

		private void Worker()
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			InputProcessor ip = (InputProcessor)m_processorsByInput[input.ID];

			ArrayList cachedInputs = new ArrayList();
			ArrayList cachedRows = new ArrayList();
			// Read once, because the property cannot change while the worker runs.
			int writeSize = this.BatchSize;

			try
			{
				while (ip.NextInput())
				{
					object[] inputData = ip.GetInputData();
                    object record = null;

					// this will throw if it fails to build the record
					try
					{
						record = ip.BuildRootRecord();
					}
					catch (Exception ex)
					{
						// schema error
						ip.FlushCompositeInputsAfterFailure();

						switch (input.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								throw;
							case DTSRowDisposition.RD_IgnoreFailure:
								continue;
							case DTSRowDisposition.RD_RedirectRow:

								// If we are using an error output, add a row for the failure
								if (m_outputBuffer != null)
								{
									m_outputBuffer.AddRow();
									CompositeUtils.InsertInputToOutput(inputData, m_inputColumnOrdinals, output, m_outputColumnIndexes, m_outputBuffer);
									m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnIndexes[Constants.ErrorColumnErrorDescriptionName], ex.ToString());
									// Error code 1 marks a row that failed while its record was
									// being built, before anything was sent.
									m_helper.SetErrorColumn(m_outputBuffer, (int)m_outputColumnIndexes[Constants.ErrorColumnName], 1);
								}

								continue;
						}
					}

					cachedInputs.Add(inputData);
					cachedRows.Add(record);

					// A batch is sent once it reaches BatchSize rows. For example, 450 rows with a
					// size of 200 go out as 200, 200 and 50.
					if (cachedRows.Count >= writeSize)
					{
						WriteBuffer(cachedInputs, cachedRows);
					}
				}

				// incomplete batch, flush it after loop
				WriteBuffer(cachedInputs, cachedRows);
			}
			catch (Exception ex)
			{
				m_processingException = ex;
				// The exception is stored before Finish so that the pipeline thread, once
				// released, sees it.
				ip.Finish(ex);
			}

			// Always runs, even after a failure, so downstream components are not left waiting for
			// more rows.
			if (m_outputBuffer != null)
				m_outputBuffer.SetEndOfRowset();
		}

		internal sealed class InputProcessor : CompositeInputProcessor
		{
			private IObject m_object;
			private uint m_action;
			private XmlSerializer m_serializer;

			public InputProcessor(IObject obj, uint action)
			{
				m_object = obj;
				m_action = action;
			}

			public IObject GetObject()
			{
				return m_object;
			}

			protected override bool IsParentOf(CompositeProcessor processor)
			{
				// An object is the parent of any object whose name begins with its own name plus
				// "."; for example, "A" is the parent of "A.B".
				return ((InputProcessor)processor).m_object.Name.StartsWith(m_object.Name + ObjSeparator);
			}

			protected override object BuildRecord(PipelineBuffer buffer)
			{
				object record = m_object.NewObject(m_action);

				// delete and void take only the key value
				if (m_action == 0 || record == null)
				{
					foreach (DictionaryEntry entry in m_colsMap)
					{
						int columnIndex = (int)entry.Value;
						object value = buffer[columnIndex];
						if (m_action == 0)
						{
							if (value == null)
								throw new Exception(Res.QbDestination.KeyNotSpecified);

							value = value.ToString();
						}
						return value;
					}
				}

				// whole record given as XML
				if (m_colsMap.Contains(Consts.Xml))
				{
					// The serializer is created once per processor, from the type of the first new
					// record, and reused for every later row.
					if (m_serializer == null)
						m_serializer = new XmlSerializer(record.GetType());

					string xml = buffer.GetString((int)m_colsMap[Consts.Xml]);
					record = m_serializer.Deserialize(new StringReader(xml));
					return record;
				}

				// Null column values are skipped, so they leave the field of the new record at its
				// default.
				foreach (string columnName in m_colsMap.Keys)
				{
					object value = ReadColumnValue(buffer, columnName);
					if (value != null)
					{
						try
						{
							m_object.SetFieldValue(record, columnName, value);
						}
						catch (Exception ex)
						{
							throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, columnName), ex);
						}
					}
				}

				// Children are attached after the parent's own fields are set. A child with no
				// rows adds nothing.
				foreach (InputProcessor child in m_children)
				{
					object childRecords = child.BuildCompositeRecords();
					if (childRecords != null)
						child.GetObject().UpdateComposite(record, string.Empty, (object[])childRecords);
				}

				return record;
			}
		}
		#endregion
	}
}
