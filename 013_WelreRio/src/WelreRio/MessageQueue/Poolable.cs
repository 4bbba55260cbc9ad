using System;
using System.Collections.Generic;


namespace WelreRio.MessageQueue
{
    /// <summary>
    /// Represents an object that can be pooled via <see cref="ObjectPool"/>.
    /// </summary>
    abstract class Poolable : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Represents an instance of a pool.
        /// </summary>
        protected static ObjectPool g_objectPool;

        private bool m_disposed = false;

        #endregion

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Poolable"/> class.
        /// </summary>
        protected Poolable()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// When overridden in a derived class it should clean the
        /// object settings and prepare it to be re-used.
        /// </summary>
        public abstract void GoIdle();

        /// <summary>
        /// When overridden in a derived class it should release the
        /// resources held by the object.
        /// </summary>
        public abstract void ReleaseResources();

        /// <summary>
        /// A function required for pooling that should return a hashcode of an object
        /// based on its parameters.
        /// </summary>
        public abstract override int GetHashCode();

        /// <summary>
        /// A function required for pooling that determines the difference between
        /// objects of the same type.
        /// </summary>
        /// <param name="other"><b>Required</b>: An object that the current instance is to be compared against.</param>
        /// <returns>
        /// <c>true</c> if the objects are logically equivalent and thus can be pooled together;
        /// otherwise <c>false</c>, a new instance of an object with the applied properties should be created.
        /// </returns>
        public abstract override bool Equals(object other);

        /// <summary>
        /// Retrieve an instance of the <see cref="Poolable"/> if one matching the required hash exists,
        /// creates a new one otherwise.
        /// </summary>
        /// <param name="cachingHash">Generated hash value for the required instance.</param>
        /// <param name="creator">
        /// A callback that creates a new instance when none matching the hash is pooled.
        /// </param>
        /// <param name="disposeAfterUse">When <c>true</c>, the instance is returned to the pool on dispose; otherwise its resources are released.</param>
        public static Poolable GetInstance(int cachingHash, Func<Poolable> creator, bool disposeAfterUse = false)
        {
            // The shared pool is created on the first request.
            g_objectPool = g_objectPool??new ObjectPool();

            // On a miss, the creator runs and its object is returned without being pooled yet.
            var obj = g_objectPool.Get(cachingHash, creator);
            lock (obj)
            {
                // disposeAfterUse set to true makes Dispose go idle and return the object to the
                // pool. Set to false, Dispose releases the resources instead.
                obj.m_discard = disposeAfterUse;
                // Clearing the flag lets an instance handed out again be disposed again.
                obj.m_disposed = false;
            }
            return obj;
        }

        /// <summary>
        /// Retrieve an instance of the <see cref="Poolable"/> if one matching the generic type exists,
        /// an empty enumerator otherwise.
        /// </summary>
        /// <typeparam name="T">Instance of a type extending the <see cref="Poolable"/> object.</typeparam>
        public static IEnumerable<T> Find<T>()
        {
            // With no pool yet created, nothing has been pooled, so the sequence is empty.
            if (g_objectPool == null)
                yield break;

            // Only objects currently stored in the pool are listed; instances handed out by a miss
            // and not yet returned are not.
            foreach (var instance in g_objectPool.Objects.Values)
                if (instance is T t)
                    yield return t;
        }

        /// <summary>
        /// An instance dropped without Dispose still goes idle and back to the pool, or releases
        /// its resources, when finalized.
        /// </summary>
        ~Poolable()
        {
            Dispose();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Instances not obtained through GetInstance keep this default, so they return to the pool
        /// whenever one exists.
        /// </summary>
        private bool m_discard = true;
        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                // Repeated Dispose calls do nothing until GetInstance hands the object out again.
                if (m_disposed)
                {
                    return;
                }
                m_disposed = true;

                // Check if the object is to be returned and
                // the object pool is available
                if (m_discard && g_objectPool != null)
                {
                    // Reset all object credentials related memebers
                    GoIdle();
                    // Return this instance to the pool
                    g_objectPool.Return(this);
                    return;
                }
                // Otherwise, release resources
                ReleaseResources();
            }
        }
        #endregion
    }
}
