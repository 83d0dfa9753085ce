/*
 * Stores and reads the point in the static LocationData, so any instance sees the value last set
 * by any other; the class keeps no fields of its own.
 */
using Landatra.Mobile.Core.Standard.AppData;
using Landatra.Mobile.Core.Standard.Interface.Service;

namespace Landatra.Mobile.Core.Standard.Service
{
    public class LocationService : ILocationService
    {
        public double GetLat()
        {
            return LocationData.Lat;
        }


        public double GetLon()
        {
            return LocationData.Lon;
        }


        public bool IsLocationAvailable()
        {
            return LocationData.IsLocationAvailable;
        }

        /// <summary>
        /// The coordinates are written first and the flag last; each call overwrites all three
        /// values.
        /// </summary>
        public void SetLocationPoint(bool IsLocationAvailable, double Lat, double Lon)
        {
            LocationData.Lat = Lat;
            LocationData.Lon = Lon;
            LocationData.IsLocationAvailable = IsLocationAvailable;
        }
    }
}
