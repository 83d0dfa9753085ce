/*
 * Drives the app on a simulated phone through the performance features: the city list, a city's
 * performance list, downloading a performance with its images, the slide pager that follows the
 * server's broadcast, push messages that change state or mark a download outdated, the library,
 * and demo accounts. Each test calls Start first. Start writes the preference file before Boot, so
 * the app reads location as already denied, and then either restores a stored login or goes
 * through the welcome screen. Assertions read the rendered screen text, files in the data folder,
 * the preference file, the local repositories and the server's store. Tests also change that store
 * mid-run to make the app react.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Database.Standard.Repository;
using Xunit;

namespace Landatra.Tests
{
    /// <summary>Cities, performance lists, downloads, slides and push messages, with location denied before (so the app lands on the city list).</summary>
    public class PerformanceTests : PhoneTest
    {
        /// <summary>
        /// Path of the app's default preferences inside the data folder. Start writes this file
        /// before boot, and LastDownloadedId reads it back after the app has written to it.
        /// </summary>
        private string PrefsFile => Path.Combine(DataFolder, "shared_prefs", "com.landatra.mobile_preferences.json");

        /// <summary>
        /// Builds the preferences, boots the app and brings it to the city list. With no email it
        /// skips sign-in as a guest. With an email it logs in through the screens, using the
        /// password from the server's store. With demoLoginHoursAgo it stores the login directly
        /// and returns right after boot, so the caller handles the screens that follow.
        /// </summary>
        private AndroidStandIn.Device Start(string email = null, double? demoLoginHoursAgo = null)
        {
            // Marking the location question as both checked and denied keeps the permission
            // prompts from appearing, so the welcome flow ends on the city list.
            var prefs = new Dictionary<string, object> { ["is_location_permission_checked"] = true, ["location_permission_deny"] = true };
            // The demo login time is set in the past by this many hours. For example, 5 stores the
            // current time minus five hours as Unix seconds.
            if (demoLoginHoursAgo is double hours)
            {
                prefs["__demo_user_login_time__"] = DateTime.Now.AddHours(-hours).ToUnixTime();
                // StoreLogin gets a token from the server and writes it before the app starts, so
                // the app boots already signed in.
                StoreLogin(email);
            }
            // A new data folder has no shared_prefs folder, so it is created before the file is
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(PrefsFile));
            File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
            var phone = Boot();
            // With a stored login the welcome screen flow is skipped here, and the caller waits
            // for whatever the stored login leads to.
            if (demoLoginHoursAgo != null) return phone;
            phone.WaitForActivity("WelcomeView");
            if (email == null) phone.Tap("tvSkip");
            else LogIn(phone, email, Backend.Store.Find(email).Password);
            // tvCity appearing in the render means the city list has loaded.
            phone.WaitForText("tvCity");
            return phone;
        }

        /// <summary>
        /// Picks a city first when one is given; otherwise it stays on the list already open. It
        /// then taps the download button of row item and waits up to 30 seconds for the slide
        /// screen and its progress bar.
        /// </summary>
        private static void Download(AndroidStandIn.Device phone, int? city, int item)
        {
            if (city is int c) phone.PickItem("lvLocations", c);
            phone.WaitForText("btnDownload");
            phone.Tap("btnDownload", item);
            phone.WaitForActivity("PerformanceSlideView", 30000);
            phone.WaitForText("progress_bar");
        }

        /// <summary>
        /// Entry 1 of the side menu opens PerformanceView, the library.
        /// </summary>
        private static void OpenLibrary(AndroidStandIn.Device phone)
        {
            phone.Tap("home");
            phone.PickItem("lvMenu", 1);
            phone.WaitForActivity("PerformanceView");
        }

        /// <summary>
        /// Reads the id the app saved for its latest download from the same preferences file that
        /// Start wrote.
        /// </summary>
        private long LastDownloadedId => JsonDocument.Parse(File.ReadAllText(PrefsFile)).RootElement.GetProperty("__last_downloaded_performance_id__").GetInt64();

        [Fact]
        public void ACityPerformanceDownloadsWithItsImagesAndOpensItsSlides()
        {
            var phone = Start();
            // The guest city list renders two city images, so splitting the render on the marker
            // gives three pieces. The demo test expects four, for its extra entry.
            phone.WaitFor(() => phone.Render().Split("ImageView ivCity bitmap").Length == 3);
            // The demo entry is not listed for a guest.
            Assert.DoesNotContain("EnCue Performance Demos", phone.Render());

            phone.PickItem("lvLocations", 0);
            phone.WaitForText("Spring Symphony Gala");
            var screen = phone.Render();
            Assert.Contains("Toolbar toolbar \"Springfield\"", screen);
            Assert.Contains("Springfield Concert Hall", screen);
            Assert.Contains("Chamber Evening", screen);
            // Counting by splitting: two performances are waiting to be downloaded, and only one
            // of them has a program PDF button.
            Assert.Equal(2, screen.Split("Download to View").Length - 1);
            Assert.Equal(1, screen.Split("btnPdf").Length - 1);
            phone.Tap("btnPdf");
            // The PDF opens outside the app, so the test looks for an outgoing intent with the
            // server's file address for performance 101.
            phone.WaitFor(() => phone.ExternalIntents.Any(x => x.Contains(Backend.Url + "files/programpdf/101.pdf")));
            phone.Back();

            // A null city keeps the Springfield list that is already open and downloads its first
            // row.
            Download(phone, null, 0);
            Assert.Contains("Toolbar toolbar \"Spring Symphony Gala\"", phone.Render());
            // Both background images used by the slides are saved under app_performance.
            Assert.True(File.Exists(Path.Combine(DataFolder, "app_performance", "bg_stage.png")));
            Assert.True(File.Exists(Path.Combine(DataFolder, "app_performance", "bg_night.png")));
            // 101 is the first Springfield performance, the same one whose PDF was opened.
            Assert.Equal(101, LastDownloadedId);
            phone.Back();
            // Once downloaded, the row shows Start Performance instead of Download to View.
            phone.WaitForText("Start Performance");
        }

        [Fact]
        public void TheSlidesFollowTheBroadcastUntilPagedAwayAndShowTappedImagesAndLinks()
        {
            // Right after the download the pager sits on page 2 of 6, the seeded broadcast
            // position of performance 101, and the synced icon shows it is following the
            // broadcast.
            var phone = Start();
            Download(phone, 0, 0);
            phone.WaitForText("page 2 of 6");
            var screen = phone.Render();
            Assert.Contains("ivSync @drawable/iconSyncedAgua", screen);
            Assert.Contains("composer's page", screen);
            Assert.Contains("progress_bar 2/2", screen);
            Assert.Contains("progress_bar 1/2", screen);
            Assert.Contains("progress_bar 0/1", screen);

            // Paging by hand breaks away from the broadcast, so the icon turns to the unsynced
            // one.
            phone.Swipe("vpSlides", -1);
            Assert.Contains("ivSync @drawable/iconUnsyncedWhite", phone.Render());
            // Calls the page's showImage hook with the data URI shown in the render, as a tap on
            // the image inside the page would.
            phone.Page("showImage", System.Text.RegularExpressions.Regex.Match(phone.Render(), @" image (data:\S+)").Groups[1].Value);
            phone.WaitForActivity("PerformanceSlideImageView");
            // The image viewer shows the picture as a 1x1 bitmap.
            Assert.Contains("ImageView ivSlideImage bitmap 1x1", phone.Render());
            phone.Tap("tvClose");
            phone.WaitForActivity("PerformanceSlideView");
            // The openBrowser hook hands the link to an outside app instead of loading it in the
            // page.
            phone.Page("openBrowser", "https://www.example.com/composer");
            phone.WaitFor(() => phone.ExternalIntents.Any(x => x.Contains("https://www.example.com/composer")));
            phone.Back();

            // Tapping the sync icon jumps back to the broadcast position, page 2.
            phone.Tap("ivSync");
            phone.WaitForText("page 2 of 6");
            // Moving the server's broadcast to another piece, section and slide must move the
            // pager by itself within ten seconds while it is synced.
            var broadcast = Backend.Store.Performance(101).Broadcast;
            (broadcast.CurrentPieceId, broadcast.CurrentSectionId, broadcast.CurrentSlideId) = (12, 121, 1006);
            phone.WaitForText("page 5 of 6", 10000);
            Assert.Contains("ivSync @drawable/iconSyncedAgua", phone.Render());
            // The signup hook inside a slide page opens the sign-up screen.
            phone.Page("signup", null);
            phone.WaitForActivity("SignupView");
        }

        [Fact]
        public void ABroadcastOnAnUnknownSectionIsIgnoredAndAStateChangeStartsTheSync()
        {
            // Before the app starts, the server's broadcast is pointed at section 999, which holds
            // no slide of this performance.
            var broadcast = Backend.Store.Performance(102).Broadcast;
            broadcast.CurrentSectionId = 999;
            var phone = Start();
            Download(phone, 0, 1);
            var screen = phone.Render();
            // Page 0 of 2 and the plain sync icon show that the unknown section was ignored rather
            // than followed.
            Assert.Contains("page 0 of 2", screen);
            Assert.Contains("progress_bar 0/2", screen);
            Assert.Contains("ivSync @drawable/iconSync", screen);
            // Performance 102 is not Live yet, so tapping sync only shows this notice.
            phone.Tap("ivSync");
            Answer(phone, "Sync feature will activate when the Live broadcast begins.", "OK");

            // The server goes Live and points the broadcast at a real section and slide, ready for
            // the state-change push to pick up.
            Backend.Store.Performance(102).PerformanceState = "Live";
            (broadcast.CurrentSectionId, broadcast.CurrentSlideId) = (211, 2002);
            // A PSU push carries the performance id as JSON. After it, the app picks up the new
            // state and jumps to page 1 of 2, synced.
            phone.DeliverPush(new Dictionary<string, string> { ["notificationType"] = "PSU", ["notificationText"] = "{\"Id\":102}" });
            phone.WaitForText("page 1 of 2");
            Assert.Contains("progress_bar 2/2", phone.Render());
            Assert.Contains("ivSync @drawable/iconSyncedAgua", phone.Render());
        }

        [Fact]
        public void APushOutdatesOnlyTheLastDownloadAndTheUpdateIsOfferedOnTheSlidesAndTheList()
        {
            var phone = Start();
            Download(phone, 0, 0);
            // A PU push for 102, which is not the downloaded performance, changes nothing: no
            // dialog appears and the stored download stays current.
            phone.DeliverPush(new Dictionary<string, string> { ["notificationType"] = "PU", ["notificationText"] = "{\"Id\":102}" });
            Assert.DoesNotContain("Performance Updated.", phone.Render());
            Assert.False(new PerformanceRepository().GetDownloadedPerformance().IsDeprecated);

            // A PU push for the downloaded id 101 marks it deprecated in the local store and
            // offers the update.
            phone.DeliverPush(new Dictionary<string, string> { ["notificationType"] = "PU", ["notificationText"] = "{\"Id\":101}" });
            phone.WaitForText("Performance Updated.");
            Assert.True(new PerformanceRepository().GetDownloadedPerformance().IsDeprecated);
            // Not Now leaves the flag set, so the list offers the update again on download.
            phone.TapDialogButton("Not Now");
            phone.Back();

            // The first slide's content is changed on the server, so the new download can be told
            // apart by its text.
            Backend.Store.Performance(101).Slides.First()["SlideContent"] = "<p>Revised welcome.</p>";
            phone.WaitForText("Start Performance");
            phone.Tap("btnDownload");
            // Download on an outdated entry asks again before fetching.
            Answer(phone, "Performance Updated.", "Update");
            phone.WaitForActivity("PerformanceSlideView", 30000);
            // The deprecated flag clears once the new download is stored.
            phone.WaitFor(() => !new PerformanceRepository().GetDownloadedPerformance().IsDeprecated);
            phone.WaitForText("progress_bar");
            // Swiping back far enough reaches the first slide, which now shows the revised text.
            phone.Swipe("vpSlides", -5);
            phone.WaitForText("Revised welcome.");
        }

        [Fact]
        public void ALibraryPerformanceDownloadsIntoTheLibraryAndIsRemovedAfterConfirming()
        {
            // Signs in with an account whose server library holds a performance.
            var phone = Start("user@example.com");
            OpenLibrary(phone);
            phone.WaitForText("Autumn Serenade");
            Assert.Contains("Toolbar toolbar \"Performance Library\"", phone.Render());
            phone.Tap("btnDownload");
            phone.WaitForActivity("PerformanceSlideView", 30000);
            phone.WaitForText("Thirteen wind players.");
            // Library downloads are saved under app_libraryPref, apart from the city downloads in
            // app_performance.
            Assert.True(File.Exists(Path.Combine(DataFolder, "app_libraryPref", "bg_stage.png")));
            phone.Back();

            phone.Tap("btnRemove");
            // The first confirmation is declined, so the second tap must ask again. OK then
            // removes the performance.
            Answer(phone, "Are you sure you want to delete this performance?", "Not Now");
            phone.Tap("btnRemove");
            phone.TapDialogButton("OK");
            phone.WaitForText("please download from the performance list");
            // Checks that the removal reached the server copy of the library, not only the screen.
            Assert.Empty(Backend.Store.Find("user@example.com").Library);
        }

        [Fact]
        public void AGuestLibraryAsksToSignUpOrLogIn()
        {
            // Without a login, the library shows sign-up and log-in buttons over an empty list.
            var phone = Start();
            OpenLibrary(phone);
            phone.WaitForText("register with EnCue or");
            var screen = phone.Render();
            Assert.Contains("Button btnSignup", screen);
            Assert.Contains("Button btnLogin", screen);
            Assert.Contains("ListView lvPerformances 0 items", screen);
        }

        [Fact]
        public void ADemoAccountSeesTheDemoEntryFirstAndItsPerformances()
        {
            // The demo account's city list has one more image than a guest's, and its demo entry
            // is at index 0.
            var phone = Start("demo@example.com");
            phone.WaitFor(() => phone.Render().Split("ImageView ivCity bitmap").Length == 4);
            phone.PickItem("lvLocations", 0);
            phone.WaitForText("Demo: A Night at the Symphony");
            Assert.Contains("Toolbar toolbar \"EnCue Performance Demos\"", phone.Render());
        }

        [Fact]
        public void ADemoLoginOlderThanFourHoursSignsOutWhenTheCitiesOpen()
        {
            // Start returns right after boot with a login stored as five hours old. The token must
            // be cleared and welcome shown, without the city list ever opening.
            var phone = Start("demo@example.com", 5);
            phone.WaitFor(() => !new AuthenticationRepository().CheckToken());
            phone.WaitForActivity("WelcomeView");
            Assert.DoesNotContain(phone.Activities, a => a.GetType().Name == "AllLocationView");
        }
    }
}
