/*
 * Defines several dynamic pipeline components nested in DataFlowTaskPlus, all of which pass their
 * pipeline, connections, variables, events, log and properties unchanged to their base classes.
 * The database destination and database source differ from their bases in one way: each column
 * added, removed or retyped through them is mirrored onto the component's error output, and only
 * then does the base handle the main column. The destination touches its error output only when
 * that output is asynchronous and attached. The source touches it whenever one exists and also
 * keeps the linked external metadata columns in step. The source's Setup rebuilds the output
 * metadata and passes the column list it derives to both the output and the error output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using wrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Resources = Res;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus : IDataFlowTaskPlus,
		Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100,
		Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100,
		Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100,
		Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe,
		Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100,
		Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100,
		Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100,
		ISupportErrorInfo
	{
		#region Dynamic Destination Component
		/// <summary>
		/// Data reader destination component.
		/// </summary>
		internal sealed partial class DynamicDataReaderDestination : DynamicDestinationComponent
		{
			/// <summary>
			/// Adds no behaviour over DynamicDestinationComponent; the constructor only forwards
			/// its arguments.
			/// </summary>
			public DynamicDataReaderDestination(
				MainPipe pipeline,
				wrap.IDTSConnections100 connections,
				wrap.IDTSVariableDispenser100 variableDispenser,
				wrap.IDTSComponentEvents100 events,
				wrap.IDTSLogging100 log,
				DynamicComponentProperties properties)
				: base(pipeline, connections, variableDispenser, events, log, properties)
			{
			}
		}
		#endregion

		#region Dynamic Destination w/Mappings base component
		/// <summary>
		/// Destination with mappings that also keeps the dynamic columns of its error output.
		/// </summary>
		internal class DynamicDbDestination
			: DynamicMappingsDestination
		{
			public const string Clsid = "DESTINATION CLSID NOT USED";
			public DynamicDbDestination(
				MainPipe pipeline,
				wrap.IDTSConnections100 connections,
				wrap.IDTSVariableDispenser100 variableDispenser,
				wrap.IDTSComponentEvents100 events,
				wrap.IDTSLogging100 log,
				DynamicComponentProperties properties)
				: base(pipeline, connections, variableDispenser, events, log, properties)
			{
			}

			// Component Setup
			public override void Setup()
			{
				// Base setup runs first, so the error output columns walked below are the ones
				// present after it.
				base.Setup();

				// on error outputs add support for dynamic input columns
				IDTSOutput100 errorOutput = GetErrorOutput();

				// The same guard appears in every override of this class: an error output with
				// SynchronousInputID zero is asynchronous, with its own columns, and it must also
				// be attached before columns are added to it.
				if (errorOutput != null &&
					errorOutput.SynchronousInputID == 0 &&
					errorOutput.IsAttached)
				{
					foreach (IDTSOutputColumn100 column in errorOutput.OutputColumnCollection)
					{
						// Columns with a positive special flag, such as the error code and error
						// column ones, are skipped, so only ordinary data columns are registered
						// as dynamic.
						if (column.SpecialFlags <= 0)
						{
							AddDynamicErrorColumn(column);
						}
					}
				}
			}

			public override void SetColumnType(string column, DataType type, int length, int precision, int scale, int codepage)
			{
				// The error output column is looked up by the same name as the external column and
				// retyped before the base updates the external column.
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null &&
					errorOutput.SynchronousInputID == 0 &&
					errorOutput.IsAttached)
				{
					// Get the virtual output column
					errorOutput.OutputColumnCollection[column].SetDataTypeProperties(
						type, length, precision, scale, codepage);
				}

				// call base to set external column
				base.SetColumnType(column, type, length, precision, scale, codepage);
			}

			public override void AddColumn(string column)
			{
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null &&
					errorOutput.SynchronousInputID == 0 &&
					errorOutput.IsAttached)
				{
					// A column added at runtime gets a new error output column of the same name
					// and goes through the same registration that Setup applies to existing
					// columns.
					IDTSOutputColumn100 virtualColumn =
						errorOutput.OutputColumnCollection.New();
					virtualColumn.Name = column;
					AddDynamicErrorColumn(virtualColumn);
				}
				// call base to add external column
				base.AddColumn(column);
			}

			public override void RemoveColumn(string column)
			{
				// remove virtual column
				try
				{
					// Any failure here, for example no error output column with that name, is
					// swallowed so that base.RemoveColumn still runs.
					IDTSOutput100 errorOutput = GetErrorOutput();

					if (errorOutput != null &&
						errorOutput.SynchronousInputID == 0 &&
						errorOutput.IsAttached)
					{
						IDTSOutputColumn100 virtualColumn = errorOutput.OutputColumnCollection[column];
						errorOutput.OutputColumnCollection.RemoveObjectByID(virtualColumn.ID);
					}
				}
				catch { }

				// call base to remove external column
				base.RemoveColumn(column);
			}
		}
		#endregion

		#region Dynamic Ado Source Component
		internal class DynamicDbSource
			: DynamicSourceComponent
		{
			public const string Clsid = "SOURCE CLSID NOT USED";
			public DynamicDbSource(
				MainPipe pipeline,
				wrap.IDTSConnections100 connections,
				wrap.IDTSVariableDispenser100 variableDispenser,
				wrap.IDTSComponentEvents100 events,
				wrap.IDTSLogging100 log,
				DynamicComponentProperties properties)
				: base(pipeline, connections, variableDispenser, events, log, properties)
			{
			}

			public override void Setup()
			{
				RemoveThunk();

				// get the only output collection
				IDTSOutput100 output = GetOutput();
				IDTSOutput100 errorOutput = GetErrorOutput();

				// The existing columns are captured before ReinitializeMetadata rebuilds the
				// output, so they can be compared with the discovered ones afterwards.
				Hashtable columns = GetExistingColumns(output.OutputColumnCollection);

				foreach (IDTSCustomProperty100 property in ComponentMetaData.CustomPropertyCollection)
				{
					// Each custom property is logged with the component name before metadata is
					// reinitialized.
					WriteLog(string.Format(Resources.DataFlowTaskPlus.LogComponentProperty_3P,
						ComponentMetaData.Name, property.Name, property.Value));
				}

				ReinitializeMetadata();

				// loop through the column(s) in the output and generate events
				int count = output.OutputColumnCollection.Count;
				// Holds the rebuilt output's column names in collection order; each column also
				// gets its row disposition set and a column-added event raised.
				string[] discoveredColumns = new string[count];
				for (int i = 0; i < count; i++)
				{
					IDTSOutputColumn100 column = output.OutputColumnCollection[i];

					// add column to list
					discoveredColumns[i] = column.Name;

					// set row disposition
					SetOutputColumnRowDisposition(column);

					// generate column added event
					OnColumnAdded(output.Name, column);
				}

				// The difference between discovered and previously existing columns is filtered,
				// and that one result is applied to the output and to the optional error output.
				string[] columns_ = FilterSource(GetDifference(discoveredColumns, columns));

				SetSourceColumns(output.ID, columns_);
				if (errorOutput != null)
				{
					SetSourceColumns(errorOutput.ID, columns_);
				}

				return;
			}// Setup

			public override void SetColumnType(
				string column,
				DataType type, int length,
				int precision, int scale, int codepage)
			{
				// Unlike the destination, the source mirrors onto any existing error output
				// whether or not it is synchronous or attached.
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					IDTSOutputColumn100 col = errorOutput.OutputColumnCollection[column];
					col.SetDataTypeProperties(type, length, precision, scale, codepage);
					// An ExternalMetadataColumnID of zero means no linked external column, so only
					// the output column is retyped.
					if (col.ExternalMetadataColumnID != 0)
					{
						IDTSExternalMetadataColumn100 extCol =
							errorOutput.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
						extCol.DataType = type;
						extCol.Length = length;
						extCol.Precision = precision;
						extCol.Scale = scale;
						extCol.CodePage = codepage;
					}
				}
				base.SetColumnType(column, type, length, precision, scale, codepage);
			}

			public override void AddColumn(string column)
			{
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					IDTSOutputColumn100 col =
						errorOutput.OutputColumnCollection.New();
					col.Name = column;

					// An external metadata column is created and linked by ID only when that
					// collection is in use; otherwise the error output column stands alone.
					if (errorOutput.ExternalMetadataColumnCollection.IsUsed)
					{
						IDTSExternalMetadataColumn100 extCol =
							errorOutput.ExternalMetadataColumnCollection.New();
						extCol.Name = column;
						col.ExternalMetadataColumnID = extCol.ID;
					}
				}
				base.AddColumn(column);
			}

			public override void RemoveColumn(string column)
			{
				// remove virtual column
				try
				{
					IDTSOutput100 errorOutput = GetErrorOutput();
					if (errorOutput != null)
					{
						IDTSOutputColumn100 col =
							errorOutput.OutputColumnCollection[column];

						// The external column is removed first because its ID is read from the
						// output column, which is removed next.
						if (errorOutput.ExternalMetadataColumnCollection.IsUsed &&
							col.ExternalMetadataColumnID != 0)
						{
							errorOutput.ExternalMetadataColumnCollection.RemoveObjectByID(
								col.ExternalMetadataColumnID);
						}

						errorOutput.OutputColumnCollection.RemoveObjectByID(col.ID);
					}
				}
				catch { }
				// Runs even when the error output cleanup above throws, since that exception is
				// caught and ignored.
				base.RemoveColumn(column);
			}
		}
		#endregion

		#region Derived Column component
		internal sealed partial class DynamicDerivedColumn : DynamicTransformComponent
		{
			// the component uuid
			public const string Clsid = "{18E9A11B-7393-47C5-9D47-687BE04A6B09}";

			/// <summary>
			/// Adds no behaviour over DynamicTransformComponent; the constructor only forwards its
			/// arguments.
			/// </summary>
			public DynamicDerivedColumn(
				MainPipe pipeline,
				wrap.IDTSConnections100 connections,
				wrap.IDTSVariableDispenser100 variableDispenser,
				wrap.IDTSComponentEvents100 events,
				wrap.IDTSLogging100 log,
				DynamicComponentProperties properties)
				: base(pipeline, connections, variableDispenser, events, log, properties)
			{
			}
		}
		#endregion
	}
}
