namespace Shikalog.View
{
    using Shikalog.ViewModel;
    using System.Windows;

    /// <summary>
    /// ProgressDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            InitializeComponent();
            this.Closing += ProgressDialog_Closing;
            this.StateChanged += ProgressDialog_StateChanged;
        }

        private void ProgressDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While btnCancel is disabled, closing is refused and StopExecution is requested
            // instead, so the window stays open. If DataContext is not an
            // AbstractProgressViewModel, the close is still refused and nothing is stopped.
            if (!this.btnCancel.IsEnabled)
            {
                e.Cancel = true;
                var progressViewModel = this.DataContext as AbstractProgressViewModel;
                if (progressViewModel != null)
                {
                    progressViewModel.StopExecution();
                }
            }
        }

        private void ProgressDialog_StateChanged(object sender, System.EventArgs e)
        {
            // Minimizing the dialog also minimizes its owner. This step is skipped when no Owner
            // is set.
            if (this.WindowState == WindowState.Minimized && this.Owner != null)
            {
                this.Owner.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog. It only works when the dialog was opened
            // with ShowDialog.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
