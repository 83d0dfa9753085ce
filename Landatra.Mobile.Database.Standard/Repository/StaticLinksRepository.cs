/*
 * Stores and reads a single static-links record through Realm, mapping between the core model and
 * StaticLinksRm. Writing calls the base Clear first, then adds the mapped object in an async
 * write; reading takes the first stored record.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Database.Standard.Common;
using Landatra.Mobile.Database.Standard.Models;
namespace Landatra.Mobile.Database.Standard.Repository
{
	public class StaticLinksRepository : BaseRepository<StaticLinksRm, Core.Standard.Model.StaticLinks>,
		IStaticLinksRepository
	{
		public async Task AddStaticLinks(Core.Standard.Model.StaticLinks staticLinks)
		{
			Clear();
            
			await RealmDb.WriteAsync(x =>
			{
				StaticLinksRm links = Mapper.Map<StaticLinksRm, Core.Standard.Model.StaticLinks>(staticLinks);
				x.Add(links);
			});
		}
		
		public Core.Standard.Model.StaticLinks GetStaticLinks()
		{
			// With no stored record an empty unmanaged instance is mapped instead, so the mapper
			// never receives null.
			StaticLinksRm links = All.FirstOrDefault() ?? new StaticLinksRm();

			return Mapper.Map<Core.Standard.Model.StaticLinks, StaticLinksRm>(links);
		}

		internal override StaticLinksRm CreateInstance()
		{
			return new StaticLinksRm();
		}

		internal override StaticLinksRm UpdateModel(StaticLinksRm reamModel, Core.Standard.Model.StaticLinks model)
		{
			return reamModel;
		}
	}
}
