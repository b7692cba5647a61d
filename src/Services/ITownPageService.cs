/*
 * Builds and serves a local database copy of the genre and area trees and of shop search results,
 * all fetched through ITownPageParser and reached through the shared Instance. UpdateGenre and
 * UpdateArea walk each tree depth-first from its roots on a worker thread and save what they
 * collected, and GetGenreList and GetAreaList read one level back for display. SearchShopsLocal
 * records a search condition with its genre and area details, pages through each genre-area pair,
 * and upserts shops and their links. The remaining methods list those results, export them to CSV
 * or delete them. Each method opens its own ShikalogContext and disposes it before returning, so
 * returned entities outlive the context that loaded them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.IO;
using System.Data.Entity;
using Shikalog.Model;
using System.Windows;
using System.Threading;
using Shikalog.Properties;
using Shikalog.Common;
using System.Collections.ObjectModel;

namespace Shikalog.Services
{
    public class ITownPageService
    {
        /// <summary>
        /// Single shared instance; the class has no instance fields, so every caller gets the same
        /// behavior.
        /// </summary>
        public static ITownPageService Instance { get; } = new ITownPageService();

        /// <summary>
        /// Upper bound on result pages requested for any one divided search URL in
        /// SearchShopsLocal; the page loop stops earlier once the pages read cover the reported
        /// shop count.
        /// </summary>
        public const int PAGE_LIMIT = 100;

        /// <summary>
        /// ジャンル一覧取得
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public ObservableCollection<Genre> GetGenreList(Genre parent = null)
        {
            var genreList = new ObservableCollection<Genre>();
            IEnumerable<Genre> results = null;
            // The query is deferred, so it must be enumerated inside this using block; the foreach
            // below does that before the context is disposed.
            using (var context = ShikalogContext.NewInstance())
            {
                // With a parent, the children are the genres whose ParentPath equals the parent's
                // Path exactly; without one, the Level 0 roots are returned. Both are sorted by
                // Order.
                if (parent != null)
                {
                    results =
                        from genre in context.Genres
                        where genre.ParentPath == parent.Path
                        orderby genre.Order
                        select genre;
                }
                else
                {
                    results =
                        from genre in context.Genres
                        where genre.Level == 0
                        orderby genre.Order
                        select genre;
                }

                foreach (Genre genre in results)
                {
                    genreList.Add(genre);
                }
            }
            return genreList;
        }
        /// <summary>
        /// ジャンル情報の更新
        /// </summary>
        /// <returns>task</returns>
        public async Task UpdateGenre(IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure = null, int limit = -1)
        {
            // Runs the whole crawl and save on a pool thread. A limit of -1 means no cap. A
            // cancellation throws out of MakeGenreList before the save, so nothing from that run
            // is stored.
            await Task.Run(() =>
            {
                List<Genre> genreList = new List<Genre>();
                try
                {
                    // Hitting the limit ends the crawl early but is not an error: the exception is
                    // swallowed and the genres gathered so far are still saved below.
                    MakeGenreList(genreList, null, progress, cancellTokenSoure, limit);
                }
                catch (ParseLimitOverException)
                {
                }
                using (var context = ShikalogContext.NewInstance())
                {
                    // Rows are only added here; existing genres are not cleared first, which is
                    // what RemoveGenreAll does.
                    context.Genres.AddRange(genreList);
                    context.SaveChanges();
                }
            });        
        }
        /// <summary>
        /// ジャンル情報の全件削除
        /// </summary>
        public void RemoveGenreAll()
        {
            using (var context = ShikalogContext.NewInstance())
            {
                // RemoveRange enumerates the whole Genres set, loading every row, and all of them
                // are deleted in the single SaveChanges.
                context.Genres.RemoveRange(context.Genres);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// ジャンルリストを構築する
        /// </summary>
        /// <param name="parentGenre"></param>
        private IEnumerable<Genre> MakeGenreList(List<Genre> list, Genre parentGenre, IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure=null, int limit = -1)
        {
            // Each call fetches one level of children from the parser, appends the whole batch to
            // the shared list, then recurses into each non-leaf child in turn. Cancellation is
            // checked on entry to every call, so it takes effect between parser requests.
            if (cancellTokenSoure != null)
            {
                cancellTokenSoure.Token.ThrowIfCancellationRequested();
            }
            // The root call has no parent, so progress is reported only for real genres, by name.
            if ((parentGenre != null)&&(progress != null))
            {
                progress.Report(string.Format("{0}", parentGenre.Name));
            }

            IEnumerable<Genre> childrenGenreList = ITownPageParser.Instance.GetGenreList(parentGenre);
            // A null from the parser ends this branch; an empty sequence simply adds nothing and
            // recurses nowhere.
            if (childrenGenreList == null)
            {
                return list;
            }

            list.AddRange(childrenGenreList);
            // The limit is checked after a whole batch is added, so the list can pass it by up to
            // one batch: with limit 5 and 8 root genres, all 8 are kept before the throw. A
            // negative limit disables the check.
            if (limit >= 0 && list.Count > limit)
            {
                throw new ParseLimitOverException();
            }

            foreach (var elem in childrenGenreList)
            {
                // 再帰処理
                if (elem.IsLeaf == 0)
                {
                    // IsLeaf is compared with 0, so any nonzero value counts as a leaf and is not
                    // descended into.
                    MakeGenreList(list, elem, progress, cancellTokenSoure, limit);
                }
            }
            return list;
        }

        /// <summary>
        /// エリア一覧取得
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public ObservableCollection<Area> GetAreaList(Area parent=null)
        {
            var areaList = new ObservableCollection<Area>();
            IEnumerable<Area> results = null;
            // Like GetGenreList, the deferred query is enumerated before this context is disposed.
            using (var context = ShikalogContext.NewInstance())
            {
                // Children are the areas whose ParentPath ends with the parent's Path, a suffix
                // match rather than the exact equality used for genres. With no parent, the Level
                // 0 roots are returned; both cases are sorted by Order.
                if (parent != null)
                {
                    results =
                        from area in context.Areas
                        where area.ParentPath.EndsWith(parent.Path)
                        orderby area.Order
                        select area;
                }
                else
                {
                    results =
                        from area in context.Areas
                        where area.Level == 0
                        orderby area.Order
                        select area;
                }
                foreach (Area area in results)
                {
                    areaList.Add(area);
                }
            }
            return areaList;
        }

        /// <summary>
        /// エリア情報の更新
        /// </summary>
        /// <returns></returns>
        public async Task UpdateArea(IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure = null, int limit = -1)
        {
            // Same pattern as UpdateGenre, but areas are collected in a dictionary keyed by Id, so
            // an area reached through more than one parent is stored once.
            await Task.Run(() =>
            {
                Dictionary<string, Area> areaList = new Dictionary<string, Area>();
                try
                {
                    // The empty string is the starting path; each level appends "/Name" to it.
                    MakeAreaList(areaList, null, "", progress, cancellTokenSoure, limit);
                }
                catch (ParseLimitOverException)
                {
                }
                using (var context = ShikalogContext.NewInstance())
                {
                    // Only the dictionary values are saved. A partial set is kept when the limit
                    // was hit, and existing rows are not cleared.
                    context.Areas.AddRange(areaList.Values.ToList());
                    context.SaveChanges();
                }
            });
        }
        /// <summary>
        /// Depth-first area crawl sharing one dictionary across all calls. areaPath is the
        /// slash-joined chain of names down to parentArea and is used only for progress text, e.g.
        /// "" at the root, "/X" under root area X, "/X/Y" below that.
        /// </summary>
        private Dictionary<string, Area> MakeAreaList(Dictionary<string, Area> list, Area parentArea, String areaPath, IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure = null, int limit = -1)
        {
            if (cancellTokenSoure != null)
            {
                // Checked on entry to every call, so a cancellation stops the crawl before the
                // next parser request.
                cancellTokenSoure.Token.ThrowIfCancellationRequested();
            }

            if ((parentArea != null)&&(progress != null))
            {
                // Reports the full path built so far rather than just the area name.
                progress.Report(string.Format("{0}", areaPath));
            }

            var childrenAreaList = ITownPageParser.Instance.GetAreaList(parentArea);
            // Both null and an empty list end this branch.
            if (childrenAreaList == null||childrenAreaList.Count()==0)
            {
                return list;
            }
            // The first area seen for an Id is kept and later duplicates are skipped, so the limit
            // check below counts distinct areas.
            foreach (var area in childrenAreaList)
            {
                if (!list.ContainsKey(area.Id))
                {
                    list.Add(area.Id, area);
                }
            }
            // Checked after the whole batch, so the dictionary can exceed the limit by up to one
            // batch before the throw ends the crawl.
            if (limit >= 0 && list.Count > limit)
            {
                throw new ParseLimitOverException();
            }
            // The recursion walks this call's childrenAreaList, not the dictionary, so a non-leaf
            // area listed under several parents is descended into from each of them.
            foreach (var area in childrenAreaList)
            {
                // 再帰処理
                if (area.IsLeaf == 0)
                {
                    // The child's path extends the current one: with areaPath "/X" and child Y, it
                    // becomes "/X/Y".
                    MakeAreaList(list, area, string.Format("{0}/{1}", areaPath, area.Name), progress, cancellTokenSoure, limit);
                }
            }
            return list;
        }
        /// <summary>
        /// エリア情報の全件削除
        /// </summary>
        public void RemoveAreaAll()
        {
            using (var context = ShikalogContext.NewInstance())
            {
                // Loads every area and deletes them all in one SaveChanges.
                context.Areas.RemoveRange(context.Areas);
                context.SaveChanges();
            }
        }
        /// <summary>
        /// 店舗情報の検索
        /// </summary>
        /// <param name="searchGenres">検索対象のジャンルリスト</param>
        /// <param name="searchAreas">検索対象のエリアリスト</param>
        /// <returns></returns>
        public async Task SearchShops(string searchConditionName, IEnumerable<Genre> searchGenres, IEnumerable<Area> searchAreas, IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure = null)
        {
            // Runs the whole registration and search on a pool thread; SearchShopsLocal is static
            // and receives everything it needs through its parameters.
            await Task.Run(() =>
            {
                SearchShopsLocal(searchConditionName, searchGenres, searchAreas, progress, cancellTokenSoure);
            });
        }
        /// <summary>
        /// 検索条件の登録と店舗情報の検索
        /// </summary>
        /// <param name="searchConditionName"></param>
        /// <param name="searchGenres"></param>
        /// <param name="searchAreas"></param>
        private static void SearchShopsLocal(string searchConditionName, IEnumerable<Genre> searchGenres, IEnumerable<Area> searchAreas, IProgress<String> progress, CancellationTokenSource cancellTokenSoure)
        {
            // One context serves the whole search, so Find also sees shops and links added earlier
            // in this run.
            using (var context = ShikalogContext.NewInstance())
            {
                SearchCondition condition = null;
                // The try/finally keeps the condition's ResultCount in step with its saved links
                // even when the search throws or is cancelled part way.
                try
                {
                    // 未登録ユーザー制限
                    int count = 0;
                    // -1 means no cap on processed shops; only an unlicensed run sets one.
                    int limit = -1;
                    if (ShikalogService.Instance.IsNotLicensed())
                    {
                        // When the stored condition count has reached the allowance, a notice is
                        // shown and the method returns before any condition is created, so the
                        // finally block has nothing to update.
                        if (context.SearchConditions.Count() >= Settings.Default.UnLicensedLimitSearchConditionCount)
                        {
                            MessageBox.Show(
                                String.Format(Resources.MSG_ERR_UNLICENSE_SEARCHCONDITION_LIMIT_OVER, Settings.Default.UnLicensedLimitSearchConditionCount),
                                Resources.TITLE_CONFIRM,
                                MessageBoxButton.OK, MessageBoxImage.Information
                                );
                            return;
                        }
                        // count below is raised for every shop processed, so a shop found under
                        // two genre-area pairs counts twice toward this limit.
                        limit = Settings.Default.UnLicensedLimitSearchCount;
                    }

                    // 検索条件の登録
                    condition = new SearchCondition()
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        Name = searchConditionName,
                        Updated = TimeUtil.NowString()
                    };
                    // Saved at once with a new Guid in "N" format (32 hex digits) as Id, so the
                    // condition exists even if no shop is found or a later step fails.
                    context.SearchConditions.Add(condition);
                    context.SaveChanges();

                    // Set in the innermost shop loop; each enclosing loop then checks it and
                    // breaks in turn.
                    bool limitOver = false;
                    // 検索条件
                    foreach (var genre in searchGenres)
                    {
                        // One genre detail per selected genre, saved before its area loop.
                        var genreDetail = new SearchConditionDetail()
                        {
                            SearchConditionId = condition.Id,
                            DetailType = "Genre",
                            DetailId = genre.Path,
                            DetailName = genre.Name
                        };
                        context.SearchConditionDetails.Add(genreDetail);
                        context.SaveChanges();
                        foreach (var area in searchAreas)
                        {
                            var areaDetail = new SearchConditionDetail()
                            {
                                SearchConditionId = condition.Id,
                                DetailType = "Area",
                                DetailId = area.Id,
                                DetailName = area.Name
                            };
                            // The same area details come up again for every genre, so each is
                            // added only if Find, given condition Id, detail type and detail Id,
                            // does not see it yet.
                            if (context.SearchConditionDetails.Find(areaDetail.SearchConditionId, areaDetail.DetailType, areaDetail.DetailId) == null)
                            {
                                context.SearchConditionDetails.Add(areaDetail);
                                context.SaveChanges();
                            }
                            // 検索
                            int shopCount;
                            // Page-1 URL for this genre-area pair. DivideUrlWithinLimits splits it
                            // into one or more URLs and reports shopCount, which drives the page
                            // total and the stop test below.
                            String url = ITownPageParser.Instance.CreateShopSearchUrlByGenreAndArea(genre, area, 1);
                            var urlList = ITownPageParser.Instance.DivideUrlWithinLimits(url, out shopCount);
                            int num = 0;
                            // urlCount picks the progress format: a single URL shows page x of the
                            // total, while several show which divided URL is being read and its
                            // page number.
                            int urlCount = urlList.Count();
                            foreach (var dividedUrl in urlList)
                            {
                                num++;

                                for (int pageNum = 1; pageNum <= PAGE_LIMIT; pageNum++)
                                {
                                    var msg = "";
                                    // Rounded up, so that a last partial page counts: for 120 shops
                                    // it reads 3 pages, as the loop fetches 3.
                                    int totalPageNum = (shopCount + ITownPageParser.ITEMS_PER_PAGE - 1) / ITownPageParser.ITEMS_PER_PAGE;
                                    if (urlCount == 1)
                                    {
                                        msg = string.Format("{0}-{1} ({2}/{3}ページ) ", genre.Name, area.Name, pageNum, totalPageNum);
                                    }
                                    else
                                    {
                                        msg = string.Format("{0}-{1} {2}/{3}地域; ({4}ページ)", genre.Name, area.Name, num, urlCount, pageNum);
                                    }
                                    // Sets the divided URL's page parameter to pageNum.
                                    var pagedUrl = ITownPageParser.Instance.ReplaceShopSearchUrlPageParam(dividedUrl, pageNum);
                                    // shopCount is passed by ref, so the parser may revise it, and
                                    // the stop test and the next page total read the revised
                                    // value.
                                    var shopList = ITownPageParser.Instance.SearchShops(pagedUrl, ref shopCount, progress, cancellTokenSoure, msg);
                                    foreach (var shop in shopList)
                                    {
                                        // Upsert: a shop already stored, or already added in this
                                        // context, is updated in place with Copy; otherwise the
                                        // new entity is added.
                                        Shop oldShop = context.Shops.Find(shop.Id);
                                        if (oldShop != null)
                                        {
                                            oldShop.Copy(shop);
                                        }
                                        else
                                        {
                                            context.Shops.Add(shop);
                                        }
                                        // The link is looked up by condition and shop, so a shop
                                        // returned for several pairs is linked to this condition
                                        // once.
                                        if (context.SearchConditionResults.Find(condition.Id, shop.Id) == null)
                                        {
                                            var searchConditionResult = new SearchConditionResult() { SearchConditionId = condition.Id, ShopId = shop.Id };
                                            context.SearchConditionResults.Add(searchConditionResult);
                                        }
                                        count++;
                                        // With limit 10, the tenth processed shop sets limitOver,
                                        // so exactly ten are processed. The break leaves only the
                                        // shop loop, and the page is still saved on the next line.
                                        if (limit >= 0 && count >= limit)
                                        {
                                            limitOver = true;
                                            break;
                                        }
                                    }
                                    // Saved after every page, so the work done so far persists if
                                    // a later page throws or is cancelled.
                                    context.SaveChanges();
                                    // Stops once the pages read cover shopCount: if ITEMS_PER_PAGE
                                    // were 50 and shopCount 120, page 2 gives 100, not over 120,
                                    // so page 3 is read, and 150 then ends the loop.
                                    if (pageNum * ITownPageParser.ITEMS_PER_PAGE > shopCount  || limitOver)
                                    {
                                        break;
                                    }
                                }
                                if (limitOver)
                                {
                                    break;
                                }
                            }
                            if (limitOver)
                            {
                                break;
                            }
                        }
                        if (limitOver)
                        {
                            break;
                        }
                    }
                    if (limitOver)
                    {
                        // The notice is shown only after all loops have ended and the last page
                        // has been saved.
                        MessageBox.Show(
                            String.Format(Resources.MSG_ERR_UNLICENSE_SEARCH_LIMIT_OVER, Settings.Default.UnLicensedLimitSearchCount),
                            Resources.TITLE_CONFIRM,
                            MessageBoxButton.OK, MessageBoxImage.Information
                            );
                    }
                }
                finally
                {
                    if (condition != null)
                    {
                        // Recounted from the saved links rather than taken from count, so shops
                        // repeated across pairs count once and a partial run still gets its true
                        // total.
                        condition.ResultCount = context.SearchConditionResults.Count(src => src.SearchConditionId == condition.Id);
                        context.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 検索条件一覧の取得
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SearchCondition> GetSearchConditionList()
        {
            ObservableCollection<SearchCondition> searchConditionList = new ObservableCollection<SearchCondition>();
            using (var context = ShikalogContext.NewInstance())
            {
                // Ordered by the Updated text in descending order; SearchShopsLocal sets that text
                // from TimeUtil.NowString when the condition is created.
                var list = from condition in context.SearchConditions
                           orderby condition.Updated descending
                           select condition;

                foreach (var condition in list)
                {
                    searchConditionList.Add(condition);
                }
            }
            return searchConditionList;
        }

        /// <summary>
        /// 店舗検索結果一覧の取得
        /// </summary>
        /// <param name="searchCondition"></param>
        /// <returns></returns>
        public ObservableCollection<Shop> SearchShops(SearchCondition searchCondition)
        {
            ObservableCollection<Shop> shopList = new ObservableCollection<Shop>();
            // A null condition gives an empty collection without opening the database.
            if (searchCondition == null)
            {
                return shopList;
            }
            using (var context = ShikalogContext.NewInstance())
            {
                // Inner join of shops to this condition's result links. With no orderby, rows come
                // in whatever order the database returns them.
                var dbs = context.Shops.Join(context.SearchConditionResults, shop => shop.Id, condresult => condresult.ShopId, (shop, condresult) => new { shop = shop, condresult = condresult }).Where(op => op.condresult.SearchConditionId == searchCondition.Id).Select(op => op.shop);
                int c = 1;
                foreach (var shop in dbs)
                {
                    // Order is renumbered 1, 2, 3 and so on in that order, on the loaded entities
                    // only; no SaveChanges follows, so it is not stored.
                    shop.Order = c++;
                    shopList.Add(shop);
                }
            }
            return shopList;
        }
        /// <summary>
        /// 拡張情報の更新
        /// </summary>
        /// <returns>task</returns>
        public async Task UpdateExtension(SearchCondition searchCondition, IProgress<String> progress = null, CancellationTokenSource cancellTokenSoure = null)
        {
            await Task.Run(() =>
            {
                // Delegates to the parser on a pool thread, passing progress and cancellation
                // through unchanged.
                ITownPageParser.Instance.MakeUpdateExtension(searchCondition, progress, cancellTokenSoure);
            });
        }


        /// <summary>
        /// 店舗情報一覧をもとにCSVファイルを作成する
        /// </summary>
        /// <param name="shops">店舗情報一覧(入力)</param>
        /// <param name="filename">出力先のCSVファイル名</param>
        public void CreateShopCsv(IEnumerable<Shop> shops, String filename, SearchCondition searchCondition, String encoding)
        {
            // The context is used only to read this condition's genres and areas for the header
            // block.
            using (var context = ShikalogContext.NewInstance())
            {

                // false overwrites any existing file. encoding is a name passed to
                // Encoding.GetEncoding, which throws for a name it does not recognize.
                using (var sw = new StreamWriter(filename, false, Encoding.GetEncoding(encoding)))
                {
                    // File layout: condition name, then a genre row and an area row each led by
                    // its title, a blank line, the shop header and one row per shop. The CsvField
                    // flag is true for the first field of a row and false for the fields after it.
                    sw.WriteLine(TextUtil.CsvField(searchCondition.Name, true));

                    sw.Write(TextUtil.CsvField(Resources.TITLE_GENRE, true));
                    // Genres are matched to this condition's "Genre" details by Path, the value
                    // SearchShopsLocal stores as DetailId.
                    foreach (var genre in (
                                    from genre in context.Genres
                                    join conddetail in context.SearchConditionDetails on genre.Path equals conddetail.DetailId
                                    where conddetail.DetailType == "Genre" && conddetail.SearchConditionId == searchCondition.Id
                                    select genre
                                    ))
                    {
                        sw.Write(TextUtil.CsvField(genre.Name, false));
                    }
                    sw.WriteLine();

                    sw.Write(TextUtil.CsvField(Resources.TITLE_AREA, true));
                    // Areas are matched to this condition's "Area" details by Id.
                    foreach (var area in (
                            from area in context.Areas
                            join conddetail in context.SearchConditionDetails on area.Id equals conddetail.DetailId
                            where conddetail.DetailType == "Area" && conddetail.SearchConditionId == searchCondition.Id
                            select area
                            ))
                    {
                        sw.Write(TextUtil.CsvField(area.Name, false));
                    }
                    sw.WriteLine();

                    sw.WriteLine();
                    sw.WriteLine(Shop.CsvHeaderStrings());

                    var isNotLicensed = ShikalogService.Instance.IsNotLicensed();
                    // c runs one ahead of the shops written, hence the +1. With an allowance of 3,
                    // the limit is 4: shops 1 to 3 leave c at 2, 3 and 4 and are written, and the
                    // fourth makes c 5 and stops the export before it is written.
                    var limit = Settings.Default.UnLicensedLimitCsvOutputCount + 1;
                    bool limitOver = false;
                    int c = 1;
                    // Licensed users get every shop. Order is set on each shop reached, including
                    // one that is then cut off.
                    foreach (Shop shop in shops)
                    {
                        shop.Order = c++;
                        if (isNotLicensed)
                        {
                            if (c > limit)
                            {
                                limitOver = true;
                                break;
                            }
                        }

                        sw.WriteLine(shop.ToCsvString());
                    }
                    if (limitOver)
                    {
                        var msg = String.Format(Resources.MSG_ERR_UNLICENSE_CSV_OUT_LIMIT_OVER, Settings.Default.UnLicensedLimitCsvOutputCount);
                        // The notice is also written as the file's last line, so the shortened
                        // file states why it ends early.
                        sw.WriteLine(msg);
                        MessageBox.Show(
                            msg,
                            Resources.TITLE_CONFIRM,
                            MessageBoxButton.OK, MessageBoxImage.Information
                            );
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 検索条件と関連する検索結果の削除
        /// </summary>
        /// <param name="searchCondition"></param>
        public void DeleteSearchCondition(SearchCondition searchCondition)
        {
            // Everything is removed in one SaveChanges, so the condition, its details, its links
            // and its shops go together. The queries read the stored data, since removals stay
            // pending until then.
            using (var db = ShikalogContext.NewInstance())
            {
                // Only shops linked to this condition and to no other are deleted: the subquery
                // counts each shop's links and keeps those with exactly one, so shops shared with
                // other conditions remain.
                var shops =
                    from shop in db.Shops
                    join condresult in db.SearchConditionResults on shop.Id equals condresult.ShopId
                    where condresult.SearchConditionId == searchCondition.Id &&
                                db.SearchConditionResults.Count(r => r.ShopId == shop.Id) == 1
                    select shop;
                db.Shops.RemoveRange(shops);

                // Then all of this condition's result links, its details and the condition row
                // itself are removed.
                var resultShops =
                    from condresult in db.SearchConditionResults
                    where condresult.SearchConditionId == searchCondition.Id
                    select condresult;
                db.SearchConditionResults.RemoveRange(resultShops);

                var conds =
                    from conddetail in db.SearchConditionDetails
                    where conddetail.SearchConditionId == searchCondition.Id
                    select conddetail;
                db.SearchConditionDetails.RemoveRange(conds);

                var delConds =
                    from cond in db.SearchConditions
                    where cond.Id == searchCondition.Id
                    select cond;
                db.SearchConditions.RemoveRange(delConds);


                db.SaveChanges();
            }
        }
    }
}
