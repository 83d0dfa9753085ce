/*
 * One slide in a section, with its content, image and template names. SectionId is nullable, so a
 * slide may have no section. The intermission flags match those in SectionModel and
 * SyncSlideModel.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    public class SlideModel
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string SlideContent { get; set; }

        public string SlideImageName { get; set; }

        public string TemplateName { get; set; }

        public long Sequence { get; set; }

        public long? SectionId { get; set; }

        public string BackgroundImageName { get; set; }

        public long OrchestraId { get; set; }

        public long PieceId { get; set; }

        public bool IsIntermission { get; set; }

        public bool IsEndingIntermission { get; set; }

        public string BackgroundImagePath { get; set; }
    }
}
