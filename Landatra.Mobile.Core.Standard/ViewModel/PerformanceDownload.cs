/*
 * JSON shape of a downloaded performance: the "Pieces" array maps to Timeline, and
 * PerformanceDetail binds by its own name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.ViewModel
{
	public class PerformanceDownload
	{
        [JsonProperty(PropertyName = "Pieces")]
        public List<PieceModel> Timeline { get; set; }

        public PerformanceModel PerformanceDetail { get; set; }
    }
}
