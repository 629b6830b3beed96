/*
 * Request and result shapes for attendance, shifts, vacations and time permissions; they hold data
 * only, with no logic. Times of day are kept as strings while dates are DateTime, and minute
 * counts are ints.
 */
using System;
using System.Collections.Generic;

namespace Models.Authorization_Net
{
    public class AttendanceRequest
    {
        /// <summary>
        /// Neither list is initialized, so both stay null unless set.
        /// </summary>
        public List<DateTime> DateList { get; set; }
        public List<string> Sections { get; set; }
    }

    public class AttendanceModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string SectionCode { get; set; }
        public DateTime AttendanceDate { get; set; }
        public string TimeIn { get; set; }
        public string TimeOut { get; set; }
        public int LateMinutes { get; set; }
        public int EarlyLeaveMinutes { get; set; }
        public int OverTimeMinutes { get; set; }
        /// <summary>
        /// Defaults to false when never set.
        /// </summary>
        public bool IsAbsent { get; set; }
        public string Status { get; set; }
    }

    public class AttendancePureDataModel
    {
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Each row is one raw punch with a time and machine name; no in or out direction is
        /// stored.
        /// </summary>
        public DateTime PunchTime { get; set; }
        public string MachineName { get; set; }
    }

    public class EmployeeShiftModel
    {
        public int ShiftCode { get; set; }
        public string ShiftName { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class AttendanceScheduleModel
    {
        public DateTime Day { get; set; }
        public string ShiftName { get; set; }
        public string ShiftStartTime { get; set; }
        public string ShiftEndTime { get; set; }
        public string TimeIn { get; set; }
        public string TimeOut { get; set; }
    }

    public class BalanceCheckModel
    {
        public int VacationCode { get; set; }
        public string VacationName { get; set; }
        /// <summary>
        /// Balance, Taken and Remaining are decimal, so they can hold fractions of a day.
        /// </summary>
        public decimal Balance { get; set; }
        public decimal Taken { get; set; }
        public decimal Remaining { get; set; }
    }

    public class VacationModel
    {
        public int EmployeeCode { get; set; }
        public int VacationCode { get; set; }
        public string VacationName { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// A decimal that can hold part days such as 0.5.
        /// </summary>
        public decimal DaysCount { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// Adds no members, so it carries exactly the VacationModel fields.
    /// </summary>
    public class MovementVacationModel : VacationModel
    {
    }

    public class VacationTypeModel
    {
        public int VacationCode { get; set; }
        public string VacationName { get; set; }
        public bool IsAnnual { get; set; }
    }

    public class InformationEmployeeDto
    {
        public decimal EmployeeVacationBalance { get; set; }
        public int EmployeeOverTimeAttandace { get; set; }
        public int AbsentDayDetails { get; set; }
    }

    public class PermissionModel
    {
        public int EmployeeCode { get; set; }
        public int TimePermissionTypeCode { get; set; }
        public string TimePermissionTypeName { get; set; }
        public DateTime PermissionDate { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        /// <summary>
        /// Nullable, unlike the int minute counts in AttendanceModel, so it may be left without a
        /// value.
        /// </summary>
        public int? Minutes { get; set; }
    }
}
