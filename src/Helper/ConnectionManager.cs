/*
 * Supplies per-request settings as static properties that recompute on every read, with nothing
 * cached. App settings come from configuration and request values from headers on the current
 * HttpContext. The dbName header picks the branch database, falling back to a configured default,
 * and that name feeds BranchConnectionString and the Branch lookup in the ERP client database.
 * Outside a request, both headers count as absent.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using DALTATO.Dapper;
using Models.Authorization_Net.SecurityDTO;
using SharedKernel.Global_Net;
using System.Collections.Generic;

namespace Api.Authorization_Net.Helper
{
    public static class ConnectionManager
    {
        public static string ServerName => ConfigurationManager.AppSettings["ServerName"];
        /// <summary>
        /// Parsed on each access, so a missing or non-numeric ClientCode throws wherever it is
        /// first read.
        /// </summary>
        public static int ClientCode => int.Parse(ConfigurationManager.AppSettings["ClientCode"]);
        public static int TokenExpireMinutes => int.Parse(ConfigurationManager.AppSettings["TokenExpireMinutes"]);
        public static string GeneralLoginPassword => ConfigurationManager.AppSettings["GeneralLoginPassword"];
        public static string CountryCode => ConfigurationManager.AppSettings["CountryCode"];
        public static string ErpPublishURL => ConfigurationManager.AppSettings["ErpPublishURL"];

        // the branch database that the app picked from Authorization/GetBranches
        public static string dbName => Header("dbName") ?? ConfigurationManager.AppSettings["DefaultDatabaseName"];

        /// <summary>
        /// A missing or non-numeric header gives 0; "17" gives 17.
        /// </summary>
        public static int actionBy => int.TryParse(Header("actionBy"), out var userCode) ? userCode : 0;

        public static string BranchConnectionString => ConnectionStringData.GetConnectionString(null, ServerName, dbName);

        /// <summary>
        /// Points at the same database as BranchConnectionString.
        /// </summary>
        public static string PayrollConnectionString => BranchConnectionString;

        public static string ErpClientConnectionString => ConnectionStringData.GetConnectionString(null, ServerName, ConfigurationManager.AppSettings["ErpClientDatabaseName"]);

        /// <summary>
        /// Runs a query on each access and returns the first matching row, or null when no branch
        /// has this client code and database name.
        /// </summary>
        public static BranchModel Branch => DapperDataLayer.Query<BranchModel>(ErpClientConnectionString,
            "SELECT * FROM Branches WHERE ClientCode = @ClientCode AND DatabaseName = @DatabaseName",
            new Dictionary<string, object> { { "ClientCode", ClientCode }, { "DatabaseName", dbName } }).FirstOrDefault();

        private static string Header(string name)
        {
            var value = HttpContext.Current?.Request.Headers[name];
            // An empty header counts as absent, so an empty dbName still falls back to the
            // default.
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
