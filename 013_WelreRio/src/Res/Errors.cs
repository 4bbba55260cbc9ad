namespace Res
{
    /// <summary>
    /// The message codes the Sybase destination fires with its own texts as arguments; the same codes its twin, the
    /// Teradata destination, fires at the same points.
    /// </summary>
    internal static class Errors
    {
        /// <summary>An error whose whole text is the one argument.</summary>
        internal const int Error_GeneralTextMessage = -1073548540;
        /// <summary>Processing the input failed; the argument names the component.</summary>
        internal const int Error_ProcessInput = -1071607559;
        /// <summary>The connection manager is of another kind: its name, description and creation name.</summary>
        internal const int Error_ConnectionInvalidCreatorType = -1071611874;
    }
}
