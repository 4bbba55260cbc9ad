/*
 * Tells whether a component works as a data source or a destination.
 */
namespace WelreRio.SqlServer.SSIS
{
    enum ComponentMode
    {
        Source,
        Destination
    }
}
