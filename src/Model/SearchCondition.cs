using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shikalog.Model
{
    /// <summary>
    /// 検索条件テーブルモデル
    /// </summary>
    [Table("SearchCondition")]
    public class SearchCondition
    {
        /// <summary>
        /// 検索条件ID
        /// </summary>
        [Key]
        public string Id { get; set; }
        /// <summary>
        /// 検索条件名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 取得件数
        /// </summary>
        public int ResultCount { get; set; }
        /// <summary>
        /// 拡張情報の取得フラグ
        /// </summary>
        public int ExtensionUpdated { get; set; }
        /// <summary>
        /// 更新日
        /// </summary>
        public String Updated { get; set; }
    }
}
