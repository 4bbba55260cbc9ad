/*
 * Enumerates three execution agent kinds: Any, Managed and OnPremises.
 */
namespace WelreRio.VS.API.Enums
{
    public enum ExecutionAgentType
    {
        Any,
        Managed,
        OnPremises
    }
}
