/*
 * View model for the options screen. It works on a copy of the application settings: LoadSettings
 * copies Settings.Default into bindable properties and fills a fixed list of three search
 * providers. It then selects the provider whose name matches the saved one. Edits stay in the view
 * model until Apply writes every value back and saves it. Reset restores the default settings and
 * reloads them through the same LoadSettings path, so the form shows the defaults.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Shikalog.Properties;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Shikalog.ViewModel
{
    public class OptionViewModel : ViewModelBase
    {
        private int _AccessSleepMilliSeconds;
        /// <summary>
        /// These starting values are replaced by LoadSettings before the constructor returns.
        /// </summary>
        private bool _UpdateExtensionDefaultUrlOmit = true;
        private int _AreaSearchMaxLevel = 1;
        private bool _IsAreaSearchSpecifiedCities = true;
        private string _AreaSearchSpecifiedCities = "";
        private bool _IsDefaultGenres = false;
        private string _DefaultGenres = "";
        private ObservableCollection<SearchProvider> _SearchProviders
            = new ObservableCollection<SearchProvider>();
        private SearchProvider _SelectedSearchProvider;

        //初期化
        public OptionViewModel() : base()
        {
            // Commands are created before the settings are loaded, so they exist even while the
            // properties are being filled.
            BindCommands();

            LoadSettings();
        }

        /// <summary>
        /// 設定反映コマンド
        /// </summary>
        public RelayCommand OnApply { get; private set; }

        /// <summary>
        /// 設定反映
        /// </summary>
        public void Apply()
        {
            // Values are copied without any checks; for example, a negative sleep value is stored
            // as it is.
            Settings.Default.AccessSleepMilliSeconds = AccessSleepMilliSeconds;
            Settings.Default.UpdateExtensionDefaultUrlOmit = UpdateExtensionDefaultUrlOmit;
            Settings.Default.AreaSearchMaxLevel = AreaSearchMaxLevel;
            Settings.Default.IsAreaSearchSpecifiedCities = IsAreaSearchSpecifiedCities;
            Settings.Default.AreaSearchSpecifiedCities = AreaSearchSpecifiedCities;
            Settings.Default.IsDefaultGenres = IsDefaultGenres;
            Settings.Default.DefaultGenres = DefaultGenres;
            // With no provider selected, both the provider name and the URL are stored as null.
            Settings.Default.SearchProviderName = SelectedSearchProvider?.Name;
            Settings.Default.SearchUrl = SelectedSearchProvider?.Url;
            // Save persists the values; the message box that follows only reports completion.
            Settings.Default.Save();
            MessageBox.Show(Resources.MSG_APLY_SETTINGS, Resources.TITLE_CONFIRM
                , MessageBoxButton.OK, MessageBoxImage.Information);
        }


        /// <summary>
        /// 設定リセットコマンド
        /// </summary>
        public RelayCommand OnReset { get; private set; }

        /// <summary>
        /// 設定リセット
        /// </summary>
        public void Reset()
        {
            // Settings go back to their defaults first, then LoadSettings copies them into the
            // properties so the form shows them.
            Settings.Default.Reset();
            LoadSettings();
            MessageBox.Show(Resources.MSG_RESET_SETTINGS_COMPLETE, Resources.TITLE_CONFIRM
                , MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// コマンドのバインド
        /// </summary>
        private void BindCommands()
        {
            // Both predicates always return true, so Apply and Reset are always available.
            OnApply = new RelayCommand(
                () => Apply()
                , () => true
            );

            OnReset = new RelayCommand(
                () => Reset()
                , () => true
            );
        }

        public int AccessSleepMilliSeconds
        {
            get
            {
                return _AccessSleepMilliSeconds;
            }
            set
            {
                _AccessSleepMilliSeconds = value;
                RaisePropertyChanged("AccessSleepMilliSeconds");
            }
        }
        public bool UpdateExtensionDefaultUrlOmit
        {
            get
            {
                return _UpdateExtensionDefaultUrlOmit;
            }
            set
            {
                _UpdateExtensionDefaultUrlOmit = value;
                RaisePropertyChanged("UpdateExtensionDefaultUrlOmit");
            }
        }
        public int AreaSearchMaxLevel
        {
            get
            {
                return _AreaSearchMaxLevel;
            }
            set
            {
                _AreaSearchMaxLevel = value;
                RaisePropertyChanged("AreaSearchMaxLevel");
            }
        }
        public bool IsAreaSearchSpecifiedCities
        {
            get
            {
                return _IsAreaSearchSpecifiedCities;
            }
            set
            {
                _IsAreaSearchSpecifiedCities = value;
                RaisePropertyChanged("IsAreaSearchSpecifiedCities");
            }
        }
        public string AreaSearchSpecifiedCities
        {
            get
            {
                return _AreaSearchSpecifiedCities;
            }
            set
            {
                _AreaSearchSpecifiedCities = value;
                RaisePropertyChanged("AreaSearchSpecifiedCities");
            }
        }
        public bool IsDefaultGenres
        {
            get
            {
                return _IsDefaultGenres;
            }
            set
            {
                _IsDefaultGenres = value;
                RaisePropertyChanged("IsDefaultGenres");
            }
        }
        public string DefaultGenres
        {
            get
            {
                return _DefaultGenres;
            }
            set
            {
                _DefaultGenres = value;
                RaisePropertyChanged("DefaultGenres");
            }
        }

        /// <summary>
        /// 設定の読み込み
        /// </summary>
        private void LoadSettings()
        {
            // Each property is set through its setter, so bound controls are refreshed as values
            // load.
            AccessSleepMilliSeconds = Settings.Default.AccessSleepMilliSeconds;
            UpdateExtensionDefaultUrlOmit = Settings.Default.UpdateExtensionDefaultUrlOmit;
            AreaSearchMaxLevel = Settings.Default.AreaSearchMaxLevel;
            IsAreaSearchSpecifiedCities = Settings.Default.IsAreaSearchSpecifiedCities;
            AreaSearchSpecifiedCities = Settings.Default.AreaSearchSpecifiedCities;
            IsDefaultGenres = Settings.Default.IsDefaultGenres;
            DefaultGenres = Settings.Default.DefaultGenres;

            //検索サイト設定
            _SearchProviders.Clear();
            _SearchProviders.Add(new SearchProvider()
            {
                Name = "Google", Url = Resources.URL_SEARCH_PROVIDER_GOOGLE
            });
            _SearchProviders.Add(new SearchProvider()
            {
                Name = "Bing", Url = Resources.URL_SEARCH_PROVIDER_BING
            });
            _SearchProviders.Add(new SearchProvider()
            {
                Name = "Yahoo", Url = Resources.URL_SEARCH_PROVIDER_YAHOO
            });

            //デフォルト検索プロバイダ選択
            var provider = _SearchProviders.Where(
                sp => sp.Name == Settings.Default.SearchProviderName);
            // If no name matches, SelectedSearchProvider keeps its previous value, which is null
            // on the first load.
            if (provider != null && provider.Count() > 0)
            {
                SelectedSearchProvider = provider.First();
            }

        }

        /// <summary>
        /// Replacing the whole collection raises a change notification; LoadSettings itself only
        /// clears and refills the existing one.
        /// </summary>
        public ObservableCollection<SearchProvider> SearchProviders
        {
            get
            {
                return _SearchProviders;
            }
            set
            {
                _SearchProviders = value;
                RaisePropertyChanged("SearchProviders");
            }
        }

        /// <summary>
        /// Apply reads Name and Url from this object, so whatever is selected here decides the
        /// stored search site.
        /// </summary>
        public SearchProvider SelectedSearchProvider
        {
            get
            {
                return _SelectedSearchProvider;
            }
            set
            {
                _SelectedSearchProvider = value;
                RaisePropertyChanged("SelectedSearchProvider");
            }
        }
    }

    /// <summary>
    /// 検索プロバイダー情報用
    /// </summary>
    public class SearchProvider
    {
        /// <summary>
        /// A plain data holder without change notification.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }
    }
}
