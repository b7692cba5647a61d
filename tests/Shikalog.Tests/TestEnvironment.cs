namespace Shikalog.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using ITownPageSite;
    using Shikalog.Common;
    using Shikalog.Properties;

    /// <summary>
    /// Joins the program to the site stand-in and to a fresh database. Settings and the
    /// database are shared by the whole process, so the tests run one at a time.
    /// </summary>
    public static class TestEnvironment
    {
        private static readonly Lazy<SiteServer> site = new Lazy<SiteServer>(() => new SiteServer());

        /// <summary>
        /// The shipped settings, with the stand-in as the system proxy and the dental lookup, and
        /// no wait between accesses.
        /// </summary>
        public static void UseSite()
        {
            WebRequest.DefaultWebProxy = new WebProxy(site.Value.Url);
            Settings.Default.Reload();
            Licence.Default.Reload();
            Settings.Default.AccessSleepMilliSeconds = 0;
            Settings.Default.DentalExtensionServiceUrl = site.Value.Url + "search/{0}";
        }

        /// <summary>
        /// Removes the database from the user folder (Mono reads HOME once), so that the next
        /// context creates a new one. Returns the database file's path.
        /// </summary>
        public static string FreshDatabase()
        {
            var path = Path.Combine(AppUtil.GetUserDirectoryPath(), ".Shikalog", "Shikalog.db");
            File.Delete(path);
            return path;
        }
    }
}
