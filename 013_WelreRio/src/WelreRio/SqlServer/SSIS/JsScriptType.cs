/*
 * Public enum of four script kinds with implicit values 0 to 3.
 */
namespace WelreRio.SqlServer.SSIS
{
    public enum JsScriptType
    {
        Task,
        Source,
        Destination,
        Transformation
    }
}
