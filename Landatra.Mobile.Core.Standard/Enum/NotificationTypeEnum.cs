/*
 * String codes for two notification kinds; only the second is reassignable.
 */
namespace Landatra.Mobile.Core.Standard.Enum
{
    public static class NotificationTypeEnum
    {
        public static string PerformanceStateUpdated => "PSU";

        public static string PerformanceUpdated = "PU";
    }
}
