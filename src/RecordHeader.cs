/// <summary>
/// Tag of kind 3 carrying an offset and a size, both stored exactly as given without checks.
/// </summary>
sealed class RecordHeader : TypeTag
{
	private int offset;

	private int size;

	public RecordHeader()
	{
	}

	public int GetOffset()
	{
		return offset;
	}

	public void SetOffset(int offset)
	{
		this.offset = offset;
	}

	public int GetSize()
	{
		return size;
	}

	public void SetSize(int size)
	{
		this.size = size;
	}

	public override byte GetKind()
	{
		return 3;
	}
}
