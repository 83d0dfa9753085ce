/*
 * Navigation parameters for performance screens: a city, a coordinate, or the library flag that
 * MenuModel's Performance Library entry sets.
 */
using Landatra.Mobile.Core.Standard.Interface;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class PerformanceParams : IParam
    {
        public bool IsLive { get; set; }

        public long CityId { get; set; }

        public double Lat { get; set; }

        public double Lng { get; set; }

        public string CityName { get; set; }

        public bool IsPerformanceLibrary { get; set; }
    }
}
