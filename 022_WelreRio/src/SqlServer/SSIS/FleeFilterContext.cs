/*
 * Where a filter applies: a local file, a remote file or e-mail, numbered 0 to 2.
 */
namespace WelreRio.SqlServer.SSIS
{
    public enum FleeFilterContext
    {
        LocalFile = 0,
        
        RemoteFile = 1,
        
        EMail = 2
    }
}
