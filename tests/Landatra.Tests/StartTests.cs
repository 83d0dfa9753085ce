/*
 * Drives a simulated phone through app start-up: the splash screen handing over to the welcome
 * slides while static links are stored, a stored login placing the permission step first, and
 * location updates resuming on a second launch once permission was granted.
 */
using System.Linq;
using Landatra.Mobile.Database.Standard.Repository;
using Xunit;

namespace Landatra.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void SplashDownloadsTheLinksAndLandsOnTheWelcomeSlides()
        {
            var phone = Boot();
            Assert.StartsWith("SplashScreen", phone.Render());

            phone.WaitForActivity("WelcomeView");
            var screen = phone.Render();
            Assert.Contains("ViewPager vpWelcome page 1 of 6", screen);
            Assert.Contains("Welcome to EnCue!", screen);
            Assert.Contains("Have an account? Log in", screen);
            // Swiping backward from page 1 is expected to show page 4, the Share slide, and a
            // forward swipe returns to page 1.
            phone.Swipe("vpWelcome", -1);
            Assert.Contains("ViewPager vpWelcome page 4 of 6", phone.Render());
            Assert.Contains("tv_title \"Share\"", phone.Render());
            phone.Swipe("vpWelcome", 1);
            Assert.Contains("ViewPager vpWelcome page 1 of 6", phone.Render());
            Assert.DoesNotContain(phone.Activities, a => a.GetType().Name == "SplashScreen");
            // The links arrive in the background, so the test polls the local repository until one
            // stored link matches the backend's, then checks another.
            phone.WaitFor(() => new StaticLinksRepository().GetStaticLinks().AboutUsLink == Backend.Store.StaticLinks.AboutUsLink);
            Assert.Equal(Backend.Store.StaticLinks.FeedbackLink, new StaticLinksRepository().GetStaticLinks().FeedbackLink);
        }

        [Fact]
        public void AStoredLoginPutsThePermissionStepFirst()
        {
            StoreLogin("user@example.com");
            var phone = Boot();
            phone.WaitForActivity("WelcomeView");
            // With a stored login, the permission view is listed ahead of the welcome view.
            Assert.Equal(new[] { "PermissionView", "WelcomeView" }, phone.Activities.Select(a => a.GetType().Name));
            phone.WaitForText("Location Permission");
        }

        [Fact]
        public void LocationUpdatesStartAgainWhenTheAppStartsWithThePermissionGranted()
        {
            var phone = Boot();
            phone.WaitForActivity("WelcomeView");
            phone.SetGps(39.8017, -89.6437);
            phone.Tap("tvSkip");
            // The first launch grants permission through the app's prompt, then the system dialog.
            Answer(phone, "Location Permission", "Allow");
            Answer(phone, "access this device's location?", "Allow");
            phone.WaitForText("Spring Symphony Gala");
            phone.Quit();

            // The second launch moves the GPS and answers no prompt, so the nearby show found for
            // the new position proves updates restarted.
            phone = Boot();
            phone.WaitForActivity("WelcomeView");
            phone.SetGps(43.0247, -108.3801);
            phone.Tap("tvSkip");
            WaitForHome(phone);
            phone.Tap("llNearby");
            phone.WaitForText("Toolbar toolbar \"Nearby Performances\"");
            phone.WaitForText("Riverton Pops Live");
        }
    }
}
