namespace Shikalog.View
{
    using System.Windows;

    /// <summary>
    /// AreaCategoryChooseDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AreaCategoryChooseDialog : Window
    {
        public AreaCategoryChooseDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. This throws
            // unless the window was opened with ShowDialog.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false.
            this.DialogResult = false;
        }
    }
}
