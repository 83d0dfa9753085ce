/*
 * Realm-stored slide record that Mapper.Map copies onto a plain object by exact property name, so
 * renaming a property here drops it from the mapped result.
 */
using Realms;

namespace Landatra.Mobile.Database.Standard.Models
{
    public class SlidesRm :RealmObject
    {
        public long Id { get; set; }
        
        public string Name { get; set; }

        public string SlideContent { get; set; }

        public string SlideImageName { get; set; }

        public string TemplateName { get; set; }

        public long Sequence { get; set; }

        /// <summary>
        /// Nullable, so a slide need not belong to a section.
        /// </summary>
        public long? SectionId { get; set; }

        public string BackgroundImageName { get; set; }

        public long OrchestraId { get; set; }

        public long PieceId { get; set; }

        public bool IsIntermission { get; set; }

        public bool IsEndingIntermission { get; set; }
        public string BackgroundImagePath { get; set; }

    }
}
