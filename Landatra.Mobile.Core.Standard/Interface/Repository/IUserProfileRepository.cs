/*
 * Stores one UserProfile, with an awaitable add, a synchronous get, and the inherited clear and
 * update.
 */
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
  public  interface IUserProfileRepository:IBaseRepository<UserProfile>
    {
        Task AddProfile(UserProfile userProfile);

        UserProfile GetProfile();
    }
}
