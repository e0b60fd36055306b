using System;

/// <summary>
/// Reference to a field on a target object; type code 18.
/// </summary>
sealed class FieldReference : OpaqueValue
{
	private object target;

	private System.Reflection.FieldInfo field;

	private OpaqueValue inner;

	public FieldReference(System.Reflection.FieldInfo Field, object Target) : this()
	{
		SetField(Field);
		SetTarget(Target);
	}

	public FieldReference(System.Reflection.FieldInfo Field, object Target, OpaqueValue setter) : this(Field, Target)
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

	/// <summary>
	/// Only another field reference (code 18) is accepted; inner is not copied here, unlike Clone.
	/// </summary>
	public override ValueWrapper ConvertFrom(ValueWrapper e)
	{
		SetValueType(e.GetValueType());
		bool flag = e.GetTypeCode() != 18;
		if (flag)
		{
			throw new ArgumentOutOfRangeException();
		}
		FieldReference v = (FieldReference)e;
		SetTarget(v.GetTarget());
		SetField(v.GetField());
		return this;
	}

	public override ValueWrapper Clone()
	{
		FieldReference v = new FieldReference();
		v.SetTarget(GetTarget());
		v.SetField(GetField());
		v.SetInner(GetInner());
		v.SetValueType(GetValueType());
		return v;
	}
}
