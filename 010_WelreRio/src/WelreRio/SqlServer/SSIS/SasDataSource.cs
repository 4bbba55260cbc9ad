/*
 * Reads observations from a file-backed SasDataSet and pushes them as rows into a main output and
 * an error output of a data flow. At design time, ProvideComponentProperties creates the FILE
 * connection, a hidden property that holds the component, the main output and the error output.
 * ReinitializeMetaData then builds the columns of both outputs from the data set's variables,
 * using GetDtsTypeFromVariable. At run time, AcquireConnections opens m_dataSet from the
 * connection manager's path, and PrimeOutput maps columns to variables with _GetColumnIdx,
 * converts values with _GetVarValue and redirects rows that fail. ReleaseConnections disposes the
 * data set. m_dataSet is the state these methods share, so PrimeOutput and ReinitializeMetaData
 * need AcquireConnections to have opened it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;

using WelreRio.Sas;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The LocalizationType names this class, so the static ComponentDescription and
    /// ComponentDisplayName properties further down supply the text shown for the component.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Sas.DataSource.Icon.ico",
        LocalizationType = typeof(SasDataSource))]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    public class SasDataSource : PipelineComponent
    {
        #region Constants

        /// <summary>
        /// These strings must match exactly between ProvideComponentProperties, which creates the
        /// property and the connection, and Initialize and AcquireConnections, which look them up
        /// by name.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string FileConnection = "FILE";            
        }

        #endregion

        #region Member variables

        /// <summary>
        /// Created in the constructor and used throughout for property lookup, column refresh,
        /// per-column error dispositions and warnings.
        /// </summary>
        ComponentHelper m_helper;

        /// <summary>
        /// Stays null until AcquireConnections opens it, and is set back to null whenever it is
        /// disposed.
        /// </summary>
        private SasDataSet m_dataSet = null;

        #endregion

        #region Component methods

        public SasDataSource()
        {
            m_helper = new ComponentHelper(this);
        }

        //  Provides design-time initialization. At design time, the 
        //  Initialize method is called once when the data flow component is 
        //  added to the Data Flow task. The method is not called when the 
        //  package loads.
        public override void Initialize()
        {
            base.Initialize();

            // Stores the current instance in the ComponentObject property. An ApplicationException
            // from the lookup is reported and rethrown as a failure HRESULT; the empty catch lets
            // Initialize return normally on any other exception.
            try
            {
                IDTSCustomProperty90 prop = null;
                prop = m_helper.GetProperty(Consts.ComponentObject);
                prop.Value = this;
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.UnexpectedException, 
                    out cancel,
                    new object[] { ex.Message });
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception)
            {
            }
        }

        //  The PrimeOutput method is called once per data flow component, and 
        //  it is where all the work is done in sources (components with no 
        //  inputs), transformations (components with inputs and outputs), and 
        //  destinations (components with no outputs).
        //  This method is called after all components have been validated and 
        //  have acquired their connections to any external data source.
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {            
            try 
            {
                // Holds one entry per main output column: either an index into m_dataSet.Variables
                // or -1 when the column has no matching variable.
                int[] colIdxs = _GetColumnIdx();
                IDTSOutput90 errOutput = null;
                PipelineBuffer errBuffer = null;
                int idErrOutput = 0;
                int idErrIndex = 0;
                // GetErrorOutputInfo gives both the ID of the error output and its position among
                // the outputs; the position is used to pick the error buffer.
                GetErrorOutputInfo(ref idErrOutput, ref idErrIndex);
                // The error buffer is looked up only when more than one buffer is passed in. If
                // the error output is not attached, errBuffer stays null and failures are reported
                // instead of redirected.
                if (outputs > 1)
                {
                    errOutput = ComponentMetaData.OutputCollection.GetObjectByID(idErrOutput);
                    errBuffer = errOutput.IsAttached ? buffers[idErrIndex] : null;
                }
                // The main output is whichever passed ID is not the error output. For example,
                // with outputIDs {7, 5} and error output ID 7, outIdx is 1 and the main output is
                // ID 5.
                int outIdx = outputIDs[0] == idErrOutput ? 1 : 0;
                IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[outIdx]);
                PipelineBuffer buffer = buffers[outIdx];
                int cnt = output.OutputColumnCollection.Count;
                // Each observation becomes one main-output row. A column with index -1 is skipped,
                // so nothing is written to it.
                foreach (Observation obs in m_dataSet)
                {
                    buffer.AddRow();
                    for (int i = 0; i < cnt; i++)
                    {
                        int outIndex = colIdxs[i];
                        if (-1 == outIndex)
                            continue;
                        IDTSOutputColumn90 column = output.OutputColumnCollection[i];
                        // _GetVarValue returns null for a missing numeric (NaN) and for blank
                        // text, and those become database nulls.
                        Object value = _GetVarValue(column, obs[outIndex].Value);
                        if (null == value)
                        {
                            buffer.SetNull(i);
                            continue;
                        }
                        int errorCode = -1;
                        // A failed assignment is passed to HandleOutputColumnError. A result of -1
                        // leaves the column as it is and moves on to the next column; any other
                        // value is used as the error code below.
                        try
                        {
                            buffer[i] = value;
                            continue;
                        }
                        catch (Exception error)
                        {
                            errorCode = m_helper.HandleOutputColumnError(column, error);
                            if (-1 == errorCode)
                                continue;
                        }
                        // With no error buffer, the failure is raised as an error event and the
                        // loop continues with the next column, so the row stays in the main
                        // output.
                        if (null == errBuffer)
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(
                                (int)ErrorCode.UnexpectedException,
                                out cancel,
                                new object[] { string.Format(Res.Common.FailedToProcess_2P, value, column.Name) });
                        }
                        else
                        {
                            // Redirection moves the whole row: it is removed from the main buffer
                            // and every column of the observation is copied into the error buffer.
                            // A column that cannot be converted or assigned is set to null rather
                            // than stopping the copy.
                            buffer.RemoveRow();
                            errBuffer.AddRow();
                            for (int j = 0; j < cnt; j++)
                            {
                                try
                                {
                                    IDTSOutputColumn90 col = errOutput.OutputColumnCollection[j];
                                    errBuffer[j] = 
                                        _GetVarValue(col, obs[colIdxs[j]].Value);
                                }
                                catch
                                {
                                    errBuffer.SetNull(j);
                                }
                            }
                            // Records the error code and the ID of the column that failed, then
                            // breaks out so the observation's remaining columns are not processed.
                            errBuffer.SetErrorInfo(errOutput.ID, errorCode, column.ID);
                            break;
                        }
                    }
                }
                // End of rowset must be signalled on each buffer this method writes to, after the
                // last observation, so that downstream components can finish.
                buffer.SetEndOfRowset();
                if (null != errBuffer)
                    errBuffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Any exception that escapes row production is reported twice, once with the full
                // exception text and once with the component's identification string, and then
                // fails the component.
                bool cancel;
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.UnexpectedException, out cancel, new object[] { ex.ToString() });
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.FailComponentExit, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException((int)ErrorCode.FailComponentExit);
            }
        }

        /// <summary>
        /// A missing FILE connection entry and a connection entry without a manager are reported
        /// with different error codes before any file is opened.
        /// </summary>
        public override void AcquireConnections(Object transaction)
        {
            // Set File data source ..
            IDTSRuntimeConnection90 file;
            try
            {
                file = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.InvalidConnectionManager, out cancel, new object[] { Consts.FileConnection });
                throw new PipelineComponentHResultException((int)ErrorCode.InvalidConnectionManager);
            }
            IDTSConnectionManager90 cmgrFile = file.ConnectionManager;
            if (cmgrFile == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.ConnectionManagerNotFound, out cancel, new object[] { file.ConnectionManagerID });
                throw new PipelineComponentHResultException((int)ErrorCode.ConnectionManagerNotFound);
            }

            try
            {
                // Open our connection ...
                string filepath = (string)cmgrFile.AcquireConnection(null);

                // The connection manager's AcquireConnection result is cast to a string and used
                // as the file path. LicenseHandler is assigned before Open is called.
                m_dataSet = new SasDataSet();

                m_dataSet.LicenseHandler = _LicenseHandler;

                m_dataSet.Open(filepath);
            }
            catch (Exception ex)
            {
                // On failure, a partly created data set is disposed and cleared, so m_dataSet is
                // never left holding a set that did not open.
                if( null != m_dataSet )
                {
                    m_dataSet.Dispose();
                    m_dataSet = null;
                }

                bool cancel;
                ErrorSupport.FireErrorWithArgs((int)ErrorCode.UnexpectedException, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException((int)ErrorCode.CannotAcquireConnectionFromConnectionManager);
            }            
        }

        /// <summary>
        /// Disposes the data set opened by AcquireConnections; when nothing is open, the call does
        /// nothing.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (null != m_dataSet)
            {
                m_dataSet.Dispose();
                m_dataSet = null;
            }
        }               

        /// <summary>
        /// The component's own checks run only when the base status is not already corrupt. They
        /// require no inputs, exactly two outputs (main and error) and dispositions turned on.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if (DTSValidationStatus.VS_ISCORRUPT != status)
            {
                if (0 != ComponentMetaData.InputCollection.Count)
                    return DTSValidationStatus.VS_ISCORRUPT;
                
                if (2 != ComponentMetaData.OutputCollection.Count)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs((int)ErrorCode.InvalidNoOfComponentInputOutput, out cancel, new object[] { 2 });
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                if (!ComponentMetaData.UsesDispositions)
                {
                    bool cancel;
                    ErrorSupport.FireError((int)ErrorCode.ComponentMustBeSync, out cancel);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // An empty external metadata collection on the main output returns
                // VS_NEEDSNEWMETADATA, which leads the designer to call ReinitializeMetaData.
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    int id = 0, ix = 0;
                    GetErrorOutputInfo(ref id, ref ix);
                    IDTSOutputCollection90 outs = ComponentMetaData.OutputCollection;
                    // The main output is the other of the two outputs: an error index of 0 selects
                    // outs[1], and any other index selects outs[0].
                    IDTSOutput90 output = outs[0 == ix ? 1 : 0];
                    if( 0 == output.ExternalMetadataColumnCollection.Count )
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            return status;
        }

        /// <summary>
        /// Builds exactly the layout Validate checks for: one runtime connection, one hidden custom
        /// property, a main output and an error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Start from a clean slate
            RemoveAllInputsOutputsAndCustomProperties();

            // uses dispositions
            ComponentMetaData.UsesDispositions = true;

            // Component info
            ComponentMetaData.Description = Res.SasDataSource.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description
                + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;"
                + 0.ToString();

            // Define input/output
            IDTSRuntimeConnection90 conn;
            conn = ComponentMetaData.RuntimeConnectionCollection.New();
            conn.Name = Consts.FileConnection;
            conn.Description = Res.Connections.FileConnectionDescription;

            IDTSCustomProperty90 prop = null;
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            // The NOTBROWSABLE type converter keeps this property out of the property grid.
            prop.Value = this;
            prop.TypeConverter = "NOTBROWSABLE";

            IDTSOutput90 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.SasDataSource.OutputName;
            // External metadata is used on the main output and validated, which is how Validate
            // detects that columns have not been built yet.
            output.ExternalMetadataColumnCollection.IsUsed = true;

            ComponentMetaData.ValidateExternalMetadata = true;

            // Adds the second output, which brings the output count to the two that Validate
            // requires.
            AddErrorOutput(Res.SasDataSource.ErrorOutput, 0, 0);
        }

        
        /// <summary>
        /// Builds two column lists in variable order, one column per variable in each. Main columns
        /// get types from GetDtsTypeFromVariable; error columns are all DT_WSTR of length 250, so
        /// any value can be carried as text. m_dataSet must already be open.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            SasVariable[] variables = new SasVariable[m_dataSet.Variables.Count];
            m_dataSet.Variables.CopyTo(variables);

            ArrayList columns = new ArrayList();
            ArrayList errCol = new ArrayList();

            foreach (SasVariable variable in variables)
            {
                String name = variable.Name;

                // Non-error output
                RefreshColumn col = new RefreshColumn();
                col.Name = name;
                GetDtsTypeFromVariable(variable, out col.DataType, out col.Length,
                    out col.Precision, out col.Scale, out col.CodePage);
                columns.Add(col);

                // Error output
                RefreshColumn errc = new RefreshColumn();
                errc.Name = name;
                errc.DataType = DataType.DT_WSTR;
                errc.Length = 250;
                errCol.Add(errc);
            }

            int idErrOutput = 0;
            IDTSOutput90 realOutput = null;
            IDTSOutput90 errOutput = null;
            int idErrIndex = 0;
            GetErrorOutputInfo(ref idErrOutput, ref idErrIndex);
            // The error output's position decides which of the two outputs is the real one.
            if (0 == idErrIndex)
            {
                realOutput = ComponentMetaData.OutputCollection[1];
                errOutput = ComponentMetaData.OutputCollection[0];
            } 
            else
            {
                realOutput = ComponentMetaData.OutputCollection[0];
                errOutput = ComponentMetaData.OutputCollection[1];
            }

            // The lists are keyed by output name, so RefreshColumns can match each list to its
            // output.
            Hashtable outputColumns = new Hashtable();
            outputColumns[realOutput.Name] = columns;
            outputColumns[errOutput.Name] = errCol;
            m_helper.RefreshColumns(outputColumns, true);
        }

        // To simplify matters, we don't allow to insert/delete any columns.

        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC020800E), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800E));
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208010), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208010));
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC020800F), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800F));
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208011), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208011));
        }

        /// <summary>
        /// Blocking manual column insertion means output columns only ever come from
        /// ReinitializeMetaData.
        /// </summary>
        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, String name, String description)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208019), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208019));
        }

        // Custom descriptions of error codes.
        public override string DescribeRedirectedErrorCode(Int32 iErrorCode)
        {
            String description = null;
            // Only this one code gets a description; every other code returns null.
            if (unchecked((int)0xC020401F) == iErrorCode)
            {
                description = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return description;
        }

        public override void SetOutputColumnDataTypeProperties(Int32 outputID, 
            Int32 outputColumnID, 
            DataType dataType, 
            Int32 length, 
            Int32 precision, 
            Int32 scale, 
            Int32 codePage)
        {
            // Applies whatever type the user picks. In PrimeOutput, _GetVarValue decides how to
            // convert each value; a type it does not list makes it throw, which ends PrimeOutput
            // through its outer catch.
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// Component description.
        /// </summary>
        [Browsable(false)]
        static public string ComponentDescription
        {
            get { return Res.SasDataSource.Description; }
        }

        /// <summary>
        /// Component display name.
        /// </summary>
        [Browsable(false)]
        static public string ComponentDisplayName
        {
            get { return Res.SasDataSource.DisplayName; }
        }

        #endregion

        #region Static helpers

        /// <summary>
        /// Maps a variable to a pipeline type. Numerics become dates or times by their format, and
        /// otherwise DT_R4 for 4-byte values or DT_R8. Character variables become DT_WSTR of the
        /// variable's length, or DT_NTEXT with length 0 above 4000; for example, length 200 gives
        /// DT_WSTR(200) and length 5000 gives DT_NTEXT. Any other variable type throws.
        /// </summary>
        internal static void GetDtsTypeFromVariable(SasVariable variable, out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
        {
            Length = 0;
            Precision = 0;
            Scale = 0;
            CodePage = 0;

            switch (variable.VariableType)
            {
                case SasVariableType.Numeric:
                    // A null or empty format name skips format detection and goes straight to the
                    // floating-point cases.
                    SasFormatType formatType = string.IsNullOrEmpty(variable.FormatName) ? SasFormatType.None : Utilities.DetermineSasFormatType(variable.FormatName);
                    switch (formatType)
                    {
                        case SasFormatType.Date:
                            DtsType = DataType.DT_DBDATE;
                            break;
                        case SasFormatType.Time:
                            DtsType = DataType.DT_DBTIME;
                            break;
                        default:
                            // For example, a numeric of length 8 with no date or time format
                            // becomes DT_R8.
                            DtsType = 4 == variable.Length ? DataType.DT_R4 : DataType.DT_R8;
                            break;
                    }
                    break;
                case SasVariableType.Character:
                    DtsType = DataType.DT_WSTR;
                    Length = variable.Length;
                    if (Length > 4000)
                    {
                        DtsType = DataType.DT_NTEXT;
                        Length = 0;
                    }
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, variable.VariableType));
            }
        }

        #endregion

        #region Protected/Private helpers

        /// <summary>
        /// Only columns linked to an external metadata column are matched. The match is by name,
        /// ignoring case, against the data set's variables; for example, an external column "AGE"
        /// and variable "Age" at index 3 give colIdxs[i] = 3. An unlinked column gets -1, and a
        /// linked column with no matching variable gets -1 plus a warning.
        /// </summary>
        private int[] _GetColumnIdx()
        {
            int idErrOutput = 0;
            int idErrIndex = 0;
            GetErrorOutputInfo(ref idErrOutput, ref idErrIndex);

            IDTSOutputCollection90 outs = ComponentMetaData.OutputCollection;
            IDTSOutput90 output = outs[0 == idErrIndex ? 1 : 0];
            int cnt = output.OutputColumnCollection.Count;
            int[] colIdxs = new int[cnt];

            for (int i = 0; i < cnt; i++)
            {
                IDTSOutputColumn90 col = output.OutputColumnCollection[i];
                int outIndex = -1;
                if (0 != col.ExternalMetadataColumnID)
                {
                    IDTSExternalMetadataColumn90 extColumn = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);

                    outIndex = m_dataSet.Variables.FindIndex(delegate(SasVariable item)
                        {
                            return item.Name.Equals(extColumn.Name,
                                StringComparison.OrdinalIgnoreCase);
                        }
                    );

                    if (outIndex == -1)
                    {
                        m_helper.FireWarning(string.Format(Res.Common.ColumnNotFound_1P, extColumn.Name));
                    }
                }
                colIdxs[i] = outIndex;
            }
            return colIdxs;
        }

        /// <summary>
        /// Converts a raw observation value to the type of the target column. A null result tells
        /// PrimeOutput to write a database null.
        /// </summary>
        private object _GetVarValue(IDTSOutputColumn90 outColumn, object value)
        {
            object varValue = value;

            // This check must come before the switch, because the date and time cases cast the
            // value to double.
            if (varValue is double && double.IsNaN((double)varValue))
                varValue = null;

            if (null == varValue)
                return varValue;

            switch (outColumn.DataType)
            {
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                    // The date types pass true to the converter, while the time and timestamp
                    // types pass false. DT_DBTIME keeps only the time of day from the converted
                    // value.
                    varValue = Utilities.ConvertSasToNetDateTime((double)varValue, true);
                    break;
                case DataType.DT_DBTIME:
                    varValue = Utilities.ConvertSasToNetDateTime((double)varValue, false).TimeOfDay;
                    break;
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_FILETIME:
                    varValue = Utilities.ConvertSasToNetDateTime((double)varValue, false);
                    break;
                case DataType.DT_WSTR:
                    // For example, "  ABC  " becomes "ABC", and an all-blank value becomes null.
                    string s = varValue.ToString().Trim();
                    varValue = string.IsNullOrEmpty(s) ? null : s;
                    break;
                // Long character values are trimmed the same way and passed as Unicode bytes,
                // which is how DT_NTEXT data is written to the buffer.
                case DataType.DT_NTEXT:
                    string t = varValue.ToString().Trim();
                    varValue = string.IsNullOrEmpty(t) ? null : (object)System.Text.Encoding.Unicode.GetBytes(t);
                    break;
                case DataType.DT_R4:
                    // Converted with the invariant culture to a single, the CLR type that DT_R4
                    // columns take. DT_R8 values pass through unchanged.
                    varValue = Convert.ToSingle(varValue, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case DataType.DT_R8:
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, outColumn.DataType));
            }
            return varValue;
        }

        /// <summary>
        /// Both the exception message and the extra message are raised only as warnings, so neither
        /// one stops the component.
        /// </summary>
        private void _LicenseHandler(Exception e, string message)
        {
            if (null != e)
                m_helper.FireWarning(e.Message);

            if (!string.IsNullOrEmpty(message))
                m_helper.FireWarning(message);
        }

        #endregion
    }
}
