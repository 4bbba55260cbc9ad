/*
 * Controls which CrmDestination properties the designer's property grid shows, based on the
 * selected action and upsert match mode. Initialize marks Action and UpsertMatch with
 * RefreshProperties.All, gives UpsertKeys a list attribute, and caches both values. On a component
 * change, OnComponentChanged compares the current values with the cache and refreshes the type
 * descriptor if either differs. PreFilterProperties then re-reads them and calls ShowProperties to
 * set each dependent property's visibility before base filtering runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


using WelreRio.SqlServer.SSIS.Attributes;

using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class CrmDestinationDesigner : BaseComponentDesigner
    {
        /// <summary>
        /// Cached Action and UpsertMatch values, compared against fresh reads to decide when the
        /// grid needs a refresh.
        /// </summary>
        private CrmDestination.ActionTypes _actionType;
        private UpsertMatch _matchAttributes;

        public CrmDestinationDesigner()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            base.Initialize(dtsComponentMetaData);

            // RefreshPropertiesAttribute.All makes the grid re-query every property when Action
            // changes, so dependent properties can appear or disappear.
            var refreshAttribute = new ArrayList(1);
            refreshAttribute.Add(RefreshPropertiesAttribute.All);
            CustomAttributes[CrmDestination.Consts.Action] = refreshAttribute;

            refreshAttribute = new ArrayList(1);
            refreshAttribute.Add(RefreshPropertiesAttribute.All);
            CustomAttributes[CrmDestination.Consts.UpsertMatch] = refreshAttribute;

            refreshAttribute = new ArrayList(1);
            // UpsertKeys is edited as a list whose source is named AllMatchAttributes.
            var listAttribute = new ListAttribute("AllMatchAttributes", true, false);
            refreshAttribute.Add(listAttribute);
            CustomAttributes[CrmDestination.Consts.UpsertKeys] = refreshAttribute;

            _actionType = (CrmDestination.ActionTypes)GetProperty(dtsComponentMetaData, CrmDestination.Consts.Action);
            _matchAttributes = GetMatchAttributes(dtsComponentMetaData);
        }

        protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            if (e.Component == Component)
            {
                CrmDestination.ActionTypes newActionType = (CrmDestination.ActionTypes)GetProperty(base.DtsComponentObject, CrmDestination.Consts.Action);
                // Refreshes only when the value actually changed, so unrelated edits do not
                // rebuild the property list.
                if (_actionType != newActionType)
                {
                    TypeDescriptor.Refresh(base.Component);
                    _actionType = newActionType;
                }

                // Checked separately from the action, so switching the match mode alone still
                // toggles UpsertKeys and OverrideCreatedOnDateOnly.
                var matchAttributes = GetMatchAttributes(base.DtsComponentObject);
                if (_matchAttributes != matchAttributes)
                {
                    TypeDescriptor.Refresh(base.Component);
                    _matchAttributes = matchAttributes;
                }
            }
        }


        protected override void PreFilterProperties(IDictionary properties)
        {
            // Values are read fresh rather than taken from the cache, because this runs whenever
            // the grid builds its property list.
            _actionType = (CrmDestination.ActionTypes)GetProperty(base.DtsComponentObject, CrmDestination.Consts.Action);
            _matchAttributes = GetMatchAttributes(base.DtsComponentObject);

            ShowProperties();

            base.PreFilterProperties(properties);
        }

        protected void ShowProperties()
        {
            // For example, Upsert with AlternateKeys shows OverrideCreatedOnDateOnly,
            // RollbackOnError, UpsertMatch and UpsertKeys, and hides RemoveLookupForMatchedField.
            // Upsert with PrimaryKey hides OverrideCreatedOnDateOnly and UpsertKeys as well.
            ShowProperty("RemoveLookupForMatchedField", _actionType == CrmDestination.ActionTypes.Create || _actionType == CrmDestination.ActionTypes.Update);
            ShowProperty("OverrideCreatedOnDateOnly", _actionType == CrmDestination.ActionTypes.Upsert && _matchAttributes != UpsertMatch.PrimaryKey);
            ShowProperty("RollbackOnError", _actionType == CrmDestination.ActionTypes.Update || _actionType == CrmDestination.ActionTypes.Upsert);
            ShowProperty(CrmDestination.Consts.UpsertMatch, _actionType == CrmDestination.ActionTypes.Upsert);
            ShowProperty(CrmDestination.Consts.UpsertKeys, _actionType == CrmDestination.ActionTypes.Upsert && _matchAttributes == UpsertMatch.AlternateKeys);
        }

        private UpsertMatch GetMatchAttributes(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 dtsComponentMetaData)
        {
            UpsertMatch matchAttributes = UpsertMatch.PrimaryKey;
            // Any exception while reading UpsertMatch is swallowed and PrimaryKey is returned, so
            // the visibility rules always have a value.
            try
            {
                matchAttributes = (UpsertMatch)GetProperty(dtsComponentMetaData, CrmDestination.Consts.UpsertMatch);
            }
            catch { }
            return matchAttributes;
        }
    }
}
