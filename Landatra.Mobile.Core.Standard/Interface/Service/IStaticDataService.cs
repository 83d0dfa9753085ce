namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// Downloads are fire-and-forget; the getters return null until links have been stored.
    /// DownloadStaticLinks returns void, so callers cannot await its completion.
    /// </summary>
    public interface IStaticDataService
    {
        void DownloadStaticLinks();

        string GetAboutUsLink();

        string GetFeebackLink();
    }
}
