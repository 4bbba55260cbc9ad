/*
 * Wraps the Teradata destination settings for editing in a property grid, adding design-time
 * attributes without changing how the value is stored.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Windows.Forms.Design;

  public class TeradataDestinationEditorSettings : TeradataDestinationSettings
  {
    public TeradataDestinationEditorSettings(string settingsSerialized)
      : base(settingsSerialized)
    {
    }

    /// <summary>
    /// The FileNameEditor attribute gives TraceFile a browse button that opens a file picker; get
    /// and set pass straight through to the base property.
    /// </summary>
    [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TraceFileDescription")]
    [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
    [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
    public override string TraceFile
    {
      get
      {
        return base.TraceFile;
      }
      set
      {
        base.TraceFile = value;
      }
    }
  }
}
