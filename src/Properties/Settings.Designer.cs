namespace Shikalog.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3000")]
        public int AccessSleepMilliSeconds {
            get {
                return ((int)(this["AccessSleepMilliSeconds"]));
            }
            set {
                this["AccessSleepMilliSeconds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int SleepPerAccessCounts {
            get {
                return ((int)(this["SleepPerAccessCounts"]));
            }
            set {
                this["SleepPerAccessCounts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int AreaSearchMaxLevel {
            get {
                return ((int)(this["AreaSearchMaxLevel"]));
            }
            set {
                this["AreaSearchMaxLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CsvDownloadDir {
            get {
                return ((string)(this["CsvDownloadDir"]));
            }
            set {
                this["CsvDownloadDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("shift_jis")]
        public string CsvFileEncoding {
            get {
                return ((string)(this["CsvFileEncoding"]));
            }
            set {
                this["CsvFileEncoding"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpdateExtensionDefaultUrlOmit {
            get {
                return ((bool)(this["UpdateExtensionDefaultUrlOmit"]));
            }
            set {
                this["UpdateExtensionDefaultUrlOmit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.google.co.jp/search?q={0}")]
        public string SearchUrl {
            get {
                return ((string)(this["SearchUrl"]));
            }
            set {
                this["SearchUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("札幌市,仙台市,さいたま市,千葉市,横浜市,川崎市,相模原市,新潟市,静岡市,浜松市,名古屋市,京都市,大阪市,堺市" +
            ",神戸市,岡山市,広島市,北九州市,福岡市,熊本市")]
        public string AreaSearchSpecifiedCities {
            get {
                return ((string)(this["AreaSearchSpecifiedCities"]));
            }
            set {
                this["AreaSearchSpecifiedCities"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsAreaSearchSpecifiedCities {
            get {
                return ((bool)(this["IsAreaSearchSpecifiedCities"]));
            }
            set {
                this["IsAreaSearchSpecifiedCities"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultGenres {
            get {
                return ((string)(this["DefaultGenres"]));
            }
            set {
                this["DefaultGenres"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDefaultGenres {
            get {
                return ((bool)(this["IsDefaultGenres"]));
            }
            set {
                this["IsDefaultGenres"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Google")]
        public string SearchProviderName {
            get {
                return ((string)(this["SearchProviderName"]));
            }
            set {
                this["SearchProviderName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsDentalExtensionService {
            get {
                return ((bool)(this["IsDentalExtensionService"]));
            }
            set {
                this["IsDentalExtensionService"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://faxlookup.example/search/{0}")]
        public string DentalExtensionServiceUrl {
            get {
                return ((string)(this["DentalExtensionServiceUrl"]));
            }
            set {
                this["DentalExtensionServiceUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("(歯科|デンタル)")]
        public string DentalExtensionGenrePattern {
            get {
                return ((string)(this["DentalExtensionGenrePattern"]));
            }
            set {
                this["DentalExtensionGenrePattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int UnLicensedLimitSearchConditionCount {
            get {
                return ((int)(this["UnLicensedLimitSearchConditionCount"]));
            }
            set {
                this["UnLicensedLimitSearchConditionCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int UnLicensedLimitCsvOutputCount {
            get {
                return ((int)(this["UnLicensedLimitCsvOutputCount"]));
            }
            set {
                this["UnLicensedLimitCsvOutputCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(@"NORMAL:IsDentalExtensionService=false,DefaultGenres=''    ;DENTSTYLE:IsDentalExtensionService=true,DefaultGenres='歯科';   ,VECTOR:Settings=NORMAL,LicenseSettings.UserId='Vector'")]
        public string aaReadMe {
            get {
                return ((string)(this["aaReadMe"]));
            }
            set {
                this["aaReadMe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int UnLicensedLimitSearchCount {
            get {
                return ((int)(this["UnLicensedLimitSearchCount"]));
            }
            set {
                this["UnLicensedLimitSearchCount"] = value;
            }
        }
    }
}
