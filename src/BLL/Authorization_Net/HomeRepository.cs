/*
 * Reads and writes employee self-service data in a SQL Server database through Dapper: password
 * recovery and change, the employee file, attendance, vacations, permissions, notifications,
 * menus, dashboard order and locations. Queries of this class go through the Query and Execute
 * helpers, which open and dispose a connection per call and pass values as parameters, while Name
 * writes the language's name column into the SQL text. Password recovery runs in order: a code is
 * drawn and stored, verified with a time limit read from ConfigParameter, checked by
 * CheckChangeValidUntilDate, and closed by ChangePassword. Most list methods return null instead
 * of an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Api.Authorization_Net.Security;
using BLL.Helper;
using Dapper;
using Models.Authorization_Net;

namespace BLL.Authorization_Net
{
    public class HomeRepository
    {
        /// <summary>
        /// The main database, used by every query unless another connection string is passed to
        /// Query, and by each CommenRepository created here.
        /// </summary>
        private readonly string connectionString;
        /// <summary>
        /// Compared with (int)Language.Arabic in Name; any other value selects the plain Name
        /// column.
        /// </summary>
        private readonly int language;
        /// <summary>
        /// Read only by GetEmployeeSalaryDetails.
        /// </summary>
        private readonly string payrollConnectionString;

        public HomeRepository(string connectionString, int language, string payrollConnectionString = null)
        {
            this.connectionString = connectionString;
            this.language = language;
            // A null or empty payroll string falls back to the main one, so salary details then
            // come from the same database as everything else.
            this.payrollConnectionString = string.IsNullOrEmpty(payrollConnectionString) ? connectionString : payrollConnectionString;
        }

        #region helpers
        // the name column of the current language
        private string Name(string alias) => alias + (language == (int)Language.Arabic ? ".Arabic_Name" : ".Name");

        // dates are passed as days, so that a date column compares with them as text and as date
        private static string Day(DateTime? date) => date?.ToString("yyyy-MM-dd");

        /// <summary>
        /// A null year gives null, which the queries read as no year filter; a year n gives the
        /// text of 1 January of n, and YearStart(year + 1) gives the exclusive end of that year,
        /// while null + 1 stays null.
        /// </summary>
        private static string YearStart(int? year) => year.HasValue ? Day(new DateTime(year.Value, 1, 1)) : null;

        /// <summary>
        /// Recomputed from DateTime.Today on each read, so the monthly counts always cover the
        /// current calendar month.
        /// </summary>
        private static DateTime MonthStart => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        /// <summary>
        /// Runs on cs when given, otherwise on the main database, and copies the rows into a List
        /// before the connection is disposed, so NullIfEmpty and the callers can test and reuse it.
        /// </summary>
        private List<T> Query<T>(string sql, object param = null, string cs = null)
        {
            using (var connection = new SqlConnection(cs ?? connectionString))
            {
                return connection.Query<T>(sql, param).ToList();
            }
        }

        /// <summary>
        /// Returns the affected row count; when param is a list, as in AddMobileDashboardOrder,
        /// Dapper runs the statement once per element.
        /// </summary>
        private int Execute(string sql, object param)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                return connection.Execute(sql, param);
            }
        }

        /// <summary>
        /// Turns an empty result into null, so callers of the list methods must test for null; the
        /// callers here that need a list replace it with an empty one.
        /// </summary>
        private static List<T> NullIfEmpty<T>(List<T> list) => list.Any() ? list : null;
        #endregion

        #region security user and password recovery
        /// <summary>
        /// Null when no user has the name; the first row when several do.
        /// </summary>
        public SecurityUserModel GetUserByUserName(string userName)
        {
            return Query<SecurityUserModel>("SELECT * FROM SecurityUser WHERE UserName = @UserName", new { UserName = userName }).FirstOrDefault();
        }

        /// <summary>
        /// Draws six-digit codes from 100000 to 999999, the upper bound of Next being exclusive,
        /// and draws again while an open request already holds the code.
        /// </summary>
        public int GetVercationCode()
        {
            var random = new Random();
            int code;
            do
                code = random.Next(100000, 1000000);
            while (CheckVercationCode(code));
            return code;
        }

        /// <summary>
        /// Stores the request as neither verified nor closed; ValidUntilDate is not written here
        /// but by UpdateSecurityUserForgotPassword. Returns the inserted row count.
        /// </summary>
        public int AddsecurityUserForgotPassword(SecurityUserForgotPasswordDto securityUserForgotPassword)
        {
            return Execute(@"INSERT INTO SecurityUserForgotPassword (SecurityUserCode, UserName, VercationCode, CreationDate, IsVerified, IsClosed)
                             VALUES (@SecurityUserCode, @UserName, @VercationCode, @CreationDate, 0, 0)", securityUserForgotPassword);
        }

        /// <summary>
        /// Null when no template has the code.
        /// </summary>
        public EmailTemplateModel GetEmailTemplate(int emailTemplateCode)
        {
            return Query<EmailTemplateModel>("SELECT * FROM EmailTemplate WHERE EmailTemplateCode = @EmailTemplateCode",
                new { EmailTemplateCode = emailTemplateCode }).FirstOrDefault();
        }

        // fills each {Field} of the template's body with the request's value of that name
        public string GetEmailBodyFields(SecurityUserForgotPasswordDto securityUserForgotPassword, EmailTemplateModel emailTemplate)
        {
            // Each public property of the request is a placeholder: a property UserName turns
            // "{UserName}" into its value, a null value becomes an empty string through
            // Convert.ToString, and placeholders with no such property stay in the text.
            var body = emailTemplate.Body;
            foreach (var property in typeof(SecurityUserForgotPasswordDto).GetProperties())
                body = body.Replace("{" + property.Name + "}", Convert.ToString(property.GetValue(securityUserForgotPassword)));
            return body;
        }

        /// <summary>
        /// True when any request not yet closed holds the code, whatever its user and whether it
        /// was verified.
        /// </summary>
        public bool CheckVercationCode(int vercationCode)
        {
            return Query<int>("SELECT ID FROM SecurityUserForgotPassword WHERE VercationCode = @VercationCode AND IsClosed = 0",
                new { VercationCode = vercationCode }).Any();
        }

        // marks the request verified and opens the period in which the password may be reset
        public void UpdateSecurityUserForgotPassword(int vercationCode, string userName)
        {
            // The validity period in minutes comes from ConfigParameter; a missing value converts
            // to 0, so ValidUntilDate is then the current time.
            var minutes = Convert.ToInt32(new CommenRepository(connectionString).GetConfigParameter(ConfigParametersKeys.ForgotPasswordValidMinutes));
            // Only an open request with both the same code and user name changes; no match changes
            // nothing and raises no error, and a second call moves ValidUntilDate forward again.
            Execute(@"UPDATE SecurityUserForgotPassword SET IsVerified = 1, ValidUntilDate = @ValidUntilDate
                      WHERE VercationCode = @VercationCode AND UserName = @UserName AND IsClosed = 0",
                new { ValidUntilDate = DateTime.Now.AddMinutes(minutes), VercationCode = vercationCode, UserName = userName });
        }

        /// <summary>
        /// Takes the latest ValidUntilDate of the user's verified, open requests and returns true
        /// with it only while that time has not passed; otherwise false with null.
        /// </summary>
        public bool CheckChangeValidUntilDate(int securityUserCode, out DateTime? forgotPasswordUntilDate)
        {
            forgotPasswordUntilDate = Query<DateTime?>(@"SELECT ValidUntilDate FROM SecurityUserForgotPassword
                      WHERE SecurityUserCode = @SecurityUserCode AND IsVerified = 1 AND IsClosed = 0 ORDER BY ValidUntilDate DESC",
                new { SecurityUserCode = securityUserCode }).FirstOrDefault();
            // A comparison with null is false, so when no row is found the value stays null and
            // the method returns false.
            if (forgotPasswordUntilDate < DateTime.Now)
                forgotPasswordUntilDate = null;
            return forgotPasswordUntilDate.HasValue;
        }

        /// <summary>
        /// Null when the group has no row; ChangePassword then uses a new PasswordPolicyModel.
        /// </summary>
        public PasswordPolicyModel GetUserPasswordPolicyToChangePassword(int securityGroupCode)
        {
            return Query<PasswordPolicyModel>(@"SELECT PasswordHasNumbers, PasswordHasCharacters, PasswordHasSymbols, PasswordHistoryCount
                      FROM SecurityGroup WHERE SecurityGroupCode = @SecurityGroupCode", new { SecurityGroupCode = securityGroupCode }).FirstOrDefault();
        }

        // 1 when every identity answer given matches the user's employee
        public int CheckValidUpdatePassword(ForgotPasswordModel forgotPassword, SecurityUserModel securityUser)
        {
            // Result codes: -1 when the user's employee row is missing, then the first failing
            // answer in this order: birth date -2, hiring date -3, ID number -4, birth year -5,
            // passport -6. An answer not given is not checked, so a request with no answers
            // returns 1.
            var employee = Query<EmployeeModel>("SELECT * FROM Employees WHERE EmployeeCode = @EmployeeCode",
                new { securityUser.EmployeeCode }).FirstOrDefault();
            if (employee == null)
                return -1;
            // Only the date parts are compared; an employee with no stored birth date fails any
            // given birth date, since null never equals a value.
            if (forgotPassword.BirthDate.HasValue && forgotPassword.BirthDate.Value.Date != employee.BirthDate?.Date)
                return -2;
            if (forgotPassword.HiringDate.HasValue && forgotPassword.HiringDate.Value.Date != employee.HiringDate?.Date)
                return -3;
            // Both sides are trimmed but compared case-sensitively, so " A12 " matches "A12" while
            // "a12" does not.
            if (!string.IsNullOrEmpty(forgotPassword.IdNumber) && forgotPassword.IdNumber.Trim() != employee.IdNumber?.Trim())
                return -4;
            if (forgotPassword.YearOfBirth.HasValue && forgotPassword.YearOfBirth != employee.BirthDate?.Year)
                return -5;
            if (!string.IsNullOrEmpty(forgotPassword.PassportNumber) && forgotPassword.PassportNumber.Trim() != employee.PassportNumber?.Trim())
                return -6;
            return 1;
        }

        // applies the group's password policy, then stores the password encrypted and keeps it in the history
        public int ChangePassword(SecurityUserModel securityUser, string password, out int passwordCount, bool isForgotPassword)
        {
            // A group without a policy row falls back to a new PasswordPolicyModel, whose default
            // property values then decide the checks.
            var policy = GetUserPasswordPolicyToChangePassword(securityUser.SecurityGroupCode) ?? new PasswordPolicyModel();
            // Set before any check, so the caller receives the history count even when the
            // password is refused.
            passwordCount = policy.PasswordHistoryCount;
            // Codes: -3 with no digit, -4 with no letter, -5 with no symbol, where a symbol is any
            // character that is neither letter nor digit, a space included; "abc1" passes the
            // first two but fails -5 when symbols are required.
            if (policy.PasswordHasNumbers && !password.Any(char.IsDigit))
                return -3;
            if (policy.PasswordHasCharacters && !password.Any(char.IsLetter))
                return -4;
            if (policy.PasswordHasSymbols && password.All(char.IsLetterOrDigit))
                return -5;

            // Newest stored passwords first by ID; all rows are read and only the first
            // passwordCount are kept, so a count of 0 skips the reuse check.
            var lastPasswords = Query<string>("SELECT Password FROM SecurityUserPasswordHistory WHERE SecurityUserCode = @SecurityUserCode ORDER BY ID DESC",
                new { securityUser.SecurityUserCode }).Take(passwordCount);
            // Each kept value is passed to EncryptionManager.Verify with the plain password; any
            // match refuses it with -6.
            if (lastPasswords.Any(p => EncryptionManager.Verify(p, password)))
                return -6;

            // The password is encrypted once and the same value is written to SecurityUser and to
            // the history, which the next reuse check reads.
            var param = new { securityUser.SecurityUserCode, Password = DALTATO.Encryption.Encryption.Encrypt(password) };
            Execute("UPDATE SecurityUser SET Password = @Password WHERE SecurityUserCode = @SecurityUserCode", param);
            Execute("INSERT INTO SecurityUserPasswordHistory (SecurityUserCode, Password, CreationDate) VALUES (@SecurityUserCode, @Password, GETDATE())", param);
            // After a recovery, every open request of the user is closed, so
            // CheckChangeValidUntilDate returns false for them and their codes no longer count in
            // CheckVercationCode.
            if (isForgotPassword)
                Execute("UPDATE SecurityUserForgotPassword SET IsClosed = 1 WHERE SecurityUserCode = @SecurityUserCode AND IsClosed = 0", param);
            return 1;
        }
        #endregion

        #region employee file
        /// <summary>
        /// Convert.ToBoolean reads the stored text: null gives false, "True" or "False" in any case
        /// give their value, and other text throws a FormatException.
        /// </summary>
        public bool IsAzure()
        {
            return Convert.ToBoolean(new CommenRepository(connectionString).GetConfigParameter(ConfigParametersKeys.IsAzure));
        }

        /// <summary>
        /// A null or empty EmployeeGuide falls back to the code with ".png", so employee 15 gives
        /// "15.png".
        /// </summary>
        public string GetEmployeeGuideByEmployeeCode(int employeeCode)
        {
            var employeeGuide = Query<string>("SELECT EmployeeGuide FROM Employees WHERE EmployeeCode = @EmployeeCode",
                new { EmployeeCode = employeeCode }).FirstOrDefault();
            return string.IsNullOrEmpty(employeeGuide) ? $"{employeeCode}.png" : employeeGuide;
        }

        /// <summary>
        /// The left joins keep the employee when job, section, department, division or location is
        /// missing, with a null name for it. Null when the employee is not found.
        /// </summary>
        public GeneralInformationModel GetGeneralnformation(int employeeCode)
        {
            return Query<GeneralInformationModel>($@"SELECT e.EmployeeCode, {Name("e")} AS EmployeeName, e.ShortName, e.Sex, {Name("j")} AS JobName,
                    {Name("s")} AS SectionName, {Name("d")} AS DepartmentName, {Name("v")} AS DivisionName, {Name("l")} AS LocationName,
                    e.HiringDate, e.BirthDate, e.IdNumber, e.Email, e.MobilePhone, e.EmployeeGuide
                FROM Employees e
                LEFT JOIN Jobs j ON j.JobCode = e.JobCode
                LEFT JOIN Sections s ON s.SectionCode = e.SectionCode
                LEFT JOIN Departments d ON d.DepartmentCode = e.DepartmentCode
                LEFT JOIN Divisions v ON v.DivisionCode = e.DivisionCode
                LEFT JOIN Location l ON l.LocationCode = e.LocationCode
                WHERE e.EmployeeCode = @EmployeeCode", new { EmployeeCode = employeeCode }).FirstOrDefault();
        }

        /// <summary>
        /// The latest main contract by start date; sub contracts are excluded. Null when there is
        /// none.
        /// </summary>
        public EmployeeContractModel GetEmployeeContract(int employeeCode)
        {
            return Query<EmployeeContractModel>("SELECT TOP 1 * FROM EmployeeContracts WHERE EmployeeCode = @EmployeeCode AND IsSubContract = 0 ORDER BY StartDate DESC",
                new { EmployeeCode = employeeCode }).FirstOrDefault();
        }

        /// <summary>
        /// Oldest sub contract first; an employee without any gets an empty list, not null.
        /// </summary>
        public List<EmployeeContractModel> GetAllEmployeesSubContracts(int employeeCode)
        {
            return Query<EmployeeContractModel>("SELECT * FROM EmployeeContracts WHERE EmployeeCode = @EmployeeCode AND IsSubContract = 1 ORDER BY StartDate",
                new { EmployeeCode = employeeCode });
        }

        /// <summary>
        /// Null when the employee has no social insurance row.
        /// </summary>
        public SocialInsuranceModel GetSocialInsurance(int employeeCode)
        {
            return Query<SocialInsuranceModel>("SELECT * FROM EmployeeSocialInsurance WHERE EmployeeCode = @EmployeeCode",
                new { EmployeeCode = employeeCode }).FirstOrDefault();
        }

        /// <summary>
        /// Newest cover first.
        /// </summary>
        public List<MedicalInsuranceModel> GetMedicalInsurance(int employeeCode)
        {
            return NullIfEmpty(Query<MedicalInsuranceModel>("SELECT * FROM EmployeeMedicalInsurance WHERE EmployeeCode = @EmployeeCode ORDER BY StartDate DESC",
                new { EmployeeCode = employeeCode }));
        }

        /// <summary>
        /// The only query on the payroll connection; the inner join drops items that have no
        /// SalaryItems row, and IsDeduction tells deductions apart from earnings.
        /// </summary>
        public List<EmployeeSalaryDetailsModel> GetEmployeeSalaryDetails(int employeeCode)
        {
            return NullIfEmpty(Query<EmployeeSalaryDetailsModel>($@"SELECT i.SalaryItemCode, {Name("s")} AS SalaryItemName, s.IsDeduction, i.Value
                FROM EmployeeSalaryItems i INNER JOIN SalaryItems s ON s.SalaryItemCode = i.SalaryItemCode
                WHERE i.EmployeeCode = @EmployeeCode ORDER BY i.SalaryItemCode", new { EmployeeCode = employeeCode }, payrollConnectionString));
        }

        public List<PromotionModel> GetEmployeesPromotion(int? employeeCode)
        {
            return NullIfEmpty(Query<PromotionModel>($@"SELECT p.EmployeeCode, p.PromotionDate, {Name("f")} AS FromJobName, {Name("t")} AS ToJobName, p.NewSalary
                FROM EmployeePromotions p LEFT JOIN Jobs f ON f.JobCode = p.FromJobCode LEFT JOIN Jobs t ON t.JobCode = p.ToJobCode
                WHERE (@EmployeeCode IS NULL OR p.EmployeeCode = @EmployeeCode) ORDER BY p.PromotionDate DESC", new { EmployeeCode = employeeCode }));
        }

        /// <summary>
        /// The inner join drops qualifications whose code has no Qualifications row; ordered by
        /// graduation year, oldest first.
        /// </summary>
        public List<QualificationModel> GetEmployeesQualifications(int? employeeCode)
        {
            return NullIfEmpty(Query<QualificationModel>($@"SELECT eq.EmployeeCode, {Name("q")} AS QualificationName, eq.University, eq.GraduationYear, eq.Grade
                FROM EmployeeQualifications eq INNER JOIN Qualifications q ON q.QualificationCode = eq.QualificationCode
                WHERE (@EmployeeCode IS NULL OR eq.EmployeeCode = @EmployeeCode) ORDER BY eq.GraduationYear", new { EmployeeCode = employeeCode }));
        }

        /// <summary>
        /// Newest card first by issue date.
        /// </summary>
        public List<HealthCardModel> GetEmployeeHealthCard(int? employeeCode)
        {
            return NullIfEmpty(Query<HealthCardModel>("SELECT * FROM EmployeeHealthCard WHERE (@EmployeeCode IS NULL OR EmployeeCode = @EmployeeCode) ORDER BY IssueDate DESC",
                new { EmployeeCode = employeeCode }));
        }

        /// <summary>
        /// Newest insurance first by start date.
        /// </summary>
        public List<ComprehensiveHealthInsuranceModel> GetComprehensiveHealthInsuranceData(int? employeeCode)
        {
            return NullIfEmpty(Query<ComprehensiveHealthInsuranceModel>("SELECT * FROM EmployeeComprehensiveHealthInsurance WHERE (@EmployeeCode IS NULL OR EmployeeCode = @EmployeeCode) ORDER BY StartDate DESC",
                new { EmployeeCode = employeeCode }));
        }

        public List<MedicalTypeModel> GetMedicalTypes()
        {
            // Code and language name of every medical type, for lookups.
            return NullIfEmpty(Query<MedicalTypeModel>($"SELECT m.MedicalTypeCode, {Name("m")} AS MedicalTypeName FROM MedicalTypes m ORDER BY m.MedicalTypeCode"));
        }

        public List<MedicalCareModel> GetMedicalCareData(int? employeeCode, int? medicalTypeCode)
        {
            // Employee and medical type filters apply independently, each only when given.
            return NullIfEmpty(Query<MedicalCareModel>($@"SELECT c.EmployeeCode, c.MedicalTypeCode, {Name("m")} AS MedicalTypeName, c.CareDate, c.Description, c.Amount
                FROM EmployeeMedicalCare c INNER JOIN MedicalTypes m ON m.MedicalTypeCode = c.MedicalTypeCode
                WHERE (@EmployeeCode IS NULL OR c.EmployeeCode = @EmployeeCode) AND (@MedicalTypeCode IS NULL OR c.MedicalTypeCode = @MedicalTypeCode)
                ORDER BY c.CareDate DESC", new { EmployeeCode = employeeCode, MedicalTypeCode = medicalTypeCode }));
        }

        public List<EmployeeLookupModel> GetEmployees()
        {
            // Code and language name of every employee, in code order.
            return NullIfEmpty(Query<EmployeeLookupModel>($"SELECT e.EmployeeCode, {Name("e")} AS EmployeeName FROM Employees e ORDER BY e.EmployeeCode"));
        }

        public List<DivisionModel> GetDivisions()
        {
            return NullIfEmpty(Query<DivisionModel>($"SELECT v.DivisionCode, {Name("v")} AS DivisionName FROM Divisions v ORDER BY v.DivisionCode"));
        }

        // the division's employees, less those on a vacation that overlaps the task's dates
        public List<EmployeeLookupModel> GetEmployeeByDivision(DateTime? taskFromDate, DateTime? taskToDate, string divisionCode, int? employeeCode)
        {
            // A single task date serves as both ends, making the test one day; with no dates
            // nothing is excluded. A vacation overlaps when it starts on or before the task's end
            // and ends on or after its start, so a task on days 10 to 12 excludes a vacation on
            // days 12 to 15.
            return NullIfEmpty(Query<EmployeeLookupModel>($@"SELECT e.EmployeeCode, {Name("e")} AS EmployeeName FROM Employees e
                WHERE e.DivisionCode = @DivisionCode AND (@EmployeeCode IS NULL OR e.EmployeeCode = @EmployeeCode)
                AND (@FromDate IS NULL OR NOT EXISTS (SELECT 1 FROM EmployeeVacations v
                    WHERE v.EmployeeCode = e.EmployeeCode AND v.FromDate <= @ToDate AND v.ToDate >= @FromDate))
                ORDER BY e.EmployeeCode",
                new { DivisionCode = divisionCode, EmployeeCode = employeeCode, FromDate = Day(taskFromDate ?? taskToDate), ToDate = Day(taskToDate ?? taskFromDate) }));
        }
        #endregion

        #region attendance
        /// <summary>
        /// Shared select for the attendance queries; the inner join drops rows of unknown
        /// employees, and the trailing space lets a WHERE clause follow.
        /// </summary>
        private string AttendanceSelect => $@"SELECT a.EmployeeCode, {Name("e")} AS EmployeeName, e.SectionCode, a.AttendanceDate, a.TimeIn, a.TimeOut,
                a.LateMinutes, a.EarlyLeaveMinutes, a.OverTimeMinutes, a.IsAbsent, a.Status
            FROM Attendance a INNER JOIN Employees e ON e.EmployeeCode = a.EmployeeCode ";

        public List<AttendanceModel> GetEmployeeAttendance(int employeeCode, int year, int month)
        {
            // The month runs from its first day up to, not including, the next month's first day;
            // AddMonths rolls December into January of the next year, and a month outside 1 to 12
            // throws in the DateTime constructor.
            var fromDate = new DateTime(year, month, 1);
            return NullIfEmpty(Query<AttendanceModel>(AttendanceSelect +
                "WHERE a.EmployeeCode = @EmployeeCode AND a.AttendanceDate >= @FromDate AND a.AttendanceDate < @ToDate ORDER BY a.AttendanceDate",
                new { EmployeeCode = employeeCode, FromDate = Day(fromDate), ToDate = Day(fromDate.AddMonths(1)) }));
        }

        // only the sections granted to the user
        public List<AttendanceModel> GetEmployeeAttendanceBySectionAndDate(List<DateTime> dateList, List<string> sections, int securityUserCode)
        {
            // Rows must fall on a listed date, in a listed section and in a section granted to the
            // user in SecurityUserSection; requested sections not granted are left out without
            // error.
            return NullIfEmpty(Query<AttendanceModel>(AttendanceSelect +
                @"WHERE a.AttendanceDate IN @Dates AND e.SectionCode IN @Sections
                  AND e.SectionCode IN (SELECT SectionCode FROM SecurityUserSection WHERE SecurityUserCode = @SecurityUserCode)
                  ORDER BY a.AttendanceDate, a.EmployeeCode",
                new { Dates = dateList.Select(d => Day(d)).ToList(), Sections = sections, SecurityUserCode = securityUserCode }));
        }

        public List<DateTime> GetAttendanceDateList()
        {
            // Each date that has attendance, newest first.
            return NullIfEmpty(Query<DateTime>("SELECT DISTINCT AttendanceDate FROM Attendance ORDER BY AttendanceDate DESC"));
        }

        public List<AttendancePureDataModel> GetAttendancePureData(int? employeeCode, DateTime? fromDate, DateTime? toDate)
        {
            // The from date is cut to its day, and the to date is made exclusive by the next day's
            // start, so a to date on day 5 at 14:00 keeps every punch through the end of day 5.
            return NullIfEmpty(Query<AttendancePureDataModel>(@"SELECT EmployeeCode, PunchTime, MachineName FROM AttendancePureData
                WHERE (@EmployeeCode IS NULL OR EmployeeCode = @EmployeeCode) AND (@FromDate IS NULL OR PunchTime >= @FromDate)
                AND (@ToDate IS NULL OR PunchTime < @ToDate) ORDER BY PunchTime",
                new { EmployeeCode = employeeCode, FromDate = Day(fromDate), ToDate = Day(toDate?.Date.AddDays(1)) }));
        }

        // each day of the month with the planned shift and the actual in and out
        public List<AttendanceScheduleModel> GetEmployeeAttendanceForSchedule(int employeeCode, int? month, int? year)
        {
            // A missing month or year takes the current one, so a month given without a year is
            // read in the current year.
            var fromDate = new DateTime(year ?? DateTime.Today.Year, month ?? DateTime.Today.Month, 1);
            var toDate = fromDate.AddMonths(1);
            // Shifts overlapping the month: starting before the next month's first day and ending
            // on or after this month's first day.
            var shifts = Query<EmployeeShiftModel>($@"SELECT s.ShiftCode, {Name("s")} AS ShiftName, s.StartTime, s.EndTime, es.FromDate, es.ToDate
                FROM EmployeeShift es INNER JOIN Shifts s ON s.ShiftCode = es.ShiftCode
                WHERE es.EmployeeCode = @EmployeeCode AND es.FromDate < @ToDate AND es.ToDate >= @FromDate",
                new { EmployeeCode = employeeCode, FromDate = Day(fromDate), ToDate = Day(toDate) });
            // A month without attendance comes back null and is replaced so the lookups below find
            // nothing instead of failing.
            var attendance = GetEmployeeAttendance(employeeCode, fromDate.Year, fromDate.Month) ?? new List<AttendanceModel>();

            // One row per calendar day, the day count being the month length, so a 30-day month
            // gives 30 rows, each filled even when no shift or attendance exists.
            return Enumerable.Range(0, (toDate - fromDate).Days).Select(i => fromDate.AddDays(i)).Select(day =>
            {
                // The first shift whose range covers the day; days with none get null shift
                // fields.
                var shift = shifts.FirstOrDefault(s => s.FromDate <= day && s.ToDate >= day);
                // Matches only an AttendanceDate equal to the day at midnight.
                var dayAttendance = attendance.FirstOrDefault(a => a.AttendanceDate == day);
                return new AttendanceScheduleModel
                {
                    Day = day,
                    ShiftName = shift?.ShiftName,
                    ShiftStartTime = shift?.StartTime,
                    ShiftEndTime = shift?.EndTime,
                    TimeIn = dayAttendance?.TimeIn,
                    TimeOut = dayAttendance?.TimeOut
                };
            }).ToList();
        }

        public int GetEmployeeOverTimeMinutes(int employeeCode)
        {
            // Overtime minutes of the current month; ISNULL gives 0 when there are no rows, and
            // the aggregate returns one row, so First finds a value.
            return Query<int>("SELECT ISNULL(SUM(OverTimeMinutes), 0) FROM Attendance WHERE EmployeeCode = @EmployeeCode AND AttendanceDate >= @FromDate AND AttendanceDate < @ToDate",
                new { EmployeeCode = employeeCode, FromDate = Day(MonthStart), ToDate = Day(MonthStart.AddMonths(1)) }).First();
        }

        public int GetAbsentDaysCount(int employeeCode)
        {
            // Absent days of the current month; COUNT returns one row, 0 when none.
            return Query<int>("SELECT COUNT(*) FROM Attendance WHERE EmployeeCode = @EmployeeCode AND IsAbsent = 1 AND AttendanceDate >= @FromDate AND AttendanceDate < @ToDate",
                new { EmployeeCode = employeeCode, FromDate = Day(MonthStart), ToDate = Day(MonthStart.AddMonths(1)) }).First();
        }
        #endregion

        #region vacations and permissions
        /// <summary>
        /// Shared select for vacation queries; vacations whose type has no VacationTypes row are
        /// dropped.
        /// </summary>
        private string VacationSelect => $@"SELECT v.EmployeeCode, v.VacationCode, {Name("t")} AS VacationName, v.FromDate, v.ToDate, v.DaysCount, v.Notes
            FROM EmployeeVacations v INNER JOIN VacationTypes t ON t.VacationCode = v.VacationCode ";

        // entitled, taken and remaining days of each vacation type in the year
        public List<BalanceCheckModel> GetEmployeeBalanceCheck(int? employeeCode, int? year)
        {
            // A missing year takes the current one.
            var balanceYear = year ?? DateTime.Today.Year;
            // A null employeeCode matches no balance row, since comparing with NULL is never true.
            var balances = Query<BalanceCheckModel>($@"SELECT b.VacationCode, {Name("t")} AS VacationName, b.Balance
                FROM EmployeeVacationBalance b INNER JOIN VacationTypes t ON t.VacationCode = b.VacationCode
                WHERE b.EmployeeCode = @EmployeeCode AND b.Year = @Year ORDER BY b.VacationCode", new { EmployeeCode = employeeCode, Year = balanceYear });
            // The year's vacations of the same types, counted by their start date.
            var taken = GetMovementVacations(employeeCode, balanceYear, balances.Select(b => b.VacationCode).ToList()) ?? new List<MovementVacationModel>();
            foreach (var balance in balances)
            {
                // A balance of 21 with vacations of 3 and 2 days gives Taken 5 and Remaining 16; a
                // vacation crossing the year's end counts wholly in the year it starts.
                balance.Taken = taken.Where(v => v.VacationCode == balance.VacationCode).Sum(v => v.DaysCount);
                balance.Remaining = balance.Balance - balance.Taken;
            }
            // Null when the employee has no balances in the year.
            return NullIfEmpty(balances);
        }

        public List<VacationModel> GetVacationDetails(int? employeeCode)
        {
            return NullIfEmpty(Query<VacationModel>(VacationSelect + "WHERE (@EmployeeCode IS NULL OR v.EmployeeCode = @EmployeeCode) ORDER BY v.FromDate DESC",
                new { EmployeeCode = employeeCode }));
        }

        public List<int> GetVacationTypesCodesinMovementVacations()
        {
            // Each vacation type used by any vacation, as a list that may be empty but is never
            // null.
            return Query<int>("SELECT DISTINCT VacationCode FROM EmployeeVacations");
        }

        public List<MovementVacationModel> GetMovementVacations(int? employeeCode, int? year, List<int> vacationCodes)
        {
            // Vacations of the listed types; with a year, only those starting in it, and without
            // one, all of them.
            return NullIfEmpty(Query<MovementVacationModel>(VacationSelect +
                @"WHERE (@EmployeeCode IS NULL OR v.EmployeeCode = @EmployeeCode) AND v.VacationCode IN @VacationCodes
                  AND (@FromDate IS NULL OR (v.FromDate >= @FromDate AND v.FromDate < @ToDate)) ORDER BY v.FromDate",
                new
                {
                    EmployeeCode = employeeCode,
                    VacationCodes = vacationCodes,
                    FromDate = YearStart(year),
                    ToDate = YearStart(year + 1)
                }));
        }

        // the remaining annual-vacation days of this year
        public decimal GetVacationAnnual(int employeeCode)
        {
            // The remaining days of all annual types are summed; no balance rows gives 0.
            var annualCodes = Query<int>("SELECT VacationCode FROM VacationTypes WHERE IsAnnual = 1");
            return GetEmployeeBalanceCheck(employeeCode, DateTime.Today.Year)?.Where(b => annualCodes.Contains(b.VacationCode)).Sum(b => b.Remaining) ?? 0;
        }

        public List<PermissionModel> GetEmployeesPermissions(int? employeeCode, byte? timePermissionTypeCode, int? year)
        {
            // Type and year filters are optional like the employee filter; the year keeps
            // permissions dated within it.
            return NullIfEmpty(Query<PermissionModel>($@"SELECT p.EmployeeCode, p.TimePermissionTypeCode, {Name("t")} AS TimePermissionTypeName,
                    p.PermissionDate, p.FromTime, p.ToTime, p.Minutes
                FROM EmployeeTimePermissions p INNER JOIN TimePermissionTypes t ON t.TimePermissionTypeCode = p.TimePermissionTypeCode
                WHERE (@EmployeeCode IS NULL OR p.EmployeeCode = @EmployeeCode)
                AND (@TimePermissionTypeCode IS NULL OR p.TimePermissionTypeCode = @TimePermissionTypeCode)
                AND (@FromDate IS NULL OR (p.PermissionDate >= @FromDate AND p.PermissionDate < @ToDate)) ORDER BY p.PermissionDate",
                new
                {
                    EmployeeCode = employeeCode,
                    TimePermissionTypeCode = timePermissionTypeCode,
                    FromDate = YearStart(year),
                    ToDate = YearStart(year + 1)
                }));
        }

        public List<VacationTypeModel> GetVacationTypes()
        {
            // Every vacation type with its annual flag, in code order.
            return NullIfEmpty(Query<VacationTypeModel>($"SELECT t.VacationCode, {Name("t")} AS VacationName, t.IsAnnual FROM VacationTypes t ORDER BY t.VacationCode"));
        }
        #endregion

        #region notifications and news
        public List<NotificationModel> GetNotificationServiceLog(EmployeeNotificationSearch search)
        {
            // The employee is required; the other filters are optional, and the to date includes
            // its whole day by comparing with the next day's start.
            return NullIfEmpty(Query<NotificationModel>(@"SELECT ID, SendByCode, NotificationTemplateTypeCode, Title, Body, CreationDate FROM NotificationServiceLog
                WHERE EmployeeId = @EmployeeId AND (@SendByCode IS NULL OR SendByCode = @SendByCode)
                AND (@NotificationTemplateTypeCode IS NULL OR NotificationTemplateTypeCode = @NotificationTemplateTypeCode)
                AND (@FromDate IS NULL OR CreationDate >= @FromDate) AND (@ToDate IS NULL OR CreationDate < @ToDate) ORDER BY CreationDate DESC",
                new
                {
                    search.EmployeeId,
                    search.SendByCode,
                    search.NotificationTemplateTypeCode,
                    FromDate = Day(search.FromCreationDate),
                    ToDate = Day(search.ToCreationDate?.Date.AddDays(1))
                }));
        }

        // the general notifications of today, for every user or for this one
        public List<NotificationModel> GetActiveNotifications(int securityUserCode)
        {
            // Shown when today lies between FromDate and ToDate inclusive; rows with no
            // SecurityUserCode go to every user.
            return NullIfEmpty(Query<NotificationModel>(@"SELECT ID, Title, Body FROM GeneralNotification
                WHERE (SecurityUserCode IS NULL OR SecurityUserCode = @SecurityUserCode) AND FromDate <= @Today AND ToDate >= @Today ORDER BY FromDate DESC",
                new { SecurityUserCode = securityUserCode, Today = Day(DateTime.Today) }));
        }

        public List<NotificationModel> GetNotification(NotificationSearch search)
        {
            // NotificationCode is read as ID so these rows fill the same model as the other
            // notification lists; the to date includes its whole day.
            return NullIfEmpty(Query<NotificationModel>(@"SELECT NotificationCode AS ID, NotificationTypeCode, Title, Body, CreationDate, ReadingStatus FROM Notifications
                WHERE SecurityUserCode = @UserCode AND (@NotificationTypeCode IS NULL OR NotificationTypeCode = @NotificationTypeCode)
                AND (@ReadingStatus IS NULL OR ReadingStatus = @ReadingStatus)
                AND (@FromDate IS NULL OR CreationDate >= @FromDate) AND (@ToDate IS NULL OR CreationDate < @ToDate) ORDER BY CreationDate DESC",
                new
                {
                    search.UserCode,
                    search.NotificationTypeCode,
                    search.ReadingStatus,
                    FromDate = Day(search.FromCreationDate),
                    ToDate = Day(search.ToCreationDate?.Date.AddDays(1))
                }));
        }

        public List<NewsModel> GetNews()
        {
            // Only active news, newest first.
            return NullIfEmpty(Query<NewsModel>("SELECT NewsCode, Title, Body, NewsDate FROM News WHERE IsActive = 1 ORDER BY NewsDate DESC"));
        }
        #endregion

        #region settings, menus and dashboard
        public List<ConfigParameterModel> GetConfigParameterByCategory(int configCategoryCode)
        {
            // Every parameter of the category, in parameter code order.
            return NullIfEmpty(Query<ConfigParameterModel>("SELECT * FROM ConfigParameter WHERE ConfigCategoryCode = @ConfigCategoryCode ORDER BY ConfigParameterCode",
                new { ConfigCategoryCode = configCategoryCode }));
        }

        /// <summary>
        /// Shared select for menus; the trailing space lets a WHERE clause follow.
        /// </summary>
        private string MenuSelect => $"SELECT m.SystemMenuCode, m.ParentId, {Name("m")} AS MenuName, m.Url, m.OrderNo FROM SystemMenu m ";

        public List<SystemMenuModel> GetSystemMenubyParent(int parentId)
        {
            // Direct children of the parent, in display order.
            return NullIfEmpty(Query<SystemMenuModel>(MenuSelect + "WHERE m.ParentId = @ParentId ORDER BY m.OrderNo", new { ParentId = parentId }));
        }

        // the menus of the user's own and his group's privileges
        public List<SystemMenuModel> GetUserSystemMenus(int securityUserCode)
        {
            // A menu appears once even when granted both directly and through the group, since it
            // is selected from SystemMenu and only tested with IN.
            return NullIfEmpty(Query<SystemMenuModel>(MenuSelect + @"WHERE m.SystemMenuCode IN (SELECT p.SystemMenuCode FROM SecurityPrivilege p
                WHERE p.ID IN (SELECT PrivilegeID FROM SecurityUserDetail WHERE SecurityUserID = @SecurityUserCode)
                OR p.ID IN (SELECT g.PrivilegeID FROM SecurityGroupDetail g INNER JOIN SecurityUser u ON u.SecurityGroupCode = g.SecurityGroupID
                            WHERE u.SecurityUserCode = @SecurityUserCode))
                ORDER BY m.OrderNo", new { SecurityUserCode = securityUserCode }));
        }

        public int SaveSecurityUserFavoriteMenu(SaveUserFavoriteMenuDto saveUserFavoriteMenu)
        {
            // Insert and SCOPE_IDENTITY run in one batch on one connection, so the new row's
            // identity is returned.
            return Query<int>(@"INSERT INTO SecurityUserFavoriteMenu (SecurityUserCode, SystemMenuCode) VALUES (@SecurityUserCode, @SystemMenuCode);
                SELECT CAST(SCOPE_IDENTITY() AS INT)", saveUserFavoriteMenu).First();
        }

        public List<SecurityUserFavoriteMenuModel> GetSecurityUserFavoriteMenu(int securityUserCode)
        {
            return NullIfEmpty(Query<SecurityUserFavoriteMenuModel>($@"SELECT f.SecurityUserFavoriteMenuCode, m.SystemMenuCode, m.ParentId, {Name("m")} AS MenuName, m.Url, m.OrderNo
                FROM SecurityUserFavoriteMenu f INNER JOIN SystemMenu m ON m.SystemMenuCode = f.SystemMenuCode
                WHERE f.SecurityUserCode = @SecurityUserCode ORDER BY f.SecurityUserFavoriteMenuCode", new { SecurityUserCode = securityUserCode }));
        }

        public int RemoveSecurityUserFavoriteMenu(int securityUserFavoriteMenuCode)
        {
            // Returns the deleted row count, 0 when the code is not found.
            return Execute("DELETE FROM SecurityUserFavoriteMenu WHERE SecurityUserFavoriteMenuCode = @SecurityUserFavoriteMenuCode",
                new { SecurityUserFavoriteMenuCode = securityUserFavoriteMenuCode });
        }

        // replaces the user's dashboard order
        public int AddMobileDashboardOrder(List<MobileDashboardOrderModel> mobileDashboardOrders, int securityUserCode)
        {
            // Every row takes the user code passed in, not one from the model.
            var rows = mobileDashboardOrders.Select(o => new { SecurityUserCode = securityUserCode, o.DashboardItemCode, o.OrderNo }).ToList();
            // The old order is deleted before the new rows are inserted one by one, so an empty
            // list leaves the user with no order.
            Execute("DELETE FROM MobileDashboardOrder WHERE SecurityUserCode = @SecurityUserCode", new { SecurityUserCode = securityUserCode });
            return Execute("INSERT INTO MobileDashboardOrder (SecurityUserCode, DashboardItemCode, OrderNo) VALUES (@SecurityUserCode, @DashboardItemCode, @OrderNo)", rows);
        }

        public List<MobileDashboardOrderModel> GetMobileDashboardOrder(int securityUserCode)
        {
            // An empty list, not null, when the user has no order.
            return Query<MobileDashboardOrderModel>("SELECT DashboardItemCode, OrderNo FROM MobileDashboardOrder WHERE SecurityUserCode = @SecurityUserCode ORDER BY OrderNo",
                new { SecurityUserCode = securityUserCode });
        }
        #endregion

        #region locations and authorities
        public List<UserAuthorityModel> GetUserAuthorityLst(int securityUserCode, byte locationCode)
        {
            // Authorities linked to the user at the given location, with the flag of the default
            // one.
            return Query<UserAuthorityModel>($@"SELECT a.AuthorityCode, {Name("a")} AS AuthorityName, au.IsDefault
                FROM AC_AuthorityUsers au INNER JOIN AC_Authority a ON a.AuthorityCode = au.AuthorityCode
                WHERE au.SecurityUserCode = @SecurityUserCode AND a.LocationCode = @LocationCode ORDER BY a.AuthorityCode",
                new { SecurityUserCode = securityUserCode, LocationCode = locationCode });
        }

        public List<int> GetUserAuthoritiesByLocation(int securityUserCode, byte locationCode)
        {
            // Only the authority codes of the same query.
            return GetUserAuthorityLst(securityUserCode, locationCode).Select(a => a.AuthorityCode).ToList();
        }

        // the location's data for one of the user's locations, null for another
        public ChangeLocationModel ChangeLocation(byte locationCode, int securityUserCode)
        {
            // The location counts only when it is linked to the user in SecurityUserLocation.
            var location = Query<SecurityUserLocationModel>(@"SELECT loc.LocationCode, loc.IsMain AS IsMainLocation
                FROM SecurityUserLocation userLoc INNER JOIN Location loc ON loc.LocationCode = userLoc.LocationCode
                WHERE userLoc.SecurityUserCode = @SecurityUserCode AND userLoc.LocationCode = @LocationCode",
                new { SecurityUserCode = securityUserCode, LocationCode = locationCode }).FirstOrDefault();
            if (location == null)
                return null;

            // UserAuthorityCode below is the first authority flagged as default, or 0 when none
            // is.
            var userAuthorityLst = GetUserAuthorityLst(securityUserCode, locationCode);
            return new ChangeLocationModel
            {
                LocationCode = location.LocationCode,
                IsMainLocation = location.IsMainLocation,
                UserAuthorityLst = userAuthorityLst,
                UserAuthorityCode = userAuthorityLst.FirstOrDefault(p => p.IsDefault)?.AuthorityCode ?? 0,
                UserAuthorities = userAuthorityLst.Select(a => a.AuthorityCode).ToList()
            };
        }
        #endregion
    }
}
