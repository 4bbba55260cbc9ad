/*
 * Reads and writes how an SSIS destination component's input columns feed its external metadata
 * columns, as three maps (insert, update and match) from external column name to input column
 * name. A plain external column carries insert data. A column named with the update or match
 * prefix carries a separate source for that role, and if no input is linked to it, it withdraws
 * that role from its base column. Loading fills the UI maps from the metadata and derives Exec
 * copies; the staging variant also builds maps keyed by the external columns that carry data.
 * Saving relinks input columns from the UI maps and prunes prefixed columns that are no longer
 * needed. Components still holding the older comma-separated properties are honoured on load, and
 * those properties are removed on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.ExpressionHelpers;

namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseDestinationMappings
    {
        internal static class Consts
        {
            public const string UpdatePrefix = "@UPDATE__";

            public const string WherePrefix = "@MATCH__";
        }

        public enum MappingMode
        {
            InsertMappings = 0,
            UpdateMappings = 1,
            WhereMappings = 2,
        }

        /// <summary>
        /// Metadata that every load and save reads and changes in place.
        /// </summary>
        protected IDTSComponentMetaData100 m_componentMetadata;

        /// <summary>
        /// Maps the editor shows and edits, keyed by unprefixed external name with the input column
        /// name as value; saving writes from these alone.
        /// </summary>
        protected Dictionary<string, string> m_insertMappingsUI = new Dictionary<string, string>();
        protected Dictionary<string, string> m_updateMappingsUI = new Dictionary<string, string>();
        protected Dictionary<string, string> m_whereMappingsUI = new Dictionary<string, string>();

        /// <summary>
        /// Copies of the UI maps taken at load time, minus update entries that feed the same input
        /// as the match entry for that column.
        /// </summary>
        private Dictionary<string, string> m_insertMappingsExec = new Dictionary<string, string>();
        private Dictionary<string, string> m_updateMappingsExec = new Dictionary<string, string>();
        private Dictionary<string, string> m_whereMappingsExec = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by the external column that carries data, prefixed when a separate column exists,
        /// with the base external name as value; these stay empty unless GetStagingMappings was
        /// used.
        /// </summary>
        private Dictionary<string, string> m_insertMappingsStaging = new Dictionary<string, string>();
        private Dictionary<string, string> m_updateMappingsStaging = new Dictionary<string, string>();
        private Dictionary<string, string> m_whereMappingsStaging = new Dictionary<string, string>();

        /// <summary>
        /// Input column name to external name across all three UI maps; null until _LoadMappings
        /// runs.
        /// </summary>
        private Dictionary<string, string> m_inputExtAll;

        /// <summary>
        /// Is this an component that was never saved with the new UI.
        /// </summary>
        protected bool m_oldComponent;

        /// <summary>
        /// User defined custom match clause.
        /// Empty if not specified.
        /// </summary>
        protected string m_overrideMatchClause;

        /// <summary>
        /// The presence of the MatchStrategyMappings property alone marks a component as old;
        /// nothing is loaded here.
        /// </summary>
        protected DatabaseDestinationMappings(IDTSComponentMetaData100 componentMetadata)
        {
            m_componentMetadata = componentMetadata;

            var cp = m_componentMetadata.CustomPropertyCollection.FindByName("MatchStrategyMappings");
            m_oldComponent = cp != null;
        }

        /// <summary>
        /// The maps start empty, InputExtAll is null and the override clause is null until a load
        /// runs.
        /// </summary>
        public static DatabaseDestinationMappings GetEmptyMappings(IDTSComponentMetaData100 componentMetadata)
        {
            return new DatabaseDestinationMappings(componentMetadata);
        }

        public static DatabaseDestinationMappings GetMappings(IDTSComponentMetaData100 componentMetadata)
        {
            var mappingsInfo = GetEmptyMappings(componentMetadata);
            mappingsInfo._LoadMappings();

            return mappingsInfo;
        }

        public static DatabaseDestinationMappings GetStagingMappings(IDTSComponentMetaData100 componentMetadata)
        {
            var mappingsInfo = GetEmptyMappings(componentMetadata);
            // Staging must follow _LoadMappings because it compares against the UI maps that call
            // builds.
            mappingsInfo._LoadMappings();
            mappingsInfo._LoadStagingMappings();

            return mappingsInfo;
        }

        public void SaveMappings(DatabaseDestination.ActionTypes action)
        {
            _SaveMappings(action);
        }

        public void SaveNormalizedMappings()
        {
            // Uses the action stored on the component, not one passed by the caller.
            _SaveNormalizedMappings(Action);
        }

        /// <summary>
        /// This method is called when user has press the "Refresh" mappings button.
        /// 
        /// This method will update existing mappings changing columns with matching column names on both sides.
        /// The user mappings will be preserved.
        /// </summary>
        /// <param name="allExtColumns">The list of all available external columns.</param>
        /// <param name="allInputColumns">The list of all available input columns.</param>
        public void RefreshMappings(List<string> allExtColumns, List<string> allInputColumns)
        {
            // Lowercased copies give case-insensitive lookup, while the original lists supply the
            // current spelling written back.
            var allExtColumns2 = allExtColumns.Select(a => a.ToLower()).ToList();
            var allInputColumns2 = allInputColumns.Select(a => a.ToLower()).ToList();

            // Only the UI maps are replaced, so Exec, Staging and InputExtAll keep their loaded
            // values until the next load.
            m_insertMappingsUI = _RefreshMappings(m_insertMappingsUI, allExtColumns, allInputColumns, allExtColumns2,
                allInputColumns2);
            m_updateMappingsUI = _RefreshMappings(m_updateMappingsUI, allExtColumns, allInputColumns, allExtColumns2,
                allInputColumns2);
            m_whereMappingsUI = _RefreshMappings(m_whereMappingsUI, allExtColumns, allInputColumns, allExtColumns2,
                allInputColumns2);
        }

        /// <summary>
        /// This methods returns true if user is attempting
        /// to update one of components missing keys.
        /// </summary>
        public bool UpdatingPK()
        {
            // Only the staging maps are read, so an instance not built by GetStagingMappings
            // always returns false.
            foreach (var inputColumn in m_whereMappingsStaging.Keys)
            {
                var columnName = GetExtColumnName(inputColumn);

                var updColumnName = "@UPDATE__" + columnName;

                string col;
                // A match key "@MATCH__Id" becomes "Id", and the method returns true if "Id" or
                // "@UPDATE__Id" is a key in either the update or insert staging map.
                if (m_updateMappingsStaging.TryGetValue(columnName, out col) ||
                    m_updateMappingsStaging.TryGetValue(updColumnName, out col) ||
                    m_insertMappingsStaging.TryGetValue(columnName, out col) ||
                    m_insertMappingsStaging.TryGetValue(updColumnName, out col))
                    return true;
            }

            return false;
        }
        
        /// <summary>
        /// Normal match clause.
        /// </summary>
        public string GetStandardMatchClause(DatabaseDestination destination, DbConnection connection)
        {
            return DDCustomWhereClause.GetMatchClause(destination, connection, m_whereMappingsUI);
        }

        /// <summary>
        /// Get custom match clause errors.
        /// </summary>
        public List<string> GetCustomClauseErrors(DatabaseDestination destination, string runtimeCMC, List<string> externalColumns,
            Dictionary<string, string> insertMappingsExec, Dictionary<string, string> updateMappingsExec)
        {
            // MySQL connections through ADO.NET or ODBC quote identifiers with a backtick; all
            // others use a double quote.
            var quotingChar = "\"";
            if (destination.DatabaseRecognize.AdoNet.IsMySql || destination.DatabaseRecognize.Odbc.IsMySql)
                quotingChar = "`";

            var cmc = new DDCustomWhereClause(runtimeCMC);
            
            // Passes the input column names of the match map, not the external names.
            return cmc.GetErrors(externalColumns, m_whereMappingsUI.Values.ToList(), quotingChar, insertMappingsExec, updateMappingsExec);
        }

        /// <summary>
        /// Get custom match clause SQL Statement for simple types (OLE).
        /// </summary>
        public string GetCustomClauseBulkStatement(string runtimeCMC, List<string> externalColumns, bool replaceStartingAt, string quotingChar, bool insertStmtUpdPK)
        {
            var cmc = new DDCustomWhereClause(runtimeCMC);
            // The bulk form needs both the input-side Exec match map and the staging match map
            // keyed by external columns.
            return cmc.GetBulkStatement(externalColumns, m_whereMappingsExec, m_whereMappingsStaging, replaceStartingAt, quotingChar, insertStmtUpdPK);
        }

        /// <summary>
        /// Get custom match clause SQL Statement for advanced types (ADO, etc.).
        /// </summary>
        public string GetCustomClauseStatement(string runtimeCMC, List<string> externalColumns, string quotingChar, string parameterChar, bool namedParameter, string alias,
            out List<string> parExternalColumns, out List<string> parInputColumns)
        {
            var cmc = new DDCustomWhereClause(runtimeCMC);
            return cmc.GetStatement(externalColumns, m_whereMappingsExec, quotingChar, parameterChar, namedParameter, alias,
                out parExternalColumns, out parInputColumns);
        }

        public static string GetExtColumnName(string prefixedName)
        {
            if (prefixedName.StartsWith("@UPDATE__"))
                return prefixedName.Substring("@UPDATE__".Length);

            if (prefixedName.StartsWith("@MATCH__"))
                return prefixedName.Substring("@MATCH__".Length);

            return prefixedName;
        }

        /// <summary>
        /// The getters return the live dictionaries, so a caller's edits reach the next save;
        /// RefreshMappings and loads replace the instances, which leaves earlier references stale.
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

        /// <summary>
        /// All mappings combined together (duplicates removed!).
        /// </summary>
        public Dictionary<string, string> InputExtAll
        {
            // Null on an instance that has not been loaded.
            get { return m_inputExtAll; }
        }

        public bool OldComponent
        {
            get { return m_oldComponent; }
        }

        public DatabaseDestination.ActionTypes Action
        {
            get
            {
                // Read from a component property, with Insert passed as the fallback value.
                return m_componentMetadata.CustomPropertyCollection.GetValue("RuntimeConnectionString_ConnectionStringParameters_ModeStartupParameterSetType", DatabaseDestination.ActionTypes.Insert);
            }
        }

        /// <summary>
        /// User custom match clause is being used.
        /// </summary>
        public bool IsCustomClause
        {
            // Null, empty or whitespace-only text all count as no custom clause.
            get { return !String.IsNullOrWhiteSpace(m_overrideMatchClause); }
        }

        /// <summary>
        /// User custom match clause. Setting this property will overwrite the value when saved.
        /// </summary>
        public string OverrideMatchClause
        {
            get { return m_overrideMatchClause; }
            set { m_overrideMatchClause = value; }
        }

        private string[] _GetMatchStrategyMappings()
        {
            // Entries are split on commas without trimming, so "A,,B" gives A and B, while "A, B"
            // keeps " B" with its space and never matches a column named B.
            return m_componentMetadata.CustomPropertyCollection.GetValueAsString("MatchStrategyMappings", String.Empty)
                .Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string[] _GetForceIncludeMappings()
        {
            var val = m_componentMetadata.CustomPropertyCollection.GetValueAsString("ForceIncludeMappings", String.Empty);
            // A blank property gives an empty array, so no column is excluded.
            if (String.IsNullOrWhiteSpace(val)) return new string[0];

            return val.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string _GetOverrideMatchClause()
        {
            return m_componentMetadata.CustomPropertyCollection.GetValueAsString("OverrideMatchClause", String.Empty);
        }

        private void _SetOverrideMatchClause(string v)
        {
            m_componentMetadata.CustomPropertyCollection.FindByName("OverrideMatchClause").Value = v;
        }

        protected void _LoadMappings()
        {
            // Fresh instances replace the old maps, so nothing from an earlier load or refresh
            // survives.
            m_insertMappingsUI = new Dictionary<string, string>();
            m_updateMappingsUI = new Dictionary<string, string>();
            m_whereMappingsUI = new Dictionary<string, string>();

            string[] matchStrategyMappings = null;
            // Only old components consult the match strategy list; for new ones it stays null and
            // is never indexed.
            if (m_oldComponent)
                matchStrategyMappings = _GetMatchStrategyMappings();

            IDTSInput100 input = m_componentMetadata.InputCollection[0];

            var inputColumns = new Dictionary<int, IDTSInputColumn100>();

            // Lookup from an external column ID to the input column linked to it; input columns
            // linked to no external column are never found by a real ID.
            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
                inputColumns[inputColumn.ExternalMetadataColumnID] = inputColumn;

            foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection)
            {
                var name = column.Name;

                // An unlinked prefixed column removes the default that its base column set, but
                // Remove only affects an entry already added earlier in this loop.
                if (!inputColumns.ContainsKey(column.ID))
                {
                    // Not mapped or input deleted - remove mapping
                    if (name.StartsWith("@UPDATE__"))
                        m_updateMappingsUI.Remove(GetExtColumnName(name));
                    else if (name.StartsWith("@MATCH__"))
                        m_whereMappingsUI.Remove(GetExtColumnName(name));

                    continue;
                }

                var inputColumn = inputColumns[column.ID];
                var input2 = inputColumn.Name;

                // A linked prefixed column sets or overwrites the entry for its base name, so it
                // wins over the default the plain column gives.
                if (name.StartsWith("@UPDATE__"))
                    m_updateMappingsUI[GetExtColumnName(name)] = input2;
                else if (name.StartsWith("@MATCH__"))
                    m_whereMappingsUI[GetExtColumnName(name)] = input2;
                else
                {
                    m_insertMappingsUI[name] = input2;

                    // The plain column's input becomes the update default only when a prefixed
                    // update column has not already set one.
                    if (!m_updateMappingsUI.ContainsKey(name))
                        m_updateMappingsUI[name] = input2;

                    if (!m_whereMappingsUI.ContainsKey(name))
                    {
                        // Old components give a default match entry only to names in their
                        // MatchStrategyMappings list; new components give one to every mapped
                        // plain column.
                        if (!m_oldComponent || Array.IndexOf(matchStrategyMappings, name) > -1)
                            m_whereMappingsUI[name] = input2;
                    }
                }
            }

            // Exec maps start as copies, so the removals below do not touch the UI maps.
            m_insertMappingsExec = new Dictionary<string, string>(m_insertMappingsUI);
            m_updateMappingsExec = new Dictionary<string, string>(m_updateMappingsUI);
            m_whereMappingsExec = new Dictionary<string, string>(m_whereMappingsUI);

            if (m_oldComponent)
            {
                // Inputs that have been mapped for matching in old version,
                // but not mapped for update in UI version will be included in 'update' statement
                foreach (var m in matchStrategyMappings)
                {
                    string v1, v2;
                    // Example: if update[Id] and match[Id] are both input "ID", then Id is dropped
                    // from the update Exec map and stays only in the match Exec map.
                    if (m_updateMappingsExec.TryGetValue(m, out v1) && m_whereMappingsExec.TryGetValue(m, out v2) && v1 == v2)
                        m_updateMappingsExec.Remove(m);
                }

                // Old components can have inputs that are not part of the matching.
                var forceInclude = _GetForceIncludeMappings();
                // Forced names are taken out of the insert and update maps, in both the UI and
                // Exec forms, but stay in the match maps.
                foreach (var fi in forceInclude)
                {
                    m_insertMappingsUI.Remove(fi);
                    m_updateMappingsUI.Remove(fi);
                    m_insertMappingsExec.Remove(fi);
                    m_updateMappingsExec.Remove(fi);
                }
            }
            else
            {
                // Inputs that are not mapped in UI, but are mapped for matching will be included in 'update' statement
                foreach (var m in m_whereMappingsExec.Keys)
                {
                    string v1, v2;
                    // Only the update Exec map is changed while iterating the match keys, so the
                    // enumeration stays valid.
                    if (m_updateMappingsExec.TryGetValue(m, out v1) && m_whereMappingsExec.TryGetValue(m, out v2) && v1 == v2)
                        m_updateMappingsExec.Remove(m);
                }
            }

            // Create one collection
            // Note, if you create your mapping wrongly
            // you may get errors.
            // Example
            // Insert OLE_TITLE <-- TITLE_OF_COURTESY
            // Insert GENDER   <-- TITLE_OF_COURTESY

            m_inputExtAll = m_insertMappingsUI.ToDictionary(a => a.Value, a => a.Key);

            // Update entries and then match entries overwrite insert entries for the same input
            // name; ToDictionary above throws ArgumentException when two insert entries share an
            // input, as in the two TITLE_OF_COURTESY mappings.
            foreach (var m in m_updateMappingsUI)
                m_inputExtAll[m.Value] = m.Key;
            
            foreach (var m in m_whereMappingsUI)
                m_inputExtAll[m.Value] = m.Key;

            // The stored custom clause is read last and may be empty.
            m_overrideMatchClause = _GetOverrideMatchClause();
        }

        /// <summary>
        /// Built from the same metadata as _LoadMappings, but keyed by the external column that
        /// will carry each role's data instead of by input.
        /// </summary>
        private void _LoadStagingMappings()
        {
            m_insertMappingsStaging = new Dictionary<string, string>();
            m_updateMappingsStaging = new Dictionary<string, string>();
            m_whereMappingsStaging = new Dictionary<string, string>();

            var mappings = new Dictionary<string, string>();

            string[] matchStrategyMappings = null;
            if (m_oldComponent)
                matchStrategyMappings = _GetMatchStrategyMappings();

            IDTSInput100 input = m_componentMetadata.InputCollection[0];

            var inputColumns = new Dictionary<int, IDTSInputColumn100>();

            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
                inputColumns[inputColumn.ExternalMetadataColumnID] = inputColumn;

            foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection)
            {
                var name = column.Name;

                if (!inputColumns.ContainsKey(column.ID))
                {
                    // Deleted 
                    if (name.StartsWith("@UPDATE__") || name.StartsWith("@MATCH__"))
                    {
                        // A null value marks a prefixed column with no input, which later
                        // withdraws that role from its base column.
                        mappings[name] = null;
                    }
                    continue;
                }

                if (name.StartsWith("@UPDATE__") || name.StartsWith("@MATCH__"))
                {
                    // Prefixed columns are held back until every plain column has added its
                    // defaults, so the order of the collection does not matter here.
                    mappings[name] = GetExtColumnName(name);
                    continue;
                }

                // Only plain columns with a linked input enter staging; plain columns with no
                // input are left out of every staging map.
                m_insertMappingsStaging[name] = name;

                m_updateMappingsStaging[name] = name;

                if (!m_oldComponent || Array.IndexOf(matchStrategyMappings, name) > -1)
                    m_whereMappingsStaging[name] = name;
            }

            foreach (var mapping in mappings)
            {
                var key = mapping.Key;

                if (key.StartsWith("@UPDATE__"))
                {
                    // Example: a linked "@UPDATE__Price" removes the key "Price" and adds
                    // "@UPDATE__Price" with value "Price"; an unlinked one only removes "Price".
                    m_updateMappingsStaging.Remove(GetExtColumnName(key));

                    if (mapping.Value != null)
                        m_updateMappingsStaging[key] = mapping.Value;
                }
                else
                {
                    m_whereMappingsStaging.Remove(GetExtColumnName(key));

                    if (mapping.Value != null)
                        m_whereMappingsStaging[key] = mapping.Value;
                }
            }

            if (m_oldComponent)
            {
                // Inputs that have been mapped for matching in old version,
                // but not mapped for update in current version will be included in 'update' statement
                foreach (var m in matchStrategyMappings)
                {
                    string v1, v2;
                    // The comparison uses the UI maps from _LoadMappings, while the removal
                    // applies to the staging update map.
                    if (m_updateMappingsUI.TryGetValue(m, out v1) && m_whereMappingsUI.TryGetValue(m, out v2) && v1 == v2)
                        m_updateMappingsStaging.Remove(m);
                }

                // Old components can have inputs that are not part of the matching.
                var forceInclude = _GetForceIncludeMappings();
                foreach (var fi in forceInclude)
                {
                    m_insertMappingsStaging.Remove(fi);
                    m_updateMappingsStaging.Remove(fi);
                }

                // Old components stop here, so the new-component pass below never runs for them.
                return;
            }

            // Inputs that are not mapped in UI, but are mapped for matching will be included in 'update' statement
            foreach (var m in m_whereMappingsStaging.Keys)
            {
                // Match keys may carry the match prefix, so they are stripped before the UI maps
                // are looked up.
                var m2 = GetExtColumnName(m);

                string v1, v2;
                if (m_updateMappingsUI.TryGetValue(m2, out v1) && m_whereMappingsUI.TryGetValue(m2, out v2) && v1 == v2)
                {
                    m_updateMappingsStaging.Remove(m2);
                    // Both the plain and the prefixed update keys are removed, since either form
                    // may have been added above.
                    m_updateMappingsStaging.Remove("@UPDATE__" + m2);
                }
            }
        }
        
        /// <summary>
        /// Refreshing mapping list means mark those 
        /// mappings that are matching on both ends (external end, input end)
        /// automatically. To do that we scan current mappings in UI (user mappings)
        /// against list of all possible mappings (inputs and ext).
        /// We return the matching list, which will later be included in the UI.
        /// </summary>
        private static Dictionary<string, string> _RefreshMappings(Dictionary<string, string> mappings, List<string> allExtColumns, List<string> allInputColumns, List<string> allExtColumns2,
            List<string> allInputColumns2)
        {
            // For each input in 'mappings'
            var insertMappingsCheck = new Dictionary<string, string>();

            // Mappings whose external or input column no longer exists are dropped rather than
            // kept.
            foreach (var kvp in mappings)
            {
                // Look for external mached to this input
                var extInputLower = kvp.Key.ToLower();
                var inputNameLower = kvp.Value.ToLower();

                var extIndex = allExtColumns2.IndexOf(extInputLower);
                var inputIndex = allInputColumns2.IndexOf(inputNameLower);
                // IndexOf gives the first case-insensitive match, so names that differ only in
                // case resolve to the earlier entry in the list.
                if (extIndex <= -1 || inputIndex <= -1) continue;

                // Example: the mapping "name"→"CUST" with external "Name" and input "Cust" in the
                // lists becomes "Name"→"Cust".
                insertMappingsCheck[allExtColumns[extIndex]] =
                    allInputColumns[inputIndex];
            }

            return insertMappingsCheck;
        }

        protected void _SaveNormalizedMappings(DatabaseDestination.ActionTypes action)
        {
            // Any other action value leaves all three maps as they are before saving.
            switch (action)
            {
                case DatabaseDestination.ActionTypes.Insert:
                    {
                        // Insert action - all is like insert
                        m_updateMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                        m_whereMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                        break;
                    }
                case DatabaseDestination.ActionTypes.Update:
                    {
                        // For Update, the match map is kept as edited and only the insert map is
                        // replaced.
                        m_insertMappingsUI = new Dictionary<string, string>(m_updateMappingsUI);
                        break;
                    }
                case DatabaseDestination.ActionTypes.Delete:
                    {
                        // Delete action - all is like where
                        m_insertMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                        m_updateMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                        break;
                    }
            }

            // Saving always runs, after any normalizing copies.
            _SaveMappings(action);
        }

        internal void _SaveMappings(DatabaseDestination.ActionTypes a)
        {
            // All mapping work targets the component's first input.
            IDTSInput100 input = m_componentMetadata.InputCollection[0];

            var allVirtualInputCols = new Dictionary<string, IDTSVirtualInputColumn100>();
            IDTSVirtualInput100 virtualInput = input.GetVirtualInput();

            foreach (IDTSVirtualInputColumn100 virtualInputColumn in virtualInput.VirtualInputColumnCollection)
            {
                // Every selected column is unlinked and set to ignored, so linking starts from
                // nothing and only mapped columns are selected again.
                if (virtualInputColumn.UsageType != DTSUsageType.UT_IGNORED)
                {
                    input.InputColumnCollection.GetInputColumnByLineageID(virtualInputColumn.LineageID).
                        ExternalMetadataColumnID = 0;

                    virtualInput.SetUsageType(virtualInputColumn.LineageID, DTSUsageType.UT_IGNORED);
                }

                // Every virtual column is indexed by name, including columns that were already
                // ignored.
                allVirtualInputCols[virtualInputColumn.Name] = virtualInputColumn;
            }

            var cols = new List<string>();

            // Insert links go first, so an input already linked to its plain column has a nonzero
            // external ID in the passes below and gets no prefixed column.
            _AddMappings(virtualInput, input, allVirtualInputCols);

            IDTSExternalMetadataColumnCollection100 extMetaColls = input.ExternalMetadataColumnCollection;

            // Names are captured before the update and match passes, so existing prefixed columns
            // are reused rather than duplicated.
            foreach (IDTSExternalMetadataColumn100 extMetaColl in extMetaColls)
                cols.Add(extMetaColl.Name);

            // Update runs before match, so an input linked to an update column is not relinked to
            // a match column.
            var requiredCols = _AddMappings(virtualInput, input, allVirtualInputCols, m_updateMappingsUI, "@UPDATE__", cols);
            requiredCols.AddRange(_AddMappings(virtualInput, input, allVirtualInputCols, m_whereMappingsUI, "@MATCH__", cols));

            // Remove all other column
            var removeCols = new List<int>();
            foreach (IDTSExternalMetadataColumn100 extMetaColl in extMetaColls)
            {
                var extName = extMetaColl.Name;
                // Plain columns are always kept; only prefixed ones can be removed.
                if (!extName.StartsWith("@UPDATE__") && !extName.StartsWith("@MATCH__")) continue;

                if (!requiredCols.Contains(extMetaColl.Name))
                    removeCols.Add(extMetaColl.ID);
            }

            // Removal happens after the loop so the collection is not changed while it is being
            // enumerated.
            foreach (int index in removeCols)
                extMetaColls.RemoveObjectByID(index);

            // Cleanup old properties if needed
            if (m_oldComponent) _RemoveOldProperties();

            // Save general properties
            m_oldComponent = false;

            // If 'Insert' is selected, we must delete the match clause
            if (a == DatabaseDestination.ActionTypes.Insert)
                m_overrideMatchClause = String.Empty;
            // For Insert the clause is emptied both in memory and in the stored property before it
            // is written.
            _SetOverrideMatchClause(m_overrideMatchClause);
        }

        /// <summary>
        /// Links each insert mapping's input column to the plain external column with the same key.
        /// </summary>
        private void _AddMappings(IDTSVirtualInput100 virtualInput, IDTSInput100 input, Dictionary<string, IDTSVirtualInputColumn100> allVirtualInputCols)
        {
            var extMetaColls = input.ExternalMetadataColumnCollection;

            foreach (var mapping in m_insertMappingsUI)
            {
                // The dictionary indexer throws KeyNotFoundException if a mapping names an input
                // absent from the virtual input.
                var virtualInputColumn = allVirtualInputCols[mapping.Value];
                var inputColumn = _GetInputColumnByLineageID(virtualInput, input, virtualInputColumn);
                var extMetaColl = extMetaColls[mapping.Key];
                inputColumn.ExternalMetadataColumnID = extMetaColl.ID;
            }
        }

        /// <summary>
        /// Returns the prefixed column names this role needs, so the caller can delete any that are
        /// not listed.
        /// </summary>
        private List<string> _AddMappings(IDTSVirtualInput100 virtualInput, IDTSInput100 input, Dictionary<string, IDTSVirtualInputColumn100> allVirtualInputCols,
            Dictionary<string, string> mappings, string prefix, List<string> allColumns)
        {
            var requiredCols = new List<string>();

            var extMetaColls = input.ExternalMetadataColumnCollection;

            // Add our columns
            foreach (var mapping in mappings)
            {
                var virtualInputColumn = allVirtualInputCols[mapping.Value];

                var inputColumn = _GetInputColumnByLineageID(virtualInput, input, virtualInputColumn);

                var extMetaColl = extMetaColls[mapping.Key];

                // An input still unlinked here is not feeding the same plain column for insert, so
                // it needs a prefixed column of its own for this role.
                if (inputColumn.ExternalMetadataColumnID == 0)
                {
                    var extMetaColl2 = _GetAdditionalExtMetaColumn(prefix, extMetaColls, extMetaColl, allColumns);
                    inputColumn.ExternalMetadataColumnID = extMetaColl2.ID;
                    requiredCols.Add(extMetaColl2.Name);
                }
            }

            // Add Insert data
            // Database only columns (GUIDs) in the 'set' statement are supported by adding ExternalMetaData columns with no mappings        
            // Standard insert columns not in match strategy are supported by adding ExternalMetaData with no Input columns
            foreach (IDTSExternalMetadataColumn100 extMetaColl in extMetaColls)
            {
                var name = extMetaColl.Name;
                // Example: insert {A←a, B←b} and update {A←a} skip A and give B an unlinked
                // "@UPDATE__B", which on the next load removes B from the update map.
                if (name.StartsWith("@UPDATE__") ||
                    name.StartsWith("@MATCH__") ||
                    mappings.ContainsKey(name)
                    || !m_insertMappingsUI.ContainsKey(name))
                    continue;

                var extMetaColl2 = _GetAdditionalExtMetaColumn(prefix, extMetaColls, extMetaColl, allColumns);
                requiredCols.Add(extMetaColl2.Name);
            }

            return requiredCols;
        }

        /// <summary>
        /// Returns the external column named prefix plus base name, reusing one found in the name
        /// snapshot or creating one otherwise.
        /// </summary>
        private static IDTSExternalMetadataColumn100 _GetAdditionalExtMetaColumn(string prefix, IDTSExternalMetadataColumnCollection100 extMetaColls,
            IDTSExternalMetadataColumn100 extMetaColl, List<string> allColumns)
        {
            var colName = prefix + extMetaColl.Name;

            IDTSExternalMetadataColumn100 extMetaColl2;
            // Only the snapshot taken before the update and match passes is checked, so a column
            // is reused only if it existed before this save.
            if (allColumns.Contains(colName))
            {
                extMetaColl2 = extMetaColls[colName];
            }
            else
            {
                // Create new meta column.
                extMetaColl2 = extMetaColls.New();

                // The new column copies the base column's type, length, precision, scale and code
                // page, so both describe the same data.
                extMetaColl2.Name = colName;
                extMetaColl2.DataType = extMetaColl.DataType;
                extMetaColl2.Length = extMetaColl.Length;
                extMetaColl2.Precision = extMetaColl.Precision;
                extMetaColl2.Scale = extMetaColl.Scale;
                extMetaColl2.CodePage = extMetaColl.CodePage;
            }
            return extMetaColl2;
        }

        private IDTSInputColumn100 _GetInputColumnByLineageID(IDTSVirtualInput100 virtualInput, IDTSInput100 input, IDTSVirtualInputColumn100 virtualInputColumn)
        {
            // Selecting an ignored virtual column as read-only is what makes an input column exist
            // for the lookup that follows.
            if (virtualInputColumn.UsageType == DTSUsageType.UT_IGNORED)
                virtualInput.SetUsageType(virtualInputColumn.LineageID, DTSUsageType.UT_READONLY);

            return input.InputColumnCollection.GetInputColumnByLineageID(virtualInputColumn.LineageID);
        }

        private void _RemoveOldProperties()
        {
            // Nothing is removed for a component that was never old or that has already been
            // cleaned up.
            if (!m_oldComponent) return;

            var prop = m_componentMetadata.CustomPropertyCollection.FindByName("ForceIncludeMappings");
            if (prop != null)
                m_componentMetadata.CustomPropertyCollection.RemoveObjectByID(prop.ID);

            var prop3 = m_componentMetadata.CustomPropertyCollection.FindByName("MatchStrategyMappings");
            if (prop3 != null)
                m_componentMetadata.CustomPropertyCollection.RemoveObjectByID(prop3.ID);

            m_oldComponent = false;
        }
    }
}
