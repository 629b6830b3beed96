/*
 * Exposes HTTP endpoints under the Home route prefix for an employee's profile, contract,
 * insurance, attendance, vacation, permission, notification, menu and dashboard data, plus
 * employee images and the client logo. Each action builds its own HomeRepository per request from
 * ConnectionManager's branch and payroll connection strings and the current language. It then
 * calls one or a few repository methods and wraps the result in an HttpResponseMessage; the
 * controller holds no fields, so nothing is shared between requests except the static
 * configuration it reads. Most read actions use one convention: a null result gives 404 with the
 * no-data message, a failed connection-string check gives 406 with its message, and a caught
 * exception gives 406 carrying the exception. Image and logo actions pick Azure storage or a local
 * folder from the repository's IsAzure flag, so writers and readers must use the same file naming
 * in each store.
 */
using Api.Authorization_Net.Filter;
using Api.Authorization_Net.Helper;
using BLL;
using BLL.Authorization_Net;
using BLL.Helper;
using Models.Authorization_Net;
using Models.Authorization_Net.Resource;
using DALTATO.Dapper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace Api.Authorization_Net.Controllers
{
    /// <summary>
    /// The class-level authentication attribute applies to every action below, while the
    /// authorization action attribute is placed only on some actions, so the actions without it run
    /// with authentication alone.
    /// </summary>
    [RoutePrefix("Home")]
    [DALTATOAuthentication]
    public class HomeController : ApiController
    {
        /// <summary>
        /// Returns the employee's general record with UserImage filled from whichever image store
        /// is active, or 404 when the repository finds no record.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetGeneralInformation")]
        public async Task<HttpResponseMessage> GetGeneralInformation(int employeeCode)
        {
            try
            {
                // The language is cast to short because that is the type the repository
                // constructor takes; the same three-argument construction repeats in most actions,
                // so a change to repository construction has to be made in each of them.
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var general = homeRepository.GetGeneralnformation(employeeCode);

                if (general != null)
                {
                    // The local image file is keyed by the employee's guide, and when that is null
                    // or empty the employee code text is used instead; for example, code 1045 with
                    // an empty guide gives "1045".
                    var empGuide = string.IsNullOrEmpty(general.EmployeeGuide) ? employeeCode.ToString() : general.EmployeeGuide;
                    var isAzure = homeRepository.IsAzure();

                    // The Azure lookup is always keyed by the employee code, while the local
                    // lookup uses the guide from above. These keys must match what
                    // UpdateEmployeeImage writes, which uses the code plus ".png" in Azure and the
                    // guide as the local file name.
                    general.UserImage = isAzure ? await CommonFunctions.GetImagesUserAzure(employeeCode.ToString()) : CommonFunctions.GetImagesUserNotAzure(empGuide);

                    return Request.CreateResponse(HttpStatusCode.OK, general);
                }
                else
                {
                    // A missing record is reported as 404 with the localized no-data message. The
                    // image lookup is skipped in that case, so no storage call is made for unknown
                    // employees.
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including one from the awaited Azure image read, is turned into a
                // 406 response with the exception object as content, rather than a 500 error.
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }


        /// <summary>
        /// Returns only the employee's image. When no image is found it falls back to a base64 copy
        /// of a default PNG shipped under the application's Images folder.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetUserImage")]
        public async Task<HttpResponseMessage> GetUserImage(int employeeCode)
        {
            try
            {
                string image;
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);

                var isAzure = homeRepository.IsAzure();
                // Unlike GetGeneralInformation, the guide is passed to the local lookup exactly as
                // returned, with no fallback to the employee code text.
                var empGuide = homeRepository.GetEmployeeGuideByEmployeeCode(employeeCode);

                // The Azure branch ignores the guide and uses the employee code text, the same key
                // the Azure upload in UpdateEmployeeImage is built from.
                image = isAzure ? await CommonFunctions.GetImagesUserAzure(employeeCode.ToString()) : CommonFunctions.GetImagesUserNotAzure(empGuide);

                // A null or empty image from either store triggers the fallback, so a caller
                // always gets the default picture when that file exists.
                if (string.IsNullOrEmpty(image))
                {
                    // MapPath("~/") resolves the application root on disk, and the relative path
                    // is combined onto it to locate the default image.
                    string strImgPath = System.IO.Path.Combine(HttpContext.Current.Server.MapPath("~/"), "Images/anymnousImage.png");
                    if (System.IO.File.Exists(strImgPath))
                    {
                        Byte[] b = System.IO.File.ReadAllBytes(strImgPath);
                        // The whole file is encoded, from offset 0 through its full length, so the
                        // response carries the same base64 string format as a stored image.
                        image = Convert.ToBase64String(b, 0, b.Length);
                    }
                }

                // If the default file is also missing, the image stays null or empty and the
                // response is still 200, so callers must handle an empty body.
                return Request.CreateResponse(HttpStatusCode.OK, image);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the employee's contract list. A configuration switch decides whether this list
        /// holds all sub-contracts or only the single current contract.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("ContractInformation")]
        public HttpResponseMessage GetContractInformation(int employeeCode)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                CommenRepository commenRepository = new CommenRepository(ConnectionManager.BranchConnectionString);
                // Convert.ToBoolean parses the parameter text case-insensitively, so "True" or
                // "true" selects sub-contracts and a null value reads as false. Any other text
                // throws a FormatException, which the catch turns into 406.
                var parameterValue = Convert.ToBoolean(commenRepository.GetConfigParameter(ConfigParametersKeys.ShowEmployeesSubContracts));
                var contract = new List<EmployeeContractModel>();
                // With the switch on, every sub-contract returned by the repository is appended. A
                // null sequence from the repository makes AddRange throw, which ends in 406.
                if (parameterValue == true)
                {
                    var subContracts = homeRepository.GetAllEmployeesSubContracts(employeeCode);
                    contract.AddRange(subContracts);
                }
                else
                    contract.Add(homeRepository.GetEmployeeContract(employeeCode));

                // All() is true for an empty list, so zero sub-contracts gives 404. In
                // single-contract mode the list holds one element, so a null contract also gives
                // 404; for example, [null] gives 404 and [contract] gives 200.
                if (contract.All(c => c == null))
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, contract);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the employee's social insurance record, or 404 when the repository returns null.
        /// This action does not run the connection-string check that the attendance actions run.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("SocialInsurance")]
        public HttpResponseMessage GetSocialInsurance(int employeeCode)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);

                var socialInsurance = homeRepository.GetSocialInsurance(employeeCode);

                if (socialInsurance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, socialInsurance);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }

        }

        /// <summary>
        /// Returns the employee's medical insurance record, or 404 when the repository returns
        /// null; any exception gives 406.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("MedicalInsurance")]

        public HttpResponseMessage GetMedicalInsurance(int employeeCode)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var medicalInsurance = homeRepository.GetMedicalInsurance(employeeCode);
                if (medicalInsurance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, medicalInsurance);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }

        }

        /// <summary>
        /// Returns the employee's salary details, or 404 when the repository returns null; as with
        /// the other early actions, no connection-string check runs first.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("EmployeeSalaryDetails")]
        public HttpResponseMessage GetEmployeeSalaryDetails(int employeeCode)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);

                var employemSalaryDetails = homeRepository.GetEmployeeSalaryDetails(employeeCode);

                if (employemSalaryDetails == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employemSalaryDetails);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the employee's attendance for one month of one year. The year and month are
        /// passed to the repository unchecked, so their valid ranges are set by the repository.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("Attendance")]
        public HttpResponseMessage GetEmployeeAttendance(int employeeCode, int year, int month)
        {
            try
            {
                // The connection string is validated before the repository is built. A failure
                // returns 406 with its own message, so the caller can tell it apart from the
                // no-data 404.
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var Attendance = homeRepository.GetEmployeeAttendance(employeeCode, year, month);

                if (Attendance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, Attendance);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Takes the date list and section list from the JSON body. This action has no
        /// authorization action attribute, only the class-level authentication.
        /// </summary>
        [HttpPost]
        [Route("GetEmployeeAttendanceBySectionAndDate")]
        public HttpResponseMessage GetEmployeeAttendanceBySectionAndDate([FromBody] AttendanceRequest request)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The current user from ConnectionManager.actionBy is passed along with the
                // filters. A missing body leaves request null, and the resulting
                // NullReferenceException ends in 406.
                var Attendance = homeRepository.GetEmployeeAttendanceBySectionAndDate(request.DateList, request.Sections, ConnectionManager.actionBy);

                if (Attendance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, Attendance);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }
        /// <summary>
        /// Returns the list of attendance dates from the repository with no filter, or 404 when it
        /// returns null.
        /// </summary>
        [HttpGet]
        [Route("GetAttendanceDateList")]


        public HttpResponseMessage GetAttendanceDateList()
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var Attendance = homeRepository.GetAttendanceDateList();

                if (Attendance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, Attendance);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// This action shares the name GetEmployeeAttendance with the monthly action above; the two
        /// are told apart only by their route templates. Here the employee code and both dates are
        /// optional and go to GetAttendancePureData as they arrive.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("AttendancePureData")]
        public HttpResponseMessage GetEmployeeAttendance(int? employeeCode, DateTime? fromDate = null, DateTime? toDate = null)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var Attendance = homeRepository.GetAttendancePureData(employeeCode, fromDate, toDate);

                if (Attendance == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, Attendance);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns vacation balances. The nullable employee code and year are passed through
        /// unchanged, so a request without them leaves the repository to decide what a missing
        /// value means.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("BalanceCheck")]
        //Vacations
        public HttpResponseMessage GetEmployeeBalanceCheck(int? employeeCode, int? year)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // Only a null result gives 404. An empty collection, if the repository returns
                // one, goes out as 200.
                var employeeBalanceCheck = homeRepository.GetEmployeeBalanceCheck(employeeCode, year);

                if (employeeBalanceCheck == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employeeBalanceCheck);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns promotion records for the optional employee code, or 404 when the repository
        /// returns null.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("Promotion")]

        public HttpResponseMessage GetEmployeesPromotion(int? employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var promotions = homeRepository.GetEmployeesPromotion(employeeCode);

                if (promotions == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, promotions);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns qualification records for the optional employee code, or 404 when the repository
        /// returns null.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("EmployeesQualifications")]

        public HttpResponseMessage GetEmployeesQualifications(int? employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var employeesQualifications = homeRepository.GetEmployeesQualifications(employeeCode);

                if (employeesQualifications == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employeesQualifications);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns vacation details for the optional employee code, or 404 when the repository
        /// returns null.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("Vacation")]
        public HttpResponseMessage GetVacationDetails(int? employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var vacationDetails = homeRepository.GetVacationDetails(employeeCode);

                if (vacationDetails == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, vacationDetails);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Builds one summary object from three separate repository reads: annual vacation balance,
        /// overtime minutes and absent-day details. The action has no authorization action
        /// attribute.
        /// </summary>
        [HttpGet]
        [Route("GetInformationAttandaceEmployee")]
        public HttpResponseMessage GetInformationAttandaceEmployee(int employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                // The DTO is created here and filled one part at a time, so what is sent back is
                // whatever the three calls return, including nulls.
                var informationEmployee = new InformationEmployeeDto();
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The three reads run in sequence with no transaction. If any of them throws, the
                // catch returns 406 and none of the partly filled object is sent.
                informationEmployee.EmployeeVacationBalance = homeRepository.GetVacationAnnual(employeeCode);
                informationEmployee.EmployeeOverTimeAttandace = homeRepository.GetEmployeeOverTimeMinutes(employeeCode);
                informationEmployee.AbsentDayDetails = homeRepository.GetAbsentDaysCount(employeeCode);
                if (informationEmployee == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);
                return Request.CreateResponse(HttpStatusCode.OK, informationEmployee);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns vacation movements for an employee and year, filtered by a single vacation type
        /// or by every type found in movement vacations.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("MovementVacations")]

        public HttpResponseMessage GetMovementVacations(int? employeeCode, int? year, int? vacationCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                var movementVacations = new List<MovementVacationModel>();
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The repository always takes a list of codes. When no code is given, the list of
                // all codes found in movement vacations is fetched first, which costs a second
                // query.
                if (!vacationCode.HasValue)
                {
                    var vacationCodes = homeRepository.GetVacationTypesCodesinMovementVacations();
                    movementVacations = homeRepository.GetMovementVacations(employeeCode, year, vacationCodes);
                }
                else
                {
                    // A single requested code is wrapped in a one-element list; for example,
                    // vacationCode=3 becomes [3], so both branches call the same
                    // GetMovementVacations overload.
                    var vacationCodes = new List<int>();
                    vacationCodes.Add(vacationCode.Value);
                    movementVacations = homeRepository.GetMovementVacations(employeeCode, year, vacationCodes);
                }

                if (movementVacations == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, movementVacations);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns time permissions, optionally filtered by employee, permission type and year. The
        /// type code is a byte, so model binding rejects values outside 0 to 255 before this code
        /// runs.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("Permissions")]
        public HttpResponseMessage GetEmployeesPermissions(int? employeeCode, byte? timePermissionTypeCode, int? year)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // All three filters go to the repository exactly as received, including nulls.
                var employeesPermissions = homeRepository.GetEmployeesPermissions(employeeCode, timePermissionTypeCode, year);

                if (employeesPermissions == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employeesPermissions);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the list of vacation types, or 404 when the repository returns null. This action
        /// has no authorization action attribute.
        /// </summary>
        [HttpGet]
        [Route("VacationTypes")]
        public HttpResponseMessage GetVacationTypes()
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var attendanceVacationTypes = homeRepository.GetVacationTypes();

                if (attendanceVacationTypes == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, attendanceVacationTypes);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Stores a base64-encoded image for an employee in either Azure storage or the local image
        /// folder and returns true. There is no try/catch here, so failures propagate out of the
        /// action instead of becoming 406.
        /// </summary>
        [HttpPost]
        [Route("UpdateEmployeeImage")]
        public async Task<HttpResponseMessage> UpdateEmployeeImage(UpdateEmployeeImageDto updateEmployeeImageDto)
        {
            string connectionString = ConnectionManager.BranchConnectionString;
            HomeRepository repo = new HomeRepository(connectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
            var isAzure = repo.IsAzure();

            // This is the employee's guide, and it is used as the local file name. The Azure
            // branch does not use it.
            var employeeImage = repo.GetEmployeeGuideByEmployeeCode(updateEmployeeImageDto.EmployeeCode);
            if (isAzure)
            {
                // The Azure client is built with the storage tier configured for employee images,
                // the same tier RemoveEmployeeImage uses. GetClientLogo uses a fixed tier instead.
                AzureStorageManagement azureStorageManagement = new AzureStorageManagement((AzureServicePlanEnum)CommonConfiguration.EmployeeImagesStorageTier);

                // FromBase64String throws a FormatException on text that is not valid base64. With
                // no catch in this action, that exception leaves the action.
                byte[] bytes = Convert.FromBase64String(updateEmployeeImageDto.EmployeeImage);

                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    // The blob name is the employee code plus ".png"; for example, code 1045 gives
                    // "1045.png", the same name RemoveEmployeeImage deletes. The await sits inside
                    // the using block, so the stream is disposed only after the upload completes.
                    await azureStorageManagement.Upload(updateEmployeeImageDto.EmployeeCode.ToString() + ".png", stream);
                }
            }
            else
            {
                // A missing EmployeeImagesPhysicalPath setting makes ToString throw here, before
                // anything is deleted.
                var employeeImagesPath = ConfigurationManager.AppSettings["EmployeeImagesPhysicalPath"].ToString();

                LocalStorageManagement localStorage = new LocalStorageManagement();

                byte[] bytes = Convert.FromBase64String(updateEmployeeImageDto.EmployeeImage);

                // The old file at the guide-named path is deleted first, and the new bytes are
                // then written to that same path. With no guide nothing is deleted.
                if (!string.IsNullOrEmpty(employeeImage))
                    localStorage.DeleteFile(Path.Combine(employeeImagesPath, employeeImage));

                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    // The target path is the configured folder combined with the guide, so the
                    // local image name is the guide as stored, with no ".png" added.
                    localStorage.UPLoadFiles(stream, Path.Combine(employeeImagesPath, employeeImage));
                }
            }
            // The response is true whenever both branches finish without throwing; neither branch
            // checks a return value from the storage calls.
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }



        /// <summary>
        /// Deletes an employee's image from the active store and returns true. Although it changes
        /// data, it is exposed as an HTTP GET, and like the upload it has no try/catch.
        /// </summary>
        [HttpGet]
        [Route("RemoveEmployeeImage")]
        public async Task<HttpResponseMessage> RemoveEmployeeImage(int employeeCode)
        {
            string connectionString = ConnectionManager.BranchConnectionString;
            HomeRepository repo = new HomeRepository(connectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
            var isAzure = repo.IsAzure();
            var employeeImage = repo.GetEmployeeGuideByEmployeeCode(employeeCode);
            if (isAzure)
            {
                AzureStorageManagement azureStorageManagement = new AzureStorageManagement((AzureServicePlanEnum)CommonConfiguration.EmployeeImagesStorageTier);
                // The blob to delete is named from the employee code plus ".png", so it must stay
                // in step with the name used in UpdateEmployeeImage.
                await azureStorageManagement.DeleteFile(employeeCode.ToString() + ".png");
            }
            else
            {
                var employeeImagesPath = ConfigurationManager.AppSettings["EmployeeImagesPhysicalPath"].ToString();
                LocalStorageManagement localStorage = new LocalStorageManagement();
                // Locally, only a guide-named file is deleted; an employee without a guide has
                // nothing removed, yet the action still returns true.
                if (!string.IsNullOrEmpty(employeeImage))
                    localStorage.DeleteFile(Path.Combine(employeeImagesPath, employeeImage));
            }
            return Request.CreateResponse(HttpStatusCode.OK, true);
        }

        /// <summary>
        /// Returns the employee's attendance for schedule display. Month and year are optional and
        /// passed as received.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("MyAttendance")]
        public HttpResponseMessage MyAttendance(int employeeCode, int? month, int? year)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var attendanceList = homeRepository.GetEmployeeAttendanceForSchedule(employeeCode, month, year);

                if (attendanceList == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, attendanceList);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the client logo as a base64 string. The file name is derived from the current
        /// database name, and the file is read from Azure or from the local install path.
        /// </summary>
        [HttpGet]
        [Route("GetClientLogo")]
        public async Task<HttpResponseMessage> GetClientLogo()
        {
            try
            {
                // The logo name is the database name plus "_Logo.png"; for example, a database
                // named X gives "X_Logo.png".
                var logo = ConnectionManager.dbName + "_Logo.png";

                HomeRepository repo = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var isAzure = repo.IsAzure();

                var image = string.Empty;
                if (isAzure)
                {
                    // Both helpers return base64 text, so the response format is the same
                    // whichever store holds the logo.
                    image = await GetAttachmentLogoAzure(logo);
                }
                else
                {
                    image = GetAttachmentLogoNotAzure(logo);
                }
                return Request.CreateResponse(HttpStatusCode.OK, image);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }
        /// <summary>
        /// Reads the logo bytes from Azure storage and encodes them as base64.
        /// </summary>
        private async Task<string> GetAttachmentLogoAzure(string logo)
        {
            // This uses the fixed Plan1 tier rather than the configured employee image tier, so
            // the logo must live in the store that tier selects.
            AzureStorageManagement fileSharesManager = new AzureStorageManagement(AzureServicePlanEnum.Plan1);

            // If ReadFile returns null, the encoding on the next line throws; the exception
            // reaches GetClientLogo's catch and becomes 406.
            byte[] b = await fileSharesManager.ReadFile(logo);
            var image = Convert.ToBase64String(b, 0, b.Length);

            return image;
        }
        /// <summary>
        /// Reads the logo from an Images folder under the configured install path and encodes it as
        /// base64.
        /// </summary>
        private string GetAttachmentLogoNotAzure(string logo)
        {
            var localStorageManager = new LocalStorageManagement();
            var path = ConfigurationManager.AppSettings["ErpPhysicalPath"].ToString();

            // The folder is built by plain string concatenation, so ErpPhysicalPath must end with
            // a backslash; for example, "D:\\Erp\\" gives "D:\\Erp\\Images\\X_Logo.png", but
            // "D:\\Erp" gives "D:\\ErpImages\\X_Logo.png".
            var FILES = Path.Combine(path + "Images\\", logo);
            byte[] b = localStorageManager.ReadFile(FILES);
            var image = Convert.ToBase64String(b, 0, b.Length);

            return image;
        }

        /// <summary>
        /// Returns employees in a division, optionally limited by a task date range and a single
        /// employee code. This action has no authorization action attribute.
        /// </summary>
        [HttpGet]
        [Route("GetEmployeeByDivision")]
        public HttpResponseMessage GetEmployeeByDivision(string divisionCode, DateTime? dtTaskFromDate = null, DateTime? dtTaskToDate = null, int? employeeCode = null)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The repository takes the dates first, then the division, then the employee code,
                // an order different from this action's parameters, so a call that follows the
                // action's order would pass values in the wrong positions.
                var employeeByDivision = homeRepository.GetEmployeeByDivision(dtTaskFromDate, dtTaskToDate, divisionCode, employeeCode);

                if (employeeByDivision == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employeeByDivision);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns all employees from the repository with no filter, or 404 when it returns null.
        /// </summary>
        [HttpGet]
        [Route("GetEmployees")]
        public HttpResponseMessage GetEmployees()
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var employees = homeRepository.GetEmployees();

                if (employees == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, employees);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns all divisions, or 404 when the repository returns null.
        /// </summary>
        [HttpGet]
        [Route("GetDivisions")]
        public HttpResponseMessage GetDivisions()
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var divisions = homeRepository.GetDivisions();

                if (divisions == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, divisions);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Searches the notification service log for one employee, with optional send channel,
        /// template type and creation date range.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetNotificationServiceLog")]
        public HttpResponseMessage GetNotificationServiceLog(int employeeId, byte? sendByCode = null, int? notificationTemplateTypeCode = null, DateTime? fromCreationDate = null, DateTime? toCreationDate = null)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The query values are packed into a search object so that the unset optional
                // filters travel to the repository as nulls.
                var search = new EmployeeNotificationSearch()
                {
                    EmployeeId = employeeId,
                    SendByCode = sendByCode,
                    NotificationTemplateTypeCode = notificationTemplateTypeCode,
                    FromCreationDate = fromCreationDate,
                    ToCreationDate = toCreationDate
                };
                var notifications = homeRepository.GetNotificationServiceLog(search);

                if (notifications == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, notifications);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the employee's health card data, or 404 when the repository returns null.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetHealthCard")]
        public HttpResponseMessage GetHealthCard(int? employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var result = homeRepository.GetEmployeeHealthCard(employeeCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns comprehensive health insurance data for the optional employee code, or 404 when
        /// the repository returns null.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetComprehensiveHealthInsurance")]
        public HttpResponseMessage GetComprehensiveHealthInsurance(int? employeeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var result = homeRepository.GetComprehensiveHealthInsuranceData(employeeCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the medical type list with no connection-string check, or 404 when the
        /// repository returns null.
        /// </summary>
        [HttpGet]
        [Route("GetMedicalTypes")]
        public HttpResponseMessage GetMedicalTypes()
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var medicalTypes = homeRepository.GetMedicalTypes();

                if (medicalTypes == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, medicalTypes);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }
        /// <summary>
        /// Returns medical care data, optionally filtered by employee and medical type.
        /// </summary>
        [DALTATOAuthorizationAction]
        [HttpGet]
        [Route("GetMedicalCare")]
        public HttpResponseMessage GetMedicalCare(int? employeeCode, int? medicalTypeCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var result = homeRepository.GetMedicalCareData(employeeCode, medicalTypeCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the system menu entries under one parent id, or 404 when the repository returns
        /// null.
        /// </summary>
        [HttpGet]
        [Route("GetSystemMenubyParent")]
        public HttpResponseMessage GetSystemMenubyParent(int parentId)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                var result = homeRepository.GetSystemMenubyParent(parentId);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the active general notifications for the current user.
        /// </summary>
        [HttpGet]
        [Route("GetGeneralNotifications")]
        public HttpResponseMessage GetGeneralNotifications()
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);


                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);
                // The user comes from ConnectionManager.actionBy and not from the request, so the
                // query string cannot change whose notifications are read.
                var result = homeRepository.GetActiveNotifications(ConnectionManager.actionBy);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Searches the current user's notifications by type, creation date range and reading
        /// status. All filters are optional, and there is no connection-string check.
        /// </summary>
        [HttpGet]
        [Route("GetNotification")]
        public HttpResponseMessage GetNotification(int? notificationTypeCode = null, DateTime? fromCreationDate = null, DateTime? toCreationDate = null, int? readingStatus = null)
        {
            try
            {
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, ConnectionManager.PayrollConnectionString);

                // UserCode is taken from ConnectionManager.actionBy while the other fields come
                // from the query string, so every search is scoped to the current user.
                var search = new NotificationSearch()
                {
                    NotificationTypeCode = notificationTypeCode,
                    FromCreationDate = fromCreationDate,
                    ToCreationDate = toCreationDate,
                    UserCode = ConnectionManager.actionBy,
                    ReadingStatus = readingStatus
                };

                var notifications = homeRepository.GetNotification(search);

                if (notifications == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, notifications);
            }
            catch (System.Exception ex)
            {

                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Returns the news list, or 404 when the repository returns null.
        /// </summary>
        [HttpGet]
        [Route("GetNews")]
        public HttpResponseMessage GetNews()
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                // From here on, the repository gets an empty payroll connection string, unlike the
                // employee data actions above, which pass ConnectionManager's payroll connection
                // string.
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                var result = homeRepository.GetNews();

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }


        /// <summary>
        /// Returns the configuration parameters of one category, or 404 when the repository returns
        /// null.
        /// </summary>
        [HttpGet]
        [Route("GetConfigParameterByCategory")]
        public HttpResponseMessage GetConfigParameterByCategory(int configCategoryCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                var result = homeRepository.GetConfigParameterByCategory(configCategoryCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }


        /// <summary>
        /// Returns the menus available to the given user code. The code comes from the query
        /// string, not from ConnectionManager.actionBy.
        /// </summary>
        [HttpGet]
        [Route("GetUserSystemMenus")]
        public HttpResponseMessage GetUserSystemMenus(int userCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                var result = homeRepository.GetUserSystemMenus(userCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Saves a favorite menu entry from the request body and returns the integer the repository
        /// produces.
        /// </summary>
        [HttpPost]
        [Route("SaveSecurityUserFavoriteMenu")]
        public HttpResponseMessage SaveSecurityUserFavoriteMenu(SaveUserFavoriteMenuDto systemMenuDto)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                // There is no null check on the result because it is an int. Whatever the
                // repository returns goes out with 200.
                int result = homeRepository.SaveSecurityUserFavoriteMenu(systemMenuDto);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }


        /// <summary>
        /// Returns the favorite menus for the given user code, or 404 when the repository returns
        /// null.
        /// </summary>
        [HttpGet]
        [Route("GetSecurityUserFavoriteMenu")]
        public HttpResponseMessage GetSecurityUserFavoriteMenu(int userCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                var result = homeRepository.GetSecurityUserFavoriteMenu(userCode);

                if (result == null)
                    return Request.CreateResponse(HttpStatusCode.NotFound, AuthorizationRes.MsgNoDataExist);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Removes a favorite menu entry by its code and returns the repository's integer result.
        /// Like RemoveEmployeeImage, it changes data through an HTTP GET.
        /// </summary>
        [HttpGet]
        [Route("RemoveSecurityUserFavoriteMenu")]
        public HttpResponseMessage RemoveSecurityUserFavoriteMenu(int securityUserFavoriteMenuCode)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);

                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                int result = homeRepository.RemoveSecurityUserFavoriteMenu(securityUserFavoriteMenuCode);

                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }

        /// <summary>
        /// Stores the dashboard ordering sent in the body for the current user and returns the
        /// repository's integer result.
        /// </summary>
        [HttpPost]
        [Route("AddMobileDashboardOrder")]
        public HttpResponseMessage AddMobileDashboardOrder(List<MobileDashboardOrderModel> mobileDashboardOrders)
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                // The list is attributed to ConnectionManager.actionBy, so the body does not say
                // whose dashboard it is.
                int result = homeRepository.AddMobileDashboardOrder(mobileDashboardOrders, ConnectionManager.actionBy);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }
        /// <summary>
        /// Returns the current user's dashboard ordering. There is no null check, so a null result
        /// is still sent with 200.
        /// </summary>
        [HttpGet]
        [Route("GetMobileDashboardOrder")]
        public HttpResponseMessage GetMobileDashboardOrder()
        {
            try
            {
                if (!CommonFunctions.CheckConnectionStringValid())
                    return Request.CreateResponse(HttpStatusCode.NotAcceptable, CommonRes.MsgConnectionStringIsNotValid);
                HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
                // The user again comes from ConnectionManager.actionBy, matching the user that
                // AddMobileDashboardOrder saves under.
                var result = homeRepository.GetMobileDashboardOrder(ConnectionManager.actionBy);
                return Request.CreateResponse(HttpStatusCode.OK, result);
            }
            catch (System.Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.NotAcceptable, ex);
            }
        }
        
        /// <summary>
        /// Switches the current user to the given location code and returns the repository's
        /// result. There is no connection-string check and no try/catch, so any exception leaves
        /// the action.
        /// </summary>
        [HttpGet]
        [Route("ChangeLocation")]
        public HttpResponseMessage ChangeLocation(byte locationCode)
        {
            // The repository is built with an empty payroll connection string, and the location
            // change is recorded against ConnectionManager.actionBy.
            HomeRepository homeRepository = new HomeRepository(ConnectionManager.BranchConnectionString, (short)CommonConfiguration.CurrentLanguage, "");
            var result = homeRepository.ChangeLocation(locationCode, ConnectionManager.actionBy);
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }

    }
}
