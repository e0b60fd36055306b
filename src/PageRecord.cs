/// <summary>
/// Plain mutable holder for a page number, its byte buffer, a stamp returned by GetPosition, and a
/// length. Setters store values without checks, and GetBuffer returns the same array that was set.
/// </summary>
sealed class PageRecord : IPageRecord
{
	private int pageNumber;

	private byte[] pageData;

	private long pageStamp;

	private int pageLength;

	public PageRecord()
	{
	}

	public int GetPageNumber()
	{
		return pageNumber;
	}

	public void SetPageNumber(int value)
	{
		pageNumber = value;
	}

	public byte[] GetBuffer()
	{
		return pageData;
	}

	public void SetPageData(byte[] value)
	{
		pageData = value;
	}

	public long GetPosition()
	{
		return pageStamp;
	}

	public void SetPageStamp(long value)
	{
		pageStamp = value;
	}

	public int GetPageLength()
	{
		return pageLength;
	}

	public void SetPageLength(int value)
	{
		pageLength = value;
	}
}
