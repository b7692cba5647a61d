/*
 * Code-behind for a dialog with the same closing guard as the search window, here talking to an
 * UpdateExtensionViewModel. While the cancel button is disabled, a close attempt is refused and
 * the view model is asked to stop. Minimizing the dialog also minimizes its owner. The cancel
 * button only sets DialogResult.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Command;
using Shikalog.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Shikalog.View
{
    /// <summary>
    /// ウィンドウ用 (デザイナー対応)
    /// </summary>
    public partial class UpdateExtensionDialog : Window
    {
        public UpdateExtensionDialog()
        {
            this.InitializeComponent();
            this.Closing += this.UpdateExtensionDialog_Closing;
            this.StateChanged += this.UpdateExtensionDialog_StateChanged;
        }

        /// <summary>ウインドウクロージング</summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void UpdateExtensionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //検索処理実施中の場合、そのまま閉じられたくないので待ってもらう
            if (!btnCancel.IsEnabled)
            {
                // Refusing the close keeps the dialog open while stopping is only requested; the
                // user closes it again once the cancel button is enabled.
                e.Cancel = true;
                var updateExtensionViewModel = this.DataContext as UpdateExtensionViewModel;
                // With any other DataContext the close is still refused, but no stop is requested.
                if (updateExtensionViewModel != null)
                {
                    updateExtensionViewModel.StopExecution();
                }
            }
        }

        /// <summary>
        /// ウインドウのステータス変更(最小化)で親ウィンドウも最小化される。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void UpdateExtensionDialog_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized && this.Owner != null)
            {
                // This runs only when the window is minimized, so the owner receives Minimized
                // here.
                this.Owner.WindowState = this.WindowState;
            }
        }

        /// <summary>
        /// Empty handler.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// キャンセルボタンのクリック
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            //親ウインドウに戻りたいけどこのままではできないので、
            //DialogResult=falseにしてここでWindowを閉じる。
            this.DialogResult = false;
        }
    }
}
