/*
 * String constants naming the two performance categories, Nearby and Live.
 */
namespace Landatra.Mobile.Core.Standard.Enum
{
    public static class PerformanceType
    {
        public const string Nearby = "Nearby";
        public const string Live = "Live";
    }
}
