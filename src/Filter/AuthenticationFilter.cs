/*
 * Authenticates Web API requests that carry a bearer JWT and an actionBy header, and turns each
 * failure into a 401 response with a reason phrase. AuthenticateAsync checks the header, the
 * scheme and the token in that order. It then asks TokenManager for the token's name claim,
 * requires it to equal the integer in actionBy, and sets the request principal. Each failed step
 * stores an AuthantcationFaliuerMessage as the error result and stops. ChallengeAsync then adds a
 * Bearer WWW-Authenticate header to any 401.
 */
using Api.Authorization_Net.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.Results;

namespace Api.Authorization_Net.Filter
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
      
    public class DALTATOAuthentication : AuthorizeAttribute, IAuthenticationFilter
    {
        public async Task AuthenticateAsync(HttpAuthenticationContext context, System.Threading.CancellationToken cancellationToken)
        {
            HttpRequestMessage request = context.Request;
            AuthenticationHeaderValue authorization = request.Headers.Authorization;

            if (authorization == null)
            {
                context.ErrorResult = new AuthantcationFaliuerMessage("Missing Authorization Header", request);
                return;
            }
            if (!string.Equals(authorization.Scheme, "Bearer", StringComparison.OrdinalIgnoreCase))
            {
                context.ErrorResult = new AuthantcationFaliuerMessage("Invalid Authorization Schema", request);
                return;
            }
            if (String.IsNullOrEmpty(authorization.Parameter))
            {
                context.ErrorResult = new AuthantcationFaliuerMessage("Missing Token ", request);
                return;
            }

               // ValidateToken returns the token's name claim, or null when the token does not
               // validate. That claim must parse as an integer user id, so a token issued for a
               // non-numeric name is rejected here.
               var actionById = TokenManager.ValidateToken(authorization.Parameter);
               int actionById_int;
               if (actionById == null || !int.TryParse(actionById, out actionById_int))
               {
                context.ErrorResult = new AuthantcationFaliuerMessage("Invalid Token", request);
                return;
               }

               int actionBy_int;
               IEnumerable<string> values;
               // The caller's actionBy header must carry the same id as the token. A token for
               // user 42 with actionBy 42 passes, while actionBy 43, a missing header or a
               // non-numeric value all fail with Invalid User Information.
               if (!request.Headers.TryGetValues("actionBy", out values) ||
                   !int.TryParse(values.FirstOrDefault(), out actionBy_int) ||
                   actionById_int != actionBy_int)
               {
                context.ErrorResult = new AuthantcationFaliuerMessage("Invalid User Information", request);
                return;
               }

                var principal = TokenManager.GetPrincipal(authorization.Parameter);
                if (principal == null)
                    {
                        context.ErrorResult = new AuthantcationFaliuerMessage("Invalid Token", request);
                        return;
                    }
                // The principal is set only here, after all checks pass. A request that fails
                // keeps its error result and gets no principal.
                context.Principal = principal;
        }


        public async Task ChallengeAsync(HttpAuthenticationChallengeContext context, System.Threading.CancellationToken cancellationToken)
        {
            // Runs whatever result the pipeline built, including an AuthantcationFaliuerMessage,
            // so the response can be inspected and its headers changed before it is sent.
            var result = await context.Result.ExecuteAsync(cancellationToken);
            if (result.StatusCode == HttpStatusCode.Unauthorized)
            {
                result.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue("Bearer", "realm=localhost"));
            }

            context.Result = new ResponseMessageResult(result);
        }


    }

    #region response faliuer message to client when faliuer authentication
    /// <summary>
    /// Builds the 401 response for a failed authentication, with the failure reason as the HTTP
    /// reason phrase and no body.
    /// </summary>
    public class AuthantcationFaliuerMessage : IHttpActionResult
    {

        public string ReasonFaliuer { get; set; }
        public HttpRequestMessage Request { get; set; }
        public AuthantcationFaliuerMessage(string reasonFaliuer, HttpRequestMessage request)
        {
            ReasonFaliuer = reasonFaliuer;
            Request = request;
        }
        public Task<HttpResponseMessage> ExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            return Task.FromResult(Execute());
        }

        public HttpResponseMessage Execute()
        {
            HttpResponseMessage message = new HttpResponseMessage(HttpStatusCode.Unauthorized);
            message.RequestMessage = Request;
            message.ReasonPhrase = ReasonFaliuer;
            return message;
        }
    }
    #endregion
}
