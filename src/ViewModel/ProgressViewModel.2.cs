using GalaSoft.MvvmLight;
using Shikalog.Properties;
using System;
using System.Windows;
using System.Windows.Media;

namespace Shikalog.ViewModel
{
    /// <summary>
    /// Shared state for progress dialogs. The initial values of the fields enable both buttons and
    /// hide the stop button until a run begins.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; RaisePropertyChanged("Title"); }
        }

        private ImageSource _IconImageSource;
        public ImageSource IconImageSource
        {
            get { return _IconImageSource; }
            set { _IconImageSource = value; RaisePropertyChanged("IconImageSource"); }
        }

        private string _Message;
        public string Message
        {
            get { return _Message; }
            set { _Message = value; RaisePropertyChanged("Message"); }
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

        /// <summary>
        /// This stays Collapsed outside a run. Execution makes it visible and hides it again when
        /// the run ends.
        /// </summary>
        private Visibility _StopButtonVisibility = Visibility.Collapsed;
        public Visibility StopButtonVisibility
        {
            get { return _StopButtonVisibility; }
            set { _StopButtonVisibility = value; RaisePropertyChanged("StopButtonVisibility"); }
        }
        public ProgressViewModel()
        {
            // The sample values are only set in the designer, so at run time the dialog starts
            // empty until Init is called.
            if (IsInDesignMode)
            {
                // Design時に表示されるデータ
                Title = "Progress Dialog Title";
                // The design-time icon comes from the resources, whereas Init builds the icon from
                // a string path.
                IconImageSource = Resources.ic_clear_black_18dp;
                Message = $"Design Phase Message.";
                StatusMessage = $"Status Message.";
                IsOkButtonEnabled = true;
                IsCancelButtonEnabled = true;
                StopButtonVisibility= Visibility.Visible;
                CancelButtonCaption = Resources.TITLE_CANCEL;
            }
        }
    }
}
