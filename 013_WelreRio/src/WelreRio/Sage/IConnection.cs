/*
 * Defines COM-visible contracts for a connection to a remote server. IConnection carries host,
 * application, contract, data set, credential, timeout and proxy settings, opens and closes the
 * session, and lists plain or composite entities. GetEntity returns an IEntity, which reports its
 * columns as IProperty items and reads, creates, updates and deletes records. Records travel as
 * untyped objects, and single values pass through GetPropertyValue and SetPropertyValue as
 * strings, addressed by property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelreRio.Sage
{
    /// <summary>
    /// The fixed GUID is the interface's COM identity; changing it breaks COM clients already
    /// compiled against it.
    /// </summary>
    [Guid("CD037AE8-44DB-4CCA-9058-C0BB5E94F6D0"), ComVisible(true)]
    public interface IConnection
    {
        String ServerHost { get; set; }
        String ApplicationName { get; set; }
        String ContractName { get; set; }
        String DataSet { get; set; }
        String ServerUser { get; set; }
        String ServerPassword { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        String VirtualDirectory { get; set; }
        String ProxyHost { get; set; }
        int ProxyPort { get; set; }
        String ProxyUser { get; set; }
        String ProxyPassword { get; set; }

        object Connect();
        void Close();
        bool IsConnected();

        string[] GetEntityList(uint operation);
        string[] GetCompositeEntityList(string root);
        IEntity GetEntity(string name);
    }

    [Guid("65ED5C92-A375-4E81-B6DA-777673C5140C"), ComVisible(true)]
    public interface IEntity
    {
        string Name { get; }
        bool IsComposite { get; }
        IProperty[] GetProperties();
        void SetPropertyValue(object entity, string property, string value);
        string GetPropertyValue(object entity, string property);
        IEnumerator Read(object query, int batchSize);
        object NewEntity();
        object[] Create(object entity);
        object[] Update(object entity);
        void UpdateComposite(object entity, string id, object[] list);
        object[] Delete(object entity);
    }

    [Guid("532FDAD0-7442-41B9-A754-B2741A8F3673"), ComVisible(true)]
    public interface IProperty
    {
        string Name { get; }
        bool IsKey { get; }
        bool IsReadOnly { get; }
        int PropertyType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        object RawProperty { get; }
    }
}
