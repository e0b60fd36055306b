/*
 * Keeps two separate caches that are set up on first use. One is a fixed array of byte slots,
 * found by key and reused least-recently-used first, and guarded by slotsLock. The other is a map
 * of weakly held buffers, guarded by buffersLock, with a small ring of strong references that
 * keeps the most recently touched buffers alive. Only Store and Cache build this state, so
 * TryLoadSlot and TryRead return false until one of them has run.
 */
using System.Collections.Generic;
using System;

sealed class BufferCache
{
	private CacheEntry[] slots;

	private Dictionary<int, CacheEntry> slotsByKey;

	/// <summary>
	/// Set last in EnsureInitialized; because it is volatile, a reader that sees true also sees the
	/// fields built before it.
	/// </summary>
	private volatile bool initialized;

	private CacheSettings settings;

	private Dictionary<int, WeakReference> buffers;

	private object buffersLock;

	private int pruneThreshold;

	/// <summary>
	/// Strong references to recently used CachedBuffer objects, so their weak entries in buffers
	/// stay alive; recentIndex is the next position to overwrite.
	/// </summary>
	private object[] recent;

	private int recentIndex;

	private readonly object slotsLock = new object();

	public BufferCache(CacheSettings settings)
	{
		this.settings = settings;
	}

	private void EnsureInitialized()
	{
		if (initialized)
		{
			return;
		}
		lock (slotsLock)
		{
			if (!initialized)
			{
				slots = new CacheEntry[settings.GetSlotCount()];
				for (int i = 0; i < settings.GetSlotCount(); i++)
				{
					slots[i] = new CacheEntry();
				}
				slotsByKey = new Dictionary<int, CacheEntry>();
				buffers = new Dictionary<int, WeakReference>();
				buffersLock = new object();
				pruneThreshold = settings.GetPruneThreshold();
				recent = new object[settings.GetRingLength()];
				initialized = true;
			}
		}
	}

	public void Store(CacheEntry entry)
	{
		EnsureInitialized();
		CacheEntry slot;
		lock (slotsLock)
		{
			// For a key that is already cached, only the timestamp is refreshed; the slot's bytes
			// and version are left as they are.
			if (slotsByKey.TryGetValue(entry.Key, out slot) && slot != null)
			{
				slot.LastUsed = entry.LastUsed;
			}
			else
			{
				// Picks the slot with the earliest LastUsed; the strict < keeps the lowest index
				// on ties, so with times t5, t2, t2 slot 1 is reused.
				int oldestIndex = 0;
				DateTime oldest = slots[0].LastUsed;
				for (int i = 1; i < settings.GetSlotCount(); i++)
				{
					if (slots[i].LastUsed < oldest)
					{
						oldestIndex = i;
						oldest = slots[i].LastUsed;
					}
				}
				slot = slots[oldestIndex];
				// A slot with no Data has never held an entry; otherwise its old key is mapped to
				// null, which TryLoadSlot treats as absent.
				if (slot.Data == null)
				{
					slot.Data = new byte[settings.GetSlotSize()];
				}
				else
				{
					slotsByKey[slot.Key] = null;
				}
				this.CopyEntry(entry, slot);
				slotsByKey[slot.Key] = slot;
				// Null-marked keys pile up as slots are reused; once the map holds more than twice
				// the slot count, they are removed.
				if (slotsByKey.Count > settings.GetSlotCount() * 2)
				{
					this.PurgeEmptySlots();
				}
			}
		}
	}

	private void PurgeEmptySlots()
	{
		Dictionary<int, CacheEntry> dictionary = slotsByKey;
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, CacheEntry> kvp in dictionary)
		{
			if (kvp.Value == null)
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
	/// Returns false before any Store or Cache call; entry.Data must already be at least
	/// GetSlotSize() bytes long.
	/// </summary>
	public bool TryLoadSlot(int id, ref CacheEntry entry)
	{
		bool result;
		if (!initialized)
		{
			result = false;
		}
		else
		{
			lock (slotsLock)
			{
				CacheEntry slot;
				if (slotsByKey.TryGetValue(id, out slot) && slot != null)
				{
					this.CopyEntry(slot, entry);
					return true;
				}
			}
			result = false;
		}
		return result;
	}

	private void CopyEntry(CacheEntry source, CacheEntry dest)
	{
		// Stamps the source with the current time before copying, so a load refreshes the cached
		// slot's age and a store gives the new slot a fresh time.
		source.LastUsed = DateTime.UtcNow;
		dest.Key = source.Key;
		dest.Version = source.Version;
		dest.LastUsed = source.LastUsed;
		Buffer.BlockCopy(source.Data, 0, dest.Data, 0, settings.GetSlotSize());
	}

	private void KeepAlive(object buffer)
	{
		// A buffer already in the ring is not added again; otherwise it overwrites the oldest
		// position, and the index wraps to 0 after the last one.
		for (int i = 0; i < recent.Length; i++)
		{
			if (recent[i] == buffer)
			{
				return;
			}
		}
		recent[recentIndex] = buffer;
		recentIndex++;
		if (recentIndex == recent.Length)
		{
			recentIndex = 0;
		}
	}

	private void PruneDeadReferences()
	{
		// Rebuilds the map with live references only, then sets the next threshold to twice the
		// survivors, but never below 10: 12 live entries give 24, and 3 give 10.
		if (buffers.Count >= pruneThreshold)
		{
			Dictionary<int, WeakReference> dictionary = new Dictionary<int, WeakReference>();
			foreach (KeyValuePair<int, WeakReference> kvp in buffers)
			{
				if (kvp.Value.IsAlive)
				{
					dictionary.Add(kvp.Key, kvp.Value);
				}
			}
			buffers = dictionary;
			pruneThreshold = Math.Max(dictionary.Count * 2, 10);
		}
	}

	public void Cache(int id, byte[] chunkData, int offset, int length, bool complete)
	{
		this.EnsureInitialized();
		lock (buffersLock)
		{
			WeakReference weakReference;
			BufferCache.CachedBuffer cached;
			if (!buffers.TryGetValue(id, out weakReference))
			{
				this.PruneDeadReferences();
				cached = new BufferCache.CachedBuffer(chunkData, offset, length, complete);
				buffers[id] = new WeakReference(cached);
			}
			else
			{
				cached = (weakReference.Target as BufferCache.CachedBuffer);
				if (cached == null)
				{
					this.PruneDeadReferences();
					cached = new BufferCache.CachedBuffer(chunkData, offset, length, complete);
					buffers[id] = new WeakReference(cached);
				}
				else
				{
					// An existing live buffer is replaced only by longer data, which also takes
					// the new Complete flag; equal or shorter data is ignored.
					if (cached.Bytes.Length < length)
					{
						cached.Fill(chunkData, offset, length, complete);
					}
				}
			}
			this.KeepAlive(cached);
		}
	}

	public bool TryRead(int id, byte[] destination, int destinationOffset, int destinationSize, out int writtenBytes)
	{
		writtenBytes = 0;
		bool result;
		// buffersLock is created in EnsureInitialized, so this check has to come before locking on
		// it.
		if (!initialized)
		{
			result = false;
		}
		else
		{
			lock (buffersLock)
			{
				WeakReference weakReference;
				if (!buffers.TryGetValue(id, out weakReference))
				{
					result = false;
				}
				else
				{
					BufferCache.CachedBuffer cached = weakReference.Target as BufferCache.CachedBuffer;
					if (cached == null)
					{
						result = false;
					}
					else
					{
						int available = cached.Bytes.Length;
						writtenBytes = destinationSize;
						// A short buffer is read only when it is complete: with 100 bytes held and
						// 150 requested, a complete buffer copies 100, and an incomplete one
						// returns false.
						if (available < destinationSize)
						{
							if (!cached.Complete)
							{
								return false;
							}
							writtenBytes = available;
						}
						Buffer.BlockCopy(cached.Bytes, 0, destination, destinationOffset, writtenBytes);
						this.KeepAlive(cached);
						result = true;
					}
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
			Bytes = new byte[length];
			Buffer.BlockCopy(chunkData, offset, Bytes, 0, length);
			Complete = complete;
		}
	}
}
