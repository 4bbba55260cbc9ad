/*
 * Whether a component acts as a data source or as a destination.
 */
namespace WelreRio.SqlServer.SSIS
{
    enum ComponentMode
    {
        Source,
        Destination
    }
}
