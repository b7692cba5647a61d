using System.Windows;

namespace Shikalog.Common
{
    /// <summary>
    /// CSVフィールドタイプ
    /// </summary>
    public enum DataFieldType
    {
        /// <summary>
        /// Chooses the separator and quoting applied by TextUtil.DataField.
        /// </summary>
        Csv,            // CSV
        Tsv             // TSV
    }

}
