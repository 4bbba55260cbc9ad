/*
 * Holds a licensee, a machine identifier and an expiry date; only its own assembly can create one.
 */
#region

using System;

#endregion

namespace WelreRio.Sas
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class LicenseInfo
    {
        public string Licensee;
        public string MachineId;
        public DateTime Expiration;

        internal LicenseInfo()
        {
        }
    }
}
