/*
 * Performance storage keyed by performance id: it adds whole performances, lists stored ids, reads
 * back a performance with its timeline, sections, slides and per-slide content, and updates state
 * and modified date. Only Add is awaitable; every other member is synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
   public interface IPerformanceRepository : IBaseRepository<PerformanceModel>
    {
        Task Add(PerformanceModel performance);
        List<long> GetPerformanceIdList();
        PerformanceModel GetTimeLine(long performanceId);
        List<SlideModel> GetSlides(long performanceId);
        PerformanceModel GetPerformance(long performanceId);
        List<SectionModel> GetSections(long performanceId);
        string GetContent(Model.SlideModel slideModel, long performanceId);
        void UpdatePerformanceState(PerformanceModel performance);
        PerformanceModel GetDownloadedPerformance();
        void UpdatePerformanceDateModified(PerformanceModel performance);
    }
}
