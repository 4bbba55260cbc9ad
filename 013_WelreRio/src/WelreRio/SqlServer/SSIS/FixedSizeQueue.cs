/*
 * Implements a bounded blocking queue guarded by a monitor on the inner queue. Enqueue blocks
 * while the queue holds capacity items, and the dequeue methods block while it is empty. Each side
 * wakes the other only on the full and empty edges. Close flags the queue so producers fail and
 * TryDequeue stops once the queue is drained.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class FixedSizeQueue<T>
	{
		private readonly int capacity;
		private readonly Queue<T> queue = new Queue<T>();
		private bool closing;
		private Exception exception;
		public FixedSizeQueue(int capacity)
		{
			this.capacity = capacity;
		}
		public void Enqueue(T item)
		{
			lock (queue)
			{
				while (queue.Count >= capacity)
				{
					ThrowIfClosing();
					// Gives up after 300000 ms, five minutes, if no space appears.
					if (!Monitor.Wait(queue, 300000))
						throw new Exception("Producer: timeout waiting for event.");
				}
				ThrowIfClosing();
				queue.Enqueue(item);
				if (queue.Count == 1)
					Monitor.PulseAll(queue);
			}
		}
		public T Dequeue()
		{
			lock (queue)
			{
				while (queue.Count == 0)
					Monitor.Wait(queue);
				var element = queue.Dequeue();
				// A count of capacity - 1 means the queue was full a moment ago, the only state in
				// which producers wait.
				if (queue.Count == capacity - 1)
					Monitor.PulseAll(queue);
				return element;
			}
		}
		public void Close(Exception exception = null)
		{
			lock (queue)
			{
				// Keeps only the first non-null error; later ones are dropped.
				if (exception != null && this.exception == null)
					this.exception = exception;
				closing = true;
				Monitor.PulseAll(queue);
			}
		}
		private void ThrowIfClosing()
		{
			if (!closing)
				return;
			if (exception != null)
				ExceptionDispatchInfo.Capture(exception).Throw();
			throw new InvalidOperationException("The queue is in the closing mode.");
		}
		public bool TryDequeue(out T element)
		{
			lock (queue)
			{
				while (queue.Count == 0)
				{
					if (closing)
					{
						element = default(T);
						return false;
					}
					Monitor.Wait(queue);
				}
				element = queue.Dequeue();
				if (queue.Count == capacity - 1)
					Monitor.PulseAll(queue);
			}
			return true;
		}
		public bool IsClosing
		{
			get
			{
				lock (queue)
					return closing;
			}
		}
	} // class FixedSizeQueue<T>
} // namespace WelreRio.SqlServer.SSIS
