namespace WelreRio.Rest
{
/// <summary>
/// Where the connection was configured from.
/// </summary>
public enum ConfigurationSourceType
{
    /// <summary>
    /// No valid configuration.
    /// </summary>
    None = 0,
    /// <summary>
    /// Zero means no valid configuration, so default values read as unconfigured.
    /// </summary>
    File = 1,
    Embedded = 2
}
}
