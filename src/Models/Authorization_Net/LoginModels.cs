/*
 * Shapes for login input, the stored security user, the large LoggedUser payload, and
 * password-reset and password-policy data. LoggedUser starts every list property as an empty list,
 * so callers can add to or enumerate them without null checks. Its AdminCommRelatedData, and the
 * lists in the other classes, stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class LoginDto
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FcmToken { get; set; }
    }

    public class SecurityUserModel
    {
        public int SecurityUserCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Nullable, so a security user need not have an employee code.
        /// </summary>
        public int? EmployeeCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public int SecurityLevel { get; set; }
        public bool IsActive { get; set; }
        public bool IsFirstLogin { get; set; }
        /// <summary>
        /// An int status rather than a bool, so more than two states fit.
        /// </summary>
        public int RandomPasswordStatus { get; set; }
        public string MobileLang { get; set; }
        public string MobileSkin { get; set; }
        public bool AttendanceByProject { get; set; }
    }

    public class ValidateLogin
    {
        /// <summary>
        /// Two independent flags; both can be true at once.
        /// </summary>
        public bool ChangeDefaultPassword { get; set; }
        public bool IsFirstLogin { get; set; }
    }

    public class LoggedUser
    {
        public string Token { get; set; }
        public DateTime ExpiresOn { get; set; }
        public string UserName { get; set; }
        public int UserCode { get; set; }
        public string Lang { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? EmployeeCode { get; set; }
        public bool AttendanceByProject { get; set; }
        public bool WorkByOfflineFingerPrint { get; set; }
        public string MobileSkin { get; set; }
        public string SectionCode { get; set; }
        public string DepartmentCode { get; set; }
        /// <summary>
        /// A plain int here but int? in EmployeeModel, so a null location has to become a value
        /// such as 0 before it fits.
        /// </summary>
        public int LocationCode { get; set; }
        public bool IsMainLocation { get; set; }
        public string ShortName { get; set; }
        public string ShortNameAr { get; set; }
        public string Sex { get; set; }
        public List<int> UserEmployees { get; set; } = new List<int>();
        public List<string> UserSections { get; set; } = new List<string>();
        public List<string> UserDepartments { get; set; } = new List<string>();
        public List<string> UserDivisions { get; set; } = new List<string>();
        public List<int> UserEmployeesFullOption { get; set; } = new List<int>();
        public List<LabelsNameDto> LabelsName { get; set; } = new List<LabelsNameDto>();
        public List<SecurityUserLocationModel> UserLocations { get; set; } = new List<SecurityUserLocationModel>();
        /// <summary>
        /// Privileges are held as ints, the same type as SecurityPrivilegeModel.ID.
        /// </summary>
        public List<int> UserPrivileges { get; set; } = new List<int>();
        public List<RequestTypeDto> RequestTypes { get; set; } = new List<RequestTypeDto>();
        /// <summary>
        /// Groups the authority list, the current authority code and the mode.
        /// </summary>
        public AdminCommRelatedData AdminCommRelatedData { get; set; }
        public bool IsGeneralPassword { get; set; }
        public bool IsSendMail { get; set; }
        /// <summary>
        /// A byte here but an int in SecurityUserModel, so copying the level needs a cast.
        /// Unchecked, a level of 300 would become 44.
        /// </summary>
        public byte SecurityLevel { get; set; }
        public string UserImage { get; set; }
        /// <summary>
        /// These display switches and the others below default to false when not set.
        /// </summary>
        public bool IsShowHijriDate { get; set; }
        public string CountryCode { get; set; }
        public bool HasWhatsAppService { get; set; }
        public bool HideGeneralInformationData { get; set; }
        /// <summary>
        /// An int that is 0 when unset.
        /// </summary>
        public int MonthOfEndYear { get; set; }
        public bool HideTotalAttendanceDetail { get; set; }
        public bool RoundSalaryDetailsToInteger { get; set; }
        public bool DisplayEmployeeShortName { get; set; }
        public string EmployeesImageURL { get; set; }
    }

    public class EmployeeModel
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string ShortName { get; set; }
        public string ShortNameAr { get; set; }
        public string Sex { get; set; }
        public string SectionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string DivisionCode { get; set; }
        /// <summary>
        /// Nullable here, unlike LoggedUser.LocationCode.
        /// </summary>
        public int? LocationCode { get; set; }
        public DateTime? HiringDate { get; set; }
        public DateTime? BirthDate { get; set; }
        public string IdNumber { get; set; }
        public string PassportNumber { get; set; }
    }

    public class LabelsNameDto
    {
        public int LabelCode { get; set; }
        public string LabelKey { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class AppModuleModel
    {
        public int AppModuleCode { get; set; }
        public string Name { get; set; }
        public bool IsLicensed { get; set; }
    }

    public class SystemMenuModuleModel
    {
        public int SystemMenuCode { get; set; }
        /// <summary>
        /// Links one menu to one module by their codes.
        /// </summary>
        public int AppModuleCode { get; set; }
    }

    public class SecurityPrivilegeModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a privilege can exist without a menu code.
        /// </summary>
        public int? SystemMenuCode { get; set; }
    }

    public class SecurityUserLocationModel
    {
        public int LocationCode { get; set; }
        public string LocationName { get; set; }
        public string LocationNameAr { get; set; }
        public bool IsMainLocation { get; set; }
    }

    public class UserAuthorityModel
    {
        public int AuthorityCode { get; set; }
        public string AuthorityName { get; set; }
        /// <summary>
        /// A flag on each authority; nothing in this class stops several from being flagged.
        /// </summary>
        public bool IsDefault { get; set; }
    }

    public class AdminCommRelatedData
    {
        public List<UserAuthorityModel> UserAuthorityLst { get; set; }
        public int UserAuthorityCode { get; set; }
        public List<int> UserAuthorities { get; set; }
        public int ACAuthorityCode { get; set; }
        public int CEOAuthorityCode { get; set; }
        /// <summary>
        /// Stored as a byte, so mode values range from 0 to 255.
        /// </summary>
        public byte ACMode { get; set; }
    }

    public class ChangeLocationModel
    {
        public int LocationCode { get; set; }
        public bool IsMainLocation { get; set; }
        /// <summary>
        /// Repeats the three authority fields of AdminCommRelatedData alongside the new location.
        /// </summary>
        public List<UserAuthorityModel> UserAuthorityLst { get; set; }
        public int UserAuthorityCode { get; set; }
        public List<int> UserAuthorities { get; set; }
    }

    public class RequestTypeDto
    {
        public int RequestTypeId { get; set; }
        public string RequestTypeName { get; set; }
        public string RequestTypeNameEn { get; set; }
        public bool IsMobile { get; set; }
    }

    public class SecurityUserForgotPasswordDto
    {
        public int SecurityUserCode { get; set; }
        public string UserName { get; set; }
        public int VercationCode { get; set; }
        public DateTime CreationDate { get; set; }
    }

    public class EmailTemplateModel
    {
        public int EmailTemplateCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class ForgotPasswordModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Password and ConfirmPassword are separate strings; nothing in this class compares them.
        /// </summary>
        public string ConfirmPassword { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string IdNumber { get; set; }
        /// <summary>
        /// Every identity field here is optional: each date, number or year may be null.
        /// </summary>
        public int? YearOfBirth { get; set; }
        public string PassportNumber { get; set; }
    }

    public class PasswordPolicyModel
    {
        public bool PasswordHasNumbers { get; set; }
        public bool PasswordHasCharacters { get; set; }
        public bool PasswordHasSymbols { get; set; }
        public int PasswordHistoryCount { get; set; }
        /// <summary>
        /// Nullable, so no date at all can be recorded.
        /// </summary>
        public DateTime? ForgotPasswordUntilDate { get; set; }
    }
}
