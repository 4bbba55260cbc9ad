/*
 * Kinds of operation an imported action performs; every value except None is a distinct bit.
 */
namespace WelreRio.Rest.Importer.Base
{
    internal enum ActionType
    {
        None = 0,
        Read = 1,
        Create = 2,
        Update = 4,
        Upsert = 8,
        Delete = 16,
    }
}
