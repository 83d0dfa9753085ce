/*
 * Shows the welcome slides supplied by the content service, loaded once during construction. It
 * also offers a skip command that goes straight to the home screen through the base class's
 * GoToHome.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class WelcomeViewModel : AuthenticationBaseViewModel
    {

        private readonly IContentService _contentService;

        public WelcomeViewModel(IContentService contentService, IPermissionService permissionService) : base(permissionService)
        {
            InitCommands();
            _contentService = contentService;
            // Must run after the content service is stored, or the call throws a
            // NullReferenceException.
            LoadSliderItems();
        }


        public List<WelcomeSliderItemViewModel> SliderItems { get; set; }

        #region Commnads


        public MvxCommand SkipCommand { get; private set; }

        #endregion


        #region Command action & functions

        private void InitCommands()
        {
            SkipCommand = new MvxCommand(GoToHome);
        }



        private void LoadSliderItems()
        {
            SliderItems = _contentService.GetWelcomeSliderItems();
        }


        #endregion

    }
}
