/*
 * Holds licensing types and helpers. LicenseException carries license failures as an
 * ApplicationException, and LicenseInfo holds the licensor, licensee, machine ID, version and a
 * map from component name to expiration. The static License class turns that data into display
 * strings, tracks the active registry base in RegistryKeyId and reads cluster settings from
 * environment variables. LocalizablePropertyCategoryAttribute resolves property category names
 * from a resource class by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  public class LicenseException : ApplicationException
  {
    internal LicenseException() { }
    internal LicenseException(String message) : base(message) { }
    internal LicenseException(String message, Exception innerException) : base(message, innerException) { }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public class LicenseInfo
  {
    public string Licensor;
    public string Licensee;
    public string MachineId;
    public string Version;
    /// <summary>
    /// Expiration for each component name; GetExpiration reads the entry stored under Consts.AppID.
    /// </summary>
    public SerializableDictionary<string, DateTime> Components
      = new SerializableDictionary<string, DateTime>();

    internal LicenseInfo() { }
  };

  static partial class License
  {
    #region Constants

    public delegate void LogHandler(Exception ex, string info);
    public delegate string GetHardwareIDWithAppIDProc(string appId, bool manualOverride, bool supressException, bool includeHardDriveVolumeNumber, bool includeNetworkAdapterID, string key);
    public static readonly Dictionary<DigitalProductId.Key, string> AllRegistryBasePaths;

    public static class Consts
    {
      public const string LicenseFile = "License.dat";
      public const string HardwareIDLib = "HardwareID.dll";
      public const string AppID = "WelreRio SSIS+";
      public const int ExpirationGracePeriod = 60, TestModeLimit = 100;
      public static DateTime PerpetualTime = new DateTime(0);
      public const string TrialName = "TRIAL";
      public const string ExternalIdSeparator = ":";
      public const int ExternalIdMode = 4;
      public const string AzureClusterId = "System::ClusterID";
      public const string AzureNodeCount = "System::ClusterNodeCount";
      public const string EnvClusterId = "SSIS_CLUSTERID";
      public const string EnvNodeCount = "SSIS_CLUSTERNODECOUNT";
    }

    #endregion

    /// <summary>
    /// Process-wide state: the key of the registry base currently in use, set directly through
    /// RegistryKeyId or by ChangeActiveRegistryBase.
    /// </summary>
    static DigitalProductId.Key registryKeyId;

    public static DigitalProductId.Key RegistryKeyId
    {
      get { return registryKeyId; }
      set { registryKeyId = value; }
    }

    public static string AzureIntegrationRuntimeClusterId
    {
      get { return GetAzureIntegrationRuntimeProperty(Consts.EnvClusterId); }
    }

    public static string AzureIntegrationRuntimeNodeCount
    {
      get { return GetAzureIntegrationRuntimeProperty(Consts.EnvNodeCount); }
    }

    /// <summary>
    /// Environment.GetEnvironmentVariable returns null when the variable is not set, so both
    /// cluster properties can be null.
    /// </summary>
    static string GetAzureIntegrationRuntimeProperty(string key)
    {
      return Environment.GetEnvironmentVariable(key);
    }

    public static LicenseInfo Check(string machineId, System.Action upgradeNotification = null)
    {
      return Check(null, machineId, upgradeNotification);
    }

    /// <summary>
    /// Picks the first entry in AllRegistryBasePaths whose path is a prefix of the given path, in
    /// dictionary enumeration order; when nothing matches, RegistryKeyId keeps its previous value.
    /// </summary>
    internal static void ChangeActiveRegistryBase(string path)
    {
      foreach (KeyValuePair<DigitalProductId.Key, string> pair in AllRegistryBasePaths)
      {
        if (path.StartsWith(pair.Value))
        {
          License.RegistryKeyId = pair.Key;
          return;
        }
      }
    }

    /// <summary>
    /// Returns the licensee first and the licensor second, or null when there is no license.
    /// </summary>
    public static string[] GetLicensee(LicenseInfo licenseInfo)
    {
      if (licenseInfo == null)
        return null;
      return new string[] { licenseInfo.Licensee, licenseInfo.Licensor };
    }

    /// <summary>
    /// Returns null for no license and the trial name for a DateTime.MinValue expiration; otherwise
    /// ToShortDateString formats the date, so the text follows the current culture.
    /// </summary>
    public static string GetExpiration(LicenseInfo licenseInfo)
    {
      if (licenseInfo == null)
        return null;
      DateTime expiration = licenseInfo.Components[Consts.AppID];
      if (expiration == DateTime.MinValue)
        return Consts.TrialName;
      return expiration == Consts.PerpetualTime ? "N/A" : expiration.ToShortDateString();
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  [AttributeUsage(AttributeTargets.All)]
  public sealed class LocalizablePropertyCategoryAttribute : CategoryAttribute
  {
    private readonly Type resource;

    /// <summary>
    /// Both arguments are required. propertyName is also the category key passed to the base and
    /// later looked up on the resource type.
    /// </summary>
    public LocalizablePropertyCategoryAttribute(Type type, string propertyName)
      : base(propertyName)
    {
      if (propertyName == null)
        throw new ArgumentNullException();

      if (type == null)
        throw new ArgumentNullException();

      resource = type;
    }

    /// <summary>
    /// Looks for a non-public static property named after the category key on the resource type and
    /// returns its value as a string. Any failure, including the not-found case, falls through to
    /// the base implementation.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      try
      {
        System.Reflection.PropertyInfo propInfo =
          resource.GetProperty(value, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        if (propInfo == null)
          throw new ArgumentException(
            String.Format(
              null,
              "Resource '{0}' is not found in resource class '{1}'.",
              value,
              GetType().ToString()));

        return propInfo.GetValue(null, null) as string;
      }
      catch
      {
      }

      return base.GetLocalizedString(value);
    }
  }
}
