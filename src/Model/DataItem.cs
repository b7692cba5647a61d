/*
 * Holds a single title string that is set once at construction.
 */
namespace Shikalog.Model
{
    public class DataItem
    {
        public string Title { get; private set; }

        public DataItem(string title)
        {
            Title = title;
        }
    }
}
