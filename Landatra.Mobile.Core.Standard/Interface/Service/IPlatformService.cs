/*
 * Lists the operations the shared code hands to each platform: country and device identity, saving
 * and opening files, downloading images into named folders and clearing a folder, plus a
 * read-write flag.
 */
using System;
using System.Threading.Tasks;

namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// DownloadImage returns the local path stored in BackgroundImagePath.
    /// </summary>
    public interface IPlatformService
    {
        string GetCountryName();
        Task<string> SaveFile(byte[] file);
        Task OpenFile(string fileName);
        Task<String> DownloadImage(string imageUrl, string backgroundImageName, string folderName);
        Task ClearDownloadImages(string performandceImageFolder);
        string GetDeviceId();

        bool IsHowToUseEncueShown { get; set; }
    }
}
