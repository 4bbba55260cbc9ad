/*
 * Exposes one shared WelreRio.AddressDB.AddressDB instance through static methods. Initialize
 * creates and initializes it under a private lock object. Every other instance call locks on the
 * instance itself, so only one call runs against it at a time. Initialize must be called first:
 * until then _addressDB is null, and locking on null throws ArgumentNullException.
 */
using WelreRio.AddressDB;
using System;

namespace WelreRio.SqlServer.SSIS
{
    static class AddressDB
    {
        /// <summary>
        /// The instance is created only on the first call, and later calls reuse it. The returned
        /// Initialized flag is read after the lock is released.
        /// </summary>
        public static bool Initialize()
        {
            lock (_lock)
            {
                if (_addressDB == null)
                {
                    _addressDB = new WelreRio.AddressDB.AddressDB();
                    _addressDB.Initialize();
                }
            }

            return _addressDB.Initialized;
        }

        public static int Error()
        {
            // This is a static call on the library type, so it needs no instance and takes no
            // lock.
            return WelreRio.AddressDB.AddressDB.Error();
        }

        public static int CheckAddress(string Address, string Address2, string City, string State)
        {
            lock (_addressDB)
            {
                // Every argument is trimmed, so a null argument throws NullReferenceException
                // before the library is reached.
                return _addressDB.CheckAddress(Address.Trim(), Address2.Trim(), City.Trim(), State.Trim());
            }
        }

        public static string GetDPBC()
        {
            lock (_addressDB)
            {
                string sDPBC = string.Empty;
                // The result comes back through the ref parameter, which starts as an empty
                // string.
                _addressDB.GetDPBC(ref sDPBC);
                return sDPBC;
            }
        }

        public static void GetAddrComp(ref string sNumber, ref string sPreDir, ref string sStreet, ref string sSuffix, ref string sPostDir, ref string sSecyType, ref string sSecyNbr, ref string sPOB, ref string sRR, ref string sHC, ref string sCity, ref string sState, ref string sZIP5, ref string sZIP4)
        {
            lock (_addressDB)
            {
                _addressDB.GetAddrComp(ref sNumber, ref sPreDir, ref sStreet, ref sSuffix, ref sPostDir, ref sSecyType, ref sSecyNbr, ref sPOB, ref sRR, ref sHC, ref sCity, ref sState, ref sZIP5, ref sZIP4);
            }
        }

        public static string GetAddressType()
        {
            lock (_addressDB)
            {
                string addressType = string.Empty;
                _addressDB.GetAddressType(ref addressType);
                return addressType;
            }
        }

        /// <summary>
        /// XC_GOODADDR is 0, and the remaining codes run from 50 to 55.
        /// </summary>
        public sealed class ErrorCodes
        {
            public const int XC_GOODADDR = 0;
            public const int XC_BADADDR = 50;
            public const int XC_NODATA = 51;
            public const int XC_BADSTR = 52;
            public const int XC_BADNBR = 53;
            public const int XC_NOSTR = 54;
            public const int XC_MULT = 55;
        }

        
        /// <summary>
        /// This lock guards only creation in Initialize, while the other methods lock on _addressDB
        /// instead.
        /// </summary>
        private static Object _lock = new Object();

        private static WelreRio.AddressDB.AddressDB _addressDB = null;
    }
}
