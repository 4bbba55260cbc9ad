using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
    // --- IConnection ---
    [Guid("4B109DF0-C19F-47E4-893D-3C8C61A5B55C")]
    [ComVisible(true)]
    public interface IConnection
    {
        void Connect();
        void Close();
        bool IsConnected();
        object GetService(int service);
        string[] GetOrganizations();                 // string[]
        string[] GetEntityList(int privilege);
        string Fetch(string fetchXML);
        IAttribute[] GetAttributes(string fetchXML);
        IEntity GetEntity(string name);

        // Properties
        int DeploymentType { get; set; }
        string ServerHost { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        string OrganizationName { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        [Obsolete("Deprecated. Use ServerHost instead.")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        string LiveUrl { get; set; }
        string CallerId { get; set; }
        string OrganizationUrl { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        string ProxyBypassList { get; set; }
        bool ProxyBypassLocal { get; set; }
    }

    // --- IEntity ---
    [Guid("536DA8AD-A1B7-4A36-988B-FB688F38EAE8")]
    [ComVisible(true)]
    public interface IEntity
    {
        string Name { get; }
        IAttribute[] GetAttributes();
        object NewEntity();
        void SetAttributeValue(object entity, string name, object value);
        object GetAttributeValue(object entity, string name);
        IStatus[] Create(object[] list, UpdateOptions options);
        IStatus[] Update(object[] list, UpdateOptions options);
        IStatus[] Upsert(object[] list, UpdateOptions options);
        IStatus[] Delete(object[] list);
    }

    // --- IStatus ---
    [Guid("ABE4D86A-73A7-4841-987A-249AA4601BB2")]
    [ComVisible(true)]
    public interface IStatus
    {
        string ID { get; }
        int Code { get; }
        string Message { get; }
    }

    // --- UpdateOptions ---
    [Guid("82953163-1AB2-4752-838C-392960377EC6")]
    [ComVisible(true)]
    public struct UpdateOptions
    {
        public bool IgnoreUnchanged;
        public bool IgnoreMissingId;
        public bool DetectDuplicate;
        public UpsertMulti MultipleMatch;
        public UpsertMatch UpsertMatch;
        public string[] UpsertAlternateKeys;
    }

    // --- UpsertMatch ---
    public enum UpsertMatch
    {
        PrimaryKey,
        AlternateKeys,
        DuplicateDetectionRules
    }

    // --- UpsertMulti ---
    [ComVisible(true)]
    public enum UpsertMulti
    {
        UpdateFirst,
        UpdateNone,
        UpdateAll,
        Fail
    }
}

namespace WelreRio.Dynamics.Gp
{
    // --- IConnection ---
    [Guid("780BEB5B-BB1A-4368-90DE-F9C8CDE8AF76")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        object GetService();
        object GetContext();
        string[] GetCompanies();
        string[] GetObjectList(uint operation);
        string[] GetCompositeObjectList(string root);
        IObject GetObject(string name);

        // Properties
        string ServerHost { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        string CompanyName { get; set; }
        int ServerTimeout { get; set; }
        string WorkOnBehalfOf { get; set; }
        string CultureName { get; set; }
        int CurrencyType { get; set; }
        string RoleId { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
    }

    // --- IObject ---
    [Guid("18D5A2E9-195D-455C-B688-D77DFABB31DF")]
    [ComVisible(true)]
    public interface IObject
    {
        string Name { get; }
        bool IsComposite { get; }
        IProperty[] GetProperties(bool summary);
        object NewObject(bool summary);
        void SetPropertyValue(object instance, string property, object value);
        object GetPropertyValue(object instance, string property);
        object GetObjectById(object id);
        object[] GetData(string criteriaXML, bool summary, ref string iterator);
        object[] GetCompositeData(object instance, string key);
        void Create(object instance);
        void Update(object instance);
        void UpdateComposite(object instance, string key, object list);
        void Delete(object id);
        void Void(object id);
    }

    // --- IProperty ---
    [Guid("3636D73A-7935-43B5-AE61-2701263C74B7")]
    [ComVisible(true)]
    public interface IProperty
    {
        string Name { get; }
        bool IsKey { get; }
        int PropertyType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }
}

namespace WelreRio.Dynamics.Nav
{
    // --- IConnection ---
    [Guid("001AC3E7-70E5-4804-B23F-914546FAD584")]
    [ComVisible(true)]
    public interface IConnection
    {
        void Connect();
        void Close();
        bool IsConnected();
        string[] GetCompanies();
        string[] GetPages();
        IPageField[] GetPageFields(string page);
        string[] ReadMultiple(string page, string filter, string bookmark, int size);
        string[] CreateMultiple(string page, string[] data);
        string[] UpdateMultiple(string page, string[] data);
        bool Delete(string page, string key);

        // Properties
        string ServerHost { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        string CompanyName { get; set; }
        int ServerTimeout { get; set; }
        string InstanceName { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
    }

    // --- IPageField ---
    [Guid("0746BCAA-55DC-4C91-B48C-887C6F4446E8")]
    [ComVisible(true)]
    public interface IPageField
    {
        string Name { get; }
        int FieldType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }
}

namespace WelreRio.EDI
{
    // --- IConnection ---
    [Guid("DA57FC57-0F9F-4911-9D5A-63A336F2CB4E")]
    [ComVisible(true)]
    public interface IConnection
    {
        int ColumnLength { get; }
        string FilePath { get; }
        edimap Configuration { get; }
        string ConfigurationHash { get; }
        int CodePage { get; }
    }
}

namespace WelreRio.Intuit.QuickBooks
{
    // --- IConnection ---
    [Guid("CF37B22E-53D9-4AF8-A928-9CA7E1148F43")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        object GetService();
        string[] GetObjectList(uint operation);
        string[] GetCompositeObjectList(string root, uint operation);
        IObject GetObject(string name);

        // Properties
        int DeploymentType { get; set; }
        string ServerHost { get; set; }
        string ServerLogin { get; set; }
        string ServerKey { get; set; }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Deprecated. No longer used.")]
        string ApplicationID { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        string QBXMLVersion { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
    }

    // --- IField ---
    [Guid("ABED9DAF-E799-4B4D-9AD8-3529557AC1A0")]
    [ComVisible(true)]
    public interface IField
    {
        string Name { get; }
        bool IsKey { get; }
        int FieldType { get; }      // int
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }

    // --- IObject ---
    [Guid("8F7C302C-6BF7-42D6-9C7D-D48A90526DB6")]
    [ComVisible(true)]
    public interface IObject
    {
        string Name { get; }
        bool IsComposite { get; }
        IField[] GetFields(uint operation);
        object NewObject(uint operation);
        void SetFieldValue(object instance, string field, object value);
        object GetFieldValue(object instance, string field);
        object[] GetData(object query, string[] fields, ref string iterator, int batchSize);
        IStatus[] Create(object[] list);
        IStatus[] Update(object[] list);
        void UpdateComposite(object instance, string key, object[] list);
        IStatus[] Delete(string[] list);
        IStatus[] Void(string[] list);
    }

    // --- IService ---
    [Guid("908AE8AD-F04F-4E55-B1F6-BAD31743D76E")]
    [ComVisible(true)]
    public interface IService
    {
        ApplicationTypes ApplicationType { get; }       // enum
        string ApplicationVersion { get; }
        object Execute(object qbxml);
    }

    // --- IStatus ---
    [Guid("2DB8228F-D021-434E-94AD-A1DBE9D47100")]
    [ComVisible(true)]
    public interface IStatus
    {
        string ID { get; }
        string EditSequence { get; }
        int Code { get; }
        string Severity { get; }
        string Message { get; }
    }

    // --- ApplicationTypes ---
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum ApplicationTypes
    {
        Online,
        US,
        CA,
        UK,
        AU
    }
}

namespace WelreRio.Rest
{
    // --- IConnection ---
    [Guid("67A60638-7820-4142-AC4A-D3B8FF417667")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        object GetService();
        string[] GetResourceList(uint operation);
        IResourceManager GetResourceManager(string name);

        // Properties
        string Configuration { get; set; }
        string ServerHost { get; set; }
        string Authentication { get; set; }
        string UserConfiguration { get; set; }
        string TokenStoreType { get; set; }
        string TokenStore { get; set; }
        string TokenId { get; set; }
        string TokenPassword { get; set; }
        int ServerTimeout { get; set; }
        string UserAgent { get; set; }
        bool RetainSameConnection { get; set; }
        string LogFile { get; set; }
        int RequestsPerMinute { get; set; }
        int Retry { get; set; }
        int RetryPause { get; set; }
        string RetryError { get; set; }
        bool IgnoreCertificateErrors { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        string ProxyBypassList { get; set; }
        bool ProxyBypassLocal { get; set; }
        CertificateStorageType ClientCertificateStorageType { get; set; }   // enum
        string ClientCertificateStorage { get; set; }
        string ClientCertificatePassword { get; set; }

        // Events
        event RequestEventHandler OnRequestExecuting;
        event ExecutionLogEventHandler OnExecutionLogEvent;

        ConfigurationSourceType SourceType { get; }     // enum
    }

    // --- IField ---
    [Guid("2E84213B-1E8A-455B-83AD-46F83D98DAAD")]
    [ComVisible(true)]
    public interface IField
    {
        string Id { get; }
        string Name { get; }
        bool IsKey { get; }
        int FieldType { get; }      // int
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        bool ReadOnly { get; }
        bool Composite { get; }
        bool IsArray { get; }
        bool AutoSelectForRead { get; }
    }

    // --- IResourceManager ---
    [Guid("4C5AE550-A607-429D-9FCF-2D95A15B0C59")]
    [ComVisible(true)]
    public interface IResourceManager
    {
        string Name { get; }
        string Composite { get; }
        string ExtendMetadata { get; set; }
        string Endpoint { get; set; }
        int LocaleID { set; }
        void SetParameters(string[] parameters);
        string[] GetCollections();
        IField[] GetFields();
        object NewResource();
        void SetFieldValue(object instance, string name, object value);
        object GetFieldValue(object instance, string name);
        object[] GetData(string[] fields, int batchSize, ref string iterator);
        IStatus[] Create(object[] list);
        IStatus[] Update(object[] list);
        IStatus[] Delete(object[] list);
        IStatus[] Upsert(object[] list);
        object[] GetCompositeData(object resource);
        void UpdateComposite(object resource, object[] list);
    }

    // --- IStatus ---
    [Guid("06303231-889D-4E88-B5AA-23535221C837")]
    [ComVisible(true)]
    public interface IStatus
    {
        string ID { get; }
        int Code { get; }
        string Message { get; }
        object Result { get; }
    }

    // --- CertificateStorageType ---
    public enum CertificateStorageType
    {
        File,
        CurrentUser,
        LocalMachine
    }

    // --- ConfigurationSourceType ---
    public enum ConfigurationSourceType
    {
        None,
        File,
        Embedded
    }
}

namespace WelreRio.Rest.Configuration
{
    // --- ItemsChoiceType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    public enum ItemsChoiceType
    {
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,
        X509CRL,
        X509Certificate,
        X509IssuerSerial,
        X509SKI,
        X509SubjectName,
    }

    // --- ItemsChoiceType1 ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    public enum ItemsChoiceType1
    {
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,
        PGPKeyID,
        PGPKeyPacket,
    }

    // --- ItemsChoiceType2 ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    public enum ItemsChoiceType2
    {
        [System.Xml.Serialization.XmlEnum("##any:")]
        Item,
        KeyName,
        KeyValue,
        MgmtData,
        PGPData,
        RetrievalMethod,
        SPKIData,
        X509Data,
    }

    // --- RestParameterType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public enum RestParameterType
    {
        GetOrPost,
        QueryString,
        HttpHeader,
        Body,
        File,
        Cookie,
    }

    // --- UserParameterType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public enum UserParameterType
    {
        regular,
        password,
        file,
    }

    // --- methodType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public enum methodType
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
    }
}

namespace WelreRio.Ldap
{
    // --- IAttribute ---
    [Guid("460A302A-52FE-4F16-9CEA-1CD1E1A8599B")]
    [ComVisible(true)]
    public interface IAttribute
    {
        string Name { get; }
        bool ReadOnly { get; }
        int AttributeType { get; }      // int
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }

    // --- IConnection ---
    [Guid("09D09592-E5B3-465D-BADB-96D59E73BBE1")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        string[] GetObjectList();
        IObject GetObject(string name);
        System.Collections.IEnumerable SearchPaged(object request, int batchSize);

        // Properties
        string ServerHost { get; set; }
        int ServerPort { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        int AuthenticationType { get; set; }
        int ProtocolVersion { get; set; }
        bool UseSSL { get; set; }
        bool KerberosSealing { get; set; }
        bool KerberosSigning { get; set; }
    }

    // --- IObject ---
    [Guid("3251A5E0-923C-4BA2-99AE-9CB5AC7385FB")]
    [ComVisible(true)]
    public interface IObject
    {
        string Name { get; }
        IAttribute[] GetAttributes();
    }
}

namespace WelreRio.MessageQueue
{
    // --- IConnection ---
    internal interface IConnection
    {
        IConsumer GetConsumer(System.Collections.Generic.Dictionary<string, string> p0, string p1, bool p2, string p3);
        IProducer GetProducer(System.Collections.Generic.Dictionary<string, string> p0, string p1, string p2);
        IConnectionUIPropertiesSet GetProperties();
        void Close();
        bool ConfirmMessagesDelivery(string p0, bool p1, out long p2);

        bool RetainSameConnection { get; set; }
        int ServerTimeoutInSeconds { get; set; }
    }

    // --- IConnectionUIPropertiesSet ---
    internal interface IConnectionUIPropertiesSet
    {
        string GetBrokerSpecificParameterString(WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes p0);
        void SetPropertiesValueFromBrokerSpecificParameterString(string p0);
        void SetAction(WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes p0);
        bool IsKeyAvailable();
        bool IsHeaderAvailable();
        bool IsMessageContextAvailable();
        string GetAdditionalOptions();
        void SetAdditionalOptions(string p0);
        void SetQueueId(string p0);
        string GetQueueId();
        System.ComponentModel.PropertyDescriptorCollection GetProperties();
    }

    // --- IConsumer ---
    public interface IConsumer
    {
        IMessage Consume(int messageTimeoutInMS);
        System.Collections.Generic.List<IMessage> ConsumeBatch(int batchCount, int messageTimeoutInMS);
    }

    // --- IMessage ---
    public interface IMessage
    {
        object Value { get; set; }
        byte[] Key { get; set; }
        System.Collections.Generic.Dictionary<string, byte[]> Headers { get; set; }
        System.Collections.Generic.Dictionary<string, string> MessageContext { get; set; }
    }

    // --- IProducer ---
    public interface IProducer
    {
        void Produce(byte[] value, byte[] key = null, System.Collections.Generic.Dictionary<string, byte[]> headers = null, System.Collections.Generic.Dictionary<string, string> messageContext = null);
    }
}

namespace WelreRio.MongoDb
{
    // --- IConnection ---
    [Guid("2339F37E-6252-49BE-A6AB-D9EDDA3FA7C5")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        string[] GetCollectionNames();

        // Properties
        string Host { get; set; }
        string Database { get; set; }
        int AuthenticationType { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string AuthenticationDatabase { get; set; }
        int ServerTimeout { get; set; }
        bool UseSSL { get; set; }
        bool AllowInvalidHostnames { get; set; }
        string ClientCertificatePath { get; set; }
        string ClientCertificatePassword { get; set; }
        bool CheckClientCertificateRevocation { get; set; }
        string Options { get; set; }
    }
}

namespace WelreRio.NetSuite
{
    // --- IConnection ---
    [Guid("D5B656BC-B150-4A4D-891A-40B6897F428B")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        object GetService();
        string[] GetRecordList(uint operation);
        string[] GetCompositeRecordList(string root);
        IRecord GetRecord(object record);
        object SearchBasic(string record, System.Collections.IDictionary criteria);
        object Search(string searchXML, bool validateOnly);
        ISearchRow GetSearchRow(object searchRow);
        string[] GetSavedSearch(System.Type searchType);

        // Properties
        string ServerUrl { get; set; }
        int AuthenticationType { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        string AccountId { get; set; }
        string RoleId { get; set; }
        string ApplicationId { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        string ConsumerKey { get; set; }
        string ConsumerSecret { get; set; }
        string TokenId { get; set; }
        string TokenSecret { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
    }

    // --- IField ---
    [Guid("61D365E4-1A0D-4FE9-B793-13E4F4386FDA")]
    [ComVisible(true)]
    public interface IField
    {
        string Name { get; }
        bool IsKey { get; }
        int FieldType { get; }      // int
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }

    // --- IRecord ---
    [Guid("12298A89-A83E-4143-8E1B-4AC5826BD839")]
    [ComVisible(true)]
    public interface IRecord
    {
        string Name { get; }
        bool IsComposite { get; }
        object GetRecordRef(string id);
        IField[] GetFields();
        object NewRecord();
        void SetFieldValue(object record, string field, object value);
        object GetFieldValue(object record, string field);
        object[] GetCompositeData(object record, string id);
        void UpdateComposite(object record, string id, object list);
    }

    // --- ISearchRow ---
    [Guid("3FE490F9-8AD4-465F-B737-17D56736B2EE")]
    [ComVisible(true)]
    public interface ISearchRow
    {
        string Record { get; }
        IField[] GetFields();
        object GetFieldValue(object searchRow, string field);
    }
}

namespace WelreRio.NetSuite.OpenAir
{
    // --- IConnection ---
    [Guid("EF83A567-7C38-46BD-9FA1-77EFDE59F184")]
    [ComVisible(true)]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        string[] GetTypeList();
        object[] GetCustomFields(string association);

        // Properties
        string ServerHost { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        string APINamespace { get; set; }
        string APIKey { get; set; }
        string Company { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
    }
}

namespace WelreRio.QlikView
{
    // --- FieldAttrType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    public enum FieldAttrType
    {
        UNKNOWN,
        ASCII,
        INTEGER,
        REAL,
        FIX,
        MONEY,
        DATE,
        TIME,
        TIMESTAMP,
        INTERVAL,
    }

    // --- QvxFieldExtent ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    public enum QvxFieldExtent
    {
        QVX_FIX,
        QVX_COUNTED,
        QVX_ZERO_TERMINATED,
        QVX_QV_SPECIAL,
    }

    // --- QvxFieldType ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    public enum QvxFieldType
    {
        QVX_SIGNED_INTEGER,
        QVX_UNSIGNED_INTEGER,
        QVX_IEEE_REAL,
        QVX_PACKED_BCD,
        QVX_BLOB,
        QVX_TEXT,
        QVX_QV_DUAL,
    }

    // --- QvxNullRepresentation ---
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    public enum QvxNullRepresentation
    {
        QVX_NULL_NEVER,
        QVX_NULL_ZERO_LENGTH,
        QVX_NULL_FLAG_WITH_UNDEFINED_DATA,
        QVX_NULL_FLAG_SUPPRESS_DATA,
    }
}

namespace WelreRio.ExSort
{
    // --- ExSortLogEvent ---
    public enum ExSortLogEvent
    {
        SortBegan,
        SortCancelled,
        SortReset,
        DataEnded,
        DataAdded,
        DataSorted,
        OffloadWait,
        OffloadPrepared,
        OffloadStarted,
        OffloadCached,
        OffloadDone,
        OffloadRebucket,
        MemoryAllocation,
        MemoryReused,
    }

    // --- ICacheBucket<T> ---
    public interface ICacheBucket<T> : IReverseEnumerable<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, System.IDisposable
    {
        long CacheEntries(System.Collections.Generic.IEnumerator<T> enumerator);
        T First { get; }
        T Last { get; }
    }

    // --- IReverseEnumerable<T> ---
    public interface IReverseEnumerable<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        System.Collections.Generic.IEnumerator<T> GetReverseEnumerator();
    }

    // --- ISortableBucket<T> ---
    public interface ISortableBucket<T> : IReverseEnumerable<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, System.IDisposable
    {
        T First { get; }
        T Last { get; }
        long Count { get; }
        void Sort(System.Collections.Generic.IComparer<T> comparer);
    }
}
