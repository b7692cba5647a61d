namespace Shikalog.Tests
{
    using System.IO;
    using Shikalog.Common;

    /// <summary>
    /// Settings and the database are shared by the whole process, so the tests run one at a time.
    /// </summary>
    public static class TestEnvironment
    {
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
