/*
 * Two procedure kinds, the data step at 0 and sort at 1.
 */
namespace App.Formats
{
    internal enum ProcedureType
    {
        DataStep = 0,
        Sort = 1,
    }
}
