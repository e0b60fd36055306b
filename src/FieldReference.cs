/*
 * Wraps a reflected field, the object it belongs to and an optional inner value, under type code
 * 18. Clone copies all three plus the value type. ConvertFrom copies only the target and field
 * from another code-18 wrapper and keeps this instance's inner value.
 */
using System;

sealed class FieldReference : OpaqueValue
{
	private object target;

	private System.Reflection.FieldInfo field;

	private OpaqueValue inner;

	public FieldReference(System.Reflection.FieldInfo field, object target) : this()
	{
		SetField(field);
		SetTarget(target);
	}

	public FieldReference(System.Reflection.FieldInfo field, object target, OpaqueValue setter) : this(field, target)
	{
		SetInner(setter);
	}

	private FieldReference() : base(18)
	{
	}

	public object GetTarget()
	{
		return target;
	}

	private void SetTarget(object value)
	{
		target = value;
	}

	public System.Reflection.FieldInfo GetField()
	{
		return field;
	}

	private void SetField(System.Reflection.FieldInfo value)
	{
		field = value;
	}

	public OpaqueValue GetInner()
	{
		return inner;
	}

	private void SetInner(OpaqueValue value)
	{
		inner = value;
	}

	public override ValueWrapper ConvertFrom(ValueWrapper source)
	{
		SetValueType(source.GetValueType());
		if (source.GetTypeCode() != 18)
		{
			throw new ArgumentOutOfRangeException();
		}
		// The type-code check above guards this cast, so any other code throws
		// ArgumentOutOfRangeException instead of InvalidCastException.
		FieldReference reference = (FieldReference)source;
		SetTarget(reference.GetTarget());
		SetField(reference.GetField());
		return this;
	}

	public override ValueWrapper Clone()
	{
		FieldReference copy = new FieldReference();
		copy.SetTarget(GetTarget());
		copy.SetField(GetField());
		copy.SetInner(GetInner());
		copy.SetValueType(GetValueType());
		return copy;
	}
}
