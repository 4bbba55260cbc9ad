/*
 * Declares a COM-visible, read-only table field description whose members are ints, apart from the
 * string name.
 */
namespace WelreRio.Dynamics.AX
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E2270322-0CF8-44CC-A985-30748E67CBA2")]
    public interface ITableField
    {
        int Id { get; }
        string Name { get; }
        int FieldType { get; }
        int Length { get; }
        int Rights { get; }
        int ArraySize { get; }
    }
}
