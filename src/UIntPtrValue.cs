/*
 * Holds a native-sized unsigned integer under type code 20, in the same pattern as UInt64Value but
 * accepting fewer source codes. SetBoxedValue and ConvertFrom both store a value, and ConvertFrom
 * takes the source's value type first.
 */
using System;

internal sealed class UIntPtrValue
    : ValueWrapper
{
    private nuint value;

    public UIntPtrValue()
        : base(20)
    {
    }

    public nuint GetUIntPtr()
    {
        return this.value;
    }

    public void SetUIntPtr(nuint value)
    {
        this.value = value;
    }

    public override ValueWrapper Clone()
    {
        UIntPtrValue copy = new UIntPtrValue();
        copy.SetUIntPtr(this.value);
        copy.SetValueType(this.GetValueType());
        return copy;
    }

    public override object GetBoxedValue()
    {
        return this.GetUIntPtr();
    }

    public override void SetBoxedValue(object value)
    {
        // This is an unboxing cast, so it succeeds only when the boxed object is a nuint; any
        // other boxed type, even ulong, throws InvalidCastException.
        this.SetUIntPtr((nuint)value);
    }

    public override ValueWrapper ConvertFrom(ValueWrapper source)
    {
        this.SetValueType(source.GetValueType());

        // Unlike UInt64Value there are no cases for codes 0, 15, 17 or 26, so those sources reach
        // the default and throw.
        switch (source.GetTypeCode())
        {
            case 1:
                // A negative int is sign-extended to ulong first, e.g. -1 becomes
                // 0xFFFFFFFFFFFFFFFF before the native-size conversion.
                this.SetUIntPtr((UIntPtr)(ulong)((IntValue)source).GetInt32());
                break;
            case 3:
                this.SetUIntPtr((UIntPtr)((UIntValue)source).GetUInt32());
                break;
            case 7:
                // Again an unboxing cast: the stored object must itself be a boxed nuint.
                this.SetUIntPtr((nuint)((ObjectValue)source).GetObject());
                break;
            case 8:
                this.SetUIntPtr((UIntPtr)(ulong)((DoubleValue)source).GetDouble());
                break;
            case 12:
                this.SetUIntPtr((UIntPtr)(uint)((ByteItem)source).GetByteValue());
                break;
            case 13:
                this.SetUIntPtr((UIntPtr)(ulong)((LongValue)source).ReadValue());
                break;
            case 14:
                this.SetUIntPtr((UIntPtr)((UInt64Value)source).GetUInt64());
                break;
            case 16:
                this.SetUIntPtr((UIntPtr)(uint)((UInt16Value)source).GetValue());
                break;
            case 19:
                this.SetUIntPtr(new UIntPtr(Convert.ToUInt64((object)((EnumValue)source).GetValue())));
                break;
            case 20:
                this.SetUIntPtr(((UIntPtrValue)source).GetUIntPtr());
                break;
            case 22:
                this.SetUIntPtr((UIntPtr)(ulong)((SingleValue)source).GetSingle());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
