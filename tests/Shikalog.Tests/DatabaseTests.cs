/*
 * Checks that ShikalogContext.NewInstance creates the database file at the path
 * TestEnvironment.FreshDatabase returns, and that a second context on that file reads back what
 * the first one saved.
 */
namespace Shikalog.Tests
{
    using System.IO;
    using System.Linq;
    using Shikalog.Model;
    using Xunit;

    [Trait("Category", "Database")]
    public class DatabaseTests
    {
        [Fact]
        public void NewInstanceCreatesTheDatabaseOnceAndSharesWhatIsSaved()
        {
            var path = TestEnvironment.FreshDatabase();
            using (var context = ShikalogContext.NewInstance())
            {
                context.SearchConditions.Add(new SearchCondition { Id = "c1", Name = "歯科-千代田区", Updated = "2026/12/14 10:00:00" });
                context.SaveChanges();
            }
            // The first context's save must leave the file at that path, so the second context
            // below opens an existing database instead of a new one.
            Assert.True(File.Exists(path));

            // the DDL has no IF NOT EXISTS: running it again on the same file would throw
            using (var context = ShikalogContext.NewInstance())
            {
                Assert.Equal("歯科-千代田区", context.SearchConditions.Single().Name);
                // Only the one condition was saved, so every other table is expected to read back
                // empty rather than fail.
                Assert.Empty(context.Areas.ToList());
                Assert.Empty(context.Genres.ToList());
                Assert.Empty(context.Shops.ToList());
                Assert.Empty(context.SearchConditionDetails.ToList());
                Assert.Empty(context.SearchConditionResults.ToList());
            }
        }
    }
}
