/*
 * Drives a progress view through one run. Init sets the title, icon, message and button states and
 * creates the commands. Execution then awaits the derived class's ExecuteMain while the buttons
 * show that work is under way. The cancellation source in the shared field exists only during a
 * run, and the stop command's enabled check tests for it.
 */
using Shikalog.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Shikalog.ViewModel
{
    /// <summary>
    /// 進捗画面用ViewModel
    /// </summary>
    public abstract partial class AbstractProgressViewModel
    {
        /// <summary>
        /// 実行指示
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnExecution
        {
            get;
            private set;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public async void Execution()
        {
            // OK stays disabled after the run ends; Init turns it back on.
            IsOkButtonEnabled = false;
            IsCancelButtonEnabled = false;
            StopButtonVisibility = Visibility.Visible;

            StatusMessage = "";
            // Created before ExecuteMain so the derived work can read the source from this field.
            _CancellationTokenSource = new CancellationTokenSource();
            try
            {
                StatusMessage = Resources.MSG_EXECUTE_PREPARE;
                await ExecuteMain();
                StatusMessage = Resources.MSG_EXECUTE_COMPLETE;
            }
            catch (OperationCanceledException)
            {
                StatusMessage = Resources.MSG_CANCEL_BY_USER;
            }
            catch (Exception ex)
            {
                StatusMessage = ex.Message;
            }

            // Reached after every outcome, because both catch blocks absorb all exceptions, so the
            // stop command reports disabled again.
            _CancellationTokenSource = null;
            IsCancelButtonEnabled = true;

            StopButtonVisibility = Visibility.Collapsed;
            CancelButtonCaption = Resources.TITLE_CLOSE;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="title"></param>
        /// <param name="iconSource"></param>
        /// <param name="message"></param>
        public void Init(string title , string iconSource, string message)
        {
            // These auto-properties raise no change notification, so a view that reads the
            // commands before Init gets null.
            OnExecution = new GalaSoft.MvvmLight.Command.RelayCommand(() => Execution(), () => true);
            OnStopExecution = new GalaSoft.MvvmLight.Command.RelayCommand(() => StopExecution(), () => { return (_CancellationTokenSource != null); });

            Title = title;
            IconImageSource = GlobalSettings.CreateImageIcon(iconSource);
            Message = message;
            StatusMessage = "";
            IsOkButtonEnabled = true;
            IsCancelButtonEnabled = true;
            StopButtonVisibility = Visibility.Collapsed;
            CancelButtonCaption = Resources.TITLE_CANCEL;
        }

    }
}
