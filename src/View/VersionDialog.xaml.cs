/*
 * Code-behind for a window that only loads its XAML content and adds no behaviour of its own.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Controls;

namespace Shikalog.View
{
    /// <summary>
    /// ウィンドウ用 (デザイナー対応)
    /// </summary>
    public partial class VersionDialog : Window
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
