/*
 * Holds a single long under type code 13 and converts other wrappers or boxed values into it.
 * Explicit casts truncate or wrap, and only the paths through Convert.ToInt64 check the range.
 */
using System;

sealed class LongValue : ValueWrapper
{
	private long value;

	public LongValue() : base(13)
	{
	}

	public LongValue(long value) : this()
	{
		this.value = value;
	}

	public long ReadValue()
	{
		return value;
	}

	public void WriteValue(long value)
	{
		this.value = value;
	}

	public override object GetBoxedValue()
	{
		return ReadValue();
	}

	public override void SetBoxedValue(object value)
	{
		// ulong, float and double use explicit casts: in the default unchecked context,
		// ulong.MaxValue becomes -1, and 3.9 becomes 3. Any other value goes through
		// Convert.ToInt64, which throws OverflowException when out of range and gives 0 for null.
		if (value is ulong)
		{
			WriteValue((long)(ulong)value);
			return;
		}
		if (value is float)
		{
			WriteValue((long)(float)value);
			return;
		}
		if (value is double)
		{
			WriteValue((long)(double)value);
			return;
		}
		WriteValue(Convert.ToInt64(value));
	}

	public override ValueWrapper Clone()
	{
		LongValue t = new LongValue();
		t.WriteValue(value);
		t.SetValueType(GetValueType());
		return t;
	}

	public override ValueWrapper ConvertFrom(ValueWrapper other)
	{
		// The value type is taken from the source before the switch, so it changes even when the
		// code then throws.
		SetValueType(other.GetValueType());
		// Each supported type code casts the source to its wrapper class and widens its value;
		// codes with no numeric form, and any unknown code, throw ArgumentOutOfRangeException.
		switch (other.GetTypeCode())
		{
		case 0:
			WriteValue((((IntPtrItem)other).GetNativeValue()).ToInt64());
			break;
		case 1:
			WriteValue(((IntValue)other).GetInt32());
			break;
		case 2:
			throw new ArgumentOutOfRangeException();
		case 3:
			WriteValue(((UIntValue)other).GetUInt32());
			break;
		case 4:
			throw new ArgumentOutOfRangeException();
		case 5:
			throw new ArgumentOutOfRangeException();
		case 6:
			throw new ArgumentOutOfRangeException();
		case 7:
			WriteValue(Convert.ToInt64(((ObjectValue)other).GetObject()));
			break;
		case 8:
			WriteValue((long)((DoubleValue)other).GetDouble());
			break;
		case 9:
			throw new ArgumentOutOfRangeException();
		case 10:
			throw new ArgumentOutOfRangeException();
		case 11:
			throw new ArgumentOutOfRangeException();
		case 12:
			WriteValue(((ByteItem)other).GetByteValue());
			break;
		case 13:
			WriteValue(((LongValue)other).ReadValue());
			break;
		case 14:
			WriteValue((long)((UInt64Value)other).GetUInt64());
			break;
		case 15:
			// A boolean becomes 1 or 0.
			WriteValue(Convert.ToUInt32(((BooleanValue)other).GetFlag()));
			break;
		case 16:
			WriteValue(((UInt16Value)other).GetValue());
			break;
		case 17:
			WriteValue(((SByteValue)other).GetValue());
			break;
		case 18:
			throw new ArgumentOutOfRangeException();
		case 19:
			WriteValue(Convert.ToInt64(((EnumValue)other).GetValue()));
			break;
		case 20:
			// Goes through ulong, so pointer values above long.MaxValue wrap to negative numbers.
			WriteValue((long)(ulong)((UIntPtrValue)other).GetUIntPtr());
			break;
		case 21:
			throw new ArgumentOutOfRangeException();
		case 22:
			WriteValue((long)((SingleValue)other).GetSingle());
			break;
		case 23:
			throw new ArgumentOutOfRangeException();
		case 24:
			throw new ArgumentOutOfRangeException();
		case 25:
			throw new ArgumentOutOfRangeException();
		case 26:
			WriteValue(((Int16Value)other).GetValue());
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
		return this;
	}
}
