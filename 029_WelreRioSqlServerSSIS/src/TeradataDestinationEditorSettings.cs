namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Design;
    using System.ComponentModel;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;
    using WelreRio.SqlServer.SSIS.Attributes;

    /// <summary>
    /// WARNING: This class is strongly typed to match the underlying pipeline component!
    /// Database Destination Editor Settings for property bag emulation.
    /// </summary>
    public class TeradataDestinationEditorSettings : TeradataDestinationSettings
    {

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TeradataDestinationEditorSettings(string settingsSerialized) : base(settingsSerialized)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Trace file.
        /// </summary>
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TraceFileDescription")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        public override string TraceFile
        {
            // The override adds only design-time attributes (file picker, localized category and
            // description); the stored value stays in the base settings.
            get { return base.TraceFile; }
            set { base.TraceFile = value; }
        }

        #endregion
    }
}
