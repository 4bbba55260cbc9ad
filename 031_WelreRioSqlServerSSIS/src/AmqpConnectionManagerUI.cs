namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The Amqp connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class AmqpConnectionManagerUI : ConnectionPropertiesUI
    {
        public AmqpConnectionManagerUI() : base(AmqpConnectionManager.ConnectionDisplayName) { }
    }
}
