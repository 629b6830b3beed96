/*
 * Runs a SQL query on a new connection for each call and returns the mapped rows, typed or
 * dynamic, with the dictionary entries bound as named parameters.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;

namespace DALTATO.Dapper
{
    public static class DapperDataLayer
    {
        public static IEnumerable<T> Query<T>(string connectionString, string sql, Dictionary<string, object> parameters = null)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                // Dapper buffers rows by default, so all results are read before the using closes
                // the connection; a null dictionary adds no parameters.
                return connection.Query<T>(sql, new DynamicParameters(parameters));
            }
        }

        public static IEnumerable<dynamic> Query(string connectionString, string sql, Dictionary<string, object> parameters = null)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                // Works the same way, except that each row comes back as a dynamic object keyed by
                // column name.
                return connection.Query(sql, new DynamicParameters(parameters));
            }
        }
    }
}
