using System;

/// <summary>
/// Wrapper for a native unsigned pointer-sized value, with type code 20.
/// </summary>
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

    public override object GetValue5()
    {
        return (object)this.GetUIntPtr();
    }

    public override void SetValue3(object value)
    {
        // This is an unboxing cast, so it throws unless the object is a boxed nuint.
        this.SetUIntPtr((nuint)value);
    }

    public override ValueWrapper ConvertFrom(ValueWrapper source)
    {
        // The source's value type is copied before conversion, even when the switch later throws.
        this.SetValueType(source.GetValueType());

        switch (source.GetTypeCode())
        {
            case 1:
                // Signed and floating sources are converted through ulong unchecked, so negative
                // values wrap. For example, -1 becomes all ones.
                this.SetUIntPtr((UIntPtr)(ulong)((IntValue)(object)source).GetValue2());
                break;
            case 3:
                this.SetUIntPtr((UIntPtr)((UIntValue)(object)source).GetValue3());
                break;
            case 7:
                this.SetUIntPtr((nuint)((ObjectValue)(object)source).GetObject());
                break;
            case 8:
                this.SetUIntPtr((UIntPtr)(ulong)((DoubleValue)(object)source).GetDouble());
                break;
            case 12:
                this.SetUIntPtr((UIntPtr)(uint)((ByteItem)(object)source).GetByteValue());
                break;
            case 13:
                this.SetUIntPtr((UIntPtr)(ulong)((LongValue)(object)source).ReadValue());
                break;
            case 14:
                this.SetUIntPtr((UIntPtr)((UInt64Value)(object)source).GetUInt64());
                break;
            case 16:
                this.SetUIntPtr((UIntPtr)(uint)((BoolValue)(object)source).GetValue());
                break;
            case 19:
                this.SetUIntPtr(new UIntPtr(Convert.ToUInt64((object)((ConvertibleNode)(object)source).GetValue())));
                break;
            case 20:
                this.SetUIntPtr(((UIntPtrValue)(object)source).GetUIntPtr());
                break;
            case 22:
                this.SetUIntPtr((UIntPtr)(ulong)((SingleValue)(object)source).GetValue4());
                break;
            // Codes with no case here, such as 0, 15 and 17, throw ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException();
        }

        return (ValueWrapper)this;
    }
}
