/// <summary>
/// Pairs an int number with a read-only byte flag. Equality, ==, != and the hash all use the number
/// only, so keys that differ just in their flag are equal and land on the same dictionary entry.
/// ToString also prints only the number, for example 42.
/// </summary>
internal struct IndexedKey
{
	private int number;

	private readonly byte flag;

	public IndexedKey(int value, byte flag) : this()
	{
		SetNumber(value);
		this.flag = flag;
	}

	[Marker]
	public int GetNumber()
	{
		return number;
	}

	public void SetNumber(int value)
	{
		number = value;
	}

	[Marker]
	public byte GetFlag()
	{
		return flag;
	}

	public override bool Equals(object obj)
	{
		if (obj is IndexedKey)
		{
			IndexedKey l = (IndexedKey)obj;
			return IsEqualTo(l);
		}
		return false;
	}

	public bool IsEqualTo(IndexedKey x)
	{
		return x.GetNumber() == GetNumber();
	}

	public static bool operator ==(IndexedKey x, IndexedKey y)
	{
		return x.IsEqualTo(y);
	}

	public static bool operator !=(IndexedKey x, IndexedKey y)
	{
		return !(x == y);
	}

	public override int GetHashCode()
	{
		int num = GetNumber();
		return num.GetHashCode();
	}

	public override string ToString()
	{
		int num = GetNumber();
		return num.ToString();
	}
}
