using System;

static class BufferCipher
{
	/// <summary>
	/// Scrambles a buffer: whole 16-byte blocks are permuted with the first 16 generator bytes,
	/// remaining 4-byte groups with bytes 16 to 19, and the last 1 to 3 bytes go through
	/// TransformTail only. For 23 bytes: one 16-byte block, one 4-byte group, 3 tail bytes. Null
	/// input gives null, empty input gives an empty array.
	/// </summary>
	public static byte[] ProtectBytes(Array array, BlockKeys keys, Func<byte[]> ofbGenerator)
	{
		if (array == null)
		{
			return null;
		}
		if (array.Length == 0)
		{
			return new byte[0];
		}
		int byteCount = Buffer.ByteLength(array);
		byte[] result = new byte[byteCount];
		byte[] scratch = null;
		// Non-byte arrays are staged through a scratch buffer one block at a time, so the
		// permutation indexes always address bytes.
		byte[] source = array as byte[];
		if (source == null)
		{
			scratch = new byte[Math.Min(byteCount, 16)];
			source = scratch;
		}
		int position = 0;
		byte[] permutation = null;
		int blockCount = byteCount / 16;
		if (blockCount > 0)
		{
			// The generator is called at most once per call; its output must hold at least 20
			// entries, each below 16 for blocks and below 4 for groups.
			permutation = ofbGenerator();
			int block = 0;
			while (block < blockCount)
			{
				int sourceOffset = 0;
				if (source == array)
				{
					sourceOffset = position;
				}
				else
				{
					Buffer.BlockCopy(array, position, scratch, 0, 16);
				}
				for (int n = 0; n < 16; n++)
				{
					// Output byte n takes input byte at permuted position; the block is then
					// passed to TransformWord in four 4-byte quarters with the four keys.
					result[position + n] = source[sourceOffset + permutation[n]];
				}
				WordCipher.TransformWord(result, position, keys.First);
				WordCipher.TransformWord(result, position + 4, keys.Second);
				WordCipher.TransformWord(result, position + 8, keys.Third);
				WordCipher.TransformWord(result, position + 12, keys.Fourth);
				position += 16;
				block++;
			}
		}
		if (position < byteCount)
		{
			int groupCount = (byteCount - position) / 4;
			if (groupCount > 0)
			{
				if (permutation == null)
				{
					permutation = ofbGenerator();
				}
				int group = 0;
				while (group < groupCount)
				{
					int sourceOffset = 0;
					if (source == array)
					{
						sourceOffset = position;
					}
					else
					{
						Buffer.BlockCopy(array, position, scratch, 0, 4);
					}
					for (int n = 0; n < 4; n++)
					{
						result[position + n] = source[sourceOffset + permutation[16 + n]];
					}
					WordCipher.TransformWord(result, position, keys.First);
					position += 4;
					group++;
				}
			}
		}
		int tailLength = byteCount - position;
		if (tailLength > 0)
		{
			Buffer.BlockCopy(array, position, result, position, tailLength);
			WordCipher.TransformTail(result, position, keys.First);
		}
		// Scratch and permutation buffers are zeroed before returning.
		if (permutation != null)
		{
			Array.Clear(permutation, 0, permutation.Length);
		}
		if (scratch != null)
		{
			Array.Clear(scratch, 0, scratch.Length);
		}
		return result;
	}

	/// <summary>
	/// Reverses ProtectBytes starting at offset: the same generator output and keys must be
	/// supplied. The element count is the byte count divided by the element size, so trailing bytes
	/// that do not fill an element cannot be copied into the result.
	/// </summary>
	public static T[] UnprotectArray<T>(byte[] input, int offset, BlockKeys keys, Func<byte[]> ofbGenerator, bool shouldSwapEndianness)
	{
		if (input == null)
		{
			return null;
		}
		int byteCount = input.Length - offset;
		if (byteCount <= 0)
		{
			return new T[0];
		}
		byte[] block = new byte[Math.Min(byteCount, 16)];
		int position = 0;
		T[] result = new T[byteCount / ElementSize<T>.Bytes];
		byte[] target = (object)result as byte[];
		byte[] scratch = null;
		if (target == null)
		{
			scratch = new byte[block.Length];
			target = scratch;
		}
		byte[] permutation = null;
		int blockCount = (byteCount - position) / 16;
		if (blockCount > 0)
		{
			permutation = ofbGenerator();
			int j = 0;
			while (j < blockCount)
			{
				Array.Copy(input, position + offset, block, 0, 16);
				// The transform runs before un-permuting, the reverse of ProtectBytes order.
				WordCipher.TransformWord(block, 0, keys.First);
				WordCipher.TransformWord(block, 4, keys.Second);
				WordCipher.TransformWord(block, 8, keys.Third);
				WordCipher.TransformWord(block, 12, keys.Fourth);
				int targetOffset = 0;
				if ((object)target == (object)result)
				{
					targetOffset = position;
				}
				for (int n = 0; n < 16; n++)
				{
					// Writes each byte back to the position it was taken from.
					target[targetOffset + permutation[n]] = block[n];
				}
				if ((object)target != (object)result)
				{
					Buffer.BlockCopy(target, 0, result, position, 16);
				}
				position += 16;
				j++;
			}
		}
		int groupCount = (byteCount - position) / 4;
		if (groupCount > 0)
		{
			if (permutation == null)
			{
				permutation = ofbGenerator();
			}
			int k = 0;
			while (k < groupCount)
			{
				Array.Copy(input, position + offset, block, 0, 4);
				WordCipher.TransformWord(block, 0, keys.First);
				int targetOffset = 0;
				if ((object)target == (object)result)
				{
					targetOffset = position;
				}
				for (int n = 0; n < 4; n++)
				{
					target[targetOffset + permutation[16 + n]] = block[n];
				}
				if ((object)target != (object)result)
				{
					Buffer.BlockCopy(scratch, 0, result, position, 4);
				}
				position += 4;
				k++;
			}
		}
		int tailLength = byteCount - position;
		if (tailLength > 0)
		{
			Array.Copy(input, position + offset, block, 0, tailLength);
			WordCipher.TransformTail(block, 0, keys.First);
			Buffer.BlockCopy(block, 0, result, position, tailLength);
		}
		if (permutation != null)
		{
			Array.Clear(permutation, 0, permutation.Length);
		}
		Array.Clear(block, 0, block.Length);
		if (scratch != null)
		{
			Array.Clear(scratch, 0, scratch.Length);
		}
		// Swapping only happens on big-endian hosts and for elements wider than one byte.
		if (shouldSwapEndianness)
		{
			if (!BitConverter.IsLittleEndian && result.Length > 0)
			{
				int elementSize = ElementSize<T>.Bytes;
				if (elementSize > 1)
				{
					SwapEndianness(result);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Reverses the bytes of each element in place; float and double may use ByteConverter instead
	/// depending on FloatSupport.IsNative and DoubleSupport.IsNative.
	/// </summary>
	private static void SwapEndianness<T>(T[] input)
	{
		int elementSize = ElementSize<T>.Bytes;
		if (elementSize == 1)
		{
			return;
		}
		byte[] bytes = new byte[elementSize];
		byte[] reversed = new byte[elementSize];
		for (int i = 0; i < input.Length; i++)
		{
			Buffer.BlockCopy(input, i * elementSize, bytes, 0, elementSize);
			if (typeof(T) == typeof(float) && !FloatSupport.IsNative)
			{
				input[i] = (T)((object)ByteConverter.ReadSingle(bytes, 0));
			}
			else if (typeof(T) == typeof(double) && !DoubleSupport.IsNative)
			{
				input[i] = (T)((object)ByteConverter.ReadDouble(bytes, 0));
			}
			else
			{
				for (int j = 0; j < elementSize; j++)
				{
					reversed[elementSize - j - 1] = bytes[j];
				}
				Buffer.BlockCopy(reversed, 0, input, i * elementSize, elementSize);
			}
		}
		Array.Clear(bytes, 0, bytes.Length);
		Array.Clear(reversed, 0, reversed.Length);
	}
}
