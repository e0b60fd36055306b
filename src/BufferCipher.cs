using System;

static class BufferCipher
{
	/// <summary>
	/// Scrambles a buffer: whole 16-byte blocks are permuted with the first 16 generator bytes,
	/// remaining 4-byte groups with bytes 16 to 19, and the last 1 to 3 bytes go through bsy only.
	/// For 23 bytes: one 16-byte block, one 4-byte group, 3 tail bytes. Null input gives null,
	/// empty input gives an empty array.
	/// </summary>
	public static byte[] ProtectBytes(Array array, PageMargins transformInitialBlock, Func<byte[]> ofbGenerator)
	{
		if (array == null)
		{
			return null;
		}
		if (array.Length == 0)
		{
			return new byte[0];
		}
		int num = Buffer.ByteLength(array);
		byte[] array2 = new byte[num];
		byte[] array3 = null;
		// Non-byte arrays are staged through a scratch buffer one block at a time, so the
		// permutation indexes always address bytes.
		byte[] array4 = array as byte[];
		if (array4 == null)
		{
			array3 = new byte[Math.Min(num, 16)];
			array4 = array3;
		}
		int num2 = 0;
		byte[] array5 = null;
		int num3 = num / 16;
		if (num3 > 0)
		{
			// The generator is called at most once per call; its output must hold at least 20
			// entries, each below 16 for blocks and below 4 for groups.
			array5 = ofbGenerator();
			int num4 = 0;
			while (num4 < num3)
			{
				int num5 = 0;
				if ((object)array4 == (object)array)
				{
					num5 = num2;
				}
				else
				{
					Buffer.BlockCopy(array, num2, array3, 0, 16);
				}
				for (int n = 0; n < 16; n++)
				{
					// Output byte n takes input byte at permuted position; the block is then
					// passed to bsx in four 4-byte quarters with the margin values.
					array2[num2 + n] = array4[num5 + array5[n]];
				}
				hb.bsx(array2, num2, transformInitialBlock.Left);
				hb.bsx(array2, num2 + 4, transformInitialBlock.Top);
				hb.bsx(array2, num2 + 8, transformInitialBlock.Right);
				hb.bsx(array2, num2 + 12, transformInitialBlock.Bottom);
				num2 += 16;
				num4++;
			}
		}
		if (num2 < num)
		{
			int i = (num - num2) / 4;
			if (i > 0)
			{
				if (array5 == null)
				{
					array5 = ofbGenerator();
				}
				int j = 0;
				while (j < i)
				{
					int num23 = 0;
					if ((object)array4 == (object)array)
					{
						num23 = num2;
					}
					else
					{
						Buffer.BlockCopy(array, num2, array3, 0, 4);
					}
					for (int n = 0; n < 4; n++)
					{
						array2[num2 + n] = array4[num23 + array5[16 + n]];
					}
					hb.bsx(array2, num2, transformInitialBlock.Left);
					num2 += 4;
					j++;
				}
			}
		}
		int num28 = num - num2;
		if (num28 > 0)
		{
			Buffer.BlockCopy(array, num2, array2, num2, num28);
			hb.bsy(array2, num2, transformInitialBlock.Left);
		}
		// Scratch and permutation buffers are zeroed before returning.
		if (array5 != null)
		{
			Array.Clear(array5, 0, array5.Length);
		}
		if (array3 != null)
		{
			Array.Clear(array3, 0, array3.Length);
		}
		return array2;
	}

	/// <summary>
	/// Reverses ProtectBytes starting at offset: the same generator output and margins must be
	/// supplied. The element count is the byte count divided by the element size, so trailing bytes
	/// that do not fill an element cannot be copied into the result.
	/// </summary>
	public static T[] UnprotectArray<T>(byte[] input, int offset, PageMargins transformInitialBlock, Func<byte[]> ofbGenerator, bool shouldSwapEndianness)
	{
		if (input == null)
		{
			return null;
		}
		int num = input.Length - offset;
		if (num <= 0)
		{
			return new T[0];
		}
		byte[] array = new byte[Math.Min(num, 16)];
		int num2 = num;
		int i = 0;
		T[] array2 = new T[num2 / fn<T>.bmh];
		byte[] array3 = (object)array2 as byte[];
		byte[] array4 = null;
		if (array3 == null)
		{
			array4 = new byte[array.Length];
			array3 = array4;
		}
		byte[] array5 = null;
		int num3 = (num2 - i) / 16;
		if (num3 > 0)
		{
			array5 = ofbGenerator();
			int j = 0;
			while (j < num3)
			{
				Array.Copy(input, i + offset, array, 0, 16);
				// The transform runs before un-permuting, the reverse of ProtectBytes order.
				hb.bsx(array, 0, transformInitialBlock.Left);
				hb.bsx(array, 4, transformInitialBlock.Top);
				hb.bsx(array, 8, transformInitialBlock.Right);
				hb.bsx(array, 12, transformInitialBlock.Bottom);
				int num5 = 0;
				if ((object)array3 == (object)array2)
				{
					num5 = i;
				}
				for (int n = 0; n < 16; n++)
				{
					// Writes each byte back to the position it was taken from.
					array3[num5 + array5[n]] = array[n];
				}
				if ((object)array3 != (object)array2)
				{
					Buffer.BlockCopy(array3, 0, array2, i, 16);
				}
				i += 16;
				j++;
			}
		}
		int num38 = (num2 - i) / 4;
		if (num38 > 0)
		{
			if (array5 == null)
			{
				array5 = ofbGenerator();
			}
			int k = 0;
			while (k < num38)
			{
				Array.Copy(input, i + offset, array, 0, 4);
				hb.bsx(array, 0, transformInitialBlock.Left);
				int num40 = 0;
				if ((object)array3 == (object)array2)
				{
					num40 = i;
				}
				for (int n = 0; n < 4; n++)
				{
					array3[num40 + array5[16 + n]] = array[n];
				}
				if ((object)array3 != (object)array2)
				{
					Buffer.BlockCopy(array4, 0, array2, i, 4);
				}
				i += 4;
				k++;
			}
		}
		int num49 = num2 - i;
		if (num49 > 0)
		{
			Array.Copy(input, i + offset, array, 0, num49);
			hb.bsy(array, 0, transformInitialBlock.Left);
			Buffer.BlockCopy(array, 0, array2, i, num49);
		}
		if (array5 != null)
		{
			Array.Clear(array5, 0, array5.Length);
		}
		Array.Clear(array, 0, array.Length);
		if (array4 != null)
		{
			Array.Clear(array4, 0, array4.Length);
		}
		// Swapping only happens on big-endian hosts and for elements wider than one byte.
		if (shouldSwapEndianness)
		{
			if (!BitConverter.IsLittleEndian && array2.Length > 0)
			{
				int elementSize = fn<T>.bmh;
				if (elementSize > 1)
				{
					SwapEndianness(array2);
				}
			}
		}
		return array2;
	}

	/// <summary>
	/// Reverses the bytes of each element in place; float and double may use ByteConverter instead
	/// depending on gu.brh and gq.bqg.
	/// </summary>
	private static void SwapEndianness<T>(T[] input)
	{
		int num = fn<T>.bmh;
		if (num == 1)
		{
			return;
		}
		byte[] array = new byte[num];
		byte[] array2 = new byte[num];
		for (int i = 0; i < input.Length; i++)
		{
			Buffer.BlockCopy(input, i * num, array, 0, num);
			if (typeof(T) == typeof(float) && !gu.brh)
			{
				input[i] = (T)((object)ByteConverter.ReadSingle(array, 0));
			}
			else if (typeof(T) == typeof(double) && !gq.bqg)
			{
				input[i] = (T)((object)ByteConverter.ReadDouble(array, 0));
			}
			else
			{
				for (int j = 0; j < num; j++)
				{
					array2[num - j - 1] = array[j];
				}
				Buffer.BlockCopy(array2, 0, input, i * num, num);
			}
		}
		Array.Clear(array, 0, array.Length);
		Array.Clear(array2, 0, array2.Length);
	}
}
