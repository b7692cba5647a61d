/*
 * Static helpers shared by the application: user folders, timestamps, CSV or TSV fields, a key
 * derived from a mail address, decoding of a few HTML entities, and password-based string
 * encryption. The only state is one shared SHA-1 instance. GetKey builds on GetHash. EncryptString
 * and DecryptString both get their key and IV from GenerateKeyFromPassword, so a string decrypts
 * only with the password it was encrypted with.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Shikalog.Common.Model;
using Shikalog.Model;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Security.Cryptography;

namespace Shikalog.Common
{
    public class ShikalogShare
    {
        /// <summary>
        /// PASS文字列
        /// </summary>
        public const string SHIKALOG_PASS = "PASSWORD_PLACEHOLDER";
    }

    /// <summary>
    /// アプリケーション用ユーティリティ
    /// </summary>
    public class AppUtil
    {

        /// <summary>
        /// アプリ隠しディレクトリ取得
        /// </summary>
        /// <returns>アプリディレクトリパス</returns>
        public static String GetAppHiddenDirectoryPath()
        {
            // Joins the user profile path and a dot-named folder with a backslash.
            return string.Format("{0}\\{1}", AppUtil.GetUserDirectoryPath(), ".Shikalog");
        }

        /// <summary>
        /// ユーザディレクトリ取得
        /// </summary>
        /// <returns>ユーザディレクトリパス</returns>
        public static String GetUserDirectoryPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
        }

        /// <summary>
        /// マイドキュメントパス取得
        /// </summary>
        /// <returns>マイドキュメントパス</returns>
        public static String GetMyDocumentsPath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }
    }

    /// <summary>
    /// 時間データユーティリティ
    /// </summary>
    public class TimeUtil
    {
        /// <summary>
        /// 現在時刻文字列取得
        /// </summary>
        /// <returns>日時文字列</returns>
        public static String NowString(bool isLongString = false)
        {
            if (isLongString)
            {
                var now = DateTime.Now.ToLocalTime();
                // Both parts follow the current culture, so the text depends on the system locale.
                return String.Format("{0} {1}", now.ToLongDateString(), now.ToShortTimeString());
            }
            else
            {
                // デフォルトは"0000/00/00 00:00:00"の形式で
                return String.Format("{0}", DateTime.Now.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"));
            }
        }
    }

    /// <summary>
    /// テキストユーティリティ
    /// </summary>
    public class TextUtil
    {

        /// <summary>
        /// パス区切り文字の削除
        /// </summary>
        /// <param name="path">対象のパス文字列</param>
        /// <returns>先頭と最後尾のパス区切り文字は削除された文字列</returns>
        public static string RemovePathSep(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }
            // Removes at most one slash at each end: "/a/b/" becomes "a/b", while "//a" becomes
            // "/a". Null or blank input comes back unchanged.
            return Regex.Replace(path, @"(^/|/$)", "");
        }

        /// <summary>
        /// パス区切り先頭文字の削除
        /// </summary>
        /// <param name="path">対象のパス文字列</param>
        /// <returns>先頭のパス区切り文字は削除された文字列</returns>
        public static string RemoveStartPathSep(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }
            return Regex.Replace(path, @"^/", "");
        }

        /// <summary>
        /// フィールドをCSV前方用DataField文字列として取得する
        /// </summary>
        /// <param name="field">field文字列</param>
        /// <returns>データのフィールド文字列</returns>
        public static string CsvField(string field, bool isFirstField = false)
        {
            return DataField(field, DataFieldType.Csv, isFirstField);
        }

        /// <summary>
        /// フィールドをデータタイプ指定フィールドとして取得する
        /// </summary>
        /// <param name="field">field文字列</param>
        /// <returns>データのフィールド文字列</returns>
        public static string DataField(string field, DataFieldType type, bool isFirstField = false)
        {
            string ret = field;

            switch (type)
            {
                case DataFieldType.Csv:
                    // Inner quotes are doubled and the value is wrapped, so a"b becomes ,"a""b"
                    // when it is not the first field. A null field throws here.
                    ret = ret.Replace("\"", "\"\"");
                    ret = (isFirstField ? "" : ",") + String.Format("\"{0}\"", ret);
                    break;
                case DataFieldType.Tsv:
                    // TSV output is the raw field with a leading tab unless it is the first field.
                    ret = (isFirstField ? "" : "\t") + field;
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// リライトキー生成
        /// </summary>
        /// <param name="mailaddr">メールアドレス文字列</param>
        /// <returns>文字列の長さに応じたキーを生成する</returns>
        public static string GetKey(string mailaddr)
        {
            mailaddr = mailaddr.Trim();
            // isEven is true when the trimmed length is odd. It selects which hex letters are
            // lower-cased below.
            var isEven = mailaddr.Length % 2 == 1;
            // After the dashes are removed, the hash is 40 uppercase hex digits, which are then
            // read from last to first.
            var hash = GetHash(mailaddr + "Shikalog").Replace("-", "");
            StringBuilder key = new StringBuilder();
            int keyLength = 1;
            foreach (char c in hash.Reverse().ToArray())
            {
                string ch = Convert.ToString(c);
                if (isEven)
                {
                    // The test uses the character code. Digits are unaffected by ToLower, while
                    // among A–F the odd codes are A, C and E and the even ones are B, D and F.
                    if(c % 2 == 1)
                    {
                        ch = ch.ToLower();
                    }
                }
                else
                {
                    if(c % 2 == 0)
                    {
                        ch = ch.ToLower();
                    }
                }
                key.Append(ch);
                keyLength++;
                // After the nth character keyLength is n+1. A dash therefore follows characters 4,
                // 8 and 12, and the loop stops after the 16th, giving XXXX-XXXX-XXXX-XXXX.
                if (keyLength > 16)
                {
                    break;
                }
                if((keyLength - 1) % 4 == 0)
                {
                    key.Append("-");
                }
            }
            return key.ToString();
        }

        /// <summary>
        /// ハッシュ
        /// </summary>
        private static SHA1 sha1 = new SHA1CryptoServiceProvider();

        /// <summary>
        /// ハッシュコード取得
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetHash(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // BitConverter writes uppercase hex pairs joined by dashes, so 20 hash bytes become 59
            // characters.
            return BitConverter.ToString(sha1.ComputeHash(bytes));
        }

        /// <summary>
        /// HTML特殊文字をデコードする
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string HtmlSpecialCharDecode(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // &amp; is replaced last, so "&amp;lt;" decodes to "&lt;" and not to "<".
            return value.Replace("&quot;", "\"")
				.Replace("&lt;", "<")
				.Replace("&gt;", ">")
				.Replace("&nbsp;", " ")
				.Replace("&amp;", "&");
        }

        /// <summary>
        /// パスワード暗号化
        /// </summary>
        /// <param name="sourceString">平文</param>
        /// <param name="password">パスワード名</param>
        /// <returns>暗号化パスワード文字列</returns>
        public static string EncryptString(string sourceString, string password)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            byte[] keyByte;
            byte[] ivByte;
            // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so 32 key bytes and
            // 16 IV bytes are derived.
            GenerateKeyFromPassword(password, rijndaelManaged.KeySize, out keyByte, rijndaelManaged.BlockSize, out ivByte);
            rijndaelManaged.Key = keyByte;
            rijndaelManaged.IV = ivByte;

            byte[] bytes = Encoding.UTF8.GetBytes(sourceString);
            var cryptoTransform = rijndaelManaged.CreateEncryptor();
            // The whole input goes through in one call, using the default CBC mode and PKCS7
            // padding.
            byte[] byteOut = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            cryptoTransform.Dispose();

            return Convert.ToBase64String(byteOut);
        }

        /// <summary>
        /// パスワード複号
        /// </summary>
        /// <param name="sourceString">暗号化文字列</param>
        /// <param name="password">パスワード文字列（暗号化と同じもの）</param>
        /// <returns>複号された文字列</returns>
        public static string DecryptString(string sourceString, string password)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            byte[] keyByte;
            byte[] ivByte;
            GenerateKeyFromPassword(password, rijndaelManaged.KeySize, out keyByte, rijndaelManaged.BlockSize, out ivByte);
            rijndaelManaged.Key = keyByte;
            rijndaelManaged.IV = ivByte;

            // Expects the Base64 text EncryptString returns; anything else throws FormatException
            // here.
            byte[] bytes = Convert.FromBase64String(sourceString);
            var cryptoTransform = rijndaelManaged.CreateDecryptor();
            byte[] byteOut = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            cryptoTransform.Dispose();

            return Encoding.UTF8.GetString(byteOut);
        }

        /// <summary>
        /// Key,IVを作成
        /// </summary>
        /// <param name="password"></param>
        private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //saltは必ず８文字以上にしないといけない
            byte[] salt = Encoding.UTF8.GetBytes("saltは必ず8バイト以上");

            // PBKDF2 over the password and a fixed salt, so the same password always gives the
            // same key and IV.
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);

            //反復処理回数1000回（debugだと遅い）
            deriveBytes.IterationCount = 1000;

            //Key,IVを生成
            key = deriveBytes.GetBytes(keySize / 8);
            // GetBytes continues the same derived stream, so the IV is the bytes that follow the
            // key.
            iv = deriveBytes.GetBytes(blockSize / 8);

        }

    }

}
