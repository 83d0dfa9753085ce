/*
 * Checks the local repositories directly, without the phone: the single authentication record, how
 * a stored performance is read back, and how many performances are kept. Each test calls
 * TestHome.New first so it starts from empty storage. The Performance helper builds a model whose
 * sections and slides are out of order and reuse ids, so the sorting and lookups show in what
 * comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Landatra.Mobile.Core.Standard.Model;
using Landatra.Mobile.Database.Standard.Repository;
using Xunit;

namespace Landatra.Tests
{
    public class RepositoryTests
    {
        /// <summary>
        /// The content embeds the id and, for ending slides, an end marker, so a GetContent result
        /// shows which stored slide was found.
        /// </summary>
        private static SlideModel Slide(long id, long sequence, long sectionId, long pieceId, bool ending = false)
            => new SlideModel { Id = id, Sequence = sequence, SectionId = sectionId, PieceId = pieceId, IsEndingIntermission = ending, Name = "S" + id, SlideContent = "<p>" + id + (ending ? " end" : "") + "</p>" };

        /// <summary>
        /// Sections are listed with sequences 2, 1, 3, and section 10's slides are listed as 2, 1.
        /// Section id 10 appears twice; the ending intermission copy holds a second slide 101.
        /// </summary>
        private static PerformanceModel Performance(long id, bool library = false) => new PerformanceModel
        {
            Id = id,
            Title = "Performance " + id,
            IsLibraryPerformance = library,
            Status = "Purchased",
            PerformanceState = "Ready",
            ModifiedDate = new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc),
            Timeline = new List<PieceModel>
            {
                new PieceModel
                {
                    Id = 1, Title = "Piece",
                    Sections = new List<SectionModel>
                    {
                        new SectionModel { Id = 20, Sequence = 2, Name = "Second", Slides = new List<SlideModel> { Slide(201, 1, 20, 1) } },
                        new SectionModel { Id = 10, Sequence = 1, Name = "First", Slides = new List<SlideModel> { Slide(102, 2, 10, 1), Slide(101, 1, 10, 1) } },
                        new SectionModel { Id = 10, Sequence = 3, Name = "Ending", IsEndingIntermission = true, Slides = new List<SlideModel> { Slide(101, 1, 10, 1, true) } },
                    }
                }
            }
        };

        [Fact]
        public async Task AuthenticationKeepsOneRecordWithTokenAndRoleUntilLogOff()
        {
            TestHome.New();
            var repository = new AuthenticationRepository();
            Assert.True(repository.IsLoginRequired());
            // With no record, the token reads as an empty string.
            Assert.Equal(string.Empty, repository.GetToken());

            await repository.AddAuth("first", "Audience");
            // A second AddAuth replaces the first instead of adding a record, so a new repository
            // reads the second token and the DemoAccount role.
            await repository.AddAuth("second", "DemoAccount");
            Assert.False(repository.IsLoginRequired());

            Assert.Equal("second", new AuthenticationRepository().GetToken());
            Assert.True(repository.IsDemoUser());
            Assert.True(repository.CheckToken());
            // LogOff clears both the token and the demo role.
            await repository.LogOff();
            Assert.False(repository.CheckToken());
            Assert.False(repository.IsDemoUser());
        }

        [Fact]
        public async Task PerformanceIsReadBackWithSortedSlidesAndSections()
        {
            TestHome.New();
            var repository = new PerformanceRepository();
            await repository.Add(Performance(7));

            Assert.Equal(new List<long> { 7 }, repository.GetPerformanceIdList());
            var downloaded = repository.GetDownloadedPerformance();
            Assert.Equal("Performance 7", downloaded.Title);
            // DateTime equality ignores Kind, so this checks only the clock value of the stored
            // time.
            Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0), downloaded.ModifiedDate);

            var slides = repository.GetSlides(7);
            // Sections keep their stored order here, and slides are sorted by sequence within each
            // section: 201 from Second, then 101 and 102 from First, then 101 from Ending.
            Assert.Equal(new long[] { 201, 101, 102, 101 }, slides.Select(s => s.Id));
            // List reads leave SlideContent empty; content comes one slide at a time through
            // GetContent.
            Assert.All(slides, s => Assert.Equal(string.Empty, s.SlideContent));

            // GetSections, unlike GetSlides, orders sections by sequence.
            var sections = repository.GetSections(7);
            Assert.Equal(new[] { "First", "Second", "Ending" }, sections.Select(s => s.Name));
            Assert.All(sections.SelectMany(s => s.Slides), s => Assert.Equal(string.Empty, s.SlideContent));

            Assert.Equal("<p>102</p>", repository.GetContent(new SlideModel { Id = 102, SectionId = 10, PieceId = 1 }, 7));
            // Two slides share id 101 in section 10, and IsEndingIntermission picks the one from
            // the ending section.
            Assert.Equal("<p>101 end</p>", repository.GetContent(new SlideModel { Id = 101, SectionId = 10, PieceId = 1, IsEndingIntermission = true }, 7));

            // An unknown performance gives an empty slide list and a model with Id 0.
            Assert.Empty(repository.GetSlides(8));
            Assert.Equal(0, repository.GetPerformance(8).Id);
        }

        [Fact]
        public async Task OneLibraryAndOneDownloadedPerformanceAreKeptAndUpdatedInPlace()
        {
            TestHome.New();
            var repository = new PerformanceRepository();
            await repository.Add(Performance(1));
            await repository.Add(Performance(2, library: true));
            await repository.Add(Performance(3));

            // The id list holds only 3, because adding it replaced 1. Library entry 2 is not
            // listed but can still be read by id.
            Assert.Equal(new List<long> { 3 }, repository.GetPerformanceIdList());
            Assert.True(repository.GetPerformance(2).IsLibraryPerformance);
            Assert.Equal(0, repository.GetPerformance(1).Id);

            // Only the state changes. A new repository reads it back, and Purchased with Live
            // gives IsLive.
            repository.UpdatePerformanceState(new PerformanceModel { Id = 3, Status = "Purchased", PerformanceState = "Live" });
            Assert.True(new PerformanceRepository().GetPerformance(3).IsLive);

            var modified = new DateTime(2026, 4, 1, 0, 0, 0, DateTimeKind.Utc);
            // The modified date, deprecated flag and description are carried over. This test
            // checks only those three.
            repository.UpdatePerformanceDateModified(new PerformanceModel { Id = 3, Status = "Demo", PerformanceState = "Ready", ModifiedDate = modified, IsDeprecated = true, Description = "new" });
            var updated = new PerformanceRepository().GetDownloadedPerformance();
            Assert.Equal(modified, updated.ModifiedDate);
            Assert.True(updated.IsDeprecated);
            Assert.Equal("new", updated.Description);

            // After Clear, the downloaded performance reads as Id 0.
            repository.Clear();
            Assert.Equal(0, repository.GetDownloadedPerformance().Id);
        }
    }
}
