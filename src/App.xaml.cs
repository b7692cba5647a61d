/*
 * Initializes MVVM Light's dispatcher helper once, before any App instance is created.
 */
namespace Shikalog
{
    using GalaSoft.MvvmLight.Threading;
    using System.Windows;

    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {

        static App()
        {
            DispatcherHelper.Initialize();
        }
    }
}
