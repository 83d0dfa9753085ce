/*
 * A section within a piece, holding its slides and some local state. The JsonIgnore members are
 * neither read from nor written to JSON: MaxProgressValue is derived from the slides, while
 * Progress and IsSelected are plain local values.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class SectionModel
    {
        public SectionModel()
        {
            Slides = new List<SlideModel>();
        }

        [JsonProperty("Slides")]
        public List<SlideModel> Slides { get; set; }

        public bool IsIntermission { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public long OrchestraId { get; set; }

        public long Sequence { get; set; }

        public long PieceId { get; set; }

        public long Id { get; set; }

        /// <summary>
        /// Example: a section with 12 slides gives 12. Slides must be non-null here, and the
        /// constructor starts it as an empty list.
        /// </summary>
        [JsonIgnore]
        public int MaxProgressValue
        {
            get
            {
                return Slides.Count;
            }
        }

        [JsonIgnore]
        public int Progress { get; set; }

        [JsonIgnore]
        public bool IsSelected { get; set; }

        public bool IsEndingIntermission { get; set; }
    }
}
