// Stand-in for the SSIS designer: the designer's resource class, which the editors name (by an alias) and read nothing from.
namespace Microsoft.DataWarehouse.Interfaces.Design
{
    public static class ManagerResources
    {
    }
}
