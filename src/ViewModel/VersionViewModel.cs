using GalaSoft.MvvmLight;
using Shikalog.Common;
using Shikalog.Properties;
using Shikalog.Services;
using System.Reflection;
using System.Text;
using System.Windows;

namespace Shikalog.ViewModel
{
    public class VersionViewModel : ViewModelBase
    {
        private string _LicensedStatus;
        private string _UserId;
        private string _LicenceKey;

        /// <summary>
        /// ライセンス登録ボタンコマンド
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnRegist
        {
            get;
            private set;
        }

        /// <summary>
        /// ライセンス登録。入力されたユーザー名、パスコードをチェックし設定ファイルに保持する
        /// </summary>
        public void Regist()
        {
            // The comparison goes through the LicenceKey property, not the field, so the getter's
            // display transform applies whenever it is active.
            if (TextUtil.GetKey(UserId) == LicenceKey)
            {
                // 設定保存
                SaveSettings();
            }
            else
            {
                // ライセンスキー不正
                MessageBox.Show(Resources.MSG_INVALID_LICENCEKEY, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// ライセンスリセットボタンコマンド
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand OnResetLicence
        {
            get;
            private set;
        }

        /// <summary>
        /// ライセンスをリセットする
        /// </summary>
        public void ResetLicence()
        {
            if (MessageBox.Show("ライセンス情報を削除しますか?", Resources.TITLE_CONFIRM, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // Reset returns the licence settings to their defaults, Save writes them, and
                // LoadSettings refreshes the shown id, key and status.
                Properties.Licence.Default.Reset();
                Properties.Licence.Default.Save();
                LoadSettings();
                MessageBox.Show("ライセンス情報を削除しました。", Resources.TITLE_CONFIRM, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// ライセンスステータス
        /// </summary>
        public string LicensedStatus
        {
            get { return _LicensedStatus; }
            set { _LicensedStatus = value; RaisePropertyChanged("LicensedStatus"); }
        }

        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; RaisePropertyChanged("UserId"); }
        }

        public string LicenceKey
        {
            get
            {
                if (ShikalogService.Instance.IsLicensed())
                {
                    // On this path, each character for which char.IsNumber is true is replaced by
                    // its UTF-16 code plus one, mod 10, not by its digit value plus one. Example:
                    // '5' has code 53, giving 54 % 10 = 4, and '0' (48) gives 9, so each ASCII
                    // digit moves down by one; other characters pass through unchanged. A null
                    // stored key throws in ToCharArray here.
                    if (_UserId == "Vector")
                    {
                        // Vector製品版は、表示用にキーを変える
                        StringBuilder sb = new StringBuilder(); 
                        foreach (var c in _LicenceKey.ToCharArray())
                        {
                            string ss = System.Convert.ToString(c);
                            if (char.IsNumber(c))
                            {
                                ss = System.Convert.ToString((System.Convert.ToInt32(c) + 1) % 10);
                            }
                            sb.Append(ss);
                        }
                        return sb.ToString();
                    }
                }
                return _LicenceKey;
            }
            // The setter stores the value as given; only the getter applies the transform.
            set { _LicenceKey = value; RaisePropertyChanged("LicenceKey"); }
        }

        public string Version
        {
            get
            {
                // Reads the product attribute from the executing assembly; when there is none, the
                // result starts with a space before the version.
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                //AssemblyName
                string product = "";
                object[] assemblyProduct = myAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (assemblyProduct.Length > 0)
                {
                    product = ((AssemblyProductAttribute)assemblyProduct[0]).Product;
                }
                //アプリケーションバージョン
                return string.Format(@"{0} {1}", product, myAssembly.GetName().Version.ToString());
            }
        }

        public string Copyright
        {
            get
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                object[] assemblyCopyright = myAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (assemblyCopyright.Length > 0)
                {
                    //著作権表示
                    var myCopyright = assemblyCopyright[0] as AssemblyCopyrightAttribute;
                    if (myCopyright != null)
                    {
                        return string.Format(@"{0} All rights reserved.", myCopyright.Copyright);
                    }
                }

                return "";
            }
        }

        public VersionViewModel()
        {
            // Commands and settings are loaded first; design mode then overwrites the loaded
            // values with samples.
            BindCommands();

            // 設定読み込み
            LoadSettings();

            if (IsInDesignMode)
            {
                // Design時に表示されるデータ
                UserId = "User Id";
                LicenceKey = "Licence Key";
                LicensedStatus = "Licensed";
            }
        }

        private string GetLicensedStatus()
        {
            // Depends only on the service's licensed check, not on the id and key shown in this
            // view.
            if (!ShikalogService.Instance.IsLicensed())
            {
                return Resources.MSG_APP_NOT_LICENSED;
            }
            return Resources.MSG_APP_LICENSED;
        }

        /// <summary>
        /// Command設定
        /// </summary>
        private void BindCommands()
        {
            OnRegist = new GalaSoft.MvvmLight.Command.RelayCommand(() => Regist(), () => true);
            OnResetLicence = new GalaSoft.MvvmLight.Command.RelayCommand(() => ResetLicence(), () => true);
        }

        /// <summary>
        /// 設定情報読み込み
        /// </summary>
        private void LoadSettings()
        {
            UserId = Properties.Licence.Default.UserId;
            LicenceKey = Properties.Licence.Default.LicenceKey;
            LicensedStatus = GetLicensedStatus();
        }

        /// <summary>
        /// 設定情報保存
        /// </summary>
        private void SaveSettings()
        {
            // Both values are read through their properties, so the stored key is whatever the
            // LicenceKey getter returns at that moment.
            Properties.Licence.Default.UserId = UserId;
            Properties.Licence.Default.LicenceKey = LicenceKey;
            // 保存
            Properties.Licence.Default.Save();
            // Recomputed after the save so the status reflects the newly stored settings.
            LicensedStatus = GetLicensedStatus();
        }
    }
}
