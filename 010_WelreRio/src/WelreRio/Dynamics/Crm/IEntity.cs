/*
 * Declares how records of one entity are built and written. NewEntity makes an untyped record, and
 * SetAttributeValue and GetAttributeValue reach its values by attribute name. Create, Update,
 * Upsert and Delete take arrays of records and return IStatus arrays. UpdateOptions and its enums
 * apply only to the three writes other than Delete.
 */
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
    [ComVisible(true), Guid("1F09BCA6-0FAA-4417-BA79-8D5404144F59")]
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

    [ComVisible(true), Guid("30742C87-C858-4949-9782-900DA233F317")]
    public interface IStatus
    {
        string ID { get; }
        int Code { get; }
        string Message { get; }
    }

    /// <summary>
    /// A default UpdateOptions has every flag false, MultipleMatch UpdateFirst, UpsertMatch
    /// PrimaryKey and UpsertAlternateKeys null, because those members come first in their enums and
    /// so hold 0.
    /// </summary>
    [ComVisible(true), Guid("F11880B6-5239-4557-AD3E-4AA50BE9B2C7")]
    public struct UpdateOptions
    {
        public bool IgnoreUnchanged;
        public bool IgnoreMissingId;
        public bool DetectDuplicate;
        public UpsertMulti MultipleMatch;
        public UpsertMatch UpsertMatch;
        public string[] UpsertAlternateKeys;
    };

    [ComVisible(true)]
    public enum UpsertMulti
    {
        UpdateFirst,
        UpdateNone,
        UpdateAll,
        Fail
    }

    public enum UpsertMatch
    {
        PrimaryKey,
        AlternateKeys,
        DuplicateDetectionRules
    }

}
