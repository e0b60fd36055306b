/// <summary>
/// Descriptor that holds a signature element, a name and a flag, and reports kind byte 1.
/// </summary>
internal sealed class MemberDescriptor
    : TypeTag
{
    private SignatureElement signature;
    private string name;
    private bool flag;

    public MemberDescriptor()
    {
    }

    public SignatureElement GetSignature()
    {
        return this.signature;
    }

    public void SetSignature(SignatureElement signature)
    {
        this.signature = signature;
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
        return 1;
    }
}
