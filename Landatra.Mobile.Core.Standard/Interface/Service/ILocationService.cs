namespace Landatra.Mobile.Core.Standard.Interface.Service
{
    /// <summary>
    /// Reads and writes the static LocationData, so every implementation instance sees the same
    /// point. SetLocationPoint sets availability and both coordinates in one call.
    /// </summary>
    public interface ILocationService
    {
        double GetLat();

        double GetLon();

        bool IsLocationAvailable();

        void SetLocationPoint(bool IsLocationAvailable, double Lat, double Lon);
    }
}
