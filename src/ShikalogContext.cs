namespace Shikalog
{
    using Shikalog.Common;
    using Shikalog.Model;
    using Shikalog.Properties;
    using System;
    using System.Configuration;
    using System.Data.Entity;
    using System.Data.SQLite;
    using System.IO;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Shikalogコンテキスト.
    /// </summary>
    public class ShikalogContext : DbContext
    {
        /// <summary>
        /// 機能：指定された接続文字列を使用して新しいShikalogContextを生成する.
        /// </summary>
        /// <param name="connectionString"></param>
        public ShikalogContext(string connectionString) : base(new SQLiteConnection() { ConnectionString = connectionString }, true) { }

        /// <summary>
        /// 機能：構成ファイルの接続文字列名を使用して新しいShikalogContextを生成する.
        /// </summary>
        public ShikalogContext() : base("name=ShikalogContext") { }

        /// <summary>
        /// 機能：データベースを確認・初期化して新しいインスタンスを生成する.
        /// </summary>
        /// <returns></returns>
        public static ShikalogContext NewInstance()
        {
            // Checks, and creates if needed, the database file on every call, before the context
            // opens a connection.
            return new ShikalogContext(CheckAndInitializeDatabase());
        }

        /// <summary>
        /// Checks the and initialize database.
        /// </summary>
        /// <returns></returns>
        private static String CheckAndInitializeDatabase()
        {
            // A connection string named ShikalogContext must exist in the configuration file. The
            // indexer returns null for a missing name, and the next line dereferences it.
            var connectionString = ConfigurationManager.ConnectionStrings["ShikalogContext"].ConnectionString;

            // 接続文字列中のユーザーフォルダ指定を置換
            if (connectionString.IndexOf("{USER_SHIKALOG_DIR}") >= 0)
            {
                // アプリケーションの隠しフォルダ取得
                var myShikalogDir = AppUtil.GetAppHiddenDirectoryPath();
                // フォルダがない場合, 隠しフォルダ作成
                if (!System.IO.Directory.Exists(myShikalogDir))
                {
                    // The folder must exist before the database file is created inside it. The
                    // SQLite provider creates the file but not a missing parent folder.
                    System.IO.Directory.CreateDirectory(myShikalogDir);
                }
                // 隠しフォルダのパスに置き換え
                connectionString = connectionString.Replace("{USER_SHIKALOG_DIR}", myShikalogDir);
            }

            // データベースファイルのパス抽出
            var re = new Regex(@"Data Source=(?<DB_PATH>.+?);.*");
            // ファイルがない場合は初期化
            if (!File.Exists(re.Match(connectionString).Groups["DB_PATH"].Value))
            {
                // コンテキスト生成し, 空データベース作成
                using (var context = new ShikalogContext(connectionString))
                {
                    // Runs only when the path after "Data Source=" is absent. The path is taken up
                    // to the first semicolon, so one must follow it: "Data
                    // Source=C:\db\s.db;Version=3" gives "C:\db\s.db". Opening the connection
                    // creates an empty file, and the DDL resource then builds the schema in it.
                    var ddl = Resources.DDL;
                    // This context is disposed at the end of the using block. The caller's context
                    // opens its own connection with the same string.
                    context.Database.ExecuteSqlCommand(ddl);
                }
            }

            // The string is returned with the placeholder already replaced, so every context built
            // from it points at the resolved folder.
            return connectionString;
        }

        /// <summary>
        /// Gets or sets the areas.
        /// </summary>
        /// <value>
        /// The areas.
        /// </value>
        public virtual DbSet<Area> Areas { get; set; }
        /// <summary>
        /// Gets or sets the genres.
        /// </summary>
        /// <value>
        /// The genres.
        /// </value>
        public virtual DbSet<Genre> Genres { get; set; }
        /// <summary>
        /// Gets or sets the shops.
        /// </summary>
        /// <value>
        /// The shops.
        /// </value>
        public virtual DbSet<Shop> Shops { get; set; }
        /// <summary>
        /// Gets or sets the search conditions.
        /// </summary>
        /// <value>
        /// The search conditions.
        /// </value>
        public virtual DbSet<SearchCondition> SearchConditions { get; set; }
        /// <summary>
        /// Gets or sets the search condition details.
        /// </summary>
        /// <value>
        /// The search condition details.
        /// </value>
        public virtual DbSet<SearchConditionDetail> SearchConditionDetails { get; set; }
        /// <summary>
        /// Gets or sets the search condition results.
        /// </summary>
        /// <value>
        /// The search condition results.
        /// </value>
        public virtual DbSet<SearchConditionResult> SearchConditionResults { get; set; }

    }
}
