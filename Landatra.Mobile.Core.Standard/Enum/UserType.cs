/*
 * String constants distinguishing guest users from logged-in users.
 */
namespace Landatra.Mobile.Core.Standard.Enum
{
    public static class UserType
    {
        public const string Guest = "Guest";
        public const string LoggedIn = "LoggedIn";
    }
}
