namespace Landatra.Mobile.Core.Standard.AppData
{
    /// <summary>
    /// Process-wide location state shared by every LocationService instance; the values persist
    /// until SetLocationPoint overwrites them.
    /// </summary>
    public class LocationData
    {
        public static double Lat { get; set; }

        public static double Lon { get; set; }

        public static bool IsLocationAvailable { get; set; }
    }
}
