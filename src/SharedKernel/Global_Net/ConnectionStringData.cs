/*
 * Builds SQL Server connection strings from app settings and probes whether a given string can
 * open a connection.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace SharedKernel.Global_Net
{
    public static class ConnectionStringData
    {
        // userId null: the database login of appSettings
        public static string GetConnectionString(string userId, string serverName, string databaseName)
        {
            // The password always comes from the DbPassword setting, even when a userId is passed.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = serverName,
                InitialCatalog = databaseName,
                UserID = userId ?? ConfigurationManager.AppSettings["DbUserId"],
                Password = ConfigurationManager.AppSettings["DbPassword"]
            };
            return builder.ConnectionString;
        }

        public static bool CheckConnectionStringValid(string connectionString)
        {
            try
            {
                // Any failure gives false with the detail dropped, whether it is bad syntax in the
                // string, an unreachable server or a refused login; the using block closes a
                // connection that did open.
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
