/// <summary>
/// Descriptor that holds a kind, a name and a flag, and reports kind byte 1.
/// </summary>
internal sealed class MemberDescriptor
    : TypeTag
{
    private SignatureElement kind;
    private string name;
    private bool flag;

    public MemberDescriptor()
    {
    }

    public SignatureElement GetKind2()
    {
        return this.kind;
    }

    public void SetKind(SignatureElement kind)
    {
        this.kind = kind;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    public bool GetFlag()
    {
        return this.flag;
    }

    public void SetFlag(bool flag)
    {
        this.flag = flag;
    }

    public override byte GetKind()
    {
        return (byte)1;
    }
}
