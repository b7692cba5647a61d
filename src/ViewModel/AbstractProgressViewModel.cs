/*
 * Base view model for progress dialogs. It exposes bindable message, title, icon and button-state
 * properties. Execute runs the subclass's ExecuteMain between BeforeExecute and AfterExecute and
 * maps success, cancellation and failure to a message. A CancellationTokenSource that
 * BeforeExecute creates is shared with subclasses through a protected field and dropped in
 * AfterExecute. StopExecution asks the user to confirm and then signals that source, so it has
 * effect only while a run is in progress.
 */
using GalaSoft.MvvmLight.Command;
using Shikalog.Common;
using Shikalog.Common.Model;
using Shikalog.Properties;
using System;
using System.Data.Entity;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Shikalog.ViewModel
{
    public abstract partial class AbstractProgressViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                RaisePropertyChanged("Message");
            }
        }

        private string _StatusMessage;
        public string StatusMessage
        {
            get
            {
                return _StatusMessage;
            }
            set
            {
                _StatusMessage = value;
                RaisePropertyChanged("StatusMessage");
            }
        }

        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }

        private Bitmap _IconImageSource;
        public Bitmap IconImageSource
        {
            get
            {
                return _IconImageSource;
            }
            set
            {
                _IconImageSource = value;
                RaisePropertyChanged("IconImageSource");
            }
        }

        /// <summary>
        /// Starts enabled. BeforeExecute disables it, and AfterExecute does not turn it back on, so
        /// it stays disabled after a run.
        /// </summary>
        private bool _IsOkButtonEnabled = true;
        public bool IsOkButtonEnabled
        {
            get
            {
                return _IsOkButtonEnabled;
            }
            set
            {
                _IsOkButtonEnabled = value;
                RaisePropertyChanged("IsOkButtonEnabled");
            }
        }

        private bool _IsCancelButtonEnabled = true;
        public bool IsCancelButtonEnabled
        {
            get
            {
                return _IsCancelButtonEnabled;
            }
            set
            {
                _IsCancelButtonEnabled = value;
                RaisePropertyChanged("IsCancelButtonEnabled");
            }
        }

        private string _CancelButtonCaption;
        public string CancelButtonCaption
        {
            get
            {
                return _CancelButtonCaption;
            }
            set
            {
                _CancelButtonCaption = value;
                RaisePropertyChanged("CancelButtonCaption");
            }
        }

        /// <summary>
        /// Collapsed while idle; shown only between BeforeExecute and AfterExecute.
        /// </summary>
        private Visibility _StopButtonVisibility = Visibility.Collapsed;
        public Visibility StopButtonVisibility
        {
            get
            {
                return _StopButtonVisibility;
            }
            set
            {
                _StopButtonVisibility = value;
                RaisePropertyChanged("StopButtonVisibility");
            }
        }

        /// <summary>
        /// Commands are created here, so OnExecute and OnStopExecution are ready before any binding
        /// reads them.
        /// </summary>
        public AbstractProgressViewModel() : base()
        {
            BindCommands();
        }

        /// <summary>
        /// Execute awaits this. An OperationCanceledException thrown from it is reported as a
        /// cancellation by the user, and any other exception is reported by its message.
        /// </summary>
        public abstract Task ExecuteMain();

        /// <summary>
        /// Non-null only during a run. StopExecution treats null as nothing running, and subclasses
        /// read it to pass the token on.
        /// </summary>
        protected CancellationTokenSource _CancellationTokenSource;
        public RelayCommand OnStopExecution { get; private set; }

        public void StopExecution()
        {
            // When idle the source is null, so no prompt is shown and nothing happens.
            if (_CancellationTokenSource != null)
            {
                //処理実施中の場合、停止確認してもらう
                if (MessageBox.Show(Resources.MSG_CONFIRM_CANCEL_EXECUTION, Resources.TITLE_CONFIRM
                    , MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    StatusMessage = Resources.MSG_CANCEL_REQUIRED;
                    // This only signals the token. The work ends when ExecuteMain observes it and
                    // throws, and then Execute sets the cancellation message.
                    _CancellationTokenSource.Cancel();
                }
            }
        }

        public void BindCommands()
        {
            CancelButtonCaption = Resources.TITLE_CANCEL;
            // Both commands have can-execute predicates that always return true, so the bound
            // buttons are never disabled by the command itself.
            OnExecute = new RelayCommand(
                () => Execute()
                , () => true
            );

            OnStopExecution = new RelayCommand(
                () => StopExecution()
                , () => true
            );
        }

        public RelayCommand OnExecute { get; private set; }
        /// <summary>
        /// Completion, cancellation and any other error each set their own message and then reach
        /// AfterExecute.
        /// </summary>
        public async void Execute()
        {
            // Must come before ExecuteMain so that the token source exists when the subclass reads
            // it.
            BeforeExecute();
            try
            {
                await ExecuteMain();
                Message = Resources.MSG_EXECUTE_COMPLETE;
                StatusMessage = "";
            }
            catch (OperationCanceledException)
            {
                Message = Resources.MSG_CANCEL_BY_USER;
                StatusMessage = "";
            }
            catch (Exception ex)
            {
                // Any other failure shows the exception's own message text in place of a fixed
                // resource string.
                Message = ex.Message;
                StatusMessage = "";
            }
            AfterExecute();
        }

        public void BeforeExecute()
        {
            IsOkButtonEnabled = false;
            IsCancelButtonEnabled = false;
            StopButtonVisibility = Visibility.Visible;
            // A fresh source is made for each run, so a cancellation from an earlier run does not
            // carry over.
            _CancellationTokenSource = new CancellationTokenSource();
            CancelButtonCaption = Resources.TITLE_CANCEL;
            StatusMessage = Resources.MSG_EXECUTE_PREPARE;
        }

        public void AfterExecute()
        {
            // Clearing the source makes later StopExecution calls do nothing, and the cancel
            // caption switches to the close text.
            _CancellationTokenSource = null;
            StopButtonVisibility = Visibility.Collapsed;
            IsCancelButtonEnabled = true;
            CancelButtonCaption = Resources.TITLE_CLOSE;
        }
    }
}
