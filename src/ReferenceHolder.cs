/// <summary>
/// Holds one public EncodedContainer field, null until a caller assigns it.
/// </summary>
internal sealed class ReferenceHolder
{
    public EncodedContainer reference;

    public ReferenceHolder()
    {
    }
}
