/*
 * Enumerates six package upload states: Pending, Succeeded and four other outcomes.
 */
namespace WelreRio.VS.API.Enums
{
    public enum PackageUploadStatus
    {
        Pending,
        Succeeded,
        IncorrectPassword,
        Failed,
        ServiceFailed,
        NotSupported
    }
}
