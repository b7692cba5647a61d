/*
 * Backs a shop search view. Init loads the chosen genres and areas into observable lists and
 * proposes a search name, and the delete commands prune those lists. Search passes the name, both
 * lists, a progress reporter and a cancellation source to the shop service. The cancellation
 * source field links Search and StopExecution and is set only while a search is awaited. After
 * every run, whether finished, cancelled or failed, the status line shows the outcome and the
 * cancel button switches to the close caption.
 */
using GalaSoft.MvvmLight;
using Shikalog.Model;
using Shikalog.Properties;
using Shikalog.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace Shikalog.ViewModel
{
    public class SearchViewModel : ViewModelBase
    {
        /// <summary>
        /// Init clears and refills this instance rather than replacing it, so bound lists keep the
        /// same collection.
        /// </summary>
        private ObservableCollection<Genre> _SearchGenres = new ObservableCollection<Genre>();
        public ObservableCollection<Genre> SearchGenres
        {
            get { return _SearchGenres; }
            set { _SearchGenres = value; RaisePropertyChanged("SearchGenres"); }
        }

        private ObservableCollection<Area> _SearchAreas = new ObservableCollection<Area>();
        public ObservableCollection<Area> SearchAreas
        {
            get { return _SearchAreas; }
            set { _SearchAreas = value; RaisePropertyChanged("SearchAreas"); }
        }

        private string _SearchConditionName;
        public string SearchConditionName
        {
            get { return _SearchConditionName; }
            set { _SearchConditionName = value; RaisePropertyChanged("SearchConditionName"); }
        }

        private string _StatusMessage;
        public string StatusMessage
        {
            get { return _StatusMessage; }
            set { _StatusMessage = value; RaisePropertyChanged("StatusMessage"); }
        }

        private bool _IsOkButtonEnabled = true;
        public bool IsOkButtonEnabled
        {
            get { return _IsOkButtonEnabled; }
            set { _IsOkButtonEnabled = value; RaisePropertyChanged("IsOkButtonEnabled"); }
        }

        private bool _IsCancelButtonEnabled = true;
        public bool IsCancelButtonEnabled
        {
            get { return _IsCancelButtonEnabled; }
            set { _IsCancelButtonEnabled = value; RaisePropertyChanged("IsCancelButtonEnabled"); }
        }

        private string _CancelButtonCaption;
        public string CancelButtonCaption
        {
            get { return _CancelButtonCaption; }
            set { _CancelButtonCaption = value; RaisePropertyChanged("CancelButtonCaption"); }
        }

        private Visibility _StopButtonVisibility = Visibility.Collapsed;
        public Visibility StopButtonVisibility
        {
            get { return _StopButtonVisibility; }
            set { _StopButtonVisibility = value; RaisePropertyChanged("StopButtonVisibility"); }
        }

        // Command
        /// <summary>
        /// Genre削除
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<Genre> OnDeleteGenre
        {
            get;
            private set;
        }

        /// <summary>
        /// ジャンル削除
        /// </summary>
        /// <param name="genre"></param>
        public void DeleteGenre(Genre genre)
        {
            // The null check covers the setter having assigned null; removing an item that is not
            // in the list does nothing.
            SearchGenres?.Remove(genre);
        }

        /// <summary>
        /// Area削除
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<Area> OnDeleteArea
        {
            get;
            private set;
        }

        /// <summary>
        /// 地域削除
        /// </summary>
        /// <param name="area"></param>
        public void DeleteArea(Area area)
        {
            SearchAreas?.Remove(area);
        }

        /// <summary>
        /// 検索指示
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnSearch
        {
            get;
            private set;
        }

        /// <summary>
        /// 店舗検索
        /// </summary>
        public async void Search()
        {
            // OK stays disabled once a search has run; only Init in this class enables it again,
            // so a second search needs Init first.
            IsOkButtonEnabled = false;
            IsCancelButtonEnabled = false;
            StopButtonVisibility = Visibility.Visible;

            // Progress<T> captures the synchronization context when it is constructed, so when
            // Search starts on the UI thread each report runs there and can set StatusMessage
            // directly. For example, a report of "3/10" shows the shop title, the in-progress
            // text, then "... 3/10".
            var progress = new Progress<string>(
                (msg) =>
                {
                    StatusMessage = $"{Resources.TITLE_SHOP} {Resources.MSG_GET_DATA_IN_PROGRESS} ... {msg}";
                }
                );

            // Created per run; StopExecution cancels through this field.
            _CancellationTokenSource = new CancellationTokenSource();
            try
            {
                StatusMessage = Resources.MSG_EXECUTE_PREPARE;
                // The source itself is passed, not just a token, so the service receives the same
                // object that StopExecution cancels.
                await ITownPageService.Instance.SearchShops(SearchConditionName, SearchGenres, SearchAreas, progress, _CancellationTokenSource);
                StatusMessage = Resources.MSG_EXECUTE_COMPLETE;
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException also catches TaskCanceledException, so both report as
                // a user cancel rather than as an error.
                StatusMessage = Resources.MSG_CANCEL_BY_USER;
            }
            catch (Exception ex)
            {
                // Other failures show only their message and nothing is rethrown, which matters
                // because an async void method has no caller to receive an exception.
                StatusMessage = ex.Message;
            }
            // The saved search list is reloaded whether the run completed, was cancelled or
            // failed, so a partly saved search can still appear in the main window.
            ViewModelLocator.Instance.Main?.LoadSearchConditions();

            // With the field null, a later StopExecution skips the confirmation and the cancel
            // call.
            _CancellationTokenSource = null;
            IsCancelButtonEnabled = true;

            StopButtonVisibility = Visibility.Collapsed;
            CancelButtonCaption = Resources.TITLE_CLOSE;
        }

        /// <summary>
        /// 実行停止指示
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnStopExecution
        {
            get;
            private set;
        }

        /// <summary>
        /// Non-null only while Search awaits the service.
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource;

        /// <summary>
        /// 実行停止
        /// </summary>
        public void StopExecution()
        {
            // The stop command's can-execute check is always true, so this can run with no search
            // in progress; then only the caption changes.
            if (_CancellationTokenSource != null)
            {
                if (MessageBox.Show(Resources.MSG_CONFIRM_CANCEL_EXECUTION, Resources.TITLE_CONFIRM, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    StatusMessage = Resources.MSG_CANCEL_REQUIRED;
                    // Cancel only signals the source; Search keeps awaiting until the service call
                    // returns or throws.
                    _CancellationTokenSource.Cancel();
                }
            }
            // Set even when the user answers No or nothing is running.
            CancelButtonCaption = Resources.TITLE_CLOSE;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="genres"></param>
        /// <param name="areas"></param>
        public void Init(IEnumerable<Genre> genres, IEnumerable<Area> areas)
        {
            StatusMessage = "";
            // genres and areas are each enumerated twice, here and in MakeSearchConditionName, so
            // a lazy sequence is evaluated again to build the name.
            SearchGenres.Clear();
            foreach (var genre in genres)
            {
                SearchGenres.Add(genre);
            }
            SearchAreas.Clear();
            foreach (var area in areas)
            {
                SearchAreas.Add(area);
            }
            SearchConditionName = MakeSearchConditionName(genres, areas);

            IsOkButtonEnabled = true;
            IsCancelButtonEnabled = true;
            StopButtonVisibility = Visibility.Collapsed;
            CancelButtonCaption = Resources.TITLE_CANCEL;
        }

        /// <summary>
        /// Builds a name from at most three genre names and three area names, plus today's long
        /// date in the current culture. Example: genres A, B, C, D and area X give " A,B,C...-X
        /// (date)". The fourth genre appends "..." and ends that loop, the first genre gets a
        /// leading space and the first area gets a hyphen. With no genres the text starts with
        /// "-X"; with neither list, only " (date)" remains.
        /// </summary>
        private string MakeSearchConditionName(IEnumerable<Genre> genres, IEnumerable<Area> areas)
        {
            StringBuilder builder = new StringBuilder();
            int i = 0;
            foreach (var genre in genres)
            {
                i++;
                if (i > 3)
                {
                    builder.Append($"...");
                    break;
                }
                builder.Append((i == 1 ? " " : ",") + genre.Name);
            }
            int j = 0;
            foreach (var area in areas)
            {
                j++;
                if (j > 3)
                {
                    builder.Append($"...");
                    break;
                }
                builder.Append((j == 1 ? "-" : ",") + area.Name);
            }
            // DateTime.Now is already local time, so ToLocalTime leaves it unchanged.
            builder.Append($" ({DateTime.Now.ToLocalTime().ToLongDateString()})");
            return builder.ToString();
        }

        public SearchViewModel()
        {
            // Commands are bound before the design-mode branch, so they exist in the designer too.
            BindCommands();

            if (IsInDesignMode)
            {
                // Design時に表示されるデータ

                Genre sampleGenre = new Genre() { Name = "Genre" };
                Genre sampleChildGenre = new Genre() { Name = "Genre Child" };
                sampleGenre.Children.Add(sampleChildGenre);
                SearchGenres = new ObservableCollection<Genre>();
                SearchGenres.Add(sampleGenre);

                Area sampleArea = new Area() { Name = "Area" };
                Area sampleChildArea = new Area() { Name = "Area Child" };
                sampleArea.Children.Add(sampleChildArea);
                SearchAreas = new ObservableCollection<Area>();
                SearchAreas.Add(sampleArea);
            }
        }

        /// <summary>
        /// Command設定
        /// </summary>
        private void BindCommands()
        {
            // Every can-execute check returns true, so none of these commands ever reports itself
            // disabled.
            OnDeleteGenre = new GalaSoft.MvvmLight.Command.RelayCommand<Model.Genre>((parameter) => DeleteGenre(parameter), (parameter) => true);
            OnDeleteArea = new GalaSoft.MvvmLight.Command.RelayCommand<Model.Area>((parameter) => DeleteArea(parameter), (parameter) => true);
            OnSearch = new GalaSoft.MvvmLight.Command.RelayCommand(() => Search(), () => true);
            OnStopExecution = new GalaSoft.MvvmLight.Command.RelayCommand(() => StopExecution(), () => true);
        }
    }
}
