/*
 * Exposes the sign-in and password-recovery endpoints against the branch database, with every
 * failure returned as HTTP 406 NotAcceptable. The Login and VerifyLogin actions both pass into the
 * private VerifyLogin. It finds an active SecurityUser, checks the password by an LDAP bind, a
 * Windows principal check or the stored hash depending on the ActiveMode setting, then either
 * returns password-change or terms flags or builds a full LoggedUser through GetLoggedUser and
 * adds a token. Password recovery takes three calls in order: ForgotPassword stores and emails a
 * verification code, CheckVercationCode accepts that code, and ForgotPasswordUser sets the new
 * password only while CheckChangeValidUntilDate still allows it. GetToken issues a token after a
 * hash check alone, without building the profile.
 */
using BLL.Authorization_Net;
using BLL.Helper;
using BLL.Helper.Enum;
using CrystalHelper;
using CrystalHelper.Enum;
using CrystalHelper.Model;
using Models.Authorization_Net.Resource;
using SharedKernel.Global_Net;
using Models.Authorization_Net;
using DALTATO.Dapper;
using DALTATO.Encryption;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.Hosting;
using Api.Authorization_Net.Helper;
using System.IO.Compression;
using System.Net.Mail;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Text.RegularExpressions;
using Api.Authorization_Net.Security;
using BLL.File;
using Dapper;

namespace Api.Authorization_Net.Controllers
{
    /// <summary>
    /// Every route below is relative to this prefix, so the POST credential check is reached at
    /// Login/VerifyLogin and the token call at Login/GetToken.
    /// </summary>
    [RoutePrefix("Login")]
    public class LoginController : ApiController
    {
        /// <summary>
        /// Carries a ReportQueryString and a CrystalReportModel together as a single request body.
        /// </summary>
        public class CrystalReportRequest
        {
            public ReportQueryString QueryString { get; set; }
            public CrystalReportModel Model { get; set; }
        }
        /// <summary>
        /// GET variant that takes the credentials from the query string; fcmToken defaults to an
        /// empty string, which makes the shared check skip device-token registration.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("Login")]
        [ResponseType(typeof(HttpResponseMessage))]
        public async Task<HttpResponseMessage> Login(string userName, string password, string fcmToken = "")
        {
            // The private overload does all validation and response building, so this action and
            // the POST action behave identically for the same credentials.
            var result = await VerifyLogin(userName, password, fcmToken);
            return result;
        }
        /// <summary>
        /// POST variant that reads the same three values from a LoginDto body instead of the query
        /// string.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("VerifyLogin")]
        [ResponseType(typeof(HttpResponseMessage))]
        public async Task<HttpResponseMessage> VerifyLogin(LoginDto loginDto)
        {   
            var result = await VerifyLogin(loginDto.UserName, loginDto.Password, loginDto.FcmToken);
            return result;
        }
        /// <summary>
        /// Shared credential check for both login actions. Every rejection returns 406
        /// NotAcceptable. Success returns 200 with either a ValidateLogin (when the password must
        /// be changed or terms shown) or a full LoggedUser with a token, so callers tell the two
        /// apart by the shape of the body. Any exception thrown inside is turned into a 406
        /// carrying the exception message.
        /// </summary>
        private async Task<HttpResponseMessage> VerifyLogin(string userName, string password, string fcmToken)
        {
            try
            {
                // Empty-input checks come first so no database or directory call is made for a
                // request that can never succeed.
                if (string.IsNullOrEmpty(userName))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                        CommonRes.MsgUserNameRequired);
                if (string.IsNullOrEmpty(password))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                        CommonRes.MsgPasswordRequired);

                // The connection string is validated before the first query; without this, a
                // broken configuration would surface as a database exception message instead of
                // the resource message.
                if (!CommonFunctions.CheckConnectionStringValid())
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                }

                // The user name is passed as a parameter and only active accounts match; if
                // several rows match, FirstOrDefault takes the first one.
                var userSql = "select * from SecurityUser where UserName=@userName and IsActive=1";
                var userParam = new Dictionary<string, dynamic> { { "userName", userName } };

                var securityUser = DapperDataLayer.Query<SecurityUserModel>(ConnectionManager.BranchConnectionString, userSql, userParam).FirstOrDefault();

                // A missing or inactive user gets the same message as a wrong password.
                if (securityUser == null)
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgInvalidUserNameOrPassword);

                // If the ActiveMode key is absent, ToString throws and the outer catch returns a
                // 406 with that exception's message. The "ldap" comparison below ignores case, but
                // the "domain" comparison further down does not.
                var currentMode = ConfigurationManager.AppSettings["ActiveMode"].ToString();
                bool canLogin = false;
                // The LDAP branch is skipped when the supplied password equals
                // GeneralLoginPassword; that password then reaches the final else-if branch and is
                // accepted there.
                if (currentMode.ToLower() == "ldap".ToLower() && password != ConnectionManager.GeneralLoginPassword)
                {
                    // Fetch Server IP Address or Domain:
                    string LDAP_serverIP = ConfigurationManager.AppSettings["ServerDomainName"].ToString(); // Like: "192.168.0.1"
                    using LdapConnection LDAP_connection = new LdapConnection(new LdapDirectoryIdentifier(LDAP_serverIP, false, false));
                    // The domain part of the credential is the domain of the account the server
                    // process runs under, not a configured value.
                    NetworkCredential LDAP_networkCredential = new NetworkCredential(userName, password, Environment.UserDomainName); //YourDomainName
                    LDAP_connection.Credential = LDAP_networkCredential;
                    // Negotiate lets the bind use Kerberos or NTLM with the credential set on the
                    // line above.
                    LDAP_connection.AuthType = AuthType.Negotiate;

                    // Authenticate The User From LDAP Server: If Successful, User is Authenticated; If un-successful, method will thrown an exception.
                    LDAP_connection.Bind(LDAP_networkCredential);
                    // Reached only when Bind returned; a failed bind throws, so the user sees the
                    // exception text in a 406 rather than the invalid-password message.
                    canLogin = true;
                }
                else
                {
                    // Windows validation is used only when the current request is already
                    // authenticated; anonymous requests fall through to the stored-hash check.
                    // When this branch is taken, the stored hash is never consulted, so a failed
                    // Windows check means no login.
                    if (System.Web.HttpContext.Current.User.Identity.IsAuthenticated && password != ConnectionManager.GeneralLoginPassword)
                    {

                        // Only the exact lowercase value "domain" selects the domain store; any
                        // other value, including "Domain", validates against the local machine's
                        // accounts.
                        if (currentMode == "domain")
                        {
                            using (PrincipalContext ctxx = new PrincipalContext(ContextType.Domain))
                            {
                                var isAthentecated = ctxx.ValidateCredentials(userName, password);
                                if (isAthentecated)
                                {
                                    canLogin = true;
                                }
                            }
                        }
                        else
                        {
                            // Machine context checks the credentials against the accounts of the
                            // server computer itself.
                            using (PrincipalContext ctxx = new PrincipalContext(ContextType.Machine))
                            {
                                var isAthentecated = ctxx.ValidateCredentials(userName, password);
                                if (isAthentecated)
                                {
                                    canLogin = true;
                                }
                            }
                        }
                    }
                    else if (password == ConnectionManager.GeneralLoginPassword || EncryptionManager.Verify(securityUser.Password, password))
                    {
                        canLogin = true;
                    }

                }

                if (canLogin)
                {
                    // The six keys are read in one query and turned into a dictionary, so each
                    // setting below is a lookup rather than its own round trip.
                    var ConfigurationKeys = new string[]
                        { "WFShowHijriDate", "HideGeneralInformationData", "WFMonthOfEndYear", "HideTotalAttendanceDetails", "RoundSalaryDetailsToInteger", "DisplayEmployeeShortName"};
                  // The keys array is bound as a single parameter and used as the IN list.
                  var query = "SELECT ConfigKey, ConfigValue FROM ConfigParameter WHERE ConfigKey IN @keys";

                    var values =  DALTATO.Dapper.DapperDataLayer.Query<(string ConfigKey, string ConfigValue)>(ConnectionManager.BranchConnectionString, query, new Dictionary<string, dynamic> { { "keys", ConfigurationKeys } });

                    // ToDictionary throws if the table holds the same ConfigKey twice, which ends
                    // the login with a 406.
                    var configDict = values.ToDictionary(x => x.ConfigKey, x => x.ConfigValue);

                    // A missing key gives false; a present value must be "true" or "false" in any
                    // letter case, otherwise bool.Parse throws and the login fails with a 406.
                    bool showHijriDate = configDict.TryGetValue("WFShowHijriDate", out var hijri) ? bool.Parse(hijri) : false;
                     
                    bool isHideGeneralInformationData = configDict.TryGetValue("HideGeneralInformationData", out var hide) ? bool.Parse(hide) : false;
                    
                    bool isHideTotalAttendanceDetail = configDict.TryGetValue("HideTotalAttendanceDetails", out var hideTotalAttendance) ? bool.Parse(hideTotalAttendance) : false;
                    // Defaults to 12 when the key is missing; a non-numeric value makes int.Parse
                    // throw.
                    int monthOfEndYear = configDict.TryGetValue("WFMonthOfEndYear", out var MonthOfEndYear) ? int.Parse(MonthOfEndYear) : 12;

                    bool isRoundSalaryDetailsToInteger = configDict.TryGetValue("RoundSalaryDetailsToInteger", out var RoundSalaryDetails) ? bool.Parse(RoundSalaryDetails) : false;
                    bool isDisplayEmployeeShortName = configDict.TryGetValue("DisplayEmployeeShortName", out var DisplayEmployeeShortName) ? bool.Parse(DisplayEmployeeShortName) : false;




                    // Built only to report pending password or terms actions; it carries no token.
                    var validLogin = new ValidateLogin();
                    // Compares the typed password with the configured default password, so a user
                    // still using that default is flagged for a change.
                    validLogin.ChangeDefaultPassword = CheckIsDefaultPassword(password);
                    validLogin.IsFirstLogin =  CheckIsFirstLogin(securityUser);

                    // The random-reset check is consulted only when the default-password check did
                    // not already set the flag; both feed the same ChangeDefaultPassword property.
                    if (!validLogin.ChangeDefaultPassword)
                    {
                        validLogin.ChangeDefaultPassword = CheckIsPasswordResetRandom(securityUser);
                    }

                    // Returns 200 with just the two flags and stops here, so no profile is loaded,
                    // no token is generated and no device token is stored on this path.
                    if (validLogin.ChangeDefaultPassword || validLogin.IsFirstLogin)
                    {
                        return Request.CreateResponse(HttpStatusCode.OK, validLogin);
                    }
                    // The profile is built first and the token, expiry and config flags are
                    // stamped onto it afterwards. With TokenExpireMinutes of 60, ExpiresOn is one
                    // hour after the current UTC time.
                    var loggedUser = await GetLoggedUser(securityUser, password);
                    loggedUser.ExpiresOn = DateTime.UtcNow.AddMinutes(ConnectionManager.TokenExpireMinutes);
                    // The token is generated from the numeric SecurityUserCode as text, not from
                    // the user name.
                    loggedUser.Token = TokenManager.GenerateToken(securityUser.SecurityUserCode.ToString());
                    loggedUser.IsShowHijriDate = showHijriDate;
                    loggedUser.CountryCode = ConnectionManager.CountryCode;
                    // The client flag is stored encrypted; a null or empty value gives false
                    // without decryption, otherwise the decrypted text must convert to a boolean.
                    // HasWhatsAppService runs its query once for the check and again for the
                    // decrypt.
                    loggedUser.HasWhatsAppService = !string.IsNullOrEmpty(HasWhatsAppService()) && Convert.ToBoolean(EncryptionManager.Decrypt(HasWhatsAppService()));
                    loggedUser.HideGeneralInformationData = isHideGeneralInformationData;
                    loggedUser.MonthOfEndYear = monthOfEndYear;
                    loggedUser.HideTotalAttendanceDetail = isHideTotalAttendanceDetail;
                    loggedUser.RoundSalaryDetailsToInteger = isRoundSalaryDetailsToInteger;
                    loggedUser.DisplayEmployeeShortName = isDisplayEmployeeShortName;

                    // Example: an ERP URL of "X" and a data-centre folder of "F" give
                    // "X/_DC/F/EmployeesImage/"; the trailing slash is added only when missing, so
                    // "X/" gives the same result.
                    if (!string.IsNullOrEmpty(ConnectionManager.ErpPublishURL))
                    {
                        string link = ConnectionManager.ErpPublishURL.EndsWith("/") ? ConnectionManager.ErpPublishURL : ConnectionManager.ErpPublishURL + "/";
                        string EmployeesImageURL =
                            link + $"_DC/{ConnectionManager.Branch.DCenterFolderName}/"
                                 + "EmployeesImage/";
                        loggedUser.EmployeesImageURL = EmployeesImageURL;

                    }
                    // The device token is registered only when one was sent and the general
                    // password was not used.
                    if (!string.IsNullOrEmpty(fcmToken) && password != ConnectionManager.GeneralLoginPassword)
                    {
                        TokenChecked(fcmToken, securityUser.SecurityUserCode);
                    }
                    return Request.CreateResponse(HttpStatusCode.OK, loggedUser);
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgInvalidUserNameOrPassword);
                }
            }
            catch (Exception e)
            {
                // Lookup, configuration, directory and parsing errors all end here as a 406
                // carrying the exception message.
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, e.Message);
            }


        }
        /// <summary>
        /// Reads the configured default password under the key 'DefualtPassword' and checks the
        /// typed password against it with the same Verify used for stored user passwords.
        /// </summary>
        private bool CheckIsDefaultPassword(string password)
        {
            var query = "SELECT ConfigValue FROM ConfigParameter where ConfigKey='DefualtPassword'";


            var defaultPassword = DapperDataLayer.Query<string>(ConnectionManager.BranchConnectionString, query).FirstOrDefault();



            // True means the user typed the default password and must change it before a full
            // login is returned.
            return EncryptionManager.Verify(defaultPassword, password);
        }
        /// <summary>
        /// True only when the ShowTermsAndConditions setting is on and the user's own IsFirstLogin
        /// flag is set; a missing setting row reads as false.
        /// </summary>
        private bool CheckIsFirstLogin(SecurityUserModel securityUser)
        {
            var query = "SELECT ConfigValue FROM ConfigParameter where ConfigKey='ShowTermsAndConditions'";


            var isFirstLoginEnabled = DapperDataLayer.Query<bool>(ConnectionManager.BranchConnectionString, query).FirstOrDefault();


            if (isFirstLoginEnabled && securityUser.IsFirstLogin)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only when the WorkedByRandomPassword setting is on and the user's
        /// RandomPasswordStatus equals 2; a missing setting row reads as false.
        /// </summary>
        private bool CheckIsPasswordResetRandom(SecurityUserModel securityUser)
        {

          
            var queryIsEnabled = "SELECT ConfigValue FROM ConfigParameter where ConfigKey='WorkedByRandomPassword'";

            var isPasswordResetRandomEnabled = DapperDataLayer.Query<bool>(ConnectionManager.BranchConnectionString, queryIsEnabled).FirstOrDefault();

            if (isPasswordResetRandomEnabled && securityUser.RandomPasswordStatus == 2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the encrypted WhatsApp flag for this client from the ERP client database rather
        /// than the branch database; returns null when no Clients row has the configured
        /// ClientCode.
        /// </summary>
        private string HasWhatsAppService()
        {
            var query = $"SELECT [HasWhatsAppService] FROM [dbo].[Clients] WHERE [ClientCode]={ConnectionManager.ClientCode}";


            var result = DapperDataLayer.Query<string>(ConnectionManager.ErpClientConnectionString, query).FirstOrDefault();



            return result;
        }

        /// <summary>
        /// Keeps each mobile push token tied to a single user. If another user holds the token,
        /// every row with that token is deleted, and then a row for this user is inserted if none
        /// remains. Example: token T held by users 5 and 7, user 7 logs in: both rows are deleted,
        /// the existence check then finds nothing, and one row (7, T) is inserted.
        /// </summary>
        public void TokenChecked(string fcmToken, int securityUserCode)
        {
            var tokenParam = new Dictionary<string, dynamic> { { "token", fcmToken }, { "securityUserCode", securityUserCode } };

            // Only whether any row comes back matters here; the selected columns are never read.
            var isTokenExist = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString,
               "Select * from MobileToken where Token=@token and SecurityUserCode !=@securityUserCode", tokenParam).Any();
            if (isTokenExist)
            {
                // The delete removes the token for every user, including the current one, so the
                // existence check below must run after it.
                DapperDataLayer.Query(ConnectionManager.BranchConnectionString, "delete MobileToken where Token=@token", tokenParam);
            }
            var isExist = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString,
               "Select * from MobileToken where Token=@token  and SecurityUserCode=@securityUserCode", tokenParam).Any();
            if (!isExist)
            {
                var insertToken =
                    "INSERT INTO MobileToken (SecurityUserCode, Token, CreationDate) VALUES (@securityUserCode, @token, GETDATE())";
                DapperDataLayer.Query(ConnectionManager.BranchConnectionString, insertToken, tokenParam);
            }
        }

        /// <summary>
        /// Builds the profile returned on login: identity fields, linked employee data, employee,
        /// section, department and division scopes, merged privileges filtered by licensed modules,
        /// the chosen location, optional admin-committee data, request types and the user image.
        /// Exceptions other than those from the image lookup propagate to VerifyLogin's catch.
        /// </summary>
        private async Task<LoggedUser> GetLoggedUser(SecurityUserModel securityUser, string password)
        {
            var loggedUser = new LoggedUser();
            loggedUser.UserName = securityUser.UserName;
            loggedUser.UserCode = securityUser.SecurityUserCode;
            loggedUser.Lang = securityUser.MobileLang;
            loggedUser.Name = securityUser.Name;
            loggedUser.Arabic_Name = securityUser.Arabic_Name;
            loggedUser.EmployeeCode = securityUser.EmployeeCode;
            loggedUser.AttendanceByProject = securityUser.AttendanceByProject;
        
            var WorkByOfflineFingerPrintQuery = "SELECT ConfigValue FROM ConfigParameter where ConfigKey='WorkByOfflineFingerPrint'";


            // A missing WorkByOfflineFingerPrint row reads as false.
            var WorkByOfflineFingerPrint = DapperDataLayer.Query<bool>(ConnectionManager.BranchConnectionString, WorkByOfflineFingerPrintQuery).FirstOrDefault();

            loggedUser.WorkByOfflineFingerPrint = WorkByOfflineFingerPrint;
            loggedUser.MobileSkin = securityUser.MobileSkin;
            // Employee details are loaded only for users linked to an employee. A linked code with
            // no Employees row leaves employeeInfo null, and the resulting exception ends the
            // login with a 406.
            if (securityUser.EmployeeCode != null)
            {
                var empSql = $"select * from Employees where EmployeeCode='{securityUser.EmployeeCode.GetValueOrDefault()}'";
                var employeeInfo = DapperDataLayer.Query<EmployeeModel>(ConnectionManager.BranchConnectionString, empSql).FirstOrDefault();
                loggedUser.SectionCode = employeeInfo.SectionCode;
                loggedUser.DepartmentCode = employeeInfo.DepartmentCode;
                // A null employee location becomes 0 here; when licensed modules exist,
                // LocationCode is recomputed further down.
                loggedUser.LocationCode = employeeInfo.LocationCode.GetValueOrDefault();
                loggedUser.ShortName = employeeInfo.ShortName;
                loggedUser.ShortNameAr = employeeInfo.ShortNameAr;
                loggedUser.Sex = employeeInfo.Sex;


            }

            // Employees this user may act for; FullOption rows are loaded separately below.
            var userEmployeesSql = $"select EmployeeCode from SecurityUserEmployee where SecurityUserCode='{securityUser.SecurityUserCode}'";


            var userEmployees = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, userEmployeesSql).ToList();
            loggedUser.UserEmployees = userEmployees;

            var userSectionsSql = $"select SectionCode from SecurityUserSection where SecurityUserCode='{securityUser.SecurityUserCode}'";

            var userSections = DapperDataLayer.Query<string>(ConnectionManager.BranchConnectionString, userSectionsSql).ToList();
            loggedUser.UserSections = userSections;

            // Departments are derived only from assigned sections. Example: sections "S1" and "S2"
            // are sent as "S1,S2", and dbo.f_split turns that back into rows for the IN list.
            if (loggedUser.UserSections.Any())
            {
                var sectionCodes = string.Join(",", loggedUser.UserSections);
                var sqlQuery = "select DISTINCT  DepartmentCode from Sections where SectionCode IN(SELECT val FROM dbo.f_split(@sectionCodes, ','))";

                var param = new Dictionary<string, dynamic>
                {
                   {"sectionCodes", sectionCodes}
                };
                var userDepartments = DapperDataLayer.Query<string>(ConnectionManager.BranchConnectionString, sqlQuery, param).ToList();
                loggedUser.UserDepartments = userDepartments;

            }
            // Divisions follow the same pattern one level up, using the departments found for the
            // user's sections.
            if (loggedUser.UserDepartments.Any())
            {
                var departmentCodes = string.Join(",", loggedUser.UserDepartments);
                var sqlQuery = @"select DISTINCT  DivisionCode from Departments where DepartmentCode IN(SELECT val FROM dbo.f_split(@departmentCodes, ','))";
                var param = new Dictionary<string, dynamic> { { "departmentCodes", departmentCodes } };
                var userDivisions = DapperDataLayer.Query<string>(ConnectionManager.BranchConnectionString, sqlQuery, param).ToList();
                loggedUser.UserDivisions = userDivisions;



            }



            var userEmployeesFullOptionSql = $"select EmployeeCode from SecurityUserEmployee where FullOption=1 and  SecurityUserCode='{securityUser.SecurityUserCode}'";


            var userEmployeesFullOption = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, userEmployeesFullOptionSql).ToList();
            loggedUser.UserEmployeesFullOption = userEmployeesFullOption;

            // The user's own employee code is always appended to the full-option list; a user with
            // no linked employee gets 0 added.
            loggedUser.UserEmployeesFullOption.Add(loggedUser.EmployeeCode.GetValueOrDefault());

            var labelsNameSql = $"select * from LabelsName ";


            var labelsName = DapperDataLayer.Query<LabelsNameDto>(ConnectionManager.BranchConnectionString, labelsNameSql).ToList();
            loggedUser.LabelsName = labelsName;



            var AppModuleSql = $"select * from AppModule ";


            // All modules are loaded once and filtered in memory to the licensed ones below.
            var appModules = DapperDataLayer.Query<AppModuleModel>(ConnectionManager.BranchConnectionString, AppModuleSql).ToList();


            var userPrivilegesQuery = $"select PrivilegeID from SecurityGroupDetail where SecurityGroupID='{securityUser.SecurityGroupCode}' ";


            // Privileges granted through the user's security group.
            var groupUserPrivileges = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, userPrivilegesQuery).ToList();



            var UserPrivilegesQuery = $"select PrivilegeID from SecurityUserDetail where SecurityUserID='{securityUser.SecurityUserCode}' ";


            // Privileges granted to the user directly, merged with the group privileges next.
            var userUserPrivileges = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, UserPrivilegesQuery).ToList();


            // Get the distinct combined privilege
            groupUserPrivileges.AddRange(userUserPrivileges);
            // Distinct removes privileges granted both through the group and directly. Example:
            // group {1,2,3} and user {3,4} give {1,2,3,4}.
            groupUserPrivileges = groupUserPrivileges.Distinct().ToList();

            var systemMenuModulesSql = $"select * from SystemMenuModule ";


            var systemMenuModules = DapperDataLayer.Query<SystemMenuModuleModel>(ConnectionManager.BranchConnectionString, systemMenuModulesSql).ToList();



            // The merged IDs are joined into one comma-separated string so a single parameter can
            // be split by dbo.f_split in the query below.
            var userPrivileges = string.Join(",", groupUserPrivileges);

            var sqlQu = @"select * from SecurityPrivilege where ID IN(SELECT val FROM dbo.f_split(@userPrivileges, ','))  ";
            var paramet = new Dictionary<string, dynamic> { { "userPrivileges", userPrivileges } };
            var securityUserPrivileges = DapperDataLayer.Query<SecurityPrivilegeModel>(ConnectionManager.BranchConnectionString, sqlQu, paramet).ToList();




            // Only modules flagged IsLicensed can grant privileges or unlock the admin-committee
            // data.
            var licensedAppModules = appModules.Where(x => x.IsLicensed).Select(x => x.AppModuleCode).ToList();
            var locationsuserQuery = $"select loc.LocationCode,loc.Name as LocationName ,loc.Arabic_Name as LocationNameAr ,loc.IsMain as IsMainLocation from SecurityUserLocation as userLoc inner join Location as loc on loc.LocationCode=userLoc.LocationCode where SecurityUserCode='{securityUser.SecurityUserCode}' ";

            // The user's permitted locations, each with its IsMain flag, used to choose the active
            // location below.
            var userLocations = DapperDataLayer.Query<SecurityUserLocationModel>(ConnectionManager.BranchConnectionString, locationsuserQuery).ToList();
            loggedUser.UserLocations = userLocations;
            var userPrivilegeModulesList = new List<int>();

            // With no licensed modules, UserPrivileges stays empty, the location is not
            // recomputed, and no admin-committee data is attached.
            if (licensedAppModules.Any())
            {
                // A privilege is kept when its menu belongs to at least one licensed module.
                // Example: privilege 10 maps to menu M, M belongs to modules {1,3}, licensed
                // modules are {2,3}; 3 overlaps, so 10 is kept.
                foreach (var privilegeCode in groupUserPrivileges)
                {
                    var menuCode = securityUserPrivileges.Where(p => p.ID == privilegeCode).Select(p => p.SystemMenuCode).FirstOrDefault();
                    var menuModules = systemMenuModules.Where(p => p.SystemMenuCode == menuCode).Select(p => p.AppModuleCode).ToList();
                    if (licensedAppModules.Any(p => menuModules.Contains(p)))
                    {
                        userPrivilegeModulesList.Add(privilegeCode);
                    }
                }
                var locationCode = default(byte?);
                if (securityUser.EmployeeCode.HasValue)
                {
                    var userLocationSql = $"select LocationCode from Employees where EmployeeCode={securityUser.EmployeeCode} ";
                    // The employee's location is read again here as a nullable byte, independent
                    // of the value set earlier in the method.
                    locationCode = DapperDataLayer.Query<byte?>(ConnectionManager.BranchConnectionString, userLocationSql).FirstOrDefault();



                }

                // The employee's location is kept only if it is one of the user's permitted
                // locations; otherwise the main permitted location is used, then the first
                // permitted one, then 0. Example: employee at 4, permitted {2 (main), 5}, gives 2.
                if (!locationCode.HasValue || !userLocations.Any(p => p.LocationCode == locationCode))
                {
                    locationCode = (byte?)(userLocations.FirstOrDefault(p => p.IsMainLocation)?.LocationCode ?? userLocations.FirstOrDefault()?.LocationCode ?? 0);


                }



                loggedUser.LocationCode = locationCode.GetValueOrDefault();
                // False when no permitted location matches the chosen code, such as the fallback
                // 0.
                loggedUser.IsMainLocation = loggedUser.UserLocations.FirstOrDefault(p => p.LocationCode == locationCode)?.IsMainLocation ?? false;


                // Admin-committee data is loaded only when module code 2 is among the licensed
                // modules.
                if (licensedAppModules.Where(p => p == 2)?.Any() ?? false)
                {
                    var authorityM = new AdminCommRelatedData();
                    var homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);
                    authorityM.UserAuthorityLst = homeRepository.GetUserAuthorityLst(securityUser.SecurityUserCode, locationCode.GetValueOrDefault());
                    // The default authority code, or 0 when the user has none marked default at
                    // this location.
                    authorityM.UserAuthorityCode = authorityM.UserAuthorityLst.FirstOrDefault(p => p.IsDefault)?.AuthorityCode ?? 0;
                    authorityM.UserAuthorities = homeRepository.GetUserAuthoritiesByLocation(securityUser.SecurityUserCode, locationCode.GetValueOrDefault());

                    // ISNULL returns 0 when the chosen location has no authority of this kind; the
                    // same pattern is used for the CEO query below.
                    var queryACauth = $"SELECT ISNULL((SELECT TOP 1 AuthorityCode FROM AC_Authority WHERE LocationCode = {locationCode} AND AuthorityKind = {(int)Authority.ACGM} ), 0)";
                    authorityM.ACAuthorityCode = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, queryACauth).FirstOrDefault();

                    var queryCEOauth = $"SELECT ISNULL((SELECT TOP 1 AuthorityCode FROM AC_Authority WHERE LocationCode = {locationCode} AND AuthorityKind = {(int)Authority.CEO} ), 0)";
                    authorityM.CEOAuthorityCode = DapperDataLayer.Query<int>(ConnectionManager.BranchConnectionString, queryCEOauth).FirstOrDefault();
                    var queryACmode = $"SELECT ConfigValue FROM ConfigParameter where ConfigKey='ACMode'";


                    // A missing ACMode setting reads as 0.
                    authorityM.ACMode = DapperDataLayer.Query<byte>(ConnectionManager.BranchConnectionString, queryACmode).FirstOrDefault();
                    loggedUser.AdminCommRelatedData = authorityM;

                }
            }

            // Always assigned, so the list is empty rather than unset when nothing is licensed.
            loggedUser.UserPrivileges = userPrivilegeModulesList;


            // Only request types flagged for mobile and not in group code 6 are sent to the
            // client.
            var reuestTypesSql = @"select  RequestTypeId,RequestTypeName,RequestTypeNameEn,IsMobile  from WF_RequestType where RequestTypeGroupCode != 6   and IsMobile=1 ";

            var reuestTypes = DapperDataLayer.Query<RequestTypeDto>(ConnectionManager.BranchConnectionString, reuestTypesSql).ToList();
            loggedUser.RequestTypes = reuestTypes;

            // Both flags come from the same comparison, so exactly one of them is true.
            loggedUser.IsGeneralPassword = password == ConnectionManager.GeneralLoginPassword;
            loggedUser.IsSendMail = password != ConnectionManager.GeneralLoginPassword;
            // SecurityLevel is narrowed to a byte for the response.
            loggedUser.SecurityLevel = (byte)securityUser.SecurityLevel;


            // Image loading has its own catch, so a storage or path failure leaves UserImage unset
            // but still lets the login succeed.
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);
                bool isAzure = homeRepository.IsAzure();
                // Uses employee code 0 when the user has no linked employee.
                var empPath = homeRepository.GetEmployeeGuideByEmployeeCode(loggedUser.EmployeeCode.GetValueOrDefault());

                // The storage type reported by the repository chooses between the async Azure
                // fetch and the synchronous local fetch.
                loggedUser.UserImage = isAzure ? await CommonFunctions.GetImagesUserAzure(empPath) :
            CommonFunctions.GetImagesUserNotAzure(empPath);
            }
            catch (Exception ex)
            {

            }
            return loggedUser;
        }

        /// <summary>
        /// Issues a token from a stored-hash or general-password check only: no LDAP or Windows
        /// validation, no password-change flags, no profile and no device token. The response holds
        /// only the token, its expiry and the Hijri flag.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("GetToken")]
        [ResponseType(typeof(HttpResponseMessage))]
        public HttpResponseMessage GetToken(string userName, string password)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgUserNameRequired);
                if (string.IsNullOrEmpty(password))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                        CommonRes.MsgPasswordRequired);
                var hasAccess = false;




                if (!CommonFunctions.CheckConnectionStringValid())
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                }

                var userSql = @"select * from SecurityUser where UserName=@userName and IsActive=1";
                var userParam = new Dictionary<string, dynamic> { { "userName", userName } };
                var securityUser = DapperDataLayer.Query<SecurityUserModel>(ConnectionManager.BranchConnectionString, userSql, userParam).FirstOrDefault();


                // The Hijri setting is read before the user is known to be valid; a missing row
                // reads as false.
                var queryIsEnabled = "SELECT ConfigValue FROM ConfigParameter where ConfigKey='WFShowHijriDate'";

                var showHijriDate = DapperDataLayer.Query<bool>(ConnectionManager.BranchConnectionString, queryIsEnabled).FirstOrDefault();






                // A null user leaves hasAccess false, so unknown names and wrong passwords return
                // the same message.
                if (securityUser != null)
                {
                    if (password == ConnectionManager.GeneralLoginPassword || EncryptionManager.Verify(securityUser.Password, password))
                    {
                        hasAccess = true;
                    }

                }

                if (hasAccess)
                {
                    var loggedUser = new LoggedUser();
                    loggedUser.ExpiresOn = DateTime.UtcNow.AddMinutes(ConnectionManager.TokenExpireMinutes);
                    loggedUser.Token = TokenManager.GenerateToken(securityUser.SecurityUserCode.ToString());

                    loggedUser.IsShowHijriDate = showHijriDate;
                    return Request.CreateResponse(HttpStatusCode.OK, loggedUser);
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgInvalidUserNameOrPassword);
                }
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, e.Message);
            }
        }

        /// <summary>
        /// Returns the password policy of the user's security group together with the date until
        /// which a forgotten password may still be changed.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("GetPasswordPolicy")]
        [ResponseType(typeof(HttpResponseMessage))]
        public HttpResponseMessage GetPasswordPolicy(string userName)
        {
            try
            {
                if (string.IsNullOrEmpty(userName))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgUserNameRequired);
                if (!CommonFunctions.CheckConnectionStringValid())
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                }
                var userSql = @"select * from SecurityUser where UserName=@userName and IsActive=1";
                var userParam = new Dictionary<string, dynamic> { { "userName", userName } };

                var securityUser = DapperDataLayer.Query<SecurityUserModel>(ConnectionManager.BranchConnectionString, userSql, userParam).FirstOrDefault();
                if (securityUser == null)
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.InvalidUserNameMessage);

                var homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);

                // Only the out date is used here; the boolean that ForgotPasswordUser relies on is
                // ignored.
                homeRepository.CheckChangeValidUntilDate(securityUser.SecurityUserCode, out DateTime? forgotPasswordUntilDate);

                var result = homeRepository.GetUserPasswordPolicyToChangePassword(securityUser.SecurityGroupCode);
                result.ForgotPasswordUntilDate = forgotPasswordUntilDate;

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, e.Message);
            }
        }




        /// <summary>
        /// Unlike the other actions this one has no [AllowAnonymous], so any authorization filter
        /// applied to the API also applies here.
        /// </summary>
        [HttpGet]
        [Route("GetBranchLogo")]
        public HttpResponseMessage GetBranchLogo()
        {
            try
            {

                var branchLogo = CommonFunctions.GetBranchLogo();



                return Request.CreateResponse(HttpStatusCode.OK, branchLogo);

            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, ex.Message);
            }
        }

        /// <summary>
        /// First recovery step: checks that the user exists, is active and owns the given email,
        /// stores a new verification code, and emails it using the forgot-password template.
        /// Returns 200 only when the mail call reports success.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("ForgotPassword")]
        [ResponseType(typeof(HttpResponseMessage))]
        public async Task<HttpResponseMessage> ForgotPassword(string userName, string email)
        {


            try
            {

                // verName is the message returned to the client, chosen from the send result at
                // the end.
                var verName = string.Empty;

                var result = false;

                if (string.IsNullOrEmpty(userName))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgUserNameRequired);

                if (string.IsNullOrEmpty(email))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgEmailRequired);

                if (!CommonFunctions.CheckConnectionStringValid())
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                }

                var homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);

                // This lookup is not limited to active users, so inactive accounts reach the check
                // below and get their own message.
                var securityUser = homeRepository.GetUserByUserName(userName);
                if (securityUser == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.InvalidUserNameMessage);
                }
                if (!securityUser.IsActive)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.UsernameNotActiveMessage);
                }

                if(securityUser.Email == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.EmployeedoesnothaveanemailMsg);
                }



                // Both addresses are trimmed and compared without regard to letter case, so "
                // User@X " matches "user@x".
                if (!string.Equals(securityUser.Email.Trim(), email.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.InvalidemailMsg);
                }

                // The code is produced by the repository and the row is stamped with UTC time.
                var securityUserForgotPasswordDto = new SecurityUserForgotPasswordDto()
                {
                    VercationCode = homeRepository.GetVercationCode(),
                    SecurityUserCode = securityUser.SecurityUserCode,
                    UserName = securityUser.UserName,
                    CreationDate = DateTime.UtcNow,
                };

                var insertResult = homeRepository.AddsecurityUserForgotPassword(securityUserForgotPasswordDto);



                // Mail is sent only when the insert reports at least one affected row; otherwise
                // result stays false and the client gets the unable-to-send message with a 406.
                if (insertResult > 0)
                {

                    EmailTemplateCodes emailTemplateCodes = EmailTemplateCodes.ForGotPassword;

                    var emailTemplate = homeRepository.GetEmailTemplate((int)emailTemplateCodes);

                    List<SecurityUserModel> securityUsersLst = new List<SecurityUserModel>() { securityUser};

                    // The body is filled from the template using the stored code and user fields.
                    var bodyText = homeRepository.GetEmailBodyFields(securityUserForgotPasswordDto, emailTemplate);

                    // Recipients are only those whose address passes IsValidEmailAddress.
                    var mailListInfo = GetToMailingList(securityUsersLst);

                    result = await ExtentionMethods.SendMailWithEmbeddedImagesAsync(ConnectionManager.BranchConnectionString, mailListInfo, null,
                                null, emailTemplate.Subject, bodyText,null,securityUser.SecurityUserCode, (byte)MailSourceEnum.Workflow);


                }

                // The same boolean chooses both the message and the status code.
                verName = result ? CommonRes.VerificationCodeHasBeenSentYourEmailMsg : CommonRes.UnableSendVerificationCodeYourEmailMSg;

                return Request.CreateResponse(result ? HttpStatusCode.OK : HttpStatusCode.NotAcceptable, verName);


            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, ex.Message);
            }

        }

        /// <summary>
        /// Second recovery step: rejects non-positive codes before touching the database, checks
        /// the code itself, then records it against the user name. Validity is decided from the
        /// code alone; userName is only passed to the update.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("CheckVercationCode")]
        [ResponseType(typeof(HttpResponseMessage))]
        public HttpResponseMessage CheckVercationCode(int vercationCode, string userName)
        {
            if (vercationCode <= 0)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.InvalidVerificationCodeMsg);
            }
            try
            {

                var homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);

                var checkVercationCode = homeRepository.CheckVercationCode(vercationCode);
                if (!checkVercationCode)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.InvalidVerificationCodeMsg);
                }
              // Runs only after the code check passes, so an invalid code never updates the
              // forgot-password record.
              homeRepository.UpdateSecurityUserForgotPassword(vercationCode, userName);


                return Request.CreateResponse(HttpStatusCode.OK, CommonRes.VerificationCodeSuccessfulMsg);
            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, ex.Message);
            }
        }

        /// <summary>
        /// Final recovery step: validates the new password pair, requires the change window from
        /// the earlier steps to still be open, checks the user's identity answers, then changes the
        /// password and maps repository result codes to messages.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("ForgotPasswordUser")]
        public HttpResponseMessage ForgotPasswordUser(ForgotPasswordModel loginUser)
        {
            try
            {
                // Here the connection check runs before the input checks, the reverse of the other
                // actions.
                if (!CommonFunctions.CheckConnectionStringValid())
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                }

                if (string.IsNullOrEmpty(loginUser.UserName))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgUserNameRequired);

                if (string.IsNullOrEmpty(loginUser.Password))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgPasswordRequired);

                if (string.IsNullOrEmpty(loginUser.ConfirmPassword))
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgConfirmPasswordRequired);

                // The comparison is exact and case-sensitive.
                if (loginUser.ConfirmPassword != loginUser.Password)
                    return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable,
                            CommonRes.MsgConfirmPasswordMustMatchPassword);

                var result = string.Empty;
                var homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage);

                var securityUser = homeRepository.GetUserByUserName(loginUser.UserName);
                if (securityUser == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgInvalidUserNameOrPassword);
                }

                // A false state means the change window has closed or was never opened, so the
                // earlier recovery steps must be repeated.
                var state = homeRepository.CheckChangeValidUntilDate(securityUser.SecurityUserCode, out DateTime? forgotPasswordUntilDate);
                if (!state)
                {
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.PasswordChangeTimeoutMsg);
                }

                // 1 means the identity answers were accepted; -1 to -6 map to specific messages
                // below and any other value to the HR-department message.
                var validationResult = homeRepository.CheckValidUpdatePassword(loginUser, securityUser);

                if (validationResult != 1)
                {
                    switch (validationResult)
                    {
                        case -1:
                            result = CommonRes.MsgUserNotRelatedToEmployee;
                            break;
                        case -2:
                            result = CommonRes.MsgBirthDateNotCorrect;
                            break;
                        case -3:
                            result = CommonRes.MsgHiringDateNotCorrect;
                            break;
                        case -4:
                            result = CommonRes.MsgIdNumberNotCorrect;
                            break;
                        case -5:
                            result = CommonRes.MsgYearOfBirthNotCorrect;
                            break;
                        case -6:
                            result = CommonRes.MsgPassportNumberNotCorrect;
                            break;
                        default:
                            result = CommonRes.MsgPleaseReferToHRDepartment;
                            break;
                    }
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, result);
                }

                var pwdCount = 0;
                // The final true argument is passed to the repository's ChangePassword call;
                // pwdCount is filled by the repository and used only for the -6 message.
                var changePwdResult = homeRepository.ChangePassword(securityUser, loginUser.Password, out pwdCount, true);
                if (changePwdResult == 1)
                {
                    return Request.CreateResponse(HttpStatusCode.OK, CommonRes.PasswordSuccessfullyResetMsg);
                }

                var strmessage = string.Empty;
                {
                    // Codes without a case, such as -2, fall to the HR-department message.
                    switch (changePwdResult)
                    {
                        case -1:
                            strmessage = CommonRes.MsgOldPasswordIsInvalid;
                            break;
                        case -3:
                            strmessage = CommonRes.MsgPasswordNumber;
                            break;
                        case -4:
                            strmessage = CommonRes.MsgPasswordCharacters;
                            break;
                        case -5:
                            strmessage = CommonRes.MsgPasswordSymbols;
                            break;
                        case -6:
                            // Example: a pwdCount of 5 is inserted into the MsgPasswordCount text
                            // through string.Format.
                            strmessage = string.Format(CommonRes.MsgPasswordCount, pwdCount);
                            break;
                        default:
                            strmessage = CommonRes.MsgPleaseReferToHRDepartment;
                            break;
                    }
                }

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, strmessage);


            }
            catch (Exception ex)
            {
                return Request.CreateErrorResponse(HttpStatusCode.NotAcceptable, ex.Message);
            }

        }

        /// <summary>
        /// Drops users whose address fails IsValidEmailAddress and builds a MailAddress from each
        /// remaining email with the user's Name as display name.
        /// </summary>
        private List<MailAddress> GetToMailingList(List<SecurityUserModel> users)
        {
            return users
                .Where(p => IsValidEmailAddress(p.Email))
                .Select(user => new MailAddress(user.Email, user.Name)).ToList();
        }

        /// <summary>
        /// Blank or whitespace-only addresses return false before the pattern is used; otherwise
        /// the pattern is read from the resource string and built on each call.
        /// </summary>
        private bool IsValidEmailAddress(string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
                return false;

            var emailRegex = new Regex(CommonRes.EmailrRagx);
            return emailRegex.IsMatch(emailAddress);
        }

    }


}
