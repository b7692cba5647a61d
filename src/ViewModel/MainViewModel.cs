/*
 * Drives the main window: it holds the genre and area trees and the saved search conditions, all
 * read from ITownPageService, plus the shop results of the chosen condition. Commands that the
 * view binds to are built in BindCommands and route to the methods below. Dialogs open modally,
 * owned by View when it is set, and are prepared beforehand through the view models on
 * ViewModelLocator.Instance. The usual path runs from checked genres and areas to the search
 * dialog. A chosen condition then goes to SearchShops, which fills Shops for copying, CSV export
 * or web lookup. SelectedSearchCondtion is the state that decides whether the CSV command is
 * enabled.
 */
using GalaSoft.MvvmLight.Command;
using Shikalog.Common.Model;
using Shikalog.Model;
using Shikalog.Properties;
using Shikalog.Services;
using Shikalog.View;
using Shikalog.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using Shikalog.Common;
namespace Shikalog.ViewModel
{
    /// <summary>
    /// MainWindowViewModel
    /// </summary>
    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Backing store for the genre tree. LoadGenres clears and refills this same instance. The
        /// design-mode branch of the constructor swaps in a new one, and the setter announces the
        /// swap so bindings pick it up.
        /// </summary>
        private ObservableCollection<Genre> _Genres = new ObservableCollection<Genre>();
        public ObservableCollection<Genre> Genres
        {
            get { return _Genres; }
            set
            {
                _Genres = value;
                this.RaisePropertyChanged("Genres");
            }
        }
        /// <summary>
        /// Areas follow the same pattern as Genres. ShowAreaCategoryChooseDialog and
        /// ClearSelectionAreas change the check state of its items.
        /// </summary>
        private ObservableCollection<Area> _Areas = new ObservableCollection<Area>();
        public ObservableCollection<Area> Areas
        {
            get { return _Areas; }
            set
            {
                _Areas = value;
                this.RaisePropertyChanged("Areas");
            }
        }
        /// <summary>
        /// Saved search conditions. FilterSearchConditions hides entries through a filter on the
        /// default collection view instead of removing them from this collection.
        /// </summary>
        private ObservableCollection<SearchCondition> _SearchConditions = new ObservableCollection<SearchCondition>();
        public ObservableCollection<SearchCondition> SearchConditions
        {
            get { return _SearchConditions; }
            set
            {
                _SearchConditions = value;
                this.RaisePropertyChanged("SearchConditions");
            }
        }
        /// <summary>
        /// Holds the shops found by the last SearchShops call. SearchShops replaces the whole
        /// instance with the collection the service returns, so a filter set by FilterShops on the
        /// old instance's view does not carry over.
        /// </summary>
        private ObservableCollection<Shop> _Shops = new ObservableCollection<Shop>();
        public ObservableCollection<Shop> Shops
        {
            get { return _Shops; }
            set
            {
                _Shops = value;
                this.RaisePropertyChanged("Shops");
            }
        }
        /// <summary>
        /// Shops picked in the result list. CopyShops walks them in collection order, and
        /// SearchShopWeb uses only the item at index 0.
        /// </summary>
        private ObservableCollection<Shop> _SelectedShops = new ObservableCollection<Shop>();
        public ObservableCollection<Shop> SelectedShops
        {
            get { return _SelectedShops; }
            set
            {
                _SelectedShops = value;
                this.RaisePropertyChanged("SelectedShops");
            }
        }
        /// <summary>
        /// These status strings raise PropertyChanged on every assignment, even when the new value
        /// equals the old one.
        /// </summary>
        private string _FunctionNavigateStatus = "";
        public string FunctionNavigateStatus
        {
            get { return _FunctionNavigateStatus; }
            set
            {
                _FunctionNavigateStatus = value;
                this.RaisePropertyChanged("FunctionNavigateStatus");
            }
        }
        /// <summary>
        /// CopyShops writes the copy report here.
        /// </summary>
        private string _ActionReultStatus = "";
        public string ActionReultStatus
        {
            get { return _ActionReultStatus; }
            set
            {
                _ActionReultStatus = value;
                this.RaisePropertyChanged("ActionReultStatus");
            }
        }
        private string _ShopsStatus = "";
        public string ShopsStatus
        {
            get { return _ShopsStatus; }
            set
            {
                _ShopsStatus = value;
                this.RaisePropertyChanged("ShopsStatus");
            }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public MainViewModel()
        {
            //コマンドのバインド
            this.BindCommands();

            //各リストの
            this.LoadGenres();
            // Genres and areas are read from the service even in design mode. The block below then
            // replaces both collections with sample data: one parent with one child each.
            this.LoadAreas();
            // Within this class, the only later reload of conditions is the one in
            // DeleteSearchCondition.
            this.LoadSearchConditions();

            //デザインモード時は、今初期化処理レコード作成
            if (IsInDesignMode)
            {
                //Genre - ネストデータの作成
                //親
                var genre = new Genre() { Name = "Genre" };
                //子
                var genreChild = new Genre() { Name = "Genre Child" };
                //親の子と設定
                genre.Children.Add(genreChild);
                //リストへ追加
                //(ネストデータは親リストのみを追加する。)
                this.Genres = new ObservableCollection<Genre>();
                this.Genres.Add(genre);

                //Area - ネストデータの作成
                //親
                var area = new Area() { Name = "Area" };
                //子
                var areaChild = new Area() { Name = "Area Child" };
                //親の子と設定
                area.Children.Add(areaChild);
                //リストへ追加
                //(ネストデータは親リストのみを追加する。)
                this.Areas = new ObservableCollection<Area>();
                this.Areas.Add(area);
                // Designer sample values; outside design mode, ShopsCount is set by SearchShops.
                this.ShopsCount = 999;
                this.ShopsStatus = "ShopStatus";
                this.FunctionNavigateStatus = "FunctionNavigateStatus";
            }
        }
        /// <summary>
        /// WindowのLoadedコマンド
        /// </summary>
        public RelayCommand OnWindowLoaded { get; private set; }
        /// <summary>
        /// Window読込時のチェック処理
        /// </summary>
        private void CheckInitial()
        {
            //ジャンルまたはエリアのリストがが空の場合
            if (this.Genres.Count == 0 || this.Areas.Count == 0)
            {
                //取得処理の為進捗ウィンドウを表示
                this.ShowProgressDialog(TaskType.GenreAndArea
                    , Resources.MSG_CREATE_SEARCH_ITEMS_INITIAL
                    , string.Format("{0}の取得", Resources.TITLE_SEARCH_ITEMS)  //検索項目の取得
                    );
            }
        }
        #region Function dialog command & content
        ////////////////////////////////////////////////////
        ///各種ウィンドウ表示処理
        ////////////////////////////////////////////////////
        /// <summary>
        /// 検索ウィンドウ表示コマンド
        /// </summary>
        public RelayCommand OnShowSearchDialog { get;private set; }
        /// <summary>
        /// 検索ウィンドウを表示する
        /// </summary>
        public void ShowSearchDialog()
        {
            //ジャンルとエリアにチェックがついているかをチェック
            var checkedGenres = CheckableTreeItemModel<Genre>.GetCheckedItems(this.Genres);
            // Both trees must have at least one checked item. Checking only genres, or only areas,
            // still ends in the warning below.
            var checkedAreas = CheckableTreeItemModel<Area>.GetCheckedItems(this.Areas);

            //もし、ジャンルとエリアにチェックが一つもついていない場合
            if (checkedGenres.Count == 0 || checkedAreas.Count == 0)
            {
                //エラーメッセージを出して、処理を抜ける。
                MessageBox.Show(
                    string.Format(
                        Resources.MSG_ERR_GENRE_AND_AREA_REQUIRED, //{0}と{1}をそれぞれひとつ以上選択してください。
                        Resources.TITLE_GENRE,  //ジャンル
                        Resources.TITLE_AREA    //エリア
                        ),
                    Resources.TITLE_ERR, //エラー
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                // Search.Init is reached only after both checks pass. It runs before the search
                // window is built and shown.
                return;
            }
            //初期化
            ViewModelLocator.Instance.Search.Init(checkedGenres, checkedAreas);
            //次のウィンドウを生成し、現在開いているウィンドウを親に設定する
            var window = new SearchWindow() { Owner = this.View };
            //生成したウィンドウを表示する(Modalで)
            window.ShowDialog();
        }
        /// <summary>
        /// オプションウィンドウ表示コマンド
        /// </summary>
        public RelayCommand OnShowOptionDialog { get; private set; }
        /// <summary>
        /// オプションウィンドウを表示する
        /// </summary>
        public void ShowOptionDialog()
        {
            //オプションウィンドウのVievインスタンスを作る
            var window = new OptionDialog();
            //親ウィンドウのVievがあれば、いま起動しているウィンドウを親に設定する
            if (this.View != null)
            {
                // Owner is set only when View exists, so until the window assigns View these
                // dialogs open without an owner.
                window.Owner = this.View;
            }
            //生成したウィンドウを表示する(Modalで)
            window.ShowDialog();
        }
        /// <summary>
        /// バージョン情報ウィンドウ表示コマンド
        /// </summary>
        public RelayCommand OnShowVersionDialog { get; private set; }
        /// <summary>
        /// バージョン情報ウィンドウを表示する
        /// </summary>
        public void ShowVersionDialog()
        {
            //バージョン情報ウィンドウのViewインスタンスを作る
            var window = new VersionDialog();
            //親ウィンドウのVievがあれば、いま起動しているウィンドウを親に設定する
            if (this.View != null)
            {
                // Same owner rule as the option dialog.
                window.Owner = this.View;
            }
            //生成したウィンドウを表示する(Modalで)
            window.ShowDialog();
        }

        /// <summary>
        /// 親ウィンドウとして使うView。ViewModelからWindowを参照するためのもの。
        /// </summary>
        public Window View { get; set; }

        /// <summary>
        /// CreateGenres only opens the progress dialog with TaskType.Genre. Genres is not reloaded
        /// here after the dialog closes.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnCreateGenres { get; private set; }
        /// <summary>
        /// ジャンルリストのを生成＆DBへ登録
        /// </summary>
        public void CreateGenres()
        {
            //生成処理の為進捗ウィンドウを表示
            this.ShowProgressDialog(TaskType.Genre
                , string.Format(Resources.MSG_CREATE_SEARCH_ITEMS, Resources.TITLE_GENRE) //{0}を作成しています。
                , string.Format("{0}の作成", Resources.TITLE_GENRE)  //ジャンルの作成
                );
        }
        /// <summary>
        /// 進捗ウィンドウのセットアップと呼び出し
        /// </summary>
        private void ShowProgressDialog(TaskType type,string message,string title)
        {
            System.Drawing.Bitmap image = null;
            // Genre, Area and GenreAndArea share one help icon. Any other TaskType leaves image
            // null, and Init receives null.
            switch (type)
            {
                //ジャンル、エリア取得
                case TaskType.Genre:
                case TaskType.Area:
                case TaskType.GenreAndArea:
                    image = Resources.ic_help_outline_black_18dp;
                    break;
                default:
                    break;
            }
            //進捗ウィンドウの初期化
            ViewModelLocator.Instance.Progress.Init(type
                , message//メッセージ
                , title //タイトル
                , image    //アイコン
                );
            //進捗ウィンドウの表示
            var window = new ProgressDialog();
            if (this.View != null)
            {
                window.Owner = this.View;
            }
            // The Progress view model is initialised before the window exists. ShowDialog blocks
            // until the dialog closes, so CheckInitial, CreateGenres and CreateAreas resume only
            // afterwards.
            window.ShowDialog();
        }

        /// <summary>
        /// OnLoadGenres wraps LoadGenres in a lambda, while the other list commands pass the method
        /// directly; both run the same code.
        /// </summary>
        public RelayCommand OnLoadGenres { get; private set; }
        /// <summary>
        /// ジャンルリストをDBから取得
        /// </summary>
        public void LoadGenres()
        {
            //ジャンルリストのリセット
            this.Genres.Clear();
            //ジャンルリストの再取得
            var genres = ITownPageService.Instance.GetGenreList(null);
            //行のチェック状態初期化
            CheckableTreeItemModel<Genre>.LoadAllChildren(genres);
            //親子構造リストを列挙して、一次元リストへ格納する。
            foreach (var genre in genres)
            {
                // The loop does not walk Children. Only the items in the returned sequence become
                // entries of Genres, and anything beneath them stays nested inside each item.
                this.Genres.Add(genre);
            }
        }

        /// <summary>
        /// The keyword comes from the command parameter. The public overload hands the whole Genres
        /// tree to the private one.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<string> OnFilterGenres { get; private set; }
        /// <summary>
        /// ジャンルの絞込み
        /// </summary>
        /// <param name="keyword">キーワード</param>
        public void FilterGenres(string keyword)
        {
            //自分のリストを絞込
            FilterGenres(Genres, keyword);
        }
        /// <summary>
        /// ジャンルの絞込みの実処理
        /// </summary>
        private bool FilterGenres(IEnumerable<Genre> genres, string keyword)
        {
            // The bool returned by Filter is not used by the public FilterGenres.
            return CheckableTreeItemModel<Genre>.Filter(genres, keyword);
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OnCrearSelectionGenres { get; private set; }
        /// <summary>
        /// すべてのジャンルの選択解除
        /// </summary>
        public void ClearSelectionGenres()
        {
            // Check marks are cleared first, and then Filter runs again with an empty keyword, so
            // one command resets both.
            CheckableTreeItemModel<Genre>.ClearAllSelections(this.Genres);
            FilterGenres("");
        }

        /// <summary>
        /// Same progress-dialog path as CreateGenres, but with TaskType.Area.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnCreateAreas { get; private set; }
        /// <summary>
        /// エリアリストのを生成＆DBへ登録
        /// </summary>
        public void CreateAreas()
        {
            //生成処理の為進捗ウィンドウを表示
            this.ShowProgressDialog(TaskType.Area
                , string.Format(Resources.MSG_CREATE_SEARCH_ITEMS, Resources.TITLE_AREA) //{0}を作成しています。
                , string.Format("{0}の作成", Resources.TITLE_AREA)  //エリアの作成
                );
        }
        public GalaSoft.MvvmLight.Command.RelayCommand OnLoadAreas { get; private set; }
        /// <summary>
        /// エリアリストをDBから取得
        /// </summary>
        public void LoadAreas()
        {
            //エリアリストのリセット
            this.Areas.Clear();
            //エリアリストの再取得
            var areas = ITownPageService.Instance.GetAreaList(null);
            //行のチェック状態初期化
            CheckableTreeItemModel<Area>.LoadAllChildren(areas);
            //親子構造リストを列挙して、一次元リストへ格納する。
            foreach (var area in areas)
            {
                // As with genres, only the items in the returned sequence are added, and children
                // stay nested.
                this.Areas.Add(area);
            }
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<string> OnFilterAreas { get; private set; }
        /// <summary>
        /// Public entry for OnFilterAreas; it forwards the whole Areas list to the private overload
        /// further down.
        /// </summary>
        public void FilterAreas(string keyword)
        {
            FilterAreas(Areas, keyword);
        }

        /// <summary>
        /// エリアカテゴリのチェック状態
        /// </summary>
        private bool _IsAreaCategorySelected = false;

        public GalaSoft.MvvmLight.Command.RelayCommand OnShowAreaCategoryChooseDialog { get; private set; }
        /// <summary>
        /// エリアカテゴリーダイアログ表示
        /// </summary>
        public void ShowAreaCategoryChooseDialog()
        {
            // When IsAreaCategorySelected is false, this clears every area selection and opens no
            // dialog. ClearSelectionAreas writes false to the flag again.
            if (!this.IsAreaCategorySelected)
            {
                this.ClearSelectionAreas();
                return;
            }
            //エリアカテゴリーウィンドウを生成し、現在開いているウィンドウを親に設定する
            var window = new AreaCategoryChooseDialog() { Owner = this.View };
            //生成したウィンドウを表示する(Modalで)
            var result = window.ShowDialog();
            // ShowDialog returns bool?, so comparing with true treats both false and null as a
            // cancel.
            if (result == true)
            {
                //チェックされたエリアカテゴリの取得
                var selectedPrefectures = ViewModelLocator.Instance.AreaCategoryChoose.GetSelectedPrefectures();
                //エリアの再列挙とチェック
                foreach (var area in Areas)
                {
                    // Matching uses Contains on Name and looks only at items directly in Areas,
                    // not at their children. Areas outside the selection keep their current state,
                    // since nothing is unchecked here. For example, a selection of {"X"} checks
                    // just the top-level area named "X".
                    if (selectedPrefectures.Contains(area.Name))
                    {
                        area.IsChecked = true;
                    }
                }
            }
            else
            {
                //チェック状態を戻す(Cancelされたので)
                IsAreaCategorySelected = false;
            }
        }

        /// <summary>
        /// ShowAreaCategoryChooseDialog reads this flag to choose between clearing and opening the
        /// dialog. It resets the flag to false when the dialog is cancelled.
        /// </summary>
        public bool IsAreaCategorySelected
        {
            get { return _IsAreaCategorySelected; }
            set
            {
                _IsAreaCategorySelected = value;
                this.RaisePropertyChanged("IsAreaCategorySelected");
            }
        }
        private bool FilterAreas(IEnumerable<Area> areas, string keyword)
        {
            return CheckableTreeItemModel<Area>.Filter(areas, keyword);
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OnCrearSelectionAreas { get; private set; }
        /// <summary>
        /// すべてのエリアの選択解除
        /// </summary>
        public void ClearSelectionAreas()
        {
            CheckableTreeItemModel<Area>.ClearAllSelections(this.Areas);
            // Dropping the flag together with the check marks keeps the category state from
            // staying on after every area is unchecked.
            IsAreaCategorySelected = false;
            FilterAreas("");
        }

        public void LoadSearchConditions()
        {
            // Clearing first means the list holds only what GetSearchConditionList returns now.
            this.SearchConditions.Clear();
            var conds = ITownPageService.Instance.GetSearchConditionList();
            //検索条件リストを列挙して、リストへ格納する。
            foreach (var userSearchCondition in conds)
            {
                SearchConditions.Add(userSearchCondition);
            }
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<string> OnFilterSearchConditions { get; private set; }
        /// <summary>
        /// 検索条件の絞込み
        /// </summary>
        /// <param name="keyword">キーワード</param>
        public void FilterSearchConditions(string keyword)
        {
            // The default view belongs to this SearchConditions instance. The filter lives on that
            // view, so items stay in the collection and are only hidden from display.
            var collectionView = CollectionViewSource.GetDefaultView(this.SearchConditions);
            //絞込み
            collectionView.Filter = (item) =>
            {
                var searchCondition = item as SearchCondition;
                // IndexOf is case-sensitive, and an empty keyword matches at index 0, so "" shows
                // every condition. For an item that is not a SearchCondition, the comparison
                // becomes null >= 0, which is false, so it is hidden. Example: Name "Tokyo Cafe"
                // with keyword "Cafe" gives 6 and stays visible; "cafe" gives -1 and is hidden.
                return searchCondition?.Name.IndexOf(keyword) >= 0;
            };
        }
        public GalaSoft.MvvmLight.Command.RelayCommand<SearchCondition> OnSearchShops { get; private set; }
        public void SearchShops(SearchCondition searchCondition)
        {
            Shops.Clear();
            // Setting the selected condition also re-queries OnCsvDownloadShops, which is enabled
            // only for a non-null condition.
            this.SelectedSearchCondtion = searchCondition;
            this.Shops = ITownPageService.Instance.SearchShops(searchCondition);
            // ShopsCount is the full count the service returned, not the number left visible by a
            // FilterShops filter.
            this.ShopsCount = Shops.Count;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<SearchCondition> OnShowUpdateExtensionDialog { get; private set; }
        /// <summary>
        /// 拡張情報更新ウィンドウ表示
        /// </summary>
        /// <param name="searchCond"></param>
        public void ShowUpdateExtensionDialog(SearchCondition searchCond)
        {
            //情報更新画面用のViewModelを取得
            var viewModel = ViewModelLocator.Instance.UpdateExtension;
            // The shared UpdateExtension view model is configured in place before the dialog
            // opens. Every value set here replaces what an earlier call left.
            viewModel.SelectedSearchCondition = searchCond;
            //画面の初期化
            viewModel.IconImageSource = Resources.ic_help_outline_black_18dp;
            viewModel.IsOkButtonEnabled = true;
            viewModel.IsCancelButtonEnabled = true;
            viewModel.CancelButtonCaption = Resources.TITLE_CANCEL;
            // After the dialog closes, whether confirmed or cancelled, shops are searched again
            // for this same condition.
            viewModel.Message = string.Format(Resources.MSG_CREATE_EXTENSION_INFO, searchCond.Name);
            //情報更新ウィンドウクラスを生成し、親のウィンドウも指定する
            var window = new UpdateExtensionDialog() { Owner = this.View };
            //ウィンドウを表示
            window.ShowDialog();
            //店舗の検索
            SearchShops(searchCond);
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<SearchCondition> OnDeleteSearchCondition { get; private set; }

        /// <summary>
        /// 検索条件の削除
        /// </summary>
        /// <param name="searchCond"></param>
        public void DeleteSearchCondition(SearchCondition searchCond)
        {
            //削除の確認
            var result = MessageBox.Show(
                string.Format(
                    Resources.MSG_CONFIRM_DELETE_SEARCH_CONDITION,  //検索条件「 {0} 」を削除しますか?
                    searchCond.Name
                    ),
                Resources.TITLE_CONFIRM, //確認
                MessageBoxButton.OKCancel, MessageBoxImage.Warning);

            //OKの場合
            if (result == MessageBoxResult.OK)
            {
                //削除実行
                ITownPageService.Instance.DeleteSearchCondition(searchCond);

                // The service delete has already run when this notice appears.
                MessageBox.Show(
                string.Format(
                    Resources.MSG_DELETED, //検索条件の「 {0} 」を削除しました。
                    searchCond.Name
                    ),
                Resources.TITLE_CONFIRM, //確認
                MessageBoxButton.OK, MessageBoxImage.Information);

                SearchConditions.Clear();
                // Reloading from the service, instead of removing searchCond locally, leaves the
                // list with the contents and order the service returns.
                LoadSearchConditions();
            }
        }

        /// <summary>
        /// Two commands share CsvDownloadShops. This one can execute only with a non-null parameter
        /// and is re-queried whenever SelectedSearchCondtion changes. The next one is always
        /// executable.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<SearchCondition> OnCsvDownloadShops { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand<SearchCondition> OnCsvDownloadShopsFromSearchCondtion { get; private set; }
        public void CsvDownloadShops(SearchCondition searchCondition)
        {
            //CSVのダウンロード
            var win_title = string.Format(Resources.TITLE_CSV_DOWNLOAD, Resources.TITLE_SHOP);    //{0}のCSVダウンロード
            var dlg = new Microsoft.Win32.SaveFileDialog() { Title = win_title };

            // The last folder chosen is kept in the application settings; an empty or whitespace
            // value falls back to the documents folder.
            var dir = Properties.Settings.Default.CsvDownloadDir;
            if (string.IsNullOrWhiteSpace(dir))
            {
                // 前回の出力先がなければマイドキュメントを開く
                dir = AppUtil.GetMyDocumentsPath();
            }
            dlg.InitialDirectory = dir;
            // The file name and the rows come from the condition given, which need not be the
            // one whose shops are shown.
            dlg.FileName = string.Format("{0}.csv",searchCondition.Name); //デフォルトファイル名を検索条件名から取得
            dlg.Filter = Resources.STG_CSV_EXTENSION_FILTER; //フィルタ定義

            // The result is bool?, so only true writes the file. Cancelling or closing the dialog
            // leaves the stored folder unchanged.
            var result = dlg.ShowDialog();
            //Nullチェック
            if (result == true)
            {
                var file_path = dlg.FileName;
                //CSVファイルの生成
                ITownPageService.Instance.CreateShopCsv(ITownPageService.Instance.SearchShops(searchCondition), file_path, searchCondition, Properties.Settings.Default.CsvFileEncoding);
                // Only the folder of the chosen file is stored and later offered for opening. For
                // example, C:\out\list.csv stores C:\out.
                var dir_path = System.IO.Path.GetDirectoryName(file_path);
                //ダウンロード先フォルダの保存
                Properties.Settings.Default.CsvDownloadDir = dir_path;
                if (MessageBox.Show(Resources.MSG_FINISH_CSV_CONFIRT_OPEN_DIR,win_title, //CSVファイルの作成が完了しました。*出力フォルダを開きますか。*CSVのダウンロード
                        MessageBoxButton.YesNo, MessageBoxImage.Question)
                        == MessageBoxResult.Yes)
                {
                    // Process.Start with a folder path opens it through the shell.
                    Process.Start(dir_path);
                }
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand OnCopyShops { get; private set; }
        public void CopyShops()
        {
            //非ライセンス認証状態かチェック
            var is_not_license = ShikalogService.Instance.IsNotLicensed();
            //非ライセンス状態の最大出力数の取得
            var max_out_count = Settings.Default.UnLicensedLimitCsvOutputCount;

            //クリップボードにセットするデータ
            bool add_licensed_message = false;
            var sb = new StringBuilder();
            //件数カウント用
            var num = 0;
            //選択された店舗リスト分繰り返し
            foreach (var shop in SelectedShops)
            {
                // num counts the shop being considered before the limit check. Example: with a
                // limit of 3 and 5 shops selected while unlicensed, shops 1 to 3 are copied, the
                // fourth sets the flag and ends the loop, and the fifth is never looked at.
                num++;
                //非ライセンス認証状態で出力件数上限を超えた場合
                if (is_not_license && num > max_out_count)
                {
                    add_licensed_message = true;
                    break;
                }
                // Each shop becomes one line: its ToTsvString text followed by
                // Environment.NewLine.
                sb.Append(shop.ToTsvString());
                sb.Append(Environment.NewLine);
            }
            //超過メッセージ追加
            if (add_licensed_message)
            {
                // The limit notice becomes the last line of the clipboard text. It reads the same
                // setting as max_out_count.
                var msg = string.Format(
                    Resources.MSG_ERR_UNLICENSE_CSV_OUT_LIMIT_OVER,
                    Properties.Settings.Default.UnLicensedLimitCsvOutputCount);
                sb.Append(msg);
                sb.Append(Environment.NewLine);
            }
            // Clipboard.SetText replaces the whole clipboard contents with this text.
            Clipboard.SetText(sb.ToString());
            // The reported count is SelectedShops.Count, the number selected, not num.
            this.ActionReultStatus = string.Format(Resources.MSG_COPIED_ITEMS, SelectedShops.Count, Resources.TITLE_SHOP);
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<string> OnSearchShopWeb { get; private set; }
        /// <summary>
        /// WEB検索
        /// </summary>
        /// <param name="field"></param>
        public void SearchShopWeb(string field)
        {
            //一個も選択されていない場合
            if (SelectedShops.Count < 1) return;

            //とりあえず先頭データのみ
            var shop = SelectedShops[0];
            string query_string = null;
            //nullチェック済のため、小文字化可能
            field = field?.ToLower();
            if ("name" == field)
            {
                query_string = shop.Name;
            }
            if ("address" == field)
            {
                query_string = shop.Address;
            }
            if ("tel" == field)
            {
                // For "tel", the query is the phone number followed by " FAX".
                query_string = (shop.Tel + " FAX");
            }
            if (query_string != null)
            {
                // SearchUrl is a format string whose {0} receives the escaped query; for example,
                // "abc def" becomes "abc%20def". Process.Start then opens the result through the
                // shell.
                Process.Start(string.Format(Properties.Settings.Default.SearchUrl, Uri.EscapeDataString(query_string)));
            }
        }

        /// <summary>
        /// Shop count shown in the status area.
        /// </summary>
        private int _ShopsCount;
        public int ShopsCount
        {
            get { return _ShopsCount; }
            set
            {
                _ShopsCount = value;
                this.RaisePropertyChanged("ShopsCount");
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<string> OnFilterShops { get; private set; }
        /// <summary>
        /// 店舗の絞込み
        /// </summary>
        /// <param name="keyword">キーワード</param>
        public void FilterShops(string keyword)
        {
            // The filter attaches to the default view of the current Shops instance. After
            // SearchShops replaces that instance, it must be set again to apply to the new
            // results.
            var collectionView = CollectionViewSource.GetDefaultView(this.Shops);
            //絞込み
            collectionView.Filter = (item) =>
            {
                Shop shop = item as Shop;
                // A shop passes when any one of name, address, phone or fax contains the keyword.
                // A null field gives null >= 0, which is false, so it only fails that one test.
                // Example: keyword "03" keeps a shop whose Tel is "03-1234-5678" even when its
                // name does not match.
                return (shop.Name?.IndexOf(keyword) >= 0 ||
                shop.Address?.IndexOf(keyword) >= 0 ||
                shop.Tel?.IndexOf(keyword) >= 0 ||
                shop.Fax?.IndexOf(keyword) >= 0);
            };
        }
        /// <summary>
        /// コマンドのバインド
        /// </summary>
        private void BindCommands()
        {
            //リスト取得系
            OnLoadGenres = new RelayCommand(()=> LoadGenres(),()=>true);
            // Every can-execute predicate in this method returns true except the one for
            // OnCsvDownloadShops, so only that command can disable its controls.
            OnCreateGenres = new RelayCommand(CreateGenres,()=>true);
            OnLoadAreas = new RelayCommand(LoadAreas, ()=>true);
            OnCreateAreas = new RelayCommand(CreateAreas,()=>true);

            //絞込み＆クリア
            OnFilterGenres = new RelayCommand<string>(FilterGenres,(string paremter)=>true);
            OnFilterAreas = new RelayCommand<string>(FilterAreas,(string paremter)=>true);
            OnCrearSelectionGenres = new RelayCommand(ClearSelectionGenres, () => true);
            OnCrearSelectionAreas = new RelayCommand(ClearSelectionAreas, () => true);

            OnShowAreaCategoryChooseDialog = new RelayCommand(ShowAreaCategoryChooseDialog, () => true);

            OnFilterSearchConditions = new RelayCommand<string>(FilterSearchConditions, (string paremter) => true);
            OnFilterShops = new RelayCommand<string>(FilterShops, (string paremter) => true);

            //ウィンドウ表示系（Modal）
            OnShowSearchDialog = new RelayCommand(ShowSearchDialog,()=>true);
            OnSearchShops = new RelayCommand<SearchCondition>(SearchShops, (SearchCondition parameter) => true);
            OnShowUpdateExtensionDialog = new RelayCommand<SearchCondition>(ShowUpdateExtensionDialog, (SearchCondition parameter) => true);
            OnDeleteSearchCondition = new RelayCommand<SearchCondition>(DeleteSearchCondition, (SearchCondition parameter) => true);
            OnShowOptionDialog = new RelayCommand(ShowOptionDialog,()=>true);
            OnShowVersionDialog = new RelayCommand(ShowVersionDialog, () => true);
            // This predicate is evaluated again whenever the SelectedSearchCondtion setter raises
            // CanExecuteChanged.
            OnCsvDownloadShops = new RelayCommand<SearchCondition>(CsvDownloadShops,
                (SearchCondition parameter) => (parameter != null));
            OnCsvDownloadShopsFromSearchCondtion = new RelayCommand<SearchCondition>(CsvDownloadShops, (SearchCondition parameter) => true);

            OnCopyShops = new RelayCommand(CopyShops, ()=> true);
            OnSearchShopWeb = new RelayCommand<string>(SearchShopWeb, (string parameter) => true);

            //ウィンドウ初期化
            OnWindowLoaded = new RelayCommand(() => CheckInitial());
        }
        /// <summary>
        /// 選択された検索条件
        /// </summary>
        private SearchCondition _SelectedSearchCondtion;
        /// <summary>
        /// 選択された検索条件
        /// </summary>
        public SearchCondition SelectedSearchCondtion
        {
            get { return _SelectedSearchCondtion; }
            set
            {
                _SelectedSearchCondtion = value;
                this.RaisePropertyChanged("SelectedSearchCondtion");//ビューに再描画指示を送る
                // RaiseCanExecuteChanged makes bound controls query OnCsvDownloadShops again. Its
                // button then enables once a condition is set and disables when it becomes null;
                // ?. skips the call while the command is still null.
                OnCsvDownloadShops?.RaiseCanExecuteChanged(); //ボタンのEnabledをバインディング
            }
        }
        #endregion

    }
}
