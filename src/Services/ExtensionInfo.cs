/*
 * Holds optional extension data; assigning Fax sets HasInfo to true for any value, null included.
 */
namespace Shikalog.Services
{
    public class ExtensionInfo
    {
        private string _Fax;

        public bool HasInfo { get; private set; } = false;

        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; HasInfo = true; }
        }

    }
}
