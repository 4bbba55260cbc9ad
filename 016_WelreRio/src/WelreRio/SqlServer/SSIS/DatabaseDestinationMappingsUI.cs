/*
 * Keeps the editable column mappings of a database destination for its mapping UI. The
 * m_*MappingsUI dictionaries are keyed by external column with the input column as value, and the
 * fields below hold the reverse input-to-external lookups for each of the insert, update and where
 * modes. GetUIMappings builds an instance and then the lookups; MapColumns, UnmapColumns and
 * UnmapInputColumn edit both directions together. IsInputColumnMapped and IsSameMappingUpdateMatch
 * read across modes, choosing which other modes matter from the destination action.
 * RememberMappings snapshots the dictionaries before an action switch, RestoreMappings reshapes
 * them for the new action, and SaveUIMappings hands them to _SaveNormalizedMappings and rebuilds
 * the lookups.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class DatabaseDestinationMappingsUI : DatabaseDestinationMappings
    {
        // current UI database mappings
        private Dictionary<string, string> _inputToInsertMappings;
        private Dictionary<string, string> _inputToUpdateMappings;
        private Dictionary<string, string> _inputToWhereMappings;

        // stored mappings for remebering when switch between actions
        private Dictionary<string, string> _insertMappingsHold;
        private Dictionary<string, string> _updateMappingsHold;
        private Dictionary<string, string> _whereMappingsHold;

        /// <summary>
        /// Private, so instances come only from GetUIMappings, which performs the setup steps in
        /// order.
        /// </summary>
        private DatabaseDestinationMappingsUI(IDTSComponentMetaData100 componentMetadata) : base(componentMetadata)
        {
        }

        /// <summary>
        /// Order matters: the reverse lookups are built from the m_*MappingsUI dictionaries, so
        /// they are created only after _LoadMappings has run.
        /// </summary>
        public static DatabaseDestinationMappingsUI GetUIMappings(IDTSComponentMetaData100 componentMetadata)
        {
            DatabaseDestinationMappingsUI mappings = new DatabaseDestinationMappingsUI(componentMetadata);
            mappings._LoadMappings();
            mappings._CreateInputColumnMappingsUI();
            return mappings;
        }

        /// <summary>
        /// Returns the forward dictionary for the mode, or null for a mode value outside the three
        /// handled.
        /// </summary>
        public Dictionary<string, string> GetMappings(MappingMode mappingMode)
        {
            switch (mappingMode)
            {
                case MappingMode.InsertMappings: return InsertMappingsUI;
                case MappingMode.UpdateMappings: return UpdateMappingsUI;
                case MappingMode.WhereMappings: return WhereMappingsUI;
            }

            return null;
        }

        /// <summary>
        /// Writes the pair into the forward dictionary and the reverse lookup, replacing any entry
        /// under the same key in each; e.g. mapping external Id to input SrcId sets
        /// forward[Id]=SrcId and reverse[SrcId]=Id.
        /// </summary>
        public void MapColumns(MappingMode mappingMode, string extColName, string inpColName)
        {
            Dictionary<string, string> userMappings = GetMappings(mappingMode);
            Dictionary<string, string> inputColMappings = _getInputColMappings(mappingMode);
            userMappings[extColName] = inpColName;
            inputColMappings[inpColName] = extColName;
        }

        /// <summary>
        /// Removes the pair from both directions of the given mode; Remove on a missing key simply
        /// returns false.
        /// </summary>
        public void UnmapColumns(DatabaseDestination.ActionTypes action, MappingMode mappingMode, string extColName, string inpColName)
        {
            Dictionary<string, string> userMappings = GetMappings(mappingMode);
            Dictionary<string, string> inputColMappings = _getInputColMappings(mappingMode);

            userMappings.Remove(extColName);
            inputColMappings.Remove(inpColName);

            if (action == DatabaseDestination.ActionTypes.Upsert || action == DatabaseDestination.ActionTypes.Merge) // unmap predicate in Upsert mode
            {
                if (mappingMode == MappingMode.InsertMappings)
                {
                    string updMapping;
                    string whrMapping;
                    // An insert pair that update and where also hold for the same external and
                    // input column counts as the match predicate. When update and where both map
                    // extColName to inpColName, the where pair is dropped in both directions as
                    // well, while the update pair stays.
                    if (m_updateMappingsUI.TryGetValue(extColName, out updMapping) && updMapping == inpColName &&
                        m_whereMappingsUI.TryGetValue(extColName, out whrMapping) && whrMapping == inpColName)
                    {
                        m_whereMappingsUI.Remove(extColName);
                        _inputToWhereMappings.Remove(inpColName);
                    }
                }
            }
        }

        /// <summary>
        /// Answers whether inpColName is already taken by a different external column in one of the
        /// other modes relevant to the action. The modes come from _getInputColMappingsList, so
        /// under Insert or Delete the list is empty and the result is false. Example: Upsert, mode
        /// Insert, ext A, input X, with the update lookup holding X→B; B differs from A, so the
        /// result is true. An entry X→A in another mode does not count.
        /// </summary>
        public bool IsInputColumnMapped(DatabaseDestination.ActionTypes action, MappingMode mappingMode, string extColName, string inpColName)
        {
            bool isMapped = false;

            List<Dictionary<string, string>> inputColMappingsList = _getInputColMappingsList(action, mappingMode);
            foreach (Dictionary<string, string> inputColMappings in inputColMappingsList)
            {
                string extColFound;
                if (inputColMappings.TryGetValue(inpColName, out extColFound))
                {
                    // is mapped if mapped to a different extColName
                    isMapped = extColFound != extColName;
                    if (isMapped)
                        break;
                }
            }

            return isMapped;
        }

        /// <summary>
        /// Only Upsert and Merge can yield true.
        /// </summary>
        public bool IsSameMappingUpdateMatch(DatabaseDestination.ActionTypes action, MappingMode mappingMode, string extColName, string inpColName)
        {
            if (action != DatabaseDestination.ActionTypes.Upsert && action != DatabaseDestination.ActionTypes.Merge)
                return false;

            if (mappingMode == MappingMode.InsertMappings)
            {
                // in insert mode check for the same mapping for update and where
                string updMapping;
                string whrMapping;
                // True when update and where map extColName to the same input column and
                // inpColName is a different one; e.g. update and where both hold A→X while insert
                // is mapping A to Y.
                return m_updateMappingsUI.TryGetValue(extColName, out updMapping) && m_whereMappingsUI.TryGetValue(extColName, out whrMapping) && updMapping == whrMapping && inpColName != updMapping;
            }

            // in update and where mode check that insert and update match are asynch
            Dictionary<string, string> dict = mappingMode == MappingMode.UpdateMappings ? m_whereMappingsUI : m_updateMappingsUI;
            string extColMatch;
            string extColInsert;
            // In update mode the where dictionary is checked, otherwise the update one. The result
            // is true when that dictionary maps extColName to inpColName and insert either has no
            // entry for extColName or maps it to another input column.
            return dict.TryGetValue(extColName, out extColMatch) && extColMatch == inpColName && (!m_insertMappingsUI.TryGetValue(extColName, out extColInsert) || extColInsert != inpColName);
        }

        /// <summary>
        /// In each other mode relevant to the action, clears any mapping that ties inpColName to an
        /// external column other than extColName, removing the reverse entry and the forward entry
        /// of the external column found. The two lists are paired by index, which works because
        /// both builders add the same modes in the same order. Example: Upsert, mode Update, ext A,
        /// input X, with insert holding B→X: insert loses B→X and X→B, while a where entry A→X is
        /// kept.
        /// </summary>
        public void UnmapInputColumn(DatabaseDestination.ActionTypes action, MappingMode mappingMode, string extColName, string inpColName)
        {
            List<Dictionary<string, string>> userInputColMappingsList = _getUserInputColMappingsList(action, mappingMode);
            List<Dictionary<string, string>> inputColMappingsList = _getInputColMappingsList(action, mappingMode);
            for (int i = 0; i < userInputColMappingsList.Count; i++)
            {
                Dictionary<string, string> inputColMappings = inputColMappingsList[i];
                Dictionary<string, string> extColMappings = userInputColMappingsList[i];

                string extColFound;
                if (inputColMappings.TryGetValue(inpColName, out extColFound))
                {
                    if (extColFound == extColName)
                        continue;

                    inputColMappings.Remove(inpColName);
                    extColMappings.Remove(extColFound);
                }
            }
        }

        /// <summary>
        /// Persists the dictionaries for the action through _SaveNormalizedMappings, then rebuilds
        /// the reverse lookups from the m_*MappingsUI dictionaries as they stand after that call.
        /// </summary>
        public void SaveUIMappings(DatabaseDestination.ActionTypes action)
        {
            _SaveNormalizedMappings(action);
            _CreateInputColumnMappingsUI();
        }

        /// <summary>
        /// True only when no snapshot is pending and at least one of the three dictionaries has an
        /// entry, so this check never leads to replacing a pending snapshot.
        /// </summary>
        public bool ShouldRememberMappings
        {
            get
            {
                // already holding mappings?
                if (_insertMappingsHold != null)
                    return false;

                // anything available at all?
                if (m_insertMappingsUI.Count == 0 && m_updateMappingsUI.Count == 0 && m_whereMappingsUI.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Copies the dictionaries into the hold fields in a shape set by the old action. Insert
        /// seeds both insert and update from the insert mappings and leaves where empty. Update
        /// seeds insert and update from the update mappings, next to the current where. Delete
        /// seeds all three from where. Upsert and Merge keep each mode's own. Any other action
        /// value leaves the hold fields unchanged.
        /// </summary>
        public void RememberMappings(DatabaseDestination.ActionTypes oldAction)
        {
            switch (oldAction)
            {
                case DatabaseDestination.ActionTypes.Insert:

                    _insertMappingsHold = new Dictionary<string, string>(m_insertMappingsUI);
                    _updateMappingsHold = new Dictionary<string, string>(m_insertMappingsUI);
                    _whereMappingsHold = new Dictionary<string, string>();
                    break;

                case DatabaseDestination.ActionTypes.Update:
                    
                    _insertMappingsHold = new Dictionary<string, string>(m_updateMappingsUI);
                    _updateMappingsHold = new Dictionary<string, string>(m_updateMappingsUI);
                    _whereMappingsHold = new Dictionary<string, string>(m_whereMappingsUI);
                    break;

                case DatabaseDestination.ActionTypes.Delete:

                    _insertMappingsHold = new Dictionary<string, string>(m_whereMappingsUI);
                    _updateMappingsHold = new Dictionary<string, string>(m_whereMappingsUI);
                    _whereMappingsHold = new Dictionary<string, string>(m_whereMappingsUI);
                    break;

                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:

                    _insertMappingsHold = new Dictionary<string, string>(m_insertMappingsUI);
                    _updateMappingsHold = new Dictionary<string, string>(m_updateMappingsUI);
                    _whereMappingsHold = new Dictionary<string, string>(m_whereMappingsUI);
                    break;
            }
        }

        /// <summary>
        /// Returns false when no snapshot is pending. Otherwise it takes the dictionaries the new
        /// action uses straight from the hold objects, without copying, and derives the rest as
        /// copies. Example: Insert→Update with insert {A→X} held for insert and update and an empty
        /// where gives update {A→X}, where {} and insert as a copy of update. The held dictionaries
        /// become the live ones; an action outside the switch still clears the snapshot and returns
        /// true.
        /// </summary>
        public bool RestoreMappings(DatabaseDestination.ActionTypes newAction)
        {
            if (_insertMappingsHold == null)
                return false;

            switch (newAction)
            {
                case DatabaseDestination.ActionTypes.Insert:

                    m_insertMappingsUI = _insertMappingsHold;
                    m_updateMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    m_whereMappingsUI = new Dictionary<string, string>(m_insertMappingsUI);
                    m_overrideMatchClause = string.Empty;
                    break;

                case DatabaseDestination.ActionTypes.Update:
                    
                    m_updateMappingsUI = _updateMappingsHold;
                    m_whereMappingsUI = _whereMappingsHold;
                    m_insertMappingsUI = new Dictionary<string, string>(m_updateMappingsUI);
                    break;

                case DatabaseDestination.ActionTypes.Delete:

                    m_whereMappingsUI = _whereMappingsHold;
                    m_insertMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    m_updateMappingsUI = new Dictionary<string, string>(m_whereMappingsUI);
                    break;

                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:

                    m_insertMappingsUI = _insertMappingsHold;
                    m_updateMappingsUI = _updateMappingsHold;
                    m_whereMappingsUI = _whereMappingsHold;
                    break;
            }

            // Runs after the reassignments so the reverse lookups describe the new dictionaries
            // and not the replaced ones.
            _CreateInputColumnMappingsUI();

            _insertMappingsHold = null;
            _updateMappingsHold = null;
            _whereMappingsHold = null;

            return true;
        }

        /// <summary>
        /// ToDictionary swaps key and value, so two external columns mapped to the same input
        /// column in one mode make it throw ArgumentException; input columns must stay unique
        /// within each forward dictionary.
        /// </summary>
        private void _CreateInputColumnMappingsUI()
        {
            // create mappings which show mappings by input column
            _inputToInsertMappings = m_insertMappingsUI.ToDictionary(a => a.Value, a => a.Key);
            _inputToUpdateMappings = m_updateMappingsUI.ToDictionary(a => a.Value, a => a.Key);
            _inputToWhereMappings = m_whereMappingsUI.ToDictionary(a => a.Value, a => a.Key);
        }

        /// <summary>
        /// Reverse lookup for the mode, or null for a mode value outside the three handled.
        /// </summary>
        private Dictionary<string, string> _getInputColMappings(MappingMode mappingMode)
        {
            switch (mappingMode)
            {
                case MappingMode.InsertMappings: return _inputToInsertMappings;
                case MappingMode.UpdateMappings: return _inputToUpdateMappings;
                case MappingMode.WhereMappings: return _inputToWhereMappings;
            }

            return null;
        }

        /// <summary>
        /// Lists the forward dictionaries of the other modes the action pairs with. Update yields
        /// one: where when the mode is update, and update for any other mode. Upsert and Merge
        /// yield the two modes other than mappingMode. Insert, Delete and any other action yield an
        /// empty list.
        /// </summary>
        private List<Dictionary<string, string>> _getUserInputColMappingsList(DatabaseDestination.ActionTypes action, MappingMode mappingMode)
        {
            List<Dictionary<string, string>> mappings = new List<Dictionary<string, string>>();

            switch (action)
            {
                case DatabaseDestination.ActionTypes.Update:
                    mappings.Add(mappingMode == MappingMode.UpdateMappings ? WhereMappingsUI : UpdateMappingsUI);
                    break;

                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    switch (mappingMode)
                    {
                        case MappingMode.InsertMappings:
                            mappings.Add(UpdateMappingsUI);
                            mappings.Add(WhereMappingsUI);
                            break;
                        case MappingMode.UpdateMappings:
                            mappings.Add(InsertMappingsUI);
                            mappings.Add(WhereMappingsUI);
                            break;
                        default:
                            mappings.Add(InsertMappingsUI);
                            mappings.Add(UpdateMappingsUI);
                            break;
                    }
                    break;
            }

            return mappings;
        }

        /// <summary>
        /// Reverse-lookup counterpart of _getUserInputColMappingsList, with the same cases in the
        /// same order, because UnmapInputColumn pairs the two lists by index; Insert, Delete and
        /// other actions add nothing.
        /// </summary>
        private List<Dictionary<string, string>> _getInputColMappingsList(DatabaseDestination.ActionTypes action, MappingMode mappingMode)
        {
            List<Dictionary<string, string>> inputColMappingsList = new List<Dictionary<string, string>>();

            switch (action)
            {
                case DatabaseDestination.ActionTypes.Insert:
                    break;

                case DatabaseDestination.ActionTypes.Update:
                    inputColMappingsList.Add(mappingMode == MappingMode.UpdateMappings ? _inputToWhereMappings : _inputToUpdateMappings);
                    break;

                case DatabaseDestination.ActionTypes.Upsert:
                case DatabaseDestination.ActionTypes.Merge:
                    switch (mappingMode)
                    {
                        case MappingMode.InsertMappings:
                            inputColMappingsList.Add(_inputToUpdateMappings);
                            inputColMappingsList.Add(_inputToWhereMappings);
                            break;
                        case MappingMode.UpdateMappings:
                            inputColMappingsList.Add(_inputToInsertMappings);
                            inputColMappingsList.Add(_inputToWhereMappings);
                            break;
                        default:
                            inputColMappingsList.Add(_inputToInsertMappings);
                            inputColMappingsList.Add(_inputToUpdateMappings);
                            break;
                    }
                    break;
            }

            return inputColMappingsList;
        }
    }
}
