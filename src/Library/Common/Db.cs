/*
 * Runs a query for a single value and converts it to the requested type. The SQL text is built
 * with string.Format from the arguments, and the connection string comes from System.ini.
 */
using System;
using System.Xml.Linq;
using MySqlConnector;
using Newtonsoft.Json;

namespace Library.Common
{
    /// <summary>
    /// 数据库查询（MariaDB，表结构见 Database/schema.sql）。连接串取自 System.ini 的 [Database] ConnectionString
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// 以 Args 格式化 Sql 后执行，返回第一行第一列：string 原样；BKWords.Char 由 XML 读出；其余类型由 JSON 读出。没有结果时为默认值
        /// </summary>
        public static T RunF<T>(string Sql, params object[] Args)
        {
            using (MySqlConnection connection = new MySqlConnection(Ini.Gets("Database", "ConnectionString", string.Empty)))
            {
                connection.Open();
                using (MySqlCommand command = new MySqlCommand(string.Format(Sql, Args), connection))
                {
                    object value = command.ExecuteScalar();
                    // A missing row (null) and a SQL NULL (DBNull) both give default(T).
                    if (value == null || value is DBNull)
                    {
                        return default(T);
                    }
                    string text = value.ToString();
                    if (typeof(T) == typeof(string))
                    {
                        return (T)(object)text;
                    }
                    if (typeof(T) == typeof(BKWords.Char))
                    {
                        return (T)(object)new BKWords.Char(XElement.Parse(text));
                    }
                    // Other types are parsed from the text as JSON, so a column holding [1,2] can
                    // be read as List<int>. Text that is not JSON throws.
                    return JsonConvert.DeserializeObject<T>(text);
                }
            }
        }
    }
}
