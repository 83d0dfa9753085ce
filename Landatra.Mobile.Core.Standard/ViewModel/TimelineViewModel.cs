/*
 * Carries a performance's pieces, its total slide count and its detail model as plain members that
 * raise no change notifications.
 */
using System.Collections.Generic;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
    public class TimelineViewModel : LandatraBaseViewModel
    {
        public List<PieceModel> Pieces = new List<PieceModel>();

        public TimelineViewModel()
        {
        }

        public int TotalSlides { get; set; }

        public PerformanceModel PerformanceDetail { get; set; }
    }
}
