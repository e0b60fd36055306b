/// <summary>
/// Wraps an arbitrary object reference under type code 7, and the boxed get and set pass it through
/// unchanged. ConvertFrom takes the source's value type and boxed value without conversion, and
/// Clone puts the same reference and value type into a new wrapper, so both share one object.
/// </summary>
internal sealed class ObjectValue
    : ValueWrapper
{
    private object value;

    public ObjectValue()
        : base(7)
    {
    }

    public object GetObject()
    {
        return this.value;
    }

    public void SetObject(object value)
    {
        this.value = value;
    }

    public override object GetBoxedValue()
    {
        return this.GetObject();
    }

    public override void SetBoxedValue(object value)
    {
        this.SetObject(value);
    }

    public override ValueWrapper ConvertFrom(ValueWrapper source)
    {
        this.SetValueType(source.GetValueType());
        this.SetObject(source.GetBoxedValue());
        return this;
    }

    public override ValueWrapper Clone()
    {
        ObjectValue copy = new ObjectValue();
        copy.SetObject(this.value);
        copy.SetValueType(this.GetValueType());
        return copy;
    }
}
