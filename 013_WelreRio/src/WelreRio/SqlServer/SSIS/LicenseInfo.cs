/*
 * Plain data record for a license: licensor, licensee, machine ID, version, and a date for each
 * component name.
 */
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class LicenseInfo
  {
    internal LicenseInfo()
    {
    }
 
    public string Licensor;
    
    public string Licensee;

    public string MachineId;

    public string Version;

    public SerializableDictionary<string, DateTime> Components = new SerializableDictionary<string, DateTime>();
 }
}
