/*
 * Checks the NetWork lookups against tables of a local MariaDB database reached over its Unix
 * socket. The constructor points the Database/ConnectionString entry at that database; xUnit
 * builds a new instance for each test, so every test sets it again. Each test empties its table
 * and inserts its own rows through Rows, then checks what the lookup returns.
 */
using System.Net;
using Library.Common;
using MySqlConnector;
using Xunit;

namespace Library.Tests
{
    /// <summary>Lookups on the MariaDB database made from src/Library/Database/schema.sql (.ci/run makes it).</summary>
    public class DatabaseTests
    {
        private const string Connection = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;Database=library;User ID=root";

        public DatabaseTests()
        {
            // Lookups read the connection string from the INI entry, so it must be set before any
            // call into NetWork.
            Ini.Sets("Database", "ConnectionString", Connection, string.Empty, false);
        }

        private static void Rows(string table, string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(Connection))
            {
                connection.Open();
                new MySqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                var command = new MySqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void City_is_the_newest_match()
        {
            Rows("zz_city", "INSERT INTO zz_city (id, city) VALUES (1, @p0), (2, @p1), (3, @p2)", "北京市", "上海市", "北京市海淀区");
            // Both "北京市" (id 1) and "北京市海淀区" (id 3) contain "北京". The row with the higher id wins.
            Assert.Equal("北京市海淀区", NetWork.GetCity("北京"));
            Assert.Equal("上海市", NetWork.GetCity("上海"));
            Assert.Null(NetWork.GetCity("广州"));
        }

        [Fact]
        public void Font_copyright_is_found_for_a_name_with_a_quote()
        {
            Rows("ziti_copyright", "INSERT INTO ziti_copyright VALUES (@p0, @p1)", "O'Sans", "免费商用");
            // The name contains a single quote, so finding the row shows the lookup still matches
            // that name.
            Assert.Equal("免费商用", NetWork.GetFontCopyRight("O'Sans"));
        }

        [Fact]
        public void Word_svg_is_a_json_object()
        {
            Rows("word_svg", "INSERT INTO word_svg VALUES (@p0, @p1)", "永", "{\"strokes\":5,\"path\":\"M0 0\"}");
            Assert.Equal(5, (int)NetWork.GetWordSvg("永")["strokes"]);
        }

        [Fact]
        public void Pinyin_is_the_list_of_readings()
        {
            Rows("bk_words", "INSERT INTO bk_words VALUES (@p0, @p1)", "好", "[\"hǎo\",\"hào\"]");
            Assert.Equal(new[] { "hǎo", "hào" }, NetWork.GetPinyin("好"));
        }

        [Fact]
        public void Local_address_is_an_ip_address()
        {
            Assert.True(IPAddress.TryParse(NetWork.GetLocalNetworkIP(), out _));
        }
    }
}
