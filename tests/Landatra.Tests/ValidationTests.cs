/*
 * Checks the form rules of the login, sign-up and forgot-password view models, each built with
 * null dependencies after TestHome.New gives the test a fresh home folder and container. Each step
 * sets model fields, runs a validate method or command, and reads the message stored under that
 * field's key in ValidationErrors.
 */
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.ViewModel;
using Xunit;

namespace Landatra.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void LoginNamesEachFieldThatFails()
        {
            TestHome.New();
            var login = new LoginViewModel(null, null, null);

            login.LoginModel.Username = "not-an-email";
            login.LoginModel.Password = "short";
            Assert.False(login.Validate());
            Assert.Equal("Please enter a valid email address.", login.ValidationErrors[AppConstant.LoginEmailValidationKey]);
            // Validate checks only the login email; the password rule is applied when
            // ValidatePasssword is called separately.
            Assert.False(login.ValidationErrors.ContainsKey(AppConstant.LoginPasswordValidationKey));
            Assert.False(login.ValidatePasssword());
            Assert.Equal("Your password must include at least one symbol and be 8 or more characters long.", login.ValidationErrors[AppConstant.LoginPasswordValidationKey]);

            login.LoginModel.Username = "user@example.com";
            login.LoginModel.Password = "Passw0rd!";
            // A passing Validate leaves no errors, so the password message recorded above is gone
            // as well.
            Assert.True(login.Validate());
            Assert.Empty(login.ValidationErrors);
            // A plus tag and a long top-level domain are both accepted.
            login.LoginModel.Username = "ada+news@example.museum";
            Assert.True(login.Validate());
        }

        [Fact]
        public void SignupRefusesEmptyNamesAMalformedEmailAndAPasswordWithoutASymbol()
        {
            TestHome.New();
            var signup = new SignupViewModel(null, null, null, null, null);

            // With both names empty the command stays on the BaseInfo step and records a message
            // for each missing name.
            signup.SignupCommand.Execute();
            Assert.Equal("BaseInfo", signup.ViewState);
            Assert.Equal("First name is required.", signup.ValidationErrors[AppConstant.FirstNameValidationKey]);
            Assert.Equal("Last name is required.", signup.ValidationErrors[AppConstant.LastNameValidationKey]);

            signup.SignupModel.FirstName = "Ada";
            signup.SignupModel.LastName = "Lovelace";
            // Valid names let the command move past BaseInfo; the malformed email then holds it at
            // the Email step.
            signup.SignupCommand.Execute();
            signup.SignupModel.Email = "ada@";
            signup.SignupCommand.Execute();
            Assert.Equal("Email", signup.ViewState);
            Assert.Equal("Please enter a valid email address.", signup.ValidationErrors[AppConstant.EmailValidationKey]);
            signup.SignupModel.Email = "ada+news@example.museum";
            Assert.True(signup.ValidateEmail());

            // Eight letters meet the length rule but not the symbol rule, so the password is
            // refused.
            signup.SignupModel.Password = "abcdefgh";
            Assert.False(signup.ValidatePasssword());
            Assert.Equal("Your password must include at least one symbol and be 8 or more characters long.", signup.ValidationErrors[AppConstant.PasswordValidationKey]);
        }

        [Fact]
        public void ForgotPasswordNeedsAValidEmailBeforeAnyRequest()
        {
            TestHome.New();
            var forgot = new ForgotPasswordViewModel(null, null, null);

            forgot.ResetPasswordCommand.Execute();
            Assert.Equal("Email address is required.", forgot.ValidationErrors["EmailAddress"]);

            // Text without an @ swaps the required-field message for the format message under the
            // same key.
            forgot.EmailAddress = "someone.example.com";
            forgot.ResetPasswordCommand.Execute();
            Assert.Equal("Please enter a valid email address.", forgot.ValidationErrors["EmailAddress"]);
        }
    }
}
