using System;
using System.Security;
using System.Security.Cryptography;

internal sealed class IterativeKeyDeriver : DeriveBytes
{
	private byte[] password;

	private byte[] salt;

	private int iterations;

	private readonly ft hmac = new ft();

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
		// Inputs are cloned so later changes to the caller's arrays cannot alter derived bytes.
		this.password = (byte[])password.Clone();
		this.salt = (byte[])salt.Clone();
		this.iterations = iterations;
		block = new byte[hmac.bnf()];
	}

	private void ComputeBlock(byte[] saltBytes, int iterationCount, byte[] counter, byte[] output, int offset)
	{
		if (saltBytes != null)
		{
			hmac.bng(saltBytes, 0, saltBytes.Length);
		}
		hmac.bng(counter, 0, counter.Length);
		hmac.bnh(block, 0);
		Buffer.BlockCopy(block, 0, output, offset, block.Length);
		// Iteration 1 is the plain copy above; each later round hashes the previous round's output
		// and XORs it into the result block.
		for (int num = 1; num < iterationCount; num++)
		{
			hmac.bng(block, 0, block.Length);
			hmac.bnh(block, 0);
			for (int i = 0; i < block.Length; i++)
			{
				ref byte target = ref output[offset + i];
				target = (byte)(target ^ block[i]);
			}
		}
	}

	public override byte[] GetBytes(int count)
	{
		int num = hmac.bnf();
		// Rounds up to whole hash blocks, for example 20-byte blocks and count 33 give 2 blocks.
		int num2 = (count + num - 1) / num;
		byte[] array = new byte[4];
		byte[] array2 = new byte[num2 * num];
		int num3 = 0;
		// The password keys the hash once per call, before any block is computed.
		hmac.bne(password);
		for (int j = 1; j <= num2; j++)
		{
			// Increments the 4-byte big-endian block counter, carrying leftward on wrap, so the
			// first block uses counter 1.
			int num4 = 3;
			while (true)
			{
				int num5 = num4;
				num4 = num5 - 1;
				ref byte counterByte = ref array[num5];
				byte b = (byte)(counterByte + 1);
				counterByte = b;
				if (b != 0)
				{
					break;
				}
			}
			// The counter array is local, so every call restarts at block 1 and returns the same
			// leading bytes.
			ComputeBlock(salt, iterations, array, array2, num3);
			num3 += num;
		}
		// Output past count is trimmed; a count of zero returns an empty array.
		if (count < array2.Length)
		{
			byte[] array3 = new byte[count];
			Buffer.BlockCopy(array2, 0, array3, 0, count);
			return array3;
		}
		return array2;
	}

	public override void Reset()
	{
		throw new NotSupportedException();
	}
}
