namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The SugarCrm connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SugarCrmConnectionManagerUI : ConnectionPropertiesUI
    {
        public SugarCrmConnectionManagerUI() : base(SugarCrmConnectionManager.ConnectionDisplayName) { }
    }
}
