/*
 * Runs ITownPageParser against the site that TestEnvironment.UseSite provides: building and paging
 * shop search URLs, splitting searches over 5000 shops by sub-area, reading shops and faxes, and
 * the error on a page that keeps failing. The database tests store searches through SaveSearch,
 * then check ITownPageService's listing, deletion and extension-info update against that data. The
 * remaining tests cover Shop's CSV and TSV rows, PutAttr, MakeId and the licence check.
 * Settings.Default and Licence.Default are static and the database file is shared, so these tests
 * depend on the non-parallel run that AssemblyInfo sets.
 */
namespace Shikalog.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Shikalog.Model;
    using Shikalog.Properties;
    using Shikalog.Services;
    using Xunit;

    /// <summary>
    /// Shop search, saved searches, extension info, CSV rows and the licence.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Clinic carries the paths, level and leaf flag of the downloaded 歯科医院 genre; Ortho sets
        /// only its Path and Name.
        /// </summary>
        private static readonly Genre Clinic = new Genre { Path = "/genre_dir/s01001/", ParentPath = "/genre_dir/shika/", Level = 2, Name = "歯科医院", IsLeaf = 1 };
        private static readonly Genre Ortho = new Genre { Path = "/genre_dir/s01002/", Name = "矯正歯科", IsLeaf = 1 };
        /// <summary>
        /// In a search URL Chiyoda becomes tokyo/13101, from ParentPath followed by Path, as the
        /// page-parameter test shows for 13104.
        /// </summary>
        private static readonly Area Chiyoda = new Area { Id = "13101", Path = "13101", ParentPath = "tokyo", Level = 1, Name = "千代田区" };

        private readonly ITownPageParser parser;

        public ShopTests()
        {
            TestEnvironment.UseSite();
            this.parser = ITownPageParser.Instance;
        }

        /// <summary>
        /// The shops of one genre and area, read as SearchShopsLocal reads them.
        /// </summary>
        private List<Shop> Search(Genre genre, Area area)
        {
            int total;
            // DivideUrlWithinLimits gives the URLs and the total; Single requires that the search
            // was not split. Only the URL for page 1 goes to SearchShops, which takes the total by
            // ref.
            var url = this.parser.DivideUrlWithinLimits(this.parser.CreateShopSearchUrlByGenreAndArea(genre, area, 1), out total).Single();
            return this.parser.SearchShops(this.parser.ReplaceShopSearchUrlPageParam(url, 1), ref total).ToList();
        }

        /// <summary>
        /// Stores a search the way SearchShopsLocal does: condition, genre detail, shops shared
        /// between conditions, one result row a shop.
        /// </summary>
        private static SearchCondition SaveSearch(string name, string updated, IEnumerable<Shop> shops)
        {
            var condition = new SearchCondition { Id = Guid.NewGuid().ToString("N"), Name = name, Updated = updated };
            using (var context = ShikalogContext.NewInstance())
            {
                context.SearchConditions.Add(condition);
                context.SearchConditionDetails.Add(new SearchConditionDetail { SearchConditionId = condition.Id, DetailType = "Genre", DetailId = Clinic.Path, DetailName = Clinic.Name });
                foreach (var shop in shops)
                {
                    // Shops are shared between conditions. Find looks at the tracked entities and
                    // then the store, so a shop that an earlier condition saved is not added again
                    // under the same key, while this condition still gets its own result row.
                    if (context.Shops.Find(shop.Id) == null)
                    {
                        context.Shops.Add(shop);
                    }
                    context.SearchConditionResults.Add(new SearchConditionResult { SearchConditionId = condition.Id, ShopId = shop.Id });
                }
                context.SaveChanges();
            }
            return condition;
        }

        private static Shop Stored(string name)
        {
            using (var context = ShikalogContext.NewInstance())
            {
                return context.Shops.Single(shop => shop.Name == name);
            }
        }

        [Fact]
        public void ShopSearchReadsEveryShopOfAPageAndTheShopsOfAGroup()
        {
            int total;
            var url = this.parser.CreateShopSearchUrlByGenreAndArea(Clinic, Chiyoda, 1);
            // A total of 3 is within the 5000 limit, so the URL comes back unchanged as the only
            // one.
            Assert.Equal(new[] { url }, this.parser.DivideUrlWithinLimits(url, out total));
            // SiteServer counts a group as one entry, so さくら, the あおば group and ひまわり give the
            // 1-3/3件 navigation, while the search below returns the two shops of the group
            // separately, four in all.
            Assert.Equal(3, total);

            var shops = this.Search(Clinic, Chiyoda);

            Assert.Equal(new[] { "さくら歯科医院", "あおば歯科 本院", "あおば歯科 分院", "ひまわりデンタル \"本店\"" }, shops.Select(shop => shop.Name));
            var sakura = shops[0];
            Assert.Equal(
                ("100-0005", "東京都千代田区丸の内1-1-1", "03-3211-0001", "http://sakura-dental.example/", "info@sakura-dental.example", "http://itp.ne.jp/shop/KN0001/"),
                (sakura.PostalCode, sakura.Address, sakura.Tel, sakura.HomePageUrl1, sakura.EMail, sakura.iTownPageUrl));
            // The Id begins with the telephone number without hyphens: 03-3211-0001 gives
            // 0332110001, as the MakeId test also shows.
            Assert.StartsWith("0332110001", sakura.Id);
            // The two あおば shops share a group but not an Id.
            Assert.Equal(4, shops.Select(shop => shop.Id).Distinct().Count());
        }

        [Fact]
        public void PagesAreAddressedThroughThePageParameter()
        {
            var url = this.parser.CreateShopSearchUrlByGenreAndArea(new Genre { Path = "/genre_dir/r01002/" }, new Area { Path = "13104", ParentPath = "tokyo" }, 1);
            // The URL joins the area's ParentPath and Path, then the genre path, the page as
            // pg/1/, and the fixed query that ends in num=50.
            Assert.Equal("http://itp.ne.jp/tokyo/13104/genre_dir/r01002/pg/1/?sr=1&evdc=1&st=4&num=50", url);
            var lastPage = this.parser.ReplaceShopSearchUrlPageParam(url, 3);
            Assert.Equal("http://itp.ne.jp/tokyo/13104/genre_dir/r01002/pg/3/?sr=1&evdc=1&st=4&num=50", lastPage);

            int total = 0;
            // SiteServer shows 50 entries a page: page 3 of 120 skips 100 and holds the last 20,
            // and its navigation reads 101-120/120件, which gives the expected total of 120.
            Assert.Equal(20, this.parser.SearchShops(lastPage, ref total).Count());
            Assert.Equal(120, total);

            // a genre path with its own query takes the parameters after '&'
            Assert.Equal(
                "http://itp.ne.jp/tokyo/genre_dir/x/pg/2/?a=1&sr=1&evdc=1&st=4&num=50",
                this.parser.CreateShopSearchUrlByGenreAndArea(new Genre { Path = "/genre_dir/x/?a=1" }, new Area { Path = "tokyo" }, 2));
        }

        [Fact]
        public void APageThatCannotBeReadGivesTheFetchErrorOnceItsTriesRunOut()
        {
            int total = 0;
            // the stand-in does not know this area and answers 404; ten tries, 5 s apart
            var url = this.parser.CreateShopSearchUrlByGenreAndArea(Clinic, new Area { Path = "nowhere" }, 1);
            // SiteServer.Respond finds no area called nowhere and returns null, which Handle sends
            // as 404; the fetch of that page ends in a WebException, and the test expects that
            // exception after the tries run out.
            Assert.Throws<System.Net.WebException>(() => this.parser.SearchShops(url, ref total));
        }

        [Fact]
        public async Task SearchesOver5000ShopsAreSplitBySubAreasWhileTheTotalStaysWhole()
        {
            int total = 0;
            var url = this.parser.CreateShopSearchUrlByGenreAndArea(new Genre { Path = "/genre_dir/r01001/" }, new Area { Path = "osaka" }, 1);

            // Task.Run moves the synchronous split onto the thread pool so that WhenAny can put a
            // time limit on it.
            var split = Task.Run(() => this.parser.DivideUrlWithinLimits(url, out total));
            // the page also holds a long link without a count, which must not hang the split
            Assert.Same(split, await Task.WhenAny(split, Task.Delay(TimeSpan.FromSeconds(30))));
            var urls = await split;

            // 大阪市 (5200) is split again into its wards; 吹田市 (300) stays whole
            Assert.Equal(new[] { "osaka/27100/27102", "osaka/27100/27103", "osaka/27205" }.Select(path => $"http://itp.ne.jp/{path}/genre_dir/r01001/pg/1/?sr=1&evdc=1&st=4&num=50"), urls);
            // SiteServer adds sub-area links with counts above 5000 entries and lists only the
            // sub-areas with a count above 0. For osaka, 5200 + 300 = 5500; 大阪市's 5200 is still
            // over the limit and is split again by ward, and the total stays the undivided 5500.
            Assert.Equal(5500, total);
        }

        [Fact]
        [Trait("Category", "Database")]
        public void SavedSearchesListNewestFirstWithTheirShopsNumbered()
        {
            TestEnvironment.FreshDatabase();
            var shops = this.Search(Clinic, Chiyoda);
            SaveSearch("前回", "2026/12/01 09:00:00", shops.Take(2));
            // The newer search holds all four shops and the older one the first two, so two shops
            // are shared and stored once.
            var newer = SaveSearch("今回", "2026/12/02 09:00:00", shops);

            // The search with the later Updated value is listed first.
            Assert.Equal(new[] { "今回", "前回" }, ITownPageService.Instance.GetSearchConditionList().Select(condition => condition.Name));
            var listed = ITownPageService.Instance.SearchShops(newer);
            // Order numbers 1 to 4 follow the listing, while the names are compared after sorting,
            // so only which shops appear is checked, not their order.
            Assert.Equal(new[] { 1, 2, 3, 4 }, listed.Select(shop => shop.Order));
            Assert.Equal(shops.Select(shop => shop.Name).OrderBy(name => name), listed.Select(shop => shop.Name).OrderBy(name => name));
        }

        [Fact]
        [Trait("Category", "Database")]
        public void DeletingASavedSearchKeepsShopsThatAnotherSearchHolds()
        {
            TestEnvironment.FreshDatabase();
            var shops = this.Search(Clinic, Chiyoda);
            var deleted = SaveSearch("削除する", "2026/12/01 09:00:00", shops.Take(2));
            // deleted holds shops 0 and 1, and kept holds shops 1, 2 and 3, so shop 1 is shared.
            var kept = SaveSearch("残す", "2026/12/02 09:00:00", shops.Skip(1));

            ITownPageService.Instance.DeleteSearchCondition(deleted);

            using (var context = ShikalogContext.NewInstance())
            {
                Assert.Equal(new[] { kept.Id }, context.SearchConditions.Select(condition => condition.Id));
                Assert.All(context.SearchConditionDetails.ToList(), detail => Assert.Equal(kept.Id, detail.SearchConditionId));
                Assert.All(context.SearchConditionResults.ToList(), result => Assert.Equal(kept.Id, result.SearchConditionId));
                // Shop 0, which only the deleted search held, is gone, while shop 1 stays because
                // kept still refers to it.
                Assert.Equal(shops.Skip(1).Select(shop => shop.Id).OrderBy(id => id), context.Shops.Select(shop => shop.Id).OrderBy(id => id));
            }
        }

        [Fact]
        [Trait("Category", "Database")]
        public async Task ExtensionInfoFillsFaxFromHomepagesThenTheDentalLookup()
        {
            TestEnvironment.FreshDatabase();
            Settings.Default.IsDentalExtensionService = true;
            using (var context = ShikalogContext.NewInstance())
            {
                // The genre detail that SaveSearch stores refers to Clinic.Path; this row stores
                // that genre as well.
                context.Genres.Add(Clinic);
                context.SaveChanges();
            }
            var condition = SaveSearch("歯科", "2026/12/01 09:00:00", this.Search(Clinic, Chiyoda).Concat(this.Search(Ortho, Chiyoda)));
            // Updated is read before the update runs, so the test can show that a shop with no
            // answer keeps its old value.
            var unanswered = Stored("みどり矯正歯科").Updated;

            await ITownPageService.Instance.UpdateExtension(condition, new Progress<string>(), new CancellationTokenSource());

            // さくら's fax comes from its homepage, where the number follows the word FAX, as
            // FaxIsTheNumberAfterTheWordFax checks.
            Assert.Equal("03-3211-0002", Stored("さくら歯科医院").Fax);
            // This fax is expected from the dental lookup that IsDentalExtensionService turns on:
            // SiteServer.DentalReply matches the Tel digits 0332110021 and answers with those
            // digits followed by the encrypted fax.
            Assert.Equal("03-3211-0029", Stored("ひまわりデンタル \"本店\"").Fax);
            // No source is expected to give あおば 本院 a fax, so its Fax stays empty.
            Assert.Equal("", Stored("あおば歯科 本院").Fax);
            // its homepage does not answer
            var midori = Stored("みどり矯正歯科");
            // A shop whose page does not answer keeps its empty Fax and its earlier Updated value,
            // so the failed fetch is not recorded as an update.
            Assert.Equal(("", unanswered), (midori.Fax, midori.Updated));
        }

        [Fact]
        [Trait("Category", "Database")]
        public async Task ThePlainShopPageIsReadOnlyWhenNotOmitted()
        {
            TestEnvironment.FreshDatabase();
            var himawari = this.Search(Clinic, Chiyoda).Single(shop => shop.Tel == "03-3211-0021");
            var condition = SaveSearch("ひまわり", "2026/12/01 09:00:00", new[] { himawari });

            await ITownPageService.Instance.UpdateExtension(condition, new Progress<string>(), new CancellationTokenSource());
            // While the plain shop page is omitted, ひまわり gets no fax.
            Assert.Equal("", Stored(himawari.Name).Fax);

            Settings.Default.UpdateExtensionDefaultUrlOmit = false;
            await ITownPageService.Instance.UpdateExtension(condition, new Progress<string>(), new CancellationTokenSource());
            // With the omission off, the update reads the shop page, where SiteServer.ShopPage
            // prints the fax after "FAX ".
            Assert.Equal("03-3211-0029", Stored(himawari.Name).Fax);
        }

        [Fact]
        public void FaxIsTheNumberAfterTheWordFax()
        {
            Assert.Equal("03-3211-0002", this.parser.GetExtensionInfo("http://sakura-dental.example/").Fax);
            // tsurumi-hp's page gives no extension information, so HasInfo is false.
            Assert.False(this.parser.GetExtensionInfo("http://tsurumi-hp.example/").HasInfo);
        }

        [Fact]
        public void CsvAndTsvRowsFollowTheHeader()
        {
            var shop = new Shop { Order = 4, Name = "ひまわりデンタル \"本店\"", PostalCode = "100-0011", Address = "東京都千代田区内幸町3-3-3", Tel = "03-3211-0021", Fax = "03-3211-0029", Updated = "2026/12/14 10:00:00" };

            Assert.Equal("\"No\",\"店名\",\"郵便番号\",\"住所\",\"TEL\",\"FAX\",\"E-Mail\",\"URL\",\"URL2\",\"URL3\",\"更新日\"", Shop.CsvHeaderStrings());
            // Every CSV field is quoted and an inner quote is doubled, so "本店" becomes ""本店""; the
            // empty E-Mail and three URL columns each stay as "".
            Assert.Equal("\"4\",\"ひまわりデンタル \"\"本店\"\"\",\"100-0011\",\"東京都千代田区内幸町3-3-3\",\"03-3211-0021\",\"03-3211-0029\",\"\",\"\",\"\",\"\",\"2026/12/14 10:00:00\"", shop.ToCsvString());
            // TSV leaves fields unquoted and keeps inner quotes as they are, with four empty
            // fields between FAX and the date.
            Assert.Equal("4\tひまわりデンタル \"本店\"\t100-0011\t東京都千代田区内幸町3-3-3\t03-3211-0021\t03-3211-0029\t\t\t\t\t2026/12/14 10:00:00", shop.ToTsvString());
        }

        [Fact]
        public void PutAttrReadsKnownKeysOnly()
        {
            var shop = new Shop();
            // The key is trimmed before it is matched; after the postal mark 〒 the value splits at
            // the full-width space into postal code and address, and the trailing space of the
            // address is dropped.
            shop.PutAttr(" 住所 ", "〒100-0005　東京都千代田区丸の内1-1-1 ");
            // The e-mail value is HTML-decoded, so &amp; becomes &.
            shop.PutAttr("EMAIL", "info&amp;desk@example.jp");
            shop.PutAttr(" ", "〒999-9999 どこか");
            // Neither a blank key nor FAX is among the keys that PutAttr reads, so the postal code
            // stays as set above and Fax stays empty.
            shop.PutAttr("FAX", "03-0000-0000");
            Assert.Equal(("100-0005", "東京都千代田区丸の内1-1-1", "info&desk@example.jp", ""), (shop.PostalCode, shop.Address, shop.EMail, shop.Fax));

            // an address without the postal mark leaves both empty
            shop.PutAttr("住所", "東京都千代田区");
            // Unlike an unknown key, a 住所 value without 〒 clears the postal code and address set
            // above.
            Assert.Equal(("", ""), (shop.PostalCode, shop.Address));
        }

        [Fact]
        public void MakeIdNeedsTelAndNameAndIgnoresHyphens()
        {
            var unnamed = new Shop { Tel = "03-1234-5678" };
            // MakeId throws ArgumentException for a shop that has a telephone number but no name,
            // or a name but no telephone number.
            Assert.Throws<ArgumentException>(() => unnamed.MakeId());
            var noTel = new Shop { Name = "店" };
            Assert.Throws<ArgumentException>(() => noTel.MakeId());

            var hyphenated = new Shop { Name = "店", Tel = "03-1234-5678", Address = "東京都" };
            var plain = new Shop { Name = "店", Tel = "0312345678", Address = "東京都" };
            hyphenated.MakeId();
            plain.MakeId();
            // Hyphens in Tel make no difference: with the same name and address, both Ids are
            // equal and start with 0312345678.
            Assert.Equal(plain.Id, hyphenated.Id);
            Assert.StartsWith("0312345678", plain.Id);
        }

        [Fact]
        public void UnlicensedAsShippedAndWithAKeyThatIsNotTheUsers()
        {
            // The check fails with no licence key, and it still fails with a key that does not
            // belong to this user.
            Assert.False(ShikalogService.Instance.IsLicensed());
            Licence.Default.LicenceKey = "1A2B-3C4D-5E6F-7A8B";
            Assert.False(ShikalogService.Instance.IsLicensed());
        }
    }
}
