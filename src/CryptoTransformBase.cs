/*
 * Abstract block-transform contract that exposes the ICryptoTransform members as methods; Dispose
 * does nothing unless a subclass overrides it.
 */
using System;

abstract class CryptoTransformBase : IDisposable
{
	public abstract bool CanReuseTransform();

	public abstract int InputBlockSize();

	public abstract int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);

	public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);

	protected CryptoTransformBase()
	{
	}

	public virtual void Dispose()
	{
	}
}
