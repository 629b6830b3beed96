/*
 * Covers sign-in and request authentication end to end. That means branch listing, the VerifyLogin
 * and Login replies, forced password changes, GetToken and the branch logo. It also covers every
 * rejection of the Authorization header and the route privilege check. Tokens are checked through
 * Helper.TokenManager.ValidateToken, which must give back the user code as the token's name.
 * ExpiredToken builds a token like the service's in every way except its time window.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using SharedKernel.Global_Net;
using Xunit;
using static Api.Authorization_Net.Tests.ServiceFixture;

namespace Api.Authorization_Net.Tests
{
    [Collection("service")]
    public class LoginTests
    {
        [Fact]
        public async Task GetBranchesGivesTheClientsVisibleBranches()
        {
            var response = await Get("Authorization/GetBranches?clientCode=1&serverName=localhost&databaseName=ErpClient");

            // Branch order is asserted: Branch1, then Branch2.
            Assert.Equal(new[] { "Branch1", "Branch2" }, response.Json.Select(b => (string)b["DatabaseName"]).ToArray());
            Assert.Equal("القاهرة", (string)response.Json[0]["Arabic_Name"]);
            // the configured client database, whatever server and database the request names
            Assert.Equal("Branch2", (string)(await Get("Authorization/GetBranches?clientCode=1&serverName=elsewhere&databaseName=Branch1")).Json[1]["DatabaseName"]);
        }

        [Fact]
        public async Task VerifyLoginGivesTheLoggedUser()
        {
            // FcmToken names the device whose push token gets stored for this user; it is checked
            // in MobileToken further down.
            var response = await Send(HttpMethod.Post, "Login/VerifyLogin", new { UserName = "ahmed", Password = "Secret#1", FcmToken = "device-1" });

            Assert.Equal(HttpStatusCode.OK, response.Status);
            var user = response.Json;
            Assert.Equal(1, (int)user["UserCode"]);
            // The token's name claim is the user code, "1" here, as text.
            Assert.Equal("1", TokenManagerName((string)user["Token"]));
            Assert.Equal("S1", (string)user["SectionCode"]);
            Assert.Equal(new[] { "S1", "S2" }, user["UserSections"].Select(s => (string)s));
            Assert.Equal(new[] { "D1" }, user["UserDepartments"].Select(s => (string)s));
            Assert.Equal(new[] { "V1" }, user["UserDivisions"].Select(s => (string)s));
            // The employee list is expected in this exact order, 101 before 100.
            Assert.Equal(new[] { 101, 100 }, user["UserEmployeesFullOption"].Select(s => (int)s));
            Assert.Equal("EmployeeCode", (string)user["LabelsName"][0]["LabelKey"]);
            Assert.Equal(new[] { 1, 2 }, user["UserLocations"].Select(l => (int)l["LocationCode"]));
            Assert.Equal(1, (int)user["LocationCode"]);
            Assert.True((bool)user["IsMainLocation"]);
            // privilege 4 is of an unlicensed module
            Assert.Equal(new[] { 1, 2, 3 }, user["UserPrivileges"].Select(p => (int)p).OrderBy(p => p));
            var adminComm = user["AdminCommRelatedData"];
            Assert.Equal(3, (int)adminComm["UserAuthorityCode"]);
            Assert.Equal(1, (int)adminComm["ACAuthorityCode"]);
            Assert.Equal(2, (int)adminComm["CEOAuthorityCode"]);
            Assert.Equal(2, (int)adminComm["ACMode"]);
            Assert.Equal(new[] { 1 }, user["RequestTypes"].Select(r => (int)r["RequestTypeId"]));
            Assert.True((bool)user["IsShowHijriDate"]);
            Assert.True((bool)user["WorkByOfflineFingerPrint"]);
            Assert.Equal(6, (int)user["MonthOfEndYear"]);
            Assert.True((bool)user["HasWhatsAppService"]);
            Assert.Equal("http://localhost/Erp/_DC/Cairo_DC/EmployeesImage/", (string)user["EmployeesImageURL"]);
            // the device's token moves from the user who had it
            Assert.Equal(new[] { "1|device-1" }, Sql("Branch1", "SELECT SecurityUserCode || '|' || Token FROM MobileToken;"));

            // %23 is the URL-encoded #, so this GET sends the same password that was posted to
            // VerifyLogin above.
            var get = await Get("Login/Login?userName=ahmed&password=Secret%231");
            Assert.Equal("ahmed", (string)get.Json["UserName"]);
            // sara has no location of her own
            var sara = (await Get("Login/Login?userName=sara&password=Secret%232")).Json;
            // With no location of the user's own, the reply falls back to code 0 and not-main.
            Assert.Equal(0, (int)sara["LocationCode"]);
            Assert.False((bool)sara["IsMainLocation"]);
        }

        private static string TokenManagerName(string token) => Helper.TokenManager.ValidateToken(token);

        [Fact]
        public async Task LoginRefusesOrAsksForAChange()
        {
            // These replies must equal the CommonRes texts exactly.
            Assert.Equal("User name is required", (await Get("Login/Login?userName=&password=x")).Message);
            Assert.Equal("Password is required", (await Get("Login/Login?userName=ahmed&password=")).Message);
            var wrong = await Get("Login/Login?userName=ahmed&password=wrong");
            // A wrong password is refused with 406 NotAcceptable, not 401.
            Assert.Equal(HttpStatusCode.NotAcceptable, wrong.Status);
            Assert.Equal("Invalid user name or password", wrong.Message);
            // An inactive user gets the same text as a wrong password.
            Assert.Equal("Invalid user name or password", (await Get("Login/Login?userName=inactive&password=Secret%235")).Message);

            var firstLogin = await Get("Login/Login?userName=first&password=Secret%233");
            // A first login is flagged, and no token is issued with it.
            Assert.True((bool)firstLogin.Json["IsFirstLogin"]);
            Assert.Null(firstLogin.Json["Token"]);
            Assert.True((bool)(await Get("Login/Login?userName=random&password=Secret%234")).Json["ChangeDefaultPassword"]);
            // The password is stored through the same library's Encrypt; the next line needs user
            // code 6 to be the noemail user.
            Sql("Branch1", $"UPDATE SecurityUser SET Password = '{DALTATO.Encryption.Encryption.Encrypt("Welcome#1")}' WHERE SecurityUserCode = 6;");
            Assert.True((bool)(await Get("Login/Login?userName=noemail&password=Welcome%231")).Json["ChangeDefaultPassword"]);
        }

        [Fact]
        public async Task GetTokenGivesATokenForAValidUserOnly()
        {
            // GetToken's token must carry user code 1, like VerifyLogin's.
            Assert.Equal("1", TokenManagerName(await Token("ahmed", "Secret#1")));
            Assert.Equal("Invalid user name or password", (await Get("Login/GetToken?userName=ahmed&password=bad")).Message);
        }

        [Fact]
        public async Task GetBranchLogoGivesTheBranchLogo()
        {
            // Expected bytes 1, 2, 3, which differ from the 4, 5, 6 that Home/GetClientLogo gives,
            // so the two endpoints read different logos.
            Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), (string)(await Get("Login/GetBranchLogo")).Json);
        }

        [Fact]
        public async Task AuthenticationRefusesEveryBadHeader()
        {
            const string path = "Home/GetGeneralInformation?employeeCode=100";
            var token = await Token("ahmed", "Secret#1");
            // Each later call changes one thing from the valid request in the last assert, and the
            // Reason text shows which check refused it. This first call sends no header at all.
            Assert.Equal("Missing Authorization Header", (await Get(path)).Reason);
            var basic = await Send(HttpMethod.Get, path, token: token, actionBy: 1, scheme: "Basic");
            Assert.Equal(HttpStatusCode.Unauthorized, basic.Status);
            Assert.Equal("Invalid Authorization Schema", basic.Reason);
            // Appending a character breaks the signature; the expired token fails only on its
            // lifetime, yet both give the same reason.
            Assert.Equal("Invalid Token", (await Get(path, token + "x", 1)).Reason);
            Assert.Equal("Invalid Token", (await Get(path, ExpiredToken("1"), 1)).Reason);
            // The number after the token is the acting user; 2 does not match the token's user 1.
            Assert.Equal("Invalid User Information", (await Get(path, token, 2)).Reason);
            Assert.Equal(HttpStatusCode.OK, (await Get(path, token, 1)).Status);
        }

        [Fact]
        public async Task AuthorizationNeedsTheRoutesPrivilege()
        {
            const string path = "Home/GetGeneralInformation?employeeCode=100";
            var direct = await Get(path, await Token("direct", "Secret#8"), 8);
            // User 8 passes the route's privilege check and gets the employee record.
            Assert.Equal("Ahmed Ali", (string)direct.Json["EmployeeName"]);

            var denied = await Get(path, await Token("sara", "Secret#2"), 2);
            Assert.Equal(HttpStatusCode.Unauthorized, denied.Status);
            // Refusal by privilege is 401 with "UnauthorizedAccess", unlike the space-separated
            // text in LanguageMessages.
            Assert.Equal("UnauthorizedAccess", denied.Message);
        }

        private static string ExpiredToken(string name)
        {
            // Built with the same HMAC-SHA256 key, issuer and audience as TokenData, with the name
            // claim as the user code. It became valid 10 minutes ago and expired 5 minutes ago, so
            // its time window is the only thing wrong with it.
            var handler = new JwtSecurityTokenHandler();
            return handler.WriteToken(handler.CreateJwtSecurityToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }),
                Issuer = TokenData.issuer,
                Audience = TokenData.audience,
                NotBefore = DateTime.UtcNow.AddMinutes(-10),
                Expires = DateTime.UtcNow.AddMinutes(-5),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(TokenData.secret)), SecurityAlgorithms.HmacSha256Signature)
            }));
        }
    }
}
