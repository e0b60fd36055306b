/*
 * Holds a ulong under type code 14 and fills it from boxed objects or from other wrappers.
 * SetBoxedValue unboxes the common signed and floating types with casts and hands anything else to
 * Convert.ToUInt64, while ConvertFrom picks a cast by the source's type code and also copies its
 * value type.
 */
using System;

internal sealed class UInt64Value
    : ValueWrapper
{
    private ulong value;

    public UInt64Value()
        : base(14)
    {
    }

    public ulong GetUInt64()
    {
        return this.value;
    }

    public void SetUInt64(ulong value)
    {
        this.value = value;
    }

    public override object GetBoxedValue()
    {
        return this.GetUInt64();
    }

    public override void SetBoxedValue(object value)
    {
        // Unboxing must match the exact boxed type, hence one branch per type; in an unchecked
        // context these casts don't range-check, so a boxed int -1 becomes 18446744073709551615.
        // Types such as uint or string go to Convert.ToUInt64, which throws on negative or
        // unparsable input.
        if (value is short)
            this.SetUInt64((ulong)(short)value);
        else if (value is int)
            this.SetUInt64((ulong)(int)value);
        else if (value is long)
            this.SetUInt64((ulong)(long)value);
        else if (value is float)
            this.SetUInt64((ulong)(float)value);
        else if (value is double)
            this.SetUInt64((ulong)(double)value);
        else
            this.SetUInt64(Convert.ToUInt64(value));
    }

    public override ValueWrapper Clone()
    {
        UInt64Value copy = new UInt64Value();
        copy.SetUInt64(this.value);
        copy.SetValueType(this.GetValueType());
        return copy;
    }

    public override ValueWrapper ConvertFrom(ValueWrapper source)
    {
        // The value type is overwritten before the switch, so an unknown code still leaves it
        // changed when the exception is thrown.
        this.SetValueType(source.GetValueType());

        switch (source.GetTypeCode())
        {
            case 0:
                this.SetUInt64((ulong)(long)((IntPtrItem)source).GetNativeValue());
                break;
            case 1:
                this.SetUInt64((ulong)((IntValue)source).GetInt32());
                break;
            case 3:
                this.SetUInt64(((UIntValue)source).GetUInt32());
                break;
            case 7:
                // Convert.ToUInt64 turns a null object into 0.
                this.SetUInt64(Convert.ToUInt64(((ObjectValue)source).GetObject()));
                return this;
            case 8:
                this.SetUInt64((ulong)((DoubleValue)source).GetDouble());
                break;
            case 12:
                this.SetUInt64((uint)((ByteItem)source).GetByteValue());
                break;
            case 13:
                this.SetUInt64((ulong)((LongValue)source).ReadValue());
                break;
            case 14:
                this.SetUInt64(((UInt64Value)source).GetUInt64());
                break;
            case 15:
                // The flag becomes 0 or 1.
                this.SetUInt64((uint)Convert.ToByte(((BooleanValue)source).GetFlag()));
                break;
            case 16:
                this.SetUInt64((uint)((UInt16Value)source).GetValue());
                break;
            case 17:
                this.SetUInt64((ulong)((SByteValue)source).GetValue());
                break;
            case 19:
                this.SetUInt64(Convert.ToUInt64((object)((EnumValue)source).GetValue()));
                break;
            case 20:
                this.SetUInt64((ulong)(UIntPtr)((UIntPtrValue)source).GetUIntPtr());
                break;
            case 22:
                this.SetUInt64((ulong)((SingleValue)source).GetSingle());
                break;
            case 26:
                this.SetUInt64((ulong)((Int16Value)source).GetValue());
                break;
            // Codes with no case, e.g. 5 or 9, throw here.
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
