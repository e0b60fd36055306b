/*
 * Wraps a CipherEngine that is initialized once in the constructor for one direction and key, and
 * caches its input and output block sizes. TransformWithRandom passes the input through
 * ConvertInput, ProcessBlock and ConvertOutput in that order, writing at outputOffset and
 * returning ConvertOutput's result.
 */
using System.Security.Cryptography;

internal sealed class CipherAdapter
    : IRandomBlockTransform
{
    private CipherEngine engine;
    private readonly int inputBlockSize;
    private readonly int outputBlockSize;

    public CipherAdapter(bool forEncryption, IKeySource key)
    {
        this.engine = new CipherEngine();
        this.engine.Init(forEncryption, key);
        this.inputBlockSize = this.engine.GetInputBlockSize();
        this.outputBlockSize = this.engine.GetOutputBlockSize();
    }

    public int GetBlockSize()
    {
        return this.inputBlockSize;
    }

    public int GetIvSize()
    {
        return this.outputBlockSize;
    }

    public int TransformWithRandom(byte[] input, int inputOffset, int length, byte[] output, int outputOffset, RandomNumberGenerator random)
    {
        return this.engine.ConvertOutput(this.engine.ProcessBlock(this.engine.ConvertInput(input, inputOffset, length)), output, outputOffset);
    }
}
