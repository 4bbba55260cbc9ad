/*
 * Declares the destination component for the data-flow pipeline, the names of its custom
 * properties, connection and error columns, and the state fields. The other partial-class files
 * share this state across design time, PreExecute, the processing thread and PostExecute. Typed
 * accessors read the custom properties through the helper.
 */
using System;
using System.Collections;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// For more information on how to develop destination components see:
	/// [ms-help://MS.SQLCC.v9/MS.SQLSVR.v9.en/dtdesign9/html/aa8cc569-2f06-492e-a39a-bdc8becaef8a.htm]
	/// </summary>
	[Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter,
		IconResource = "Sage.Destination.Icon.ico", 
		LocalizationType = typeof(Res.SageDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.SageDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public partial class SageDestination : PipelineComponent
	{
		#region Internal

		/// <summary>
		/// Names under which ProvideComponentProperties creates the properties, connection and
		/// error columns, and under which the rest of the class looks them up.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject        = "ComponentObject";
			public const string SageConnection         = "SAGE";
			public const string Action                 = "Action";
			public const string BatchSize              = "BatchSize";
			public const string Entity                 = "DestinationEntity";
			public const string ErrorCode              = "ErrorCode";
			public const string ErrorDescription       = "ErrorDescription";
			public const string ErrorId                = "Id";
		}

		#endregion

		#region Types

		/// <summary>
		/// Stored in the Action custom property. It selects which columns ReinitializeMetaData
		/// exposes, which entity list GetTables loads, and whether a batch is created, updated or
		/// deleted.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update = 1,
			Delete = 2
		}

		#endregion

		#region Members

		private ComponentHelper m_helper;
		private WelreRio.Sage.IConnection m_connection;
		private ArrayList m_tables;
		/// <summary>
		/// Input processors keyed by input ID, built in PreExecute.
		/// </summary>
		private Hashtable m_procs;
		/// <summary>
		/// Maps an input column's lineage ID to its buffer column index, used when copying input
		/// rows to the error output.
		/// </summary>
		private Hashtable m_inputIdx;
		/// <summary>
		/// Maps an error-output column name to its buffer index.
		/// </summary>
		private Hashtable m_errorIdx;
		private System.Threading.Thread m_procThread;
		/// <summary>
		/// Set by the processing thread on failure; PostExecute rethrows it wrapped.
		/// </summary>
		private Exception m_procException;
		/// <summary>
		/// Stays null unless the error output is attached when PrimeOutput runs.
		/// </summary>
		private PipelineBuffer m_errorBuffer;
		/// <summary>
		/// Cache key for m_tables; it starts empty, so the first GetTables call always loads.
		/// </summary>
		private string m_prevTablesID = string.Empty;

		#endregion

		#region Cons/Decons

		public SageDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		#endregion
		
		#region Static
		
		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.SageDestination.Description;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.SageDestination.DisplayName;
			}
		}

		#endregion

		#region Props

		internal ActionTypes Action
		{
			get
			{
				// Unboxes the stored value; the property is created holding ActionTypes.Create.
				return (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
			}
		}

		internal int BatchSize
		{
			get
			{
				// Created with a default of 200 rows per batch.
				return (int)m_helper.GetProperty(Consts.BatchSize).Value;
			}
		}

		internal string Entity
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.Entity);
			}
		}

		#endregion
	}
}
