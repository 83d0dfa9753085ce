/*
 * Stores one StaticLinks record, with an awaitable add, a synchronous get, and the inherited clear
 * and update.
 */
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
    public interface IStaticLinksRepository:IBaseRepository<StaticLinks>
    {
        Task AddStaticLinks(StaticLinks staticLinks);
        StaticLinks GetStaticLinks();
    }
}
