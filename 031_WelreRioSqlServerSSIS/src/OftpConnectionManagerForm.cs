namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The OFTP connection editor's form (in no part): the plain settings form over the connection the editor acquired.</summary>
    internal sealed class OftpConnectionManagerForm : ConnectionPropertiesForm<OftpConnection>
    {
        public OftpConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm, System.IServiceProvider sp) : base(cm, sp)
        {
        }
    }
}
