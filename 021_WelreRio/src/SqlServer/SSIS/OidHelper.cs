/*
 * Translates dotted numeric identifier strings into short readable names through a fixed static
 * lookup table. The table is filled once when the class is first used, and the single public
 * method only reads it, so callers need no setup or call order.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public static class OidHelper
    {
        /// <summary>
        /// Keys match only exactly, using the default ordinal, case-sensitive string comparison, so
        /// a key such as "1.2.840.113556.1.4.903 " with a trailing space finds nothing. The
        /// collection initializer calls Add for each pair, so adding a key already present would
        /// throw during type initialization and make every later use of the class fail.
        /// </summary>
        private static Dictionary<string, string> lltable = new Dictionary<string, string>
        {
            { "1.2.840.113556.1.4.416", "AndAssertion" },
            { "1.2.840.113556.1.4.415", "ApproxAssertion" },
            { "2.16.840.1.113730.3.4.6", "AssertionFilter" },
            { "1.2.840.113556.1.4.319", "Campus" },
            { "1.2.840.113556.1.4.320", "Collectivity" },
            { "1.2.840.113556.1.4.2026", "ConvertToFqdn" },
            { "1.2.840.113556.1.4.2067", "CreateDeleteLogon" },
            { "1.2.840.113556.1.4.2048", "DomainScope" },
            { "1.2.840.113556.1.4.321", "Geography" },
            { "1.2.840.113556.1.4.2049", "ITaskMax" },
            { "1.2.840.113556.1.4.2068", "ITaskStatus" },
            { "1.2.840.113556.1.4.2069", "ITaskVerb" },
            { "1.2.840.113556.1.4.2046", "NoRecursionList" },
            { "1.2.840.113556.1.4.2045", "NoReferralOnSearch" },
            { "1.2.840.113556.1.4.2050", "NotificationBlock" },
            { "1.2.840.113556.1.4.411", "OrAssertion" },
            { "1.2.840.113556.1.4.903", "PagedResultSearch" },
            { "1.2.840.113556.1.4.2066", "ParentDirectoryInformation" },
            { "1.2.840.113556.1.4.264", "PartialAttributeSet" },
            { "1.2.840.113556.1.4.2054", "PercentCompletedOfResult" },
            { "1.2.840.113556.1.4.2051", "PolicyHint" },
            { "1.2.840.113556.1.4.2064", "PoliciesOnly" },
            { "1.2.840.113556.1.4.2063", "RangeOption" },
            { "1.2.840.113556.1.4.265", "RangeRetrieval" },
            { "1.2.840.113556.1.4.2042", "RangeRetrieveNoErrors" },
            { "1.2.840.113556.1.4.510", "ReplicationBackup" },
            { "1.2.840.113556.1.4.802", "ReplicationEpoch" },
            { "2.16.840.1.113730.3.4.7", "ReplicationFinish" },
            { "2.16.840.1.113730.3.4.5", "ReplicationRepair" },
            { "2.16.840.1.113730.3.4.8", "ReplicationSpecial" },
            { "2.16.840.1.113730.3.4.4", "ReplicationSupplier" },
            { "2.16.840.1.113730.3.4.3", "ReplicationUpdateVector" },
            { "1.2.840.113556.1.4.417", "SearchOptions" },
            { "1.2.840.113556.1.4.529", "SecurityDescriptorFlags" },
            { "1.2.840.113556.1.4.1504", "ShowDeactivatedLink" },
            { "1.2.840.113556.1.4.476", "ShowDeleted" },
            { "1.2.840.113556.1.4.404", "ShowRecycled" },
            { "1.2.840.113556.1.4.2065", "ShowRestored" },
            { "1.2.840.113556.1.4.1339", "SortedPagedResultSearch" },
            { "1.2.840.113556.1.4.1413", "LazyCommitForDomainDsRequestControl" },
            { "1.2.840.113556.1.4.1340", "LinkedAttributesForDomainDsRequestControl" },
            { "1.2.840.113556.1.4.619", "NotifyObjectChanges" },
            { "1.2.840.113556.1.4.970", "ReadFromClosestDC" },
            { "1.2.840.113556.1.4.1338", "TreeDelete" },
            { "1.2.840.113556.1.4.2211", "ExtendedDn" },
            { "1.2.840.113556.1.4.800", "LdapsUseClientCert" },
			{ "1.2.840.113556.1.4.2208", "UpdateStats" },
            { "2.16.840.1.113730.3.4.9", "VirtualListView" }
        };

		/// <summary>
		/// Returns the name for a known identifier, or null when the identifier is not in the
		/// table, so callers must handle a null result.
		/// </summary>
		public static string GetObjectIdentifierName(string oid)
		{
            // For example, "1.2.840.113556.1.4.903" yields "PagedResultSearch", while "1.2.3"
            // yields null. A null argument makes ContainsKey throw ArgumentNullException instead
            // of returning null.
            return lltable.ContainsKey(oid) ? lltable[oid] : null;
		}
    }
}
