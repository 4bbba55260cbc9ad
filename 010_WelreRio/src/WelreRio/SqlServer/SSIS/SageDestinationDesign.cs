using System;
using System.Collections;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	partial class SageDestination : PipelineComponent
	{
		#region Callbacks

		/// <summary>
		/// Runs every time the component is loaded. It points ComponentObject back at this instance
		/// and reassigns the Action and Entity editors. A licence failure arrives as
		/// ApplicationException and stops loading, while any other exception here is ignored.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			try
			{
				// Check for necessary license.
				m_helper.CheckLicense();

				IDTSCustomProperty90 prop = null;

				prop = m_helper.GetProperty(Consts.ComponentObject);
				prop.Value = this;

				prop = m_helper.GetProperty(Consts.Action);
				prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

				prop = m_helper.GetProperty(Consts.Entity);
				prop.TypeConverter = Utils.GetTableEditor();
			}
			catch (System.ApplicationException appe)
			{
				// This is unique case when component is not licensed.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { appe.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception) 
			{
			}
		}

		/// <summary>
		/// Builds the per-run state before any buffer arrives: column indexes, one InputProcessor
		/// per input keyed by input ID, child links, the error column map, and the writer thread.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			Hashtable inputtableNamesColumnNames = m_helper.GetInputColumnsIndex();

			// Create input columns lineage to buffer column index mapping.
			m_inputIdx = new Hashtable();
			foreach(IDTSInputColumn90 inputCol in input.InputColumnCollection)
			{
				// Only columns of input 0, the primary input, are mapped. Error rows are always
				// copied from primary-input rows.
				m_inputIdx[inputCol.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, inputCol.LineageID);
			}

			// Create input processors for each input.
			m_procs = new Hashtable();
			foreach(DictionaryEntry de in inputtableNamesColumnNames)
			{
				IDTSInput90 newInput = ComponentMetaData.InputCollection[de.Key];
				Hashtable nameIndexCollection = (Hashtable)de.Value;

				// Input names use underscores where entity names use dots, so an input named A_B
				// is written to entity A.B.
				string tableName = newInput.Name.Replace("_", ".");
				InputProcessor proc = new InputProcessor(m_connection.GetEntity(tableName));
				proc.SetColumns(nameIndexCollection);

				m_procs[newInput.ID] = proc;
			}

			// Setup child references.
			CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);
			
			// Setup error output.
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			// Keyed by column name, and read by _HandleResult and _ProcessBuffers on the writer
			// thread.
			m_errorIdx = new Hashtable();
			foreach(IDTSOutputColumn90 col in output.OutputColumnCollection)
			{
				m_errorIdx[col.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, col.Name);
			}

			// Run input processor threads.
			m_procThread = new System.Threading.Thread(new System.Threading.ThreadStart(_ProcessBuffers));
			// The writer runs while the pipeline keeps calling ProcessInput, which hands each
			// buffer over through QueueBuffer. Its exceptions cannot cross threads, so they are
			// kept in m_procException for PostExecute.
			m_procThread.Start();
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Per-run state is dropped here and rebuilt by PreExecute.
			m_procs = null;
			m_inputIdx = null;
			m_errorIdx = null;
			m_errorBuffer = null;

			// Report failure of the processing thread.
			if(m_procException != null)
				throw new Exception("Processor Exception", m_procException);
		}

		public override void ProcessInput(
			int inputID,
			PipelineBuffer buffer)
		{
			try
			{
				InputProcessor proc = (InputProcessor)m_procs[inputID];
				proc.QueueBuffer(ComponentMetaData, buffer);
				uint rowCount = (uint)buffer.RowCount;

				// Take primary input because this is the only possible spot 
				// where Execute calls back which might attempt to close the component.
				IDTSInput90 primInput = ComponentMetaData.InputCollection[0];
				proc = (InputProcessor)m_procs[primInput.ID];

				// Only the primary processor decides when to join. This blocks the pipeline thread
				// until the writer has sent its last batch and closed the error rowset.
				if(proc.HasFinished())
					m_procThread.Join();
			
				ComponentMetaData.IncrementPipelinePerfCounter(103, rowCount);
			}
			catch (System.Exception ex)
			{
				// Any failure is reported with its message, then rethrown as an HRESULT so the
				// pipeline fails this component.
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				ErrorSupport.FireErrorWithArgs(
					-1071607559,
					out cancel,
					new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		public override void PrimeOutput(
			int outputs, 
			int[] outputIDs,
			PipelineBuffer[] buffers)
		{
			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
			// With no path on the error output, m_errorBuffer stays null and rejected rows are not
			// copied anywhere.
			if(output.IsAttached)
			{
				m_errorBuffer = buffers[0];
			}
		}

		public override DTSValidationStatus Validate()
		{
			// If no connection created so far, we can't do anything
			// because all user entered properties and metadata depend 
			// on the availability of connection to the esternal data source.
			// This is a special case of initial data flow creation where
			// design-time Validate() is not called because of missing connection.
			if(m_connection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
			{
				return DTSValidationStatus.VS_ISBROKEN;
			}

			DTSValidationStatus status = base.Validate();
			if(status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}

			bool cancel;
			// The only output this component has is the error output.
			if(ComponentMetaData.OutputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int hasError = -1;
			int index = -1;
			if(!GetErrorOutputInfo(ref hasError, ref index))
			{
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// A missing entity is reported as needing new metadata rather than as corrupt.
			if(string.IsNullOrEmpty(Entity))
			{
				ErrorSupport.FireError(-1071636414, out cancel);
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
				
			return status = CompositeUtils.DestinationValidate(this);
		}

		public override void AcquireConnections(object transaction)
		{
			// Cleared first so that a failure below leaves no connection. Validate and
			// ReinitializeMetaData read null as "not connected".
			m_connection = null;
			
			IDTSRuntimeConnection90 runtimeConnection = null;

			// Get the runtime connection.
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
			}
			catch(Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.SageConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			// Get the connection manager.
			IDTSConnectionManager90 connmanager = runtimeConnection.ConnectionManager;

			// Connection manager may be null if the connection is not available anymore.
			// This is a work around to get past the product bug where incorrectly the component
			// is revalidated during execution.
			if(connmanager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// Acquire a connection from the connection manager.
				m_connection = (WelreRio.Sage.IConnection)connmanager.AcquireConnection(null);

				// The connection stays open until ReleaseConnections closes it.
				m_connection.Connect();
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1071611876);
			}
		}

		public override void ReleaseConnections()
		{
			// Release SAGE connection.
			if(m_connection != null)
			{
				m_connection.Close();
				m_connection = null;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Start from a clean component.
			RemoveAllInputsOutputsAndCustomProperties();

			ComponentMetaData.ValidateExternalMetadata = true;
			ComponentMetaData.UsesDispositions = true;
			ComponentMetaData.Description = Res.SageDestination.Description;
			ComponentMetaData.ContactInfo = string.Concat(
				ComponentMetaData.Description,
				"; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
				0.ToString());

			// SAGE connection.
			IDTSRuntimeConnection90 conn = ComponentMetaData.RuntimeConnectionCollection.New();
			conn.Name = Consts.SageConnection;
			conn.Description = Res.SageDestination.ConnectionDescription;

			// Custom properties.
			IDTSCustomProperty90 prop = null;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.ComponentObject;
			// Holds the live component instance. It is not persisted usefully, so Initialize sets
			// it again on every load.
			prop.Value = this;
			prop.TypeConverter = "NOTBROWSABLE";
			prop.Description = Res.SageDestination.Description;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Action;
			prop.Value = ActionTypes.Create;
			prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			prop.Description = Res.SageDestination.ActionDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.BatchSize;
			// Default batch of 200 rows. Each batch is a single Create, Update or Delete call.
			prop.Value = 200;
			prop.Description = Res.SageDestination.BatchSizeDescription;

			prop = ComponentMetaData.CustomPropertyCollection.New();
			prop.Name = Consts.Entity;
			prop.Value = string.Empty;
			prop.TypeConverter = Utils.GetTableEditor();
			prop.Description = Res.SageDestination.EntityDescription;

			// Error output.
			AddErrorOutput(Res.SageDestination.ErrorOutput, 0, 0);

			IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

			IDTSOutputColumn90 idCol = output.OutputColumnCollection.New();
			idCol.Name = Consts.ErrorId;
			idCol.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);

			IDTSOutputColumn90 descCol = output.OutputColumnCollection.New();
			descCol.Name = Consts.ErrorDescription;
			descCol.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
		}

		/// <summary>
		/// Rebuilds every input from the entity list of the chosen composite. The first entity
		/// listed becomes input 0, which runtime treats as the primary input. A live connection and
		/// a non-empty Entity are required.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			// Forget about input
			base.ReinitializeMetaData();

			bool cancel;

			// 1. Check inputs

			if(string.IsNullOrEmpty(Entity))
			{
				ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, new object[] { Consts.Entity, ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607640);
			}

			if(m_connection == null)
				throw new Exception(Res.Common.NoConnectionForMetadata);

			string[] entities = m_connection.GetCompositeEntityList(Entity);

			// 2. Detach path(s)

			// Inputs cannot be deleted if there is an attached path not only to the associated output
			// but also to any output of an upstream component
			CompositeUtils.OnInputPathDetached(ComponentMetaData);

			// 3. Remove inputs

			ComponentMetaData.InputCollection.RemoveAll();

			ActionTypes action = Action;

			// 4. Add inputs and columns

			// Construct new input hierarchy
			foreach(string entityName in entities)
			{
				WelreRio.Sage.IEntity entity = m_connection.GetEntity(entityName);

				// Delete works on whole records by key, so composite entities get no input of
				// their own.
				if(entity.IsComposite && action == ActionTypes.Delete)
				{
					continue;
				}

				WelreRio.Sage.IProperty[] properties = entity.GetProperties();

				// Sorting by name keeps the column order the same between refreshes.
				System.Array.Sort(
					properties,
					delegate(WelreRio.Sage.IProperty p1, WelreRio.Sage.IProperty p2)
					{
						return p1.Name.CompareTo(p2.Name);
					});

				IDTSInput90 input = ComponentMetaData.InputCollection.New();

				input.Name = Utils.GetObjectName(entityName);
				input.ExternalMetadataColumnCollection.IsUsed = true;
				// Marks the input as having side effects, so the data flow keeps the component
				// even with nothing downstream.
				input.HasSideEffects = true;
				// Composite inputs keep the default error disposition.
				if(!entity.IsComposite)
				{
					input.ErrorOrTruncationOperation = "Insert";
					input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
				}

				foreach(WelreRio.Sage.IProperty p in properties)
				{
					// Skip read-only porperties.
					string name = p.Name;

					switch(action)
					{
						case ActionTypes.Create:
						case ActionTypes.Update:

							if(p.IsReadOnly)
								continue;

							break;

						// A delete needs only the Key property. Every other property is left out.
						case ActionTypes.Delete:

							if(!p.Name.Equals("Key"))
								continue;
							
							break;
					}

					// Add input column to destination.
					IDTSExternalMetadataColumn90 inputCol = input.ExternalMetadataColumnCollection.New();
				
					inputCol.Name = name;
					// The entity's property type is cast straight to the SSIS DataType, so the two
					// must use the same numbering.
					inputCol.DataType = (DataType)p.PropertyType;
					inputCol.Length = p.Length;
					inputCol.Precision = p.Precision;
					inputCol.Scale = p.Scale;
					inputCol.CodePage = 0;
				}
			}

			// 5. Attach path(s)

			CompositeUtils.OnInputPathAttached(ComponentMetaData);
		}

		/// <summary>
		/// Only a path change on the primary input resynchronises the other inputs.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			// Synchronize the recordset column counts.
			IDTSInput90 primInput = ComponentMetaData.InputCollection[0];

			// Not primary input?
			if(inputID != primInput.ID)
				return;

			CompositeUtils.OnInputPathAttached(ComponentMetaData);
		}

		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			// Synchronize the recordset column counts.
			IDTSInput90 primInput = ComponentMetaData.InputCollection[0];

			// Not primary input?
			if(inputID != primInput.ID)
				return;

			CompositeUtils.OnInputPathDetached(ComponentMetaData);
		}

		#endregion
	}
}
