namespace Library
{
    /// <summary>
    /// 文档对象接口（Excel 工作簿、Word 文档）
    /// </summary>
    public interface IDocument
    {
    }
}
