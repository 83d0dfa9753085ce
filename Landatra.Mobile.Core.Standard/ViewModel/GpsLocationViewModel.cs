using MvvmCross.Navigation;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    /// <summary>
    /// Holds headings, descriptions and image URLs for three kinds of performances. These are plain
    /// settable properties that raise no change notification.
    /// </summary>
    public class GpsLocationViewModel : LandatraBaseViewModel
    {
        private void InitCommands()
        {
            
        }

        #region Properties
        /// <summary>
        /// The view only sees values that are set before it binds, because setting these raises no
        /// change notification.
        /// </summary>
        public string NearbyPerformancesHeading { get; set; }
        public string NearbyPerformancesDescription { get; set; }
        public string NearbyPerformancesImageUrl { get; set; }

        public string ExplorePerformancesHeading { get; set; }
        public string ExploreformancesDescription { get; set; }
        public string ExplorePerformancesImageUrl { get; set; }

        public string LivePerformancesHeading { get; set; }
        public string LivePerformancesDescription { get; set; }
        public string LivePerformancesImageUrl { get; set; }
        #endregion

    }
}
