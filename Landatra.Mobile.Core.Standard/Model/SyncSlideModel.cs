/*
 * The live slide position carried by LiveSyncMessage, given as performance, piece, section and
 * slide ids plus the intermission flags.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    public class SyncSlideModel
    {
        public long Id { get; set; }

        public long OrchestraId { get; set; }

        public long PerformanceId { get; set; }

        public long CurrentPieceId { get; set; }

        public long CurrentSectionId { get; set; }

        public long CurrentSlideId { get; set; }

        public bool IsIntermission { get; set; }

        public bool IsEndingIntermission { get; set; }
    }
}
