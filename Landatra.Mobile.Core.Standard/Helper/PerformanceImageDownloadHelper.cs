/*
 * Walks every slide of every section of every piece and, for slides with a background image name,
 * downloads that image into the given folder through the platform service. The returned path is
 * stored on the slide, and the input list is modified in place and returned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Interface.Service;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Helper
{
    public class PerformanceImageDownloadHelper
    {
        private readonly IPlatformService _platformService;

        public PerformanceImageDownloadHelper(IPlatformService platformService)
        {
            _platformService = platformService;
        }

        public async Task<List<PieceModel>> DownloadImage(List<PieceModel> piceModels,string folderName)
        {
            foreach (var pieceModel in piceModels)
            {
                foreach (var sectionModel in pieceModel.Sections)
                {
                    foreach (var slideModel in sectionModel.Slides)
                    {
                        // A slide without a background name gets an empty path and no download.
                        if (string.IsNullOrEmpty(slideModel.BackgroundImageName))
                        {
                            slideModel.BackgroundImagePath = string.Empty;
                            continue;
                        }
                        var url = ImageUrlBuilder.SlideBackgroundImage(slideModel.BackgroundImageName);
                         // Each download is awaited before the next one starts, so images are
                         // fetched one at a time.
                         slideModel.BackgroundImagePath =await  _platformService.DownloadImage(url, slideModel.BackgroundImageName,folderName);
                    }
                }
            }

            return piceModels;
        }
    }
}
