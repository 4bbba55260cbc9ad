using System;

namespace WelreRio.Sas.Excel
{
    /// <summary>
    /// The content of a licence file: who holds it, for which machine, until when and for how
    /// many observations.
    /// </summary>
    public class LicenseInfo
    {
        public string Licensee;
        public string MachineId;
        public DateTime Expiration;
        public int Observations;
    }
}
