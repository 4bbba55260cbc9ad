/*
 * COM-visible handle to one named entity. It lists IProperty metadata and reads or writes property
 * values as strings, by property name, on an entity object such as one from NewEntity. Read
 * returns an enumerator over a query in batches of the given size, while Create, Update and Delete
 * return object arrays. UpdateComposite takes an id and an object list, and IsComposite flags
 * composite entities.
 */
namespace WelreRio.Sage
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using system = System;

    [ComVisible(true)]
    [Guid("1E6807D4-AB41-4B72-8282-7CB7CE626D14")]
    public interface IEntity
    {
        #region Methods
        IProperty[]         GetProperties();
        void                SetPropertyValue( Object entity, String property, String value );
        String              GetPropertyValue( Object entity, String property );
        IEnumerator         Read( Object query, Int32 batchSize );
        Object              NewEntity();
        Object[]            Create( Object entity );
        Object[]            Update( Object entity );
        void                UpdateComposite( Object entity, String id, Object[] list );
        Object[]            Delete( Object entity );
        #endregion

        #region Properties
        String              Name
        {
            get;
        }
        Boolean             IsComposite
        {
            get;
        }
        #endregion
    }
}
