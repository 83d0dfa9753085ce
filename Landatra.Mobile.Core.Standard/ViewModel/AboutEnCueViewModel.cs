/*
 * Shows the about-us link, which is read once from the static data service when the view model is
 * built.
 */
using MvvmCross.Navigation;
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
   public class AboutEnCueViewModel : LandatraBaseViewModel
    {
        #region Constructor

        public AboutEnCueViewModel(IStaticDataService staticDataService)
        {
            Link = staticDataService.GetAboutUsLink();
        }

        #endregion

        #region Properties

        public string Link { get; set; }

        #endregion
    }
}
