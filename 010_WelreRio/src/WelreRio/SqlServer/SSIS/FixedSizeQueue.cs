/*
 * A bounded blocking queue for producer and consumer threads, guarded by a lock on the inner
 * queue. Enqueue waits while the queue is full, and Dequeue waits while it is empty. Close lets
 * TryDequeue return false once the queue is drained instead of blocking; Enqueue and Dequeue
 * ignore closing.
 */
using System.Collections.Generic;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    internal class FixedSizeQueue<T>
    {
        private readonly int m_maxSize;
        private readonly Queue<T> m_queue = new Queue<T>();
        private bool m_closing = false;

        public FixedSizeQueue(int maxSize)
        {
            m_maxSize = maxSize;
        }

        public void Enqueue(T item)
        {
            lock(m_queue)
            {
                while (m_queue.Count >= m_maxSize)
                {
                    Monitor.Wait(m_queue);
                }

                m_queue.Enqueue(item);
                // Pulses only on the change from empty to one item, since only then can consumers
                // be waiting.
                if (m_queue.Count == 1)
                {
                    Monitor.PulseAll(m_queue);
                }
            }
        }

        public T Dequeue()
        {
            lock (m_queue)
            {
                while (m_queue.Count == 0)
                {
                    Monitor.Wait(m_queue);
                }

                T item = m_queue.Dequeue();
                // A count of maxSize-1 means the queue has just left the full state: with maxSize
                // 3, 3 items become 2 and waiting producers are woken.
                if (m_queue.Count == m_maxSize - 1)
                {
                    Monitor.PulseAll(m_queue);
                }

                return item;
            }
        }

        public void Close()
        {
            lock (m_queue)
            {
                m_closing = true;
                Monitor.PulseAll(m_queue);
            }
        }

        public bool TryDequeue(out T value)
        {
            lock (m_queue)
            {
                // Items still queued are returned after Close; false comes only when the queue is
                // empty and closing.
                while (m_queue.Count == 0)
                {
                    if (m_closing)
                    {
                        value = default(T);
                        return false;
                    }
                    Monitor.Wait(m_queue);
                }

                value = m_queue.Dequeue();
                if (m_queue.Count == m_maxSize - 1)
                {
                    Monitor.PulseAll(m_queue);
                }
                return true;
            }
        }

    }

}
