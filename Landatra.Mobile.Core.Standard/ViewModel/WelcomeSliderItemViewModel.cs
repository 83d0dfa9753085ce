/*
 * Holds one welcome slide's title, description, foreground image name and background image name.
 * Each setter stores the value and raises a property change for bindings.
 */
namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class WelcomeSliderItemViewModel : LandatraBaseViewModel
    {
        private string _description;
        private string _imageName;
        private string _title;
        private string _backgroundImageName;

        public string Title
        {
            get => _title;
            set { _title = value; RaisePropertyChanged(() => Title); }
        }
        public string Description
        {
            get => _description;
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        /// <summary>
        /// An empty string is a normal value here; every welcome slide after the first uses it.
        /// </summary>
        public string ImageName { get => _imageName; set { _imageName = value; RaisePropertyChanged(() => ImageName); } }
        public string BackgroundImageName { get => _backgroundImageName; set { _backgroundImageName = value; RaisePropertyChanged(() => BackgroundImageName); } }

    }
}
