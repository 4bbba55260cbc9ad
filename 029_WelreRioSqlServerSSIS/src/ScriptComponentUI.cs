  /*
   * Builds and runs the editor dialog for a script data-flow component, and reacts when such a
   * component is added to a data flow. EditImpl creates a ScriptDesignProvider around the hosted
   * ScriptComponentHostPlus. AddPagesToForm then fills the form with mapping, input-column,
   * input/output, script and connection pages, whose events are routed to the handlers below. The
   * component metadata is wrapped so that _HandlerFunction sees changes made through the wrapper.
   * The value _PatchComponentMetadata returns for that wrapper is kept and handed back to it once
   * the dialog closes. Handlers call ClearError first and pass any failure to ReportError instead
   * of throwing it to the designer.
   */
  namespace WelreRio.SqlServer.SSIS
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Reflection;
	using System.Resources;
	using System.Windows.Forms;
	using Microsoft.DataTransformationServices.Controls;
	using Microsoft.DataTransformationServices.Design;
	using Microsoft.DataTransformationServices.DataFlowUI;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Management.UI;
	using System.Windows.Forms.Design;

	#endregion

	/// <summary>
	/// Script Component Editor main class
	/// The main purpose is to create our own provider
	/// </summary>

	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ScriptComponentUI : BaseScriptComponentUI
	{
		/// <summary>
		/// Replaced by EditImpl each time the designtime component is a managed one; the script
		/// page handlers and _HandlerFunction read its Component, so they rely on EditImpl having
		/// run first.
		/// </summary>
		private ScriptDesignProvider _designProvider;
		/// <summary>
		/// Holds what _PatchComponentMetadata returned for the wrapper in AddPagesToForm; EditImpl
		/// passes it back to _PatchComponentMetadata in its finally block after the dialog closes.
		/// </summary>
		private IDTSComponentMetaData100 _wrappedMetadata;

		/// <summary>
		/// Class constructor
		/// </summary>
		static ScriptComponentUI()
		{
			// Runs the static constructor of each type Utils.GetLoadedTypes returns for this
			// assembly, so their static initialisation has happened before the first editor is
			// built.
			Type[] localTypes = Utils.GetLoadedTypes( Assembly.GetExecutingAssembly( ) );
            foreach (Type t in localTypes)
            {
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			}
		}
		/// <summary>
		/// Class constructor
		/// </summary>
		public ScriptComponentUI()
		{
		}

		/// <summary>
		/// The designer euses this method to add our dialog pages
		/// This is the main drive which deals with the metadata and the UI
		/// </summary>
		/// <param name="form"></param>
		protected override void AddPagesToForm( DataFlowComponentForm form )
		{
			// Resets earlier error state so that a failure reported by the catch below belongs to
			// this build of the form.
			this.ClearError( );

			try
			{
				// Several pages are added below, so the form is put in multi-page mode.
				form.SinglePage = false;
				form.Text = Res.ScriptComponentPlus.Title;
				form.Description = Res.ScriptComponentPlus.DescriptionUI;

				// The same wrapper is given to the input/output and connection pages, so their
				// edits go through it and reach _HandlerFunction.
				ComponentMetadataWrapper wrapper = new ComponentMetadataWrapper( this.ComponentMetadata );
				// Hook the wrapper to our function which protects linked components from modification
				wrapper.Handler += new ComponentMetadataWrapper.ExternalHandler( _HandlerFunction );
				_wrappedMetadata = this._PatchComponentMetadata( wrapper );

				this._AddMappingPage( form );
				this._AddInputColumnsPage( form );

				DataFlowColumnPropertiesPageEx inputOutputPage = new DataFlowColumnPropertiesPageEx( );
				inputOutputPage.Init( wrapper, this.DesigntimeComponent, this.ServiceProvider );
				inputOutputPage.TreeView.EnableSynchronousInputID = true;
				inputOutputPage.DtsDesignMode = this.DesignMode;
				inputOutputPage.ServiceProvider = this.ServiceProvider;
				inputOutputPage.Description = Res.ScriptComponentPlus.ColumnPropertiesPageDescription;
				inputOutputPage.AutoScaleMode = AutoScaleMode.Inherit;
				// Every page added here gets AutoScaleMode.Inherit followed by
				// HighDpiHelper.ReverseScale against the form.
				HighDpiHelper.ReverseScale( form, inputOutputPage );
				form.AddPage( Res.ScriptComponentPlus.InputOutputPageName, inputOutputPage );

				DataFlowComponentPropertiesPage scriptPage = new DataFlowComponentPropertiesPage( );
           		scriptPage.SelectedObject = this.GetPipelinePropertiesWrapper();
				scriptPage.DesignScript += new DesignScriptEventHandler( _OnDesignScript );
				// Returns true only when the IDE was closed; a null Component is turned into an
				// exception so it goes through the same catch, where it is wrapped in a
				// CouldNotCloseVsaIDE error with a help context, reported, and false is returned.
				scriptPage.CloseScript +=delegate( object s, EventArgs a )
				{
					this.ClearError( );

					try
					{
						if ( _designProvider.Component != null )
						{
							_designProvider.CloseIDE( );
						}
						else
						{
							ApplicationException ex = new ApplicationException( Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized );
							SqlExceptionMessageBox.SetHelpContext( ex, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_object_null.f1" );
							throw ex;
						}

						return true;
					}
					catch ( Exception ex )
					{
						Exception newEx = new ApplicationException( Res.ScriptComponentPlus.CouldNotCloseVsaIDE, ex );
						SqlExceptionMessageBox.SetHelpContext( newEx, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_close_vs_failed.f1" );
						this.ReportError( newEx );
					}

					return false;
				};
				scriptPage.AutoScaleMode = AutoScaleMode.Inherit;
				HighDpiHelper.ReverseScale( form, scriptPage );
				form.AddPage( Res.ScriptComponentPlus.ScriptPageName, scriptPage );

				DataFlowComponentConnectionsPage connectionPage = new DataFlowComponentConnectionsPage( );
				connectionPage.Initialize( this.ServiceProvider, this.Connections, wrapper );
				connectionPage.AutoScaleMode = AutoScaleMode.Inherit;
				HighDpiHelper.ReverseScale( form, connectionPage );
				form.AddPage( Res.ScriptComponentPlus.ConnectionsPageName, connectionPage );

				// Saving goes through _OnSaveScript, which asks the design provider to save the
				// script project.
				scriptPage.SaveScript += new SaveScriptEventHandler( _OnSaveScript );

				form.AssociateF1Keyword( inputOutputPage, "DTSWebUI.uic_wcp_inputoutput.f1" );
				form.AssociateF1Keyword( scriptPage, "DTSWebUI.uic_wcp_script.f1" );
				form.AssociateF1Keyword( connectionPage, "DTSWebUI.uic_wcp_connections.f1" );

				// Called once all pages and F1 keywords are registered.
				form.SetupDialog( );
			}
			catch ( Exception exc )
			{
				// A failure here is reported, not thrown, so EditImpl still shows the dialog with
				// whatever pages were added before the failure.
				this.ReportError( exc );
			}
		}

		/// <summary>
		/// Open the UI
		/// </summary>
		/// <param name="parentControl"></param>
		/// <returns></returns>
		protected override bool EditImpl(IWin32Window parentControl)
		{
			// If the designtime component is not managed, _designProvider keeps the value from an
			// earlier call; if its inner object is not a ScriptComponentHostPlus, the provider is
			// built with a null component, which the handlers check for.
			IDTSManagedComponent100 managedComponent = this.DesigntimeComponent as IDTSManagedComponent100;
			if ( managedComponent != null )
			{
				ScriptComponentHostPlus wrapper = managedComponent.InnerObject as ScriptComponentHostPlus;
				_designProvider = new ScriptDesignProvider( wrapper );
			}
			if ( CanEditComponent( ) )
			{
				using ( ScriptComponentForm form = new ScriptComponentForm( this, _designProvider.Component ) )
				{
					form.Icon = PipelineUtils.GetComponentIcon( this.ComponentMetadata, this.ServiceProvider );
					try
					{
						this.AddPagesToForm( form );

						// Any result other than OK returns false.
						if ( DesignUtils.ShowDialog( form, parentControl, this.ServiceProvider ) != DialogResult.OK )
						{
							return false;
						}
					}
					finally
					{
						// Runs whether the dialog was accepted, cancelled or threw.
						this._PatchComponentMetadata( _wrappedMetadata );
					}

					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Called after the component has been added to the data flow
		/// </summary>
		protected override void OnComponentAdded( )
		{
			base.OnComponentAdded( );

			// A pasted copy gets a fresh VSTA project name from its host, stored as its
			// VSTAProjectName property; a component added any other way goes through
			// _AskSourceDestTrans instead.
			if (UtilsUI.IsPasteActive( this.ServiceProvider ) )
			{
				IDTSDesigntimeComponent100 component = this.ComponentMetadata.Instantiate( );
				IDTSManagedComponent100 managedComponent = component as IDTSManagedComponent100;

				if ( component != null && managedComponent != null )
				{
					ScriptComponentHostPlus wrapper = managedComponent.InnerObject as ScriptComponentHostPlus;

					if ( wrapper != null )
					{
						string uniqueProjectName = wrapper.GetUniqueVSTAProjectName( );
						component.SetComponentProperty( "VSTAProjectName", uniqueProjectName );
					}
				}
			}
			else
			{
				this._AskSourceDestTrans( );
			}
		}
		/// <summary>
		/// Adds the UI pages
		/// </summary>
		/// <param name="form"></param>
		protected void _AddInputColumnsPage( DataFlowComponentForm form )
		{
			DataFlowUsageTypePage usageTypePage = new DataFlowUsageTypePage( );
			usageTypePage.InputNames = ComponentHelper.GetInputNames( this.ComponentMetadata );
			usageTypePage.GetAvailableInputColumns += new GetColumnsEventHandler( this.page_GetAvailableInputColumns );
			usageTypePage.GetOutputColumns += new GetColumnsEventHandler( this._OnGetOutputColumns );
			usageTypePage.GetMappedColumns += new GetMappedColumnsEventHandler( this.page_GetMappedColumns );
			usageTypePage.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler( this._OnChangeOutputColumnName );
			usageTypePage.UseInputColumn += new UseInputColumnEventHandler( this._OnUseInputColumn );
			usageTypePage.GetUsageType += new GetUsageTypeEventHandler( this._OnGetUsageType );
			usageTypePage.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler( this._OnCreateAndMapOutputColumn );
			usageTypePage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler( this.GridColumnTooltipDataNeeded );
			usageTypePage.AutoScaleMode = AutoScaleMode.Inherit;
			HighDpiHelper.ReverseScale( form, usageTypePage );
			// The top padding is multiplied by the form's DPI scale and truncated, e.g. 8 at a
			// scale of 1.5 becomes 12.
			usageTypePage.DockPadding.Top = ( int ) ( usageTypePage.DockPadding.Top * HighDpiHelper.GetDpiScale( ( Form ) form ) );
			// Takes the page's first control as a ComboBox and moves it to the top edge, pulling X
			// in by one percent, e.g. X 200 becomes 198.
			ComboBox inputIndexCombo = usageTypePage.Controls[0] as ComboBox;
			inputIndexCombo.Location = new Point( ( int ) ( inputIndexCombo.Location.X * 0.99 ), 0 );

			form.AddPage( Res.ScriptComponentPlus.InputColumnsPageName, usageTypePage );
			form.AssociateF1Keyword( usageTypePage, "DTSWebUI.uic_wcp_input.f1" );
		}
		/// <summary>
		/// Handle the change output column name event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnChangeOutputColumnName( object sender, ChangeOutputColumnNameEventArgs e )
		{
			this.ClearError( );

			try
			{
				// Check for output
				if ( e.DataFlowColumn.Tag is IDTSInputColumn100 )
				{
					IDTSInputColumn100 inputColumn = e.DataFlowColumn.Tag as IDTSInputColumn100;
					// Only input-column tags are renamed; any other tag leaves the name unchanged.
					inputColumn.Name = e.NewName;
				}
			}
			catch ( Exception exc )
			{
				this.ReportError( exc );
			}
		}

		/// <summary>
		/// Handles the map output column click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnCreateAndMapOutputColumn( object sender, CreateAndMapOutputColumnEventArgs e )
		{
			this.ClearError( );

			try
			{
				// With no inputs there is nothing to map, and e.OutputColumn stays unset.
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				// Check whether output is one of our outputs
				if ( e.DataFlowColumn.Tag is IDTSVirtualInputColumn100 )
				{
					IDTSInput100 input = this.GetInputByIndex( e.OutputIndex );
					IDTSVirtualInputColumn100 virtualColumn = e.DataFlowColumn.Tag as IDTSVirtualInputColumn100;

					// Finds the input column with the virtual column's lineage ID; null means the
					// virtual column is not used by this input yet.
					IDTSInputColumn100 inputColumn = this.GetInputColumnByLineageId( virtualColumn.LineageID, input );

					if ( inputColumn != null )
					{
						// The input has been mapped
						// All we have to do is provide a name for the output column
						if ( inputColumn.Name != e.NewName )
						{
							// The input column takes the name typed in the grid, and the returned
							// object carries that name.
							inputColumn.Name = e.NewName;
						}
						e.OutputColumn = new DataFlowObject( inputColumn.Name, inputColumn );
					}
					else
					{
						// User chose "New Column" in the combo
						// All we have to do is provide the column name and the DataFragridView does the rest
						e.OutputColumn = new DataFlowObject( e.NewName );
					}
				}
			}
			catch ( Exception exc )
			{
				this.ReportError( exc );
			}
		}

		/// <summary>
		/// Gets the output columns of the vector combo
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnGetOutputColumns( object sender, GetColumnsEventArgs e )
		{
			this.ClearError( );

			try
			{
				// With no inputs e.Columns is left as the page supplied it.
				if ( this.ComponentMetadata.InputCollection.Count > 0 )
				{
					IDTSInput100 input = this.GetInputByIndex( e.Index );
					e.Columns = this.GetInputColumnInfos( input );
				}
			}
			catch ( Exception exc )
			{
				this.ReportError( exc );
			}
		}

		/// <summary>
		/// Gets the usage type of the given column
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnGetUsageType( object sender, UseInputColumnEventArgs e )
		{
			this.ClearError( );

			try
			{
				if ( e.DataFlowColumn.Tag is IDTSVirtualInputColumn100 )
				{
					// Only these three usage types are mapped; any other value, or a tag that is
					// not a virtual input column, leaves e.UsageType as it was.
					switch ( ( e.DataFlowColumn.Tag as IDTSVirtualInputColumn100 ).UsageType )
					{
						case DTSUsageType.UT_READONLY:
							e.UsageType = UsageTypeEnum.ReadOnly;
							break;
						case DTSUsageType.UT_READWRITE:
							e.UsageType = UsageTypeEnum.ReadWrite;
							break;
						case DTSUsageType.UT_IGNORED:
							e.UsageType = UsageTypeEnum.Unused;
							break;
					}
				}
			}
			catch ( Exception ex )
			{
				this.ReportError( ex );
			}
		}
		/// <summary>
		/// Associates an input column with an output column, on vector combo set
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnUseInputColumn( object sender, UseInputColumnEventArgs e )
		{
			this.ClearError( );

			try
			{
				if ( this.ComponentMetadata.InputCollection.Count == 0 )
				{
					return;
				}

				IDTSInput100 input = this.GetInputByIndex( e.InputIndex );

				// Starts as ignored, so any UsageType other than ReadOnly or ReadWrite, Unused
				// included, is passed to UseInputColumn as UT_IGNORED.
				DTSUsageType usageType = DTSUsageType.UT_IGNORED;

				if ( e.UsageType == UsageTypeEnum.ReadOnly )
				{
					usageType = DTSUsageType.UT_READONLY;
				}
				else if ( e.UsageType == UsageTypeEnum.ReadWrite )
				{
					usageType = DTSUsageType.UT_READWRITE;
				}

				this.UseInputColumn( input, e.DataFlowColumn, usageType );
			}
			catch ( Exception exc )
			{
				this.ReportError( exc );
			}
		}

		/// <summary>
		/// Called when ide is requested
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _OnDesignScript( object sender, EventArgs e )
		{
			this.ClearError( );

			try
			{
				// A null Component is thrown here so that it, like any ShowIDE failure, is wrapped
				// in a CouldNotShowVsaIDE error with a help context and reported.
				if ( _designProvider.Component == null )
				{
					ApplicationException ex = new ApplicationException( Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized );
					SqlExceptionMessageBox.SetHelpContext( ex, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_object_null.f1" );
					throw ex;
				}

				_designProvider.ShowIDE( );
			}
			catch ( Exception exc )
			{
				Exception newEx = new ApplicationException( Res.ScriptComponentPlus.CouldNotShowVsaIDE, exc );
				SqlExceptionMessageBox.SetHelpContext( newEx, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_vs_failed.f1" );
				this.ReportError( newEx );
			}
		}

		/// <summary>
		/// Modification safeguard function
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		private bool _HandlerFunction( object sender, ComponentMetadataWrapper.WrapperEventArgs e )
		{
			// Frame 1 is the method that invoked this handler; its declaring class and name decide
			// whether the change is blocked.
			StackTrace stack = new StackTrace( );
			StackFrame frame = stack.GetFrame( 1 );
			MethodBase method = frame.GetMethod( );

			// This handles the case where a linked script component has been dropped 
			// on the component palette and is being edited before being dropped onto the dataflow task
			if ( !string.IsNullOrEmpty( _designProvider.Component.ScriptLink ) )
			{
				// For a component with a non-empty ScriptLink, a change raised from any of the
				// listed wrapper methods is stopped by throwing FailedModifyLinkedComponent;
				// otherwise the handler returns false.
				string methodClass = method.DeclaringType.Name;
				string methodName = method.Name;

				if ( ( methodClass == "ComponentMetadataWrapper" &&
					( methodName == "MethodWrapper" || methodName == "AddObjectWrapper" || methodName == "RemoveObjectWrapper" ) ) ||
					( methodClass == "ComponentRuntimeObjectWrapper" && methodName == "MethodWrapper" ) ||
					( methodClass == "PipelineComponentWrapper" && methodName == "MethodWrapper" ) )
				{
					throw new ApplicationException( Res.ScriptComponentPlus.FailedModifyLinkedComponent );
				}
			}
			return false;

		}

		/// <summary>
		/// Handles the save script event raised by the pipeline-UI communication channel
		/// </summary>
		private void _OnSaveScript( object sender, EventArgs e )
		{
			try
			{
				// Same pattern as _OnDesignScript: a null Component or a failed save is wrapped in
				// a CouldNotSaveVSTAProject error and reported. Unlike the other handlers,
				// ClearError is not called first.
				if ( _designProvider.Component == null )
				{
					ApplicationException ex = new ApplicationException( Res.ScriptComponentPlus.ScriptComponentUINotPropertyInitialized );
					SqlExceptionMessageBox.SetHelpContext( ex, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_object_null.f1" );
					throw ex;
				}

				_designProvider.SaveScriptProject( );
			}
			catch ( Exception exc )
			{
				Exception newEx = new ApplicationException( Res.ScriptComponentPlus.CouldNotSaveVSTAProject, exc );
				SqlExceptionMessageBox.SetHelpContext( newEx, typeof( ScriptComponentUI ).FullName, "DTSWebUI.uic_wcp_save_failed.f1" );
				this.ReportError( newEx );
			}
		}
	}
}
