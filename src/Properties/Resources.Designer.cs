namespace Shikalog.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Shikalog.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string DDL {
            get {
                return ResourceManager.GetString("DDL", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ic_add_circle_outline_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_add_circle_outline_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_autorenew_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_autorenew_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_clear_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_clear_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_cloud_download_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_cloud_download_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_cloud_download_black_36dp {
            get {
                object obj = ResourceManager.GetObject("ic_cloud_download_black_36dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_content_copy_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_content_copy_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_create_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_create_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_delete_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_delete_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_delete_forever_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_delete_forever_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_extension_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_extension_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_file_download_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_file_download_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_file_download_black_36dp {
            get {
                object obj = ResourceManager.GetObject("ic_file_download_black_36dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_help_outline_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_help_outline_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_home_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_home_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_library_books_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_library_books_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_local_phone_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_local_phone_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_place_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_place_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_search_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_search_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_search_black_24dp {
            get {
                object obj = ResourceManager.GetObject("ic_search_black_24dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_settings_18pt_2x {
            get {
                object obj = ResourceManager.GetObject("ic_settings_18pt_2x", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ic_settings_black_18dp {
            get {
                object obj = ResourceManager.GetObject("ic_settings_black_18dp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string Licence {
            get {
                return ResourceManager.GetString("Licence", resourceCulture);
            }
        }
        
        public static string MSG_APLY_SETTINGS {
            get {
                return ResourceManager.GetString("MSG_APLY_SETTINGS", resourceCulture);
            }
        }
        
        public static string MSG_APP_LICENSED {
            get {
                return ResourceManager.GetString("MSG_APP_LICENSED", resourceCulture);
            }
        }
        
        public static string MSG_APP_NOT_LICENSED {
            get {
                return ResourceManager.GetString("MSG_APP_NOT_LICENSED", resourceCulture);
            }
        }
        
        public static string MSG_CANCEL_BY_USER {
            get {
                return ResourceManager.GetString("MSG_CANCEL_BY_USER", resourceCulture);
            }
        }
        
        public static string MSG_CANCEL_REQUIRED {
            get {
                return ResourceManager.GetString("MSG_CANCEL_REQUIRED", resourceCulture);
            }
        }
        
        public static string MSG_CONFIRM_CANCEL_EXECUTION {
            get {
                return ResourceManager.GetString("MSG_CONFIRM_CANCEL_EXECUTION", resourceCulture);
            }
        }
        
        public static string MSG_CONFIRM_DELETE_SEARCH_CONDITION {
            get {
                return ResourceManager.GetString("MSG_CONFIRM_DELETE_SEARCH_CONDITION", resourceCulture);
            }
        }
        
        public static string MSG_COPIED_ITEMS {
            get {
                return ResourceManager.GetString("MSG_COPIED_ITEMS", resourceCulture);
            }
        }
        
        public static string MSG_CREATE_EXTENSION_INFO {
            get {
                return ResourceManager.GetString("MSG_CREATE_EXTENSION_INFO", resourceCulture);
            }
        }
        
        public static string MSG_CREATE_SEARCH_ITEMS {
            get {
                return ResourceManager.GetString("MSG_CREATE_SEARCH_ITEMS", resourceCulture);
            }
        }
        
        public static string MSG_CREATE_SEARCH_ITEMS_INITIAL {
            get {
                return ResourceManager.GetString("MSG_CREATE_SEARCH_ITEMS_INITIAL", resourceCulture);
            }
        }
        
        public static string MSG_DELETED {
            get {
                return ResourceManager.GetString("MSG_DELETED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_GENRE_AND_AREA_REQUIRED {
            get {
                return ResourceManager.GetString("MSG_ERR_GENRE_AND_AREA_REQUIRED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNLICENSE_CSV_OUT_LIMIT_OVER {
            get {
                return ResourceManager.GetString("MSG_ERR_UNLICENSE_CSV_OUT_LIMIT_OVER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNLICENSE_SEARCH_LIMIT_OVER {
            get {
                return ResourceManager.GetString("MSG_ERR_UNLICENSE_SEARCH_LIMIT_OVER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNLICENSE_SEARCHCONDITION_LIMIT_OVER {
            get {
                return ResourceManager.GetString("MSG_ERR_UNLICENSE_SEARCHCONDITION_LIMIT_OVER", resourceCulture);
            }
        }
        
        public static string MSG_EXECUTE_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_EXECUTE_COMPLETE", resourceCulture);
            }
        }
        
        public static string MSG_EXECUTE_PREPARE {
            get {
                return ResourceManager.GetString("MSG_EXECUTE_PREPARE", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_ACCESS_SLEEP_MILS {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_ACCESS_SLEEP_MILS", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_AREA_SEARCH_LEVEL {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_AREA_SEARCH_LEVEL", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_AREA_SEARCH_SPECIFIED_CITIES {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_AREA_SEARCH_SPECIFIED_CITIES", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_DEFAULT_GENRE {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_DEFAULT_GENRE", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_DEFAULT_URL_OMMIT {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_DEFAULT_URL_OMMIT", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_FILTER_ITEM {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_FILTER_ITEM", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_SEARCH_ITEM {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_SEARCH_ITEM", resourceCulture);
            }
        }
        
        public static string MSG_EXPLAIN_SEARCH_PROVIDER {
            get {
                return ResourceManager.GetString("MSG_EXPLAIN_SEARCH_PROVIDER", resourceCulture);
            }
        }
        
        public static string MSG_FINISH_CSV_CONFIRT_OPEN_DIR {
            get {
                return ResourceManager.GetString("MSG_FINISH_CSV_CONFIRT_OPEN_DIR", resourceCulture);
            }
        }
        
        public static string MSG_GET_DATA_IN_PROGRESS {
            get {
                return ResourceManager.GetString("MSG_GET_DATA_IN_PROGRESS", resourceCulture);
            }
        }
        
        public static string MSG_GET_EXTENSION_FAX {
            get {
                return ResourceManager.GetString("MSG_GET_EXTENSION_FAX", resourceCulture);
            }
        }
        
        public static string MSG_INVALID_LICENCEKEY {
            get {
                return ResourceManager.GetString("MSG_INVALID_LICENCEKEY", resourceCulture);
            }
        }
        
        public static string MSG_RESET_SETTINGS_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_RESET_SETTINGS_COMPLETE", resourceCulture);
            }
        }
        
        public static string MSG_SELECTED_ITEMS_COUNT {
            get {
                return ResourceManager.GetString("MSG_SELECTED_ITEMS_COUNT", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon Shikalog {
            get {
                object obj = ResourceManager.GetObject("Shikalog", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string STG_CSV_EXTENSION_FILTER {
            get {
                return ResourceManager.GetString("STG_CSV_EXTENSION_FILTER", resourceCulture);
            }
        }
        
        public static string TITLE_AREA {
            get {
                return ResourceManager.GetString("TITLE_AREA", resourceCulture);
            }
        }
        
        public static string TITLE_CANCEL {
            get {
                return ResourceManager.GetString("TITLE_CANCEL", resourceCulture);
            }
        }
        
        public static string TITLE_CLOSE {
            get {
                return ResourceManager.GetString("TITLE_CLOSE", resourceCulture);
            }
        }
        
        public static string TITLE_CONFIRM {
            get {
                return ResourceManager.GetString("TITLE_CONFIRM", resourceCulture);
            }
        }
        
        public static string TITLE_CSV_DOWNLOAD {
            get {
                return ResourceManager.GetString("TITLE_CSV_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string TITLE_ERR {
            get {
                return ResourceManager.GetString("TITLE_ERR", resourceCulture);
            }
        }
        
        public static string TITLE_GENRE {
            get {
                return ResourceManager.GetString("TITLE_GENRE", resourceCulture);
            }
        }
        
        public static string TITLE_SEARCH_ITEMS {
            get {
                return ResourceManager.GetString("TITLE_SEARCH_ITEMS", resourceCulture);
            }
        }
        
        public static string TITLE_SHOP {
            get {
                return ResourceManager.GetString("TITLE_SHOP", resourceCulture);
            }
        }
        
        public static string URL_SEARCH_PROVIDER_BING {
            get {
                return ResourceManager.GetString("URL_SEARCH_PROVIDER_BING", resourceCulture);
            }
        }
        
        public static string URL_SEARCH_PROVIDER_GOOGLE {
            get {
                return ResourceManager.GetString("URL_SEARCH_PROVIDER_GOOGLE", resourceCulture);
            }
        }
        
        public static string URL_SEARCH_PROVIDER_YAHOO {
            get {
                return ResourceManager.GetString("URL_SEARCH_PROVIDER_YAHOO", resourceCulture);
            }
        }
    }
}
