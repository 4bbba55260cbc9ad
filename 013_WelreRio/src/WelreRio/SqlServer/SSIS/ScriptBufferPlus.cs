/*
 * Gives script-component buffers a fixed, name-based column order. Subclasses list the column
 * names they expect, and the constructor builds an array that maps each listed position to the
 * real buffer column index. For an input buffer the array covers the listed input columns,
 * followed by the listed columns of synchronous outputs that share the buffer. For an output
 * buffer it covers only the listed output columns. The indexer, SetNull and IsNull pass every
 * logical index through that array before calling the base buffer.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable( EditorBrowsableState.Never )]
	public abstract class ScriptBufferPlus : _ScriptBuffer
	{
		/// <summary>
		/// Names are compared exactly, with case, to the metadata column names; a name's position
		/// in the array is its logical index.
		/// </summary>
		public abstract string[] StaticInputColumns
		{
			get;
		}
		public abstract string[] StaticOutputColumns
		{
			get;
		}

		public ScriptBufferPlus ( ScriptComponent component , int ObjectID , bool IsInput , PipelineBuffer BufferToUse , OutputNameMap OutputMap )
			: base( BufferToUse , component.GetColumnIndexes( ObjectID ) , OutputMap )
		{
			// An input buffer also carries the columns of its synchronous outputs, so it needs the
			// combined mapping.
			if ( IsInput )
			{
				// Map column usage type
				ColumnUsageTypes = AssignUsageTypes( component , ObjectID );
			}
			else
			{
				IDTSOutput100 output = component.ComponentMetaData.OutputCollection.GetObjectByID( ObjectID );

				// Map column usage type
				ColumnUsageTypes = AssignUsageTypes( output );
			}
		}

		public void SetNull ( int ColumnIndex )
		{
			base.SetNull( ColumnUsageTypes[ ColumnIndex ] );
		}

		public bool IsNull ( int ColumnIndex )
		{
			return base.IsNull( ColumnUsageTypes[ ColumnIndex ] );
		}

		/// <summary>
		/// A logical position whose column was not found maps to -1.
		/// </summary>
		protected object this[ int ColumnIndex ]
		{
			get
			{
				return GetValue( ColumnUsageTypes[ ColumnIndex ] );
			}

			set
			{
				SetValue( ColumnUsageTypes[ ColumnIndex ] , value );
			}
		}
	
		public PipelineBuffer Buffer
		{
			get
			{
				return base.Buffer;
			}
		}

		// Assign usage types
		int[] AssignUsageTypes ( ScriptComponent component , int inputId )
		{
			// Example: with three input columns, "B" at index 2, and StaticInputColumns {"A","B"},
			// entry 1 becomes 2. A synchronous output with two columns, "C" second, and
			// StaticOutputColumns {"C"} sets entry 2 to 3 + 1 = 4.
			int[] assignedUsageTypes = new int[ StaticInputColumns.Length + StaticOutputColumns.Length ];

			// Mark all as unmapped
			for ( int x = 0; x < assignedUsageTypes.Length; x++ )
			{
				assignedUsageTypes[ x ] = -1;
			}

			// Map column usage type
			IDTSInput100 input = component.ComponentMetaData.InputCollection.GetObjectByID( inputId );
			int inputColumnCount = input.InputColumnCollection.Count;
			for ( int x = 0; x < inputColumnCount; x++ )
			{
				IDTSInputColumn100 column = input.InputColumnCollection[ x ];

				// Skip ignored columns
				if ( column.UsageType != DTSUsageType.UT_IGNORED )
				{
					// If two columns share a listed name, the later column's index overwrites the
					// earlier one.
					int i = Array.FindIndex( StaticInputColumns , h => h == column.Name );
					if ( i != -1 )
					{
						// Store it
						assignedUsageTypes[ i ] = x;
					}
				}
			}

			// Add output columns to the same buffer
			int outputOffset = inputColumnCount;
			foreach ( IDTSOutput100 output in component.ComponentMetaData.OutputCollection )
			{
				// Only synchronous outputs of this input
				if ( output.SynchronousInputID == inputId )
				{
					int outputColumnCount = output.OutputColumnCollection.Count;
					for ( int x = 0; x < outputColumnCount; x++ )
					{
						IDTSOutputColumn100 column = output.OutputColumnCollection[ x ];
				
						int i = Array.FindIndex( StaticOutputColumns , n => n == column.Name );
						if ( i != -1 )
						{
							// Store it
							assignedUsageTypes[ StaticInputColumns.Length + i ] = outputOffset + x;
						}
					}
					outputOffset += outputColumnCount;
				}
			}

			return assignedUsageTypes;
		}

		int[] AssignUsageTypes ( IDTSOutput100 output )
		{
			int outputColumnCount = output.OutputColumnCollection.Count;
			// Sized by the static output columns and indexed by their position; unmatched entries
			// stay -1.
			int[] assignedUsageTypes = new int[ StaticOutputColumns.Length ];
			for ( int x = 0; x < assignedUsageTypes.Length; x++ )
			{
				assignedUsageTypes[ x ] = -1;
			}
			for ( int x = 0; x < outputColumnCount; x++ )
			{
				IDTSOutputColumn100 column = output.OutputColumnCollection[ x ];
				int i = Array.FindIndex( StaticOutputColumns , n => n == column.Name );
				if ( i != -1 )
				{
					assignedUsageTypes[ i ] = x;
				}
			}

			return assignedUsageTypes;
		}

		/// <summary>
		/// Filled once in the constructor.
		/// </summary>
		int[] ColumnUsageTypes = null;
	}
}
