/*
 * Wraps an ICryptoTransform behind CryptoTransformBase and forwards every member to it unchanged.
 * Dispose disposes the wrapped transform, so the adapter owns it, and the transform must not be
 * used after the adapter is disposed.
 */
using System.Security.Cryptography;

sealed class TransformAdapter : CryptoTransformBase
{
	private ICryptoTransform transform;

	public TransformAdapter(ICryptoTransform transform)
	{
		this.transform = transform;
	}

	public override void Dispose()
	{
		transform.Dispose();
	}

	public override bool CanReuseTransform()
	{
		return transform.CanReuseTransform;
	}

	public override int InputBlockSize()
	{
		return transform.InputBlockSize;
	}

	public override int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
	{
		return transform.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
	}

	public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
	{
		return transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
	}
}
