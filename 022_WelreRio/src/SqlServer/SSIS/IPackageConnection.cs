namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// Package connection manager.
/// </summary>
[ComVisible(true)]
[Guid("18666FA3-82B1-483A-89CF-CAAFC845DD78")]
public interface IPackageConnection
{
    /// <summary>
    /// Retrieve a package.
    /// </summary>
    object GetPackage();
    /// <summary>
    /// Execute a package.
    /// </summary>
    void Execute();
    /// <summary>
    /// Wait every package task to finish.
    /// </summary>
    void WaitToFinish();
    /// <summary>
    /// Get object from the managed package.
    /// </summary>
    /// <param name="objectPath">Path to the object in the managed package.</param>
    /// <returns>The target object.</returns>
    object GetObjectFromPackage(string objectPath);
    /// <summary>
    /// Where is the ssipkg.
    /// </summary>
    int Location { get; set; }
    /// <summary>
    /// Encryption password if pacakge is encrypted with password.
    /// </summary>
    string DecryptPassword { get; set; }
    /// <summary>
    /// Server that holds the package, used depending on Location.
    /// </summary>
    string ServerName { get; set; }
    /// <summary>
    /// Credentials for that server.
    /// </summary>
    string ServerUser { get; set; }
    /// <summary>
    /// Password for ServerUser.
    /// </summary>
    string ServerPassword { get; set; }
    /// <summary>
    /// Path of the package inside the chosen location.
    /// </summary>
    string PackagePath { get; set; }
}
