namespace WelreRio.Sage
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Interface for a generic access to Sage Entity.
    /// </summary>
    [GuidAttribute("8DA0F63D-E13D-4E89-B006-9E6EE4C4D737")]
    [ComVisibleAttribute(true)]
    public interface IEntity
    {
        /// <summary>
        /// Gets entity name.
        /// </summary>
        /// <value>Entity name.</value>
        string Name { get; }

        /// <summary>
        /// Detects if the entity is a composite entity.
        /// </summary>
        bool IsComposite { get; }

        /// <summary>
        /// Gets array of properties.
        /// </summary>
        /// <value>Property array.</value>
        IProperty[] GetProperties();

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <param name="property">Property name.</param>
        /// <param name="value">Property value.</param>
        void SetPropertyValue(object entity, string property, string value);

        /// <summary>
        /// Gets property value.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <param name="property">Property name.</param>
        /// <returns>Property value.</returns>
        string GetPropertyValue(object entity, string property);

        /// <summary>
        /// Enumerates entities.
        /// </summary>
        /// <param name="query">Query object for filtering.</param>
        /// <param name="batchSize">Batch size.</param>
        IEnumerator Read(object query, int batchSize);

        /// <summary>
        /// Creates new entity object.
        /// </summary>
        object NewEntity();

        /// <summary>
        /// Creates new entity within Sage.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <returns>Link objects list. Array of Object, link.count.</returns>
        object[] Create(object entity);

        /// <summary>
        /// Updates entity within Sage.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <returns>Link objects list. Array of Object, link.count.</returns>
        object[] Update(object entity);

        /// <summary>
        /// Updates composite entity within Sage.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <param name="id">Entity ID.</param>
        /// <param name="list">Link objects list. Array of Object, link.count.</param>
        void UpdateComposite(object entity, string id, object[] list);

        /// <summary>
        /// Deletes entity within Sage.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        /// <returns>Link objects list. Array of Object, link.count.</returns>
        object[] Delete(object entity);
    }
}
