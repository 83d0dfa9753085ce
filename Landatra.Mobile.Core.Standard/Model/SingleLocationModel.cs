/*
 * Holds one city entry, with its image address derived from ImageName.
 */
namespace Landatra.Mobile.Core.Standard.Model
{
    /// <summary>
    /// A selectable city entry.
    /// </summary>
    public class SingleLocationModel
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Country { get; set; }

        public string ImageName { get; set; }

        /// <summary>
        /// Recomputed from ImageName on every read, never stored.
        /// </summary>
        public string ImageUrl => Helper.ImageUrlBuilder.CityImage(ImageName);
    }
}
