namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The Excel connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelConnectionManagerUI : ConnectionPropertiesUI
    {
        public ExcelConnectionManagerUI() : base(ExcelConnectionManager.ConnectionDisplayName) { }
    }
}
