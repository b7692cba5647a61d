/*
 * Keeps format-string templates for site page and search addresses, whose placeholders callers
 * fill with string.Format, plus a test for one form of shop page address.
 */
using System.Text.RegularExpressions;

namespace Shikalog.Services
{
    public class ITownPageUrl
    {
        public const string TOP_PAGE = @"http://itp.ne.jp/?rf=1";
        public const string INDEX_PAGE = @"http://itp.ne.jp/{0}"; // {0} : B or J
        public const string AREA_PAGE = @"http://itp.ne.jp/{0}/genre_dir/?nad=1&sr=1"; // {0} : B or J
        public const string SEARCH_URL = @"http://itp.ne.jp/{0}/{1}"; // {0} : B or J {1} : GenreCode + "/"
        public const string SEARCH_URL_QUERYPARAMS = @"sr=1&evdc=1&st=4&num={0:D}"; // {0} : Number

        /// <summary>
        /// Built once and shared. With no start anchor, text before the shop path still matches, as
        /// long as the address ends with the segment and slash.
        /// </summary>
        private static Regex SimpleShopUrl = new Regex(@"http://itp.ne.jp/shop/[0-9A-Z]+/$");

        public static bool IsSimpleShopUrl(string url)
        {
            return SimpleShopUrl.IsMatch(url);
        }

    }
}
