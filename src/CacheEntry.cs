/*
 * Cached slot record; LastUsed starts one tick past creation time.
 */
using System;

sealed class CacheEntry
{
	public byte[] Data;

	public int Key;

	public int Version;

	public DateTime LastUsed;

	public CacheEntry()
	{
		DateTime utcNow = DateTime.UtcNow;
		LastUsed = utcNow.AddTicks(1L);
	}
}
