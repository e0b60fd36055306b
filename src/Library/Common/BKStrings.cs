/*
 * Shared string constants: toast and loading prefixes, log file names, and the JSON field names
 * read from web API responses. The ID-card API prefix is the only value read from System.ini, on
 * each access, and it falls back to a path under the site root.
 */
namespace Library.Common
{
    /// <summary>
    /// 公共字符串：通知服务命令前缀、日志文件名、站点地址、接口返回的字段名
    /// </summary>
    public static class BKStrings
    {
        public const string Toast提示 = "[提示] ";
        public const string Toast警告 = "[警告] ";
        public const string 域名 = "https://app.example/";
        /// <summary>身份证接口地址（System.ini 的 [Api] IdCard）</summary>
        public static string 身份证API前缀 => Ini.Gets("Api", "IdCard", 域名 + "Api/IdCard?id=");

        public static class Loading
        {
            public const string 显示 = "[加载] ";
            public const string 隐藏 = "[加载结束]";
        }

        public static class 属性
        {
            public const string 系统日志文件 = "System.log";
            public const string 临时系统日志文件 = "Temp.log";
        }

        public static class 返回
        {
            public const string Data = "data";
            public const string 状态 = "status";
            public const string 原因 = "reason";
            public const string Code = "code";
            public const string Msg = "msg";
        }

        public static class 身份证接口
        {
            public const string 姓名 = "name";
            public const string 性别 = "sex";
            public const string 身份证号 = "idcard";
            public const string 地址 = "address";
            public const string 出生日期 = "birthday";
            public const string 作证机关 = "authority";
            public const string 有效日期 = "validity";
        }
    }
}
