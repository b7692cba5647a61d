/*
 * Maps rows of the SearchConditionDetail table. Each row is keyed by three columns in order 1 to
 * 3: SearchConditionId, DetailType and DetailId. As a result, one condition can hold several
 * details per type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Shikalog.Model
{
    /// <summary>
    /// 検索詳細テーブルモデル
    /// </summary>
    [Table("SearchConditionDetail")]
    public  class SearchConditionDetail 
    {
        /// <summary>
        /// These are the two DetailType values defined here, one for genres and one for areas.
        /// </summary>
        public const string DETAIL_TYPE_GENRE = "Genre";
        public const string DETAIL_TYPE_AREA = "Area";

        [Key]
        [Column(Order = 1)]
        public string SearchConditionId { get; set; }

        [Key]
        [Column(Order = 2)]
        public string DetailType { get; set; }

        [Key]
        [Column(Order = 3)]
        public string DetailId { get; set; }

        public string DetailName { get; set; }

        public string Updated { get; set; }
    }
}
