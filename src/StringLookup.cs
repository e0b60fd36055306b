/// <summary>
/// The protector's table of hidden strings. The table is not part of this build: every lookup
/// answers a visible placeholder naming the id, and nothing is decoded.
/// </summary>
public static class StringLookup
{
    public static string cdw(int id) => GetString(id);

    public static string GetString(int id) => "[StringLookup " + id + "]";
}
