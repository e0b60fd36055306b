/*
 * Holds one bool under type code 15. It exposes the bool directly and boxed, and builds its value
 * from other wrappers by switching on their type code.
 */
using System;

internal sealed class BooleanValue : ValueWrapper
{
  private bool value;

	public BooleanValue() : base(15)
	{
	}

	public bool GetFlag()
	{
		return value;
	}

	public void SetFlag(bool flag)
	{
		value = flag;
	}

	public override object GetBoxedValue()
	{
		return GetFlag();
	}

	public override void SetBoxedValue(object obj)
	{
		SetFlag(Convert.ToBoolean(obj));
	}

	/// <summary>
	/// Copies the source's value type first, then reads the source through its concrete wrapper
	/// class. Numeric sources become true when nonzero: an IntValue of 0 gives false, and -3 gives
	/// true.
	/// </summary>
	public override ValueWrapper ConvertFrom(ValueWrapper other)
	{
		SetValueType(other.GetValueType());
		int typeCode = other.GetTypeCode();
		switch (typeCode)
		{
		case 0:
			SetFlag(Convert.ToBoolean((object)((IntPtrItem)other).GetNativeValue()));
			break;
		case 1:
			SetFlag(Convert.ToBoolean(((IntValue)other).GetInt32()));
			break;
		// These codes keep the current flag but still take the source's value type.
		case 2:
		case 4:
		case 5:
		case 6:
		case 8:
		case 9:
		case 10:
		case 11:
		case 18:
			break;
		case 3:
			SetFlag(Convert.ToBoolean(((UIntValue)other).GetUInt32()));
			break;
		case 7:
			SetFlag(Convert.ToBoolean(((ObjectValue)other).GetObject()));
			break;
		case 12:
			SetFlag(Convert.ToBoolean(((ByteItem)other).GetByteValue()));
			break;
		case 13:
			SetFlag(Convert.ToBoolean(((LongValue)other).ReadValue()));
			break;
		case 14:
			SetFlag(Convert.ToBoolean(((UInt64Value)other).GetUInt64()));
			break;
		case 15:
			SetFlag(((BooleanValue)other).GetFlag());
			break;
		case 16:
			SetFlag(Convert.ToBoolean(((UInt16Value)other).GetValue()));
			break;
		case 17:
			SetFlag(Convert.ToBoolean(((SByteValue)other).GetValue()));
			break;
		case 19:
			SetFlag(Convert.ToBoolean((object)((EnumValue)other).GetValue()));
			break;
		case 20:
			SetFlag(Convert.ToBoolean((object)((UIntPtrValue)other).GetUIntPtr()));
			break;
		case 26:
			SetFlag(Convert.ToBoolean(((Int16Value)other).GetValue()));
			break;
		// Any unlisted code, such as 21, throws.
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}

	/// <summary>
	/// Returns a separate wrapper with the same flag and value type.
	/// </summary>
	public override ValueWrapper Clone()
	{
		BooleanValue copy = new BooleanValue();
		copy.SetFlag(value);
		copy.SetValueType(GetValueType());
		return copy;
	}
}
