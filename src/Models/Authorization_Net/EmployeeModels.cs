/*
 * Read shapes for an employee's profile, contracts, insurance, salary items, promotions,
 * qualifications and medical records, plus small lookups. Most dates and amounts are nullable, so
 * a missing value stays null instead of becoming DateTime.MinValue or 0.
 */
using System;

namespace Models.Authorization_Net
{
    public class GeneralInformationModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ShortName { get; set; }
        public string Sex { get; set; }
        public string JobName { get; set; }
        public string SectionName { get; set; }
        public string DepartmentName { get; set; }
        public string DivisionName { get; set; }
        public string LocationName { get; set; }
        public DateTime? HiringDate { get; set; }
        public DateTime? BirthDate { get; set; }
        public string IdNumber { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string EmployeeGuide { get; set; }
        /// <summary>
        /// Held as a string, not bytes, so any image travels in text form.
        /// </summary>
        public string UserImage { get; set; }
    }

    public class UpdateEmployeeImageDto
    {
        public int EmployeeCode { get; set; }
        /// <summary>
        /// The new image is passed as a string together with the employee code it is stored
        /// against.
        /// </summary>
        public string EmployeeImage { get; set; }
    }

    public class EmployeeContractModel
    {
        public int ContractCode { get; set; }
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Sub-contracts are flagged on each contract row rather than held in a separate type.
        /// </summary>
        public bool IsSubContract { get; set; }
        public string ContractType { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Nullable, so a contract may have no salary value.
        /// </summary>
        public decimal? Salary { get; set; }
    }

    public class SocialInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public string InsuranceNumber { get; set; }
        public DateTime? InsuranceDate { get; set; }
        public decimal? InsuranceSalary { get; set; }
        public decimal? EmployeeShare { get; set; }
        /// <summary>
        /// The employee and company shares are separate nullable decimals; nothing in this class
        /// ties them to InsuranceSalary.
        /// </summary>
        public decimal? CompanyShare { get; set; }
    }

    public class MedicalInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public string InsuranceCompany { get; set; }
        public string CardNumber { get; set; }
        public string Category { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class EmployeeSalaryDetailsModel
    {
        public int SalaryItemCode { get; set; }
        public string SalaryItemName { get; set; }
        /// <summary>
        /// IsDeduction is the only field here that tells a deduction from other items; Value is a
        /// non-nullable decimal that defaults to 0.
        /// </summary>
        public bool IsDeduction { get; set; }
        public decimal Value { get; set; }
    }

    public class PromotionModel
    {
        public int EmployeeCode { get; set; }
        public DateTime? PromotionDate { get; set; }
        public string FromJobName { get; set; }
        public string ToJobName { get; set; }
        public decimal? NewSalary { get; set; }
    }

    public class QualificationModel
    {
        public int EmployeeCode { get; set; }
        public string QualificationName { get; set; }
        public string University { get; set; }
        /// <summary>
        /// A nullable int year, so an unset year is null rather than 0.
        /// </summary>
        public int? GraduationYear { get; set; }
        public string Grade { get; set; }
    }

    public class HealthCardModel
    {
        public int EmployeeCode { get; set; }
        public string CardNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class ComprehensiveHealthInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public string PolicyNumber { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public decimal? Value { get; set; }
    }

    public class MedicalTypeModel
    {
        public int MedicalTypeCode { get; set; }
        public string MedicalTypeName { get; set; }
    }

    public class MedicalCareModel
    {
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Repeats both fields of MedicalTypeModel, so each row carries its own type name.
        /// </summary>
        public int MedicalTypeCode { get; set; }
        public string MedicalTypeName { get; set; }
        public DateTime? CareDate { get; set; }
        public string Description { get; set; }
        public decimal? Amount { get; set; }
    }

    public class EmployeeLookupModel
    {
        /// <summary>
        /// Only a code and a name, the smallest employee shape in this file.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
    }

    public class DivisionModel
    {
        /// <summary>
        /// Division codes are strings, while employee codes are ints.
        /// </summary>
        public string DivisionCode { get; set; }
        public string DivisionName { get; set; }
    }
}
