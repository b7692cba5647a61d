/*
 * Progress-dialog view model that reloads genre data, area data or both through ITownPageService,
 * as chosen by TaskType. It then refreshes the lists on MainViewModel. Init resets the dialog
 * before it is shown, and the base Execute runs ExecuteMain. Progress text from the service is
 * formatted into StatusMessage. Cancellation arrives through the token source the base class
 * created for this run.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using Shikalog.Common;
using Shikalog.Services;

using System;
using System.Threading.Tasks;

using Shikalog.Properties; //Resourceのアクセスにエラーになるのでimport必要

namespace Shikalog.ViewModel
{
    /// <summary>
    /// ジャンル・地域データ取得用プログレスダイアログです。
    /// </summary>
    public class ProgressViewModel : AbstractProgressViewModel
    {
        private TaskType _TaskType;
        public TaskType TaskType
        {
            get
            {
                return _TaskType;
            }
            set
            {
                _TaskType = value;
                RaisePropertyChanged("TaskType");
            }
        }

        /// <summary>
        /// Puts the dialog back in its pre-run state, including re-enabling the OK button that
        /// AfterExecute leaves disabled.
        /// </summary>
        public void Init(TaskType type, string message, string title, System.Drawing.Bitmap iconImageSource)
        {
            Title = title;
            TaskType = type;
            IconImageSource = iconImageSource;
            Message = message;
            StatusMessage = "";
            IsOkButtonEnabled = true;
            IsCancelButtonEnabled = true;
            StopButtonVisibility = System.Windows.Visibility.Collapsed;
            CancelButtonCaption = Resources.TITLE_CANCEL;
        }

        public override async Task ExecuteMain()
        {
            MainViewModel vm = ViewModelLocator.Instance.Main;

            //タスク種別に応じて、
            //何も登録されていないテーブル有無チェック
            bool isNeedUpdateGenre = false;
            bool isNeedUpdateArea = false;

            string title = "";
            // Genre and Area always reload their data. GenreAndArea reloads only the lists that
            // are empty, for example with 0 genres and 5 areas only genres are fetched. The title
            // stays empty in that case.
            switch (TaskType)
            {
                case TaskType.Genre:
                    isNeedUpdateGenre = true;
                    title = Resources.TITLE_GENRE;
                    break;
                case TaskType.Area:
                    isNeedUpdateArea = true;
                    title = Resources.TITLE_AREA;
                    break;
                case TaskType.GenreAndArea:
                    isNeedUpdateGenre = (vm.Genres.Count == 0);
                    isNeedUpdateArea = (vm.Areas.Count == 0);
                    break;
            }
            // Progress<string> captures the current synchronization context, so callbacks raised
            // from the service update StatusMessage on that context.
            var progress = new Progress<string>((string msg) =>
            {
                this.StatusMessage = string.Format("{0} {1} ... {2}",
                    title,
                    Properties.Resources.MSG_GET_DATA_IN_PROGRESS,
                    msg);
            });

            if (isNeedUpdateGenre)
            {
                // Existing data is removed before fetching. If UpdateGenre throws, including on
                // cancellation, LoadGenres is skipped and the exception reaches Execute, which
                // reports it.
                vm.Genres.Clear();
                ITownPageService.Instance.RemoveGenreAll();
                await ITownPageService.Instance.UpdateGenre(
                    progress, _CancellationTokenSource, -1);
                vm.LoadGenres();
            }

            if (isNeedUpdateArea)
            {
                vm.Areas.Clear();
                ITownPageService.Instance.RemoveAreaAll();
                // The same token source is passed on, so a confirmed stop also interrupts this
                // area update.
                await ITownPageService.Instance.UpdateArea(
                    progress, _CancellationTokenSource, -1);
                ViewModelLocator.Instance.Main.LoadAreas();
            }
        }

        public ProgressViewModel() : base()
        {
            // Only in the designer: fills in sample values so the dialog layout shows content.
            if (this.IsInDesignMode)
            {
                Title = "Progress Dialog Title";
                IconImageSource = Properties.Resources.ic_clear_black_18dp;
                Message = "Design Phase Message.";
                StatusMessage = "Status Message.";
                IsOkButtonEnabled = true;
                IsCancelButtonEnabled = true;
                StopButtonVisibility = System.Windows.Visibility.Visible;
                CancelButtonCaption = Resources.TITLE_CANCEL;

            }
        }
    }
}
