/*
 * Drives the sign-in side of the app on the simulated phone, starting each test from a fresh
 * welcome screen. It covers skipping as a guest with the location prompts answered each way,
 * logging in and its refusals, demo sign-out, sign-up, password reset, social sign-in, log-out,
 * and a log-in started from the guest library. Welcome boots with no stored preferences, so every
 * prompt appears. Tests read the rendered screen, the activity stack through Stack, the default
 * shared preferences and the server's store.
 */
using System;
using System.Linq;
using Android.Content;
using AndroidX.Preference;
using Landatra.Mobile.Android.Standard;
using Landatra.Mobile.Android.Standard.Helper;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Database.Standard.Repository;
using Xunit;

namespace Landatra.Tests
{
    public class SignInTests : PhoneTest
    {
        private AndroidStandIn.Device Welcome()
        {
            var phone = Boot();
            phone.WaitForActivity("WelcomeView");
            return phone;
        }

        /// <summary>
        /// Preferences are read through the current activity, so callers use this inside phone.Run.
        /// </summary>
        private static ISharedPreferences Prefs(AndroidStandIn.Device phone) => PreferenceManager.GetDefaultSharedPreferences(phone.CurrentActivity);

        /// <summary>
        /// Activity class names, bottom first, used to check what Back would return to.
        /// </summary>
        private static string[] Stack(AndroidStandIn.Device phone) => phone.Activities.Select(a => a.GetType().Name).ToArray();

        [Fact]
        public void SkipAllowAndTurningLocationOnLeadHomeWithTheLiveCard()
        {
            var phone = Welcome();
            // Location services start off and the GPS is set to a fixed position, so after both
            // permissions are allowed the app asks to turn location on before showing home.
            phone.LocationEnabled = false;
            phone.SetGps(39.8017, -89.6437);
            phone.Tap("tvSkip");
            Answer(phone, "Location Permission", "Allow");
            Answer(phone, "access this device's location?", "Allow");
            Answer(phone, "Turn on location services?", "OK");
            phone.WaitForText("Spring Symphony Gala");
            // The live card icon shows that a live performance was found for the position.
            Assert.Contains("ImageView ivLive @drawable/home3CardLive", phone.Render());
            // Answering the prompts stores that location was checked.
            Assert.True(phone.Run(() => Prefs(phone).GetBoolean("is_location_permission_checked", false)));
            phone.Tap("llNearby");
            phone.WaitForText("Toolbar toolbar \"Nearby Performances\"");
            phone.WaitForText("Spring Symphony Gala");
            phone.Back();
            phone.Tap("llLive");
            phone.WaitForText("Toolbar toolbar \"Live Performances\"");
            phone.WaitForText("Spring Symphony Gala");
            // The live list leaves out the performance that is not live.
            Assert.DoesNotContain("Chamber Evening", phone.Render());
            phone.Back();

            phone.Tap("home");
            // Menu entry 5 opens settings. Explore there must replace settings rather than stack
            // on it, so AppSettingsView is gone from the stack.
            phone.PickItem("lvMenu", 5);
            phone.Tap("llExplore");
            phone.WaitForActivity("AllLocationView");
            Assert.DoesNotContain("AppSettingsView", Stack(phone));
        }

        [Fact]
        public void DenyIsRememberedWhenTheAppStartsAgain()
        {
            var phone = Welcome();
            phone.Tap("tvSkip");
            // Denying the app's own prompt skips the system prompt and goes straight to the city
            // list.
            Answer(phone, "Location Permission", "Deny");
            phone.WaitForActivity("AllLocationView");

            // After a restart, the stored deny means neither the app's prompt nor the system's
            // appears again.
            phone.Restart();
            phone.WaitForActivity("WelcomeView");
            phone.Tap("tvSkip");
            phone.WaitForActivity("AllLocationView");
            Assert.Equal(new[] { "WelcomeView", "AllLocationView" }, Stack(phone));
            Assert.DoesNotContain("[system dialog]", phone.Render());
        }

        [Fact]
        public void ASystemPromptDenyLeadsToTheCityListWithItsMenu()
        {
            var phone = Welcome();
            phone.Tap("tvSkip");
            Answer(phone, "Location Permission", "Allow");
            // Denying at the system prompt also leads to the city list, and its menu works; entry
            // 2 opens the FAQs.
            Answer(phone, "access this device's location?", "Deny");
            phone.WaitForActivity("AllLocationView");
            Explore(phone);
            phone.Tap("home");
            phone.PickItem("lvMenu", 2);
            phone.WaitForActivity("FaqsView");
        }

        [Fact]
        public void LogInRefusesEmptyFieldsAWrongPasswordAndNoInternet()
        {
            var phone = Welcome();
            // Empty fields give the general failure dialog plus an error on the email box.
            LogIn(phone, "", "");
            Answer(phone, MessageConstant.LoginFailed, "OK");
            Assert.Contains("EditText txtEmail hint \"Email\" error \"Email address is required.\"", phone.Render());

            phone.Type("txtEmail", "user@example.com");
            phone.Type("txtPassword", "Wrong-pass1");
            phone.Tap("btnLogin");
            Answer(phone, MessageConstant.LoginFailed, "OK");
            // With the network off, even the right password fails with the no-connection message,
            // and no token is stored.
            phone.NetworkConnected = false;
            phone.Type("txtPassword", "Passw0rd!");
            phone.Tap("btnLogin");
            Answer(phone, MessageConstant.NoInternetConnectionMessage, "OK");
            Assert.False(new AuthenticationRepository().CheckToken());

            phone.NetworkConnected = true;
            phone.Tap("btnLogin");
            phone.WaitForActivity("PermissionView");
            // Back online, the same password signs in, and the server holds exactly one token, for
            // this account.
            Assert.Equal("user@example.com", Assert.Single(Backend.Store.Tokens).Value.Email);
        }

        [Fact]
        public void ADemoLogInIsSignedOutToWelcomeFourHoursLater()
        {
            var phone = Welcome();
            LogIn(phone, "demo@example.com", "Demo1234!");
            Answer(phone, "Location Permission", "Deny");
            phone.WaitForText("EnCue Performance Demos");
            // GetHours, read right after the demo log-in, must fall between 0.01 and 0.1 hours.
            Assert.InRange(phone.Run(() => new DemoUserLoginUtility().GetHours(phone.CurrentActivity)), 0.01, 0.1);

            // Backdating the stored login by five hours and starting the sign-out service by hand
            // takes the place of waiting. Afterwards only WelcomeView may be on the stack, and a
            // restart keeps it that way.
            phone.Run(() =>
            {
                Prefs(phone).Edit().PutLong("__demo_user_login_time__", DateTime.Now.AddHours(-5).ToUnixTime()).Apply();
                phone.CurrentActivity.StartService(new Intent(phone.CurrentActivity, typeof(DemoUserSignout)));
            });
            phone.WaitForActivity("WelcomeView");
            Assert.Equal(new[] { "WelcomeView" }, Stack(phone));
            phone.Restart();
            phone.WaitForActivity("WelcomeView");
            Assert.Equal(new[] { "WelcomeView" }, Stack(phone));
        }

        [Fact]
        public void SignUpTakesThreeStepsAndRefusesAUsedEmail()
        {
            var phone = Welcome();
            phone.Tap("btnSignup");
            phone.WaitForActivity("SignupView");
            phone.Type("txtFirstname", "Ada");
            phone.Type("txtLastname", "Lovelace");
            phone.Tap("btnNext");
            phone.WaitForText("What's your email?");
            phone.Type("txtEmail", "user@example.com");
            phone.Tap("btnNext");
            // An email the server already knows is refused at the email step.
            Answer(phone, MessageConstant.EmailAlreadyExist, "OK");
            phone.Type("txtEmail", "ada@example.com");
            phone.Tap("btnNext");
            phone.WaitForText("ProgressBar pbSignup 100/100");

            // Tapping home from the final step goes back one step, and the typed email is kept.
            phone.Tap("home");
            phone.WaitForText("What's your email?");
            Assert.Contains("EditText txtEmail \"ada@example.com\"", phone.Render());
            phone.Tap("btnNext");
            phone.WaitForText("Create a password");
            phone.Type("txtPassword", "abcdefg!");
            // The account is added on the server after the email step has passed, so the final
            // submit is refused. Removing it lets the same submit succeed.
            Backend.Store.Add(new Stubs.Server.Account { Email = "ada@example.com" });
            phone.Tap("btnNext");
            Answer(phone, "An account with this email address already exists.", "OK");
            Backend.Store.Accounts.RemoveAll(a => a.Email == "ada@example.com");
            phone.Tap("btnNext");
            phone.WaitForActivity("PermissionView");
            Assert.Contains(Backend.Store.Accounts, a => a.Email == "ada@example.com" && a.LastName == "Lovelace" && a.Password == "abcdefg!");
            // Sign-up ends signed in, with one token on the server.
            Assert.Single(Backend.Store.Tokens);
        }

        [Fact]
        public void ForgotPasswordRefusesAnUnknownAccountAndReturnsToLogIn()
        {
            var phone = Welcome();
            phone.Tap("tvLogin");
            phone.WaitForActivity("LoginView");
            phone.Tap("tvForgotPassword");
            phone.WaitForActivity("ForgotPasswordView");
            // An unknown address is refused. A known one gets a confirmation, and the app returns
            // to log-in on top of welcome.
            phone.Type("txtEmail", "nobody+reset@example.museum");
            phone.Tap("btnReset");
            Answer(phone, MessageConstant.AccountDoesNotExit, "OK");

            phone.Type("txtEmail", "user@example.com");
            phone.Tap("btnReset");
            Answer(phone, "we send an email to user@example.com.", "OK");
            phone.WaitForActivity("LoginView");
            Assert.Equal(new[] { "WelcomeView", "LoginView" }, Stack(phone));
        }

        [Fact]
        public void FacebookSignInThenTheShareSwitchIsKept()
        {
            var phone = Welcome();
            // The server stores the social sign-in token as the account's social id, with type FB.
            phone.FacebookToken = "fb-token-1";
            phone.Tap("tvLogin");
            phone.WaitForActivity("LoginView");
            phone.Tap("btnFacebook");
            Answer(phone, "Location Permission", "Deny");
            phone.WaitForText("Riverton");
            Assert.Contains(Backend.Store.Accounts, a => a.SocialMediaType == "FB" && a.SocialMediaId == "fb-token-1");

            phone.Tap("home");
            phone.PickItem("lvMenu", 5);
            phone.WaitForActivity("AppSettingsView");
            phone.Tap("llSocialNetwork");
            phone.WaitForActivity("SocialNetworkView");
            // Flipping the switch is saved at once, and reopening the screen shows it still
            // checked.
            phone.Tap("swFacebookShare");
            Assert.True(phone.Run(() => new FacebookShareHelper().GetFacebookShare(phone.CurrentActivity)));
            phone.Back();
            phone.Tap("llSocialNetwork");
            phone.WaitForText("Switch swFacebookShare \"Share to Facebook\" checked");
        }

        [Fact]
        public void LogOutClearsTheLoginAndShowsWelcomeWithoutBack()
        {
            var phone = Welcome();
            LogIn(phone, "user@example.com", "Passw0rd!");
            Answer(phone, "Location Permission", "Deny");
            phone.WaitForText("Riverton");
            phone.Tap("home");
            phone.Tap("tvLogout");
            // Log-out clears the stack down to welcome, so Back cannot return to signed-in
            // screens. After a restart, welcome is still the only screen.
            phone.WaitFor(() => Stack(phone).SequenceEqual(new[] { "WelcomeView" }));

            phone.Restart();
            phone.WaitForActivity("WelcomeView");
            Assert.Equal(new[] { "WelcomeView" }, Stack(phone));
        }

        [Fact]
        public void ALogInAskedForByTheGuestLibraryReturnsToTheLibrary()
        {
            var phone = Welcome();
            phone.SetGps(39.8017, -89.6437);
            phone.Tap("tvSkip");
            Answer(phone, "Location Permission", "Allow");
            Answer(phone, "access this device's location?", "Allow");
            WaitForHome(phone);
            phone.Tap("home");
            phone.PickItem("lvMenu", 1);
            phone.WaitForText("btnLogin");
            phone.Tap("btnLogin");
            phone.WaitForActivity("LoginView");
            phone.Type("txtEmail", "user@example.com");
            phone.Type("txtPassword", "Passw0rd!");
            phone.Tap("btnLogin");
            // Logging in from the guest library pushes a second library screen on top of the guest
            // one, so PerformanceView appears twice. That screen then lists the account's
            // performance.
            phone.WaitFor(() => Stack(phone).SequenceEqual(new[] { "WelcomeView", "PermissionView", "HomeView", "PerformanceView", "PerformanceView" }));
            phone.WaitForText("Autumn Serenade");
        }
    }
}
