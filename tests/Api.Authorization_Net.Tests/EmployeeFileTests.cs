/*
 * Exercises the employee-file endpoints under Home: general information in two languages, employee
 * images, the client logo, contracts, insurance, salary, promotions, medical care and division
 * listings. Images and the logo are checked both from files and from blob storage. Some tests
 * switch ConfigParameter rows in the Branch1 database through Sql, then set them back to 'false'
 * in finally, so later tests see 'false' even after a failed assert.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Xunit;
using static Api.Authorization_Net.Tests.ServiceFixture;

namespace Api.Authorization_Net.Tests
{
    [Collection("service")]
    public class EmployeeFileTests
    {
        /// <summary>
        /// Read from disk on each use; GetUserImage must return exactly these bytes,
        /// base64-encoded, whenever an employee has no stored image.
        /// </summary>
        private static string Placeholder => Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Root, "src", "Images", "anymnousImage.png")));

        [Fact]
        public async Task GeneralInformationInTheRequestsLanguage()
        {
            var general = (await Home("GetGeneralInformation?employeeCode=100")).Json;
            // Each expected text pairs with the field name at the same position in the second
            // array.
            Assert.Equal(new[] { "Ahmed Ali", "Senior accountant", "Payables", "Accounts", "Finance", "Head office" },
                new[] { "EmployeeName", "JobName", "SectionName", "DepartmentName", "DivisionName", "LocationName" }.Select(f => (string)general[f]));
            Assert.Equal(new DateTime(2015, 3, 1), (DateTime)general["HiringDate"]);
            // Passing "ar" must turn DivisionName into its Arabic text, while the plain call gives
            // "Finance".
            Assert.Equal("المالية", (string)(await Home("GetGeneralInformation?employeeCode=100", "ar")).Json["DivisionName"]);
            Assert.Equal(HttpStatusCode.NotFound, (await Home("GetGeneralInformation?employeeCode=999")).Status);
        }

        [Theory]
        [InlineData("false")]
        [InlineData("true")]
        public async Task EmployeeImageIsStoredShownAndRemoved(string isAzure)
        {
            // Both theory cases run the same round trip, once with IsAzure 'false' and once with
            // 'true', so images are checked both on disk and in blob storage.
            Sql("Branch1", $"UPDATE ConfigParameter SET ConfigValue = '{isAzure}' WHERE ConfigKey = 'IsAzure';");
            try
            {
                // 101 has an EmployeeGuide file name, 100 has none
                foreach (var code in new[] { 100, 101 })
                {
                    // Order matters: each code must start with the placeholder, so an image left
                    // behind by an earlier case fails here. The remove step brings back that state
                    // for the next code and the next theory case.
                    Assert.Equal(Placeholder, (string)(await Home($"GetUserImage?employeeCode={code}")).Json);
                    Assert.True((bool)(await PostHome("UpdateEmployeeImage", new { EmployeeCode = code, EmployeeImage = "AQIDBA==" })).Json);
                    Assert.Equal("AQIDBA==", (string)(await Home($"GetUserImage?employeeCode={code}")).Json);
                    // GetGeneralInformation must carry the same stored image in its UserImage
                    // field.
                    Assert.Equal("AQIDBA==", (string)(await Home($"GetGeneralInformation?employeeCode={code}")).Json["UserImage"]);
                    Assert.True((bool)(await Home($"RemoveEmployeeImage?employeeCode={code}")).Json);
                    Assert.Equal(Placeholder, (string)(await Home($"GetUserImage?employeeCode={code}")).Json);
                }
            }
            finally
            {
                Sql("Branch1", "UPDATE ConfigParameter SET ConfigValue = 'false' WHERE ConfigKey = 'IsAzure';");
            }
        }

        [Fact]
        public async Task ClientLogoFromTheFolderOrTheBlobStorage()
        {
            // First read with IsAzure still 'false', so the logo comes from the folder.
            Assert.Equal(Convert.ToBase64String(new byte[] { 4, 5, 6 }), (string)(await Home("GetClientLogo")).Json);
            // UseDevelopmentStorage=true targets the local Azure Storage emulator. The upload
            // overwrites any earlier copy, so reruns work, and it runs before the flag is switched
            // on.
            var container = new BlobContainerClient("UseDevelopmentStorage=true", "hrms");
            container.CreateIfNotExists();
            container.GetBlobClient("Branch1_Logo.png").Upload(new BinaryData(new byte[] { 7, 8 }), true);
            Sql("Branch1", "UPDATE ConfigParameter SET ConfigValue = 'true' WHERE ConfigKey = 'IsAzure';");
            try
            {
                // With the flag on, the reply must be the blob's bytes rather than the folder's.
                Assert.Equal(Convert.ToBase64String(new byte[] { 7, 8 }), (string)(await Home("GetClientLogo")).Json);
            }
            finally
            {
                Sql("Branch1", "UPDATE ConfigParameter SET ConfigValue = 'false' WHERE ConfigKey = 'IsAzure';");
            }
        }

        [Fact]
        public async Task ContractOrAllSubContracts()
        {
            Assert.Equal(new[] { "Permanent" }, (await Home("ContractInformation?employeeCode=100")).Json.Select(c => (string)c["ContractType"]));
            // With the flag off, an unknown employee's reply carries this message text.
            Assert.Equal("No data exist", (await Home("ContractInformation?employeeCode=999")).Message);
            Sql("Branch1", "UPDATE ConfigParameter SET ConfigValue = 'true' WHERE ConfigKey = 'ShowEmployeesSubContracts';");
            try
            {
                // With ShowEmployeesSubContracts on, the two sub-contracts replace the single
                // "Permanent" contract.
                Assert.Equal(new[] { "Project X", "Project Y" }, (await Home("ContractInformation?employeeCode=100")).Json.Select(c => (string)c["ContractType"]));
                var none = await Home("ContractInformation?employeeCode=999");
                // Concatenating the enum gives its name, so this one assert checks both status and
                // message: "NotFound No data exist".
                Assert.Equal(HttpStatusCode.NotFound + " No data exist", $"{none.Status} {none.Message}");
            }
            finally
            {
                Sql("Branch1", "UPDATE ConfigParameter SET ConfigValue = 'false' WHERE ConfigKey = 'ShowEmployeesSubContracts';");
            }
        }

        [Fact]
        public async Task InsuranceAndSalary()
        {
            Assert.Equal("SI-100", (string)(await Home("SocialInsurance?employeeCode=100")).Json["InsuranceNumber"]);
            // Employee 101 has no social insurance row, so the message text is checked.
            Assert.Equal("No data exist", (await Home("SocialInsurance?employeeCode=101")).Message);
            Assert.Equal("MI-100", (string)(await Home("MedicalInsurance?employeeCode=100")).Json[0]["CardNumber"]);
            var salary = (await Home("EmployeeSalaryDetails?employeeCode=100")).Json;
            // Each salary line is name:value:IsDeduction; only the tax line is a deduction.
            Assert.Equal(new[] { "Basic salary:5000:False", "Income tax:450.5:True" },
                salary.Select(i => $"{i["SalaryItemName"]}:{(decimal)i["Value"]}:{i["IsDeduction"]}"));
        }

        [Fact]
        public async Task PromotionsAndQualifications()
        {
            var promotion = (await Home("Promotion?employeeCode=100")).Json[0];
            Assert.Equal("Accountant > Senior accountant", $"{promotion["FromJobName"]} > {promotion["ToJobName"]}");
            Assert.Equal("Bachelor of commerce", (string)(await Home("EmployeesQualifications?employeeCode=100")).Json[0]["QualificationName"]);
            // Here only the NotFound status is asserted, not a message text.
            Assert.Equal(HttpStatusCode.NotFound, (await Home("Promotion?employeeCode=101")).Status);
        }

        [Fact]
        public async Task HealthAndMedicalCare()
        {
            Assert.Equal("HC-100", (string)(await Home("GetHealthCard?employeeCode=100")).Json[0]["CardNumber"]);
            Assert.Equal(1200m, (decimal)(await Home("GetComprehensiveHealthInsurance?employeeCode=100")).Json[0]["Value"]);
            Assert.Equal(new[] { "Dental", "Eyes" }, (await Home("GetMedicalTypes")).Json.Select(t => (string)t["MedicalTypeName"]));
            // Medical type 2 keeps only the Glasses record, while a blank type gives both records.
            Assert.Equal(new[] { "Glasses" }, (await Home("GetMedicalCare?employeeCode=100&medicalTypeCode=2")).Json.Select(c => (string)c["Description"]));
            Assert.Equal(2, (await Home("GetMedicalCare?employeeCode=100&medicalTypeCode=")).Json.Count());
        }

        [Fact]
        public async Task EmployeesDivisionsAndADivisionsFreeEmployees()
        {
            // All four seeded employees, in code order.
            Assert.Equal(new[] { 100, 101, 102, 103 }, (await Home("GetEmployees")).Json.Select(e => (int)e["EmployeeCode"]));
            Assert.Equal(new[] { "Finance", "Operations" }, (await Home("GetDivisions")).Json.Select(d => (string)d["DivisionName"]));
            // 102 is on vacation from 1 to 5 March
            Assert.Equal(new[] { 100, 101 }, (await Home("GetEmployeeByDivision?divisionCode=V1&dtTaskFromDate=2026-03-04&dtTaskToDate=2026-03-10")).Json.Select(e => (int)e["EmployeeCode"]));
            // From 6 March the range no longer overlaps 102's vacation, and employeeCode narrows
            // the list to 102 alone.
            Assert.Equal(new[] { 102 }, (await Home("GetEmployeeByDivision?divisionCode=V1&dtTaskFromDate=2026-03-06&dtTaskToDate=2026-03-10&employeeCode=102")).Json.Select(e => (int)e["EmployeeCode"]));
        }
    }
}
