/*
 * One piece of a performance, holding its Sections read from the JSON key Sections. The
 * constructor starts Sections as an empty list, so it is non-null unless the JSON sets it to null.
 */
using Newtonsoft.Json;
using Landatra.Mobile.Core.Standard.Interface;
using System.Collections.Generic;

namespace Landatra.Mobile.Core.Standard.Model
{
    public class PieceModel : IParam
    {
        [JsonProperty("Sections")]
        public List<SectionModel> Sections { get; set; }


        public PieceModel()
        {
            Sections = new List<SectionModel>();
        }

        public string Title { get; set; }

        public string Composer { get; set; }

        public string Status { get; set; }

        public string BackgroundTemplateName { get; set; }

        public long OrchestraId { get; set; }

        public long Id { get; set; }
    }
}
