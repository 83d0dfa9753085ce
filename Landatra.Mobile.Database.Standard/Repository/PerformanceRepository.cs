/*
 * Stores performances in a Realm database and reads them back as core models. Add replaces the
 * stored performance of the same library kind with a newly mapped graph of pieces, sections and
 * slides, saving dates as Unix time. The read methods find a performance by Id and map it back,
 * turning Unix time into dates. Slide and section listings blank each slide's content, and
 * GetContent then fetches one slide's text by its piece, section and slide Ids. The update methods
 * copy a few scalar fields onto the stored object inside a write transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Helper;
using Landatra.Mobile.Core.Standard.Interface.Repository;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Database.Standard.Common;
using Landatra.Mobile.Database.Standard.Models;

namespace Landatra.Mobile.Database.Standard.Repository
{
    public class PerformanceRepository : BaseRepository<PerformanceRm, PerformanceModel>, IPerformanceRepository
    {
        public async Task Add(PerformanceModel performance)
        {
            // Every stored performance whose IsLibraryPerformance equals the incoming one is
            // deleted and committed before the new one is written. This lets one library and one
            // non-library performance coexist, while a new Add replaces the earlier one of the
            // same kind.
            using (var commit = RealmDb.BeginWrite())
            {
                RealmDb.RemoveRange(All.Where(x => x.IsLibraryPerformance == performance.IsLibraryPerformance));
                commit.Commit();
            }

            await RealmDb.WriteAsync(x =>
            {
                var performanceRm = performance.Map<PerformanceRm>();
                // Realm keeps these dates as Unix-time numbers, and the read methods convert them
                // back with FromUnixTime.
                performanceRm.BroadcastDateTimeOffset= performance.BroadcastDateTime.ToUnixTime();
                performanceRm.DateModifiedOffset= performance.ModifiedDate.ToUnixTime();
                
                // ToList forces every piece, with its sections and slides, to be mapped before any
                // piece is attached to the performance.
                foreach (var s in performance.Timeline.Select(s =>
                {
                    var pieces = s.Map<PiecesRm>();
                    foreach (var e in s.Sections.Select(e =>
                    {
                        var section = e.Map<SectionsRm>();
                        // Sections and slides record their parent piece's Id, which GetContent
                        // later uses to find the piece.
                        section.PieceId = s.Id;
                        foreach (var slide in e.Slides.Select(Mapper.Map<SlidesRm>))
                        {
                            slide.PieceId = s.Id;
                            // The section's intermission flags are copied onto each of its slides,
                            // so a slide carries them without needing its section.
                            slide.IsIntermission = e.IsIntermission;
                            slide.IsEndingIntermission = e.IsEndingIntermission;
                            section.SlidesRm.Add(slide);
                        }

                        return section;
                    }))
                    {
                        pieces.SectionsRm.Add(e);
                    }

                    return pieces;
                }).ToList())
                {
                    performanceRm.TimelineRm.Add(s);
                }

                // The false argument asks Realm to insert the object rather than update an
                // existing one with the same primary key.
                x.Add(performanceRm, false);
            });
        }

        public List<long> GetPerformanceIdList()
        {
            // Returns the Ids of all non-library performances, with the query materialised before
            // the Id projection.
            return All.Where(p => !p.IsLibraryPerformance).ToList().Select(x => x.Id).ToList();
        }


        public PerformanceModel GetDownloadedPerformance()
        {
            var performanceRm = All.FirstOrDefault(p => !p.IsLibraryPerformance);

            // An empty model is returned when nothing is stored, so callers never receive null.
            if (performanceRm == null)
            {
                return new PerformanceModel();
            }

            var performance = performanceRm.Map<PerformanceModel>();
            performance.ModifiedDate = performanceRm.DateModifiedOffset.FromUnixTime();
            return performance;
        }

        public List<SlideModel> GetSlides(long performanceId)
        {
            var performanceRm = All.FirstOrDefault(x => x.Id == performanceId);
            if (performanceRm == null)
            {
                return new List<SlideModel>();
            }

            // Within each section the slides are ordered by Sequence, while pieces and sections
            // keep their stored order. SlideContent is cleared so the list stays small, and the
            // text is fetched one slide at a time through GetContent.
            return performanceRm.TimelineRm.SelectMany(x => { return x.SectionsRm.SelectMany(s => { return s.SlidesRm.OrderBy(e => e.Sequence); }); }).Select(w =>
            {
                var slideModel = w.Map<SlideModel>();
                slideModel.SlideContent = string.Empty;
                return slideModel;
            }).ToList();
        }

        public List<SectionModel> GetSections(long performanceId)
        {
            var performanceRm = All.FirstOrDefault(x => x.Id == performanceId);
            if (performanceRm == null)
            {
                return new List<SectionModel>();
            }

            return performanceRm.TimelineRm.SelectMany(x =>
            {
                // Here the sections are ordered by Sequence within each piece, and each section's
                // slides keep their stored order with their content cleared.
                return x.SectionsRm.OrderBy(e => e.Sequence).Select(z =>
                {
                    var slides = z.SlidesRm.Select(Mapper.Map<SlideModel>).Select(r =>
                    {
                        r.SlideContent = string.Empty;
                        return r;
                    }).ToList();
                    var sectionModel = z.Map<SectionModel>();
                    sectionModel.Slides = slides;
                    return sectionModel;
                });
            }).ToList();
        }

        public PerformanceModel GetPerformance(long performanceId)
        {
            var performanceRm = All.FirstOrDefault(x => x.Id == performanceId);
            if (performanceRm == null)
            {
                return new PerformanceModel();
            }

            var performance = performanceRm.Map<PerformanceModel>();
            performance.ModifiedDate = performanceRm.DateModifiedOffset.FromUnixTime();
            return performance;
        }

        /// <summary>
        /// Builds the full timeline, and unlike the listing methods it keeps slide content. Only
        /// BroadcastDateTime is converted from Unix time here, so ModifiedDate stays as the mapper
        /// produced it.
        /// </summary>
        public PerformanceModel GetTimeLine(long performanceId)
        {
            var performanceRm = All.FirstOrDefault(x => x.Id == performanceId);
            if (performanceRm == null)
            {
                return new PerformanceModel();
            }

            var performance = performanceRm.Map<PerformanceModel>();

            var timeLines = performanceRm.TimelineRm.Select(x =>
            {
                var pieces = x.Map<PieceModel>();
                var sections = x.SectionsRm.Select(e =>
                {
                    var section = e.Map<SectionModel>();
                    section.Slides = e.SlidesRm.Select(Mapper.Map<SlideModel>).ToList();
                    return section;
                });
                // The sections query is lazy and is enumerated at this point by AddRange.
                pieces.Sections.AddRange(sections);
                return pieces;
            });
            performance.Timeline.AddRange(timeLines);
            performance.BroadcastDateTime = performanceRm.BroadcastDateTimeOffset.FromUnixTime();
            return performance;
        }

        public string GetContent(SlideModel slideModel, long performanceId)
        {
            var performanceRm = All.FirstOrDefault(x => x.Id == performanceId);

            // Walks down the stored graph: the piece is matched by PieceId, the section by
            // SectionId together with the ending-intermission flag, and then the slide by its Id.
            var slideRm =
                performanceRm.TimelineRm.FirstOrDefault(x => x.Id == slideModel.PieceId).SectionsRm
                    .FirstOrDefault(x => x.Id == slideModel.SectionId && x.IsEndingIntermission == slideModel.IsEndingIntermission).SlidesRm
                    .FirstOrDefault(x => x.Id == slideModel.Id);

            return slideRm.SlideContent;
        }

        public void UpdatePerformanceState(PerformanceModel performance)
        {
            var myPerformance = All.FirstOrDefault(x => x.Id == performance.Id);
            // Realm objects may only be changed inside a write transaction, so the fields are set
            // between BeginWrite and Commit.
            using (var commit = RealmDb.BeginWrite())
            {
                myPerformance.Status = performance.Status;
                myPerformance.PerformanceState = performance.PerformanceState;
                commit.Commit();
            }
        }

        public void UpdatePerformanceDateModified(PerformanceModel performance)
        {
            var myPerformance = All.FirstOrDefault(x => x.Id == performance.Id);
            using (var commit = RealmDb.BeginWrite())
            {
                myPerformance.Status = performance.Status;
                myPerformance.PerformanceState = performance.PerformanceState;
                // Besides the state fields, this stores the modified date as Unix time and copies
                // the deprecation flag and description.
                myPerformance.DateModifiedOffset = performance.ModifiedDate.ToUnixTime();
                myPerformance.IsDeprecated = performance.IsDeprecated;
                myPerformance.Description = performance.Description;
                commit.Commit();
            }
        }

        /// <summary>
        /// Supplies a new empty PerformanceRm to the base repository.
        /// </summary>
        internal override PerformanceRm CreateInstance()
        {
            return new PerformanceRm();
        }

        /// <summary>
        /// Returns the Realm object unchanged and ignores the model.
        /// </summary>
        internal override PerformanceRm UpdateModel(PerformanceRm reamModel, PerformanceModel model)
        {
            return reamModel;
        }
    }
}
