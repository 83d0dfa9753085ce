namespace Landatra.Mobile.Core.Standard.Model
{
   /// <summary>
   /// Carries where to return after a later step, together with the data that destination needs.
   /// </summary>
   public class PresentationParams : PerformanceParams
    {
        public string SuccessViewModelName { get; set; }

        public long PerformanceId { get; set; }
        public int CurrentSlideIndex { get; set; }

        /// <summary>
        /// True when the target name is blank, or the named target lacks its required id or
        /// location.
        /// </summary>
        public bool IsNull()
        {
            if (string.IsNullOrWhiteSpace(SuccessViewModelName))
            {
                return true;
            }
            // Example: PerformanceViewModel with CityId 0, library off and coordinates 0,0 counts
            // as null; negative coordinates are real places.
            return (SuccessViewModelName == "PerformanceSlideViewModel" && PerformanceId <= 0)
                   || (SuccessViewModelName == "PerformanceViewModel" &&
                   CityId <= 0 && !IsPerformanceLibrary && Lat == 0 && Lng == 0);
        }
    }
}
