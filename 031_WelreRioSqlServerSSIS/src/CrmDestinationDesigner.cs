/*
 * Controls which CrmDestination custom properties appear in the designer's property grid.
 * Initialize marks two properties with RefreshPropertiesAttribute.All, attaches a ListAttribute to
 * a third, and caches the current action type and upsert match. When the component changes,
 * OnComponentChanged compares fresh values with that cache and calls TypeDescriptor.Refresh if
 * either differs, so the grid queries properties again. PreFilterProperties then rereads both
 * values and ShowProperties sets each property's visibility from them.
 */
using WelreRio.Dynamics.Crm;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class CrmDestinationDesigner : BaseComponentDesigner
    {
        /// <summary>
        /// Holds the last values read from the component, so OnComponentChanged can tell whether a
        /// refresh is needed.
        /// </summary>
        private CrmDestination.ActionTypes actionType;
        private UpsertMatch upsertMatch;

        public CrmDestinationDesigner()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            base.Initialize(dtsComponentMetaData);

            ArrayList arrayLists = new ArrayList(1);
            arrayLists.Add(RefreshPropertiesAttribute.All);
            // RefreshPropertiesAttribute.All makes the grid requery every property after this one
            // is edited, so dependent properties appear or disappear at once.
            base.CustomAttributes[JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺉", this)] = arrayLists;

            arrayLists = new ArrayList(1);
            arrayLists.Add(RefreshPropertiesAttribute.All);
            base.CustomAttributes[JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺎", this)] = arrayLists;

            arrayLists = new ArrayList(1);
            ListAttribute attribute = new ListAttribute(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺌", this), true, false);
            arrayLists.Add(attribute);
            base.CustomAttributes[JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺗", this)] = arrayLists;

            this.actionType = (CrmDestination.ActionTypes)GetProperty(dtsComponentMetaData, JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺉", this));
            this.upsertMatch = this.GetUpsertMatch(dtsComponentMetaData);
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            // The same event fires for other components on the design surface, and those are
            // ignored.
            if (e.Component == base.Component)
            {
                CrmDestination.ActionTypes actionType = (CrmDestination.ActionTypes)GetProperty(base.DtsComponentObject, JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺉", this));
                if (this.actionType != actionType)
                {
                    TypeDescriptor.Refresh(base.Component);
                    this.actionType = actionType;
                }

                UpsertMatch upsertMatch = this.GetUpsertMatch(base.DtsComponentObject);
                if (this.upsertMatch != upsertMatch)
                {
                    TypeDescriptor.Refresh(base.Component);
                    this.upsertMatch = upsertMatch;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // Both values are reread here rather than trusted from the cache, because the grid can
            // ask for properties without a change event having run.
            this.actionType = (CrmDestination.ActionTypes)GetProperty(base.DtsComponentObject, JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺉", this));
            this.upsertMatch = this.GetUpsertMatch(base.DtsComponentObject);

            this.ShowProperties();

            base.PreFilterProperties(properties);
        }

        protected void ShowProperties()
        {
            // Worked case: with actionType Update, the first and third properties are shown and
            // the other three are hidden. With Create, only the first is shown.
            this.ShowProperty(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺊", this), this.actionType == CrmDestination.ActionTypes.Create || this.actionType == CrmDestination.ActionTypes.Update);
            // Besides UpsertV2, this property also needs upsertMatch to have a nonzero underlying
            // value.
            this.ShowProperty(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺚", this), this.actionType == CrmDestination.ActionTypes.UpsertV2 && (int)this.upsertMatch != 0);
            this.ShowProperty(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺘", this), this.actionType == CrmDestination.ActionTypes.Update || this.actionType == CrmDestination.ActionTypes.UpsertV2);
            this.ShowProperty(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺎", this), this.actionType == CrmDestination.ActionTypes.UpsertV2);
            this.ShowProperty(JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺗", this), this.actionType == CrmDestination.ActionTypes.UpsertV2 && this.upsertMatch == UpsertMatch.UseCustomMatchConstants);
        }

        private UpsertMatch GetUpsertMatch(IDTSComponentMetaData100 dtsComponentMetaData)
        {
            // Any exception from GetProperty is swallowed and this default is returned, so
            // Initialize, OnComponentChanged and PreFilterProperties still get a usable value.
            UpsertMatch upsertMatch = UpsertMatch.UseCheckBoxConstants;

            try
            {
                upsertMatch = (UpsertMatch)GetProperty(dtsComponentMetaData, JFWUoZlYkeuFuAGRckD.YjqhOnj837ch6moHQWm9("𫺎", this));
            }
            catch
            {
            }

            return upsertMatch;
        }
    }
}
