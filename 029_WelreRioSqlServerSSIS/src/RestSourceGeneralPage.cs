/*
 * Implements the general settings page of an SSIS data flow source that reads from a REST
 * connection. The user picks a connection, a resource, an endpoint, a batch size, parameters and
 * an optional value path, and the page writes these back to component properties when it is saved.
 * The selection handlers form a cascade: choosing a connection refills the resources, choosing a
 * resource refills the endpoints, and choosing an endpoint reloads the parameter grid. The preview
 * path (LoadPreview or LoadMore, then LoadData) maps output columns to external field names and
 * fetches one batch at a time through a position cursor. It expands nested collections recursively
 * into flat grid rows. The shared flags firstTime and settingsChanged link these paths: the first
 * suppresses user-only resets while the page fills itself, and the second makes the preview
 * restart from the first row.
 */
using Alsing.Windows.Forms.CoreLib;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS.UI.Common.Mappings;
using WelreRio.SqlServer.SSIS.UI.Rest;
using WelreRio.SqlServer.SSIS.Res;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.com/ssis/rest-source")]
	internal sealed class RestSourceGeneralPage : BaseDataFlowComponentPage
	{
		/// <summary>
		/// Shows the full selected resource name over resourceComboBox;
		/// ResourceComboBox_SelectedIndexChanged sets it.
		/// </summary>
		readonly ToolTip toolTip = new ToolTip();
		/// <summary>
		/// Mapped field list from the last preview, compared with requiredPreviewFields in
		/// PrepareGridColumns. Because it starts empty, the first non-empty field list always
		/// counts as a change.
		/// </summary>
		string[] requiredOutputFields = new string[0];
		/// <summary>
		/// Resource name of the output last previewed. It starts null, so the first preview always
		/// counts as a change of resource.
		/// </summary>
		string previewResource;
		/// <summary>
		/// Cursor passed by ref to GetData. An empty value means start from the first row, and "E"
		/// marks the end or a failure, which hides Load more.
		/// </summary>
		string previewPosition = String.Empty;
		public delegate void ConnectionAcquiredHandler(IConnection connection);
		/// <summary>
		/// Raised on every successful GetAcquireConnection call, so subscribers hear about it many
		/// times during a single preview.
		/// </summary>
		public event ConnectionAcquiredHandler OnConnectionAcquired;
		List<PreviewOutputInfo> previewOutputs = new List<PreviewOutputInfo>();
		/// <summary>
		/// The top resource followed by its collections, as built by CreatePreviewOutputs;
		/// getDirectParentResourceName searches this list.
		/// </summary>
		List<string> endpointCollections = new List<string>();
		/// <summary>
		/// External column names in output column order; index i here is grid column "[i]" and the
		/// key read by AppendGridRow.
		/// </summary>
		string[] requiredPreviewFields;
		readonly RestSource restSource;

		public RestSourceGeneralPage(RestSource restSource)
		{
			this.restSource = restSource;

			// Required for Windows Form Designer support
			InitializeComponent();

			// Two handlers share SelectionChanged: one revalidates the page and the other
			// refreshes the visibility of the value-path panel.
			parametersUserControl.SelectionChanged += (_, __) => FireValidationChangedEvent();
			parametersUserControl.SelectionChanged += ParametersUserControl_SelectionChanged;
			parametersUserControl.ParameterEditorInformation += ParametersUserControl_ParameterEditorInformation;
			// Supplies the parameter grid with the resource and its cached processed parameters;
			// skipped when offline so no connection is attempted.
			parametersUserControl.LoadParametersInformation += delegate(object sender, ParametersUserControl.EditorParametersEventArgs e)
			{
				if (connectionSelector.IsSelectedConnectionOffline())
					return;

				ResourceManager restResourceManager = GetResourceManager() as ResourceManager;
				e.Resource = restResourceManager.Resource;
				e.Parameters = restResourceManager.GetCachedProcessedParameters(GetEndpoint()?.UserParameters);
			};
			parametersUserControl.EndEditParametersInformation += ParametersUserControl_EndEditParametersInformation;

			// The parameter grid stays disabled until a resource is selected, which enables it.
			parametersUserControl.SetInteractionEnabled(false);
			UpdateFontsBasedOnDpi();
			previewLabel.Text = String.Empty;

			// The property write-back happens in this handler, not in DoHidePage directly.
			SavePageState += PageStateManagement_SavePageState;
		}

		void UpdateFontsBasedOnDpi()
		{
			float scale = HighDpiHelper.GetDpiScale(this);

			// Multiplies the designer font size by the DPI scale; for example, 7 points at scale
			// 1.5 becomes 10.5 points.
			float fontSize = previewLabel.Font.Size * scale;

			previewLabel.Font = previewLabel.Font.ChangeFontSize(fontSize);
		}

		/// <summary>
		/// Lets the host place a help button on another control. It starts visible only if the
		/// current resource's fields carry documentation, and ResourceComboBox_SelectedIndexChanged
		/// updates it afterwards once the button exists.
		/// </summary>
		public void AddFieldsHelpButton(Control control)
		{
			fieldsHelpButton = new Button
			{
				FlatAppearance = { BorderSize = 0 },
				FlatStyle = FlatStyle.Flat,
				Location = new Point(0, 0),
				Name = "H_fieldsHelpButton",
				Size = new Size(22, 22),
				TabIndex = 1,
				UseVisualStyleBackColor = true,
				Image = Properties.Resources.help,
				Visible = !String.IsNullOrEmpty(GetResource()?.Fields?.Documentation)
			};
			fieldsHelpButton.Click += FieldsHelpButton_Click;
			control.Controls.Add(fieldsHelpButton);
			fieldsHelpButton.BringToFront();
		}

		EventLogPage eventLogPage;
		/// <summary>
		/// LoadData dereferences eventLogPage without a check, so this needs to run before any
		/// preview is loaded.
		/// </summary>
		public void SetEventLoginPage(EventLogPage eventLogPage)
		{
			this.eventLogPage = eventLogPage;
			OnConnectionAcquired += eventLogPage.SubscribeToExecutionLogEvents;
		}

		/// <summary>
		/// Appends the next batch (clear false), while LoadPreview asks for a fresh view (clear
		/// true).
		/// </summary>
		public void LoadMore(object sender, EventArgs e)
		{
			LoadData(sender as PreviewPage, false);
		}

		public void LoadPreview(object sender, EventArgs e)
		{
			LoadData(sender as PreviewPage, true);
		}

		void LoadData(PreviewPage previewPage, bool clear)
		{
			if (previewPage == null)
				return;

			// The preview page is made visible even when offline, before the offline check
			// returns.
			previewPage.Visible = true;

			if (connectionSelector.IsSelectedConnectionOffline())
				return;

			using (WaitCursor waitCursor = new WaitCursor())
			{
				IConnection connection = null;
				try
				{
					eventLogPage.SetPreviewInProgress(true);

					previewPage.BeginProgress();
					connection = GetAcquireConnection();
					// From here, each HTTP request bumps the request counter and gives the user a
					// chance to cancel.
					SubscribeForRequestPreviewProgress(previewPage, connection);

					// A false result skips the fetch, but the finally block still finishes the
					// page and hides or shows Load more.
					if (!PrepareGridColumns(previewPage, clear))
						return;

					LoadPreviewGrid(previewPage);
				}
				catch (OperationCanceledException)
				{
					// Cancellation raised by DoEvents is treated like the end of the data, so Load
					// more stays hidden.
					previewPosition = "E";
				}
				catch (Exception ex)
				{
					DisplayErrorMessage(ex);
					previewPosition = "E";
				}
				finally
				{
					UnsubscribeRequestPreviewProgress(connection);
					eventLogPage.SetPreviewInProgress(false);

					previewPage.ProcessLoadedData(clear);
					// Load more stays visible only when the user did not cancel and the cursor has
					// not reached "E".
					previewPage.IsLoadMoreVisible = !previewPage.IsProgressCancellationRequested && previewPosition != "E";
					previewPage.EndProgress();
				}
			}
		}

		/// <summary>
		/// Returns whether a fetch should run. It returns false when nothing maps to the output, or
		/// when the page is already initialized and either the cursor is at the end or a fresh
		/// preview is asked for. For example, an initialized page with previewPosition "E" and
		/// clear false gives !(true &amp;&amp; true), which is false.
		/// </summary>
		bool PrepareGridColumns(PreviewPage previewPage, bool clear)
		{
			if (previewPage == null)
				return false;

			if (connectionSelector.IsSelectedConnectionOffline())
				return false;

			UpdatePreviewTabs(previewPage);
			PreviewOutputInfo previewOutput = GetSelectedPreviewOutput(previewPage);
			if (previewOutput == null)
				return false;

			var output = previewOutput.Output;

			// find all the columns of the resource that are in the mappings
			var fieldList = new List<string>();
			// Only output columns linked to external metadata take part. A failed lookup by id is
			// swallowed, so that column is skipped.
			foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
			{
				if (outputColumn.ExternalMetadataColumnID != 0)
				{
					try
					{
						var externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
						fieldList.Add(externalColumn.Name);
					}
					catch
					{
					}
				}
			}
			// With no mapped columns there is nothing to show.
			if (fieldList.Count == 0)
				return false;

			requiredPreviewFields = fieldList.ToArray();
			// Switching tabs to another collection, or remapping columns, changes the resource
			// name or field list, and the preview then restarts.
			if (previewResource != previewOutput.ResourceName || !Utils.ArrayEquals(requiredOutputFields, requiredPreviewFields))
			{
				settingsChanged = true;
				previewResource = previewOutput.ResourceName;
				requiredOutputFields = requiredPreviewFields;
			}
			// settingsChanged may also come from the selection and save handlers; any such change
			// resets the page and rewinds the cursor.
			if (settingsChanged)
			{
				settingsChanged = false;
				previewPage.Reset();
				previewPosition = String.Empty;
			}

			return !(previewPage.IsInitialized && (previewPosition == "E" || clear));
		}

		void LoadPreviewGrid(PreviewPage previewPage)
		{
			if (connectionSelector.IsSelectedConnectionOffline())
				return;

			PreviewOutputInfo previewOutputInfo = currentPreviewOutput;
			if (previewOutputInfo == null)
				return;

			// Captured before any columns are added. When the page was already initialized,
			// AppendGridRow writes each value one cell to the right.
			bool hasStructuredPreview = previewPage.IsInitialized;

			previewPage.BeginGridUpdate();

			try
			{
				if (!previewPage.IsInitialized)
				{
					// Columns are named "[0]", "[1]", and so on, and the header shows the external
					// field name.
					for (int index = 0; index < requiredPreviewFields.Length; index++)
						previewPage.AddColumn($"[{index}]", requiredPreviewFields[index]);
				}

				// Hidden while loading; the finally block in LoadData recomputes it.
				previewPage.IsLoadMoreVisible = false;

				IResourceManager resourceManager = GetResourceManager(previewOutputInfo.ResourceName);
				if(resourceManager==null)
				{
					previewPosition = "E";
					return;
				}

				// Resource names containing "<PREVIEW>" fetch 5 rows per batch; all others use the
				// up-down value, which ranges from 1 to 10000.
				int batchSize = previewOutputInfo.ResourceName.Contains("<PREVIEW>") ? 5 : (int)batchSizeNumericUpDown.Value;

				// The top-level resource is read directly; a nested collection is reached by
				// reading its parent rows and walking down the path.
				if (previewOutputInfo.ResourceName == resourceComboBox.Text)
				{
					DoEvents(previewPage);
					// GetData advances previewPosition by ref, so the next Load more continues
					// from here.
					Object[] resourceData = resourceManager.GetData(requiredPreviewFields, batchSize, ref previewPosition);

					DoEvents(previewPage);
					foreach (object resourceItem in resourceData)
					{
						DoEvents(previewPage);
						var row = new Dictionary<string, object>();
						AddResourceRowValue(row, resourceManager, resourceItem);
						AppendGridRow(previewPage, row, hasStructuredPreview);
					}
				}
				else
				{
					IResourceManager parentResourceManager = GetResourceManager(resourceComboBox.Text);
					if (parentResourceManager==null)
					{
						previewPosition = "E";
						return;
					}

					var path = GetCollectionPathTo(previewOutputInfo.ResourceName);
					string[] parentFields = GetParentFields(previewOutputInfo.ResourceName);

					DoEvents(previewPage);
					// Only the first child segment is requested from the parent, as computed by
					// GetParentFields.
					object[] resourceData = parentResourceManager.GetData(parentFields, batchSize, ref previewPosition);

					DoEvents(previewPage);
					foreach (object resourceItem in resourceData)
					{
						DoEvents(previewPage);
						var row = new Dictionary<string, object>();
						AddResourceRowValue(row, parentResourceManager, resourceItem);
						// Recursion starts at path index 1 because path[0] is the top resource
						// whose rows were just fetched.
						AddCompositePreviewGridRowsRecursively(previewPage, path, 1, resourceItem, row, hasStructuredPreview);
					}
				}
			}
			finally
			{
				previewPage.EndGridUpdate();
			}
		}

		/// <summary>
		/// Reads the component through Component rather than the constructor's field. With true it
		/// copies Resource and Endpoint into the Current properties, and with false it clears both.
		/// </summary>
		public void SkipOutputColumnsMappings(bool skip)
		{
			RestSource restSource = Component as RestSource;

			if (skip)
			{
				restSource.CurrentResource = restSource.Resource;
				restSource.CurrentEndpoint = restSource.Endpoint;
			}
			else
			{
				restSource.CurrentResource = null;
				restSource.CurrentEndpoint = null;
			}
		}

		string Article
		{
			get { return GetPropertyAsString(RestSource.PropertyNameArticle); }
			set { SetProperty(RestSource.PropertyNameArticle, value); }
		}

		string ParameterValuePath
		{
			get { return GetPropertyAsString(RestSource.PropertyNameCollection); }
			set { SetProperty(RestSource.PropertyNameCollection, value); }
		}

		/// <summary>
		/// Falls back to 200 when the property is missing.
		/// </summary>
		int BatchSize
		{
			get { return GetPropertyAsInt(RestSource.PropertyNameBatchSize, 200); }
			set { SetProperty(RestSource.PropertyNameBatchSize, value); }
		}

		string ArticleEndpoint
		{
			get { return GetPropertyAsString(RestSource.PropertyNameArticleEndpoint); }
			set { SetProperty(RestSource.PropertyNameArticleEndpoint, value); }
		}

		/// <summary>
		/// The getter and setter convert between separators, so the page and the parameter grid
		/// only ever see PreviousPropertySeparator while the stored property holds
		/// PropertySeparator.
		/// </summary>
		string Parameters
		{
			get { return GetPropertyAsString(RestSource.PropertyNameParameters).Replace(RestSource.PropertySeparator, RestSource.PreviousPropertySeparator); }  //backwards compatibility
			set { SetProperty(RestSource.PropertyNameParameters, value.Replace(RestSource.PreviousPropertySeparator, RestSource.PropertySeparator)); }
		}

		/// <summary>
		/// Designer layout. The resource and endpoint combo boxes and the metadata checkbox start
		/// disabled, and the batch size is limited to the range 1 to 10000.
		/// </summary>
		void InitializeComponent()
		{
            this.articleLabel = new System.Windows.Forms.Label();
            this.connectionSelector = new WelreRio.SqlServer.SSIS.ConnectionSelector();
            this.editConnectionButton = new System.Windows.Forms.Button();
            this.collectionLabel = new System.Windows.Forms.Label();
            this.resourceComboBox = new System.Windows.Forms.ComboBox();
            this.batchSizeLabel = new System.Windows.Forms.Label();
            this.batchSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.deleteHelpButton = new System.Windows.Forms.Button();
            this.extendedMetadataCheckBox = new System.Windows.Forms.CheckBox();
            this.editMetadataButton = new System.Windows.Forms.Button();
            this.endpointComboBox = new System.Windows.Forms.ComboBox();
            this.endpointLabel = new System.Windows.Forms.Label();
            this.endpointHelpButton = new System.Windows.Forms.Button();
            this.previewLabel = new Alsing.Windows.Forms.CoreLib.FormatLabelControl();
            this.parameterLabel = new System.Windows.Forms.Label();
            this.parameterValueLabel = new System.Windows.Forms.Label();
            this.browseParameterValueButton = new System.Windows.Forms.Button();
            this.parameterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.parametersUserControl = new WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl();
            ((System.ComponentModel.ISupportInitialize)(this.batchSizeNumericUpDown)).BeginInit();
            this.parameterTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // articleLabel
            // 
            this.articleLabel.AutoSize = true;
            this.articleLabel.Location = new System.Drawing.Point(0, 6);
            this.articleLabel.Name = "articleLabel";
            this.articleLabel.Size = new System.Drawing.Size(65, 13);
            this.articleLabel.TabIndex = 1;
            this.articleLabel.Text = "&Connection:";
            // 
            // connectionSelector
            // 
            this.connectionSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionSelector.FormattingEnabled = true;
            this.connectionSelector.Location = new System.Drawing.Point(55, 3);
            this.connectionSelector.Name = "connectionSelector";
            this.connectionSelector.Size = new System.Drawing.Size(186, 21);
            this.connectionSelector.TabIndex = 2;
            this.connectionSelector.SelectedIndexChanged += new System.EventHandler(this.ConnectionSelector_SelectedIndexChanged);
            // 
            // editConnectionButton
            // 
            this.editConnectionButton.AutoSize = true;
            this.editConnectionButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.editConnectionButton.Location = new System.Drawing.Point(250, 2);
            this.editConnectionButton.Name = "editConnectionButton";
            this.editConnectionButton.Size = new System.Drawing.Size(50, 23);
            this.editConnectionButton.TabIndex = 3;
            this.editConnectionButton.Text = "&Edit...";
            this.editConnectionButton.UseVisualStyleBackColor = true;
            this.editConnectionButton.Click += new System.EventHandler(this.EditConnectionButton_Click);
            // 
            // collectionLabel
            // 
            this.collectionLabel.AutoSize = true;
            this.collectionLabel.Location = new System.Drawing.Point(0, 32);
            this.collectionLabel.Name = "collectionLabel";
            this.collectionLabel.Size = new System.Drawing.Size(56, 13);
            this.collectionLabel.TabIndex = 4;
            this.collectionLabel.Text = "R&esource:";
            // 
            // resourceComboBox
            // 
            this.resourceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.resourceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.resourceComboBox.Enabled = false;
            this.resourceComboBox.FormattingEnabled = true;
            this.resourceComboBox.Location = new System.Drawing.Point(55, 29);
            this.resourceComboBox.Name = "resourceComboBox";
            this.resourceComboBox.Size = new System.Drawing.Size(298, 21);
            this.resourceComboBox.TabIndex = 5;
            this.resourceComboBox.SelectedIndexChanged += new System.EventHandler(this.ResourceComboBox_SelectedIndexChanged);
            // 
            // batchSizeLabel
            // 
            this.batchSizeLabel.AutoSize = true;
            this.batchSizeLabel.Location = new System.Drawing.Point(0, 89);
            this.batchSizeLabel.Name = "batchSizeLabel";
            this.batchSizeLabel.Size = new System.Drawing.Size(59, 13);
            this.batchSizeLabel.TabIndex = 14;
            this.batchSizeLabel.Text = "Bat&ch Size:";
            this.batchSizeLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // batchSizeNumericUpDown
            // 
            this.batchSizeNumericUpDown.Location = new System.Drawing.Point(55, 87);
            this.batchSizeNumericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.batchSizeNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.batchSizeNumericUpDown.Name = "batchSizeNumericUpDown";
            this.batchSizeNumericUpDown.Size = new System.Drawing.Size(44, 21);
            this.batchSizeNumericUpDown.TabIndex = 15;
            this.batchSizeNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // deleteHelpButton
            // 
            this.deleteHelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteHelpButton.AutoSize = true;
            this.deleteHelpButton.FlatAppearance.BorderSize = 0;
            this.deleteHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteHelpButton.Image = Properties.Resources.help;
            this.deleteHelpButton.Location = new System.Drawing.Point(365, 23);
            this.deleteHelpButton.Name = "deleteHelpButton";
            this.deleteHelpButton.Size = new System.Drawing.Size(16, 16);
            this.deleteHelpButton.TabIndex = 6;
            this.deleteHelpButton.UseVisualStyleBackColor = true;
            this.deleteHelpButton.Visible = false;
            this.deleteHelpButton.Click += new System.EventHandler(this.DeleteHelpButton_Click);
            // 
            // extendedMetadataCheckBox
            // 
            this.extendedMetadataCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.extendedMetadataCheckBox.AutoSize = true;
            this.extendedMetadataCheckBox.Enabled = false;
            this.extendedMetadataCheckBox.Location = new System.Drawing.Point(387, 33);
            this.extendedMetadataCheckBox.Name = "extendedMetadataCheckBox";
            this.extendedMetadataCheckBox.Size = new System.Drawing.Size(15, 14);
            this.extendedMetadataCheckBox.TabIndex = 7;
            this.extendedMetadataCheckBox.UseVisualStyleBackColor = true;
            this.extendedMetadataCheckBox.CheckedChanged += new System.EventHandler(this.ExtendMetadataCheckBox_CheckedChanged);
            // 
            // editMetadataButton
            // 
            this.editMetadataButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editMetadataButton.Enabled = false;
            this.editMetadataButton.FlatAppearance.BorderSize = 0;
            this.editMetadataButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.editMetadataButton.Location = new System.Drawing.Point(386, 26);
            this.editMetadataButton.Name = "editMetadataButton";
            this.editMetadataButton.Size = new System.Drawing.Size(125, 23);
            this.editMetadataButton.TabIndex = 8;
            this.editMetadataButton.Text = "Ed&it Extension";
            this.editMetadataButton.UseVisualStyleBackColor = true;
            this.editMetadataButton.Click += new System.EventHandler(this.EditMetadataButton_Click);
            // 
            // endpointComboBox
            // 
            this.endpointComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.endpointComboBox.Enabled = false;
            this.endpointComboBox.FormattingEnabled = true;
            this.endpointComboBox.Location = new System.Drawing.Point(55, 54);
            this.endpointComboBox.Name = "endpointComboBox";
            this.endpointComboBox.Size = new System.Drawing.Size(186, 21);
            this.endpointComboBox.TabIndex = 10;
            this.endpointComboBox.SelectedIndexChanged += new System.EventHandler(this.EndpointComboBox_SelectedIndexChanged);
            // 
            // endpointLabel
            // 
            this.endpointLabel.AutoSize = true;
            this.endpointLabel.Location = new System.Drawing.Point(0, 58);
            this.endpointLabel.Name = "endpointLabel";
            this.endpointLabel.Size = new System.Drawing.Size(53, 13);
            this.endpointLabel.TabIndex = 9;
            this.endpointLabel.Text = "E&ndpoint:";
            // 
            // endpointHelpButton
            // 
            this.endpointHelpButton.AutoSize = true;
            this.endpointHelpButton.FlatAppearance.BorderSize = 0;
            this.endpointHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.endpointHelpButton.Image = Properties.Resources.help;
            this.endpointHelpButton.Location = new System.Drawing.Point(242, 47);
            this.endpointHelpButton.Name = "endpointHelpButton";
            this.endpointHelpButton.Size = new System.Drawing.Size(16, 16);
            this.endpointHelpButton.TabIndex = 12;
            this.endpointHelpButton.UseVisualStyleBackColor = true;
            this.endpointHelpButton.Visible = false;
            this.endpointHelpButton.Click += new System.EventHandler(this.EndpointHelpButton_Click);
            // 
            // previewLabel
            // 
            this.previewLabel.AutoSizeHorizontal = true;
            this.previewLabel.AutoSizeVertical = true;
            this.previewLabel.BackColor = System.Drawing.SystemColors.Control;
            this.previewLabel.BorderColor = System.Drawing.Color.Transparent;
            this.previewLabel.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
            this.previewLabel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Italic);
            this.previewLabel.ForeColor = System.Drawing.Color.Navy;
            this.previewLabel.ImageList = null;
            this.previewLabel.Link_Color = System.Drawing.Color.Blue;
            this.previewLabel.Link_Color_Hover = System.Drawing.Color.Blue;
            this.previewLabel.Link_UnderLine = false;
            this.previewLabel.Link_UnderLine_Hover = true;
            this.previewLabel.Location = new System.Drawing.Point(55, 71);
            this.previewLabel.Name = "previewLabel";
            this.previewLabel.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.previewLabel.Size = new System.Drawing.Size(120, 13);
            this.previewLabel.TabIndex = 13;
            this.previewLabel.Text = "/collection/element";
            this.previewLabel.WordWrap = false;
            // 
            // parameterLabel
            // 
            this.parameterLabel.AutoSize = true;
            this.parameterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.parameterLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.parameterLabel.Name = "parameterLabel";
            this.parameterLabel.Size = new System.Drawing.Size(50, 13);
            this.parameterLabel.TabIndex = 17;
            this.parameterLabel.Text = "Value Path:";
            // 
            // parameterValueLabel
            // 
            this.parameterValueLabel.AutoSize = false;
            this.parameterValueLabel.AutoEllipsis = true; // Enables "..." when text is too long
            this.parameterValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.parameterValueLabel.Margin = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.parameterValueLabel.Name = "parameterValueLabel";
            this.parameterValueLabel.Size = new System.Drawing.Size(170, 13); // Restrict width
            this.parameterValueLabel.TabIndex = 18;
            this.parameterValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // 
            // browseParameterValueButton
            // 
            this.browseParameterValueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.browseParameterValueButton.Name = "browseParameterValueButton";
            this.browseParameterValueButton.Size = new System.Drawing.Size(28, 16);
            this.browseParameterValueButton.TabIndex = 19;
            this.browseParameterValueButton.Text = "...";
            this.browseParameterValueButton.UseVisualStyleBackColor = true;
            this.browseParameterValueButton.Click += new System.EventHandler(this.ParameterValuePathButton_Click);
            // 
            // parameterTableLayoutPanel
            // 
            this.parameterTableLayoutPanel.AutoSize = true;
            this.parameterTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.parameterTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.parameterTableLayoutPanel.ColumnCount = 3;
            this.parameterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.parameterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.parameterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.parameterTableLayoutPanel.Controls.Add(this.parameterLabel, 0, 0);
            this.parameterTableLayoutPanel.Controls.Add(this.parameterValueLabel, 1, 0);
            this.parameterTableLayoutPanel.Controls.Add(this.browseParameterValueButton, 2, 0);
            this.parameterTableLayoutPanel.Location = new System.Drawing.Point(110, 85);
            this.parameterTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.parameterTableLayoutPanel.MinimumSize = new System.Drawing.Size(100, 24);
            this.parameterTableLayoutPanel.Name = "parameterTableLayoutPanel";
            this.parameterTableLayoutPanel.RowCount = 1;
            this.parameterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.parameterTableLayoutPanel.Size = new System.Drawing.Size(150, 20);
            this.parameterTableLayoutPanel.TabIndex = 16;
            // 
            // parametersUserControl
            // 
            this.parametersUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.parametersUserControl.Location = new System.Drawing.Point(0, 109);
            this.parametersUserControl.Name = "parametersUserControl";
            this.parametersUserControl.Size = new System.Drawing.Size(540, 326);
            this.parametersUserControl.TabIndex = 20;
            // 
            // RestSourceGeneralPage
            // 
            this.Controls.Add(this.parametersUserControl);
            this.Controls.Add(this.previewLabel);
            this.Controls.Add(this.connectionSelector);
            this.Controls.Add(this.articleLabel);
            this.Controls.Add(this.editConnectionButton);
            this.Controls.Add(this.endpointComboBox);
            this.Controls.Add(this.endpointLabel);
            this.Controls.Add(this.resourceComboBox);
            this.Controls.Add(this.extendedMetadataCheckBox);
            this.Controls.Add(this.editMetadataButton);
            this.Controls.Add(this.deleteHelpButton);
            this.Controls.Add(this.batchSizeNumericUpDown);
            this.Controls.Add(this.batchSizeLabel);
            this.Controls.Add(this.collectionLabel);
            this.Controls.Add(this.endpointHelpButton);
            this.Controls.Add(this.parameterTableLayoutPanel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(370, 400);
            this.Name = "RestSourceGeneralPage";
            this.Size = new System.Drawing.Size(540, 435);
            ((System.ComponentModel.ISupportInitialize)(this.batchSizeNumericUpDown)).EndInit();
            this.parameterTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		/// <summary>
		/// A hidden page or an offline connection reports no error, so offline editing is not
		/// blocked. Otherwise it checks the resource, then the endpoint, then runs a trial GetData,
		/// and any exception's message becomes the validation error.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out String message)
		{
			if (!Visible || connectionSelector.IsSelectedConnectionOffline())
			{
				message = String.Empty;
				return PageValidationStatus.NoError;
			}

			if (String.IsNullOrEmpty(resourceComboBox.Text))
			{
				message = Res.RestSource.ResourceNotSpecified;
				return PageValidationStatus.Error;
			}

			if (GetEndpoint() == null)
			{
				message = Res.RestSource.EndpointNotSpecified;
				return PageValidationStatus.Error;
			}

			try
			{
				IResourceManager resourceManager = GetResourceManager();

				string error = String.Empty;
				// The string here serves only as the ref cursor; an empty field list with batch
				// size -1 just exercises the request.
				resourceManager.GetData(new string[]{ }, -1, ref error);
			}
			catch (Exception x)
			{
				message = x.Message;
				return PageValidationStatus.Error;
			}

			message = String.Empty;
			return PageValidationStatus.NoError;
		}

		bool firstTime;
		/// <summary>
		/// Returns early until the parent form is shown; firstTime tells the handlers fired during
		/// filling to keep the saved metadata and not move focus.
		/// </summary>
		protected override void LoadData()
		{
            // Don't load the page until the containing form is shown
            if (!ParentForm.Visible)
				return;

			firstTime = true;
			try
			{
                BeginInvoke(new Action(() => AssignParameterValuePathLabelLeftPosition()));

                // LoadData gets called multiple times
                if (connectionSelector.Items.Count == 0)
				{
					FillConnections();
					// The order matters. SelectByName hits the handler's early return because the
					// name equals Connection. extendMetadata is read before FillTables because
					// selecting the resource triggers GetResource. Selecting the resource fills
					// the endpoint items, and then the saved endpoint is chosen. The parameters
					// load last because each endpoint change clears the grid.
					connectionSelector.SelectByName(Connection);

					extendMetadata = GetExtendMetadata();
					extendedMetadataCheckBox.Checked = !String.IsNullOrEmpty(extendMetadata);

					FillTables();
					resourceComboBox.SelectedItem = Article;

					FillEndpoints();
					batchSizeNumericUpDown.Value = BatchSize;

					parametersUserControl.LoadParametersInGrid(Parameters);

					SetParameterValuePathLabelValue(ParameterValuePath);

					// The panel appears only when there is at least one collection besides the top
					// resource.
					parameterTableLayoutPanel.Visible = GetAvailableParameterValuePaths().Count > 1;
				}

				parametersUserControl.SetVariables(GetVariables(true));

				// The fill handlers set settingsChanged, so it is cleared to avoid a needless
				// preview reset.
				settingsChanged = false;
				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
				firstTime = false;
			}
		}

		/// <summary>
		/// Runs once, after layout. It remembers the panel's designed left edge and, if the batch
		/// size is already hidden, moves the panel into the batch size label's place;
		/// computeBatchSize later switches between the two positions.
		/// </summary>
		void AssignParameterValuePathLabelLeftPosition()
		{
			if (!uiCreated)
			{
				uiCreated = true;
				parameterTableLayoutLeft = parameterTableLayoutPanel.Left;
				if (!batchSizeLabel.Visible)
					parameterTableLayoutPanel.Left = batchSizeLabel.Left;
			}
		}

		protected override bool DoHidePage(out String message)
		{
			message = String.Empty;

			Visible = false;
			return SavePage();
		}

		/// <summary>
		/// Compares each control with its stored property. resourceChanged marks changes that make
		/// the output columns stale, and endpoint or parameter changes only count as such when the
		/// resource has external fields.
		/// </summary>
		bool PageStateManagement_SavePageState(object sender, EventArgs e)
		{
			bool result = true;
			bool resourceChanged = false;

			using (new WaitCursor())
			{
				try
				{
					if (Connection != connectionSelector.Text)
					{
						Connection = connectionSelector.Text;
						settingsChanged = true;
						resourceChanged = true;
					}

					if (Article != resourceComboBox.Text)
					{
						Article = resourceComboBox.Text;
						settingsChanged = true;
						resourceChanged = true;
					}

					string selectedEndpoint = GetEndpoint()?.Id;
					if (ArticleEndpoint != selectedEndpoint)
					{
						ArticleEndpoint = selectedEndpoint;
						settingsChanged = true;
						if (hasExternalFields)
							resourceChanged = true;
					}

					string metaData = extendedMetadataCheckBox.Checked ? extendMetadata : String.Empty;
					if (GetExtendMetadata() != metaData)
					{
						SetExtendMetadata(metaData);
						settingsChanged = true;
						resourceChanged = true;
					}

					string parameterValuePath = GetComputedParameterValuePath();
					if (ParameterValuePath != parameterValuePath)
					{
						ParameterValuePath = parameterValuePath;
						settingsChanged = true;
						resourceChanged = true;
					}

					// Always written, because batch size never affects the metadata.
					BatchSize = (int)batchSizeNumericUpDown.Value;

					string param = parametersUserControl.GetParametersAsString();
					if (Parameters != param)
					{
						Parameters = param;
						settingsChanged = true;
						if (hasExternalFields)
							resourceChanged = true;
					}

					var output = GetOutput();
					// Output metadata is rebuilt when a resource is chosen, there are no output
					// columns yet or the resource changed, and the connection is online.
					if (
						!String.IsNullOrEmpty(resourceComboBox.Text) &&
						(output.OutputColumnCollection.Count == 0 || resourceChanged) &&
						!connectionSelector.IsSelectedConnectionOffline()
					)
					{
						SetupMetadata(true);
					}
				}
				catch (Exception ex)
				{
					// On failure the page is shown again and the method returns false to the
					// caller.
					DisplayErrorMessage(ex);
					ShowPage();
					result = false;
				}
			}

			return result;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			RelayoutParametersPanel();
		}

		/// <summary>
		/// Sizes the value label to its text plus one extra "0" as padding, then trims it by any
		/// overflow past the grid's right edge. For example, a measured width of 200 with the
		/// panel's right edge at 600 and the grid's at 540 gives 140.
		/// </summary>
		void RelayoutParametersPanel()
		{
			// Skips until the table has laid out all three columns.
			if (parameterTableLayoutPanel.GetColumnWidths().Length < 3)
				return;

			Size size = System.Windows.Forms.TextRenderer.MeasureText(parameterValueLabel.Text + "0", parameterValueLabel.Font);
			int labelWidth = size.Width;
			parameterValueLabel.Width = labelWidth;

			if (parameterTableLayoutPanel.Right > parametersUserControl.Right)
			{
				labelWidth -= parameterTableLayoutPanel.Right - parametersUserControl.Right;
				parameterValueLabel.Width = labelWidth;
			}
		}

		/// <summary>
		/// Remembers the current resource, endpoint and parameters, switches connections, and then
		/// tries to restore them. If the resource is missing, the handler is called directly,
		/// because the selection may not change and so would not raise the event.
		/// </summary>
		void ConnectionSelector_SelectedIndexChanged(object sender, EventArgs e)
		{
			string name = connectionSelector.Text;
			if (name == Connection)
				return;

			using (new WaitCursor())
			{
				string tableName = resourceComboBox.Text;
				string endpointName = GetEndpoint()?.Id;
				string parameters = parametersUserControl.GetParametersAsString();

				Connection = name;
				deleteHelpButton.Visible = false;
				extendedMetadataCheckBox.Enabled = false;
				endpointHelpButton.Visible = false;

				parametersUserControl.ClearParameters();
				parametersUserControl.SetInteractionEnabled(false);

				FillTables();
				if (SelectTable(tableName))
				{
					FillEndpoints(endpointName);
					if (!String.IsNullOrEmpty(parameters))
					{
						parametersUserControl.LoadParametersInGrid(parameters);
					}
				}
				else
				{
					ResourceComboBox_SelectedIndexChanged(null, null);
				}
			}
		}

		/// <summary>
		/// After a new connection manager is created, the list is refilled and the new one is
		/// selected; cancelling leaves everything as it was.
		/// </summary>
		void EditConnectionButton_Click(object sender, EventArgs e)
		{
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection = NewConnection(RestSource.ConnectionDescription);
			if (connection != null)
			{
				FillConnections();
				connectionSelector.SelectByName(connection.Name);
			}
		}

		void FillConnections()
		{
			connectionSelector.SetConnections(GetConnectionsWithStatus(RestSource.ConnectionDescription));
		}

		/// <summary>
		/// Disabled when empty; the drop-down is widened so the longest name fits.
		/// </summary>
		void FillTables()
		{
			resourceComboBox.Items.Clear();
			resourceComboBox.Items.AddRange(GetTables(Article));
			resourceComboBox.Enabled = resourceComboBox.Items.Count > 0;

			using (Graphics g = CreateGraphics())
			{
				resourceComboBox.DropDownWidth = resourceComboBox.WidthToFitAllItems(g);
			}
		}

		/// <summary>
		/// Exact, case-sensitive match; an empty name never matches.
		/// </summary>
		bool SelectTable(string name)
		{
			if (String.IsNullOrEmpty(name))
				return false;

			foreach (string tableName in resourceComboBox.Items)
			{
				if (name == tableName)
				{
					resourceComboBox.SelectedItem = tableName;
					return true;
				}
			}

			return false;
		}

		void FillEndpoints()
		{
			FillEndpoints(ArticleEndpoint);
		}

		/// <summary>
		/// Picks the endpoint whose id matches, otherwise the default endpoint (the one with an
		/// empty id); if neither exists, the selection is left as it was.
		/// </summary>
		void FillEndpoints(string selectedEndpointId)
		{
			foreach (EndpointConfig endpointConfig in endpointComboBox.Items)
			{
				if (selectedEndpointId == endpointConfig.Id)
				{
					endpointComboBox.SelectedItem = endpointConfig;
					return;
				}
			}

			// couldn't find endpoint, try default endpoint
			EndpointConfig defaultEndpoint = GetDefaultEndpoint();
			if (defaultEndpoint != null)
			{
				endpointComboBox.SelectedItem = defaultEndpoint;
			}
		}

		EndpointConfig GetDefaultEndpoint()
		{
			foreach (EndpointConfig e in endpointComboBox.Items)
				if (e.IsDefault)
					return e;
			return null;
		}

		/// <summary>
		/// An empty value shows NoValuesMessage in normal colour; GetComputedParameterValuePath
		/// turns that text back into an empty string.
		/// </summary>
		void SetParameterValuePathLabelValue(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				parameterValueLabel.Text = Constants.NoValuesMessage;
				parameterValueLabel.ForeColor = SystemColors.ControlText;
			}
			else
			{
				parameterValueLabel.Text = value;
				parameterValueLabel.ForeColor = Color.Blue;
			}
		}

		/// <summary>
		/// Marks the settings as changed, records whether the fields are external and shows the
		/// resource help. Refilling the endpoints then cascades into the endpoint handler.
		/// </summary>
		void ResourceComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Resource resource = GetResource();
			settingsChanged = true;
			hasExternalFields = resource?.Fields?.External != null;
			deleteHelpButton.Visible = !String.IsNullOrEmpty(resource?.Documentation);

			extendedMetadataCheckBox.Enabled = true;
			if (!firstTime)
				extendMetadata = String.Empty; // clear if user manually changes table

			FillEndpointItems(resource);
			parametersUserControl.SetInteractionEnabled(true);

			if (fieldsHelpButton != null)
				fieldsHelpButton.Visible = !String.IsNullOrEmpty(resource?.Fields?.Documentation);

			toolTip.SetToolTip(resourceComboBox, resourceComboBox.SelectedItem?.ToString());
			FireValidationChangedEvent();
		}

		/// <summary>
		/// Rebuilds the preview label and reloads the parameters that have no External value. If
		/// some endpoint parameters are external, it asks the resource manager to resolve them; a
		/// failure is shown and the remaining steps are skipped.
		/// </summary>
		void EndpointComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (connectionSelector.IsSelectedConnectionOffline())
				return;

			EndpointConfig endpoint = GetEndpoint();
			endpointHelpButton.Visible = !String.IsNullOrEmpty(endpoint?.Documentation);

			previewLabel.Text = GetPreviewLabelText(endpoint?.Method, endpoint?.Url);

			parametersUserControl.ClearParameters();

			// This is a lazy query, so Count and Concat below re-run the filter.
			var defaultParameters = endpoint?.UserParameters?.Where(h => String.IsNullOrEmpty(h.External));
			parametersUserControl.LoadDefaultAndRequiredParameters (defaultParameters, false);

			// The counts differ only when at least one parameter has an External value.
			if (endpoint?.UserParameters != null && defaultParameters.Count() != endpoint.UserParameters.Count())
			{
				ResourceManager rm = (ResourceManager)GetResourceManager();
				UserParameter[] externalParameters;
				try
				{
					externalParameters = rm.GetExternalUserParameters(endpoint.UserParameters);
				}
				catch (Exception x)
				{
					DisplayErrorMessage(x);
					return;
				}

				if (externalParameters != null && externalParameters.Length != 0)
				{
					parametersUserControl.LoadDefaultAndRequiredParameters(externalParameters, true);
					defaultParameters = defaultParameters.Concat(externalParameters);
				}
			}

			// These steps only follow a user's change: focus the first empty parameter, clear the
			// value path and refresh the panel.
			if (!firstTime)
			{
				parametersUserControl.FocusOnFirstParameterWithNoValue();
				SetParameterValuePathLabelValue(String.Empty);
				parameterTableLayoutPanel.Visible = GetAvailableParameterValuePaths().Count > 1;
				RelayoutParametersPanel();
			}

			parametersUserControl.SetAvailableParameters(defaultParameters);
			computeBatchSize();

			FireValidationChangedEvent();
		}

		/// <summary>
		/// Only a selection containing "/[0]" becomes a value path, with each "/[0]" replaced by
		/// "/"; any other selection stores an empty path.
		/// </summary>
		void ParameterValuePathButton_Click(object sender, EventArgs e)
		{
			OutputTreeSelector treeControl = new OutputTreeSelector(GetAvailableParameterValuePaths());
			if (parameterValueLabel.Text != Constants.NoValuesMessage)
				treeControl.Expand(parameterValueLabel.Text);

			if (treeControl.ShowDialog() == DialogResult.OK)
			{
				settingsChanged = true;
				string value = treeControl.SelectedValue.Contains("/[0]") ?
					treeControl.SelectedValue.Replace("/[0]", "/") :
					String.Empty;
				SetParameterValuePathLabelValue(value);
				RelayoutParametersPanel();
			}
		}

		/// <summary>
		/// Asks the endpoint whether it supports batch size. Any failure, including a null manager
		/// offline, defaults to visible. While the batch size is hidden, the value-path panel takes
		/// its place.
		/// </summary>
		void computeBatchSize()
		{
			bool visible;
			try
			{
				visible = ((ResourceManager)GetResourceManager()).EndpointSupportsBatchSize();
			}
			catch
			{
				visible = true;
			}

			batchSizeLabel.Visible = visible;
			batchSizeNumericUpDown.Visible = visible;

			if (uiCreated)
				parameterTableLayoutPanel.Left = visible ? parameterTableLayoutLeft : batchSizeLabel.Left;
		}

		/// <summary>
		/// Produces the HTTP method followed by the colour-coded URL; without a URL it returns a
		/// placeholder path.
		/// </summary>
		static string GetPreviewLabelText(string method, string url)
		{
			if (String.IsNullOrEmpty(url))
				return "<change preview label> /collection/element";

			string prefix = "<change preview label> " + method + " ";
			string content = GetSyntaxHtml(url);
			return prefix + content;
		}

		/// <summary>
		/// Converts the template string into HTML where each token is colored according to its type.
		/// </summary>
		/// <returns>An HTML formatted string with color-coded tokens.</returns>
		static string GetSyntaxHtml(string template)
		{
			if (String.IsNullOrEmpty(template))
				return string.Empty;

			var tokens = DotJsTemplatesTokenizer.TokenizeTemplatedText(template);
			var sb = new StringBuilder();

			foreach (var token in tokens)
			{
				// Each token gets its own FONT tag, which the FormatLabelControl renders in
				// colour.
				sb.Append($"<FONT COLOR = \"{GetSyntaxColor(token.Type)}\">");
				sb.Append(token.Text);
				sb.Append("</FONT>");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Token types without a case throw, so a new tokenizer type needs a colour here.
		/// </summary>
		static string GetSyntaxColor(DotJsTemplatesTokenizer.TokenType type)
		{
			switch (type)
			{
				case DotJsTemplatesTokenizer.TokenType.Other:
					return "Crimson";
				case DotJsTemplatesTokenizer.TokenType.QuotedValue:
				case DotJsTemplatesTokenizer.TokenType.Value:
					return "DarkCyan";
				case DotJsTemplatesTokenizer.TokenType.Operator:
					return "SkyBlue";
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		void DeleteHelpButton_Click(object sender, EventArgs e)
		{
			DocUtils.DisplayDocumentation(GetResource().Documentation);
		}

		void EndpointHelpButton_Click(object sender, EventArgs e)
		{
			DocUtils.DisplayDocumentation(GetEndpoint()?.Documentation);
		}

		void FieldsHelpButton_Click(object sender, EventArgs e)
		{
			DocUtils.DisplayDocumentation(GetResource().Fields.Documentation);
		}

		/// <summary>
		/// Returns null when no connection is selected or it is offline, and raises
		/// OnConnectionAcquired on each success.
		/// </summary>
		IConnection GetAcquireConnection()
		{
			if (connectionSelector.SelectedIndex < 0 || connectionSelector.IsSelectedConnectionOffline())
				return null;

			IConnection connection = (IConnection)GetConnection();
			if (connection != null)
				OnConnectionAcquired?.Invoke(connection);

			return connection;
		}

		/// <summary>
		/// Any error is shown to the user and null is returned. This manager gets the extended
		/// metadata but, unlike GetResourceManager, no endpoint or parameters.
		/// </summary>
		Resource GetResource()
		{
			Resource resource = null;
			try
			{
				IConnection connection = GetAcquireConnection();
				if (connection != null && !String.IsNullOrEmpty(resourceComboBox.Text))
				{
					ResourceManager resourceManager = (ResourceManager)connection.GetResourceManager(resourceComboBox.Text);
					resourceManager.ExtendMetadata = extendedMetadataCheckBox.Checked ? extendMetadata : String.Empty;
					resource = resourceManager.Resource.Configuration;
				}
			}
			catch (Exception x)
			{
				DisplayErrorMessage(x);
			}

			return resource;
		}

		/// <summary>
		/// Reads with neither a Url nor a Result are skipped, and the rest are sorted ordinally by
		/// display text. Selecting index 0 raises the endpoint handler; with no items it is called
		/// directly so the grid and label still reset. The combo box is enabled only when there is
		/// a real choice.
		/// </summary>
		void FillEndpointItems(Resource resource)
		{
			List<EndpointConfig> endpoints = new List<EndpointConfig>();
			if (resource != null)
			{
				foreach (Read i in resource.Read)
				{
					if (String.IsNullOrEmpty(i.Url) && String.IsNullOrEmpty(i.Result))
						continue;

					endpoints.Add(new EndpointConfig(i));
				}
			}

			endpoints.Sort((x, y) => String.CompareOrdinal(x.ToString(), y.ToString()));

			endpointComboBox.Items.Clear();
			endpointComboBox.Items.AddRange(endpoints.ToArray());

			if (endpointComboBox.Items.Count > 0)
				endpointComboBox.SelectedIndex = 0;
			else
				EndpointComboBox_SelectedIndexChanged(null, null);

			endpointComboBox.Enabled = (endpointComboBox.Items.Count > 1);
		}

		void ExtendMetadataCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			editMetadataButton.Enabled = extendedMetadataCheckBox.Enabled && extendedMetadataCheckBox.Checked;
		}

		/// <summary>
		/// Starts from "&lt;ResourceName/&gt;" when there is no metadata yet. On OK it stores the
		/// text as the unsaved working copy and rebuilds the endpoints from the extended resource.
		/// </summary>
		void EditMetadataButton_Click(object sender, EventArgs e)
		{
			using (TextDlg form = new TextDlg())
			{
				form.Text = Res.RestSource.ExtendMetadataDescription;
				form.Format = Res.RestSource.MetadataFormat;
				form.TextResult = String.IsNullOrEmpty(extendMetadata) ? $"<{resourceComboBox.Text}/>" : extendMetadata;
				form.OnTextValidate += validateMetadata;

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					extendMetadata = form.TextResult;
					FillEndpointItems(GetResource());
				}
			}
		}

		/// <summary>
		/// The fragment is wrapped in a resources element and parsed as a configuration. The inner
		/// exception's message is preferred because it is usually the parse error.
		/// </summary>
		static bool validateMetadata(string value, ref string message)
		{
			bool result = true;
			try
			{
				WelreRio.Rest.Connection.LoadXmlConfiguration($"<resources>{value}</resources>");
			}
			catch (Exception x)
			{
				result = false;
				message = x.InnerException == null ? x.Message : x.InnerException.Message;
			}

			return result;
		}

		EndpointConfig GetEndpoint() => endpointComboBox.SelectedIndex == -1 ? null : (EndpointConfig)endpointComboBox.SelectedItem;

		IResourceManager GetResourceManager() => GetResourceManager(resourceComboBox.Text);

		/// <summary>
		/// Returns null without a connection. Otherwise it applies the current metadata, the
		/// endpoint id and the parameter string with variable placeholders replaced, split on
		/// PreviousPropertySeparator with empty entries dropped.
		/// </summary>
		IResourceManager GetResourceManager(string resourceName)
		{
			IConnection connection = GetAcquireConnection();
			if (connection == null)
				return null;

			IResourceManager resourceManager = connection.GetResourceManager(resourceName);
			resourceManager.ExtendMetadata = extendedMetadataCheckBox.Checked ? extendMetadata : String.Empty;
			resourceManager.Endpoint = GetEndpoint()?.Id;
			string parameterValues = VariablesPlaceholdersHelper.ReplaceValues(parametersUserControl.GetParametersAsString(), restSource, null, null, s => s.Replace(RestSource.PreviousPropertySeparator, RestSource.PropertySeparator));
			resourceManager.SetParameters(parameterValues.Split(new string[] { RestSource.PreviousPropertySeparator }, StringSplitOptions.RemoveEmptyEntries));

			return resourceManager;
		}

		void UpdatePreviewTabs(PreviewPage previewPage)
		{
			// Rebuilding the outputs also refreshes endpointCollections, which GetCollectionPathTo
			// relies on afterwards.
			previewOutputs = CreatePreviewOutputs();
			previewPage.SetViews(previewOutputs.Select(b => new PreviewPage.PreviewView(b.Output.Name, b.ResourceName)));
		}

		/// <summary>
		/// A single path uses the main output name, and several paths use outputs named after each
		/// path. Only the first path falls back to the main output, and paths without a matching
		/// output get no tab.
		/// </summary>
		List<PreviewOutputInfo> CreatePreviewOutputs()
		{
			var outputs = new List<PreviewOutputInfo>();
			endpointCollections = GetAvailableParameterValuePaths();

			for (int i = 0; i < endpointCollections.Count; i++)
			{
				string resourceName = endpointCollections[i];
				string outputName = endpointCollections.Count == 1 ? Res.RestSource.OutputName : Utils.GetObjectName(resourceName);

				IDTSOutput100 output = findOutputByName(outputName);
				if (output == null && i == 0) // In old versions the named output doesn't exist. We just use the main output where applicable.
					output = findOutputByName(Res.RestSource.OutputName);

				if (output != null)
					outputs.Add(new PreviewOutputInfo(resourceName, output));
			}
			return outputs;
		}

		IDTSOutput100 findOutputByName(string outputName)
		{
			foreach (IDTSOutput100 output in ComponentMetadata.OutputCollection)
			{
				// Error and dangling outputs are ignored, and names match case-insensitively.
				if (!output.IsErrorOut && !output.Dangling && output.Name.Equals(outputName, StringComparison.OrdinalIgnoreCase))
					return output;
			}
			return null;
		}

		/// <summary>
		/// Uses the selected tab's tag, or else the first output. The result is also stored in
		/// currentPreviewOutput for LoadPreviewGrid and showParameterValuePath.
		/// </summary>
		PreviewOutputInfo GetSelectedPreviewOutput(PreviewPage previewPage)
		{
			string selectedResource = previewPage.SelectedViewTag as string;
			if (String.IsNullOrEmpty(selectedResource) && previewOutputs.Count > 0)
				selectedResource = previewOutputs[0].ResourceName;

			PreviewOutputInfo previewOutput = previewOutputs.FirstOrDefault(b => b.ResourceName == selectedResource);
			currentPreviewOutput = previewOutput;
			return previewOutput;
		}

		/// <summary>
		/// Walks up from the collection to the selected resource and builds the path from the root
		/// down. For example, with table "orders" and collections "orders/lines" and
		/// "orders/lines/tax", "orders/lines/tax" gives ["orders", "orders/lines",
		/// "orders/lines/tax"]. The walk stops early if no parent is found.
		/// </summary>
		string[] GetCollectionPathTo(string resourceName)
		{
			var path = new List<string>();
			string tableName = resourceComboBox.Text;

			string name = resourceName;
			while (!String.IsNullOrEmpty(name))
			{
				path.Insert(0, name);
				if (name==tableName)
					break;

				name = getDirectParentResourceName(name);
			}

			return path.ToArray();
		}

		string getDirectParentResourceName(string resourceName)
		{
			// The parent is the longest collection that is a prefix followed by '/'.
			return endpointCollections.Where(b => resourceName.StartsWith(b + '/')).OrderByDescending(c => c.Length).FirstOrDefault();
		}

		/// <summary>
		/// Returns the first segment after the table name; for example, "orders/lines/tax" under
		/// "orders" gives ["lines"]. A name that is not under the table gives no fields.
		/// </summary>
		string[] GetParentFields(string resourceName)
		{
			string tableName = resourceComboBox.Text;
			if (String.IsNullOrEmpty(tableName) || !resourceName.StartsWith(tableName + "/"))
				return emptyFields;

			string parentFields = resourceName.Substring(tableName.Length + "/".Length);
			int index = parentFields.IndexOf('/');
			if (index >= 0)
				parentFields = parentFields.Substring(0, index);

			if (String.IsNullOrEmpty(parentFields))
				return emptyFields;

			return new string[] { parentFields };
		}

		void AddResourceRowValue(Dictionary<string, object> row, IResourceManager resourceManager, object resourceItem)
		{
			// Keys are the manager's Composite prefix plus the field id; AppendGridRow finds
			// values only when these keys equal the required field names.
			string compositeId = resourceManager.Composite;
			foreach (IField field in resourceManager.GetFields())
				row[compositeId + field.Id] = resourceManager.GetFieldValue(resourceItem, field.Id);
		}

		/// <summary>
		/// Each level fetches the child items of its parent item and copies the row, so siblings do
		/// not share values. Reaching the end of the path appends the accumulated row. After the
		/// last level, a highlighted empty row is added unless this output is the saved value path.
		/// </summary>
		void AddCompositePreviewGridRowsRecursively(PreviewPage previewPage, string[] path, int pathIndex, object resourceItem, Dictionary<string, object> row, bool hasStructuredPreview)
		{
			DoEvents(previewPage);
			if (pathIndex >= path.Length)
			{
				AppendGridRow(previewPage, row, hasStructuredPreview);
				return;
			}
			
			IResourceManager rm = GetResourceManager(path[pathIndex]);

			DoEvents(previewPage);
			var rd = rm.GetCompositeData(resourceItem);

			DoEvents(previewPage);
			if (rd != null)
			{
				foreach (object i in rd)
				{
					DoEvents(previewPage);
					var row2 = new Dictionary<string, object>(row);
					AddResourceRowValue(row2, rm, i);
					AddCompositePreviewGridRowsRecursively(previewPage, path, pathIndex + 1, i, row2, hasStructuredPreview);
				}
			}

			if (pathIndex == path.Length - 1 && !showParameterValuePath())
				AppendNestedLoadMoreRow(previewPage);
		}

		/// <summary>
		/// Fields missing from the row become null and then "{null}".
		/// </summary>
		void AppendGridRow(PreviewPage previewPage, Dictionary<string, object> row, bool hasStructuredPreview)
		{
			DataGridViewRow gridRow = previewPage.AddRow();
			for (int i = 0; i < requiredPreviewFields.Length; i++)
			{
				object val = null;
				row.TryGetValue(requiredPreviewFields[i], out val);
				val = NormalizePreviewCellValue(val);

				gridRow.Cells[hasStructuredPreview ? i + 1 : i].Value = val;
			}

			DoEvents(previewPage);
		}

		static object NormalizePreviewCellValue(object val)
		{
			if (val == null)
				return "{null}";

			// Binary values are shown only as their byte count.
			if (val is byte[])
				return ((byte[])val).Length + " bytes";

			return val;
		}

		static void AppendNestedLoadMoreRow(PreviewPage previewPage)
		{
			DataGridViewRow gridRow = previewPage.AddRow();
			gridRow.DefaultCellStyle.BackColor = Color.AliceBlue;
			gridRow.DefaultCellStyle.SelectionBackColor = Color.AliceBlue;
		}

		bool showParameterValuePath()
		{
			return currentPreviewOutput != null && !String.IsNullOrEmpty(ParameterValuePath) && currentPreviewOutput.Output.Name.Equals(ParameterValuePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// executionPreview is the shared link the request callback uses;
		/// UnsubscribeRequestPreviewProgress clears it.
		/// </summary>
		void SubscribeForRequestPreviewProgress(PreviewPage previewPage, IConnection connection)
		{
			executionPreview = previewPage;
			if (connection != null)
				connection.OnRequestExecuting += Connection_OnRequestExecuting;
		}

		void UnsubscribeRequestPreviewProgress(IConnection connection)
		{
			if (connection != null)
				connection.OnRequestExecuting -= Connection_OnRequestExecuting;

			executionPreview = null;
		}

		/// <summary>
		/// An OperationCanceledException thrown by DoEvents here propagates out of the request and
		/// is caught by LoadData.
		/// </summary>
		void Connection_OnRequestExecuting()
		{
			if (executionPreview != null)
			{
				DoEvents(executionPreview);
				executionPreview.IncrementRequestCount();
			}
		}

		/// <summary>
		/// Pumps pending UI messages so a cancel click is processed, and serves as the cancellation
		/// point throughout the preview.
		/// </summary>
		static void DoEvents(PreviewPage previewPage)
		{
			Application.DoEvents();
			if (previewPage.IsProgressCancellationRequested)
				throw new OperationCanceledException();
		}

		sealed class PreviewOutputInfo
		{
			readonly string resourceName;
			readonly IDTSOutput100 output;
			public PreviewOutputInfo(string resourceName, IDTSOutput100 output)
			{
				this.resourceName = resourceName;
				this.output = output;
			}

			public string ResourceName => resourceName;
			public IDTSOutput100 Output => output;
		}

		/// <summary>
		/// Wraps a Read configuration for the endpoint combo box; the display text is the label,
		/// otherwise the id, and NoValuesMessage for the default endpoint.
		/// </summary>
		sealed class EndpointConfig
		{
			readonly WelreRio.Rest.Configuration.Read config;
			public EndpointConfig(WelreRio.Rest.Configuration.Read config)
			{
				this.config = config;
			}

			public override string ToString()
			{
				if (!String.IsNullOrEmpty(config.Label))
					return config.Label;

				if (!IsDefault)
					return config.Id;

				//default endpoint has no id
				return Constants.NoValuesMessage;
			}

			public string Id => config.Id ?? String.Empty;

			public bool IsDefault => String.IsNullOrEmpty(config.Id);

			/// <summary>
			/// Never null, so callers can count and filter without a check.
			/// </summary>
			public UserParameter[] UserParameters => config.User ?? new UserParameter[0];

			public string Documentation => config.Documentation;

			public string Url => config.Url;

			public string Method => config.Method.ToString();
		}

		string GetExtendMetadata() => GetPropertyAsString(WelreRio.SqlServer.SSIS.RestSource.PropertyNameMetaData);

		void SetExtendMetadata(string value)
		{
			SetProperty(RestSource.PropertyNameMetaData, value);
		}

		string GetComputedParameterValuePath()
		{
			string value = parameterValueLabel.Text;
			if (value == Constants.NoValuesMessage)
				return String.Empty;

			return value;
		}

		void ParametersUserControl_ParameterEditorInformation(object sender, ParametersUserControl.ParameterEditorEventArgs e)
		{
			if (connectionSelector.IsSelectedConnectionOffline())
				return;

			var connection = GetAcquireConnection() as WelreRio.Rest.Connection;
			var endpoint = GetEndpoint();
			ParametersUserControl.LoadEditorInformation(connection, endpoint?.UserParameters, e);
		}

		/// <summary>
		/// After an edit, resolves the external parameters again, adds only those whose names are
		/// not already in the grid, updates the available list and hides the external rows.
		/// </summary>
		void ParametersUserControl_EndEditParametersInformation(object sender, ParametersUserControl.EditorParametersEventArgs e)
		{
			var endpoint = GetEndpoint();
			var availableUserParameter = endpoint?.UserParameters?.Where(c => String.IsNullOrEmpty(c.External));
			if (endpoint?.UserParameters == null || availableUserParameter.Count() == endpoint.UserParameters.Count())
				return;

			ResourceManager rm = (ResourceManager)GetResourceManager();

			IEnumerable<UserParameter> externalParameters;
			try
			{
				externalParameters = rm.GetExternalUserParameters(endpoint.UserParameters);
			}
			catch (Exception x)
			{
				DisplayErrorMessage(x);
				return;
			}

			HashSet<string> allParameterNames = parametersUserControl.GetRowNamesSet();

			parametersUserControl.LoadDefaultAndRequiredParameters(externalParameters?.Where(m=> !allParameterNames.Contains(m.Name)), true);
			parametersUserControl.SetAvailableParameters(externalParameters == null ? availableUserParameter : availableUserParameter.Concat(externalParameters));
			parametersUserControl.HideExternalParameters(externalParameters);
		}

		void ParametersUserControl_SelectionChanged(object sender, EventArgs e) => parameterTableLayoutPanel.Visible = GetAvailableParameterValuePaths().Count > 1;

		/// <summary>
		/// Lists the selected resource first, then the collections reported after a trial GetData.
		/// Errors are swallowed, leaving only the resource name.
		/// </summary>
		List<string> GetAvailableParameterValuePaths()
		{
			var list = new List<string>();

			var tableName = resourceComboBox.Text;
			if (String.IsNullOrEmpty(tableName))
				return list;

			list.Add(tableName);

			var resourceManager = GetResourceManager(tableName);
			if (resourceManager == null)
				return list;

			try
			{
				string error = String.Empty;
				resourceManager.GetData(emptyFields, -1, ref error);

				list.AddRange(resourceManager.GetCollections());
			}
			catch { }
			return list;
		}

		Label articleLabel;
		ConnectionSelector connectionSelector;
		Button editConnectionButton;
		Label collectionLabel;
		ComboBox resourceComboBox;
		Label batchSizeLabel;
		NumericUpDown batchSizeNumericUpDown;
		Button deleteHelpButton;
		CheckBox extendedMetadataCheckBox;
		Button editMetadataButton;
		ComboBox endpointComboBox;
		Label endpointLabel;
		Button endpointHelpButton;
		FormatLabelControl previewLabel;
		Label parameterLabel;
		Label parameterValueLabel;
		Button browseParameterValueButton;
		TableLayoutPanel parameterTableLayoutPanel;
		ParametersUserControl parametersUserControl;
		Button fieldsHelpButton;

		/// <summary>
		/// Set by the selection, value-path and save handlers; PrepareGridColumns consumes it to
		/// restart the preview.
		/// </summary>
		bool settingsChanged;
		bool hasExternalFields;
		/// <summary>
		/// Working copy of the extended metadata; it is written to the property only when the page
		/// is saved.
		/// </summary>
		string extendMetadata;
		bool uiCreated;
		/// <summary>
		/// The panel's designed left edge, captured once and restored when the batch size is shown
		/// again.
		/// </summary>
		int parameterTableLayoutLeft;
		PreviewPage executionPreview;
		PreviewOutputInfo currentPreviewOutput;
		readonly string[] emptyFields = new string[0];
	}
}
