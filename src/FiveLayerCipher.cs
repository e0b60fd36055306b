/*
 * Builds five single-layer cascades, keyed from one derived stream, and passes data through all of
 * them with TransformFinalBlock. The passes alternate encryption and decryption so that the
 * reverse pass undoes the forward one. Small helpers handle little-endian integers and padding to
 * multiples of 4 bytes.
 */
using System.Security.Cryptography;

/// <summary>
/// Five cascade layers, each keyed with its own Key and IV drawn in order from one key-deriver
/// stream over key and identifier. Changing the count or draw order changes every derived key.
/// </summary>
abstract class FiveLayerCipher
{
	private readonly SymmetricAlgorithm[] algorithms;

	public FiveLayerCipher(byte[] key, long count) : this(key, LongToBytes(count))
	{
	}

	public FiveLayerCipher(byte[] key, byte[] identifier)
	{
		IterativeKeyDeriver deriver = new IterativeKeyDeriver(key, identifier, 1);
		SymmetricAlgorithm[] layers = new SymmetricAlgorithm[5];
		for (int i = 0; i < 5; i++)
		{
			CascadeCipher layer = new CascadeCipher(new SymmetricAlgorithm[]
			{
				new LayerCipher()
			});
			// Key bytes and then IV bytes are drawn in sequence for each layer, so layer 0 takes
			// the first key-plus-IV span of the stream.
			layer.Key = deriver.GetBytes(layer.KeySize / 8);
			layer.IV = deriver.GetBytes(layer.GetBlockSize() / 8);
			layers[i] = layer;
		}
		algorithms = layers;
	}

	protected static int AlignTo4(int bytes)
	{
		// Rounds up to a multiple of 4: 5 gives 8, and 8 stays 8. PaddedLength adds 4 first, so
		// PaddedLength(5) is 12.
		return (bytes + 3) / 4 * 4;
	}

	public static int PaddedLength(int bytes)
	{
		return AlignTo4(bytes + 4);
	}

	/// <summary>
	/// Lays out the value as 8 bytes, least significant first; the long constructor passes this on
	/// as the identifier.
	/// </summary>
	protected static byte[] LongToBytes(long value)
	{
		byte[] array = new byte[8];
		WriteLong(value, array, 0);
		return array;
	}

	protected static void WriteLong(long value, byte[] buffer, int offset)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
		buffer[offset + 4] = (byte)(value >> 32);
		buffer[offset + 5] = (byte)(value >> 40);
		buffer[offset + 6] = (byte)(value >> 48);
		buffer[offset + 7] = (byte)(value >> 56);
	}

	protected static int ReadInt(byte[] buffer, int offset)
	{
		return (int)buffer[offset] | (int)buffer[offset + 1] << 8 | (int)buffer[offset + 2] << 16 | (int)buffer[offset + 3] << 24;
	}

	protected static void WriteInt(int value, byte[] buffer, int offset)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
	}

	protected byte[] RunCascade(byte[] data, bool encrypt)
	{
		if (encrypt)
		{
			SymmetricAlgorithm[] array = algorithms;
			// Forward pass: the for header flips encrypt after each layer, so layers 0 to 4 run
			// encrypt, decrypt, encrypt, decrypt, encrypt.
			for (int i = 0; i < array.Length; i++, encrypt = !encrypt)
			{
				SymmetricAlgorithm symmetricAlgorithm = array[i];
				if (encrypt)
				{
					using (ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor())
					{
						data = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
						continue;
					}
				}
				using (ICryptoTransform cryptoTransform2 = symmetricAlgorithm.CreateDecryptor())
				{
					data = cryptoTransform2.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}
		else
		{
			// The reverse pass starts at layer 4 with encrypt false, giving decrypt, encrypt,
			// decrypt, encrypt, decrypt down to layer 0. That is the exact inverse of the forward
			// pass. The fixed 4 assumes five layers.
			for (int j = 4; j >= 0; j--, encrypt = !encrypt)
			{
				SymmetricAlgorithm symmetricAlgorithm2 = algorithms[j];
				if (encrypt)
				{
					using (ICryptoTransform cryptoTransform3 = symmetricAlgorithm2.CreateEncryptor())
					{
						data = cryptoTransform3.TransformFinalBlock(data, 0, data.Length);
						continue;
					}
				}
				using (ICryptoTransform cryptoTransform4 = symmetricAlgorithm2.CreateDecryptor())
				{
					data = cryptoTransform4.TransformFinalBlock(data, 0, data.Length);
				}
			}
		}
		return data;
	}
}
