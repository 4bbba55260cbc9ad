namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Collections;

    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.DataTransformationServices.Design;

    /// <summary>
    /// Designer class for the Teradata Destination.
    /// </summary>
    internal sealed class TeradataDestinationDesigner : BaseComponentDesigner
    {
        #region Fields

        /// <summary>
        /// The type of bulk insert operation configured on the destination.
        /// </summary>
        private TeradataDestination.OperatorTypes m_BulkInsertType;

        #endregion

        #region Methods

        /// <summary>
        /// Initialize is called to pass data to the designer to allow custom designer behaviours.
        /// </summary>
        /// <param name="NewDtsComponentMetaData">The managed object wrapper for the component with which the designer is associated.</param>
        protected override void Initialize(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 NewDtsComponentMetaData)
        {
            // Setup custom properties that the form needs
            // to react to ansd query changes from
            // (add RefreshAttribute tofeatures which might be Array type).

            // Base.
            base.Initialize(NewDtsComponentMetaData);

            // The list holds one attribute, so a capacity of one avoids any growth.
            ArrayList oAL = new ArrayList(1);

            // RefreshPropertiesAttribute.All makes the property grid re-query every property when
            // BulkInsertType changes, which lets PreFilterProperties show or hide IgnoreFailures
            // right away.
            oAL.Add(RefreshPropertiesAttribute.All);
            base.CustomAttributes["BulkInsertType"] = oAL;

            // The cached value must be read after base.Initialize, because GetProperty reads
            // through the component the base has just attached.
            m_BulkInsertType = (TeradataDestination.OperatorTypes)GetProperty(
                NewDtsComponentMetaData, "BulkInsertType");
        }

        /// <summary>
        /// Called when an observed component changes.
        /// </summary>
        /// <param name="OlsenderObject">Sender of the event.</param>
        /// <param name="ComponentEventArgs">Event arguments of the event.</param>
        protected override void OnComponentChanged(object OlsenderObject, System.ComponentModel.Design.ComponentChangedEventArgs ComponentEventArgs)
        {
            // Base.
            base.OnComponentChanged(OlsenderObject, ComponentEventArgs);

            // Did this component get changed?
            if (ComponentEventArgs.Component == base.Component)
            {
                // The value is read again here because the component may have been edited outside
                // this designer, for example through the advanced editor.
                TeradataDestination.OperatorTypes iValue = (TeradataDestination.OperatorTypes)GetProperty(
                    base.DtsComponentObject, "BulkInsertType");

                if (iValue != m_BulkInsertType)
                {
                    // Update this property for next time
                    m_BulkInsertType = iValue;

                }
            }
        }

        /// <summary>
        /// PreFilterProperties is called to allow the designer to adjust the property set exposed to the user.
        /// Use it to hide properties.
        /// </summary>
        /// <param name="Properties">The properties exposed by the component.</param>
        protected override void PreFilterProperties(System.Collections.IDictionary Properties)
        {
            // The cache is refreshed again before filtering, because the grid can ask for
            // properties before any change event has arrived.
            TeradataDestination.OperatorTypes iValue = (TeradataDestination.OperatorTypes)GetProperty(base.DtsComponentObject, "BulkInsertType");
            if (iValue != m_BulkInsertType)
            {
                // Update this property for next time
                m_BulkInsertType = iValue;
            }

            // Show or hide custom properties
            this.ShowProperties();

            // Base.
            base.PreFilterProperties(Properties);
        }

        /// <summary>
        /// Displays custom designer properties.
        /// </summary>
        protected void ShowProperties()
        {
            // IgnoreFailures applies only to the StaticOptions operator type, so the property is
            // hidden for every other bulk insert type.
            ShowProperty("IgnoreFailures", m_BulkInsertType == TeradataDestination.OperatorTypes.StaticOptions);
        }

        #endregion

    } // TeradataDestinationDesigner
}
