// Stand-in for System.DirectoryServices.Protocols (which throws under Mono): the requests, responses,
// attributes, controls and exceptions that the LDAP connection, source and destination use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    internal enum AuthType
    {
        Anonymous = 0,
        Basic = 1,
        Negotiate = 2,
        Ntlm = 3,
        Digest = 4,
        Sicily = 5,
        Dpa = 6,
        Msn = 7,
        External = 8,
        Kerberos = 9
    }

    internal enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    internal enum SearchOption
    {
        DomainScope = 1,
        PhantomRoot = 2
    }

    internal enum DirectoryAttributeOperation
    {
        Add = 0,
        Delete = 1,
        Replace = 2
    }

    /// <summary>The LDAP result codes (RFC 4511 appendix A).</summary>
    internal enum ResultCode
    {
        Success = 0, OperationsError = 1, ProtocolError = 2, TimeLimitExceeded = 3, SizeLimitExceeded = 4,
        CompareFalse = 5, CompareTrue = 6, AuthMethodNotSupported = 7, StrongAuthRequired = 8, ReferralV2 = 9,
        Referral = 10, AdminLimitExceeded = 11, UnavailableCriticalExtension = 12, ConfidentialityRequired = 13,
        SaslBindInProgress = 14, NoSuchAttribute = 16, UndefinedAttributeType = 17, InappropriateMatching = 18,
        ConstraintViolation = 19, AttributeOrValueExists = 20, InvalidAttributeSyntax = 21, NoSuchObject = 32,
        AliasProblem = 33, InvalidDNSyntax = 34, AliasDereferencingProblem = 36, InappropriateAuthentication = 48,
        InsufficientAccessRights = 50, Busy = 51, Unavailable = 52, UnwillingToPerform = 53, LoopDetect = 54,
        SortControlMissing = 60, OffsetRangeError = 61, NamingViolation = 64, ObjectClassViolation = 65,
        NotAllowedOnNonLeaf = 66, NotAllowedOnRdn = 67, EntryAlreadyExists = 68, ObjectClassModificationsProhibited = 69,
        ResultsTooLarge = 70, AffectsMultipleDirectorySystemAgents = 71, VirtualListViewError = 76, Other = 80
    }

    internal class DirectoryException : Exception
    {
        public DirectoryException(string message) : base(message) { }
    }

    /// <summary>A failure of the connection itself: no server, a refused bind, a bad filter.</summary>
    internal class LdapException : DirectoryException
    {
        public LdapException(int errorCode, string message, string serverErrorMessage = null) : base(message)
        {
            ErrorCode = errorCode;
            ServerErrorMessage = serverErrorMessage;
        }

        public int ErrorCode { get; private set; }

        public string ServerErrorMessage { get; private set; }
    }

    /// <summary>A request that the server answered with a result other than success.</summary>
    internal class DirectoryOperationException : DirectoryException
    {
        public DirectoryOperationException(DirectoryResponse response)
            : base(string.IsNullOrEmpty(response.ErrorMessage) ? "The LDAP server answered " + response.ResultCode + "." : response.ErrorMessage)
        {
            Response = response;
        }

        public DirectoryResponse Response { get; private set; }
    }

    /// <summary>A request or response control: its OID, criticality and value.</summary>
    internal class DirectoryControl
    {
        private readonly byte[] value;

        public DirectoryControl(string type, byte[] value, bool isCritical, bool serverSide)
        {
            Type = type;
            this.value = value;
            IsCritical = isCritical;
            ServerSide = serverSide;
        }

        public string Type { get; private set; }
        public bool IsCritical { get; set; }
        public bool ServerSide { get; set; }

        public virtual byte[] GetValue()
        {
            return value;
        }
    }

    /// <summary>The simple paged results control (RFC 2696): page size and the cookie of the page to continue from.</summary>
    internal class PageResultRequestControl : DirectoryControl
    {
        public PageResultRequestControl(int pageSize) : base("1.2.840.113556.1.4.319", null, true, true)
        {
            PageSize = pageSize;
            Cookie = new byte[0];
        }

        public int PageSize { get; set; }
        public byte[] Cookie { get; set; }

        public override byte[] GetValue()
        {
            return Ber.Constructed(Ber.Sequence, Ber.Int(PageSize), Ber.Encode(Ber.OctetString, Cookie ?? new byte[0]));
        }
    }

    internal class PageResultResponseControl : DirectoryControl
    {
        public PageResultResponseControl(int totalCount, byte[] cookie, bool isCritical, byte[] value)
            : base("1.2.840.113556.1.4.319", value, isCritical, true)
        {
            TotalCount = totalCount;
            Cookie = cookie;
        }

        public int TotalCount { get; private set; }
        public byte[] Cookie { get; private set; }
    }

    /// <summary>Active Directory's search options control (phantom root, domain scope).</summary>
    internal class SearchOptionsControl : DirectoryControl
    {
        public SearchOptionsControl(SearchOption flags) : base("1.2.840.113556.1.4.1340", null, true, true)
        {
            SearchOption = flags;
        }

        public SearchOption SearchOption { get; set; }

        public override byte[] GetValue()
        {
            return Ber.Constructed(Ber.Sequence, Ber.Int((int)SearchOption));
        }
    }

    internal class DirectoryControlCollection : CollectionBase
    {
        public int Add(DirectoryControl control)
        {
            return InnerList.Add(control);
        }
    }

    /// <summary>An attribute and its values: strings (sent as UTF-8) or octets.</summary>
    internal class DirectoryAttribute : CollectionBase
    {
        public DirectoryAttribute()
        {
        }

        public DirectoryAttribute(string name, params object[] values)
        {
            Name = name;
            AddRange(values);
        }

        public string Name { get; set; }

        public object this[int index]
        {
            get { return InnerList[index]; }
        }

        public int Add(string value)
        {
            return InnerList.Add(value);
        }

        public int Add(byte[] value)
        {
            return InnerList.Add(value);
        }

        public void AddRange(object[] values)
        {
            foreach (object value in values)
            {
                if (!(value is string) && !(value is byte[]))
                    throw new ArgumentException("An attribute value is a string or a byte array.", "values");
                InnerList.Add(value);
            }
        }

        /// <summary>The values as strings (octets read as UTF-8) or as octets.</summary>
        public object[] GetValues(Type valuesType)
        {
            if (valuesType == typeof(string))
                return InnerList.Cast<object>().Select(v => v as string ?? Encoding.UTF8.GetString((byte[])v)).ToArray<object>();
            if (valuesType == typeof(byte[]))
                return InnerList.Cast<object>().Select(v => v as byte[] ?? Encoding.UTF8.GetBytes((string)v)).ToArray<object>();
            throw new ArgumentException("Values are read as string or byte[].", "valuesType");
        }

        internal byte[] Encode()
        {
            return Ber.Constructed(Ber.Sequence, Ber.Str(Name),
                Ber.Constructed(Ber.Set, InnerList.Cast<object>().Select(v => Ber.Encode(Ber.OctetString, v as byte[] ?? Encoding.UTF8.GetBytes((string)v)))));
        }
    }

    internal class DirectoryAttributeModification : DirectoryAttribute
    {
        public DirectoryAttributeOperation Operation { get; set; }
    }

    internal class SearchResultAttributeCollection
    {
        private readonly Dictionary<string, DirectoryAttribute> attributes = new Dictionary<string, DirectoryAttribute>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The attribute of that name, or null when the entry has none.</summary>
        public DirectoryAttribute this[string attributeName]
        {
            get
            {
                DirectoryAttribute attribute;
                return attributes.TryGetValue(attributeName, out attribute) ? attribute : null;
            }
        }

        public int Count
        {
            get { return attributes.Count; }
        }

        internal void Add(DirectoryAttribute attribute)
        {
            attributes[attribute.Name] = attribute;
        }
    }

    internal class SearchResultEntry
    {
        internal SearchResultEntry(string distinguishedName)
        {
            DistinguishedName = distinguishedName;
            Attributes = new SearchResultAttributeCollection();
        }

        public string DistinguishedName { get; private set; }
        public SearchResultAttributeCollection Attributes { get; private set; }
    }

    internal class SearchResultEntryCollection : ReadOnlyCollectionBase
    {
        public SearchResultEntry this[int index]
        {
            get { return (SearchResultEntry)InnerList[index]; }
        }

        internal void Add(SearchResultEntry entry)
        {
            InnerList.Add(entry);
        }
    }

    internal abstract class DirectoryRequest
    {
        protected DirectoryRequest()
        {
            Controls = new DirectoryControlCollection();
        }

        public DirectoryControlCollection Controls { get; private set; }

        /// <summary>The protocol operation of the request, BER-encoded.</summary>
        internal abstract byte[] EncodeOperation();
    }

    internal class SearchRequest : DirectoryRequest
    {
        private readonly string filter;
        private readonly SearchScope scope;
        private readonly string[] attributes;

        public SearchRequest(string distinguishedName, string ldapFilter, SearchScope searchScope, params string[] attributeList)
        {
            DistinguishedName = distinguishedName;
            filter = ldapFilter;
            scope = searchScope;
            attributes = attributeList ?? new string[0];
        }

        public string DistinguishedName { get; set; }

        internal override byte[] EncodeOperation()
        {
            // derefAliases never, no size or time limit, types and values
            return Ber.Constructed(0x63, Ber.Str(DistinguishedName), Ber.Int((int)scope, Ber.Enumerated), Ber.Int(0, Ber.Enumerated),
                Ber.Int(0), Ber.Int(0), Ber.Bool(false), LdapFilter.Encode(filter), Ber.Constructed(Ber.Sequence, attributes.Select(a => Ber.Str(a))));
        }
    }

    internal class AddRequest : DirectoryRequest
    {
        private readonly string dn;
        private readonly DirectoryAttribute[] attributes;

        public AddRequest(string distinguishedName, params DirectoryAttribute[] attributes)
        {
            dn = distinguishedName;
            this.attributes = attributes;
        }

        internal override byte[] EncodeOperation()
        {
            return Ber.Constructed(0x68, Ber.Str(dn), Ber.Constructed(Ber.Sequence, attributes.Select(a => a.Encode())));
        }
    }

    internal class ModifyRequest : DirectoryRequest
    {
        private readonly string dn;
        private readonly DirectoryAttributeModification[] modifications;

        public ModifyRequest(string distinguishedName, params DirectoryAttributeModification[] modifications)
        {
            dn = distinguishedName;
            this.modifications = modifications;
        }

        internal override byte[] EncodeOperation()
        {
            return Ber.Constructed(0x66, Ber.Str(dn),
                Ber.Constructed(Ber.Sequence, modifications.Select(m => Ber.Constructed(Ber.Sequence, Ber.Int((int)m.Operation, Ber.Enumerated), m.Encode()))));
        }
    }

    internal class ModifyDNRequest : DirectoryRequest
    {
        private readonly string dn;
        private readonly string newParent;
        private readonly string newName;

        public ModifyDNRequest(string distinguishedName, string newParentDistinguishedName, string newName)
        {
            dn = distinguishedName;
            newParent = newParentDistinguishedName;
            this.newName = newName;
            DeleteOldRdn = true;
        }

        public bool DeleteOldRdn { get; set; }

        internal override byte[] EncodeOperation()
        {
            var parts = new List<byte[]> { Ber.Str(dn), Ber.Str(newName), Ber.Bool(DeleteOldRdn) };
            if (newParent != null)
                parts.Add(Ber.Str(newParent, 0x80));
            return Ber.Constructed(0x6C, parts);
        }
    }

    internal class DeleteRequest : DirectoryRequest
    {
        private readonly string dn;

        public DeleteRequest(string distinguishedName)
        {
            dn = distinguishedName;
        }

        internal override byte[] EncodeOperation()
        {
            return Ber.Str(dn, 0x4A);
        }
    }

    internal class DirectoryResponse
    {
        internal DirectoryResponse(ResultCode resultCode, string matchedDN, string errorMessage, DirectoryControl[] controls)
        {
            ResultCode = resultCode;
            MatchedDN = matchedDN;
            ErrorMessage = errorMessage;
            Controls = controls;
        }

        public ResultCode ResultCode { get; private set; }
        public string MatchedDN { get; private set; }
        public string ErrorMessage { get; private set; }
        public DirectoryControl[] Controls { get; private set; }
    }

    internal class SearchResponse : DirectoryResponse
    {
        internal SearchResponse(ResultCode resultCode, string matchedDN, string errorMessage, DirectoryControl[] controls, SearchResultEntryCollection entries)
            : base(resultCode, matchedDN, errorMessage, controls)
        {
            Entries = entries;
        }

        public SearchResultEntryCollection Entries { get; private set; }
    }
}
