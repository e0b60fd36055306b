/*
 * Derives key bytes from a password and salt by repeated keyed hashing, using the password as the
 * key and XOR-ing each round into the output. GetBytes splits a request into hash-sized blocks,
 * each numbered by a four-byte counter. ComputeBlock hashes the salt and counter, then rehashes
 * the result iterations-1 more times. The password and salt are cloned on construction, so later
 * changes by the caller have no effect.
 */
using System;
using System.Security;
using System.Security.Cryptography;

internal sealed class IterativeKeyDeriver : DeriveBytes
{
	private byte[] password;

	private byte[] salt;

	private int iterations;

	private readonly KeyedHash hmac = new KeyedHash();

	private readonly byte[] block;

	public IterativeKeyDeriver(byte[] password, byte[] salt, int iterations)
	{
		if (password == null)
		{
			throw new ArgumentNullException(StringLookup.cdw(-2064158685));
		}
		if (salt == null)
		{
			throw new ArgumentNullException(StringLookup.cdw(-2064158698));
		}
		if (iterations < 1)
		{
			throw new ArgumentException(StringLookup.cdw(-2064158711));
		}
		this.password = (byte[])password.Clone();
		this.salt = (byte[])salt.Clone();
		this.iterations = iterations;
		block = new byte[hmac.GetHashSize()];
	}

	private void ComputeBlock(byte[] saltBytes, int iterationCount, byte[] counter, byte[] output, int offset)
	{
		if (saltBytes != null)
		{
			hmac.Update(saltBytes, 0, saltBytes.Length);
		}
		hmac.Update(counter, 0, counter.Length);
		hmac.Finish(block, 0);
		Buffer.BlockCopy(block, 0, output, offset, block.Length);
		// The first round was already copied into the output, so an iteration count of 1 skips
		// this loop.
		for (int round = 1; round < iterationCount; round++)
		{
			hmac.Update(block, 0, block.Length);
			hmac.Finish(block, 0);
			for (int i = 0; i < block.Length; i++)
			{
				ref byte target = ref output[offset + i];
				target = (byte)(target ^ block[i]);
			}
		}
	}

	public override byte[] GetBytes(int count)
	{
		int hashSize = hmac.GetHashSize();
		// Rounds up to whole blocks. With a 32-byte hash, a count of 50 gives 2 blocks (64 bytes),
		// which are trimmed to 50 below. A count of 0 gives an empty array.
		int blockCount = (count + hashSize - 1) / hashSize;
		byte[] counter = new byte[4];
		byte[] derived = new byte[blockCount * hashSize];
		int outputOffset = 0;
		hmac.SetKey(password);
		for (int j = 1; j <= blockCount; j++)
		{
			// Adds one to the counter as a big-endian number, carrying into the byte to its left
			// when a byte wraps to zero. Because the counter is created inside each call, it
			// restarts at 1 every time.
			int index = 3;
			while (true)
			{
				ref byte counterByte = ref counter[index--];
				counterByte = (byte)(counterByte + 1);
				if (counterByte != 0)
				{
					break;
				}
			}
			ComputeBlock(salt, iterations, counter, derived, outputOffset);
			outputOffset += hashSize;
		}
		if (count < derived.Length)
		{
			byte[] trimmed = new byte[count];
			Buffer.BlockCopy(derived, 0, trimmed, 0, count);
			return trimmed;
		}
		return derived;
	}

	public override void Reset()
	{
		throw new NotSupportedException();
	}
}
