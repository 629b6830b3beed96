/*
 * Fixed English texts for sign-in, password, verification-code and employee-record checks, plus an
 * e-mail pattern, all exposed as static getters that return constant literals. LoginTests compares
 * several replies to these texts word for word, so rewording one of them breaks those asserts.
 */
namespace Models.Authorization_Net.Resource
{
    public static class CommonRes
    {
        public static string EmailrRagx => @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";
        public static string EmployeedoesnothaveanemailMsg => "The employee does not have an e-mail";
        public static string InvalidUserNameMessage => "Invalid user name";
        public static string InvalidVerificationCodeMsg => "Invalid verification code";
        public static string InvalidemailMsg => "Invalid e-mail";
        public static string MsgBirthDateNotCorrect => "Birth date is not correct";
        public static string MsgConfirmPasswordMustMatchPassword => "Confirm password must match password";
        public static string MsgConfirmPasswordRequired => "Confirm password is required";
        public static string MsgConnectionStringIsNotValid => "Connection string is not valid";
        public static string MsgEmailRequired => "E-mail is required";
        public static string MsgHiringDateNotCorrect => "Hiring date is not correct";
        public static string MsgIdNumberNotCorrect => "ID number is not correct";
        public static string MsgInvalidUserNameOrPassword => "Invalid user name or password";
        public static string MsgOldPasswordIsInvalid => "Old password is invalid";
        public static string MsgPassportNumberNotCorrect => "Passport number is not correct";
        public static string MsgPasswordCharacters => "Password must contain letters";
        /// <summary>
        /// {0} is a composite-format slot, so the count goes in through string.Format; 5, for
        /// example, gives "Password must not be one of the last 5 passwords".
        /// </summary>
        public static string MsgPasswordCount => "Password must not be one of the last {0} passwords";
        public static string MsgPasswordNumber => "Password must contain numbers";
        public static string MsgPasswordRequired => "Password is required";
        public static string MsgPasswordSymbols => "Password must contain symbols";
        public static string MsgPleaseReferToHRDepartment => "Please refer to the HR department";
        public static string MsgUserNameRequired => "User name is required";
        public static string MsgUserNotRelatedToEmployee => "The user is not related to an employee";
        public static string MsgYearOfBirthNotCorrect => "Year of birth is not correct";
        public static string PasswordChangeTimeoutMsg => "The time to change the password has ended";
        public static string PasswordSuccessfullyResetMsg => "Password successfully reset";
        public static string UnableSendVerificationCodeYourEmailMSg => "Unable to send the verification code to your e-mail";
        public static string UsernameNotActiveMessage => "The user name is not active";
        public static string VerificationCodeHasBeenSentYourEmailMsg => "The verification code has been sent to your e-mail";
        public static string VerificationCodeSuccessfulMsg => "Verification code is correct";
    }
}
