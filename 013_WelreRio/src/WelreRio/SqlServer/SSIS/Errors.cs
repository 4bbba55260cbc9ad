namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The component result codes the Sybase destination raises; the same codes its twin, the Teradata destination,
    /// raises at the same points.
    /// </summary>
    internal static class Errors
    {
        internal const int COMPONENTRES_E_UNEXPECTED = -1073741774;
        internal const int COMPONENTRES_E_INVALID_NUMBER_INPUTS = -1071636454;
        internal const int COMPONENTRES_E_INVALID_NUMBER_OUTPUTS = -1071636456;
        internal const int COMPONENTRES_E_UNEXPECTED_ERROR_DISPOSITION = -1071607777;
        internal const int COMPONENTRES_E_CONNECTION_NOT_RELEASED = -1071636470;
        internal const int COMPONENTRES_E_CONNECTION_NOT_FOUND = -1071611878;
        internal const int COMPONENTRES_E_INVALID_CONNECTION_TYPE = -1071611877;
        internal const int COMPONENTRES_E_INVALID_PROPERTY_VALUE = -1071628250;
        internal const int COMPONENTRES_E_OUTPUTCOLUMN_DATATYPE = -1071611011;
    }
}
