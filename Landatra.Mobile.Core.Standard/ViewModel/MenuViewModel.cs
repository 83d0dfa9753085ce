/*
 * Supplies the slide-out menu items from the content service for the current UserType, which the
 * base constructor sets before LoadData runs; the list is loaded once, at construction.
 */
using MvvmCross.ViewModels;
using Landatra.Mobile.Core.Standard.Interface.Service;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class MenuViewModel : LandatraBaseViewModel
    {
        private readonly IContentService _contentService;

        public MenuViewModel(IContentService contentService)
        {
            _contentService = contentService;
            LoadData();
        }

        private void LoadData()
        {
            MenuItems = _contentService.GetHomeSlidebarMenuItems(UserType);
        }

        public List<MvxViewModel> MenuItems { get; set; }

    }
}
