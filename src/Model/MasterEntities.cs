using GalaSoft.MvvmLight;
using Shikalog.Common;
using Shikalog.Common.Model;
using Shikalog.Model;
using Shikalog.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Net.Http;
using System.Windows;

namespace Shikalog.Model
{
	/// <summary>
	/// 条件リストの結果件数を集計するため使用するクラス
	/// </summary>
    [Table("SearchConditionResult")]
    public class SearchConditionResult
    {

        /// <summary>
        /// 検索条件ID
        /// </summary>
        [Key]
        [Column(Order = 1)]
        public string SearchConditionId { set; get; }

        /// <summary>
        /// ショップID
        /// </summary>
        [Key]
        [Column(Order = 2)]
        public string ShopId { set; get; }

        /// <summary>
        /// 更新日時
        /// </summary>
        public String Updated { set; get; }
    }


    /// <summary>
    /// entityframework用エリアモデルクラス
    /// </summary>
    [Table("Area")]
    public class Area : CheckableTreeItemModel<Area>
    {
        /// <summary>
        /// エリアID
        /// </summary>
        [Key]
        public String Id { set; get; }

        /// <summary>
        /// エリアパス
        /// </summary>
        public String Path { set; get; }

        /// <summary>
        /// 親エリアパス
        /// </summary>
        public String ParentPath { set; get; }

        /// <summary>
        /// エリアレベル（国、県、市といったレベル区分）
        /// </summary>
        public int Level { set; get; }

        /// <summary>
        /// エリア名称
        /// </summary>
        public String Name { set; get; }

        /// <summary>
        /// リーフノードかどうか：1はリーフノード
        /// </summary>
        public override int IsLeaf { set; get; }

        /// <summary>
        /// 表示順
        /// </summary>
        public int Order { set; get; }

        /// <summary>
        /// 更新日時
        /// </summary>
        public string Updated { set; get; }

        /// <summary>
        /// フィルタ対象文言取得
        /// </summary>
        public override string FilterField
        {
            // Filtering matches the display name only, so Name must not be null while a filter is
            // active.
            get { return Name; }
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns></returns>
        public override Area GetInstance()
        {
            // LoadChildren uses this result as both the GetChildren argument and each loaded
            // child's Parent, so it must be this node.
            return this;
        }

        /// <summary>
        /// 子要素取得
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override IEnumerable<Area> GetChildren(Area parent)
        {
            // This is called lazily through LoadChildren, only while the children are still the
            // dummy placeholder.
            return ITownPageService.Instance.GetAreaList(parent);
        }

        /// <summary>
        /// エリアパスを取得する
        /// </summary>
        public String FullPath
        {
            get
            {
                // A blank or whitespace parent path marks a top-level area; e.g. ParentPath "a/b"
                // with Path "c" gives "a/b/c".
                if (string.IsNullOrWhiteSpace(ParentPath))
                {
                    return Path;
                }
                else
                {
                    return string.Format("{0}/{1}", this.ParentPath, this.Path);
                }
            }
        }
    }

    /// <summary>
    /// entityframework用ジャンルモデルクラス
    /// </summary>
    [Table("Genre")]
    public class Genre : CheckableTreeItemModel<Genre>
    {
        /// <summary>
        /// ジャンルパス
        /// </summary>
        [Key]
        public String Path { set; get; }

        /// <summary>
        /// 親ジャンルパス
        /// </summary>
        public String ParentPath { set; get; }

        /// <summary>
        /// ジャンルレベル（階層区分）
        /// </summary>
        public int Level { set; get; }

        /// <summary>
        /// ジャンル名称
        /// </summary>
        public String Name { set; get; }

        /// <summary>
        /// リーフノードかどうか：1はリーフノード
        /// </summary>
        public override int IsLeaf { set; get; }

        /// <summary>
        /// 表示順
        /// </summary>
        public int Order { set; get; }

        /// <summary>
        /// 更新日時
        /// </summary>
        public string Updated { set; get; }

        /// <summary>
        /// フィルタ対象文言取得
        /// </summary>
        public override string FilterField
        {
            // Only the genre name is matched by the tree filter.
            get { return Name; }
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns></returns>
        public override Genre GetInstance()
        {
            // The same rule applies as for Area: this node becomes the parent of every loaded
            // child.
            return this;
        }

        /// <summary>
        /// 子要素取得
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override IEnumerable<Genre> GetChildren(Genre parent)
        {
            // The genre list is fetched on first expansion, while the dummy placeholder is
            // present.
            return ITownPageService.Instance.GetGenreList(parent);
        }
    }

}
