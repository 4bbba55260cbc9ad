namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The AmazonS3 connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class AmazonS3ConnectionManagerUI : ConnectionPropertiesUI
    {
        public AmazonS3ConnectionManagerUI() : base(AmazonS3ConnectionManager.ConnectionDisplayName) { }
    }
}
