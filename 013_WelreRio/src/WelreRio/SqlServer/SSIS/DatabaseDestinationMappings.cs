/*
 * Keeps the column mappings of a database destination component in an SSIS data flow, reading them
 * from and writing them back to the component's first input and its external metadata columns.
 * Extra external columns whose names start with @UPDATE__ or @MATCH__ hold the update and match
 * mappings that differ from the plain insert mapping. An input column points to a single external
 * column through its ExternalMetadataColumnID. _LoadMappings fills the UI dictionaries and their
 * Exec copies, and _GetMappingsStaging reads the UI dictionaries, so it must run after
 * _LoadMappings. Saving drops every input column, rebuilds the links and prefixed columns from the
 * UI dictionaries, and clears the old-component properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Windows.Forms;
using System.Data.Common;

namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;

    /// <summary>
    /// Outside subclasses, instances come from the static factories, and the chosen factory decides
    /// which dictionaries are filled.
    /// </summary>
    public class DatabaseDestinationMappings
    {
        internal static class Consts
        {
            public const string UpdatePrefix = "@UPDATE__";
            public const string WherePrefix = "@MATCH__";
        }

        public enum MappingMode
        {
            /// <summary>
            /// Mappings used for physical table insert.
            /// Contains entries from external columns mapped to corresponding input columns.
            /// All external table columns are listed here by default.
            /// </summary>
            InsertMappings,
            /// <summary>
            /// Mappings used for physical table is updated by comparing external column values to values from corresponding
            /// input columns.
            /// </summary>
            UpdateMappings,
            /// <summary>
            /// Mappings used for physical table where clause. 
            /// Contains entries from external columns that are used for comparing and corresponding input columns.
            /// </summary>
            WhereMappings,
            /// <summary>
            /// No mappings: a mapping control in this mode generates none of its own.
            /// </summary>
            EmptyMode
        }

        /// <summary>
        /// Keyed by external column name, with input column names as values; update and match
        /// entries are stored under the base name, without any prefix.
        /// </summary>
        protected Dictionary<string, string> m_insertMappingsUI = new Dictionary<string, string>();
        protected Dictionary<string, string> m_updateMappingsUI = new Dictionary<string, string>();
        protected Dictionary<string, string> m_whereMappingsUI = new Dictionary<string, string>();

        /// <summary>
        /// Copies of the UI dictionaries made by _LoadMappings. An update entry is dropped here
        /// when the match entry for the same column uses the same input column.
        /// </summary>
        private Dictionary<string, string> m_insertMappingsExec = new Dictionary<string, string>();
        private Dictionary<string, string> m_updateMappingsExec = new Dictionary<string, string>();
        private Dictionary<string, string> m_whereMappingsExec = new Dictionary<string, string>();

        private Dictionary<string, string> m_insertMappingsStaging = new Dictionary<string, string>();
        private Dictionary<string, string> m_updateMappingsStaging = new Dictionary<string, string>();
        private Dictionary<string, string> m_whereMappingsStaging = new Dictionary<string, string>();

        /// <summary>
        /// Input column name to external column name, built at the end of _LoadMappings; it stays
        /// null for mappings from GetEmptyMappings.
        /// </summary>
        private Dictionary<string, string> m_inputExtAll;

        protected IDTSComponentMetaData100 m_componentMetadata;
        /// <summary>
        /// True while the component still has the MetadataColumns custom property; _SaveMappings
        /// removes that property and clears this flag.
        /// </summary>
        protected bool m_oldComponent;
        /// <summary>
        /// Custom match clause text; when it is null or blank, IsCustomClause reports false.
        /// </summary>
        protected string m_overrideMatchClause;

        protected DatabaseDestinationMappings(IDTSComponentMetaData100 componentMetadata)
        {
            m_componentMetadata = componentMetadata;
            // Only the presence of the property decides the mode, not its value.
            m_oldComponent = m_componentMetadata.CustomPropertyCollection.FindByName(DatabaseDestination.CustomPropertyName.MetadataColumns) != null;
        }

        /// <summary>
        /// Nothing is read from the metadata, so every dictionary is empty, InputExtAll is null and
        /// IsCustomClause is false.
        /// </summary>
        public static DatabaseDestinationMappings GetEmptyMappings(IDTSComponentMetaData100 componentMetadata)
        {
            return new DatabaseDestinationMappings(componentMetadata);
        }

        public static DatabaseDestinationMappings GetMappings(IDTSComponentMetaData100 componentMetadata)
        {
            var mappings = GetEmptyMappings(componentMetadata);
            mappings._LoadMappings();
            return mappings;
        }

        /// <summary>
        /// The staging step compares against the UI dictionaries, so _LoadMappings has to run
        /// first.
        /// </summary>
        public static DatabaseDestinationMappings GetStagingMappings(IDTSComponentMetaData100 componentMetadata)
        {
            var mappings = GetEmptyMappings(componentMetadata);
            mappings._LoadMappings();
            mappings._GetMappingsStaging();
            return mappings;
        }

        /// <summary>
        /// Saves the dictionaries as they stand, without the mirroring that SaveNormalizedMappings
        /// does first.
        /// </summary>
        public void SaveMappings(DatabaseDestination.ActionTypes action)
        {
            _SaveMappings(action);
        }

        /// <summary>
        /// Takes the action from the component's Action property rather than from an argument.
        /// </summary>
        public void SaveNormalizedMappings()
        {
            _SaveNormalizedMappings(Action);
        }

        /// <summary>
        /// Only the UI dictionaries are rewritten; the Exec and staging dictionaries keep their old
        /// names until the mappings are loaded again.
        /// </summary>
        public void RefreshMappings(List<string> allExtColumns, List<string> allInputColumns)
        {
            // The lower-cased lists keep the order of the originals, so an index found in one
            // picks the properly cased name from the other.
            var allExtColumnsLc = allExtColumns.Select(a => a.ToLower()).ToList();
            var allInputColumnsLc = allInputColumns.Select(a => a.ToLower()).ToList();

            m_insertMappingsUI = _NormalizeMappings(m_insertMappingsUI, allExtColumns, allInputColumns, allExtColumnsLc, allInputColumnsLc);
            m_updateMappingsUI = _NormalizeMappings(m_updateMappingsUI, allExtColumns, allInputColumns, allExtColumnsLc, allInputColumnsLc);
            m_whereMappingsUI = _NormalizeMappings(m_whereMappingsUI, allExtColumns, allInputColumns, allExtColumnsLc, allInputColumnsLc);
        }

        public bool UpdatingPK()
        {
            foreach (var v in m_whereMappingsStaging.Keys)
            {
                string extName = GetExtColumnName(v);
                string extNamePrefix = Consts.UpdatePrefix + extName;
                string s;

                if (m_updateMappingsStaging.TryGetValue(extName, out s) || m_updateMappingsStaging.TryGetValue(extNamePrefix, out s)
                    || m_insertMappingsStaging.TryGetValue(extName, out s) || m_insertMappingsStaging.TryGetValue(extNamePrefix, out s))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The standard clause is built from the UI match mappings, not from the Exec or staging
        /// copies.
        /// </summary>
        public string GetStandardMatchClause(DatabaseDestination destination, DbConnection connection)
        {
            return DDCustomWhereClause.GetMatchClause(destination, connection, m_whereMappingsUI);
        }

        public List<string> GetCustomClauseErrors(DatabaseDestination destination, string runtimeCMC, List<string> externalColumns, 
            Dictionary<string, string> insertMappingsExec, Dictionary<string, string> updateMappingsExec)
        {
            // A double quote is the default identifier quote; MySQL through ADO.NET or ODBC gets a
            // backtick instead.
            string quotingChar = @"""";
            if (destination.DatabaseRecognize.AdoNet.IsMySql || destination.DatabaseRecognize.Odbc.IsMySql)
                quotingChar = "`";

            var wc = new DDCustomWhereClause(runtimeCMC);
            // Only the input column names of the match mappings are passed, not their external
            // names.
            return wc.GetErrors(
                externalColumns,
                m_whereMappingsUI.Values.ToList(),
                quotingChar,
                insertMappingsExec,
                updateMappingsExec);
        }

        /// <summary>
        /// Passes both the Exec and the staging match mappings. Mappings from GetMappings alone
        /// leave the staging dictionary empty.
        /// </summary>
        public string GetCustomClauseBulkStatement(string runtimeCMC, List<string> externalColumns, bool replaceStartingAt, string quotingChar, bool insertStmtUpdPK)
        {
            DDCustomWhereClause wc = new DDCustomWhereClause(runtimeCMC);
            return wc.GetBulkStatement(
                externalColumns,
                m_whereMappingsExec,
                m_whereMappingsStaging,
                replaceStartingAt,
                quotingChar,
                insertStmtUpdPK
                );
        }

        /// <summary>
        /// Uses only the Exec match mappings; the two out lists carry back what GetStatement
        /// produces.
        /// </summary>
        public string GetCustomClauseStatement(string runtimeCMC, List<string> externalColumns,
            string quotingChar, string parameterChar, bool namedParameter, string alias, out List<string> parExternalColumns, out List<string> parInputColumns)
        {
            DDCustomWhereClause wc = new DDCustomWhereClause(runtimeCMC);
            return wc.GetStatement(
                externalColumns,
                m_whereMappingsExec,
                quotingChar,
                parameterChar,
                namedParameter,
                alias,
                out parExternalColumns,
                out parInputColumns);
        }

        public static string GetExtColumnName(string prefixedName)
        {
            if (prefixedName.StartsWith(Consts.UpdatePrefix))
                return prefixedName.Substring(Consts.UpdatePrefix.Length);

            if (prefixedName.StartsWith(Consts.WherePrefix))
                return prefixedName.Substring(Consts.WherePrefix.Length);

            return prefixedName;
        }

        /// <summary>
        /// These properties hand out the live dictionaries, so a caller's edits go straight into
        /// what _SaveMappings writes. RefreshMappings and _LoadMappings replace the instances, so a
        /// reference held from before no longer tracks the object afterwards.
        /// </summary>
        public Dictionary<string, string> InsertMappingsUI
        {
            get { return m_insertMappingsUI; }
        }

        public Dictionary<string, string> UpdateMappingsUI
        {
            get { return m_updateMappingsUI; }
        }

        public Dictionary<string, string> WhereMappingsUI
        {
            get { return m_whereMappingsUI; }
        }

        public Dictionary<string, string> InsertMappingsExec
        {
            get { return m_insertMappingsExec; }
        }

        public Dictionary<string, string> UpdateMappingsExec
        {
            get { return m_updateMappingsExec; }
        }

        public Dictionary<string, string> WhereMappingsExec
        {
            get { return m_whereMappingsExec; }
        }

        public Dictionary<string, string> InsertMappingsStaging
        {
            get { return m_insertMappingsStaging; }
        }

        public Dictionary<string, string> UpdateMappingsStaging
        {
            get { return m_updateMappingsStaging; }
        }

        public Dictionary<string, string> WhereMappingsStaging
        {
            get { return m_whereMappingsStaging; }
        }

        public Dictionary<string, string> InputExtAll
        {
            get { return m_inputExtAll; }
        }

        public bool OldComponent
        {
            get { return m_oldComponent; }
        }

        public DatabaseDestination.ActionTypes Action
        {
            get { return m_componentMetadata.CustomPropertyCollection.GetValue(DatabaseDestination.CustomPropertyName.Action, DatabaseDestination.ActionTypes.Insert); }
        }

        public bool IsCustomClause
        {
            get
            {
                return !string.IsNullOrWhiteSpace(m_overrideMatchClause);
            }
        }

        public string OverrideMatchClause
        {
            get { return m_overrideMatchClause; }
            set { m_overrideMatchClause = value; }
        }

        private string[] _GetMetadataColumns()
        {
            // Splits on commas, dropping empty pieces but not trimming: A,,B gives A and B, while
            // A, B gives A and a name with a leading space.
            return m_componentMetadata.CustomPropertyCollection.GetValueAsString(DatabaseDestination.CustomPropertyName.MetadataColumns, string.Empty).Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }
        private string[] _GetErrorOutputMetadataColumns()
        {
            var errorValue = m_componentMetadata.CustomPropertyCollection.GetValueAsString(DatabaseDestination.CustomPropertyName.ErrorOutputMetadataColumns, string.Empty);
            // A blank or whitespace-only value yields an empty array instead of one whitespace
            // entry.
            return string.IsNullOrWhiteSpace(errorValue) ? new string[] { } : errorValue.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string _GetOverrideMatchClause()
        {
            return m_componentMetadata.CustomPropertyCollection.GetValueAsString(DatabaseDestination.CustomPropertyName.OverrideMatchClause, string.Empty);
        }

        private void _SetOverrideMatchClause(string s)
        {
            // The OverrideMatchClause property has to exist on the component, because the
            // FindByName result is used directly.
            m_componentMetadata.CustomPropertyCollection.FindByName(DatabaseDestination.CustomPropertyName.OverrideMatchClause).Value = s;
        }

        /// <summary>
        /// Rebuilds the UI dictionaries from the links between input columns and external columns,
        /// then derives the Exec copies and InputExtAll and reads the override clause. Unlinked
        /// plain external columns produce no mapping.
        /// </summary>
        protected void _LoadMappings()
        {
            m_insertMappingsUI = new Dictionary<string, string>();
            m_updateMappingsUI = new Dictionary<string, string>();
            m_whereMappingsUI = new Dictionary<string, string>();
            // For a new component this array stays null; every later read of it is guarded by
            // m_oldComponent.
            string[] excludingCols = null;
            if (m_oldComponent)
                excludingCols = _GetMetadataColumns();

            var input = m_componentMetadata.InputCollection[0];
            // Keyed by the external column each input column links to, so every external column
            // can find its input column in one lookup.
            var mapIdsVsInputCols = new Dictionary<int, IDTSInputColumn100>();
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                mapIdsVsInputCols[column.ExternalMetadataColumnID] = column;

            foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection)
            {
                var colName = column.Name;
                // An unlinked prefixed column marks its base column as left out of that mode: it
                // removes any entry already added for the base name. _SaveMappings keeps such
                // columns for insert-mapped columns that are missing from the update or match
                // mappings.
                if (!mapIdsVsInputCols.ContainsKey(column.ID))
                {
                    if (colName.StartsWith(Consts.UpdatePrefix))
                        m_updateMappingsUI.Remove(GetExtColumnName(colName));
                    else if (colName.StartsWith(Consts.WherePrefix))
                        m_whereMappingsUI.Remove(GetExtColumnName(colName));
                    continue;
                }

                var inputColumnName = mapIdsVsInputCols[column.ID].Name;

                // A linked prefixed column overrides the entry for its base column; for example,
                // @MATCH__Id linked to input SrcKey sets match mapping Id to SrcKey.
                if (colName.StartsWith(Consts.UpdatePrefix))
                    m_updateMappingsUI[GetExtColumnName(colName)] = inputColumnName;
                else if (colName.StartsWith(Consts.WherePrefix))
                    m_whereMappingsUI[GetExtColumnName(colName)] = inputColumnName;
                else
                {
                    // A linked plain column is an insert mapping. It also becomes the default
                    // update and match mapping, unless a prefixed column has already set that base
                    // name.
                    m_insertMappingsUI[colName] = inputColumnName;

                    if (!m_updateMappingsUI.ContainsKey(colName))
                        m_updateMappingsUI[colName] = inputColumnName;

                    if (!m_whereMappingsUI.ContainsKey(colName))
                    {
                        // For an old component, only columns listed in MetadataColumns become
                        // default match columns. The short-circuit keeps the null array from being
                        // read for a new component.
                        if (!m_oldComponent || Array.IndexOf(excludingCols, colName) > -1)
                            m_whereMappingsUI[colName] = inputColumnName;
                    }
                }
            }

            // The Exec dictionaries are separate copies, so trimming them below leaves the UI
            // dictionaries unchanged.
            m_insertMappingsExec = new Dictionary<string, string>(m_insertMappingsUI);
            m_updateMappingsExec = new Dictionary<string, string>(m_updateMappingsUI);
            m_whereMappingsExec = new Dictionary<string, string>(m_whereMappingsUI);

            if (m_oldComponent)
            {
                // Old component: a listed column whose update and match entries use the same input
                // column is left out of the Exec updates. Error-output columns are then removed
                // from insert and update, in both UI and Exec, but stay in the match mappings.
                foreach (var col in excludingCols)
                {
                    string updVal, whereVal;
                    if (m_updateMappingsExec.TryGetValue(col, out updVal)
                        && m_whereMappingsExec.TryGetValue(col, out whereVal) && updVal == whereVal)
                        m_updateMappingsExec.Remove(col);
                }
                foreach (var col in _GetErrorOutputMetadataColumns())
                {
                    m_insertMappingsUI.Remove(col);
                    m_updateMappingsUI.Remove(col);

                    m_insertMappingsExec.Remove(col);
                    m_updateMappingsExec.Remove(col);
                }
            }
            else
            {
                // New component: any match column whose update entry uses the same input column is
                // left out of the Exec updates. With Id mapped to SrcKey in both, Exec update
                // loses Id while UI update keeps it.
                foreach (var col in m_whereMappingsExec.Keys)
                {
                    string updVal, whereVal;
                    if (m_updateMappingsExec.TryGetValue(col, out updVal)
                        && m_whereMappingsExec.TryGetValue(col, out whereVal) && updVal == whereVal)
                        m_updateMappingsExec.Remove(col);
                }
            }


            // Reversed to input name → external name. Update entries then override insert entries,
            // and match entries override both, for the same input column. ToDictionary throws
            // ArgumentException if two insert mappings share one input column.
            m_inputExtAll = m_insertMappingsUI.ToDictionary(a => a.Value, a => a.Key);

            foreach (var kv in m_updateMappingsUI)
                m_inputExtAll[kv.Value] = kv.Key;

            foreach (var kv in m_whereMappingsUI)
                m_inputExtAll[kv.Value] = kv.Key;

            m_overrideMatchClause = _GetOverrideMatchClause();
        }

        /// <summary>
        /// Builds staging dictionaries that map external column names to external column names. The
        /// UI dictionaries from _LoadMappings are used for the same-input checks.
        /// </summary>
        private void _GetMappingsStaging()
        {
            m_insertMappingsStaging = new Dictionary<string, string>();
            m_updateMappingsStaging = new Dictionary<string, string>();
            m_whereMappingsStaging = new Dictionary<string, string>();


            // Holds each prefixed external column under its full name, with the base name as value
            // when linked or null when unlinked. They are applied after the loop, so they override
            // the plain columns wherever they sit in the collection.
            var extColumnName = new Dictionary<string, string>();

            string[] excludingCols = null;
            if (m_oldComponent)
                excludingCols = _GetMetadataColumns();

            var input = m_componentMetadata.InputCollection[0];
            var mapIdsVsInputCols = new Dictionary<int, IDTSInputColumn100>();
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                mapIdsVsInputCols[column.ExternalMetadataColumnID] = column;

            foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection)
            {
                var colName = column.Name;
                if (!mapIdsVsInputCols.ContainsKey(column.ID))
                {
                    if (colName.StartsWith(Consts.UpdatePrefix) || colName.StartsWith(Consts.WherePrefix))
                        extColumnName[colName] = null;
                }
                else if (colName.StartsWith(Consts.UpdatePrefix) || colName.StartsWith(Consts.WherePrefix))
                    extColumnName[colName] = GetExtColumnName(colName);
                else
                {
                    // A linked plain column maps to itself for insert and update, and for match
                    // only under the old-component filter.
                    m_insertMappingsStaging[colName] = colName;
                    m_updateMappingsStaging[colName] = colName;

                    if (!m_oldComponent || Array.IndexOf(excludingCols, colName) > -1)
                        m_whereMappingsStaging[colName] = colName;
                }
            }

            foreach (var kv in extColumnName)
            {
                var colName = kv.Key;
                // A prefixed column always removes the plain base entry and, when linked, adds
                // itself under its prefixed key. A linked @UPDATE__Price gives key @UPDATE__Price
                // with value Price, while an unlinked one leaves no update entry for Price.
                if (colName.StartsWith(Consts.UpdatePrefix))
                {
                    m_updateMappingsStaging.Remove(GetExtColumnName(colName));

                    if (kv.Value != null)
                        m_updateMappingsStaging[colName] = kv.Value;
                }
                else
                {
                    m_whereMappingsStaging.Remove(GetExtColumnName(colName));

                    if (kv.Value != null)
                        m_whereMappingsStaging[colName] = kv.Value;
                }
            }

            // Old component: for listed columns whose UI update and match entries use the same
            // input column, only the plain key leaves update staging. Error-output columns leave
            // insert and update staging.
            if (m_oldComponent)
            {
                foreach (var col in excludingCols)
                {
                    string updVal, whereVal;
                    if (m_updateMappingsUI.TryGetValue(col, out updVal)
                        && m_whereMappingsUI.TryGetValue(col, out whereVal) && updVal == whereVal)
                        m_updateMappingsStaging.Remove(col);
                }
                foreach (var col in _GetErrorOutputMetadataColumns())
                {
                    m_insertMappingsStaging.Remove(col);
                    m_updateMappingsStaging.Remove(col);
                }
            }
            else
            {
                // New component: a match key such as @MATCH__Id is stripped to Id. When the UI
                // update and match entries use the same input column, both Id and @UPDATE__Id
                // leave update staging.
                foreach (var kv in m_whereMappingsStaging)
                {
                    var col = GetExtColumnName(kv.Key);
                    string updVal, whereVal;
                    if (m_updateMappingsUI.TryGetValue(col, out updVal)
                        && m_whereMappingsUI.TryGetValue(col, out whereVal) && updVal == whereVal)
                    {
                        m_updateMappingsStaging.Remove(col);
                        m_updateMappingsStaging.Remove(Consts.UpdatePrefix + col);
                    }
                }
            }
        }

        /// <summary>
        /// Matches each key against the external names and each value against the input names,
        /// ignoring case, and rewrites both with the listed casing. Entries whose key or value is
        /// not listed are dropped. With external CustId and input CustomerId, custid → CUSTOMERID
        /// becomes CustId → CustomerId. When two old keys normalize to the same name, the later one
        /// wins.
        /// </summary>
        private static Dictionary<string, string> _NormalizeMappings(Dictionary<string, string> mappingsOld, List<string> allExternalColumns, List<string> allInputColumns, 
            List<string> allExtColumnsLc, List<string> allInputColumnsLc)
        {
            var mappingsNew = new Dictionary<string, string>();
            foreach (var kv in mappingsOld)
            {
                int ie = allExtColumnsLc.IndexOf(kv.Key.ToLower());
                int ic = allInputColumnsLc.IndexOf(kv.Value.ToLower());
                if (ie > -1 && ic > -1)
                    mappingsNew[allExternalColumns[ie]] = allInputColumns[ic];
            }
            return mappingsNew;
        }

        /// <summary>
        /// Makes the dictionaries the action does not use mirror the one it uses. The copies are
        /// separate, so later edits to one do not reach the others. Insert copies insert into
        /// update and match, Update copies update into insert, and Delete copies match into insert
        /// and update. Any other action leaves all three as they are.
        /// </summary>
        protected void _SaveNormalizedMappings(DatabaseDestination.ActionTypes action)
        {
            // convert mappings to actual mappings
            switch (action)
            {
                case DatabaseDestination.ActionTypes.Insert:
                    m_updateMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    m_whereMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Update:
                    m_insertMappingsUI = new Dictionary<string, string>(m_updateMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Delete:
                    m_insertMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    m_updateMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
            }

            _SaveMappings(action);
        }

        /// <summary>
        /// Every input column is dropped, insert mappings are linked again, update and match
        /// mappings that need their own prefixed external column get one, and prefixed columns no
        /// longer needed are deleted.
        /// </summary>
        internal void _SaveMappings(DatabaseDestination.ActionTypes a)
        {
            var input = m_componentMetadata.InputCollection[0];
            var mapName_VirCol = new Dictionary<string, IDTSVirtualInputColumn100>();
            var virtualInput = input.GetVirtualInput();

            // remove any input columns and unlink
            foreach (IDTSVirtualInputColumn100 inputColumn in virtualInput.VirtualInputColumnCollection)
            {
                if (inputColumn.UsageType != DTSUsageType.UT_IGNORED)
                {
                    // The link is cleared before the column is ignored, because UT_IGNORED takes
                    // the column out of InputColumnCollection and the lookup by lineage ID would
                    // then fail.
                    input.InputColumnCollection.GetInputColumnByLineageID(inputColumn.LineageID).ExternalMetadataColumnID = 0;
                    virtualInput.SetUsageType(inputColumn.LineageID, DTSUsageType.UT_IGNORED);
                }
                // Every virtual column is recorded by name, used or not, because mappings find
                // their input columns by name.
                mapName_VirCol[inputColumn.Name] = inputColumn;
            }

            // Insert links are made first, so update and match mappings that reuse an already
            // linked input column need no prefixed column.
            _RefreshInputExternal(virtualInput, input, mapName_VirCol);

            // These names are taken before any prefixed column is added;
            // _GetUpdWheNewBaseExtColumn reuses only the columns listed here.
            var allExtCols = new List<string>();
            var extCols = input.ExternalMetadataColumnCollection;
            foreach (IDTSExternalMetadataColumn100 column in extCols)
                allExtCols.Add(column.Name);

            var extColsInUpdWhe = _RefreshInputExternal_UpdWhe(virtualInput, input, mapName_VirCol, m_updateMappingsUI, Consts.UpdatePrefix, allExtCols);

            extColsInUpdWhe.AddRange(_RefreshInputExternal_UpdWhe(virtualInput, input, mapName_VirCol, m_whereMappingsUI, Consts.WherePrefix, allExtCols));

            // IDs are collected first and removed afterwards, so the collection is not changed
            // while it is being enumerated. A prefixed column survives only if one of the two
            // passes returned its name.
            var removableCols = new List<int>();
            foreach (IDTSExternalMetadataColumn100 column in extCols)
            {
                var colName = column.Name;
                if (colName.StartsWith(Consts.UpdatePrefix) || colName.StartsWith(Consts.WherePrefix))
                {
                    if (!extColsInUpdWhe.Contains(column.Name))
                        removableCols.Add(column.ID);
                }
            }

            foreach (var id in removableCols)
                extCols.RemoveObjectByID(id);

            if (m_oldComponent)
                _RemoveOldComponentProperties();

            // The old properties are gone at this point, so the flag is cleared to match.
            m_oldComponent = false;

            // An Insert action keeps no custom match clause; the property is written on every
            // save, even when blank.
            if (a == DatabaseDestination.ActionTypes.Insert)
                m_overrideMatchClause = string.Empty;

            _SetOverrideMatchClause(m_overrideMatchClause);
        }

        private void _RefreshInputExternal(IDTSVirtualInput100 vInput, IDTSInput100 input, Dictionary<string, IDTSVirtualInputColumn100> mapName_VirCol)
        {
            // create additional input columns
            var extCols = input.ExternalMetadataColumnCollection;
            // mapName_VirCol is indexed directly, so each insert value must name a column of the
            // virtual input, or a KeyNotFoundException is thrown.
            foreach (var kv in m_insertMappingsUI)
            {
                IDTSVirtualInputColumn100 virtualColumn = mapName_VirCol[kv.Value];
                IDTSInputColumn100 column = _GetInputColumn(vInput, input, virtualColumn);
                var extColumn = extCols[kv.Key];
                column.ExternalMetadataColumnID = extColumn.ID;
            }
        }

        /// <summary>
        /// Returns the names of the prefixed external columns that this mode needs to keep.
        /// </summary>
        private List<string> _RefreshInputExternal_UpdWhe(IDTSVirtualInput100 virtualInput, IDTSInput100 input, Dictionary<string, IDTSVirtualInputColumn100> mapName_VirCol,
            Dictionary<string, string> mappings, string prefix, List<string> lookupColumns)
        {
            var extColsInUpdWhe = new List<string>();

            var extCols = input.ExternalMetadataColumnCollection;
            foreach (var kv in mappings)
            {
                IDTSVirtualInputColumn100 virtualColumn = mapName_VirCol[kv.Value];
                IDTSInputColumn100 column = _GetInputColumn(virtualInput, input, virtualColumn);

                IDTSExternalMetadataColumn100 extColumn = extCols[kv.Key];
                // An ID of 0 means no earlier step has linked this input column, so it gets a
                // prefixed external column of its own. An input column already linked, for example
                // by an insert mapping, is left as it is.
                if (column.ExternalMetadataColumnID == 0)
                {
                    var newColumnExt = _GetUpdWheNewBaseExtColumn(prefix, extCols, extColumn, lookupColumns);

                    column.ExternalMetadataColumnID = newColumnExt.ID;
                    extColsInUpdWhe.Add(newColumnExt.Name);
                }
            }

            // add any remaining just insert ext columns
            foreach (IDTSExternalMetadataColumn100 column in extCols)
            {
                // An insert-mapped plain column that is missing from this mode's mappings gets an
                // unlinked prefixed column. _LoadMappings and _GetMappingsStaging read that column
                // as the base column being left out of the mode.
                string colName = column.Name;
                if (!colName.StartsWith(Consts.UpdatePrefix) && !colName.StartsWith(Consts.WherePrefix) 
                    && !mappings.ContainsKey(colName) && m_insertMappingsUI.ContainsKey(colName))
                {
                    var newColumnExt = _GetUpdWheNewBaseExtColumn(prefix, extCols, column, lookupColumns);
                    extColsInUpdWhe.Add(newColumnExt.Name);
                }
            }

            return extColsInUpdWhe;
        }

        private static IDTSExternalMetadataColumn100 _GetUpdWheNewBaseExtColumn(string prefix, IDTSExternalMetadataColumnCollection100 extCols, IDTSExternalMetadataColumn100 column, List<string> lookupColumns)
        {
            var colName = prefix + column.Name;

            IDTSExternalMetadataColumn100 newColumnExt;
            if (lookupColumns.Contains(colName))
            {
                newColumnExt = extCols[colName];
            }
            else
            {
                newColumnExt = extCols.New();
                newColumnExt.Name = colName;
                newColumnExt.DataType = column.DataType;
                newColumnExt.Length = column.Length;
                newColumnExt.Precision = column.Precision;
                newColumnExt.Scale = column.Scale;
                newColumnExt.CodePage = column.CodePage;
            }
            return newColumnExt;
        }

        /// <summary>
        /// Setting UT_READONLY puts an ignored column back into InputColumnCollection, so the
        /// lookup by lineage ID afterwards finds it. A column already in use is returned unchanged.
        /// </summary>
        private IDTSInputColumn100 _GetInputColumn(IDTSVirtualInput100 vInput, IDTSInput100 input, IDTSVirtualInputColumn100 virtualColumn)
        {
            // If the usage type is UT_IGNORED we need to use the virtual input collection to ad the colum back to the input.
            if (virtualColumn.UsageType == DTSUsageType.UT_IGNORED)
                vInput.SetUsageType(virtualColumn.LineageID, DTSUsageType.UT_READONLY);

            return input.InputColumnCollection.GetInputColumnByLineageID(virtualColumn.LineageID);
        }

        /// <summary>
        /// Removes the ErrorOutputMetadataColumns and MetadataColumns properties when present. The
        /// constructor checks only for MetadataColumns, so a component saved this way loads as a
        /// new component.
        /// </summary>
        void _RemoveOldComponentProperties()
        {
            if (!m_oldComponent)
                return;

            var cusPropCol = m_componentMetadata.CustomPropertyCollection;
            var cusPropError = cusPropCol.FindByName(DatabaseDestination.CustomPropertyName.ErrorOutputMetadataColumns);
            if (cusPropError != null)
                cusPropCol.RemoveObjectByID(cusPropError.ID);

            var cusPropMeta = cusPropCol.FindByName(DatabaseDestination.CustomPropertyName.MetadataColumns);
            if (cusPropMeta != null)
                cusPropCol.RemoveObjectByID(cusPropMeta.ID);

            m_oldComponent = false;
        }
    }
}
