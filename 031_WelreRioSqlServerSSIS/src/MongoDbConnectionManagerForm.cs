namespace WelreRio.SqlServer.SSIS
{
    /// <summary>The MongoDB connection editor's form (in no part): the plain settings form over the connection the editor acquired.</summary>
    internal sealed class MongoDbConnectionManagerForm : ConnectionPropertiesForm<WelreRio.MongoDb.Connection>
    {
        public MongoDbConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm, System.IServiceProvider sp) : base(cm, sp)
        {
        }
    }
}
