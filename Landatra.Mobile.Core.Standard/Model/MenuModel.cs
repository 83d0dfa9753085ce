/*
 * A menu entry whose NavigationCommand opens view model T through the MvvmCross navigation service
 * resolved from the IoC container. Every navigation passes a bundle holding the key FromMenu with
 * an empty value. The entry titled "Performance Library" also passes PerformanceParams with
 * IsPerformanceLibrary set; all other entries navigate with the bundle alone.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Landatra.Mobile.Core.Standard.Interface;
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class MenuModel<T> : MvxViewModel where T : MvxViewModel<IParam>
    {
        public MenuModel()
        {
            NavigationCommand = new MvxCommand(async () =>
            {
                var dictionary = new Dictionary<string, string>()
                {
                    { "FromMenu", "" }
                };
            MvxBundle bundle = new MvxBundle(dictionary);
                // Matched by exact title text, so changing this entry's Title changes which branch
                // runs.
                if (Title == "Performance Library")
                {
                    await MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T, IParam>(
                    new PerformanceParams
                    {
                        IsPerformanceLibrary = true,


                    },bundle);
                }
                else
                {
                    await MvvmCross.Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T>(bundle);
                }
            });
        }

        public MvxCommand NavigationCommand { get; private set; }

        public string Title { get; set; }

        public string ImageName { get; set; }

        public string ImageUrl { get; set; }
        public bool Disabled { get; set; }
    }
}
