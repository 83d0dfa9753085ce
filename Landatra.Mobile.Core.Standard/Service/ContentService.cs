/*
 * Supplies fixed display content: the side menu entries, three performance intro tiles, four
 * welcome slides and the FAQ list. Nothing is read from storage or the network. Each method builds
 * a new object or list on every call, so a caller can change what it gets without affecting later
 * callers.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class ContentService : IContentService
    {


        /// <summary>
        /// Returns six entries in display order, and only App Settings depends on the argument. It
        /// is disabled only when userType is exactly "Guest": the comparison is case-sensitive, so
        /// "guest" or null leaves it enabled.
        /// </summary>
        public List<MvxViewModel> GetHomeSlidebarMenuItems(string userType)
        {

            // Every entry sets ImageUrl to an empty string, and the view model type each entry is
            // built for is given by its generic argument.
            return new List<MvxViewModel>
            {
                new MenuModel<HomeViewModel> { Title = "Home",ImageName="iconHomeWhite",ImageUrl="" },
                new MenuModel<PerformanceViewModel> { Title = "Performance Library",ImageName="iconPerflibraryGray",ImageUrl=""},
                new MenuModel<FaqsViewModel> { Title = "FAQs",ImageName="iconFAQsGray",ImageUrl=""},
                new MenuModel<SendFeedbackViewModel> { Title = "Send Feedback",ImageName="iconFeedbackGray",ImageUrl=""},
                new MenuModel<AboutEnCueViewModel> { Title = "About EnCue",ImageName="iconEncuelogoGray",ImageUrl=""},
                new MenuModel<AppSettingsViewModel> { Title = "App Settings",ImageName="iconSettingsGray",ImageUrl="",Disabled=userType=="Guest"},
            };
        }

        /// <summary>
        /// Headings, descriptions and image file names are all fixed. The explore and live tiles
        /// share the same image file, location2.jpg.
        /// </summary>
        public GpsLocationViewModel GetAllPerformanceIntros()
        {
            return new GpsLocationViewModel
            {
                NearbyPerformancesHeading = "NEARBY",
                NearbyPerformancesDescription = "PERFORMANCES",
                NearbyPerformancesImageUrl = "location1.jpg",
                ExplorePerformancesHeading = "EXPLORE",
                ExploreformancesDescription = "PERFORMANCES",
                ExplorePerformancesImageUrl = "location2.jpg",
                LivePerformancesHeading = "LIVE",
                LivePerformancesDescription = "TODAY AT THE HALL",
                LivePerformancesImageUrl = "location2.jpg"
            };
        }
        /// <summary>
        /// Returns four slides in order. Only the first names a foreground image and the other
        /// three use an empty ImageName. The embedded newline characters set where each description
        /// breaks.
        /// </summary>
        public List<WelcomeSliderItemViewModel> GetWelcomeSliderItems()
        {
            return new List<WelcomeSliderItemViewModel>
            {
                new WelcomeSliderItemViewModel
                {
                    // The trailing space is part of the displayed title.
                    Title = "Welcome to EnCue! ",
                    Description = "EnCue delivers thoughtful\ncommentary and imagery crafted\n specially for the performance\n you are attending.",
                    ImageName = "encueLogoSignin",
                    BackgroundImageName = "featuresBackgd1"
                },
                new WelcomeSliderItemViewModel
                {
                    Title = "Live",
                    Description = "Follow performances in \nreal-time! Hold your device \nvertically to view commentary,\n or turn horizontally to\nview a time-line.",
                    ImageName = "",
                    BackgroundImageName = "featuresBackgd2"
                },
                new WelcomeSliderItemViewModel
                {
                    Title = "Explore & \nExperience",
                    Description = "Find EnCue performances \nin your city through GPS or find \nevents anywhere.",
                    ImageName = "",
                    BackgroundImageName = "featuresBackgd3"
                },
                new WelcomeSliderItemViewModel
                {
                    Title = "Share",
                    Description = "Share insights with family \nand friends by posting to\nyour Facebook feed.",
                    ImageName = "",
                    BackgroundImageName = "featuresBackgd4"
                }
            };
        }

        /// <summary>
        /// Returns seven entries in display order, and only the last one sets IsLastItem to true.
        /// </summary>
        public List<FaqModel> GetFaqs()
        {
            return new List<FaqModel>
            {
                new FaqModel{Title = "What is EnCue?",Description = "EnCue is a mobile app that enhances audience engagement during live performing arts events. The app delivers media to viewers in real time, creating a unique opportunity for viewers to receive helpful information at the exact moment you need it during live events."},
                new FaqModel{Title = "Do I need an Internet connection?",Description = "EnCue requires a connection to the internet during performances via Wi-Fi or cellular."},
                new FaqModel{Title = "Does EnCue use a lot of data?",Description = "EnCue performance media requires very little data usage, with total downloads averaging between 1 and 5 megabytes per piece performed. For perspective, most data plans are measured in gigabytes (1 gb = 1000 mb)"},
                new FaqModel{Title = "Does EnCue connect to social media?",Description = "EnCue enables you to share content through your Facebook account."},
                new FaqModel{Title = "Is EnCue distracting?",Description = "Through testing with people like you over the past 6 years, EnCue developed Custom Dark Screen Technology ™ and Glance- Optimized Media™ that reduces the glare from your screen. As a result, both users and non-users comfortably use EnCue without distraction."},
                new FaqModel{Title = "Will EnCue work on my phone?",Description = "Users must have a smartphone with internet connectivity (via Wi-Fi or cellular) in order to use EnCue. Currently, EnCue supports both iOS and Android devices."},
                new FaqModel{Title = "EnCue Best Practices",Description = "Disable: \nAuto screen lock (security setting) \nScreen saver/ sleep mode(display setting) \nPush notifications \n\nSilence: \nVolume / ringers(audio settings) \nText and app alerts (audio settings) \n\nCharge: \nPower all mobile devices before attending an EnCue-enabled live event.",IsLastItem= true},
            };
        }
    }
}
