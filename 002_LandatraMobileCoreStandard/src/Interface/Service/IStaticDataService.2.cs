namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// DownloadStaticLinks returns void, so callers cannot await its completion.
    /// </summary>
    public interface IStaticDataService
    {
        void DownloadStaticLinks();
        string GetAboutUsLink();
        string GetFeebackLink();
    }
}
