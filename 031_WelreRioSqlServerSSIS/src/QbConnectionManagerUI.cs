namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The Qb connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class QbConnectionManagerUI : ConnectionPropertiesUI
    {
        public QbConnectionManagerUI() : base(QbConnectionManager.ConnectionDisplayName) { }
    }
}
