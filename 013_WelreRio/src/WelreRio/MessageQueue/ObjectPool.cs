using System;
using System.Collections.Concurrent;

using System.Collections.Generic;


namespace WelreRio.MessageQueue
{
    /// <summary>
    /// Represents a general-purpose object pool.
    /// </summary>
    sealed class ObjectPool : IDisposable
    {
        #region Private Members

        private readonly ConcurrentDictionary<int, Poolable> m_objects;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPool"/> class.
        /// </summary>
        public ObjectPool()
        {
            m_objects = new ConcurrentDictionary<int, Poolable>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets or creates an object based on the resource identifier.
        /// </summary>
        /// <param name="resourceId">The resource identifier.</param>
        /// <param name="create">A callback that creates the object.</param>
        public Poolable Get(int resourceId, Func<Poolable> create)
        {
            if (create == null)
            {
                throw new ArgumentNullException("create");
            }
            Poolable obj;
            // A hit leaves the object in the dictionary, so repeated calls with the same id return
            // the same instance. On a miss, the newly created object is returned without being
            // stored; it enters the pool only through Return.
            if (!m_objects.TryGetValue(resourceId, out obj))
            {
                return create();
            }
            return obj;
        }

        /// <summary>
        /// Returns an object back to the pool.
        /// </summary>
        public void Return(Poolable resource)
        {
            // A Poolable's finalizer calls Dispose, which can land here. Re-registering keeps a
            // finalizer pending for the object once it is back in the pool.
            GC.ReRegisterForFinalize(resource);
            // The key is the object's own hash, which must equal the id callers pass to Get for
            // the object to be found again. TryAdd keeps any entry already stored under that key.
            m_objects.TryAdd(resource.GetHashCode(), resource);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
        }
        ~ObjectPool()
        {
            Dispose();
        }

        #endregion

        public ConcurrentDictionary<int, Poolable> Objects { get => m_objects; }
    }
}
