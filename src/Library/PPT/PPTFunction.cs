namespace Library.PPT
{
    /// <summary>
    /// PowerPoint（PPT）功能类
    /// 提供PPT相关的工具函数
    /// </summary>
    internal static class PPTFunction
    {
        /// <summary>
        /// 将RGB颜色值转换为OLE颜色值
        /// </summary>
        /// <param name="red">红色分量（0-255）</param>
        /// <param name="green">绿色分量（0-255）</param>
        /// <param name="blue">蓝色分量（0-255）</param>
        /// <returns>OLE颜色值</returns>
        internal static int RGB(int red, int green, int blue)
        {
            return System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(red, green, blue));
        }

        /// <summary>
        /// 处理本地URL
        /// </summary>
        /// <param name="path">本地文件路径</param>
        /// <returns>处理后的URL字符串</returns>
        internal static string GetLocalUrl(string path)
        {
            return (string)ScriptHost.GetProxy().ail(ScriptHost.OpenResourceStream(), "ak#(pdEp@1", new object[] { path });
        }
    }
}
