/*
 * Data holder for a license's licensor, licensee, machine id, version and a map from component
 * names to DateTime values; it can only be created within this assembly.
 */
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// License properties.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LicenseInfo
    {
        public string Licensor;
        public string Licensee;
        public string MachineId;
        public string Version;
        public SerializableDictionary<string, DateTime> Components = new SerializableDictionary<string, DateTime>();

        internal LicenseInfo()
        {
        }
    }
}
