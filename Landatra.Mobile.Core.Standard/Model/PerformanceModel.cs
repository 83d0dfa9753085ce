/*
 * A performance with its pieces, read from the JSON key Pieces into Timeline, plus derived display
 * state. Setting IsDownloaded recomputes DownloadButtonText from IsLive, so the text reflects
 * Status and PerformanceState as they are at that moment; later changes to them do not update it.
 * PerformanceId is an alias for Id.
 */
using Newtonsoft.Json;
using Landatra.Mobile.Core.Standard.Interface;
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class PerformanceModel : IParam
    {
        bool _isDownloaded;
        public PerformanceModel()
        {
            // This is the same text that setting IsDownloaded to false produces.
            DownloadButtonText = "Download to View";
            Timeline = new List<PieceModel>();
        }

        public string Title { get; set; }

        public string VenueName { get; set; }

        public string CityName { get; set; }

        public string Description { get; set; }

        public DateTime BroadcastDateTime { get; set; }

        public bool HasProgramPdf { get; set; }

        public DateTime ModifiedDate { get; set; }

        public bool IsDeprecated { get; set; }

        public bool IsDownloaded
        {
            get
            {
                return _isDownloaded;
            }
            set
            {
                _isDownloaded = value;
                // Example: PerformanceState "Live" with Status "Purchased" gives "Start
                // Performance"; any other downloaded state gives "View Performance".
                DownloadButtonText = _isDownloaded ?
                    (IsLive ? "Start Performance" : "View Performance")
                    : "Download to View";
            }
        }

        public long Id { get; set; }

        public string DownloadButtonText { get; set; }

        public bool IsLibraryPerformance { get; set; }

        [JsonProperty("Pieces")]
        public List<PieceModel> Timeline { get; set; }

        public int CurrentSlideIndex { get; set; }

        public long PerformanceId
        {
            get
            {
                return Id;
            }

            set
            {
                Id = value;
            }
        }

        public string Status { get; set; }

        public string PerformanceState { get; set; }

        /// <summary>
        /// True only for state Live with status Purchased; a blank PerformanceState gives false
        /// before Status is read.
        /// </summary>
        public bool IsLive
        {
            get
            {
                return !string.IsNullOrWhiteSpace(PerformanceState) &&
                    (PerformanceState.Equals("Live") &&  Status.Equals("Purchased"));
                          
            }
        }
        /// <summary>
        /// Example: state Live allows sync whatever the status; state Ready allows it only when
        /// Status is Demo.
        /// </summary>
        public bool CanSync
        {
            get
            {
                return !string.IsNullOrWhiteSpace(PerformanceState) &&
                    (PerformanceState.Equals("Live") ||
                    (Status.Equals("Demo") &&
                    PerformanceState.Equals("Ready")));
            }
        }
    }
}
