/*
 * Drives the app's side menu on a simulated phone against the in-memory backend, and checks both
 * what the screens render and what reached the server's store. Each test boots a fresh phone
 * through Start, which passes WelcomeView by logging in or skipping, refuses the location prompt
 * and then calls Explore. Menu, OpenProfile and OpenEditPassword then move on by list position and
 * tapped view ids, so a reordered menu or a renamed id breaks them. Boot, LogIn, Answer, Explore
 * and Backend come from the PhoneTest base class.
 */
using Landatra.Mobile.Database.Standard.Repository;
using Xunit;

namespace Landatra.Tests
{
    /// <summary>The side menu's screens: FAQs, send feedback, about, app settings, profile and password change.</summary>
    public class MenuTests : PhoneTest
    {
        /// <summary>
        /// The login must match an account in the server's seed, as the profile and password tests
        /// read that same account back by email.
        /// </summary>
        private AndroidStandIn.Device Start(bool loggedIn)
        {
            var phone = Boot();
            phone.WaitForActivity("WelcomeView");
            if (loggedIn) LogIn(phone, "user@example.com", "Passw0rd!");
            else phone.Tap("tvSkip");
            Answer(phone, "Location Permission", "Deny");
            Explore(phone);
            return phone;
        }

        /// <summary>
        /// The item is a position in lvMenu; the tests below use 2 for FAQs, 3 for send feedback, 4
        /// for about and 5 for app settings.
        /// </summary>
        private static void Menu(AndroidStandIn.Device phone, int item, string view)
        {
            phone.Tap("home");
            phone.PickItem("lvMenu", item);
            phone.WaitForActivity(view);
        }

        /// <summary>
        /// Used where a tap should only raise a validation dialog; the dialog whose text holds the
        /// message is dismissed with OK, and the current screen stays open for the next try.
        /// </summary>
        private static void Alert(AndroidStandIn.Device phone, string tap, string message)
        {
            phone.Tap(tap);
            Answer(phone, message, "OK");
        }

        /// <summary>
        /// The profile screen has no menu entry of its own and is reached through app settings.
        /// </summary>
        private static void OpenProfile(AndroidStandIn.Device phone)
        {
            Menu(phone, 5, "AppSettingsView");
            phone.Tap("llEditProfile");
            phone.WaitForActivity("ProfileView");
        }

        /// <summary>
        /// Only fills the three fields; callers tap btnUpdatePassword themselves, so they can
        /// retype single fields and try again on the same screen.
        /// </summary>
        private static void OpenEditPassword(AndroidStandIn.Device phone, string current, string next, string confirm)
        {
            OpenProfile(phone);
            phone.Tap("llChangePassword");
            phone.WaitForActivity("EditPasswordView");
            phone.Type("etCurrentPassword", current);
            phone.Type("etNewPassword", next);
            phone.Type("etConfirmPassword", confirm);
        }

        [Fact]
        public void FaqsListOpensTheChosenAnswer()
        {
            var phone = Start(false);
            Menu(phone, 2, "FaqsView");
            Assert.Contains("tvFaqTitle \"Does EnCue use a lot of data?\"", phone.Render());
            phone.PickItem("lvFaqs", 2);
            phone.WaitForActivity("FaqsDetailView");
            Assert.Contains("very little data usage", phone.Render());
            phone.Tap("home");
            phone.WaitForActivity("FaqsView");
        }

        [Fact]
        public void FeedbackAndAboutOpenTheLinksTheSplashStored()
        {
            var phone = Start(false);
            Menu(phone, 3, "SendFeedbackView");
            phone.Tap("llOpenBrowser");
            phone.Back();
            phone.Back();
            Explore(phone);
            Menu(phone, 4, "AboutEnCueView");
            phone.Tap("llOpenBrowser");
            phone.WaitFor(() => phone.ExternalIntents.Count == 2);
            // The order, feedback link first, follows the order of the taps; both links are
            // compared with the values held by the server's store rather than with fixed text.
            Assert.Equal(new[] { "browser: " + Backend.Store.StaticLinks.FeedbackLink, "browser: " + Backend.Store.StaticLinks.AboutUsLink }, phone.ExternalIntents);
        }

        [Fact]
        public void ProfileNamesAreSavedAndReadBackAfterARestart()
        {
            var phone = Start(true);
            OpenProfile(phone);
            Assert.Contains("etFirstName \"Una\"", phone.Render());
            // A last name of a single space counts as blank, so saving must be refused.
            phone.Type("etLastName", " ");
            Alert(phone, "btnSave", "Firstname and Lastname is required");
            phone.Type("etFirstName", "Ann ");
            phone.Type("etLastName", "Smith");
            phone.Tap("btnSave");
            // Store.Find hands back the server's own Account object, and UpdateProfile changes
            // that object in place, so this reference taken before the save still shows the saved
            // names.
            var account = Backend.Store.Find("user@example.com");
            // Waits until the app has written the reply to its local profile before the server's
            // values are checked. "Ann " is read back as "Ann" because UpdateProfile trims both
            // names.
            phone.WaitFor(() => new UserProfileRepository().GetProfile().LastName == "Smith");
            Assert.Equal(("Ann", "Smith"), (account.FirstName, account.LastName));

            phone.Restart();
            Explore(phone);
            OpenProfile(phone);
            Assert.Contains("etFirstName \"Ann\"", phone.Render());
            Assert.Contains("etLastName \"Smith\"", phone.Render());
        }

        [Fact]
        public void ANewPasswordIsSentAndTheScreenGoesBack()
        {
            var phone = Start(true);
            OpenEditPassword(phone, "Passw0rd!", "Better#pass1", "Better#pass1");
            phone.Tap("btnUpdatePassword");
            phone.WaitForActivity("ProfileView");
            // ChangePassword on the server replaces the stored password only after the current one
            // matched and the new one equalled its confirmation.
            Assert.Equal("Better#pass1", Backend.Store.Find("user@example.com").Password);
        }

        [Fact]
        public void DifferingShortOrWronglyAuthorisedPasswordsAreRefused()
        {
            var phone = Start(true);
            OpenEditPassword(phone, "Passw0rd!", "Better#pass1", "Better#pass2");
            Alert(phone, "btnUpdatePassword", "Password does not match");
            // This differs from the new password only in letter case, so the match is
            // case-sensitive.
            phone.Type("etConfirmPassword", "better#PASS1");
            Alert(phone, "btnUpdatePassword", "Password does not match");
            // Seven characters, one short of the eight the message asks for.
            phone.Type("etNewPassword", "Short#1");
            phone.Type("etConfirmPassword", "Short#1");
            Alert(phone, "btnUpdatePassword", "at least one symbol and be 8 or more");
            phone.Type("etCurrentPassword", "Wrong#pass1");
            phone.Type("etNewPassword", "Better#pass1");
            phone.Type("etConfirmPassword", "Better#pass1");
            Alert(phone, "btnUpdatePassword", "Current Password is wrong.");
            // After each refusal the app stays on the edit screen, and the server still holds the
            // seed's password.
            Assert.Equal("EditPasswordView", phone.CurrentActivity.GetType().Name);
            Assert.Equal("Passw0rd!", Backend.Store.Find("user@example.com").Password);
        }
    }
}
