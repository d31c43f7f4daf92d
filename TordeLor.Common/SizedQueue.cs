using System.Collections.Generic;
using System.Threading;

namespace TordeLor.Common
{
	/// <summary>
	/// A queue between threads holding at most size items: Enqueue waits while it is full, Dequeue
	/// waits for an item and returns false once the queue is closed and empty.
	/// </summary>
	public class SizedQueue<T>
	{
		private readonly Queue<T> items = new Queue<T>();
		private readonly int size;
		private bool closed;

		public SizedQueue(int size)
		{
			this.size = size;
		}

		public void Enqueue(T item)
		{
			lock (items)
			{
				while (items.Count >= size && !closed)
					Monitor.Wait(items);
				if (closed)
					return;
				items.Enqueue(item);
				Monitor.PulseAll(items);
			}
		}

		public bool Dequeue(out T item)
		{
			lock (items)
			{
				while (items.Count == 0 && !closed)
					Monitor.Wait(items);
				if (items.Count == 0)
				{
					item = default(T);
					return false;
				}
				item = items.Dequeue();
				Monitor.PulseAll(items);
				return true;
			}
		}

		public void Close()
		{
			lock (items)
			{
				closed = true;
				Monitor.PulseAll(items);
			}
		}
	}
}
