/*
 * Gives a ResourceManager, created once, that looks up the resources named
 * Library.Properties.Resources in this assembly.
 */
using System.Resources;

namespace Library.Properties
{
    /// <summary>
    /// 嵌入的图片资源（Library.Properties.Resources）
    /// </summary>
    internal static class Resources
    {
        internal static ResourceManager ResourceManager { get; } = new ResourceManager("Library.Properties.Resources", typeof(Resources).Assembly);
    }
}
