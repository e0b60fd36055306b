/*
 * Abstract base for the typed value wrappers: each subclass passes a fixed type code to the
 * constructor, such as 7 for ObjectValue, 14 for UInt64Value and 20 for UIntPtrValue, and the
 * ConvertFrom implementations switch on that code. Wrap is the factory: it maps a type through
 * TypeHelper to a code, creates the matching wrapper and stores the value through SetBoxedValue.
 */
using System;

internal abstract class ValueWrapper
{
    private readonly int typeCode;
    /// <summary>
    /// Optional Type kept beside the value; ConvertFrom and Clone carry it over, and Wrap sets it
    /// only for codes 5 and 7.
    /// </summary>
    private Type valueType;

    public abstract object GetBoxedValue();

    public abstract void SetBoxedValue(object value);

    public abstract ValueWrapper ConvertFrom(ValueWrapper source);

    public abstract ValueWrapper Clone();

    protected ValueWrapper(int typeCode)
    {
        this.typeCode = typeCode;
    }

    public int GetTypeCode()
    {
        return this.typeCode;
    }

    public Type GetValueType()
    {
        return this.valueType;
    }

    public void SetValueType(Type type)
    {
        this.valueType = type;
    }

    public static ValueWrapper Wrap(object value, Type type)
    {
        // An existing wrapper is returned as is, and the type argument is ignored.
        if (value is ValueWrapper)
            return (ValueWrapper)value;

        if (type == null)
        {
            // With neither a value nor a type there is nothing to classify, so an empty
            // ObjectValue with no value type comes back.
            if (value != null)
                type = value.GetType();
            else
                return new ObjectValue();
        }
        type = TypeHelper.UnwrapElement(type);
        int typeCode = TypeHelper.GetTypeCode(type);

        ValueWrapper wrapper;

        switch (typeCode)
        {
            case 0:
                wrapper = new IntPtrItem();
                break;
            case 1:
                wrapper = new IntValue();
                break;
            case 3:
                wrapper = new UIntValue();
                break;
            case 5:
                ObjectValue typedValue = new ObjectValue();
                typedValue.SetValueType(type);
                wrapper = typedValue;
                break;
            case 6:
                wrapper = new CustomValue();
                break;
            case 7:
                wrapper = new ObjectValue();
                // Records the runtime type unless it is exactly TypeHelper.ObjectType; a null
                // value leaves it unset.
                if (value != null && value.GetType() != TypeHelper.ObjectType)
                    wrapper.SetValueType(value.GetType());
                break;
            case 8:
                wrapper = new DoubleValue();
                break;
            case 9:
                wrapper = new ArrayValue();
                break;
            case 10:
                wrapper = new HandleValue();
                break;
            case 12:
                wrapper = new ByteItem();
                break;
            case 13:
                wrapper = new LongValue();
                break;
            case 14:
                wrapper = new UInt64Value();
                break;
            case 15:
                wrapper = new BooleanValue();
                break;
            case 16:
                wrapper = new UInt16Value();
                break;
            case 17:
                wrapper = new SByteValue();
                break;
            case 19:
                Enum enumValue;
                // Without a value, the enum default comes from Activator.CreateInstance, except
                // for a type nested in a declaring type with open generic parameters, where a
                // looked-up name is parsed instead; a given value is converted by Enum.ToObject.
                if (value == null)
                    enumValue = !type.IsNested || !type.DeclaringType.ContainsGenericParameters ? (Enum)Activator.CreateInstance(type) : (Enum)Enum.Parse(type, StringLookup.GetString(-2064161051));
                else
                    enumValue = (Enum)Enum.ToObject(type, value);
                // Enum and code-25 results return immediately, so the SetBoxedValue call below is
                // never applied to them.
                return new EnumValue(enumValue);
            case 20:
                wrapper = new UIntPtrValue();
                break;
            case 22:
                wrapper = new SingleValue();
                break;
            case 25:
                // A null value becomes a new default instance unless the type is
                // TypeHelper.VoidType, where null is kept; a value of another runtime type goes
                // through Convert.ChangeType, and if that throws the original value is kept.
                if (value == null)
                {
                    if (type != TypeHelper.VoidType)
                        value = Activator.CreateInstance(type);
                }
                else if (value.GetType() != type)
                {
                    try
                    {
                        value = Convert.ChangeType(value, type);
                    }
                    catch
                    {
                    }
                }
                return new ObjectItem(value);
            case 26:
                wrapper = new Int16Value();
                break;
            default:
                wrapper = new ObjectValue();
                break;
        }

        // A null value leaves the wrapper at its field defaults, e.g. a UInt64Value holding 0.
        if (value != null)
            wrapper.SetBoxedValue(value);
        return wrapper;
    }
}
