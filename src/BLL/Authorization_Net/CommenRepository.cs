/*
 * Reads one configuration value by key from the ConfigParameter table, opening a new connection
 * per call and returning the first matching ConfigValue, or null when no row has that key.
 */
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace BLL.Authorization_Net
{
    public class CommenRepository
    {
        private readonly string connectionString;

        public CommenRepository(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string GetConfigParameter(string configKey)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                return connection.Query<string>("SELECT ConfigValue FROM ConfigParameter WHERE ConfigKey = @ConfigKey",
                    new { ConfigKey = configKey }).FirstOrDefault();
            }
        }
    }
}
