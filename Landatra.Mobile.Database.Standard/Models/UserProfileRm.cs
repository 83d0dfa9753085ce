/*
 * Realm-stored user profile record where every field except Id is a string, including flags such
 * as IsActive and IsDeleted and the CreateDate, so readers must parse them.
 */
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class UserProfileRm :RealmObject
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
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
        /// Mapper.Map matches by exact name, so a destination type must spell SocialMedaiId the
        /// same way for this value to be copied.
        /// </summary>
        public string SocialMedaiId { get; set; }
        public long Id { get; set; }
        public string CreateDate { get; set; }
        public string IsDeleted { get; set; }
    }
}
