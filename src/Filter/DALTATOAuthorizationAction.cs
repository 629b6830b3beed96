/*
 * Grants or refuses a Web API action by looking up the caller's privileges in the branch database.
 * The user id comes from the actionBy header. The filter checks that the user is active and maps
 * the controller, action and HTTP method to an endpoint privilege. It then accepts either a direct
 * grant to the user or a grant to the user's security group. Any failure returns a JSON 401 from
 * CreateUnauthorizedResponse at once; otherwise the action runs through continuation.
 */
using SharedKernel.Global_Net;
using Dapper;
using Models.Authorization_Net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Net.Http;
using System.Threading.Tasks;
using Api.Authorization_Net.Helper;
using static DALTATO.Encryption.Encryption;

namespace Api.Authorization_Net.Filter
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class DALTATOAuthorizationAction : Attribute, IActionFilter
    {
        /// <summary>
        /// Only one instance of this filter applies to an action.
        /// </summary>
        public bool AllowMultiple => false;
        public async Task<HttpResponseMessage> ExecuteActionFilterAsync(HttpActionContext actionContext, System.Threading.CancellationToken cancellationToken, Func<Task<HttpResponseMessage>> continuation)
        {

            if (actionContext == null)
                return await continuation();

            var actionName = actionContext.ActionDescriptor.ActionName;
            var controller = actionContext.ActionDescriptor.ControllerDescriptor.ControllerName;
            // Upper-cased so it matches UPPER(HTTPMethod) in the endpoint query, however the
            // method is stored.
            var httpMethod = actionContext.Request.Method.ToString().ToUpper();

            IEnumerable<string> values;
            int userId;

            if (!actionContext.Request.Headers.TryGetValues("actionBy", out values) ||
                !int.TryParse(values.FirstOrDefault(), out userId))
            {
                return CreateUnauthorizedResponse(actionContext, "InvalidUserInformation");
            }

            using (var connection = new SqlConnection(ConnectionManager.BranchConnectionString))
            {
                await connection.OpenAsync(cancellationToken);

                // SELECT 1 maps to true when an active user row exists. With no row,
                // QueryFirstOrDefaultAsync yields false, so inactive and unknown users are refused
                // alike.
                var isUserValid = await connection.QueryFirstOrDefaultAsync<bool>(
                    "SELECT 1 FROM SecurityUser WHERE SecurityUserCode = @UserId AND IsActive = 1",
                    new { UserId = userId });

                if (!isUserValid)
                {
                    return CreateUnauthorizedResponse(actionContext, "SecurityUserNotValid");
                }


                // When no endpoint row matches, the int result is 0, and the next query looks for
                // details of endpoint 0.
                var privilegeId = await connection.QueryFirstOrDefaultAsync<int>(
                    "SELECT ID FROM SecurityPrivilegeEndPoints WHERE ControllerName = @Controller AND ActionName = @Action AND UPPER(HTTPMethod) = @HttpMethod",
                    new { Controller = controller, Action = actionName, HttpMethod = httpMethod });

                // Only the first matching detail row is used, so an endpoint tied to several
                // privileges is checked against just one of them.
                var securityPrivilegeId = await connection.QueryFirstOrDefaultAsync<int>(
                    "SELECT SecurityPrivilegeID FROM SecurityPrivilegeEndPointsDetails WHERE SecurityPrivilegeEndPointId = @PrivilegeId",
                    new { PrivilegeId = privilegeId });

                var isUserHaveDirectPermission = await connection.QueryFirstOrDefaultAsync<bool>(
                    "SELECT 1 FROM SecurityUserDetail WHERE SecurityUserID = @UserId AND PrivilegeID = @PrivilegeId",
                    new { UserId = userId, PrivilegeId = securityPrivilegeId });


                if (!isUserHaveDirectPermission)
                {
                    // The group is read again from SecurityUser with the same active filter. The
                    // group grant is checked only when the user has no direct grant.
                    var groupId = await connection.QueryFirstOrDefaultAsync<int>(
                                    "SELECT SecurityGroupCode FROM SecurityUser WHERE SecurityUserCode = @UserId AND IsActive = 1",
                                    new { UserId = userId });

                    var isUserHasGroupPermission = await connection.QueryFirstOrDefaultAsync<bool>(
                        "SELECT 1 FROM SecurityGroupDetail WHERE SecurityGroupID = @GroupId AND PrivilegeID = @PrivilegeId",
                        new { GroupId = groupId, PrivilegeId = securityPrivilegeId });

                    if (!isUserHasGroupPermission)
                    {
                        return CreateUnauthorizedResponse(actionContext, "UnauthorizedAccess");
                    }
                }
            }

            return await continuation();
        }


        public HttpResponseMessage CreateUnauthorizedResponse(HttpActionContext actionContext, string message = "Unauthorized Access")
        {
            var request = actionContext.Request;
            var response = request.CreateResponse(System.Net.HttpStatusCode.Unauthorized);

            response.ReasonPhrase = LanguageMessages.UnauthorizedAccess;
            var apiResponse = new ValidationApiResponse("Unauthorized", message);

            // The JSON body carries the specific reason code, such as UnauthorizedAccess or
            // SecurityUserNotValid. The reason phrase is taken from
            // LanguageMessages.UnauthorizedAccess for every refusal.
            response.Content = new StringContent(JsonConvert.SerializeObject(apiResponse), Encoding.UTF8, "application/json");

            return response;
        }

    }
}
