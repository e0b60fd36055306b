/*
 * Defines an abstract block transform whose subclasses supply the core operations, while this base
 * turns the array-returning cores into whole-array and write-into-buffer variants. The Into
 * methods copy a core result into the caller's array and return its byte count, and FinalBlockInto
 * runs a transform step and then a finish step so both results land back to back.
 */
using System;

internal abstract class BlockTransform
    : IBlockTransform
{
    /// <summary>
    /// Single zero-length array shared by every subclass.
    /// </summary>
    protected static readonly byte[] EmptyBytes = new byte[0];

    public abstract string GetName();

    public abstract void Initialize(bool forEncryption, CipherParameters parameters);

    public abstract int GetBlockCount();

    public abstract int GetOutputSize(int length);

    public abstract int GetInputSize(int length);

    public abstract byte[] TransformCore(byte[] input, int offset, int length);

    public abstract byte[] FinishCore();

    public abstract byte[] FinalCore(byte[] input, int offset, int length);

    public abstract void Reset();

    public virtual byte[] TransformAll(byte[] input)
    {
        return this.TransformCore(input, 0, input.Length);
    }

    public virtual int TransformInto(byte[] input, byte[] output, int outputOffset)
    {
        return this.TransformBlockInto(input, 0, input.Length, output, outputOffset);
    }

    public virtual int TransformBlockInto(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
    {
        byte[] result = this.TransformCore(input, inputOffset, length);
        // A null core result means nothing was produced, so 0 is reported and the output array is
        // left untouched.
        if (result == null)
            return 0;
        // The bounds check runs only after TransformCore has consumed the input; e.g. offset 10
        // with an 8-byte result and a 16-byte output gives 18 > 16 and throws.
        if (outputOffset + result.Length > output.Length)
            throw new ProcessingException(StringLookup.GetString(-2064158237));
        result.CopyTo(output, outputOffset);
        return result.Length;
    }

    public virtual byte[] FinalAll(byte[] input)
    {
        return this.FinalCore(input, 0, input.Length);
    }

    public virtual int FinishInto(byte[] output, int outputOffset)
    {
        byte[] result = this.FinishCore();
        if (outputOffset + result.Length > output.Length)
            throw new ProcessingException(StringLookup.GetString(-2064158237));
        result.CopyTo(output, outputOffset);
        return result.Length;
    }

    public virtual int FinalInto(byte[] input, byte[] output, int outputOffset)
    {
        return this.FinalBlockInto(input, 0, input.Length, output, outputOffset);
    }

    public virtual int FinalBlockInto(byte[] input, int inputOffset, int length, byte[] output, int outputOffset)
    {
        int written = this.TransformBlockInto(input, inputOffset, length, output, outputOffset);
        // The finish bytes are written right after the transformed bytes, e.g. 16 transformed
        // bytes at offset 4 put them at 20, and the sum of both counts is returned.
        int total = written + this.FinishInto(output, outputOffset + written);
        return total;
    }
}
