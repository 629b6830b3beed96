/*
 * Returns the visible branches of one client, read from the ERP client database through Dapper, so
 * a caller can link each branch to its own connection data.
 */
using Api.Authorization_Net.Helper;
using BLL.Authorization_Net;
using SharedKernel.Global_Net;
using Models.Authorization_Net;
using Models.Authorization_Net.SecurityDTO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Dapper;
using DALTATO.Dapper;


namespace Api.Authorization_Net.Controllers
{
    [RoutePrefix("Authorization")]
    public class AuthorizationController : ApiController
	{
		#region Get Branch to connection String on branch
		// Get Branches each branch has many information
		// BranchCode,ShortName,MobilePhone,...etc
		// For Connecting each branch with electroinc book managment


		[HttpGet]
		[Route("GetBranches")]
		[ResponseType(typeof(BranchModel))]
        public List<BranchModel> GetBranches(int clientCode, string serverName, string databaseName)
        {
            string dbMasterConnectionString = ConnectionManager.ErpClientConnectionString;
            ConnectionStringData.CheckConnectionStringValid(dbMasterConnectionString);

            // NameAr is selected a second time under the alias Arabic_Name ahead of every other
            // column, so BranchModel can fill a property of that name. The client code is passed
            // as a parameter rather than concatenated into the SQL, and only rows with IsVisible =
            // 1 are returned.
            string query = "SELECT NameAr as Arabic_Name, * FROM [dbo].[Branches] WHERE IsVisible = 1 AND ClientCode = @ClientCode";
            var parameters = new Dictionary<string, object>
            {
                { "@ClientCode", clientCode }
            };

            List<BranchModel> list = DapperDataLayer.Query<BranchModel>(dbMasterConnectionString, query, parameters).ToList();
            return list;
        }



        #endregion


    }
}
