/*
 * Holds a user's account data as settable properties with no validation or defaults; Id is the
 * only numeric field, and CreateDate is kept as text too.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    /// <summary>
    /// User account fields; most flags are kept as strings.
    /// </summary>
    public class UserProfile
    {
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Stored beside Password; nothing in this class compares the two.
        /// </summary>
        public string ConfirmPassword { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Nothing here converts these text flags to bool.
        /// </summary>
        public string IsActive { get; set; }
        public string EmailConfirmed { get; set; }
        public string ActivationToken { get; set; }
        public string TokenPurpose { get; set; }
        public string StripeCustomerId { get; set; }
        public string Aid { get; set; }
        public string IsEmailNotificationEnable { get; set; }
        public string UserName { get; set; }
        public string Role { get; set; }
        public string OrchestraId { get; set; }
        public string SocialMediaType { get; set; }
        /// <summary>
        /// IsSocialMediaUser reads this exact property, so renaming it changes that check.
        /// </summary>
        public string SocialMedaiId { get; set; }
        public long Id { get; set; }
        public string CreateDate { get; set; }
        public string IsDeleted { get; set; }
        /// <summary>
        /// True when SocialMedaiId is set.
        /// </summary>
        public bool IsSocialMediaUser
        {
            get
            {
                // An empty string counts as unset, the same as null.
                return !string.IsNullOrEmpty(SocialMedaiId);
            }
        }
    }
}
