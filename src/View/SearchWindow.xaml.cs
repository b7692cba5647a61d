/*
 * Code-behind for a window that refuses to close while its cancel button is disabled. In that case
 * it asks the SearchViewModel in its DataContext to stop instead of closing. Minimizing the window
 * also minimizes its owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;

namespace Shikalog.View
{
    /// <summary>
    /// 検索画面用
    /// </summary>
    public partial class SearchWindow : Window
    {

        public SearchWindow()
        {
            InitializeComponent();
            Closing += SearchWindow_Closing;
            this.StateChanged += this.SearchWindow_StateChanged;
        }

        /// <summary>ウインドウクロージング</summary>
        /// <param name="sender">sender</param>
        /// <param name="e">CancelEventArgs</param>
        private void SearchWindow_Closing(object sender, CancelEventArgs e)
        {
            //検索処理実施中の場合、そのまま閉じられたくないので待ってもらう
            if (!btnCancel.IsEnabled)
            {
                // The close is refused outright and stopping is only requested, so the window
                // stays open and the user has to close it again later.
                e.Cancel = true;
                var searchViewModel = this.DataContext as ViewModel.SearchViewModel;
                // If the DataContext is not a SearchViewModel, the close is still refused but
                // nothing is asked to stop.
                if (searchViewModel != null)
                {
                    searchViewModel.StopExecution();
                }
            }
        }

        /// <summary>ウインドウのステータス変更(最小化)で親ウィンドウも最小化される。</summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void SearchWindow_StateChanged(object sender, EventArgs e)
        {
            // Only minimizing is passed on to the owner; restoring or maximizing this window
            // leaves the owner as it is.
            if (WindowState == WindowState.Minimized && Owner != null)
            {
                Owner.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// キャンセルボタンのクリック
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            //MainWindowに戻りたいけどこのままではできないので、
            //DialogResult=falseにしてここでWindowを閉じる。
            this.DialogResult = false;
            // Close raises Closing, so it passes through SearchWindow_Closing like any other
            // close.
            this.Close();
        }


    }
}
