using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Base for values without a plain object form; GetValue5 and SetValue3 always throw.
/// </summary>
internal abstract class OpaqueValue : ValueWrapper
{
	public OpaqueValue(int Target) : base(Target)
	{
	}

	[SpecialName]
	public override object GetValue5()
	{
		throw new InvalidOperationException();
	}

	[SpecialName]
	public override void SetValue3(object value)
	{
		throw new InvalidOperationException();
	}
}
