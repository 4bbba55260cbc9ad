namespace WelreRio.Rest
{
/// <summary>
/// Where the client certificate is stored.
/// </summary>
public enum CertificateStorageType
{
    /// <summary>
    /// File is zero, so the default value loads a certificate from a file.
    /// </summary>
    File = 0,
    CurrentUser = 1,
    LocalMachine = 2
}
}
