/*
 * A latitude and longitude pair; HasLocation returns false when either value is exactly 0.0, for
 * example Lat 0 with Lng 36.8.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    public class Location
    {
        public double Lat { get; set; }

        public double Lng { get; set; }

        public bool HasLocation()
        {
            return Lat != 0.0 && Lng != 0.0;
        }
    }
}
