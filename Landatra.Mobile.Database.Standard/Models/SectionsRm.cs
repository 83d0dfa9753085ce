/*
 * Realm-persisted section of a piece, holding its slides list, intermission flags, ordering
 * sequence and ids. PieceId and OrchestraId are plain numbers rather than Realm links, so whoever
 * writes them keeps them consistent with the owning piece.
 */
using System.Collections.Generic;
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class SectionsRm : RealmObject
    {
        [Preserve]
        public IList<SlidesRm> SlidesRm { get; }
        [Preserve]
        public bool IsIntermission { get; set; }
        [Preserve]
        public string Name { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public long OrchestraId { get; set; }
        [Preserve]
        public long Sequence { get; set; }
        [Preserve]
        public long PieceId { get; set; }
        [Preserve]
        public long Id { get; set; }
        [Preserve]
        public bool IsEndingIntermission { get; set; }
    }
}
