/*
 * Provides the design-time editor for a script data flow component. EditImpl attaches a
 * ScriptDesignProvider to the hosted ScriptComponentHostPlus, builds a ScriptComponentForm and has
 * AddPagesToForm fill it with mapping, input-column, column-property, script and connection pages
 * before showing it as a dialog. AddPagesToForm wraps the component metadata in a
 * ComponentMetadataWrapper and swaps the wrapper into the pipeline properties object. It keeps the
 * replaced metadata in m_origComponentMetadata so EditImpl can swap it back once the dialog
 * closes. While the script is linked, the wrapper's handler refuses connection changes and input
 * or output renames. The page event handlers read and change inputs, input columns and
 * external-metadata mappings through the design-time component.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Management.UI;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Every page event handler below clears the previous error first and hands any exception to
	/// ReportError instead of letting it reach the page.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ScriptComponentUI : BaseComponentUI
	{
		/// <summary>
		/// Runs the type initializer of every type in this assembly the first time
		/// ScriptComponentUI is used; RunClassConstructor does nothing for a type whose initializer
		/// has already run.
		/// </summary>
		static ScriptComponentUI()
		{
			// Force .NET to initialize everything in the code
			Type[] componentTypes = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
			foreach ( Type componentType in componentTypes )
			{
				RuntimeHelpers.RunClassConstructor( componentType.TypeHandle );
			}
		}

		/// <summary>
		/// Pages appear in the order they are added: mapping, input columns, input and output
		/// properties, script, connections. An exception part way through is reported, not thrown,
		/// so the form can be left with only some of its pages.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			this.ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.ScriptComponentPlus.Title;
				form.Description = Res.ScriptComponentPlus.DescriptionUI;

				// Writes made through the wrapper raise Handler first, so
				// componentMetadata_Handler can reject them before they reach the component.
				ComponentMetadataWrapper metaData = new ComponentMetadataWrapper( this.ComponentMetadata );

				metaData.Handler += new ComponentMetadataWrapper.ExternalHandler( this.componentMetadata_Handler );

				// Saves the metadata that the pipeline properties object held before the swap;
				// EditImpl hands this value back to _PatchComponentMetadata when the dialog
				// closes.
				m_origComponentMetadata = this._PatchComponentMetadata( metaData );

				this._AddMappingPage( form );

				this._AddInputColumnsPage( form );

				// The column properties page edits through the wrapper, so input and output
				// renames made here pass through componentMetadata_Handler.
				DataFlowColumnPropertiesPageEx columnPropsPage = new DataFlowColumnPropertiesPageEx();

				columnPropsPage.Init( metaData, this.DesigntimeComponent, this.ServiceProvider );

				columnPropsPage.TreeView.EnableSynchronousInputID = true;
				columnPropsPage.DtsDesignMode = this.DesignMode;
				columnPropsPage.ServiceProvider = this.ServiceProvider;
				columnPropsPage.Description = Res.ScriptComponentPlus.ColumnPropertiesPageDescription;

				form.AddPage( Res.ScriptComponentPlus.InputOutputPageName, columnPropsPage );

				DataFlowComponentPropertiesPage propertiesPage = new DataFlowComponentPropertiesPage();

				// The script page edits the pipeline properties object, which now points at the
				// wrapped metadata.
				propertiesPage.SelectedObject = this.GetPipelinePropertiesWrapper();

				// Opening and closing the script editor both go through m_scriptProvider, which
				// EditImpl sets before this method runs.
				propertiesPage.DesignScript += new DesignScriptEventHandler( this.propPage_DesignScript );
				propertiesPage.CloseScript += new CloseScriptEventHandler( this.propPage_CloseScript );

				form.AddPage( Res.ScriptComponentPlus.ScriptPageName, propertiesPage );

				DataFlowComponentConnectionsPage connectionsPage = new DataFlowComponentConnectionsPage();

				// The connections page also receives the wrapper, so connection adds, removes and
				// renames are checked by componentMetadata_Handler.
				connectionsPage.Initialize(
					this.ServiceProvider,
					this.Connections,
					metaData );

				form.AddPage( Res.ScriptComponentPlus.ConnectionsPageName, connectionsPage );

				// f1 keywords
				form.AssociateF1Keyword( columnPropsPage, "sql9.dts.designer.scriptcomponent.columnproperties.f1" );
				form.AssociateF1Keyword( propertiesPage, "sql9.dts.designer.scriptcomponent.script.f1" );
				form.AssociateF1Keyword( connectionsPage, "sql9.dts.designer.scriptcomponent.connections.f1" );

				// following call actually initializes all pages, should be called last
				base.AddPagesToForm( form );
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Returns true only when the dialog closes with OK; returns false when CanEditComponent
		/// refuses or the dialog is cancelled.
		/// </summary>
		protected override bool EditImpl(IWin32Window parentControl)
		{
			IDTSManagedComponent90 managedComponent = this.DesigntimeComponent as IDTSManagedComponent90;

			if ( managedComponent != null )
			{
				ScriptComponentHostPlus hostComponent = managedComponent.InnerObject as ScriptComponentHostPlus;

				// A new provider is built on every edit around the component's inner host object
				// and given to the host, and the form and script pages then use this provider.
				m_scriptProvider = new ScriptDesignProvider( hostComponent );

				// Set code provider. Script Component host calls this on configure / reinit / new/ validate in order to
				// obtain and handle the source code
				hostComponent.CodeProvider = m_scriptProvider;
			}

			bool canEdit = CanEditComponent();

			if ( canEdit )
			{
				using ( ScriptComponentForm form = new ScriptComponentForm( this, m_scriptProvider.Component ) )
				{
					form.Icon = PipelineUtils.GetComponentIcon( this.ComponentMetadata, this.ServiceProvider );

					// The try begins just before AddPagesToForm because that call swaps the
					// wrapper in. The finally restores m_origComponentMetadata whether the dialog
					// returns OK, is cancelled or throws.
					try
					{
						this.AddPagesToForm( form );

						DialogResult result = DesignUtils.ShowDialog( form, parentControl, this.ServiceProvider );

						if ( result != DialogResult.OK )
						{
							return false;
						}
					}
					finally
					{
						// need to revert component metadata to original state
						this._PatchComponentMetadata( m_origComponentMetadata );
					}

					// component modified, clears flag
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Has two paths. On paste, the pasted component gets a code provider and a new
		/// VsaProjectName. Otherwise the user picks the script type, and the inputs or outputs are
		/// trimmed to match.
		/// </summary>
		protected override void OnComponentAdded()
		{
			base.OnComponentAdded();

			if ( UtilsUI.IsPasteActive( this.ServiceProvider ) )
			{
				// Builds a separate design-time instance so its inner ScriptComponentHostPlus can
				// be reached; the property is written through that instance.
				IDTSDesigntimeComponent90 cachedComponent = this.ComponentMetadata.Instantiate();
				IDTSManagedComponent90 mComponent = cachedComponent as IDTSManagedComponent90;

				if( cachedComponent != null && mComponent != null)
				{
					ScriptComponentHostPlus sc = mComponent.InnerObject as ScriptComponentHostPlus;

					if ( sc != null )
					{
						sc.CodeProvider = new ScriptDesignProvider( sc );

						// Obtains a project name from the host's GetUniqueVsaProjectName and
						// stores it in the VsaProjectName property.
						string vsaProjectName = ( (ScriptComponentHost)sc ).GetUniqueVsaProjectName();

						cachedComponent.SetComponentProperty( "VsaProjectName", vsaProjectName );
					}
				}
			}
			else
			{
				// Loads SelectScriptTypeForm by reflection from the DataFlowUI assembly and takes
				// its public parameterless constructor.
				ConstructorInfo ci = Type.GetType( "Microsoft.DataTransformationServices.DataFlowUI.SelectScriptTypeForm, Microsoft.DatatransformationServices.DataFlowUI" ).GetConstructor(
					BindingFlags.Instance | BindingFlags.Public,
					null,
					new Type[ 0 ],
					null );

				DtsForm typeForm = (DtsForm)ci.Invoke( new object[ 0 ] );

				// The dialog result is not checked; ComponentType is read however the dialog was
				// closed.
				typeForm.ShowDialog();

				int type = (int)UtilsUI.GetProperty( typeForm, "ComponentType" );

				// Type 0 removes inputs from the front of the collection and sets the first
				// output's SynchronousInputID to 0 so that output no longer follows an input. Type
				// 1 removes outputs from the front. Any other value leaves both collections as
				// they are.
				if ( type == 0 )
				{
					for ( int i = 0; i < this.ComponentMetadata.InputCollection.Count; i++ )
					{
						this.ComponentMetadata.InputCollection.RemoveObjectByIndex( 0 );
					}

					this.ComponentMetadata.OutputCollection[0].SynchronousInputID = 0;
				}
				else if ( type == 1 )
				{
					for ( int i = 0; i < this.ComponentMetadata.OutputCollection.Count; i++ )
					{
						this.ComponentMetadata.OutputCollection.RemoveObjectByIndex( 0 );
					}
				}
			}
		}

		/// <summary>
		/// Returns the input names in collection order, for example two inputs give an array of two
		/// names. Null metadata or no inputs gives an empty array.
		/// </summary>
		internal static string[] GetInputNames(IDTSComponentMetaData90 componentMetadata)
		{
			if ( componentMetadata == null )
			{
				return new string[ 0 ];
			}

			IDTSInputCollection90 inputCol = componentMetadata.InputCollection;

			int count = inputCol.Count;

			if ( inputCol.Count == 0 )
			{
				return new string[ 0 ];
			}

			string[] names = new string[ count ];

			for ( int index = 0; index < count; index++ )
			{
				names[ index ] = inputCol[index].Name;
			}

			return names;
		}

		/// <summary>
		/// The form must be a ScriptComponentForm, or the cast throws InvalidCastException. The
		/// page pairs the first input's external metadata columns with the available virtual input
		/// columns, and each map or unmap goes straight to the component through the handlers.
		/// </summary>
		private void _AddMappingPage(DataFlowComponentForm form)
		{
			ScriptComponentForm useForm = (ScriptComponentForm)form;

			DataFlowDestinationMappingPage page = new DataFlowDestinationMappingPage();

			page.GetExternalColumns += new GetColumnsEventHandler( this.mappingPage_GetExternalColumns );
			page.GetInternalColumns += new GetColumnsEventHandler( this.page_GetAvailableInputColumns );
			page.GetMappedColumns += new GetMappedColumnsEventHandler( this.page_GetMappedColumns );

			page.MapColumns += new MapColumnsEventHandler( this.mappingPage_MapColumns );
			page.UnmapColumns += new UnmapColumnsEventHandler( this.mappingPage_UnmapColumns );
			page.CanMapColumns += new CanMapColumnsEventHandler( this.mappingPage_CanMapColumns );

			page.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler( this.GridColumnTooltipDataNeeded );
			page.SavePageState += new SavePageStateEventHandler( this.mappingPage_SavePageState );

			useForm.AddMappingPage( page );
		}

		/// <summary>
		/// Only input 0 is read. With no inputs args.Columns is left untouched. Each DataFlowObject
		/// is tagged with its external column so MapColumns and CanMapColumns can recognise it.
		/// </summary>
		private void mappingPage_GetExternalColumns(object sender, GetColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				IDTSInput90 input = this.GetInputByIndex( 0 );

				int extMetaDataColCount = input.ExternalMetadataColumnCollection.Count;

				args.Columns = new DataFlowObject[ extMetaDataColCount ];

				for ( int index = 0; index < extMetaDataColCount; index++ )
				{
					IDTSExternalMetadataColumn90 extMetaCol = input.ExternalMetadataColumnCollection[index];

					args.Columns[index] = new DataFlowObject( extMetaCol.Name, extMetaCol );
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Maps an external metadata column to an input column of input 0. The source tag must be
		/// an external column and the destination tag a virtual column. Returns false with no
		/// inputs, with other tag types or on an exception.
		/// </summary>
		bool mappingPage_MapColumns(object sender, MapColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return false;
				}

				IDTSInput90 input = this.GetInputByIndex( 0 );

				if ( args.SourceColumn.Tag is IDTSExternalMetadataColumn90 &&
					args.DestinationColumn.Tag is IDTSVirtualInputColumn90 )
				{
					IDTSExternalMetadataColumn90 extMetaCol = args.SourceColumn.Tag as IDTSExternalMetadataColumn90;
					IDTSVirtualInputColumn90 virtualCol = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;

					IDTSInputColumn90 inputCol = null;

					// An ignored virtual column has no input column yet, so it is first used
					// read-only, which creates one to map.
					if ( virtualCol.UsageType == DTSUsageType.UT_IGNORED )
					{
						// not usable yet, first use the column
						inputCol = this.UseInputColumn( args.DestinationColumn, DTSUsageType.UT_READONLY );
					}
					else
					{
						inputCol = this.GetInputColumnByLineageId( virtualCol.LineageID, input );
					}

					if ( inputCol != null )
					{
						this.DesigntimeComponent.MapInputColumn( input.ID, inputCol.ID, extMetaCol.ID );
					}

					// Returns true once the tags match, even when no input column was found and
					// nothing was mapped.
					return true;
				}

				return false;
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
				return false;
			}
		}

		/// <summary>
		/// Unmaps in two steps. It first sets the input column's external metadata ID to 0, while
		/// the input column can still be found by lineage ID, and then marks the virtual column
		/// ignored.
		/// </summary>
		void mappingPage_UnmapColumns(object sender, MapColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				IDTSInput90 input = this.GetInputByIndex( 0 );

				if ( args.DestinationColumn.Tag is IDTSVirtualInputColumn90 )
				{
					IDTSVirtualInputColumn90 virtualCol = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;

					IDTSInputColumn90 inputCol = this.GetInputColumnByLineageId( virtualCol.LineageID, input );

					if ( inputCol != null )
					{
						this.DesigntimeComponent.MapInputColumn( input.ID, inputCol.ID, 0 );
					}

					this.UseInputColumn( args.DestinationColumn, DTSUsageType.UT_IGNORED );
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Uses the same tag test as mappingPage_MapColumns, so a pair accepted here reaches the
		/// mapping branch there.
		/// </summary>
		bool mappingPage_CanMapColumns(object sender, MapColumnsEventArgs args)
		{
			return args.SourceColumn.Tag is IDTSExternalMetadataColumn90 &&
				args.DestinationColumn.Tag is IDTSVirtualInputColumn90;
		}

		/// <summary>
		/// Map and unmap write to the component as they happen; this handler does nothing and
		/// reports success.
		/// </summary>
		private bool mappingPage_SavePageState(object sender, EventArgs args)
		{
			return true;
		}

		private void _AddInputColumnsPage(DataFlowComponentForm form)
		{
			DataFlowUsageTypePage page = new DataFlowUsageTypePage();

			// The page chooses an input by its position in this array, and that position arrives
			// in the handlers as args.Index, args.InputIndex or args.OutputIndex.
			page.InputNames = GetInputNames( this.ComponentMetadata );

			page.GetAvailableInputColumns += new GetColumnsEventHandler( this.page_GetAvailableInputColumns );
			page.GetOutputColumns += new GetColumnsEventHandler( this.columnsPage_GetOutputColumns );
			page.GetMappedColumns += new GetMappedColumnsEventHandler( this.page_GetMappedColumns );

			page.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler( this.columnsPage_ChangeOutputColumnName );
			page.UseInputColumn += new UseInputColumnEventHandler( this.columnsPage_UseInputColumn );
			page.GetUsageType += new GetUsageTypeEventHandler( this.columnsPage_GetUsageType );
			page.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler( this.columnsPage_CreateAndMapOutputColumn );

			page.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler( this.GridColumnTooltipDataNeeded );

			form.AddPage( Res.ScriptComponentPlus.InputColumnsPageName, page );

			form.AssociateF1Keyword( page, "sql9.dts.designer.scriptcomponent.inputcolumn.f1" );
		}

		/// <summary>
		/// Only acts when the tag is an input column; any other tag is ignored without an error.
		/// </summary>
		private void columnsPage_ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( args.DataFlowColumn.Tag is IDTSInputColumn90 )
				{
					IDTSInputColumn90 inputCol = args.DataFlowColumn.Tag as IDTSInputColumn90;

					// Changing output column name. however this should be reflected as input column change becasue one to one mapping required
					inputCol.Name = args.NewName;
					return;
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Uses args.OutputIndex as an input index. If the virtual column already has an input
		/// column, that column is renamed to NewName and returned. Otherwise the result is an
		/// untagged object carrying NewName, and no column is created here.
		/// </summary>
		private void columnsPage_CreateAndMapOutputColumn(object sender, CreateAndMapOutputColumnEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				if ( args.DataFlowColumn.Tag is IDTSVirtualInputColumn90 )
				{
					IDTSInput90 input = this.GetInputByIndex( args.OutputIndex );

					IDTSVirtualInputColumn90 virtualCol = args.DataFlowColumn.Tag as IDTSVirtualInputColumn90;

					// Check if col already is
					IDTSInputColumn90 inputCol = this.GetInputColumnByLineageId( virtualCol.LineageID, input );

					if ( inputCol != null )
					{
						if ( inputCol.Name != args.NewName )
						{
							inputCol.Name = args.NewName;
						}

						args.OutputColumn = new DataFlowObject( inputCol.Name, inputCol );
						return;
					}
					else
					{
						args.OutputColumn = new DataFlowObject( args.NewName );
					}
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// args.Index picks the input; with no inputs args.Columns is left untouched.
		/// </summary>
		private void page_GetAvailableInputColumns(object sender, GetColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count > 0 )
				{
					IDTSInput90 input = this.GetInputByIndex( args.Index );

					args.Columns = this.GetAvailableInputColumns( input.ID );
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Fills MappedColumns so that it runs parallel to SourceColumns. A source tagged with an
		/// input column is used directly. A source tagged with an external column is looked up by
		/// external ID. Example: sources with external IDs 7 and 9 and one input column mapped to 7
		/// with lineage 42 give the virtual column for lineage 42, then an empty object.
		/// </summary>
		private void page_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				IDTSInput90 input = this.GetInputByIndex( args.InputIndex );

				args.MappedColumns = new DataFlowObject[ args.SourceColumns.Length ];
				// Keys are external metadata column IDs and values are the input columns mapped to
				// them; a later input column with the same key replaces an earlier one.
				Hashtable mappedColTable = new Hashtable();

				foreach ( IDTSInputColumn90 inputCol in input.InputColumnCollection )
				{
					mappedColTable[inputCol.ExternalMetadataColumnID] = inputCol;
				}

				for ( int index = 0; index < args.SourceColumns.Length; index++ )
				{
					DataFlowObject dtsObj = args.SourceColumns[index];

					IDTSInputColumn90 inputCol = dtsObj.Tag as IDTSInputColumn90;

					IDTSExternalMetadataColumn90 extCol = dtsObj.Tag as IDTSExternalMetadataColumn90;

					if ( inputCol == null && extCol != null &&
						mappedColTable.Contains( extCol.ID ) )
					{
						inputCol = (IDTSInputColumn90)mappedColTable[extCol.ID];
					}

					if ( inputCol != null )
					{
						args.MappedColumns[index] = this.GetVirtualInputDataFlowColumn( input.ID, inputCol.LineageID );
					}
					else
					{
						args.MappedColumns[index] = new DataFlowObject();
					}
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// The output side of the page shows the chosen input's own columns, so renaming there
		/// renames input columns.
		/// </summary>
		private void columnsPage_GetOutputColumns(object sender, GetColumnsEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count > 0 )
				{
					IDTSInput90 input = this.GetInputByIndex( args.Index );

					args.Columns = this.GetInputColumnInfos( input );
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Converts DTSUsageType to the page's enum; any other usage value leaves args.UsageType
		/// unchanged.
		/// </summary>
		private void columnsPage_GetUsageType(object sender, UseInputColumnEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( args.DataFlowColumn.Tag is IDTSVirtualInputColumn90 )
				{
					IDTSVirtualInputColumn90 virtualCol = args.DataFlowColumn.Tag as IDTSVirtualInputColumn90;

					switch ( virtualCol.UsageType )
					{
						case DTSUsageType.UT_IGNORED:
							args.UsageType = UsageTypeEnum.UsageIgnored;
							break;
						case DTSUsageType.UT_READONLY:
							args.UsageType = UsageTypeEnum.UsageReadOnly;
							break;
						case DTSUsageType.UT_READWRITE:
							args.UsageType = UsageTypeEnum.UsageReadWrite;
							break;
					}
					return;
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		private void columnsPage_UseInputColumn(object sender, UseInputColumnEventArgs args)
		{
			this.ClearError();

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				IDTSInput90 input = this.GetInputByIndex( args.InputIndex );

				// Default UsageType is ignored
				DTSUsageType usageType = DTSUsageType.UT_IGNORED;

				// Only ReadOnly and ReadWrite are converted; any other page value leaves the
				// column ignored.
				if ( args.UsageType == UsageTypeEnum.UsageReadOnly )
				{
					usageType = DTSUsageType.UT_READONLY;
				}
				else if ( args.UsageType == UsageTypeEnum.UsageReadWrite )
				{
					usageType = DTSUsageType.UT_READWRITE;
				}

				this.UseInputColumn( input, args.DataFlowColumn, usageType );
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}

		/// <summary>
		/// Returns true after the IDE closes. A null provider component throws inside the try, so
		/// the same catch wraps it as CouldNotCloseVsaIDE, reports it and returns false.
		/// </summary>
		private bool propPage_CloseScript(object sender, EventArgs args)
		{
			this.ClearError();

			try
			{
				if ( m_scriptProvider.Component != null )
				{
					// Close vsa
					m_scriptProvider.CloseIDE();
				}
				else
				{
					Exception throwEx = new ApplicationException( Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized );
					SqlExceptionMessageBox.SetHelpContext( throwEx, typeof( ScriptComponentUI ).FullName, "ComponentUINotPropertyInitialized" );
					throw throwEx;
				}
				return true;
			}
			catch ( Exception ex )
			{
				Exception throwEx = new ApplicationException( Res.ScriptComponentPlus.CouldNotCloseVsaIDE, ex );
				SqlExceptionMessageBox.SetHelpContext( throwEx, typeof( ScriptComponentUI ).FullName, "CouldNotCloseVsaIDE" );
				this.ReportError( throwEx );
				return false;
			}
		}

		/// <summary>
		/// Like propPage_CloseScript, any failure, including a null provider component, is wrapped
		/// as CouldNotShowVsaIDE and reported instead of thrown.
		/// </summary>
		private void propPage_DesignScript(object sender, EventArgs args)
		{
			this.ClearError();

			try
			{
				if ( m_scriptProvider.Component == null )
				{
					Exception throwEx = new ApplicationException( Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized );
					SqlExceptionMessageBox.SetHelpContext( throwEx, typeof( ScriptComponentUI ).FullName, "ScriptComponentUINotPropertyInitialized" );

					throw throwEx;
				}

				m_scriptProvider.ShowIDE();
			}
			catch ( Exception ex )
			{
				Exception throwEx = new ApplicationException( Res.ScriptComponentPlus.CouldNotShowVsaIDE, ex );
				SqlExceptionMessageBox.SetHelpContext( throwEx, typeof( ScriptComponentUI ).FullName, "CouldNotShowVsaIDE" );
				this.ReportError( throwEx );
			}
		}

		/// <summary>
		/// Reads the current metadata through the DtsComponentMetadata property and replaces the
		/// private dtsMetadata field by reflection. It returns the replaced metadata. A null
		/// argument changes nothing and returns null.
		/// </summary>
		private IDTSComponentMetaData90 _PatchComponentMetadata(IDTSComponentMetaData90 componentMetadata)
		{
			IDTSComponentMetaData90 origMetadata = null;

			if ( componentMetadata != null )
			{
				// Swap component metadata
				PipelineDesignTimeObject designTimeObject = (PipelineDesignTimeObject)this.GetPipelinePropertiesWrapper();

				origMetadata = (IDTSComponentMetaData90)UtilsUI.GetProperty( designTimeObject, "DtsComponentMetadata" );

				UtilsUI.SetField( designTimeObject, "dtsMetadata", componentMetadata );
			}

			return origMetadata;
		}

		/// <summary>
		/// Frame 1 is whatever called this handler directly, which is the wrapper member being
		/// used. The check depends on the wrapper raising Handler itself, with no helper method in
		/// between.
		/// </summary>
		bool componentMetadata_Handler(object wrapped, ComponentMetadataWrapper.WrapperEventArgs e)
		{
			StackTrace stack = new StackTrace();
			MethodBase methodBase = stack.GetFrame( 1 ).GetMethod();

			// Only a component with a non-empty ScriptLink is guarded; for it, connection NewAt,
			// RemoveObjectByIndex and renames, and input or output renames, throw
			// FailedModifyLinkedComponent. Every other call returns false.
			if ( !string.IsNullOrEmpty( m_scriptProvider.Component.ScriptLink ) )
			{
				string typeName = methodBase.DeclaringType.Name;
				string methodName = methodBase.Name;

				if ( ( ( typeName == "ConnectionCollectionWrapper" ) &&
					( methodName == "NewAt" || methodName == "RemoveObjectByIndex" || methodName == "set_Name" ) ) ||
					( ( typeName == "InputWrapper" ) &&
					( methodName == "set_Name" ) ) ||
					( ( typeName == "OutputWrapper" ) &&
					( methodName == "set_Name" ) ) )
				{
					throw new ApplicationException( Res.ScriptComponentPlus.FailedModifyLinkedComponent );
				}
			}
			return false;
		}

		/// <summary>
		/// Set by EditImpl and read by the script page handlers and componentMetadata_Handler.
		/// </summary>
		ScriptDesignProvider m_scriptProvider;
		/// <summary>
		/// Holds the metadata that _PatchComponentMetadata replaced; EditImpl restores it when the
		/// dialog closes.
		/// </summary>
		IDTSComponentMetaData90 m_origComponentMetadata = null;
	}

}
