/*
 * Three password fields; nothing here checks that NewPassword and ConfirmPassword match.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    public class PasswordChangeModel
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
