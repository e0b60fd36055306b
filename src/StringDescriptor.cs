/// <summary>
/// TypeTag that stores one text string, null until set, and always reports kind 4.
/// </summary>
internal sealed class StringDescriptor
    : TypeTag
{
    private string text;

    public StringDescriptor()
    {
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string text)
    {
        this.text = text;
    }

    public override byte GetKind()
    {
        return 4;
    }
}
