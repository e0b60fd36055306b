using System.Collections.Generic;
using System;
using System.Threading;

/// <summary>
/// Two caches: fixed slots replaced least recently used first, and weakly referenced buffers kept
/// alive by a small ring of recent ones. Each has its own lock.
/// </summary>
sealed class BufferCache
{
	private CacheEntry[] slots;

	private Dictionary<int, CacheEntry> slotsByKey;

	private volatile bool initialized;

	private CacheKey settings;

	private Dictionary<int, WeakReference> buffers;

	private object buffersLock;

	private int pruneThreshold;

	private object[] recent;

	private int recentIndex;

	private readonly object slotsLock = new object();

	public BufferCache(CacheKey parent)
	{
		settings = parent;
	}

	/// <summary>
	/// Double-checked lazy setup; initialized is volatile and set last, so readers never see
	/// half-built tables.
	/// </summary>
	private void EnsureInitialized()
	{
		if (initialized)
		{
			return;
		}
		object obj = slotsLock;
		bool flag = false;
		try
		{
			Monitor.Enter(obj, ref flag);
			if (!initialized)
			{
				slots = new CacheEntry[settings.bkj()];
				for (int i = 0; i < settings.bkj(); i++)
				{
					slots[i] = new CacheEntry();
				}
				slotsByKey = new Dictionary<int, CacheEntry>();
				buffers = new Dictionary<int, WeakReference>();
				buffersLock = new object();
				pruneThreshold = settings.bkl();
				recent = new object[settings.bkn()];
				initialized = true;
			}
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public void Store(CacheEntry entry)
	{
		EnsureInitialized();
		CacheEntry slot;
		object obj = slotsLock;
		bool flag = false;
		try
		{
			Monitor.Enter(obj, ref flag);
			// A key already held only refreshes its timestamp; its data is not overwritten.
			if (slotsByKey.TryGetValue(entry.Key, out slot) && slot != null)
			{
				slot.LastUsed = entry.LastUsed;
			}
			else
			{
				int num2 = 0;
				// Picks the slot with the oldest LastUsed; ties keep the lowest index.
				DateTime oldest = slots[0].LastUsed;
				for (int i = 1; i < settings.bkj(); i++)
				{
					if (slots[i].LastUsed < oldest)
					{
						num2 = i;
						oldest = slots[i].LastUsed;
					}
				}
				slot = slots[num2];
				if (slot.Data == null)
				{
					slot.Data = new byte[settings.bkf()];
				}
				else
				{
					// The evicted key stays in the map as null, so lookups fail; nulls are purged
					// once the map exceeds twice the slot count.
					slotsByKey[slot.Key] = null;
				}
				this.CopyEntry(entry, slot);
				slotsByKey[slot.Key] = slot;
				bool flag2 = slotsByKey.Count > settings.bkj() * 2;
				if (flag2)
				{
					this.PurgeEmptySlots();
				}
			}
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(obj);
			}
		}
	}

	private void PurgeEmptySlots()
	{
		Dictionary<int, CacheEntry> dictionary = slotsByKey;
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, CacheEntry> kvp in dictionary)
		{
			bool flag = kvp.Value == null;
			if (flag)
			{
				list.Add(kvp.Key);
			}
		}
		foreach (int key in list)
		{
			dictionary.Remove(key);
		}
	}

	/// <summary>
	/// Returns false before any Store or Cache call; entry.Data must already be at least bkf bytes
	/// long.
	/// </summary>
	public bool TryLoadSlot(int id, ref CacheEntry entry)
	{
		bool flag = !initialized;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			object obj = slotsLock;
			bool flag2 = false;
			try
			{
				Monitor.Enter(obj, ref flag2);
				CacheEntry slot;
				bool flag3 = slotsByKey.TryGetValue(id, out slot) && slot != null;
				if (flag3)
				{
					this.CopyEntry(slot, entry);
					return true;
				}
			}
			finally
			{
				if (flag2)
				{
					Monitor.Exit(obj);
				}
			}
			result = false;
		}
		return result;
	}

	private void CopyEntry(CacheEntry source, CacheEntry dest)
	{
		// Copying also touches the source, so a read counts as a use for eviction.
		source.LastUsed = DateTime.UtcNow;
		dest.Key = source.Key;
		dest.Version = source.Version;
		dest.LastUsed = source.LastUsed;
		Buffer.BlockCopy(source.Data, 0, dest.Data, 0, settings.bkf());
	}

	/// <summary>
	/// Holds strong references to the last few buffers so the weak references do not die at once; a
	/// buffer already held is not added twice.
	/// </summary>
	private void KeepAlive(object obj)
	{
		for (int i = 0; i < recent.Length; i++)
		{
			bool flag = recent[i] == obj;
			if (flag)
			{
				return;
			}
		}
		recent[recentIndex] = obj;
		recentIndex++;
		bool flag2 = recentIndex == recent.Length;
		if (flag2)
		{
			recentIndex = 0;
		}
	}

	private void PruneDeadReferences()
	{
		bool flag = buffers.Count >= pruneThreshold;
		if (flag)
		{
			Dictionary<int, WeakReference> dictionary = new Dictionary<int, WeakReference>();
			foreach (KeyValuePair<int, WeakReference> kvp in buffers)
			{
				bool isAlive = kvp.Value.IsAlive;
				if (isAlive)
				{
					dictionary.Add(kvp.Key, kvp.Value);
				}
			}
			buffers = dictionary;
			// The threshold doubles with live entries and never drops below 10, so pruning stays
			// occasional.
			pruneThreshold = Math.Max(dictionary.Count * 2, 10);
		}
	}

	public void Cache(int id, byte[] chunkData, int offset, int length, bool complete)
	{
		this.EnsureInitialized();
		object obj = buffersLock;
		bool flag = false;
		try
		{
			Monitor.Enter(obj, ref flag);
			WeakReference weakReference;
			bool flag2 = !buffers.TryGetValue(id, out weakReference);
			BufferCache.CachedBuffer u;
			if (flag2)
			{
				this.PruneDeadReferences();
				u = new BufferCache.CachedBuffer(chunkData, offset, length, complete);
				buffers[id] = new WeakReference(u);
			}
			else
			{
				u = (weakReference.Target as BufferCache.CachedBuffer);
				bool flag3 = u == null;
				if (flag3)
				{
					this.PruneDeadReferences();
					u = new BufferCache.CachedBuffer(chunkData, offset, length, complete);
					buffers[id] = new WeakReference(u);
				}
				else
				{
					// An existing buffer is refilled only when the new length is longer.
					bool flag4 = u.Bytes.Length >= length;
					if (!flag4)
					{
						u.Fill(chunkData, offset, length, complete);
					}
				}
			}
			this.KeepAlive(u);
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public bool TryRead(int id, byte[] destination, int destinationOffset, int destinationSize, out int writtenBytes)
	{
		writtenBytes = 0;
		bool flag = !initialized;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			object obj = buffersLock;
			bool flag2 = false;
			try
			{
				Monitor.Enter(obj, ref flag2);
				WeakReference weakReference;
				bool flag3 = !buffers.TryGetValue(id, out weakReference);
				if (flag3)
				{
					result = false;
				}
				else
				{
					BufferCache.CachedBuffer u = weakReference.Target as BufferCache.CachedBuffer;
					bool flag4 = u == null;
					if (flag4)
					{
						result = false;
					}
					else
					{
						int num = u.Bytes.Length;
						// Reads return destinationSize bytes; a shorter buffer only succeeds if
						// marked complete, returning its full length.
						writtenBytes = destinationSize;
						bool flag5 = num < destinationSize;
						if (flag5)
						{
							bool flag6 = !u.Complete;
							if (flag6)
							{
								return false;
							}
							writtenBytes = num;
						}
						Buffer.BlockCopy(u.Bytes, 0, destination, destinationOffset, writtenBytes);
						this.KeepAlive(u);
						result = true;
					}
				}
			}
			finally
			{
				if (flag2)
				{
					Monitor.Exit(obj);
				}
			}
		}
		return result;
	}

	private sealed class CachedBuffer
	{
		public byte[] Bytes;

		public bool Complete;

		public CachedBuffer()
		{
		}

		public CachedBuffer(byte[] chunkData, int offset, int length, bool complete)
		{
			this.Fill(chunkData, offset, length, complete);
		}

		public void Fill(byte[] chunkData, int offset, int length, bool complete)
		{
			// Fill always allocates a new array of exactly length bytes.
			Bytes = new byte[length];
			Buffer.BlockCopy(chunkData, offset, Bytes, 0, length);
			Complete = complete;
		}
	}
}
