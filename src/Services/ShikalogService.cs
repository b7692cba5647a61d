/*
 * Checks the stored licence by matching the saved key against a key derived from the saved user
 * id. It also looks up a fax number for a phone number: it blocks for 200 ms, queries the
 * configured URL through one reused HttpClient, and returns the decrypted second comma-separated
 * field.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Shikalog.Properties;
using Shikalog.Common;
using System.Net.Http;

namespace Shikalog.Services
{
    public class ShikalogService
    {
        private const string ExtensionSecretKey = "<EXTENSION_SECRET_KEY>";

        // 問い合わせごとに作らず、接続を使い回す
        private static readonly HttpClient DentalHttpClient = new HttpClient();

        public static ShikalogService Instance { get; set; } = new ShikalogService();

        public bool IsLicensed()
        {
            return Licence.Default.LicenceKey == TextUtil.GetKey(Licence.Default.UserId);
        }

        public bool IsNotLicensed()
        {
            return !IsLicensed();
        }

        public async Task<string> SearchDentalFax(string tel)
        {
            // 短時間にアクセスしすぎるとアクセス拒否されるのでウェイト。
            Thread.Sleep(200);  //200ms

            // For example, "03-1234-5678" becomes "0312345678", which fills the {0} slot of the
            // URL.
            var numTel = Regex.Replace(tel, @"[^0-9]", "");
            var url = string.Format(Settings.Default.DentalExtensionServiceUrl, numTel);
            var fax = "";
            try
            {
                var result = await DentalHttpClient.GetStringAsync(url);
                var ret = result.Split(',');
                if (ret.Count() > 1)
                {
                    fax = TextUtil.DecryptString(ret[1], ExtensionSecretKey);
                }
            }
            catch (System.Net.WebException)
            {
                // Network failures and non-success responses give an empty fax, while other
                // exceptions propagate.
                fax = "";
            }
            catch (HttpRequestException)
            {
                fax = "";
            }
            return fax;
        }
    }
}
