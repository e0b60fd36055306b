using System.Runtime.CompilerServices;

/// <summary>
/// Plain holder of page number, data, stamp and length; GetPosition returns the stamp.
/// </summary>
sealed class PageRecord : IImageMetrics
{
	private int pageNumber;

	private byte[] pageData;

	private long pageStamp;

	private int pageLength;

	public PageRecord()
	{
	}

	[SpecialName]
	public int GetPageNumber()
	{
		return pageNumber;
	}

	public void SetPageNumber(int value)
	{
		pageNumber = value;
	}

	[SpecialName]
	public byte[] GetBuffer()
	{
		return pageData;
	}

	public void SetPageData(byte[] value)
	{
		pageData = value;
	}

	[SpecialName]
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
