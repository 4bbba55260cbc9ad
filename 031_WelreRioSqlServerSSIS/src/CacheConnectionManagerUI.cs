namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The Cache connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CacheConnectionManagerUI : ConnectionPropertiesUI
    {
        public CacheConnectionManagerUI() : base(CacheConnectionManager.ConnectionDisplayName) { }
    }
}
