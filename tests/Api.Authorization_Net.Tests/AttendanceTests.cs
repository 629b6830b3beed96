/*
 * Checks the attendance, vacation and time-permission endpoints under Home against seeded data for
 * employee 100. Each test calls ServiceFixture's Home or PostHome helper and reads its Json.
 * Because the class is in the "service" collection, its tests never run in parallel with other
 * classes of that collection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static Api.Authorization_Net.Tests.ServiceFixture;

namespace Api.Authorization_Net.Tests
{
    [Collection("service")]
    public class AttendanceTests
    {
        /// <summary>
        /// Read once per test run; the balance and movement asserts expect the seeded rows to fall
        /// in this current year.
        /// </summary>
        private static readonly int Year = DateTime.Today.Year;

        [Fact]
        public async Task AttendanceOfTheMonth()
        {
            var days = (await Home("Attendance?employeeCode=100&year=2026&month=1")).Json;
            // Each day becomes date:TimeIn:LateMinutes:IsAbsent. On 5 January the 10 late minutes
            // are the gap between the 09:10 punch and the 09:00 shift start that MyAttendance
            // reports. 6 January is absent, with an empty TimeIn and zero late minutes.
            Assert.Equal(new[] { "2026-01-05:09:10:10:False", "2026-01-06::0:True" },
                days.Select(d => $"{(DateTime)d["AttendanceDate"]:yyyy-MM-dd}:{d["TimeIn"]}:{d["LateMinutes"]}:{d["IsAbsent"]}"));
        }

        [Fact]
        public async Task AttendanceOfTheUsersSectionsOnly()
        {
            var rows = (await PostHome("GetEmployeeAttendanceBySectionAndDate", new { DateList = new[] { new DateTime(2026, 1, 5) }, Sections = new[] { "S1", "S2", "S3" } })).Json;
            // The order is asserted, and employee 103 must not appear, although GetEmployees lists
            // it.
            Assert.Equal(new[] { 100, 101, 102 }, rows.Select(r => (int)r["EmployeeCode"]));
        }

        [Fact]
        public async Task DatesAndPunches()
        {
            var dates = (await Home("GetAttendanceDateList")).Json.Select(d => (DateTime)d).ToList();
            // The date list must come newest first.
            Assert.Equal(dates.OrderByDescending(d => d), dates);
            Assert.Contains(new DateTime(2026, 1, 5), dates);
            Assert.Equal(new[] { "09:10", "17:00" }, (await Home("AttendancePureData?employeeCode=100&fromDate=2026-01-05&toDate=2026-01-05")).Json.Select(p => $"{(DateTime)p["PunchTime"]:HH:mm}"));
            // Without a date range the same endpoint returns all three of the employee's punches,
            // not just the two from 5 January.
            Assert.Equal(3, (await Home("AttendancePureData?employeeCode=100")).Json.Count());
        }

        [Fact]
        public async Task MyAttendanceGivesEachDayWithShiftAndPunches()
        {
            var days = (await Home("MyAttendance?employeeCode=100&month=1&year=2026")).Json;
            // January gives 31 rows, one per day. Index 4 is 5 January, with its shift and
            // punches; index 19 is 20 January, which has no shift.
            Assert.Equal(31, days.Count());
            Assert.Equal("Morning 09:00-17:00 09:10-17:00", $"{days[4]["ShiftName"]} {days[4]["ShiftStartTime"]}-{days[4]["ShiftEndTime"]} {days[4]["TimeIn"]}-{days[4]["TimeOut"]}");
            Assert.Null((string)days[19]["ShiftName"]);
            // Blank month and year fall back to today's month, so the expected count follows the
            // clock.
            Assert.Equal(DateTime.DaysInMonth(Year, DateTime.Today.Month), (await Home("MyAttendance?employeeCode=100&month=&year=")).Json.Count());
        }

        [Fact]
        public async Task BalancesVacationsAndMovements()
        {
            var balances = (await Home($"BalanceCheck?employeeCode=100&year={Year}")).Json;
            // Each line is Balance/Taken/Remaining: Annual is 21-3=18 and Sick is 10-2=8.
            Assert.Equal(new[] { "Annual 21/3/18", "Sick 10/2/8" }, balances.Select(b => $"{b["VacationName"]} {(int)b["Balance"]}/{(int)b["Taken"]}/{(int)b["Remaining"]}"));
            Assert.Equal(new[] { "Flu", "Family", "Last year" }, (await Home("Vacation?employeeCode=100")).Json.Select(v => (string)v["Notes"]));
            // The year filter drops "Last year", and this endpoint lists Family before Flu, unlike
            // Vacation; vacation code 2 narrows the list to Flu.
            Assert.Equal(new[] { "Family", "Flu" }, (await Home($"MovementVacations?employeeCode=100&year={Year}&vacationCode=")).Json.Select(v => (string)v["Notes"]));
            Assert.Equal(new[] { "Flu" }, (await Home($"MovementVacations?employeeCode=100&year={Year}&vacationCode=2")).Json.Select(v => (string)v["Notes"]));
            Assert.Equal(new[] { "Annual", "Sick", "Unpaid" }, (await Home("VacationTypes")).Json.Select(t => (string)t["VacationName"]));
        }

        [Fact]
        public async Task InformationOfTheCurrentMonth()
        {
            var information = (await Home("GetInformationAttandaceEmployee?employeeCode=100")).Json;
            // 18 is the same figure as the Annual remaining that BalanceCheck gives.
            Assert.Equal("18 150 1", $"{(int)information["EmployeeVacationBalance"]} {information["EmployeeOverTimeAttandace"]} {information["AbsentDayDetails"]}");
        }

        [Fact]
        public async Task PermissionsByTypeAndYear()
        {
            Assert.Equal(new[] { "2026-01-10" }, (await Home("Permissions?employeeCode=100&timePermissionTypeCode=1&year=2026")).Json.Select(p => $"{(DateTime)p["PermissionDate"]:yyyy-MM-dd}"));
            // Blank type and year give three rows covering both types, so blank values widen the
            // query instead of matching nothing.
            Assert.Equal(new[] { "Personal", "Personal", "Official" }, (await Home("Permissions?employeeCode=100&timePermissionTypeCode=&year=")).Json.Select(p => (string)p["TimePermissionTypeName"]));
        }
    }
}
