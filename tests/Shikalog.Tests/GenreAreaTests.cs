/*
 * Runs the genre and area downloads of ITownPageService after TestEnvironment.UseSite, then loads
 * all the lazily loaded children and checks the stored trees level by level. Other tests call
 * ITownPageParser directly to see how Settings.Default narrows which genres and areas are read.
 * The last test drives AreaCategoryChooseViewModel to check how check marks pass between the root,
 * its regions and their prefectures. These tests change the static Settings.Default and the shared
 * database, so they depend on the non-parallel run that AssemblyInfo sets.
 */
namespace Shikalog.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Shikalog.Common.Model;
    using Shikalog.Model;
    using Shikalog.Properties;
    using Shikalog.Services;
    using Shikalog.ViewModel;
    using Xunit;

    /// <summary>
    /// The genre and area downloads of ProgressViewModel, and choosing in the trees.
    /// </summary>
    public class GenreAreaTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so UseSite runs before every
        /// test.
        /// </summary>
        public GenreAreaTests()
        {
            TestEnvironment.UseSite();
        }

        private static List<string> Names<T>(IEnumerable<T> items) where T : CheckableTreeItemModel<T>, new()
        {
            // Dummy items are dropped and the rest are compared by FilterField, so a tree is
            // checked by the names of its real entries, in order.
            return items.Where(item => !item.IsDummy).Select(item => item.FilterField).ToList();
        }

        [Fact]
        [Trait("Category", "Database")]
        public async Task GenreDownloadStoresTheSiteGenreTree()
        {
            TestEnvironment.FreshDatabase();
            ITownPageService.Instance.RemoveGenreAll();
            var download = ITownPageService.Instance.UpdateGenre();
            // the genre pages end with a long link that has no count, which must not hang it
            Assert.Same(download, await Task.WhenAny(download, Task.Delay(TimeSpan.FromSeconds(30))));
            await download;

            // as MainViewModel.LoadGenres: top genres, their children loaded lazily
            var genres = ITownPageService.Instance.GetGenreList(null);
            CheckableTreeItemModel<Genre>.LoadAllChildren(genres);

            Assert.Equal(new[] { "医療・福祉", "グルメ", "暮らし" }, Names(genres));
            var medical = genres[0];
            Assert.Equal(new[] { "歯科", "病院" }, Names(medical.Children));
            var dental = medical.Children[0];
            // 歯科 sits under 医療・福祉 at level 1 and has child genres, so IsLeaf is 0; its child 歯科医院
            // at level 2 is expected to be a leaf with IsLeaf 1.
            Assert.Equal(("/genre_dir/shika/", "/genre_dir/iryo/", 1, 1, 0), (dental.Path, dental.ParentPath, dental.Level, dental.Order, dental.IsLeaf));
            Assert.Equal(new[] { "歯科医院", "矯正歯科" }, Names(dental.Children));
            var clinic = dental.Children[0];
            Assert.Equal(("/genre_dir/s01001/", "/genre_dir/shika/", 2, 1), (clinic.Path, clinic.ParentPath, clinic.Level, clinic.IsLeaf));
            // Parent must be the very 歯科 item that was loaded, not an equal copy.
            Assert.Same(dental, clinic.Parent);
        }

        [Fact]
        public void DefaultGenresNarrowOnlyTheTopGenresTheyName()
        {
            // shipped: IsDefaultGenres on, DefaultGenres empty
            Assert.Equal(3, ITownPageParser.Instance.GetGenreList(null).Count());

            // The names are expected to be split at commas and trimmed: " 暮らし" matches 暮らし, and
            // the empty entry after the last comma names no genre, leaving two of the three top
            // genres.
            Settings.Default.DefaultGenres = "グルメ, 暮らし,";
            Assert.Equal(new[] { "グルメ", "暮らし" }, ITownPageParser.Instance.GetGenreList(null).Select(genre => genre.Name));

            Settings.Default.IsDefaultGenres = false;
            // With IsDefaultGenres off, the names in DefaultGenres no longer narrow anything, so
            // all three top genres come back.
            Assert.Equal(3, ITownPageParser.Instance.GetGenreList(null).Count());
        }

        [Fact]
        [Trait("Category", "Database")]
        public async Task AreaDownloadStoresPrefecturesCitiesAndTheWardsOfSpecifiedCities()
        {
            TestEnvironment.FreshDatabase();
            ITownPageService.Instance.RemoveAreaAll();
            await ITownPageService.Instance.UpdateArea();

            var areas = ITownPageService.Instance.GetAreaList(null);
            CheckableTreeItemModel<Area>.LoadAllChildren(areas);

            Assert.Equal(new[] { "東京", "神奈川", "大阪" }, Names(areas));
            var kanagawa = areas[1];
            // A prefecture's Id is its slug and its FullPath is that slug alone; each lower level
            // appends its own Id after '/', as in kanagawa, kanagawa/14100, kanagawa/14100/14101.
            Assert.Equal(("kanagawa", "kanagawa", 0), (kanagawa.Id, kanagawa.FullPath, kanagawa.Level));
            Assert.Equal(new[] { "横浜市", "横須賀市" }, Names(kanagawa.Children));
            var yokohama = kanagawa.Children[0];
            Assert.Equal(("14100", "kanagawa/14100", 1), (yokohama.Id, yokohama.FullPath, yokohama.Level));
            Assert.Equal(new[] { "鶴見区", "西区" }, Names(yokohama.Children));
            Assert.Equal(("kanagawa/14100/14101", 2), (yokohama.Children[0].FullPath, yokohama.Children[0].Level));
            // a city that AreaSearchSpecifiedCities does not name gets no wards
            Assert.Empty(Names(kanagawa.Children[1].Children));
        }

        [Fact]
        public void BelowTheMaxLevelOnlySpecifiedCitiesAreRead()
        {
            var yokohama = new Area { Id = "14100", Path = "14100", ParentPath = "kanagawa", Level = 1, Name = "横浜市" };
            var yokosuka = new Area { Id = "14201", Path = "14201", ParentPath = "kanagawa", Level = 1, Name = "横須賀市" };

            // Null and empty differ here: null means the area is not read at all, and an empty
            // list means it was read and has no children. 横浜市 is read because it is a specified
            // city, which gives its two wards.
            Assert.Equal(2, ITownPageParser.Instance.GetAreaList(yokohama).Count());
            Assert.Null(ITownPageParser.Instance.GetAreaList(yokosuka));

            Settings.Default.AreaSearchMaxLevel = 2;
            // With the max level raised to 2, 横須賀市 is read even though it is not specified; it has
            // no wards, so the list is empty.
            Assert.Empty(ITownPageParser.Instance.GetAreaList(yokosuka));

            Settings.Default.AreaSearchMaxLevel = 1;
            Settings.Default.IsAreaSearchSpecifiedCities = false;
            // With the max level back at 1 and the specified-cities rule off, not even 横浜市 is
            // read.
            Assert.Null(ITownPageParser.Instance.GetAreaList(yokohama));
        }

        [Fact]
        public void ChecksPropagateAndGiveTheChosenPrefectures()
        {
            var viewModel = new AreaCategoryChooseViewModel();
            var root = viewModel.AreaCategories.Single();
            var regions = root.Children;

            regions.Single(region => region.Name == "四国地方").IsChecked = true;
            // With one region checked out of several, the root is neither checked nor unchecked,
            // which its three-state IsChecked shows as null.
            Assert.Null(root.IsChecked);
            Assert.Equal(new[] { "香川", "愛媛", "徳島", "高知" }, viewModel.GetSelectedPrefectures());

            foreach (var region in regions)
            {
                region.IsChecked = true;
            }
            Assert.True(root.IsChecked);
            // Once every region is checked, the root becomes checked, and GetCheckedItems gives
            // only the root and not its checked descendants as well.
            Assert.Equal(new[] { root }, AreaCategory.GetCheckedItems(viewModel.AreaCategories));

            AreaCategory.ClearAllSelections(viewModel.AreaCategories);
            Assert.All(regions, region => Assert.False(region.IsChecked));
            // After clearing, the regions are unchecked and GetSelectedPrefectures gives nothing.
            Assert.Empty(viewModel.GetSelectedPrefectures());
        }
    }
}
