/*
 * Wraps one SSIS pipeline component to raise events, read custom properties, map column names to
 * buffer indexes, turn per-column conversion failures into error codes, and rebuild output column
 * metadata. The main path is RefreshColumns, which takes a dictionary of output name to a list of
 * RefreshColumn entries. It first compares that dictionary against the current metadata. Only when
 * they differ does it create or remove outputs and then reset, prune, retype and add each output's
 * columns, in that order. In the designer the user confirms first through RefreshColsDlg, whose
 * SmartRefresh choice keeps existing columns. The only shared state is the wrapped component and
 * its display name.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;



namespace WelreRio.SqlServer.SSIS
{
	internal class ComponentHelper
	{
		/// <summary>
		/// Codes passed to ErrorSupport or returned to callers by HandleOutputColumnError; the
		/// values are used as they stand.
		/// </summary>
		private const int ErrorCodeRedirectRow = -1071628257;
		private const int ErrorCodeTruncation = -1071607766;
		private const int ErrorCodeColumnError = -1071607767;
		private const int ErrorCodeOverflowIgnored = -1071611003;
		private const int ErrorCodeNumericOutOfRange = -1071607560;

		private PipelineComponent m_component;
		private string m_componentName;

		public ComponentHelper(PipelineComponent component)
		{
			m_component = component;
            // Reads the public static ComponentDisplayName property of the component's runtime
            // type by reflection, so the concrete component class must declare it or construction
            // throws.
            m_componentName = (string)m_component.GetType().InvokeMember(
                "ComponentDisplayName",
                BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.Public,
                null, null, new object[0] );
		}

		public void CheckLicense()
		{
            // The display name identifies the component to the check, and anything it reports goes
            // through _LicenseLogHandler so it also shows as a component warning.
            License.Check(_LicenseLogHandler, m_componentName);
		}

        public void FireError(string message)
        {
            // The cancel flag set by the event is not used afterwards.
            bool cancel = false;
            m_component.ComponentMetaData.FireError(0, m_component.ComponentMetaData.Name, message, string.Empty, 0, out cancel);
        }

        public void FireWarning(string message)
        {
            m_component.ComponentMetaData.FireWarning(0, m_component.ComponentMetaData.Name, message, string.Empty, 0);
        }

        public void FireInformation(string message)
        {
            bool cancel = false;
            m_component.ComponentMetaData.FireInformation(0, m_component.ComponentMetaData.Name, message, string.Empty, 0, ref cancel);
        }

		public IDTSCustomProperty90 GetProperty(string name)
		{
			// GetObjectByName returns null rather than throwing when no property has this name.
			return m_component.ComponentMetaData.CustomPropertyCollection.GetObjectByName(name);
		}

        /// <summary>
        /// Returns defaultValue when the property is missing, its value is null, or the value is
        /// blank after trimming; otherwise returns the trimmed text, e.g. "  abc " gives "abc"
        /// while "   " gives the default.
        /// </summary>
        public string GetPropertyAsString(string name, string defaultValue)
        {
            string val = defaultValue;
            IDTSCustomProperty90 prop = GetProperty(name);
            if(prop != null && prop.Value != null)
            {
                string vs = prop.Value.ToString().Trim();
                if (!string.IsNullOrEmpty(vs))
                    val = vs;
            }
            return val;
        }

        public string GetPropertyAsString(string name)
        {
            return GetPropertyAsString(name, string.Empty);
        }

		public void RefreshColumns(ArrayList columns)
		{
			RefreshColumns(columns, true);
		}

		/// <summary>
		/// Keys the single list by the name of the first non-error output that GetOutput(false)
		/// finds.
		/// </summary>
		public void RefreshColumns(ArrayList columns, bool sort)
		{
			IDTSOutput90 output = GetOutput(false);
			System.Collections.Hashtable cols = new Hashtable();
			cols[output.Name] = columns;

			RefreshColumns(cols, sort);
		}


        /// <summary>
        /// Decision order: do nothing when every listed output already has exactly matching
        /// columns; run a full rebuild without asking when no listed non-error output has columns
        /// yet; otherwise, in the designer, let the user confirm and choose smart or full refresh,
        /// and outside it run a full rebuild.
        /// </summary>
        public void RefreshColumns(IDictionary columns, bool sort)
        {
            if (_HasSameColumns(columns))
                return;

            if (!_HasExistingColumns(columns))
            {
                _RefreshColumns(columns, sort, false);
                return;
            }

            if (Utils.IsRunningInDesignMode())
            {
                if (Application.OpenForms.Count > 0)
                {
                    // The dialog runs on the first open form's message loop via BeginInvoke, with
                    // that form as owner, and EndInvoke waits until the delegate has finished.
                    Form owner = Application.OpenForms[0];
                    IAsyncResult res = owner.BeginInvoke(new MethodInvoker(delegate
                    {
                        RefreshColsDlg dlg = new RefreshColsDlg();
                        if (dlg.ShowDialog(owner) == DialogResult.Cancel)
                            return;

                        _RefreshColumns(columns, sort, dlg.SmartRefresh);
                        // After the metadata changes, the editor's column page is asked to show
                        // itself again so it reflects the new columns.
                        _RefreshTab(owner);
                    }));
                    ((ManualResetEvent)res.AsyncWaitHandle).Set();
                    owner.EndInvoke(res);
                }
                else
                {
                    // With no open form the dialog runs modally without an owner, and no page
                    // refresh is attempted.
                    RefreshColsDlg dlg = new RefreshColsDlg();
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return;

                    _RefreshColumns(columns, sort, dlg.SmartRefresh);
                }
            }
            else
            {
                _RefreshColumns(columns, sort, false);
            }
        }

		/// <summary>
		/// Produces input name to (external column name to buffer index) for attached inputs only;
		/// detached inputs get no entry.
		/// </summary>
		public Hashtable GetInputColumnsIndex()
		{
            Hashtable cols = new Hashtable();
			foreach(IDTSInput90 input in m_component.ComponentMetaData.InputCollection)
			{
                if(input.IsAttached)
                    cols[input.Name] = GetInputColumnsIndex(input);
			}
			return cols;
		}

		public Hashtable GetInputColumnsIndex(IDTSInput90 input)
		{
			Hashtable cols = new Hashtable();
			foreach(IDTSInputColumn90 col in input.InputColumnCollection)
			{
                // Only columns mapped to external metadata are indexed, keyed by the external
                // column name rather than the input column name.
                if(col.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn90 extCol = input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                    // Relies on BufferManager and the input's buffer, which the pipeline supplies
                    // during execution.
                    cols[extCol.Name] = m_component.BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);
                }
			}
			return cols;
		}

		/// <summary>
		/// Builds output name to (external column name to buffer index). Every output gets an
		/// entry, possibly empty, and columns whose index resolves to -1 are left out.
		/// </summary>
		public Hashtable GetOutputColumnsIndex()
		{

            Hashtable outputs = new Hashtable();
			foreach(IDTSOutput90 output in m_component.ComponentMetaData.OutputCollection)
			{
                Hashtable cols = new Hashtable();
                for(int i = 0, count = output.OutputColumnCollection.Count; i < count; i++)
                {
                    IDTSOutputColumn90 col = output.OutputColumnCollection[i];
                    if(col.ExternalMetadataColumnID != 0)
                    {
                        IDTSExternalMetadataColumn90 extCol = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                        int colIndex = GetColumnBufferIndex(output.Buffer, output, col.Name);
                        if(colIndex != -1)
                            cols[extCol.Name] = colIndex;
                    }
                }

                outputs[output.Name] = cols;

			}

			return outputs;
		}

        /// <summary>
        /// Returns -1 for a detached output, and also when the column name or lineage lookup
        /// throws, because every exception is swallowed.
        /// </summary>
        public int GetColumnBufferIndex(int buffer, IDTSOutput90 output, string column)
        {
            int index = -1;
            try
            {
                if(output.IsAttached)
                {
                    index = m_component.BufferManager.FindColumnByLineageID(buffer, output.OutputColumnCollection[column].LineageID);
                }
            }
            catch(Exception)
            {
            }
            return index;
        }

        /// <summary>
        /// Does nothing for index -1 or a null value. If the write throws and the column is
        /// DT_WSTR, the string form is cut to MaxLength and written again, so a 12-character value
        /// into a 10-character column keeps the first 10. Other types stay unwritten, and in both
        /// cases a warning carries the first exception's message.
        /// </summary>
        public void SetErrorColumn(PipelineBuffer buffer, int index, object value)
        {
            if(index == -1 || value == null)
                return;

            try
            {
                buffer[index] = value;
            }
            catch(Exception ex)
            {
                BufferColumn col = buffer.GetColumnInfo(index);
                if(col.DataType == DataType.DT_WSTR)
                {
                    string val = value.ToString();
                    buffer[index] = val.Substring(0, Math.Min(val.Length, col.MaxLength));
                }
                FireWarning(ex.Message);
            }
        }

        /// <summary>
        /// Truncation (DoesNotFitBufferException) follows the column's TruncationRowDisposition;
        /// any other exception follows ErrorRowDisposition. RD_RedirectRow returns a code for the
        /// caller to attach to the redirected row. RD_FailComponent fires an error and throws. Any
        /// other disposition returns -1.
        /// </summary>
        public int HandleOutputColumnError(IDTSOutputColumn90 outColumn, Exception e)
        {
            int errorResult = -1;
            bool fireAgain = false;

            if(e is DoesNotFitBufferException)
            {
                switch(outColumn.TruncationRowDisposition)
                {
                case DTSRowDisposition.RD_RedirectRow:
                    errorResult = ErrorCodeRedirectRow;
                    break;
                case DTSRowDisposition.RD_FailComponent:
                    m_component.ErrorSupport.FireErrorWithArgs(ErrorCodeTruncation,
                        out fireAgain,
                        m_component.ComponentMetaData.IdentificationString,
                        outColumn.IdentificationString);
                    throw new PipelineComponentHResultException(ErrorCodeTruncation);
                }
            }
            else
            {
                switch(outColumn.ErrorRowDisposition)
                {
                case DTSRowDisposition.RD_RedirectRow:
                    // An overflow gets ErrorCodeOverflowIgnored; any other exception uses the
                    // HRESULT that interop assigns to it.
                    if(e is OverflowException)
                        errorResult = ErrorCodeOverflowIgnored;
                    else
                        errorResult = Marshal.GetHRForException(e);
                    break;
                case DTSRowDisposition.RD_FailComponent:
                    int errorCode;
                    // An overflow first raises its own out-of-range error naming the column, and
                    // then the general column error that carries ErrorCodeNumericOutOfRange.
                    if(e is OverflowException)
                    {
                        errorCode = ErrorCodeNumericOutOfRange;
                        m_component.ErrorSupport.FireErrorWithArgs(ErrorCodeNumericOutOfRange,
                            out fireAgain,
                            outColumn.IdentificationString);
                    }
                    else
                    {
                        errorCode = Marshal.GetHRForException(e);
                    }

                    m_component.ErrorSupport.FireErrorWithArgs(ErrorCodeColumnError,
                        out fireAgain,
                        m_component.ComponentMetaData.IdentificationString,
                        errorCode,
                        outColumn.IdentificationString);

                    // The thrown exception carries ErrorCodeColumnError whichever code was
                    // reported in the event.
                    throw new PipelineComponentHResultException(ErrorCodeColumnError);
                }
            }
            return errorResult;
        }

		/// <summary>
		/// Returns the first output whose IsErrorOut equals errorOut, or null when there is none;
		/// when there are several regular outputs, only the first in collection order is returned.
		/// </summary>
		public IDTSOutput90 GetOutput(bool errorOut)
		{
            IDTSOutput90 foundOutput = null;
			foreach(IDTSOutput90 output in m_component.ComponentMetaData.OutputCollection)
			{
                if(output.IsErrorOut == errorOut)
                {
                    foundOutput = output;
                    break;
                }
			}
			return foundOutput;
		}

        #region Private methods

        /// <summary>
        /// Each non-empty part is raised as a component warning before the default handler runs, so
        /// reports appear in the package and still reach the default logging.
        /// </summary>
        private void _LicenseLogHandler(Exception e, string message)
        {
            if(e != null)
            {
                FireWarning(e.Message);
            }
            if(!string.IsNullOrEmpty(message))
            {
                FireWarning(message);
            }
            License.DefaultLogHandler(e, message);
        }

        /// <summary>
        /// Outputs are reconciled first so that every key resolves in OutputCollection. A full
        /// refresh clears columns before pruning, so only additions remain. A smart refresh keeps
        /// surviving columns, retypes them, then adds the missing ones. Each value must be an
        /// ArrayList of RefreshColumn.
        /// </summary>
        private void _RefreshColumns(IDictionary columns, bool sort, bool smart)
        {
            _RefreshOutputs(columns);

            foreach(DictionaryEntry de in columns)
            {
                IDTSOutput90 output = m_component.ComponentMetaData.OutputCollection[de.Key];
                ArrayList refreshCols = (ArrayList)de.Value;

                // ArrayList.Sort reorders the caller's list in place.
                if(sort)
                    refreshCols.Sort();

                if(!smart)
                    _ResetColumns(output);

                _RemoveOldColumns(output, refreshCols);

                _UpdateColumns(output, refreshCols);

                _AddNewColumns(output, refreshCols);
            }
        }

        /// <summary>
        /// Missing outputs are created in sorted name order, with external metadata on and
        /// SynchronousInputID 0. Then every output whose name is not a key is deleted, error
        /// outputs included.
        /// </summary>
        private void _RefreshOutputs(IDictionary columns)
        {
            ArrayList outputNames = new ArrayList(columns.Keys);
            outputNames.Sort();
            foreach(string outputName in outputNames)
            {
                IDTSOutput90 output = null;
                try
                {
                    output = m_component.ComponentMetaData.OutputCollection[outputName];
                }
                catch
                {
                    // The indexer throws for an unknown name, and that exception is what triggers
                    // creation.
                    output = m_component.ComponentMetaData.OutputCollection.New();
                    output.Name = outputName;
                    output.ExternalMetadataColumnCollection.IsUsed = true;
                    output.ExclusionGroup = 0;
                    output.SynchronousInputID = 0;
                }
            }

            {
                int outputCount = m_component.ComponentMetaData.OutputCollection.Count;
                {
                    // Runs backwards so that removing an output does not shift the indexes still
                    // to visit.
                    for(int i = outputCount - 1; i >= 0; i--)
                    {
                        IDTSOutput90 output = m_component.ComponentMetaData.OutputCollection[i];
                        if(!columns.Contains(output.Name))
                        {
                            m_component.ComponentMetaData.OutputCollection.RemoveObjectByID(output.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On an error output, only columns with SpecialFlags 0 are removed, so the flagged error
        /// columns stay; on other outputs, all output and external columns are cleared.
        /// </summary>
        private void _ResetColumns(IDTSOutput90 output)
        {
            if(output.IsErrorOut)
            {
                for(int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    if(output.OutputColumnCollection[i].SpecialFlags == 0)
                        output.OutputColumnCollection.RemoveObjectByIndex(i);
                }
            }
            else
            {
                output.OutputColumnCollection.RemoveAll();
                output.ExternalMetadataColumnCollection.RemoveAll();
            }
        }

        /// <summary>
        /// With external metadata in use, each external column missing from the list is removed
        /// together with the output column bound to it. Otherwise, output columns with SpecialFlags
        /// 0 whose names are missing from the list are removed. Both loops run backwards so the
        /// indexes still to visit stay valid.
        /// </summary>
        private void _RemoveOldColumns(IDTSOutput90 output, ArrayList refreshCols)
        {
            if(output.ExternalMetadataColumnCollection.IsUsed)
            {
                int columnCount = output.ExternalMetadataColumnCollection.Count;
                for(int idx = columnCount - 1; idx >= 0; idx--)
                {
                    IDTSExternalMetadataColumn90 col = output.ExternalMetadataColumnCollection[idx];
                    if(!refreshCols.Contains(col.Name))
                    {
                        IDTSOutputColumn90 outCol = output.OutputColumnCollection.GetOutputColumnByExternalID(col.ID);
                        if(outCol != null)
                            output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                        output.ExternalMetadataColumnCollection.RemoveObjectByID(col.ID);
                    }
                }
            }
            else
            {
                int columnCount = output.OutputColumnCollection.Count;
                for(int idx = columnCount - 1; idx >= 0; idx--)
                {
                    IDTSOutputColumn90 col = output.OutputColumnCollection[idx];
                    if(col.SpecialFlags == 0 && !refreshCols.Contains(col.Name))
                        output.OutputColumnCollection.RemoveObjectByID(col.ID);
                }
            }
        }

        /// <summary>
        /// Retypes each surviving column with SpecialFlags 0 from the list entry of the same name;
        /// flagged columns are untouched.
        /// </summary>
        private void _UpdateColumns(IDTSOutput90 output, ArrayList refreshCols)
        {
            foreach(IDTSOutputColumn90 outCol in output.OutputColumnCollection)
            {
                if(outCol.SpecialFlags == 0)
                {
                    if(output.ExternalMetadataColumnCollection.IsUsed)
                    {
                        if(outCol.ExternalMetadataColumnID != 0)
                        {
                            IDTSExternalMetadataColumn90 extCol = output.ExternalMetadataColumnCollection.GetObjectByID(outCol.ExternalMetadataColumnID);

                            // Relies on _RemoveOldColumns having run first, so every remaining
                            // external column name is present in the list.
                            RefreshColumn refreshCol = (RefreshColumn)refreshCols[refreshCols.IndexOf(extCol.Name)];

                            // The output column is retyped only while it still matches its
                            // external column. An output column whose type was changed separately
                            // keeps that type, while the external column always takes the new one.
                            if(outCol.DataType == extCol.DataType &&
                                outCol.Length == extCol.Length &&
                                outCol.Precision == extCol.Precision &&
                                outCol.Scale == extCol.Scale &&
                                outCol.CodePage == extCol.CodePage)
                            {
                                outCol.SetDataTypeProperties(
                                    refreshCol.DataType,
                                    refreshCol.Length,
                                    refreshCol.Precision,
                                    refreshCol.Scale,
                                    refreshCol.CodePage);
                            }

                            extCol.DataType = refreshCol.DataType;
                            extCol.Length = refreshCol.Length;
                            extCol.Precision = refreshCol.Precision;
                            extCol.Scale = refreshCol.Scale;
                            extCol.CodePage = refreshCol.CodePage;
                            _SetCustomProperties(refreshCol.Properties, extCol.CustomPropertyCollection);
                        }
                    }
                    else
                    {
                        // Without external metadata, output columns are matched to entries by
                        // their own name.
                        RefreshColumn refreshCol = (RefreshColumn)refreshCols[refreshCols.IndexOf(outCol.Name)];

                        outCol.SetDataTypeProperties(
                            refreshCol.DataType,
                            refreshCol.Length,
                            refreshCol.Precision,
                            refreshCol.Scale,
                            refreshCol.CodePage);

                        _SetCustomProperties(refreshCol.Properties, outCol.CustomPropertyCollection);
                    }
                }
            }
        }

        /// <summary>
        /// Existing names are collected case-insensitively, from external columns or from output
        /// columns when external metadata is off. Each list entry not among them gets a new output
        /// column, plus a bound external column when external metadata is used. Custom properties
        /// go on the external column if one exists, otherwise on the output column.
        /// </summary>
        private void _AddNewColumns(IDTSOutput90 output, ArrayList refreshCols)
        {
            Hashtable existingCols = Utils.CreateCaseInsensitiveHashtable();

            if(output.ExternalMetadataColumnCollection.IsUsed)
            {
                foreach(IDTSExternalMetadataColumn90 extCol in output.ExternalMetadataColumnCollection)
                    existingCols[extCol.Name] = null;
            }
            else
            {
                foreach(IDTSOutputColumn90 outCol in output.OutputColumnCollection)
                    existingCols[outCol.Name] = null;
            }

            foreach(RefreshColumn refreshCol in refreshCols)
            {
                if(!existingCols.Contains(refreshCol.Name))
                {
                    IDTSExternalMetadataColumn90 extCol = null;
                    if(output.ExternalMetadataColumnCollection.IsUsed)
                    {
                        extCol = output.ExternalMetadataColumnCollection.New();

                        extCol.Name = refreshCol.Name;
                        extCol.DataType = refreshCol.DataType;
                        extCol.Length = refreshCol.Length;
                        extCol.Precision = refreshCol.Precision;
                        extCol.Scale = refreshCol.Scale;
                        extCol.CodePage = refreshCol.CodePage;

                        _SetCustomProperties(refreshCol.Properties, extCol.CustomPropertyCollection);
                    }

                    IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();

                    // A non-empty OutputName renames only the output column, while Name still
                    // names the external column and is the key checked against existing names.
                    outCol.Name = string.IsNullOrEmpty(refreshCol.OutputName)
                        ? refreshCol.Name : refreshCol.OutputName;
                    
                    outCol.SetDataTypeProperties(
                        refreshCol.DataType,
                        refreshCol.Length,
                        refreshCol.Precision,
                        refreshCol.Scale,
                        refreshCol.CodePage);

                    if(extCol == null)
                    {
                        _SetCustomProperties(refreshCol.Properties, outCol.CustomPropertyCollection);
                    }
                    else
                    {
                        outCol.ExternalMetadataColumnID = extCol.ID;
                    }

                    // Components that use dispositions start each new column as fail-on-error and
                    // fail-on-truncation.
                    if(m_component.ComponentMetaData.UsesDispositions)
                    {
                        outCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                        outCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        outCol.ErrorOrTruncationOperation = Res.Common.ErrorOrTruncationOperationConversion;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the editor's column page by walking control names and type names of the hosting
        /// form, then calls its public ShowPage method by reflection. If the layout or names
        /// differ, page stays null and nothing happens.
        /// </summary>
        private void _RefreshTab(Form owner)
        {
            // find required page
            object page = null;
            // The name of the form's base type selects which layout to search.
            switch(owner.GetType().BaseType.Name)
            {
            case "DataFlowComponentForm":
                {
                    Control panelTreeViews = owner.Controls["panelTreeViews"];
                    if(panelTreeViews != null)
                    {
                        Control panelPages = panelTreeViews.Controls["panelPages"];
                        if(panelPages != null)
                        {
                            foreach(Control child in panelPages.Controls)
                            {
                                // Only a visible child whose type name starts with
                                // DataFlowSourceColumnsPage qualifies.
                                if(child.Visible && child.GetType().Name.StartsWith(
                                    "DataFlowSourceColumnsPage"))
                                {
                                    page = child;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
            case "DtsForm":
                {
                    TabControl tabControl = (TabControl)owner.Controls["tabControl"];
                    if(tabControl != null)
                    {
                        // Here only the currently selected tab is searched.
                        foreach(Control child in tabControl.SelectedTab.Controls)
                        {
                            if(child.GetType().Name == "DataFlowSourceMappingPage")
                            {
                                page = child;
                                break;
                            }
                        }
                    }
                    break;
                }
            }
            if(page != null)
            {
                page.GetType().InvokeMember("ShowPage", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, page, new Object[] { });
            }
        }

        /// <summary>
        /// True when at least one listed output exists, is not an error output, and already has
        /// output columns; names not yet in OutputCollection make the indexer throw and are
        /// skipped.
        /// </summary>
        private bool _HasExistingColumns(IDictionary columns)
        {
            bool hasOutputs = false;
            foreach(DictionaryEntry de in columns)
            {
                IDTSOutput90 output = null;
                try
                {
                    output = m_component.ComponentMetaData.OutputCollection[de.Key];
                }
                catch
                {
                    continue;
                }

                if(!output.IsErrorOut && output.OutputColumnCollection.Count > 0)
                {
                    hasOutputs = true;
                    break;
                }
            }
            return hasOutputs;
        }

        /// <summary>
        /// Writes each table entry as a custom property, creating the property when the indexer
        /// throws for an unknown name. A null table does nothing, and existing properties absent
        /// from the table are left unchanged.
        /// </summary>
        private void _SetCustomProperties(Hashtable props, IDTSCustomPropertyCollection90 customProps)
        {
            if(props == null)
                return;

            foreach(DictionaryEntry de in props)
            {
                IDTSCustomProperty90 prop = null;
                try
                {
                    prop = customProps[de.Key];
                }
                catch
                {
                    prop = customProps.New();
                    prop.Name = (string)de.Key;
                }
                prop.Value = de.Value;
            }
        }

        /// <summary>
        /// Returns false as soon as any listed output is missing, has a different column count,
        /// lacks a column with the entry's output name, or differs in data type, length, precision,
        /// scale or code page. For example, a 3-column output against a 3-entry list whose second
        /// entry has Length 50 where the column has 40 gives false. An empty dictionary gives true.
        /// </summary>
        private bool _HasSameColumns(IDictionary columns)
        {
            bool sameColumns = true;
            foreach(DictionaryEntry de in columns)
            {
                IDTSOutput90 output = null;
                try
                {
                    output = m_component.ComponentMetaData.OutputCollection[de.Key];
                }
                catch
                {
                    sameColumns = false;
                    break;
                }

                ArrayList refreshCols = (ArrayList)de.Value;
                // The count includes every output column, so flagged columns on an error output
                // count too.
                if(refreshCols.Count != output.OutputColumnCollection.Count)
                {
                    sameColumns = false;
                    break;
                }

                foreach(RefreshColumn refreshCol in refreshCols)
                {
                    IDTSOutputColumn90 outCol = null;

                    string columnName = string.IsNullOrEmpty(refreshCol.OutputName) ? refreshCol.Name : refreshCol.OutputName;
                    try
                    {
                        outCol = output.OutputColumnCollection[columnName];
                    }
                    catch
                    {
                        sameColumns = false;
                        // This break leaves only the inner loop; the check after the loop then
                        // leaves the outer one.
                        break;
                    }

                    if(
                        refreshCol.DataType != outCol.DataType ||
                        refreshCol.Length != outCol.Length ||
                        refreshCol.Precision != outCol.Precision ||
                        refreshCol.Scale != outCol.Scale ||
                        refreshCol.CodePage != outCol.CodePage
                        )
                    {
                        sameColumns = false;
                        break;
                    }
                }

                if(!sameColumns)
                    break;
            }
            return sameColumns;
        }

        #endregion
	}
}
