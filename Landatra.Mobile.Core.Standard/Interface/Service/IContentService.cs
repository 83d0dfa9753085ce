/*
 * Supplies view-ready content: welcome slider items, side-menu view models chosen by a user-type
 * string, a performance-intro location view model, and FAQ entries.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Core.Standard.ViewModel;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    public interface IContentService
    {
        List<WelcomeSliderItemViewModel> GetWelcomeSliderItems();
        List<MvxViewModel> GetHomeSlidebarMenuItems(string userType);
        GpsLocationViewModel GetAllPerformanceIntros();
        List<FaqModel> GetFaqs();
    }
}
