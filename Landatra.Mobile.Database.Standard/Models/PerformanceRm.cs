/*
 * Realm-persisted performance record holding descriptive text, numeric ids, status strings and
 * flags, plus an ordered list of pieces forming its timeline. Each piece nests sections and each
 * section nests slides, so one performance reaches that whole tree.
 */
using System.Collections.Generic;
using Landatra.Mobile.Database.Standard.Common;
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class PerformanceRm : RealmObject
    {
        [Preserve]
        public string Title { get; set; }
        [Preserve]
        public string VenueName { get; set; }
        [Preserve]
        public string CityName { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public long Id { get; set; }
        /// <summary>
        /// Getter-only, as Realm requires for list relationships; change its items inside a write
        /// instead of replacing the list.
        /// </summary>
        [Preserve]
        public IList<PiecesRm> TimelineRm { get; }
        [Preserve]
        public long BroadcastDateTimeOffset { get; set; }
        [Preserve]
        public string DownloadButtonText { get; set; }
        [Preserve]
        public bool IsLibraryPerformance { get; set; }
        [Preserve]
        public string Status { get; set; }
        [Preserve]
        public string PerformanceState { get; set; }
        [Preserve]
        public long DateModifiedOffset { get; set; }
        [Preserve]
        public bool IsDeprecated { get; set; }
    }
}
