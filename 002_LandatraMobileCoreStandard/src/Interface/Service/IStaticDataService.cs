namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// Downloads are fire-and-forget; the getters return null until links have been stored.
    /// </summary>
    public interface IStaticDataService
    {
        void DownloadStaticLinks();

        string GetAboutUsLink();

        string GetFeebackLink();
    }
}
