namespace Shikalog
{
    using Shikalog.Model;
    using Shikalog.Properties;
    using Shikalog.ViewModel;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// The view model.
        /// </summary>
        private MainViewModel ViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // Reading DataContext must follow InitializeComponent, which applies the values set in
            // XAML.
            InitializeComponent();

            // The as cast gives null when DataContext is not a MainViewModel. In that case
            // ViewModel stays null and View is not assigned.
            this.ViewModel = this.DataContext as MainViewModel;
            if (this.ViewModel != null)
            {
                // Gives the view model a reference to this window.
                this.ViewModel.View = this;
            }

            // 終了時の処理を定義
            Closing += (s, e) =>
                {
                    // Tied to the main window's Closing event, so ViewModelLocator.Cleanup runs
                    // while the window is closing.
                    ViewModelLocator.Cleanup();
                };
        }

        /// <summary>
        /// Handles the Click event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The handler is attached through Hyperlink.Click, so OriginalSource is the Hyperlink.
            // Any exception is swallowed, including from a null or relative NavigateUri or a URL
            // with no registered handler, and the click then does nothing.
            try
            {
                // AbsoluteUri is valid only for an absolute URI.
                Process.Start(((Hyperlink)e.OriginalSource).NavigateUri.AbsoluteUri);
            }
            catch (Exception)
            {
                //--PASS--
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the dgrdShops control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void dgrdShops_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The format string takes the selected count as {0}. The count includes every selected
            // row, not only Shop rows.
            this.ViewModel.ShopsStatus
                = string.Format(Properties.Resources.MSG_SELECTED_ITEMS_COUNT, dgrdShops.SelectedItems.Count);
            // The list is rebuilt from scratch on each change instead of applying AddedItems and
            // RemovedItems. This keeps it equal to the grid's current selection.
            this.ViewModel.SelectedShops.Clear();
            foreach (var selecteItem in dgrdShops.SelectedItems)
            {
                // Items that are not Shop are skipped. SelectedShops can then hold fewer entries
                // than the count shown in the status.
                var shop = selecteItem as Shop;
                if (shop != null)
                {
                    this.ViewModel.SelectedShops.Add(shop);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSearchGenre control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnSearchGenre_Click(object sender, RoutedEventArgs e)
        {
            // The search buttons only move focus to the matching filter box. They apply no filter
            // themselves.
            txtGenreFilter.Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnSearchArea control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnSearchArea_Click(object sender, RoutedEventArgs e)
        {
            txtAreaFilter.Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnFilterShop control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnFilterShop_Click(object sender, RoutedEventArgs e)
        {
            txtShopFilter.Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnClearFilterShop control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnClearFilterShop_Click(object sender, RoutedEventArgs e)
        {
            // The clear buttons only empty the box. Focus stays on the button.
            txtShopFilter.Text = "";
        }

        /// <summary>
        /// Handles the Click event of the btnClearFilterSearchCondition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnClearFilterSearchCondition_Click(object sender, RoutedEventArgs e)
        {
            txtSearchConditionFilter.Text = "";
        }

        /// <summary>
        /// Handles the Click event of the btnFilterSearchCondition control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnFilterSearchCondition_Click(object sender, RoutedEventArgs e)
        {
            txtSearchConditionFilter.Focus();
        }

        /// <summary>
        /// Handles the Click event of the btnClearGenreFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnClearGenreFilter_Click(object sender, RoutedEventArgs e)
        {
            txtGenreFilter.Text = "";
        }

        /// <summary>
        /// Handles the Click event of the btnClearAreaFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnClearAreaFilter_Click(object sender, RoutedEventArgs e)
        {
            txtAreaFilter.Text = "";
        }

        /// <summary>
        /// Handles the Click event of the MailTo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void MailTo_Click(object sender, RoutedEventArgs e)
        {
            // The link target is used as the bare address and placed after the mailto prefix
            // below. There is no try block here, so exceptions from the cast, a null NavigateUri
            // or Process.Start are not caught.
            var email = ((Hyperlink)e.OriginalSource).NavigateUri.ToString();
            // An empty or whitespace-only address opens nothing.
            if (!string.IsNullOrWhiteSpace(email))
            {
                Process.Start(string.Format("mailto:{0}", email));
            }
        }

        #region イベントハンドラ

        /// <summary>
        /// Handles the MouseEnter event of the trvGenre control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void trvGenre_MouseEnter(object sender, MouseEventArgs e)
        {
            // Each MouseEnter writes a hint and the matching MouseLeave clears it. Handlers must
            // stay paired, or the last hint remains on screen. Tree views use
            // MSG_EXPLAIN_SEARCH_ITEM and filter boxes use MSG_EXPLAIN_FILTER_ITEM. Both take a
            // title as {0}.
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_SEARCH_ITEM, Properties.Resources.TITLE_GENRE);
        }

        /// <summary>
        /// Handles the MouseLeave event of the trvGenre control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void trvGenre_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reset to the empty string, so only the control under the pointer shows a hint.
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        /// <summary>
        /// Handles the MouseEnter event of the trvArea control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void trvArea_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_SEARCH_ITEM, Properties.Resources.TITLE_AREA);
        }

        /// <summary>
        /// Handles the MouseLeave event of the trvArea control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void trvArea_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        /// <summary>
        /// Handles the MouseEnter event of the txtGenreFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtGenreFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            // Filter boxes share one message and differ only in the title passed as {0}.
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_FILTER_ITEM, Properties.Resources.TITLE_GENRE);
        }

        /// <summary>
        /// Handles the MouseLeave event of the txtGenreFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtGenreFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        /// <summary>
        /// Handles the MouseEnter event of the txtAreaFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtAreaFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_FILTER_ITEM, Properties.Resources.TITLE_AREA);
        }

        /// <summary>
        /// Handles the MouseLeave event of the txtAreaFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtAreaFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        /// <summary>
        /// Handles the MouseEnter event of the txtSearchConditionFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtSearchConditionFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            // Uses TITLE_SEARCH_ITEMS as the title, not a single item title.
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_FILTER_ITEM, Properties.Resources.TITLE_SEARCH_ITEMS);
        }

        /// <summary>
        /// Handles the MouseLeave event of the txtSearchConditionFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtSearchConditionFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        /// <summary>
        /// Handles the MouseEnter event of the txtShopFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtShopFilter_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = string.Format(Properties.Resources.MSG_EXPLAIN_FILTER_ITEM, Properties.Resources.TITLE_SHOP);
        }

        /// <summary>
        /// Handles the MouseLeave event of the txtShopFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void txtShopFilter_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ViewModel.FunctionNavigateStatus
                = "";
        }

        #endregion

    }
}
