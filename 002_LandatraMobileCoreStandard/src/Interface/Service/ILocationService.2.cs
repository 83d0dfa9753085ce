namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// SetLocationPoint sets availability and both coordinates in one call.
    /// </summary>
    public interface ILocationService
    {
        double GetLat();
        double GetLon();
        bool IsLocationAvailable();
        void SetLocationPoint(bool IsLocationAvailable, double Lat, double Lon);
    }
}
