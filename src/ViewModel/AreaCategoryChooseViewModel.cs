/*
 * Builds a two-level checkable tree for choosing areas. A single root node has one child per
 * region key of a fixed map. The checked regions are then turned into a flat list of prefecture
 * names by splitting each region's comma-separated value. The tree is built once in the
 * constructor, and GetSelectedPrefectures reads the check state from it on demand.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Shikalog.Common.Model;
using Shikalog.Services;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Shikalog.ViewModel
{
    public class AreaCategoryChooseViewModel : ViewModelBase
    {
        public ObservableCollection<AreaCategory> AreaCategories
        {
            get
            {
                return _AreaCategories;
            }
            set
            {
                _AreaCategories = value;
                RaisePropertyChanged("AreaCategories");
            }
        }

        /// <summary>
        /// Keys are the region node names and values are comma-separated prefecture names;
        /// GetSelectedPrefectures splits the values on commas.
        /// </summary>
        readonly Dictionary<string, string> AREA_CATEGORY = new Dictionary<string, string>()
        {
            { "北海道地方", "北海道" },
            { "東北地方", "青森,岩手,秋田,宮城,山形,福島" },
            { "関東地方", "茨城,栃木,群馬,埼玉,千葉,東京,神奈川" },
            { "中部地方", "山梨,長野,新潟,富山,石川,福井,静岡,愛知,岐阜" },
            { "近畿地方", "三重,滋賀,京都,大阪,兵庫,奈良,和歌山" },
            { "中国地方", "鳥取,島根,岡山,広島,山口" },
            { "四国地方", "香川,愛媛,徳島,高知" },
            { "九州地方", "福岡,佐賀,長崎,熊本,大分,宮崎,鹿児島,沖縄" },
        };

        private ObservableCollection<AreaCategory> _AreaCategories
            = new ObservableCollection<AreaCategory>();

        public AreaCategoryChooseViewModel() : base()
        {
            BuildAreaCategoriesTree();
        }

        public List<string> GetSelectedPrefectures()
        {
            List<string> selected = new List<string>();

            // Only the root's children are examined. For example, if 中国地方 and 四国地方 are reported as
            // checked, the result holds 5 + 4 = 9 names. First() relies on the constructor having
            // added the root.
            foreach (AreaCategory ac in AreaCategory.GetCheckedItems(AreaCategories.First().Children))
            {
                // Names missing from the map are skipped and add nothing.
                if (AREA_CATEGORY.ContainsKey(ac.Name))
                {
                    var prefectures = AREA_CATEGORY[ac.Name];
                    if (prefectures != null)
                    {
                        selected.AddRange(prefectures.Split(','));
                    }
                }
            }
            return selected;
        }

        private void BuildAreaCategoriesTree()
        {
            // The root is the only top-level entry; each region becomes its direct child with no
            // further levels.
            var allArea = new AreaCategory() { Name = "全国" };
            foreach (var region in AREA_CATEGORY.Keys)
            {
                var regionArea = new AreaCategory() { Name = region };

                allArea.ChildAreaCategories.Add(regionArea);
            }

            allArea.GetChildren(null);
            // The root starts expanded so the region nodes are visible at once.
            allArea.IsExpanded = true;

            AreaCategories.Add(allArea);
        }
    }

    /// <summary>
    /// エリア分類チェックダイアログ用
    /// </summary>
    public class AreaCategory : CheckableTreeItemModel<AreaCategory>
    {
        public string Name
        {
            get;
            set;
        }

        public List<AreaCategory> ChildAreaCategories { get; set; }
            = new List<AreaCategory>();

        /// <summary>
        /// Children come straight from ChildAreaCategories; the parent argument is ignored.
        /// </summary>
        public override IEnumerable<AreaCategory> GetChildren(AreaCategory parent)
        {
            return ChildAreaCategories;
        }

        /// <summary>
        /// Returns the node itself.
        /// </summary>
        public override AreaCategory GetInstance()
        {
            return this;
        }
    }
}
