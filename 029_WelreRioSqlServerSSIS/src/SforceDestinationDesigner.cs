/*
 * Keeps the destination's property grid in step with its Action and Mode settings. Initialize
 * marks both properties so the grid refreshes when either is edited, and caches their values.
 * OnComponentChanged compares the current values with that cache and calls TypeDescriptor.Refresh
 * only on a difference. The next property query then goes through PreFilterProperties, which
 * re-reads both values and hides or shows the dependent properties through ShowProperties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;


namespace WelreRio.SqlServer.SSIS
{
    internal sealed class SforceDestinationDesigner : BaseComponentDesigner
    {
        /// <summary>
        /// Cached copies of Action and Mode, so OnComponentChanged can skip the refresh when
        /// neither has changed.
        /// </summary>
        private SforceDestination.ActionTypes m_action;
        private SforceDestination.ModeTypes m_mode;

        public SforceDestinationDesigner()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 component)
        {
            base.Initialize(component);

            // Add attribute to refresh all properties
            ArrayList attributes = new ArrayList(1);
            // One list instance is shared by both keys. RefreshProperties.All makes the grid
            // re-query every property after either one is edited, so ExternalId, JobIdVariable and
            // Concurrency can appear or vanish.
            attributes.Add(RefreshPropertiesAttribute.All);

            // Add attribute to table definition
            CustomAttributes["Action"] = attributes;
            CustomAttributes["Mode"] = attributes;

            m_action = (SforceDestination.ActionTypes)GetProperty(component, "Action");
            // If Mode has not been set yet, it is treated as Regular. The page and the
            // component-changed handler use this same default.
            m_mode = (SforceDestination.ModeTypes)GetProperty(component, "Mode", SforceDestination.ModeTypes.Regular);
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            base.OnComponentChanged(sender, e);

            if (e.Component == this.Component)
            {
                var actionProperty = (SforceDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");

                var modeProperty = (SforceDestination.ModeTypes)GetProperty(DtsComponentObject, "Mode", SforceDestination.ModeTypes.Regular);

                // Refreshing only on a real change avoids re-querying the grid for edits to
                // unrelated properties. For example, switching Action from Create to Upsert
                // refreshes the grid and reveals ExternalId.
                if (m_action != actionProperty || m_mode != modeProperty)
                {
                    TypeDescriptor.Refresh(Component);

                    // The cache is updated after the refresh. PreFilterProperties also re-reads
                    // both values, so the cache and the grid agree.
                    m_action = actionProperty;
                    m_mode = modeProperty;
                }
            }
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            // Values are re-read here rather than taken from the cache, because this runs whenever
            // descriptors are rebuilt, not only after OnComponentChanged.
            m_action = (SforceDestination.ActionTypes)GetProperty(DtsComponentObject, "Action");
            m_mode = (SforceDestination.ModeTypes)GetProperty(DtsComponentObject, "Mode", SforceDestination.ModeTypes.Regular);

            ShowProperties();

            base.PreFilterProperties(properties);
        }

        /// <summary>
        /// ExternalId is shown only for Upsert. JobIdVariable and Concurrency are
        /// shown only outside Regular mode.
        /// </summary>
        protected void ShowProperties()
        {
            ShowProperty(SforceDestination.Consts.ExternalId, m_action == SforceDestination.ActionTypes.Upsert);
            ShowProperty(SforceDestination.Consts.JobIdVariable, m_mode != SforceDestination.ModeTypes.Regular);
            ShowProperty(SforceDestination.Consts.Concurrency, m_mode != SforceDestination.ModeTypes.Regular);
        }
    }
}
