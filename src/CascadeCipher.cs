/*
 * Combines several SymmetricAlgorithm instances into one cipher. The constructor sorts them from
 * largest to smallest block size, switches each to ECB without padding and sums their key sizes,
 * and CreateEncryptor or CreateDecryptor check the key and IV lengths before building a
 * CascadeTransform. That transform slices the combined key among the algorithms in sorted order,
 * creates their ECB transforms on first use and applies block chaining itself. Data is split
 * rather than layered: the largest-block algorithm handles as many whole blocks as fit, and each
 * following algorithm handles what remains with its own smaller blocks.
 */
using System;
using System.Security.Cryptography;

internal sealed class CascadeCipher
    : SymmetricAlgorithm
{
    private readonly SymmetricAlgorithm[] algorithms;
    private readonly int largestBlockSize;

    public CascadeCipher(params SymmetricAlgorithm[] algorithms)
    {
        // Cloning keeps the sort from reordering the caller's array, but the clone is shallow, so
        // the algorithm objects themselves get their Mode and Padding changed below.
        algorithms = (SymmetricAlgorithm[])algorithms.Clone();
        // Comparing y to x sorts by descending block size; Array.Sort is not stable, so algorithms
        // with equal block sizes may come out in either order, and that order decides which key
        // slice each receives.
        Array.Sort(
            algorithms,
            delegate(SymmetricAlgorithm x, SymmetricAlgorithm y) { return y.BlockSize.CompareTo(x.BlockSize); });
        this.algorithms = algorithms;
        int totalKeySize = 0;
        foreach (SymmetricAlgorithm symmetricAlgorithm in algorithms)
        {
            totalKeySize += symmetricAlgorithm.KeySize;
            symmetricAlgorithm.Mode = CipherMode.ECB;
            symmetricAlgorithm.Padding = PaddingMode.None;
        }

        // The advertised block size is the smallest one, the unit the transform processes, while
        // the IV has to match the largest, which GetBlockSize reports.
        this.BlockSizeValue = algorithms[algorithms.Length - 1].BlockSize;
        this.LegalBlockSizesValue = new KeySizes[1]
        {
                new KeySizes(this.BlockSizeValue, this.BlockSizeValue, 0)
        };
        // The key is the concatenation of every algorithm's key, e.g. 256-bit and 128-bit parts
        // give a single legal size of 384 bits.
        this.KeySizeValue = totalKeySize;
        this.LegalKeySizesValue = new KeySizes[1]
        {
                new KeySizes(totalKeySize, totalKeySize, 0)
        };

        this.largestBlockSize = algorithms[0].BlockSize;
        this.Mode = CipherMode.ECB;
        this.Padding = PaddingMode.None;
    }

    public int GetBlockSize()
    {
        return this.largestBlockSize;
    }

    public override byte[] IV
    {
        get
        {
            return base.IV;
        }
        set
        {
            this.IVValue = (byte[])value.Clone();
        }
    }

    public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
    {
        return this.CreateTransform(rgbKey, rgbIV, false);
    }

    public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
    {
        return this.CreateTransform(rgbKey, rgbIV, true);
    }

    private ICryptoTransform CreateTransform(byte[] key, byte[] iv, bool encrypting)
    {
        // With key sizes summing to 384 bits only a 48-byte key passes; the IV must be
        // GetBlockSize()/8 bytes, e.g. 16 for a 128-bit largest block.
        if (key.Length * 8 != this.KeySize)
        {
            throw new ArgumentException(StringLookup.GetString(-2064160956), StringLookup.GetString(-2064160980));
        }

        if (iv.Length * 8 != this.GetBlockSize())
        {
            throw new ArgumentException(StringLookup.GetString(-2064160985), StringLookup.GetString(-2064161010));
        }

        return new CascadeCipher.CascadeTransform(this.algorithms, key, iv, encrypting);
    }

    public override void GenerateIV()
    {
        // Neither the IV nor the key can be generated here, so callers must pass both to
        // CreateEncryptor or CreateDecryptor.
        throw new NotSupportedException();
    }

    public override void GenerateKey()
    {
        throw new NotSupportedException();
    }

    private sealed class CascadeTransform
        : ICryptoTransform, IDisposable
    {
        private readonly byte[] key;
        private readonly byte[] iv;
        private readonly SymmetricAlgorithm[] algorithms;
        private ICryptoTransform[] transforms;
        private readonly bool encrypting;
        private readonly int blockSize;

        public CascadeTransform(SymmetricAlgorithm[] algorithms, byte[] key, byte[] iv, bool encrypting)
        {
            // Key and IV are kept by reference, and the key is read only when the sub-transforms
            // are first built, so changing the caller's array before first use changes the key.
            this.key = key;
            this.iv = iv;
            this.algorithms = algorithms;
            this.encrypting = encrypting;
            this.blockSize = algorithms[algorithms.Length - 1].BlockSize / 8;
        }

        public int InputBlockSize { get { return this.blockSize; } }
        public int OutputBlockSize { get { return this.blockSize; } }
        public bool CanTransformMultipleBlocks { get { return true; } }
        /// <summary>
        /// Chaining restarts from the IV on every TransformBlock call, so calls are independent,
        /// but data split across two calls encrypts differently from one call.
        /// </summary>
        public bool CanReuseTransform { get { return true; } }

        public void Dispose()
        {
            if (this.transforms != null)
            {
                foreach (ICryptoTransform cryptoTransform in this.transforms)
                {
                    if (cryptoTransform != null)
                        cryptoTransform.Dispose();
                }

                this.transforms = null;
            }
        }

        private void EnsureTransforms()
        {
            SymmetricAlgorithm[] cascade = this.algorithms;
            int count = cascade.Length;
            // Built once on first use; after Dispose nulls the array, the next call builds them
            // again.
            if (this.transforms == null)
            {
                ICryptoTransform[] created = new ICryptoTransform[count];
                int keyOffset = 0;
                for (int index = 0; index < count; ++index)
                {
                    SymmetricAlgorithm algorithm = cascade[index];
                    int keyLength = algorithm.KeySize / 8;
                    byte[] partKey = new byte[keyLength];
                    // Each algorithm takes the next KeySize/8 bytes of the combined key in sorted
                    // order, e.g. 32 bytes from offset 0, then 16 bytes from offset 32.
                    Buffer.BlockCopy(this.key, keyOffset, partKey, 0, keyLength);
                    keyOffset += keyLength;
                    // A zero IV is passed because the sub-transforms run in ECB, which does not
                    // use one; chaining is done by this class.
                    byte[] zeroIv = new byte[algorithm.BlockSize / 8];
                    ICryptoTransform cryptoTransform = !this.encrypting ? algorithm.CreateDecryptor(partKey, zeroIv) : algorithm.CreateEncryptor(partKey, zeroIv);
                    created[index] = cryptoTransform;
                }
                this.transforms = created;
            }
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            byte[] output = new byte[inputCount];
            this.TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
            return output;
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // Input is copied to the output and then transformed in place there, so outputBuffer
            // must hold inputCount bytes from outputOffset.
            Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
            this.EnsureTransforms();
            if (this.encrypting)
                this.EncryptChained(outputBuffer, outputOffset, inputCount);
            else
                this.DecryptChained(outputBuffer, outputOffset, inputCount);
            return inputCount;
        }

        private void EncryptChained(byte[] buffer, int offset, int count)
        {
            // Working copy of the IV, sized to the largest block; smaller-block algorithms use
            // only its leading bytes.
            byte[] chain = new byte[this.iv.Length];
            Buffer.BlockCopy(this.iv, 0, chain, 0, chain.Length);
            int processed = 0;
            foreach (ICryptoTransform cryptoTransform in this.transforms)
            {
                int inputBlockSize = cryptoTransform.InputBlockSize;
                // The mask rounds the remaining count down to whole blocks, which needs a
                // power-of-two block size; with 16- and 8-byte blocks and count 44, the first pass
                // covers 32 bytes, the second 8, and the last 4 stay as copied input.
                int length = (count - processed) & ~(inputBlockSize - 1);
                int end = processed + length;
                for (int position = processed; position < end; position += inputBlockSize)
                {
                    int index = position + offset;
                    // The previous ciphertext block, or the IV, is XOR-ed in before encrypting,
                    // and the new ciphertext becomes the next chain value.
                    CascadeCipher.CascadeTransform.XorInto(buffer, index, chain, 0, inputBlockSize);
                    cryptoTransform.TransformBlock(buffer, index, inputBlockSize, buffer, index);
                    Buffer.BlockCopy(buffer, index, chain, 0, inputBlockSize);
                }
                processed = end;
                // Stops once all bytes are covered; otherwise the next algorithm continues from
                // end with the same chain.
                if (end == count)
                    break;
            }
        }

        private void DecryptChained(byte[] buffer, int offset, int count)
        {
            byte[] chain = new byte[this.iv.Length];
            Buffer.BlockCopy(this.iv, 0, chain, 0, chain.Length);
            byte[] saved = new byte[chain.Length];
            int processed = 0;
            foreach (ICryptoTransform cryptoTransform in this.transforms)
            {
                int inputBlockSize = cryptoTransform.InputBlockSize;
                int length = (count - processed) & ~(inputBlockSize - 1);
                int end = processed + length;
                for (int position = processed; position < end; position += inputBlockSize)
                {
                    int index = position + offset;
                    // The ciphertext block is saved before the in-place decrypt overwrites it,
                    // because it is the chain value for the next block.
                    Buffer.BlockCopy(buffer, index, saved, 0, inputBlockSize);
                    cryptoTransform.TransformBlock(buffer, index, inputBlockSize, buffer, index);
                    // XOR with the previous ciphertext, or the IV, after decrypting gives back the
                    // plaintext.
                    CascadeCipher.CascadeTransform.XorInto(buffer, index, chain, 0, inputBlockSize);
                    Buffer.BlockCopy(saved, 0, chain, 0, inputBlockSize);
                }
                processed = end;
                if (end == count)
                    break;
            }
        }

        private static void XorInto(byte[] target, int targetOffset, byte[] source, int sourceOffset, int count)
        {
            for (int index = 0; index < count; ++index)
                target[targetOffset + index] ^= source[sourceOffset + index];
        }
    }
}
