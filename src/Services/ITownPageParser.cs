/*
 * Scrapes a business-directory site with NSoup to build genre and area hierarchies, to split large
 * searches into narrower ones under an item cap, to parse shop listings from result pages, and to
 * add fax numbers to stored shops. All page fetches go through GetNSoupDocument, which retries
 * failed requests. Most fetching methods first call AccessCheck, which pauses after every
 * SleepPerCounts accesses using one counter on the shared singleton.
 * CreateShopSearchUrlByGenreAndArea builds a paged search address from a genre and an area.
 * DivideUrlWithinLimits splits such a search into smaller ones, and SearchShops parses one results
 * page into Shop objects. MakeUpdateExtension works on shops already stored for a search
 * condition, visiting their pages to fill in fax numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using NSoup;
using NSoup.Nodes;
using System.Data.Entity;

using Shikalog.Model;
using Shikalog.Common;

namespace Shikalog.Services
{
    public class ITownPageParser
    {
        /// <summary>
        /// The 5000-item cap is the largest search DivideUrl leaves unsplit: 5000 items at 50 per
        /// page is 100 pages.
        /// </summary>
        public const int LIMIT_ITEMS_PER_SEARCH = 5000;
        public const int ITEMS_PER_PAGE = 50;
        private const int GET_NSOUP_RETRY_LIMIT = 10;

        /// <summary>
        /// The singleton is created eagerly, and the constructor runs Init once. Each read of
        /// Instance calls Init again, so changed settings are picked up on the next use, while
        /// AccessCount carries over between reads.
        /// </summary>
        private static ITownPageParser _Instance = new ITownPageParser();
        public static ITownPageParser Instance
        {
            get
            {
                _Instance.Init();
                return _Instance;
            }
        }

        /// <summary>
        /// One counter is shared by every fetching method through AccessCheck, which increments it
        /// with Interlocked. The public setter lets a caller reset the throttle cycle.
        /// </summary>
        private long _AccessCount;
        public long AccessCount
        {
            get { return _AccessCount; }
            set { _AccessCount = value; }
        }
        /// <summary>
        /// AccessCheck reads SleepMillis and SleepPerCounts on each call. Init overwrites both from
        /// settings whenever Instance is read.
        /// </summary>
        public int SleepMillis { get; set; }
        public int SleepPerCounts { get; set; }
        /// <summary>
        /// GetAreaList compares MaxAreaLevel with the parent's Level. At that depth or deeper, only
        /// the cities listed in SpecifiedCities are expanded.
        /// </summary>
        public int MaxAreaLevel { get; set; }
        public IList<string> SpecifiedCities { get; set; }
        public IList<string> DefaultGenres { get; set; }
        /// <summary>
        /// When true, IsUpdateExtensionTargetUrl skips URLs that ITownPageUrl.IsSimpleShopUrl
        /// accepts.
        /// </summary>
        public bool UpdateExtensionDefaultUrlOmit { get; set; }


        private ITownPageParser()
        {
            AccessCount = 0;
            Init();

        }
        /// <summary>
        /// Init builds fresh lists for SpecifiedCities and DefaultGenres, so a list reference taken
        /// before a call keeps the old entries. When a setting is disabled, its list stays empty.
        /// </summary>
        public void Init() 
        {
            SleepMillis = Properties.Settings.Default.AccessSleepMilliSeconds;
            SleepPerCounts = Properties.Settings.Default.SleepPerAccessCounts;
            MaxAreaLevel = Properties.Settings.Default.AreaSearchMaxLevel;

            SpecifiedCities = new List<string>();
            if (Properties.Settings.Default.IsAreaSearchSpecifiedCities)
            {
                // When the setting is enabled, each comma-separated entry is trimmed. An empty
                // setting still yields one empty entry, which matches no city name. Blank
                // DefaultGenres entries below are skipped instead, so they narrow nothing.
                foreach (string city in Properties.Settings.Default.AreaSearchSpecifiedCities.Split(','))
                {
                    SpecifiedCities.Add(city.Trim());
                }
            }

            DefaultGenres = new List<string>();
            if (Properties.Settings.Default.IsDefaultGenres)
            {
                foreach (string genre in Properties.Settings.Default.DefaultGenres.Split(','))
                {
                    //空の項目は既定ジャンルに含めない（空の設定では絞り込まない）
                    if (!string.IsNullOrWhiteSpace(genre))
                    {
                        DefaultGenres.Add(genre.Trim());
                    }
                }
            }
            UpdateExtensionDefaultUrlOmit = Properties.Settings.Default.UpdateExtensionDefaultUrlOmit;
        }

        /// <summary>
        /// 一定回数のアクセスごとに待機する
        /// </summary>
        private void AccessCheck(int sleep = -1, [CallerMemberName] string methodName = null)
        {
            // The pause happens before the increment. With SleepPerCounts of 10, calls one to ten
            // see counts 0 to 9 and run at once, and the eleventh call sees 10 and sleeps. A
            // SleepPerCounts of zero makes the modulo throw DivideByZeroException once the count
            // is positive.
            if (_AccessCount > 0 && _AccessCount % SleepPerCounts == 0)
            {
                // A positive sleep argument replaces SleepMillis for this one pause. Zero or a
                // negative value uses the setting.
                Thread.Sleep(sleep > 0 ? sleep : SleepMillis);
            }
            Interlocked.Increment(ref _AccessCount);
        }

        /// <summary>
        /// ジャンル一覧を取得する
        /// </summary>
        public IEnumerable<Genre> GetGenreList(Genre parent = null)
        {
            AccessCheck();
            IEnumerable<Genre> genres = null;

            int order = 1;

            // Only a non-leaf parent is expanded from its own page. A null parent or a leaf parent
            // falls to the else branch and gets the top-level genre list.
            if (parent != null && parent.IsLeaf == 0)
            {

                // ptnUrl takes the genre_dir path out of the link's onclick text, up to the next
                // single quote, and needs a character other than '?' right after genre_dir/.
                // ptnName splits link text such as "Name（12）" into GENRE "Name" and count 12,
                // using full-width parentheses.
                var ptnUrl = new Regex(@".+(?<GENRE_URL>/genre_dir/[^?][^']+?)'.*");
                var ptnName = new Regex(@"(?<GENRE>.+)（(?<CNT>[0-9]+)）");
                // A link counts as a leaf when the second character after genre_dir/ is a digit.
                // The first character only has to be something other than '?'.
                var ptnIsLeaf = new Regex(@".+/genre_dir/[^?][0-9][^']+'.*");
                // The page is fetched now, but Where and Select are deferred LINQ. The Genre
                // objects, and the Order numbers taken from the captured counter, are created only
                // when the caller enumerates the result.
                genres
                    = GetNSoupDocument(string.Format("http://itp.ne.jp/{0}", parent.Path), GET_NSOUP_RETRY_LIMIT)
                    .Select("a.evfd")
                       .Where(genreLink =>
                           {
                               return ptnUrl.IsMatch(genreLink.Attr("onclick"))
                                    && ptnName.IsMatch(genreLink.Text());
                           })
                        .Select(genreLink =>
                            {
                                var urlMatch = ptnUrl.Match(genreLink.Attr("onclick"));
                                var nameMatch = ptnName.Match(genreLink.Text());
                                var genre =
                                new Genre()
                                {
                                    Path = urlMatch.Groups["GENRE_URL"].Value,
                                    ParentPath = parent.Path,
                                    Level = parent.Level + 1,
                                    Name = nameMatch.Groups["GENRE"].Value,
                                    IsLeaf = ptnIsLeaf.IsMatch(genreLink.Attr("onclick")) ? 1 : 0,
                                    Order = order++,
                                    Updated = TimeUtil.NowString()
                                };

                                return genre;
                            });
            }
            else
            {
                // Top-level genres come from two selections on the home page, combined with Union.
                // Links with blank text are dropped, and Path is the raw href.
                var doc = GetNSoupDocument("http://itp.ne.jp/?rf=1", GET_NSOUP_RETRY_LIMIT);

                genres = doc.Select("a.genrebtn")
                            .Union(doc.Select(".genre-item-small > a"))
                            .Where(genreLink =>
                            {
                                return !string.IsNullOrWhiteSpace(genreLink.Text());
                            })
                            .Select(genreLink =>
                            {
                                var genre =
                                new Genre()
                                {
                                    Path = genreLink.Attr("href"),
                                    ParentPath = "",
                                    Level = 0,
                                };
                                genre.Name = genreLink.Text()?.Trim();
                                genre.IsLeaf = 0;
                                genre.Order = order++;
                                genre.Updated = TimeUtil.NowString();
                                return genre;
                            });
            }

            // The DefaultGenres filter matches exact trimmed names and is applied only for a null
            // parent. A leaf parent also gets top-level genres through the else branch, and those
            // are left unfiltered.
            if (parent == null)
            {
                //対象を既定ジャンルに絞り込みます
                if (this.DefaultGenres?.Count > 0)
                {
                    genres = genres.Where(genre =>
                    {
                        return this.DefaultGenres.Contains(genre.Name);
                    });
                }
            }


            return genres;
        }

        /// <summary>
        /// 都道府県・市町村の一覧を取得する
        /// </summary>
        /// <param name="parent"></param>
        public IEnumerable<Area> GetAreaList(Area parent)
        {
            if (parent != null)
            {

                // At or beyond MaxAreaLevel, any area not named in SpecifiedCities yields null
                // rather than an empty sequence, and no page is fetched. Callers must handle null.
                // When the cities setting is off, the list is empty, so every area at that depth
                // stops here.
                if (parent.Level >= this.MaxAreaLevel)
                {
                    //特定の市区町村リストに含まれない場合は抜ける
                    if (!this.SpecifiedCities.Contains(parent.Name))
                    {
                        return null;
                    }


                }
            }

            AccessCheck();
            IEnumerable<Area> areas = null;

            //IDを取得する正規表現と動作
            var ptnIdBase = new Regex(@".+?(?<ID_BASE>[0-9/]+)/genre_dir/.*");
            // The lazy prefix and the greedy digit-and-slash group take the numeric path just
            // before /genre_dir/, and only its last segment is kept. For "a/12/345/genre_dir/x",
            // ID_BASE is "/12/345" and getId returns "345".
            Func<string, string> getId = param => ptnIdBase.Match(param).Groups["ID_BASE"].Value.Split('/').Last();

            int order = 1;

            // As with genres, a null or leaf parent falls to the else branch and gets the
            // top-level regions.
            if (parent != null && parent.IsLeaf == 0)
            {
                var ptnRegionId = new Regex("[0-9]+");
                var ptnName = new Regex(@"(?<AREA>.+)（(?<CNT>[0-9]+)）");

                var parentId = parent.Id;

                // A parent Id with no digit cannot be used in the listing URL. In that case the
                // parent's own page is fetched, and the numeric Id is read from the first
                // ".area-all a" link. First() throws when no such link exists.
                if (!ptnRegionId.IsMatch(parentId))
                {
                    var anchor = GetNSoupDocument(string.Format("http://itp.ne.jp/{0}", parent.Path), GET_NSOUP_RETRY_LIMIT)
                                .Select(".area-all a").First();
                    Match match = ptnIdBase.Match(anchor.Attr("href"));
                    parentId = match.Groups["ID_BASE"].Value.Split('/').Last();
                }

                // The listing page usually links back to the parent itself. Links whose Id equals
                // parentId are dropped, as are links where no Id can be extracted.
                areas
                = GetNSoupDocument(string.Format("http://itp.ne.jp/{0}/genre_dir/?nad=1&sr=1", parentId), GET_NSOUP_RETRY_LIMIT)
                    .Select("#address_view a.evfd")
                       .Where(regionname =>
                           {
                               return ptnIdBase.IsMatch(regionname.Attr("href"))
                                    && getId(regionname.Attr("href")) != parentId
                                    && !string.IsNullOrWhiteSpace(getId(regionname.Attr("href")));
                           })
                        .Select(regionname =>
                            {
                                Match match = ptnName.Match(regionname.Text());
                                var id = TextUtil.RemovePathSep(getId(regionname.Attr("href")));

                                // The child's ParentPath joins the grandparent path and the
                                // parent's own path. With an empty grandparent, the format gives
                                // "/own". With grandparent "g", it gives "/g/own". The result then
                                // goes through TextUtil.RemovePathSep.
                                var grandparentPath = TextUtil.RemovePathSep(parent.ParentPath);
                                var parentOwnPath = TextUtil.RemovePathSep(parent.Path);
                                var separator = string.IsNullOrWhiteSpace(grandparentPath) ? "" : "/";
                                var areaParentPath = string.Format("{0}{1}/{2}", separator, grandparentPath, parentOwnPath);
                                areaParentPath = TextUtil.RemovePathSep(areaParentPath);

                                var nArea = new Area()
                                {
                                    Id = id,
                                    Path = id,
                                    ParentPath = areaParentPath,
                                    Name = match.Groups["AREA"].Value,
                                    Level = parent.Level + 1,
                                    IsLeaf = 0,
                                    Order = order++,
                                    Updated = TimeUtil.NowString()

                                };

                                return nArea;
                            });

            }
            else
            {
                // Top-level regions use the href, run through TextUtil.RemovePathSep, as both Id
                // and Path. They are created lazily, as the genres are.
                var doc = GetNSoupDocument("http://itp.ne.jp/?rf=1", GET_NSOUP_RETRY_LIMIT);
                areas = doc.Select(".region-name > a")
                            .Where(regionname =>
                            {
                                return !string.IsNullOrWhiteSpace(regionname.Text());
                            })
                            .Select(regionname =>
                            {
                                var id = TextUtil.RemovePathSep(regionname.Attr("href"));
                                var nArea = new Area()
                                {
                                    Id = id,
                                    Path = id,
                                    ParentPath = "",
                                    Name = regionname.Text(),
                                    Level = 0,
                                    IsLeaf = 0,
                                    Order = order++,
                                    Updated = TimeUtil.NowString()
                                };
                                return nArea;
                            });
            }
            return areas;
        }

        public string CreateShopSearchUrlByGenreAndArea(Genre genre, Area area, int page)
        {
            // The class's own RemovePathSep strips one leading and one trailing slash from each
            // part before they are joined.
            var areaPath = RemovePathSep(area.FullPath);
            var genrePath = RemovePathSep(genre.Path);
            StringBuilder builder = new StringBuilder();

            builder.Append(string.Format("http://itp.ne.jp/{0}/{1}", areaPath, genrePath));

            // A genre path that already has a query string gets "&". Otherwise "/?" starts the
            // query, and ReplaceShopSearchUrlPageParam later uses that "/?" as the point where the
            // page segment goes in.
            builder.Append(
                genrePath.IndexOf("?") >= 0 ? "&" : "/?"
                );
            builder.Append(string.Format("sr=1&evdc=1&st=4&num={0:D}", ITEMS_PER_PAGE));

            // Example: area "13" and genre path "genre_dir/x" give
            // ".../13/genre_dir/x/?sr=1&evdc=1&st=4&num=50". Page 2 then turns this into
            // ".../genre_dir/x/pg/2/?sr=1...".
            return ReplaceShopSearchUrlPageParam(builder.ToString(), page);

        }

        public string ReplaceShopSearchUrlPageParam(string shopSearchUrl, int page)
        {
            var ptnChkPageExists = new Regex(@".+/pg/[0-9]+/?.+");
            // A URL that already has a "/pg/N/" segment, with text on both sides, has every such
            // segment rewritten to the new page. Otherwise each "/?" in the URL is replaced with
            // "/pg/{page}/?". String.Replace changes all occurrences, not only the first.
            if (ptnChkPageExists.IsMatch(shopSearchUrl))
            {
                return Regex.Replace(shopSearchUrl, @"/pg/[0-9]+/", string.Format("/pg/{0}/", page));
            }
            else
            {
                return shopSearchUrl.Replace("/?", string.Format("/pg/{0}/?", page));
            }

        }

        public IEnumerable<string> DivideUrlWithinLimits(string url, out int total)
        {
            var scopedUrls = new List<string>();
            // total is the count read from the first page of url, not the sum over the split URLs.
            // When that page shows no count, total is 0 and the list is empty.
            total = DivideUrl(url, scopedUrls);
            return scopedUrls;
        }

        /// <summary>
        /// エリア・サブジャンルごとに１００ページ超えないようにURLを分割する
        /// </summary>
        private int DivideUrl(string url, List<string> urls)
        {
            AccessCheck();
            var doc = GetNSoupDocument(url, GET_NSOUP_RETRY_LIMIT);

            //絞り込んだ全体のページ件数確認

            //負荷軽減のため汎用のナビ領域を利用する
            var ptnTotalExtractor = new Regex(@".+?/(?<TOTAL_CNT>[0-9]+).+");
            // The count is the first run of digits after a slash in the bottom navigation text.
            // For "1-50/1234 items" it is 1234. The pattern needs at least one character before
            // the slash and after the digits.
            var totalMatched = ptnTotalExtractor.Match(doc.Select(".bottomNav > span").Text);

            if (!totalMatched.Success)
            {
                return 0;
            }

            var totalCnt = Convert.ToInt32(totalMatched.Groups["TOTAL_CNT"].Value);

            // Only a search over the cap is split. The sub-area links on the same page carry their
            // own counts in full-width parentheses, so most of them are checked without fetching
            // another page.
            if (totalCnt > ITownPageParser.LIMIT_ITEMS_PER_SEARCH)
            {
                //正規表現・地域パスの取得元
                var ptnRegionExtractor = new Regex(@"(?<AREA>.+)（(?<CNT>[0-9]+)）");
                //地域下部のリストを再帰的に確認して件数を確認
                foreach (var regionname in doc.Select(".evfd"))
                {
                    var nameMatch = ptnRegionExtractor.Match(regionname.Text());
                    if (nameMatch.Success)
                    {
                        //パスを取得して絞り込んだURLを再取得する
                        var regionUrl = regionname.Attr("href");
                        // Links with no href, or whose href contains ':' such as absolute or
                        // script links, are skipped. That part of the result is then not covered
                        // by any split URL.
                        if (!string.IsNullOrWhiteSpace(regionUrl) && regionUrl.IndexOf(":") < 0)
                        {
                            //パスができたので絞り込んだ検索のURLに入れ替えて検索
                            var refineUrl = string.Format("http://itp.ne.jp/{0}", TextUtil.RemoveStartPathSep(regionUrl));
                            //地域内の検索件数
                            var regionCount = Convert.ToInt32(nameMatch.Groups["CNT"].Value);

                            // A sub-area still over the cap is fetched and split again. DivideUrl
                            // calls AccessCheck, so this recursion is throttled, and it ends when
                            // an area's count is within the cap. The return value of the recursive
                            // call is not used.
                            if (regionCount > ITownPageParser.LIMIT_ITEMS_PER_SEARCH)
                            {
                                //まだ多すぎる場合はさらに分割して検索するため再帰する
                                DivideUrl(refineUrl, urls);
                            }
                            else
                            {
                                urls.Add(refineUrl);
                            }
                        }
                    }
                }
            }
            else
            {
                //件数が少ない場合は単純に一時コレクションへ保存して終了
                urls.Add(url);
            }
            return totalCnt;
        }

        /// <summary>
        /// タウンページから医療機関を検索する
        /// </summary>
        public IEnumerable<Shop> SearchShops(string url, ref int searchResultTotal, IProgress<string> progress = null, CancellationTokenSource cancellTokenSoure = null, string currentProcessMessage = "")
        {
            if (cancellTokenSoure != null)
            {
                // Cancellation is checked only once, before the fetch. The listings fetched
                // through SearchMultipleListings do not get the token.
                cancellTokenSoure.Token.ThrowIfCancellationRequested();
            }
            AccessCheck();
            List<Shop> shopList = new List<Shop>();

            var doc = GetNSoupDocument(url, GET_NSOUP_RETRY_LIMIT);

            //絞り込んだ全体のページ件数確認
            if (searchResultTotal < 1)
            {
                // The total is parsed only when the caller passes a value below 1. A caller that
                // keeps the ref variable across pages therefore parses it once, on the first page.
                var ptnTotalExtractor = new Regex(@".+?/(?<TOTAL_CNT>[0-9]+).+");
                var totalMatched = ptnTotalExtractor.Match(doc.Select(".bottomNav > span").Text);
                // 複数掲載の一覧などナビに件数がないページでは件数を更新しない
                if (totalMatched.Success)
                {
                    searchResultTotal = Convert.ToInt32(totalMatched.Groups["TOTAL_CNT"].Value);
                }

            }

            var shops = doc.Select("article");

            foreach (var shop in shops)
            {
                bool isMultipleOption = false;
                string multipleUrl = null;
                string shopUrl = null;

                // Each article may hold several h4 anchors. An anchor with the multiple-listing
                // marker text sends the article down the nested route. Otherwise the last plain
                // anchor becomes shopUrl, with relative hrefs turned into absolute ones.
                foreach (var anchor in shop.Select("h4 > a"))
                {
                    //複数掲載あり の場合は別ルートで深掘り
                    if (anchor.Text().IndexOf("複数掲載あり") >= 0)
                    {
                        isMultipleOption = true;
                        multipleUrl = string.Format("http://itp.ne.jp/{0}", TextUtil.RemoveStartPathSep(anchor.Attr("href")));
                    }
                    else
                    {
                        shopUrl = anchor.Attr("href");
                        //相対パスの場合は絶対URLに変換
                        if (!string.IsNullOrWhiteSpace(shopUrl) && !shopUrl.StartsWith("http"))
                        {
                            shopUrl = string.Format("http://itp.ne.jp/{0}", TextUtil.RemoveStartPathSep(shopUrl));
                        }
                    }
                }
                if (isMultipleOption)
                {
                    // The nested listing page is parsed by SearchShops with a fresh total and no
                    // progress, so shops found there are added without progress reports.
                    shopList.AddRange(SearchMultipleListings(multipleUrl));
                }
                else
                {
                    var nShop = new Shop()
                    {
                        Name = shop.Select("h4").Text,
                        iTownPageUrl = shopUrl,
                        Updated = TimeUtil.NowString()
                    };

                    // Each paragraph holds a span label and a value. Removing the span and any
                    // anchors from the parsed document leaves only the value text, which goes to
                    // PutAttr under the label.
                    foreach (var property in shop.Select("p"))
                    {

                        var key = property.Select("span").Text;
                        property.Select("span").Remove();
                        property.Select("a").Remove();
                        var value = property.Text();
                        nShop.PutAttr(key, value);

                    }

                    // MakeId runs after every attribute is set, so an Id built from those values
                    // sees all of them.
                    nShop.MakeId();
                    //進捗状況の伝達
                    if (progress != null)
                    {
                        progress.Report(string.Format("{0} {1}", currentProcessMessage, nShop.Name));
                    }
                    shopList.Add(nShop);

                }

            }

            return shopList;

        }

        public IEnumerable<Shop> SearchMultipleListings(string url, IProgress<string> progress = null)
        {
            var total = 0;
            return SearchShops(url, ref total, progress);
        }


        public void MakeUpdateExtension(SearchCondition searchCondition, IProgress<string> progress, CancellationTokenSource cancellTokenSoure)
        {
            using (var ctx = ShikalogContext.NewInstance())
            {

                //歯科ファックス番号取得を使うかどうか
                var useDental = false;
                // The dental fax lookup is used only when the setting is on and at least one genre
                // chosen for this search condition has a name matching
                // DentalExtensionGenrePattern.
                if (Properties.Settings.Default.IsDentalExtensionService)
                {
                    //指定の目的でジャンル絞り込みをしていたらtrueにする

                    var gerneDetails
                        = from genre in ctx.Genres
                          join conddetail in ctx.SearchConditionDetails on genre.Path equals conddetail.DetailId
                          where conddetail.DetailType == "Genre" &&
                          conddetail.SearchConditionId == searchCondition.Id
                          select genre;

                    foreach (var genre in gerneDetails)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(genre.Name, Properties.Settings.Default.DentalExtensionGenrePattern))
                        {
                            useDental = true;
                            break;
                        }

                    }

                }

                //対象の情報を検索する
                var itemQuery
                    = from shop in ctx.Shops
                      join condresult in ctx.SearchConditionResults on shop.Id equals condresult.ShopId
                      where condresult.SearchConditionId == searchCondition.Id
                      select shop;

                // The count comes from a separate query run before the loop, and is used only for
                // "index/count" progress text. progress and cancellTokenSoure are used here
                // without null checks, so callers must pass both.
                var count = itemQuery.Count();
                var index = 0;

                //対象情報を一つずつ拡張情報取得を試行する
                foreach (var shop in itemQuery)
                {
                    index++;
                    cancellTokenSoure.Token.ThrowIfCancellationRequested();
                    progress.Report(string.Format("{0}/{1} {2}", index, count, shop.Name));

                    var targetUrls = new List<string>();
                    targetUrls.Add(shop.iTownPageUrl);
                    targetUrls.Add(shop.HomePageUrl1);
                    targetUrls.Add(shop.HomePageUrl2);
                    // The listing page and both homepage URLs are tried in order. Each page that
                    // yields info is saved at once, so a later page with a fax overwrites an
                    // earlier one.
                    foreach (var url in targetUrls)
                    {
                        cancellTokenSoure.Token.ThrowIfCancellationRequested();

                        if (IsUpdateExtensionTargetUrl(url))
                        {
                            var info = GetExtensionInfo(url);
                            if (info.HasInfo)
                            {
                                // Find returns the entity the context already tracks from
                                // itemQuery, so the fax set here is also seen on shop in the
                                // dental check below.
                                var obj = ctx.Shops.Find(shop.Id);
                                if (!string.IsNullOrWhiteSpace(info.Fax))
                                {
                                    obj.Fax = info.Fax.Trim();
                                    progress.Report(string.Format("{0}/{1} {2}", index, count, string.Format(Properties.Resources.MSG_GET_EXTENSION_FAX, shop.Name)));
                                }
                                obj.Updated = TimeUtil.NowString();
                                ctx.SaveChanges();

                            }
                        }
                    }
                    if (useDental)
                    {
                        // The dental lookup runs only when no fax is known yet, whether stored
                        // before or found above. It blocks on the task's Result and uses the
                        // shop's phone number.
                        if (string.IsNullOrWhiteSpace(shop.Fax))
                        {
                            //まだファックス番号が未記入の場合
                            var dentalFax = ShikalogService.Instance.SearchDentalFax(shop.Tel).Result;
                            if (!string.IsNullOrWhiteSpace(dentalFax))
                            {
                                ctx.Shops.Find(shop.Id).Fax = dentalFax;
                                ctx.SaveChanges();

                            }

                        }

                    }

                }

            }

        }

        public ExtensionInfo GetExtensionInfo(string url)
        {
            AccessCheck();
            // The pattern looks case-insensitively for "fax", then up to six characters that are
            // neither digits nor hyphens, then 8 to 12 digits or hyphens. In "Fax : 12-3456-7890",
            // FAX is "12-3456-7890". The greedy leading .+ makes the last match in the text win.
            var ptn = new Regex(@".+[fF][aA][xX][^0-9\-]{0,6}(?<FAX>[0-9\-]{8,12}).*");
            ExtensionInfo ext = new ExtensionInfo();

            // Only 2 attempts are made here, so an unreachable page costs at most about 10
            // seconds. A page that cannot be read gives an empty ExtensionInfo.
            NSoup.Nodes.Document doc = null;
            try
            {
                doc = GetNSoupDocument(url, 2);
            }
            catch (Exception)
            {
                //--PASS--
            }
            if (doc != null)
            {
                // Matching runs on the whole page text, so a fax pattern anywhere on the page is
                // taken.
                var optText = doc.Text();
                var match = ptn.Match(optText);
                if (match.Success)
                {
                    ext.Fax = match.Groups["FAX"].Value;

                }
            }
            return ext;
        }

        private bool IsUpdateExtensionTargetUrl(string url)
        {
            //URLが指定されていない場合は処理対象外
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            // Blank URLs are never fetched. Plain listing-page URLs are skipped too when the omit
            // setting is on.
            if (this.UpdateExtensionDefaultUrlOmit && ITownPageUrl.IsSimpleShopUrl(url))
            {
                //デフォルトのタウンページURLで処理対象外指定時は処理対象としない
                return false;
            }

            return true;
        }

        private string RemovePathSep(string url)
        {
            // Only one slash at each end is removed. "/a/b/" becomes "a/b", and "//a" becomes
            // "/a".
            return Regex.Replace(url, @"(^/|/$)", "");
        }

        private static NSoup.Nodes.Document GetNSoupDocument(string url, int retry = GET_NSOUP_RETRY_LIMIT)
        {
            Exception lastError = null;
            // A retry of zero or less makes no attempt and reaches the throw with lastError still
            // null. In C#, throwing null raises NullReferenceException.
            for (var i = 0; i < retry; i++)
            {
                try
                {
                    return NSoup.NSoupClient.Connect(url).Get();

                }
                catch (Exception ex)
                {
                    lastError = ex;
                }
                // Between failed attempts this waits LIMIT_ITEMS_PER_SEARCH milliseconds (5000
                // ms), so the default 10 tries can take up to about 50 seconds before giving up.
                // Once retries run out, the last attempt's error is thrown to the caller.
                Thread.Sleep(LIMIT_ITEMS_PER_SEARCH);
            }
            throw lastError;
        }

    }
}
