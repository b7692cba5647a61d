/*
 * Shows hover help in the options dialog. Each MouseEnter handler writes one resource message into
 * lblExplain through Explain, and its matching MouseLeave handler blanks it through ClearExplain.
 * A label and its input control (slider, check box or combo box) show the same message, so moving
 * the pointer between them keeps the same explanation. OK and Cancel only set DialogResult.
 */
namespace Shikalog.View
{
    using Shikalog.Properties;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// OptionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionDialog : Window
    {
        public OptionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explain and ClearExplain are the only places that write lblExplain, so a change to how
        /// help text is shown belongs here.
        /// </summary>
        private void Explain(string msg)
        {
            this.lblExplain.Text = msg;
        }

        /// <summary>
        /// Uses an empty string rather than null, so the text block shows nothing between hovers.
        /// </summary>
        private void ClearExplain()
        {
            this.Explain("");
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then returns
        /// true.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Sets DialogResult to false, so ShowDialog returns false.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Uses the same message as sldAccessSleepMils_MouseEnter, so the text stays the same when
        /// the pointer moves from the label to the slider.
        /// </summary>
        private void lblAccessSleepMils_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_ACCESS_SLEEP_MILS);
        }

        private void lblAccessSleepMils_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        private void sldAccessSleepMils_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_ACCESS_SLEEP_MILS);
        }

        private void sldAccessSleepMils_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        private void lblUpdateExtensionDefaultUrlOmit_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_DEFAULT_URL_OMMIT);
        }

        private void lblUpdateExtensionDefaultUrlOmit_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        /// <summary>
        /// Shares MSG_EXPLAIN_DEFAULT_URL_OMMIT with lblUpdateExtensionDefaultUrlOmit, so the label
        /// and its check box give the same help.
        /// </summary>
        private void CheckBox_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_DEFAULT_URL_OMMIT);
        }

        private void CheckBox_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        /// <summary>
        /// Uses the same message as sldAreaSearchMaxLevel_MouseEnter, pairing the label with its
        /// slider.
        /// </summary>
        private void lblAreaSearchMaxLevel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_AREA_SEARCH_LEVEL);
        }

        private void lblAreaSearchMaxLevel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        private void sldAreaSearchMaxLevel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_AREA_SEARCH_LEVEL);
        }

        private void sldAreaSearchMaxLevel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        /// <summary>
        /// Only the check box has a handler for this message.
        /// </summary>
        private void chkIsAreaSearchSpecifiedCities_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_AREA_SEARCH_SPECIFIED_CITIES);
        }

        private void chkIsAreaSearchSpecifiedCities_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        private void chkIsDefaultGenres_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_DEFAULT_GENRE);
        }

        private void chkIsDefaultGenres_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        /// <summary>
        /// Shows the same message as cmbSearchProvider_MouseEnter, pairing this text block with the
        /// combo box.
        /// </summary>
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_SEARCH_PROVIDER);
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }

        private void cmbSearchProvider_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Explain(Properties.Resources.MSG_EXPLAIN_SEARCH_PROVIDER);
        }

        private void cmbSearchProvider_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ClearExplain();
        }
    }
}
