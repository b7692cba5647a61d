/*
 * Runs the extension update for one saved search through the shared progress flow. The base
 * class's Execution calls ExecuteMain, which forwards the selected search condition, a status
 * reporter and the base class's cancellation source to the service.
 */
using Shikalog.Model;
using Shikalog.Properties;
using Shikalog.Services;
using System.Threading.Tasks;
using System.Windows;

namespace Shikalog.ViewModel
{ 
    /// <summary>
    /// 拡張属性更新用ViewModel
    /// </summary>
    public class UpdateExtensionViewModel : AbstractProgressViewModel
    {
        /// <summary>
        /// Read only when ExecuteMain starts, so it must be chosen before the run begins.
        /// </summary>
        private SearchCondition _SelectedSearchCondition;
        public SearchCondition SelectedSearchCondition
        {
            get { return _SelectedSearchCondition; }
            set { _SelectedSearchCondition = value; RaisePropertyChanged("SelectedSearchCondition"); }
        }

        public UpdateExtensionViewModel()
        {
            if (IsInDesignMode)
            {
                // Design時に表示されるデータ
                Title = "Progress Dialog Title";
                IconImageSource = Resources.ic_clear_black_18dp;
                Message = $"Design Phase Message.";
                StatusMessage = $"Status Message.";
                IsOkButtonEnabled = true;
                IsCancelButtonEnabled = true;
                StopButtonVisibility = Visibility.Visible;
                CancelButtonCaption = Resources.TITLE_CANCEL;
            }
        }

        public async override Task ExecuteMain()
        {
            var progress = new System.Progress<string>(
                (msg) =>
                {
                    StatusMessage = $"{Resources.MSG_GET_DATA_IN_PROGRESS} ... {msg}";
                }
                );

            // The source is non-null here when called from Execution, which creates it first.
            // Exceptions, cancellation included, propagate to Execution's catch blocks.
            await ITownPageService.Instance.UpdateExtension(SelectedSearchCondition, progress, _CancellationTokenSource);
        }
    }
}
