using System;

/// <summary>
/// Base for values without a plain object form; GetBoxedValue and SetBoxedValue always throw.
/// </summary>
internal abstract class OpaqueValue : ValueWrapper
{
	public OpaqueValue(int typeCode) : base(typeCode)
	{
	}

	public override object GetBoxedValue()
	{
		throw new InvalidOperationException();
	}

	public override void SetBoxedValue(object value)
	{
		throw new InvalidOperationException();
	}
}
