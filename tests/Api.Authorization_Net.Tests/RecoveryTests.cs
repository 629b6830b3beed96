/*
 * Drives the forgotten-password flow through the Login routes: a code is requested and mailed,
 * then confirmed, and finally a reset is posted and checked against identity answers and the
 * password policy. The code is read straight from the Branch1 table with Sql, and the mail from
 * the fixture's mail folder. A reset sent before confirmation is refused. Confirming opens a
 * window of about 30 minutes, and a successful reset closes it again.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;
using static Api.Authorization_Net.Tests.ServiceFixture;

namespace Api.Authorization_Net.Tests
{
    [Collection("service")]
    public class RecoveryTests
    {
        /// <summary>
        /// FromObject copies the answer object's properties into JSON fields; with no answers it
        /// starts from an empty object. UserName is then set, and one value goes into both Password
        /// and ConfirmPassword. For example, new { YearOfBirth = 1990 } becomes a body of four
        /// fields. A mismatch can only be sent with Send directly.
        /// </summary>
        private static Task<Response> Reset(string userName, string password, object answers = null)
        {
            var body = Newtonsoft.Json.Linq.JObject.FromObject(answers ?? new { });
            body["UserName"] = userName;
            body["Password"] = body["ConfirmPassword"] = password;
            return Send(HttpMethod.Post, "Login/ForgotPasswordUser", body);
        }

        [Fact]
        public async Task ForgottenPasswordIsResetThroughTheMailedCode()
        {
            var sent = await Get("Login/ForgotPassword?userName=mona&email=MONA@example.com");
            Assert.Equal("The verification code has been sent to your e-mail", sent.Message);
            // Takes the last output line when the table holds more than one row for user 7; that
            // code must be the one quoted in the mail.
            var code = Sql("Branch1", "SELECT VercationCode FROM SecurityUserForgotPassword WHERE SecurityUserCode = 7;").Last();
            // Single() fails unless the mail folder holds exactly one .eml file.
            var mail = File.ReadAllText(Directory.GetFiles(MailFolder, "*.eml").Single());
            Assert.Contains("To: \"Mona Samy\" <mona@example.com>", mail);
            Assert.Contains($"Dear mona, your verification code is {code}.", mail);
            // Before the code is confirmed, the policy has no until-date, and a reset is refused
            // as if its time had run out.
            Assert.Null((await Get("Login/GetPasswordPolicy?userName=mona")).Json["ForgotPasswordUntilDate"].ToObject<DateTime?>());
            Assert.Equal("The time to change the password has ended", (await Reset("mona", "New#Pass9")).Message);

            Assert.Equal("Verification code is correct", (await Get($"Login/CheckVercationCode?vercationCode={code}&userName=mona")).Message);
            var policy = (await Get("Login/GetPasswordPolicy?userName=mona")).Json;
            Assert.Equal(2, (int)policy["PasswordHistoryCount"]);
            // Confirming sets the until-date about 30 minutes ahead; the one-minute margin on each
            // side absorbs request time.
            Assert.InRange((DateTime)policy["ForgotPasswordUntilDate"], DateTime.Now.AddMinutes(29), DateTime.Now.AddMinutes(31));
            var reset = await Reset("mona", "New#Pass9", new { BirthDate = new DateTime(1992, 11, 30), PassportNumber = "B7654321" });
            Assert.Equal("Password successfully reset", reset.Message);
            Assert.Equal(HttpStatusCode.OK, reset.Status);

            // %23 is the escaped '#'. The new password logs in, the old one is refused, and the
            // successful reset has cleared the until-date again.
            Assert.Equal(HttpStatusCode.OK, (await Get("Login/Login?userName=mona&password=New%23Pass9")).Status);
            Assert.Equal("Invalid user name or password", (await Get("Login/Login?userName=mona&password=Old%23Pass1")).Message);
            Assert.Null((await Get("Login/GetPasswordPolicy?userName=mona")).Json["ForgotPasswordUntilDate"].ToObject<DateTime?>());
        }

        [Fact]
        public async Task ForgotPasswordAndCodeRefuseBadRequests()
        {
            Assert.Equal("Invalid user name", (await Get("Login/ForgotPassword?userName=nobody&email=a@b.com")).Message);
            Assert.Equal("The user name is not active", (await Get("Login/ForgotPassword?userName=inactive&email=inactive@example.com")).Message);
            Assert.Equal("The employee does not have an e-mail", (await Get("Login/ForgotPassword?userName=noemail&email=a@b.com")).Message);
            Assert.Equal("Invalid e-mail", (await Get("Login/ForgotPassword?userName=sara&email=other@example.com")).Message);
            Assert.Equal("Invalid verification code", (await Get("Login/CheckVercationCode?vercationCode=0&userName=sara")).Message);
            // Both codes get the same message, so the answer does not reveal why a code failed.
            Assert.Equal("Invalid verification code", (await Get("Login/CheckVercationCode?vercationCode=12&userName=sara")).Message);
            // a failure answers with its message alone
            Assert.Single((await Send(HttpMethod.Post, "Login/ForgotPasswordUser")).Json);
        }

        [Fact]
        public async Task ResetChecksTheIdentityAnswersAndThePolicy()
        {
            // Inserts verified rows with a far-future ValidUntilDate directly, so resets can be
            // tried without mail: user 1 is tied to an employee and user 8 is not.
            Sql("Branch1", @"INSERT INTO SecurityUserForgotPassword (SecurityUserCode, UserName, VercationCode, IsVerified, ValidUntilDate)
                VALUES (1, 'ahmed', 1, 1, '2999-01-01 00:00:00'), (8, 'direct', 2, 1, '2999-01-01 00:00:00');");
            // Stores an older password for user 1, encrypted with Encryption.Encrypt, so the
            // history rule has an entry to reject.
            Sql("Branch1", $"INSERT INTO SecurityUserPasswordHistory (SecurityUserCode, Password) VALUES (1, '{DALTATO.Encryption.Encryption.Encrypt("Older#1")}');");

            Assert.Equal("The user is not related to an employee", (await Reset("direct", "Any#Pass1")).Message);
            // Each request carries one wrong identity answer, and the refusal names that field;
            // the correct values are gathered in answers below.
            Assert.Equal("Birth date is not correct", (await Reset("ahmed", "Any#Pass1", new { BirthDate = new DateTime(1990, 5, 21) })).Message);
            Assert.Equal("Hiring date is not correct", (await Reset("ahmed", "Any#Pass1", new { HiringDate = new DateTime(2015, 3, 2) })).Message);
            Assert.Equal("ID number is not correct", (await Reset("ahmed", "Any#Pass1", new { IdNumber = "1" })).Message);
            Assert.Equal("Year of birth is not correct", (await Reset("ahmed", "Any#Pass1", new { YearOfBirth = 1991 })).Message);
            Assert.Equal("Passport number is not correct", (await Reset("ahmed", "Any#Pass1", new { PassportNumber = "X" })).Message);

            var answers = new { BirthDate = new DateTime(1990, 5, 20), HiringDate = new DateTime(2015, 3, 1), IdNumber = "29005201234567", YearOfBirth = 1990 };
            // With correct answers, the password rules come next: digits, letters and symbols are
            // each required, and reuse of the last two passwords is refused.
            Assert.Equal("Password must contain numbers", (await Reset("ahmed", "Any#Pass", answers)).Message);
            Assert.Equal("Password must contain letters", (await Reset("ahmed", "1234#5", answers)).Message);
            Assert.Equal("Password must contain symbols", (await Reset("ahmed", "AnyPass1", answers)).Message);
            Assert.Equal("Password must not be one of the last 2 passwords", (await Reset("ahmed", "Older#1", answers)).Message);
            // Sent directly because Reset always puts the same value in both password fields.
            var mismatch = await Send(HttpMethod.Post, "Login/ForgotPasswordUser", new { UserName = "ahmed", Password = "A#1", ConfirmPassword = "B#1" });
            Assert.Equal("Confirm password must match password", mismatch.Message);
        }
    }
}
