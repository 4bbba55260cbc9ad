using System;
using System.Collections.Generic;
using System.Linq;
using IDTSComponentMetaData100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Column mappings of the database destination prepared for UI manipulation.
    /// </summary>
    public class DatabaseDestinationMappingsUI : DatabaseDestinationMappings
    {
        /// <summary>
        /// Each input dictionary is the inverse of its namesake: key is the input column name,
        /// value the external column name. MapColumns and UnmapColumns change both sides together
        /// so the pair stays in step.
        /// </summary>
        private Dictionary<string, string> m_inputUIMappingsInsert = null;
        private Dictionary<string, string> m_inputUIMappingsUpdate = null;
        private Dictionary<string, string> m_inputUIMappingsWhere  = null;
        /// <summary>
        /// Remembered mappings for the previous operation. A null m_remInputUIMappingsInsert means
        /// nothing has been remembered yet; RestoreMappings resets all three to null after use.
        /// </summary>
        private Dictionary<string, string> m_remInputUIMappingsInsert = null;
        private Dictionary<string, string> m_remInputUIMappingsUpdate = null;
        private Dictionary<string, string> m_remInputUIMappingsWhere = null;
        private DatabaseDestinationMappingsUI(IDTSComponentMetaData100 dtsPipelineComp)
            : base(dtsPipelineComp)
        {
        }
        /// <summary>
        /// Retrieves the input-UI column mapping collection for UI manipulation.
        /// </summary>
        /// <param name="componentMetadata">DataFlow component whose mappings we are interested in.</param>
        /// <returns>Input-UI column mapping collection.</returns>
        public static DatabaseDestinationMappingsUI GetUIMappings(IDTSComponentMetaData100 componentMetadata)
        {
            // Loading order matters: _LoadMappings fills the external-keyed mappings that
            // _LoadUIMappings then inverts.
            DatabaseDestinationMappingsUI obj = new DatabaseDestinationMappingsUI(componentMetadata);
            obj._LoadMappings();
            obj._LoadUIMappings();
            return obj;
        }
        /// <summary>
        /// Retrieves the UI column mapping collection for UI manipulation.
        /// </summary>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <returns>UI column mapping collection.</returns>
        public Dictionary<string, string> GetMappings(MappingMode mappingMode)
        {
            // An unknown mode returns null, so MapColumns and UnmapColumns would then throw on the
            // first dictionary access.
            switch (mappingMode)
            {
                case MappingMode.InsertMappings: return InsertMappingsUI;
                case MappingMode.UpdateMappings: return UpdateMappingsUI;
                case MappingMode.WhereMappings : return WhereMappingsUI;
                default: return null;
            }
        }
        /// <summary>
        /// A new mapping from UI has been submitted. Normalize database to UI names.
        /// </summary>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <param name="extColName">External database column name.</param>
        /// <param name="inpColName">Associated input column name.</param>
        public void MapColumns(MappingMode mappingMode, string extColName, string inpColName)
        {
            Dictionary<string, string> mappings = GetMappings(mappingMode);
            Dictionary<string, string> inputMappings = getInputUIMappings(mappingMode);
            // Indexer assignment overwrites an earlier input for this external column without
            // removing that old input's reverse entry; callers unmap first when a column moves.
            mappings[extColName] = inpColName;
            inputMappings[inpColName] = extColName;
        }
        /// <summary>
        /// A good mapping from UI was unmapped, or it could be pre-unmapped in 
        /// case the currently mapped external column does not match the desired 
        /// input column ("input column out of order" case.)
        /// </summary>
        /// <param name="action">UI action.</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <param name="extColName">External database column name.</param>
        /// <param name="inpColName">Associated input column name.</param>
        public void UnmapColumns(DatabaseDestination.ActionTypes action, 
            MappingMode mappingMode, string extColName, string inpColName)
        {
            Dictionary<string, string> mappings = GetMappings(mappingMode);
            Dictionary<string, string> inputMappings = getInputUIMappings(mappingMode);
            // Remove returns false rather than throwing when the name is absent, so unmapping an
            // unmapped column is harmless.
            mappings.Remove(extColName);
            inputMappings.Remove(inpColName);
            if (action == DatabaseDestination.ActionTypes.Upsert ||
                action == DatabaseDestination.ActionTypes.Merge)
            {
                // Also unmap the where mappings.
                string updateMatchingInpColName;
                string whereMatchingInpColName;
                // The where mapping is dropped only when the insert, update and where mappings all
                // pair the same external and input columns. A where mapping that differs from the
                // update one is kept.
                if (mappingMode == MappingMode.InsertMappings 
                    && m_updateMappingsUI.TryGetValue(extColName, out updateMatchingInpColName) 
                    && updateMatchingInpColName == inpColName 
                    && m_whereMappingsUI.TryGetValue(extColName, out whereMatchingInpColName)  
                    && whereMatchingInpColName == inpColName) 
                {
                    m_whereMappingsUI.Remove(extColName);
                    m_inputUIMappingsWhere.Remove(inpColName);
                }
            }
        }
        /// <summary>
        /// An input column is out of order and should be unmapped.
        /// </summary>
        /// <param name="action">DatabaseDestination operation.</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <param name="extColName">External database column name.</param>
        /// <param name="inpColName">Associated input column name.</param>
        /// <returns>True if the input column is mapped to another external column.</returns>
        public bool IsInputColumnMapped(DatabaseDestination.ActionTypes action, 
            MappingMode mappingMode, string extColName, string inpColName)
        {
            // Only the sibling mappings chosen for this operation are searched; for Insert and
            // Delete the list is empty and the result is always false.
            bool errorDetected = false;
            foreach (Dictionary<string, string> inputMappings in getFilteredInputMappingsUIMappings(action, mappingMode))
            {
                string ecn;
                if (inputMappings.TryGetValue(inpColName, out ecn)) {
                    // We know this column. Check if it matches our destination external column.
                    errorDetected = ecn != extColName;
                    // Stops at the first conflicting mapping; a match in one sibling does not
                    // clear a conflict found earlier.
                    if (errorDetected) break;
                }
            }
            return errorDetected;
        }
        /// <summary>
        /// Update-input and where-input mapping match. Possibly just one from the 
        /// mapped pair has changed. Notify UI to perhaps unmap remembered 
        /// so mistaken but remembered column.  
        /// </summary>
        /// <remarks>
        /// Should be called during ExternalColumn_Deleted and InputColumn_Deleted.
        /// But is possible during InputColumn_Deleted, where remembered mappings 
        /// are unknown, since the UI is being rebuild for new environment.
        /// </remarks>
        /// <param name="action">DatabaseDestination operation.</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <param name="extColName">External database column name.</param>
        /// <param name="inpColName">Associated input column name.</param>
        /// <returns>True if the mapping matches the paired update or where mapping.</returns>
        public bool IsSameMappingUpdateMatch(DatabaseDestination.ActionTypes action, 
            MappingMode mappingMode, string extColName, string inpColName)
        {
            if (action != DatabaseDestination.ActionTypes.Upsert && 
                action != DatabaseDestination.ActionTypes.Merge) {
                return false;
            }
            // For insert mode this is true when update and where agree on an input column for this
            // external column but the insert input differs.
            if (mappingMode == MappingMode.InsertMappings)
            {
                string otherInpColName;
                string updateMatchingInpColName;
                return m_updateMappingsUI.TryGetValue(extColName, out updateMatchingInpColName) &&
                    m_whereMappingsUI.TryGetValue(extColName, out otherInpColName) &&
                    updateMatchingInpColName == otherInpColName && inpColName != updateMatchingInpColName;
            }
            else
            {
                string eqInpColName;
                string insertMatchingInpColName;
                // For update or where mode, compares with the opposite one of the pair: the
                // mapping must equal it and the insert mapping must be absent or different.
                return (mappingMode == MappingMode.UpdateMappings ? m_whereMappingsUI : m_updateMappingsUI).TryGetValue(extColName, out eqInpColName) &&
                    eqInpColName == inpColName && (!m_insertMappingsUI.TryGetValue(extColName, out insertMatchingInpColName) || insertMatchingInpColName != inpColName);
            }

        }
        /// <summary>
        /// Someone has deleted an input column. Remove mappings that depend on it.
        /// The column name we are passed is InputColumn.Name.
        /// </summary>
        /// <param name="action">DatabaseDestination operation</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <param name="extColName">External database column name.</param>
        /// <param name="inpColName">Associated input column name.</param>
        public void UnmapInputColumn(DatabaseDestination.ActionTypes action, MappingMode mappingMode, 
            string extColName, string inpColName)
        {
            // Both lists come from the same action and mode switch and are filled in the same
            // order, so index i refers to the same mapping kind in each.
            var inpMappingsSet = getFilteredInputMappingsUIMappings(action, mappingMode);
            var extMappingsSet = getFilteredMappingsUIMappings(action, mappingMode);

            for (int i = 0; i < extMappingsSet.Count; ++i)
            {
                Dictionary<string, string> inpMappings = inpMappingsSet[i];
                Dictionary<string, string> extMappings = extMappingsSet[i];
                string extCheckName;
                // The mapping to the given external column is left alone; only mappings sending
                // this input column to a different external column are removed, on both sides.
                if (inpMappings.TryGetValue(inpColName, out extCheckName) && extCheckName != extColName)
                {
                    inpMappings.Remove(inpColName);
                    extMappings.Remove(extCheckName);
                }
            }
        }
        
        /// <summary>
        /// User has changed UI action kind. Save physical custom properties to reflect the new state.
        /// </summary>
        /// <param name="action">DestinationAdapter action</param>
        public void SaveUIMappings(DatabaseDestination.ActionTypes action)
        {
            // Saves first, then re-inverts so the input dictionaries match what was saved.
            _SaveNormalizedMappings(action);
            _LoadUIMappings();
        }
        /// <summary>
        /// Check that we really have some mappings and that it is not the first operation.
        /// </summary>
        /// <returns>True if we can remember mappings.</returns>
        public bool ShouldRememberMappings
        {
            get
            {
                // Once mappings are remembered they are not overwritten until RestoreMappings
                // clears them, so the first operation's mappings survive further switches.
                if (m_remInputUIMappingsInsert != null) return false;
                // With no mappings in any mode there is nothing worth remembering.
                if (m_insertMappingsUI.Count == 0 && m_updateMappingsUI.Count == 0 && m_whereMappingsUI.Count == 0) return false;
                return true;
            }
        }
        /// <summary>
        /// Remember existing mappings.
        /// </summary>
        /// <param name="oldAction">Previous UI action.</param>
        public void RememberMappings(DatabaseDestination.ActionTypes oldAction)
        {
            // Each mode is seeded from the mappings the old operation used. For example Insert
            // fills both the remembered insert and update mappings from the insert mapping and
            // leaves where empty; Delete copies its where mapping into all three. An unlisted
            // action remembers nothing.
            switch (oldAction)
            {
                case DatabaseDestination.ActionTypes.Insert:
                    // Copies are taken so later edits to the live mappings do not change what was
                    // remembered.
                    m_remInputUIMappingsInsert = new Dictionary<string, string>(m_insertMappingsUI);
                    m_remInputUIMappingsUpdate = new Dictionary<string, string>(m_insertMappingsUI);
                    m_remInputUIMappingsWhere = new Dictionary<string, string>();
                    break;
                case DatabaseDestination.ActionTypes.Update:
                    m_remInputUIMappingsInsert = new Dictionary<string, string>(m_updateMappingsUI);
                    m_remInputUIMappingsUpdate = new Dictionary<string, string>(m_updateMappingsUI);
                    m_remInputUIMappingsWhere = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Delete:
                    m_remInputUIMappingsInsert = new Dictionary<string, string>(m_whereMappingsUI);
                    m_remInputUIMappingsUpdate = new Dictionary<string, string>(m_whereMappingsUI);
                    m_remInputUIMappingsWhere = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    m_remInputUIMappingsInsert = new Dictionary<string, string>(m_insertMappingsUI);
                    m_remInputUIMappingsUpdate = new Dictionary<string, string>(m_updateMappingsUI);
                    m_remInputUIMappingsWhere = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
            }
        }
        /// <summary>
        /// Restore saved mappings
        /// </summary>
        /// <param name="newAction">Action to restore settings for.</param>
        /// <returns>True if we have settings to restore.</returns>
        public bool RestoreMappings(DatabaseDestination.ActionTypes newAction)
        {
            // Nothing remembered means nothing to restore; the live mappings stay unchanged.
            if (m_remInputUIMappingsInsert == null) return false;
            switch (newAction)
            {
                case DatabaseDestination.ActionTypes.Insert:
                    // Remembered dictionaries are assigned directly, not copied; this is only
                    // sound because the remembered fields are cleared below.
                    m_insertMappingsUI = m_remInputUIMappingsInsert;
                    m_updateMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    m_whereMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    // Insert has no match condition, so any override match clause is cleared.
                    m_overrideMatchClause = string.Empty;
                    break;
                case DatabaseDestination.ActionTypes.Update:
                    m_updateMappingsUI = m_remInputUIMappingsUpdate;
                    m_whereMappingsUI = m_remInputUIMappingsWhere;
                    m_insertMappingsUI = new Dictionary<string, string>(m_updateMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Delete:
                    m_whereMappingsUI = m_remInputUIMappingsWhere;
                    m_insertMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    m_updateMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    m_insertMappingsUI = m_remInputUIMappingsInsert;
                    m_updateMappingsUI = m_remInputUIMappingsUpdate;
                    m_whereMappingsUI = m_remInputUIMappingsWhere;
                    break;
            }
            // The external-keyed mappings were replaced, so the input-keyed inverses must be
            // rebuilt.
            _LoadUIMappings();
            m_remInputUIMappingsInsert = null;
            m_remInputUIMappingsUpdate = null;
            m_remInputUIMappingsWhere = null;
            return true;
        }
        /// <summary>
        /// Invert normalized mappings.
        /// </summary>
        private void _LoadUIMappings()
        {
            // ToDictionary throws ArgumentException if two external columns map to the same input
            // column, so each input column must appear at most once per mode.
            m_inputUIMappingsInsert = m_insertMappingsUI.ToDictionary(entry => entry.Value, entry => entry.Key);
            m_inputUIMappingsUpdate = m_updateMappingsUI.ToDictionary(entry => entry.Value, entry => entry.Key);
            m_inputUIMappingsWhere  = m_whereMappingsUI.ToDictionary(entry => entry.Value, entry => entry.Key);
        }
        /// <summary>
        /// Retrieves the input-UI column mapping collection for UI manipulation.
        /// </summary>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <returns>Input-UI column mapping collection.</returns>
        private Dictionary<string, string> getInputUIMappings(MappingMode mappingMode)
        {
            switch (mappingMode)
            {
                case MappingMode.InsertMappings: return m_inputUIMappingsInsert;
                case MappingMode.UpdateMappings: return m_inputUIMappingsUpdate;
                case MappingMode.WhereMappings: return m_inputUIMappingsWhere;
                default: return null;
            }
        }
        /// <summary>
        /// Get the set of input-UI mappings that should be unmapped. Cast does not cooperate.
        /// </summary>
        /// <param name="action">UI action.</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <returns>Set of mappings to unmap.</returns>
        private List<Dictionary<string, string>> getFilteredInputMappingsUIMappings(DatabaseDestination.ActionTypes action, MappingMode mappingMode)
        {
            // Lists only the other mappings the action uses alongside this mode. Insert and Delete
            // use one mapping set and get an empty list.
            List<Dictionary<string, string>> mappingsColl = new List<Dictionary<string, string>>();
            switch (action)
            {
                case DatabaseDestination.ActionTypes.Update:
                    if (mappingMode == MappingMode.UpdateMappings)
                         mappingsColl.Add(m_inputUIMappingsWhere);
                    else mappingsColl.Add(m_inputUIMappingsUpdate);
                    break;
                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    if (mappingMode == MappingMode.InsertMappings)
                    {
                        mappingsColl.Add(m_inputUIMappingsUpdate);
                        mappingsColl.Add(m_inputUIMappingsWhere);
                    }
                    else if (mappingMode == MappingMode.UpdateMappings)
                    {
                        mappingsColl.Add(m_inputUIMappingsInsert);
                        mappingsColl.Add(m_inputUIMappingsWhere);
                    }
                    else
                    {
                        mappingsColl.Add(m_inputUIMappingsInsert);
                        mappingsColl.Add(m_inputUIMappingsUpdate);
                    }
                    break;
            }
            return mappingsColl;
        }
        /// <summary>
        /// Get the set of relevant UI mappings for new user action.
        /// </summary>
        /// <param name="action">UI action.</param>
        /// <param name="mappingMode">MappingMode kind.</param>
        /// <returns>Set of mappings.</returns>
        private List<Dictionary<string, string>> getFilteredMappingsUIMappings(DatabaseDestination.ActionTypes action, MappingMode mappingMode)
        {
            // Must keep the same order as getFilteredInputMappingsUIMappings, since
            // UnmapInputColumn pairs the two lists by index.
            List<Dictionary<string, string>> mappingsColl = new List<Dictionary<string, string>>();
            switch (action)
            {
                case DatabaseDestination.ActionTypes.Update:
                    if (mappingMode == MappingMode.UpdateMappings)
                         mappingsColl.Add(WhereMappingsUI);
                    else mappingsColl.Add(UpdateMappingsUI);
                    break;
                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    if (mappingMode == MappingMode.InsertMappings)
                    {
                        mappingsColl.Add(UpdateMappingsUI);
                        mappingsColl.Add(WhereMappingsUI);
                    }
                    else if (mappingMode == MappingMode.UpdateMappings)
                    {
                        mappingsColl.Add(InsertMappingsUI);
                        mappingsColl.Add(WhereMappingsUI);
                    }
                    else
                    {
                        mappingsColl.Add(InsertMappingsUI);
                        mappingsColl.Add(UpdateMappingsUI);
                    }
                    break;
            }
            return mappingsColl;
        }
    }
}
