/*
 * Builds remote URLs for city, performance, slide and slide-background images and for program PDFs
 * by appending a fixed path segment and a name or id to ApiConstant.S3BaseAddress.
 */
using Landatra.Mobile.Core.Standard.AppData;

namespace Landatra.Mobile.Core.Standard.Helper
{
    public static class ImageUrlBuilder
    {
        /// <summary>
        /// No separator is inserted before the path segments, so this base is expected to end with
        /// a slash.
        /// </summary>
        private static readonly string BaseUrl = ApiConstant.S3BaseAddress;

            /// <summary>
            /// Uses the same prefix as BaseUrl.
            /// </summary>
            public static string CityImage(string imageName)
            {
                return $"{BaseUrl}cityimage/{imageName}";
            }

            public static string PerformanceImage(long id)
            {
                return $"{BaseUrl}performance/{id}";
            }

            public static string SlideImage(long id)
            {
                return $"{BaseUrl}slide/{id}";
            }

            public static string SlideBackgroundImage(string imageName)
            {
                return $"{BaseUrl}slide/background/{imageName}";
            }

            public static string GetPerformancePdf(long performanceId)
            {
                // For example, an id of 42 yields {base}programpdf/42.pdf.
                return $"{BaseUrl}programpdf/{performanceId}.pdf";
            }
    }
}
