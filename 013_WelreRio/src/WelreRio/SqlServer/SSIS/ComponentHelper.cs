/*
 * Wraps one SSIS pipeline component and gives it shared services: licence checking, event logging,
 * custom property reads with variable placeholder substitution, metadata refresh, lookup of buffer
 * column indexes, handling of row errors, and reads of variables and streams. The constructor
 * keeps the component, reads its display name by reflection for the licence check, and creates the
 * ComponentMetadataUpdater that every refresh overload hands its work to. The static helpers
 * change input column mappings at design time. The index methods need the component's
 * BufferManager and attached buffers, so they only work at run time. The error handlers fire
 * events through the component's ErrorSupport and then either return a code for row redirection or
 * throw PipelineComponentHResultException to fail the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds no state of its own beyond the wrapped component, its display name and the metadata
    /// updater; each instance serves exactly one component.
    /// </summary>
    internal sealed class ComponentHelper
    {
        /// <summary>
        /// HRESULT that VerifyLicensed throws when License.Check fails; it is also exposed as
        /// ComponentExceptionCode_FailedBehavingAsExpected.
        /// </summary>
        private const int LicenseCheckFailedHResult = -1073741774;
        /// <summary>
        /// Codes passed to ErrorSupport.FireErrorWithArgs and PipelineComponentHResultException by
        /// the run-time handlers below. ErrorSupport builds the event text from the code and its
        /// arguments, so the arguments passed with each code must stay in step with that code.
        /// </summary>
        private const int DTS_E_TRUNCATION = -1071628257;
        private const int DTS_E_OUTPUTTRUNCATED = -1073548540;
        private const int DTS_E_INDUCEDTRANSFORMFAILUREONERROR = -1071607766;
        private const int DTS_E_OUTPUTERRORBUTCONTINUE = -1071611003;
        private const int DTS_E_OUTPUTERROR = -1071607560;
        private const int DTS_E_INDUCEDTRANSFORMFAILURE = -1071607767;
        private const int DTS_E_PRIMEOUTPUTFAILED = -1071607563;
        private const int DTS_E_ACQUIRECONNECTIONSFAILED = -1071611876;
        // The codes the older components (016's OpenAirSource) fire and throw by name: the values the runtime's other
        // components use for the same errors.
        public const int ErrSupportCode_Custom = DTS_E_OUTPUTTRUNCATED;
        public const int ErrSupportCode_FailedToProcess = -1071607559;
        public const int ErrSupportCode_ConnectionAlreadyActive = -1071636470;
        public const int ErrSupportCode_RuntimeConnectionNotFound = -1071611878;
        public const int ErrSupportCode_ConnectionManagerNotFound = -1071611877;
        public const int ErrSupportCode_ArgMustBeGreaterOrEqualToZeroNotLargerThanXButIWas = -1071636447;
        public const int ErrSupportCode_NotApplicable = -1071611890;
        /// <summary>
        /// Each ComponentExceptionCode alias equals an ErrSupportCode value or a private code, so a
        /// component can fire an event and throw an exception with the same number.
        /// </summary>
        public const int ComponentExceptionCode_FailedBehavingAsExpected = LicenseCheckFailedHResult;
        public const int ComponentExceptionCode_FailedToProcess = ErrSupportCode_FailedToProcess;
        public const int ComponentExceptionCode_ConnectionAlreadyActive = ErrSupportCode_ConnectionAlreadyActive;
        public const int ComponentExceptionCode_RuntimeConnectionNotFound = ErrSupportCode_RuntimeConnectionNotFound;
        public const int ComponentExceptionCode_ConnectionManagerNotFound = ErrSupportCode_ConnectionManagerNotFound;
        public const int ComponentExceptionCode_ReInitializeMetaDataFailed = -1071628250;
        public const int ComponentExceptionCode_ErrorSupportFired = ErrSupportCode_NotApplicable;

        /// <summary>
        /// Every metadata, buffer manager, error support and variable dispenser call in this class
        /// goes through this component.
        /// </summary>
        private readonly PipelineComponent component;

        /// <summary>
        /// Display name handed to License.Check in VerifyLicensed.
        /// </summary>
        private readonly string product;

        /// <summary>
        /// Shared by all RefreshOutputColumns and RefreshExternalColumns overloads; it also keeps
        /// the RenamedOutputs map set through the property at the end of the class.
        /// </summary>
        private readonly ComponentMetadataUpdater componentMetadataUpdater;

        public ComponentHelper(PipelineComponent component)
        {
            this.component = component;
            // Reads the public static ComponentDisplayName property of the concrete component
            // type through reflection (the licensed product name), so every component class used
            // with this helper must declare one, or InvokeMember throws.
            product = (string)this.component.GetType().InvokeMember("ComponentDisplayName",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty,
                null, null, new Object[] { });

            componentMetadataUpdater = new ComponentMetadataUpdater(this.component);
        }

        /// <summary>
        /// Maps virtual input columns to the input's external metadata columns in two passes: first
        /// by exact name, then by the last two dot-separated parts of the name. The external
        /// columns must already exist, because an input column is only mapped to an ID found in
        /// them.
        /// </summary>
        public static void AssignExternalMetadataColumnID(IDTSInput100 input)
        {
            // Exact name to external column ID; if two external columns share a name, the later
            // one wins.
            var externalColumnNameIndex = new Dictionary<string, int>();
            // Short name (last two parts) to external column ID; it only keeps short names that
            // occur exactly once among the external columns.
            var externalColumnNameIndex1 = new Dictionary<string, int>();
            // Short names already seen twice, kept so that a third occurrence is not added back to
            // the index.
            var excludecolumns = new HashSet<string>();
            var externalMetadataColumnCollection = input.ExternalMetadataColumnCollection;

            var numExternalMetadataColumns = externalMetadataColumnCollection.Count;

            for (var i = 0; i < numExternalMetadataColumns; i++)
            {
                var externalMetadataColumn = externalMetadataColumnCollection[i];
                externalColumnNameIndex[externalMetadataColumn.Name] = externalMetadataColumn.ID;

                {
                    // To handle simple inputs column names duplication (e.g. Price: $Order.Price, Order.Price).
                    var columnName = GetLastTwoColumnNameParts(externalMetadataColumn.Name);

                    // Names with fewer than two non-empty parts give null and take no part in
                    // short-name matching.
                    if (columnName != null)
                        if (externalColumnNameIndex1.ContainsKey(columnName))
                        {
                            // For example, external columns "A.Order.Price" and "B.Order.Price"
                            // both give "Order.Price", so the key is dropped here and neither
                            // column can be matched by short name.
                            externalColumnNameIndex1.Remove(columnName);
                            excludecolumns.Add(columnName);
                        }
                        else if (!excludecolumns.Contains(columnName))
                        {
                            externalColumnNameIndex1[columnName] = externalMetadataColumn.ID;
                        }
                }
            }

            var virtualInput = input.GetVirtualInput();
            var inputColumns = input.InputColumnCollection;
            var virtualInputColumns = virtualInput.VirtualInputColumnCollection;

            // Pass 1: Track IDs of metadata columns.
            var assignColumnIDs = new HashSet<int>();
            // The variable is reused: from here on it holds the virtual column count, which both
            // passes loop over.
            numExternalMetadataColumns = virtualInputColumns.Count;
            for (var i = 0; i < numExternalMetadataColumns; i++)
            {
                var virtualInputColumn = virtualInputColumns[i];

                if (externalColumnNameIndex.ContainsKey(virtualInputColumn.Name))
                {
                    // Setting a usage type on a virtual column adds it to the input column
                    // collection, so the lookup on the next line can find it.
                    virtualInput.SetUsageType(virtualInputColumn.LineageID, DTSUsageType.UT_READONLY);
                    var inputColumn = inputColumns.GetInputColumnByLineageID(virtualInputColumn.LineageID);

                    inputColumn.ExternalMetadataColumnID = externalColumnNameIndex[virtualInputColumn.Name];
                    // IDs recorded here are not handed out again in pass 2.
                    assignColumnIDs.Add(inputColumn.ExternalMetadataColumnID);
                }
            }

            // Pass 2: Auto-map columns.
            for (var i = 0; i < numExternalMetadataColumns; i++)
            {
                var virtualInputColumn = virtualInputColumns[i];
                // Columns already mapped by exact name in pass 1 are skipped.
                if (externalColumnNameIndex.ContainsKey(virtualInputColumn.Name)) continue;

                // To handle simple inputs column names duplication (e.g. Price: $Order.Price, Order.Price).
                var columnName = GetLastTwoColumnNameParts(virtualInputColumn.Name);
                // For example, a virtual column "Sales.Order.Price" with no exact match has the
                // short name "Order.Price", which matches a lone external column "Order.Price".
                if (columnName == null || !externalColumnNameIndex1.ContainsKey(columnName)) continue;

                var assignColumnID = externalColumnNameIndex1[columnName];

                // If actual metadata column is not assigned.
                if (assignColumnIDs.Contains(assignColumnID)) continue;

                // The column is selected as read-only before the check below, so it stays in the
                // input even when it already has an external ID and is skipped.
                virtualInput.SetUsageType(virtualInputColumn.LineageID, DTSUsageType.UT_READONLY);
                var inputColumn = inputColumns.GetInputColumnByLineageID(virtualInputColumn.LineageID);

                // If this input column already has metadata column assigned.
                if (inputColumn.ExternalMetadataColumnID != 0) continue;

                inputColumn.ExternalMetadataColumnID = assignColumnID;
                assignColumnIDs.Add(assignColumnID);
            }
        }

        /// <summary>
        /// Splits on dots, drops empty parts and joins the last two with a dot. For example,
        /// "a..b.c" gives parts a, b, c and returns "b.c"; "Price" returns null, and so does a null
        /// or empty name.
        /// </summary>
        public static string GetLastTwoColumnNameParts(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var nameParts = name.Split('.');
            var nameParts1 = new List<string>();
            foreach (var part in nameParts)
                if (part != "")
                    nameParts1.Add(part);
            if (nameParts1.Count < 2) return null;
            return string.Format("{0}.{1}", nameParts1[nameParts1.Count - 2], nameParts1[nameParts1.Count - 1]);
        }

        /// <summary>
        /// Marking each virtual column UT_IGNORED deselects it, which removes the matching column
        /// from the input column collection.
        /// </summary>
        public static void RemoveAllInputColumns(IDTSInput100 input)
        {
            var virtualInput = input.GetVirtualInput();
            var virtualInputColumns = virtualInput.VirtualInputColumnCollection;

            var numVirtualInputColumns = virtualInputColumns.Count;
            for (var i = 0; i < numVirtualInputColumns; i++)
            {
                var virtualInputColumn = virtualInputColumns[i];
                virtualInput.SetUsageType(virtualInputColumn.LineageID, DTSUsageType.UT_IGNORED);
            }
        }

        #region Licensing

        /// <summary>
        /// First warns if the Version custom property differs from the running version, then runs
        /// the licence check. Any exception from the check is reported as an error event and
        /// replaced by an HRESULT exception, so callers only see LicenseCheckFailedHResult.
        /// </summary>
        public void VerifyLicensed()
        {
            VersionIncompatibilityDetector.WarnIfUsingOldVersion(
                GetRawPropertyAsString(Consts.Version),
                FireWarning);

            try
            {
                // LogLicenseWarning is passed as the callback, so the checker's warnings reach the
                // package log as component warnings.
                License.Check(LogLicenseWarning, product);
            }
            catch (Exception ex)
            {
                FireError(ex.Message);

                throw new PipelineComponentHResultException(LicenseCheckFailedHResult);
            }
        }

        // The same licence check under the name the SugarCRM destination calls.
        public void CheckLicense()
        {
            VerifyLicensed();
        }

        // Handles pre-check logging
        private void LogLicenseWarning(Exception ex, string message)
        {
            if (ex != null)
                FireWarning(ex.Message);
            if (!string.IsNullOrEmpty(message))
                FireWarning(message);
            License.DefaultLogHandler(ex, message);
        }

        /// <summary>
        /// Names of custom properties and output columns that this helper and the components share.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Column name added by AddErrorDescriptionToErrorOutput and
            /// AddDescriptionToResultOutput (the next constant).
            /// </summary>
            public const string ErrorDescriptionColumn = "ErrorDescription";
            public const string DescriptionColumn = "Description";
            /// <summary>
            /// Hidden custom property written by SetComponentObjectReference.
            /// </summary>
            public const string ComponentObject = "ComponentObject";
            /// <summary>
            /// Per-column property written by RefreshOutputColumns and read back by
            /// GetOutputColumnName.
            /// </summary>
            public const string OutputColumnName = "OutputColumnName";
            // Set by PipelineComponentEx.ProvideComponentProperties: the version the component was designed with.
            public const string Version = "Version";
            // Error-output column that receives the key or status a destination gets back for a row.
            public const string ErrorStatus = "Status";
        }

        #endregion

        #region Logging

        /// <summary>
        /// Fires with error code 0 and no help file; the cancel flag the runtime returns is not
        /// used.
        /// </summary>
        public void FireError(string message)
        {
            bool cancel;

            component.ComponentMetaData.FireError(0, component.ComponentMetaData.Name, message,
                string.Empty, 0, out cancel);
        }

        /// <summary>
        /// string.Format throws FormatException if the format has placeholders with no matching
        /// argument; the same holds for the other format overloads.
        /// </summary>
        public void FireError(string format, params object[] args)
        {
            FireError(string.Format(format, args));
        }

        public void FireWarning(string message)
        {
            component.ComponentMetaData.FireWarning(0, component.ComponentMetaData.Name,
                message, string.Empty, 0);
        }

        public void FireWarning(string format, params object[] args)
        {
            FireWarning(string.Format(format, args));
        }

        public void FireInformation(string message)
        {
            // Passed by ref as the API requires; whatever the runtime writes back is not used.
            var fireAgain = false;

            component.ComponentMetaData.FireInformation(0, component.ComponentMetaData.Name,
                message, string.Empty, 0, ref fireAgain);
        }

        public void FireInformation(string format, params object[] args)
        {
            FireInformation(string.Format(format, args));
        }

        #endregion

        #region Custom properties

        public void SetDescriptionAndContactInfo(string description)
        {
            component.ComponentMetaData.Description = description;
            // ContactInfo is the description followed by a fixed resource suffix.
            component.ComponentMetaData.ContactInfo = description + Res.Global.ContactInfoSalt;
        }

        /// <summary>
        /// Each call adds a new runtime connection, so calling it twice with the same name leaves
        /// two entries.
        /// </summary>
        public void SetRuntimeConnection(string name, string description)
        {
            var connection = component.ComponentMetaData.RuntimeConnectionCollection.New();
            connection.Name = name;
            connection.Description = description;
        }

        public IDTSCustomProperty100 GetProperty(string name)
        {
            return component.ComponentMetaData.CustomPropertyCollection.FindByName(name);
        }
        /// <summary>
        /// Returns the stored text with no placeholder replacement; VerifyLicensed uses it to read
        /// the Version property.
        /// </summary>
        public string GetRawPropertyAsString(string name, string defaultValue = "")
        {
            return component.ComponentMetaData.CustomPropertyCollection.GetValueAsString(name, defaultValue);
        }
        /// <summary>
        /// Reads the raw text, then VariablesPlaceholdersHelper.ReplaceValues replaces variable
        /// placeholders in it, formatting dates, numbers and strings with the given formatters.
        /// Null formatters are passed on unchanged.
        /// </summary>
        public string GetPropertyAsString(string name, string defaultValue = "", VariableValueFormatter.DateFormatter dateFormatter = null, VariableValueFormatter.NumericFormatter numericFormatter = null, VariableValueFormatter.StringFormatter stringFormatter = null)
        {
            return VariablesPlaceholdersHelper.ReplaceValues(
                component.ComponentMetaData.CustomPropertyCollection.GetValueAsString(name, defaultValue),
                component, dateFormatter, numericFormatter, stringFormatter);
        }

        public string GetPropertyAsStringInvariant(string name)
        {
            // Formats dates as zero-offset UTC and numbers in the invariant culture, so the text
            // does not depend on the machine's culture; no string formatter is given.
            return GetPropertyAsString(name, string.Empty, VariableValueFormatter.ToZeroOffsetUtc, VariableValueFormatter.ToInvariantNumber);
        }

        public T GetPropertyValue<T>(string name, T defaultValue = default(T))
        {
            return component.ComponentMetaData.CustomPropertyCollection.GetValue(name, defaultValue);
        }

        /// <summary>
        /// Stores the component object itself in a hidden custom property. An existing property is
        /// updated instead of a second one being added.
        /// </summary>
        public void SetComponentObjectReference()
        {
            var customProperty = GetProperty(Consts.ComponentObject);
            if (customProperty != null)
                customProperty.Value = component;
            else
                component.ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.ComponentObject, component);
        }

        #endregion

        #region Metadata

        public void RefreshOutputColumns(ArrayList columns)
        {
            RefreshOutputColumns(columns, true);
        }

        /// <summary>
        /// Records each renamed column's output name as a custom property, wraps the columns as the
        /// only entry keyed by the first non-error output's name, and passes false so output
        /// internal properties are not updated.
        /// </summary>
        public void RefreshOutputColumns(ArrayList columns, bool fireAgain)
        {
            // Save original output names into package
            foreach (RefreshColumn column in columns)
                if (column.Name != column.OutputName && !string.IsNullOrEmpty(column.OutputName))
                    column.AddCustomProperty(new PropertyDefinition { Name = Consts.OutputColumnName, Value = column.OutputName });

            // Needs at least one non-error output; GetOutput returns null when there is none.
            var outputName = GetOutput(false).Name;
            var outputDefinition = new OrderedDictionary
            {
                [outputName] = columns
            };

            // Manage output columns
            componentMetadataUpdater.RefreshOutputColumns(
                outputDefinition,
                fireAgain,
                false
            );
        }

        public void RefreshOutputColumns(OrderedDictionary outputDefinitions, bool fireAgain, bool updateOutputInternalPropertiesOnColumnUpdate = false)
        {
            componentMetadataUpdater.RefreshOutputColumns(outputDefinitions, fireAgain, updateOutputInternalPropertiesOnColumnUpdate);
        }

        /// <summary>
        /// Only the first input is refreshed; when the component has no inputs, nothing happens.
        /// </summary>
        public void RefreshExternalColumns(ICollection<RefreshColumn> columns, bool fireAgain = true)
        {
            var inputs = component.ComponentMetaData.InputCollection;
            if (inputs.Count == 0)
                return;

            var input = inputs[0];

            componentMetadataUpdater.RefreshExternalColumns(
                new[] { new InputDefinition { Name = input.Name, Columns = columns } },
                fireAgain
            );
        }
        
        public void RefreshExternalColumns(ICollection<InputDefinition> inputDefinitions, bool fireAgain)
        {
            componentMetadataUpdater.RefreshExternalColumns(inputDefinitions, fireAgain);
        }

        #endregion

        #region SSIS Indexes

        /// <summary>
        /// Keys are input names and values are the DualHashtable indexes built below. Detached
        /// inputs are skipped because they have no buffer.
        /// </summary>
        public Hashtable GetInputColumnsIndex()
        {
            var result = new Hashtable();
            foreach (IDTSInput100 input in component.ComponentMetaData.InputCollection)
            {
                if (!input.IsAttached)
                    continue;

                result[input.Name] = GetInputColumnsIndex(input);
            }
            return result;
        }

        /// <summary>
        /// Maps each external column name to its column's index in the input buffer. External
        /// columns with no mapped input column are left out. It reads input.Buffer and
        /// BufferManager, so it only works once buffers exist at run time.
        /// </summary>
        public DualHashtable GetInputColumnsIndex(IDTSInput100 input)
        {
            var result = new DualHashtable();

            foreach (IDTSExternalMetadataColumn100 externalColumn in input.ExternalMetadataColumnCollection)
            {
                var inputColumn = input.InputColumnCollection.GetInputColumnByExternalID(externalColumn.ID);

                if (inputColumn == null)
                    continue;

                result[externalColumn.Name] =
                    component.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
            }

            return result;
        }

        /// <summary>
        /// Keys are output column names; a value is -1 when the output is detached or the lookup
        /// fails.
        /// </summary>
        public Hashtable GetOutputColumnsIndexes(int output)
        {
            var result = new Hashtable();
            var outputObj = component.ComponentMetaData.OutputCollection[output];

            foreach (IDTSOutputColumn100 column in outputObj.OutputColumnCollection)
                result[column.Name] =
                    GetColumnBufferIndex(outputObj.Buffer, outputObj, column.Name);
            return result;
        }

        /// <summary>
        /// Keys are output names and values are tables from external column name to buffer index.
        /// Output columns with no external column, and those whose index is -1, are left out, so a
        /// detached output gets an empty table.
        /// </summary>
        public Hashtable GetOutputColumnsIndex()
        {
            var result = new Hashtable();

            foreach (IDTSOutput100 outputObj in component.ComponentMetaData.OutputCollection)
            {
                var output = new Hashtable();
                var columns = outputObj.OutputColumnCollection;

                var numColumns = columns.Count;
                for (var i = 0; i < numColumns; i++)
                {
                    var column = columns[i];

                    if (column.ExternalMetadataColumnID == 0)
                        continue;

                    var externalColumn =
                        outputObj.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                    var columnName = externalColumn.Name;

                    var columnIndex = GetColumnBufferIndex(outputObj.Buffer, outputObj, column.Name);

                    if (columnIndex != -1)
                        output[columnName] = columnIndex;
                }
                result[outputObj.Name] = output;
            }

            return result;
        }

        /// <summary>
        /// Returns the external column names of the mapped input columns, in input column order.
        /// </summary>
        public string[] GetMappedColumns(IDTSInput100 input)
        {
            var cols = new ArrayList();
            foreach (IDTSInputColumn100 c in input.InputColumnCollection)
                if (c.ExternalMetadataColumnID != 0)
                {
                    var col = input.ExternalMetadataColumnCollection.GetObjectByID(c.ExternalMetadataColumnID);
                    cols.Add(col.Name);
                }

            return (string[])cols.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns -1 for a detached output or when any exception is thrown, such as for a column
        /// name not in the output.
        /// </summary>
        public int GetColumnBufferIndex(int buffer, IDTSOutput100 output, string columnName)
        {
            var res = -1;
            try
            {
                if (output.IsAttached)
                    res = component.BufferManager.FindColumnByLineageID(buffer,
                        output.OutputColumnCollection[columnName].LineageID);
            }
            catch (Exception)
            {
                // should not interrupt
            }
            return res;
        }

        #endregion

        #region Run-time methods

        /// <summary>
        /// Does nothing for index -1 or a null value. If the assignment fails on a DT_WSTR column,
        /// it retries with the text cut to the column's MaxLength; for example, 1500 characters in
        /// a 1024-character column keeps the first 1024. Other column types stay unset. A warning
        /// with the first failure's message is fired in both cases.
        /// </summary>
        public void SetErrorColumn(PipelineBuffer buffer, int index, object value)
        {
            if (index == -1 || value == null)
                return;
            try
            {
                buffer[index] = value;
            }
            catch (Exception ex)
            {
                var columnInfo = buffer.GetColumnInfo(index);

                if (columnInfo.DataType == DataType.DT_WSTR)
                {
                    var description = value.ToString();
                    buffer[index] = description.Substring(0, Math.Min(description.Length, columnInfo.MaxLength));
                }

                FireWarning(ex.Message);
            }
        }

        public void AddErrorDescriptionToErrorOutput(IDTSOutput100 output)
        {
            var errorDescriptionOutput = output.OutputColumnCollection.New();
            errorDescriptionOutput.Name = Consts.ErrorDescriptionColumn;
            // A Unicode string of up to 1024 characters; code page 0 goes with DT_WSTR.
            errorDescriptionOutput.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        public void AddDescriptionToResultOutput(IDTSOutput100 output)
        {
            var descriptionOutput = output.OutputColumnCollection.New();
            descriptionOutput.Name = Consts.DescriptionColumn;
            descriptionOutput.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Returns an error code when the row should be redirected, -1 when the disposition is not
        /// handled, and throws when the component must fail. An OutputWriteException is unwrapped
        /// to its inner exception before the type checks. For example, a DoesNotFitBufferException
        /// on a column set to RD_RedirectRow returns DTS_E_TRUNCATION.
        /// </summary>
        public int HandleOutputColumnError(IDTSOutputColumn100 outputColumn, Exception exception)
        {

            var errorCode = -1;

            // The message is built before unwrapping, so an OutputWriteException contributes both
            // its own and its inner message; in that case the inner exception must not be null.
            var message = exception is OutputWriteException
                ? exception.Message + "  innner=" + exception.InnerException.Message
                : outputColumn.Name + Res.Common.WarningColumnTruncatedSalt + exception.Message;

            exception = exception is OutputWriteException ? exception.InnerException : exception;


            // Buffer overflows follow the column's truncation disposition, and all other errors
            // follow its error disposition. RD_IgnoreFailure and RD_NotUsed match no case in
            // either switch and return -1.
            if (exception is DoesNotFitBufferException)
                switch (outputColumn.TruncationRowDisposition)
                {
                    case DTSRowDisposition.RD_RedirectRow:
                        errorCode = DTS_E_TRUNCATION;
                        break;
                    case DTSRowDisposition.RD_FailComponent:
                        // The first event carries the detailed message; the second names the
                        // component and the column that failed.
                        component.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTTRUNCATED, out var cancel, message);
                        // output has failed
                        component.ErrorSupport.FireErrorWithArgs(DTS_E_INDUCEDTRANSFORMFAILUREONERROR, out cancel,
                            component.ComponentMetaData.IdentificationString,
                            outputColumn.IdentificationString);
                        throw new PipelineComponentHResultException(
                            DTS_E_INDUCEDTRANSFORMFAILUREONERROR);
                }
            else
                switch (outputColumn.ErrorRowDisposition)
                {
                    case DTSRowDisposition.RD_RedirectRow:
                        // Overflow uses a fixed code; any other exception is turned into its
                        // HRESULT by Marshal.GetHRForException.
                        errorCode = exception is OverflowException
                            ? DTS_E_OUTPUTERRORBUTCONTINUE
                            : Marshal.GetHRForException(exception);
                        break;
                    case DTSRowDisposition.RD_FailComponent:
                        int errorCode1;
                        if (exception is OverflowException)
                        {
                            errorCode1 = DTS_E_OUTPUTERROR;
                            component.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTERROR, out var cancel,
                                outputColumn.IdentificationString);
                        }
                        else
                        {
                            errorCode1 = Marshal.GetHRForException(exception);
                            component.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTTRUNCATED, out var cancel, message);
                        }

                        // The second event carries the code chosen above along with the component
                        // and column identification strings.
                        component.ErrorSupport.FireErrorWithArgs(
                            DTS_E_INDUCEDTRANSFORMFAILURE, out var cancel1,
                            component.ComponentMetaData.IdentificationString, errorCode1,
                            outputColumn.IdentificationString);

                        throw new PipelineComponentHResultException(DTS_E_INDUCEDTRANSFORMFAILURE);
                }

            return errorCode;
        }

        /// <summary>
        /// Always throws. An exception that is already a PipelineComponentHResultException is
        /// thrown again after the first event; any other exception fires a second event and is
        /// replaced by a DTS_E_PRIMEOUTPUTFAILED exception.
        /// </summary>
        public void HandleFatalPrimeOutputError(Exception exception)
        {
            component.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTTRUNCATED, out var cancel,
                Utils.GetExceptionMessage(exception));

            if (exception is PipelineComponentHResultException)
                throw exception;

            component.ErrorSupport.FireErrorWithArgs(DTS_E_PRIMEOUTPUTFAILED, out cancel,
                component.ComponentMetaData.IdentificationString);

            throw new PipelineComponentHResultException(DTS_E_PRIMEOUTPUTFAILED);
        }

        /// <summary>
        /// Returns the first output whose IsErrorOut matches the argument, or null when there is
        /// none.
        /// </summary>
        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 GetOutput(bool isErrorOutput)
        {
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output = null;
            foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 o in component.ComponentMetaData.OutputCollection)
            {
                if (o.IsErrorOut == isErrorOutput)
                {
                    output = o;
                    break;
                }
            }
            return output;
        }

        /// <summary>
        /// Forward to the component's progress counters; each defaults to a count of 1.
        /// </summary>
        public void IncrementRowsRead(int count = 1)
        {
            component.ComponentMetaData.IncrementRowsRead(count);
        }

        public void IncrementRowsWritten(int count = 1)
        {
            component.ComponentMetaData.IncrementRowsWritten(count);
        }

        public void IncrementBytesRead(int count = 1)
        {
            component.ComponentMetaData.IncrementBytesRead(count);
        }

        public void IncrementBytesWritten(int count = 1)
        {
            component.ComponentMetaData.IncrementBytesWritten(count);
        }

        /// <summary>
        /// Locks System::PackageID for read only to reach its parent package, unlocks it, then
        /// wraps the package's connections in the managed runtime type.
        /// </summary>
        public static Microsoft.SqlServer.Dts.Runtime.Connections GetConnections(
            IDTSVariableDispenser100 variableDispenser)
        {
            var parentPackageLocator = "System::PackageID";

            variableDispenser.LockForRead(parentPackageLocator);

            IDTSVariables100 variables;
            variableDispenser.GetVariables(out variables);

            var package = variables[parentPackageLocator].Parent as IDTSPackage100;

            variables.Unlock();

            return Microsoft.SqlServer.Dts.Runtime.DtsConvert.GetWrapper(
                // ReSharper disable once PossibleNullReferenceException
                package.Connections);
        }

        /// <summary>
        /// A null component or one with no inputs gives an empty array.
        /// </summary>
        public static string[] GetInputNames(IDTSComponentMetaData100 component)
        {
            if (component == null)
                return new string[0];

            var inputs = component.InputCollection;
            var numInputs = inputs.Count;

            if (inputs.Count == 0)
                return new string[0];

            var names = new string[numInputs];
            for (var i = 0; i < numInputs; i++)
            {
                var input = inputs[i];
                names[i] = input.Name;
            }
            return names;
        }

        internal static string GetValidColumnName(string name)
        {
            // Escapes each backslash with the sequence built from its character code, so "a\b"
            // becomes "a__x005C_b".
            return name.Replace("\\", "__x005C_");
        }

        /// <summary>
        /// Looks up the external column by name on the output with the given ID and returns its
        /// stored OutputColumnName property, falling back to the name itself. Any exception, such
        /// as for a missing column, also returns the name.
        /// </summary>
        public string GetOutputColumnName(int outpputID, string name)
        {
            var columns = component.ComponentMetaData.OutputCollection.GetObjectByID(outpputID)
                .ExternalMetadataColumnCollection;


            try
            {
                return columns[name].CustomPropertyCollection.GetValue(Consts.OutputColumnName, name);
            }
            catch
            {
               
            }
            return name;
        }

        /// <summary>
        /// For a variable, an object-typed value is read as a stream variable. A value that is not
        /// an existing file path is treated as text and encoded in the given code page, and an
        /// existing path is opened. Otherwise the name itself is the path. Only the non-variable
        /// case with an empty name returns null.
        /// </summary>
        public Stream LoadStream(string name, bool isVariable, int codepage)
        {
            object value = string.Empty;
            if (isVariable)
            {
                value = GetVariableAndType(name, out var typeCode);
                if (typeCode == TypeCode.Object)
                    return GetStreamVariableForReading(name);
                if (!File.Exists(value.ToString()))
                    return new MemoryStream(Encoding.GetEncoding(codepage).GetBytes(value.ToString()));
            }
            var filePath = isVariable ? value.ToString() : name;
            return !string.IsNullOrEmpty(filePath) ? File.OpenRead(filePath) : null;
        }

        public Stream GetStreamVariableForReading(string name)
        {
            var variableValue = GetVariable(name);

            // Polls once a second with no time limit until the value is a readable stream or some
            // non-object value. The variable is fetched again while its value is a bare object or
            // an unreadable stream.
            while (true)
            {
                if (variableValue is Stream variableStream)
                {
                    try
                    {
                        if (variableStream.CanRead) break;
                    }
                    catch
                    {
                        // ignore
                    }
                }
                else if (variableValue.GetType() != typeof(object))
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
                variableValue = GetVariable(name);
            }

            // A string value leaves the wait loop above but reaches the default case and throws.
            switch (variableValue)
            {
                case Stream streamVariableValue:
                    return streamVariableValue;
                case byte[] binaryValue:
                    return new MemoryStream(binaryValue);
                default:
                    throw new Exception(Res.Common.InvalidVariable); 
            }
        }

        /// <summary>
        /// Waits in 500 ms steps while the value is a bare object. A wildcard path string opens
        /// every matching file and returns the streams, which the caller must dispose. Any other
        /// string and a byte array return null, and any other value is returned if it is
        /// enumerable, otherwise null.
        /// </summary>
        public System.Collections.IEnumerable GetEnumerableVariable(string name)
        {
            var variableValue = GetVariable(name);

            while (true)
            {
                if (variableValue.GetType() != typeof(object))
                    break;
                System.Threading.Thread.Sleep(500);
                if (variableValue.GetType() == typeof(object))
                    variableValue = GetVariable(name);
            }

            switch (variableValue)
            {
                case string stringValue:
                    if (Utils.IsWildcardFilePath(stringValue))
                    {
                        var wildcardFileStreams = new List<FileStream>();
                        foreach (var wildcardFile in Utils.GetFilesWildcard(stringValue))
                            wildcardFileStreams.Add(File.OpenRead(wildcardFile));
                        return wildcardFileStreams;
                    }
                    return null;
                case byte[] _:
                    return null;
                default:
                    return variableValue as System.Collections.IEnumerable;
            }
        }

        public object GetVariable(string name)
        {
            return GetVariableAndType(name, out var typeCode);
        }

        /// <summary>
        /// Locks only this variable for read, logs the access as an information event, then reads
        /// the value and turns the variable's DTS data type into a TypeCode. The unlock in finally
        /// runs even when the read throws. An empty name fires an error event before the lock is
        /// tried.
        /// </summary>
        public object GetVariableAndType(string name, out TypeCode typeCode)
        {
            if (string.IsNullOrEmpty(name))
                FireError(Res.Common.InvalidVariable);

            IDTSVariables100 variables = null;
            component.VariableDispenser.LockOneForRead(name, ref variables);
            FireInformation(string.Format(Res.Common.LogVariableAccess_1P, name));
            object value;
            try
            {
                var var = variables[name];
                value = var.Value;
                typeCode = Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType((ushort)var.DataType);
            }
            finally
            {
                variables.Unlock();
            }
            return value;
        }

        public IDTSVariableDispenser100 GetVariableDispenser()
        {
            return component.VariableDispenser;
        }

        /// <summary>
        /// Always throws, so it never returns a dispenser. The message falls back to the
        /// ConnectionFailed resource and is both fired as an error and carried by the exception.
        /// </summary>
        public IDTSVariableDispenser100 HandleAcquireConnectionError(Exception exception)
        {

            var message = Utils.GetExceptionMessage(exception, Res.Common.ConnectionFailed);
            component.ErrorSupport.FireErrorWithArgs(DTS_E_OUTPUTTRUNCATED, out var cancel,
                message);
            throw new PipelineComponentHResultException(message, DTS_E_ACQUIRECONNECTIONSFAILED);
        }

        /// <summary>
        /// FileInfoStream is tested first so its FullName is used whenever it matches. Any other
        /// stream, or null, gives "Binary stream".
        /// </summary>
        public static string GetStreamFileName(Stream stream)
        {
            switch (stream)
            {
                case FileInfoStream fileInfoStream:
                    return fileInfoStream.FullName;
                case FileStream fileStream1:
                    return fileStream1.Name;
                default:
                    return "Binary stream";
            }
        }

        public void ReportProcessStream(Stream stream)
        {
            ReportProcessStream(GetStreamFileName(stream));
        }

        /// <summary>
        /// Logs the stream or file name as an information event.
        /// </summary>
        public void ReportProcessStream(string name)
        {
            FireInformation(string.Format("<---> Processing {0} <--->", name));
        }

        /// <summary>
        /// Write-only; the map is passed to the updater and used by later refresh calls.
        /// </summary>
        public Dictionary<string, string> RenamedOutputs
        {
            set => componentMetadataUpdater.RenamedOutputs = value;
        }

        #endregion
    }
}
