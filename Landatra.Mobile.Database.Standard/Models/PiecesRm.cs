/*
 * One piece in a performance timeline, persisted by Realm, holding its sections list plus title,
 * composer, status, background template name and numeric ids.
 */
using System.Collections.Generic;
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class PiecesRm : RealmObject
    {
        [Preserve]
        public IList<SectionsRm> SectionsRm { get; }
        [Preserve]
        public string Title { get; set; }
        [Preserve]
        public string Composer { get; set; }
        [Preserve]
        public string Status { get; set; }
        [Preserve]
        public string BackgroundTemplateName { get; set; }
        [Preserve]
        public long OrchestraId { get; set; }
        [Preserve]
        public long Id { get; set; }
    }
}
