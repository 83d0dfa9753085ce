/*
 * String constants naming the three signup view states: base info, email, password.
 */
namespace Landatra.Mobile.Core.Standard.Enum
{
    public static class SignupViewState
    {
        public const string BaseInfo = "BaseInfo";
        public const string Email = "Email";
        public const string Password = "Password";
    }
}
