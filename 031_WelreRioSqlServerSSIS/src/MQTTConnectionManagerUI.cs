namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The MQTT connection manager's editor: the plain settings form.</summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class MQTTConnectionManagerUI : ConnectionPropertiesUI
    {
        public MQTTConnectionManagerUI() : base(MQTTConnectionManager.ConnectionDisplayName) { }
    }
}
