/*
 * Keeps one user profile in Realm with the same pattern as static links: AddProfile calls the base
 * Clear, then adds a freshly mapped UserProfileRm in an async write, while GetProfile maps the
 * first stored record back to the core model.
 */
using System.Linq;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Database.Standard.Common;
using Landatra.Mobile.Database.Standard.Models;
using Landatra.Mobile.Core.Standard.Model;
namespace Landatra.Mobile.Database.Standard.Repository
{
	public class UserProfileRepository : BaseRepository<UserProfileRm, UserProfile>, IUserProfileRepository
	{
		public async Task AddProfile(UserProfile userProfile)
		{
            Clear();
            await RealmDb.WriteAsync(x =>
			                               {
                                                UserProfileRm user = Mapper.Map<UserProfileRm, UserProfile>(userProfile);
				                               x.Add(user);
			                               });
		}

        public UserProfile GetProfile()
        {
            // An empty new UserProfileRm stands in when nothing is stored, so the mapper is never
            // given null.
            UserProfileRm profile = All.FirstOrDefault() ?? new UserProfileRm();

            return Mapper.Map<UserProfile, UserProfileRm>(profile);
    
        }

        internal override UserProfileRm CreateInstance()
        {
            return new UserProfileRm();
        }

        internal override UserProfileRm UpdateModel(UserProfileRm reamModel, UserProfile model)
        {
            return reamModel;
        }
    }
}
