namespace Landatra.Mobile.Core.Standard.AppData
{
    /// <summary>
    /// Process-wide location state shared by every LocationService instance; the values persist
    /// until SetLocationPoint overwrites them. Lat and Lon default to 0, a real coordinate, so
    /// read them only when IsLocationAvailable is true.
    /// </summary>
    public class LocationData
    {
        public static double Lat { get; set; }

        public static double Lon { get; set; }

        public static bool IsLocationAvailable { get; set; }
    }
}
