using System.Data.SqlClient;
using System.Linq;
using TelmeRen.Velranex.implementation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>Writes the tests' rows into the databases of the SQL Server stand-in.</summary>
    static class Db
    {
        static SqlConnection Open(string database)
        {
            var conn = new SqlConnection("user id=" + config.CMPUser + ";password=" + config.CMPPassword + ";server=" + config.CMPServer + ";database=" + database);
            conn.Open();
            return conn;
        }

        /// <summary>Inserts one row: the object's properties are the columns, nulls are left out.</summary>
        public static void Insert(string database, string table, object row)
        {
            var columns = row.GetType().GetProperties().Where(p => p.GetValue(row) != null).ToList();
            using (var conn = Open(database))
            using (var cmd = new SqlCommand("insert into " + table + " (" + string.Join(", ", columns.Select(c => c.Name)) + ") values (" + string.Join(", ", columns.Select(c => "@" + c.Name)) + ")", conn))
            {
                foreach (var c in columns)
                {
                    cmd.Parameters.AddWithValue("@" + c.Name, c.GetValue(row));
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The first column of every row, as text.</summary>
        public static string[] Column(string database, string sql)
        {
            using (var conn = Open(database))
            using (var reader = new SqlCommand(sql, conn).ExecuteReader())
            {
                var values = new System.Collections.Generic.List<string>();
                while (reader.Read()) values.Add(reader[0].ToString());
                return values.ToArray();
            }
        }

        /// <summary>Runs statements that take no values, such as emptying a table.</summary>
        public static void Exec(string database, string sql)
        {
            using (var conn = Open(database))
            using (var cmd = new SqlCommand(sql, conn))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
