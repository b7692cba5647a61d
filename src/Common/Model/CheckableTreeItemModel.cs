/*
 * Base for a lazily loaded checkbox tree whose subclasses supply children through GetChildren. An
 * inner node with no loaded children shows one dummy child, so a TreeView draws an expander.
 * Expanding the node calls LoadChildren, which replaces the dummy with real children whose Parent
 * is GetInstance(). Checking a node pushes the value down to its loaded children, then recomputes
 * each ancestor as checked, unchecked or mixed. Static helpers walk a set of roots to load,
 * filter, collect checked nodes or clear checks.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows.Data;

namespace Shikalog.Common.Model
{
    public abstract class CheckableTreeItemModel<TItem> : ObservableObject
        where TItem : CheckableTreeItemModel<TItem>, new()
    {
        /// <summary>
        /// ダミーアイテムかどうか
        /// </summary>
        private bool _IsDummy = false;

        /// <summary>
        /// ダミーアイテムかどうかを取得する
        /// </summary>
        /// <returns></returns>
        [NotMapped]
        public bool IsDummy {
            get
            {
                return _IsDummy;
            }
            set {
                _IsDummy = value;
            }
        }

        /// <summary>
        /// 子要素
        /// </summary>
        private ObservableCollection<TItem> _children = new ObservableCollection<TItem>();

        /// <summary>
        /// オブジェクト取得
        /// </summary>
        /// <returns></returns>
        public abstract TItem GetInstance();

        /// <summary>
        /// 親要素
        /// </summary>
        public TItem _Parent;

        /// <summary>
        /// 親要素
        /// </summary>
        [NotMapped]
        public TItem Parent {
            get;
            set;
        }

        /// <summary>
        /// チェック状態を表すフラグ値
        /// </summary>
        private bool? _IsChecked = false;

        /// <summary>
        /// チェック状態を取得する
        /// </summary>
        /// <returns></returns>
        [NotMapped]
        public bool? IsChecked {
            get { return _IsChecked; }
            set {
                // Children update first, and each child's setter calls CheckStateUpdate on its own
                // Parent. The mixed state is therefore recomputed once per child during the
                // cascade.
                _IsChecked = value;
                //子要素のチェックを更新
                CheckChildren(value);
                //親の状態も更新
                Parent?.CheckStateUpdate();
                //通知
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// リーフノードかどうかを取得する：１はリーフノードである
        /// </summary>
        /// <returns></returns>
        public virtual int IsLeaf { set; get; }

        /// <summary>
        /// リーフアイテムかどうか
        /// </summary>
        /// <returns>リーフノードであればtrue</returns>
        private bool IsLeafItem()
        {
            // Only the value 1 marks a leaf. Any other number makes the node expandable and
            // three-state.
            return IsLeaf == 1;
        }

        /// <summary>
        /// フラグによるツリーアイテム化を取得する
        /// </summary>
        /// <returns></returns>
        [NotMapped]
        public bool IsThreeState
        {
            get
            {
                return !IsLeafItem();
            }
        }

        /// <summary>
        /// 展開状態
        /// </summary>
        private bool _IsExpanded = false;

        /// <summary>
        /// 展開状態フラグを取得する
        /// </summary>
        /// <returns></returns>
        [NotMapped]
        public bool IsExpanded
        {
            get
            {
                return _IsExpanded;
            }
            set
            {
                // Loading runs before the flag is stored. Collapsing passes false, which
                // LoadChildren ignores, so loaded children are kept.
                LoadChildren(value);
                _IsExpanded = value;
            }
        }

        /// <summary>
        /// チェックの状態更新
        /// </summary>
        /// <param name="isChecked"></param>
        private void CheckChildren(bool? isChecked)
        {
            // Null, the mixed state, is never pushed down, so setting an inner node to null leaves
            // its children as they are.
            if (_children != null && isChecked.HasValue)
            {
                //子要素のチェックを更新する
                foreach (var child in _children)
                {
                    child.IsChecked = isChecked;
                }
            }
        }

        /// <summary>
        /// チェック状態更新
        /// </summary>
        public void CheckStateUpdate()
        {
            // Reading Children may insert the dummy, and while one is present the stored state is
            // kept. The field is written directly rather than through IsChecked, so nothing
            // cascades back down. Example: children true, true, false give null.
            if (_children != null && !Children.Any(child => child.IsDummy))
            {
                var isCheckedAll = _children.All(child => child.IsChecked == true);
                var isUnCheckAll = _children.All(child => child.IsChecked == false);
                if (isCheckedAll) {
                    _IsChecked = true;
                } else if(isUnCheckAll) {
                    _IsChecked = false;
                } else
                {
                    _IsChecked = null;
                }

                RaisePropertyChanged("IsChecked");
            }
			// The walk goes on upward even when this node was skipped, so every ancestor up to the
			// root is recomputed.
			Parent?.CheckStateUpdate();
        }

        /// <summary>
        /// 子要素読み込み
        /// </summary>
        /// <param name="isLoad"></param>
        public void LoadChildren(bool isLoad = true)
        {
            if (!isLoad)
            {
                return;
            }
            //お初かつダミー要素あり
            if (Children.Any(child => child.IsDummy))
            {
                //一旦クリア
                _children.Clear();
                //DBアイテムを取得する
                var parentItem = GetInstance();
                // GetChildren is queried only while the dummy is present. If it yields nothing,
                // the next read of Children adds a dummy again.
                foreach (var value in GetChildren(parentItem))
                {
                    value.Parent = parentItem;
                    _children.Add(value);
                }
            }
        }

        /// <summary>
        /// 子要素
        /// </summary>
        [NotMapped]
        public ObservableCollection<TItem> Children
        {
            get
            {
                // This getter has a side effect. The dummy is marked as a leaf, so the dummy never
                // gets a dummy of its own.
                if (!IsLeafItem())
                {
                    //リーフではない
                    if (_children.Count == 0)
                    {
                        //子要素があるが、要素数０であれは取得されていないのでダミーを挿入
                        var dummyChild = Create();
                        dummyChild.IsDummy = true;
                        dummyChild.IsLeaf = 1;
                        _children.Add(dummyChild);
                    }
                }
                return _children;
            }
            private set
            {
                _children = value;
            }
        }

        /// <summary>
        /// 子要素取得
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public abstract IEnumerable<TItem> GetChildren(TItem parent);

        /// <summary>
        /// 全ての子要素を展開（ロード）する
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static void LoadAllChildren(IEnumerable<TItem> items)
        {
            foreach (var item in items)
            {
                item.LoadChildren();
                // Recursion stops at leaves, whose Children never receives a dummy. As a result
                // every inner node is loaded, with one GetChildren call each.
                LoadAllChildren(item.Children);
            }
        }

        /// <summary>
        /// 要領エリア作成
        /// </summary>
        /// <returns></returns>
        private TItem Create()
        {
            return new TItem();
        }

        /// <summary>
        /// フィルタで使用されるフィールドワードを取得する
        /// </summary>
        public virtual string FilterField
        {
            get;
            set;
        }

        /// <summary>
        /// フィルタリング処理
        /// </summary>
        /// <param name="entries"></param>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static bool Filter(IEnumerable<TItem> entries, string keyword)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(entries);
            // Assigning Filter refreshes the view and runs this predicate per item. The predicate
            // filters that item's children in turn, so the whole loaded tree is filtered in one
            // pass, and the return value becomes the parent's childIsMatch.
            view.Filter = item =>
            {
                var tmpItem = item as TItem;
                if (tmpItem.IsDummy)
                {
                    return false;
                }

                // Children are filtered before the node's own test, so below a matching node only
                // matches stay visible. An unloaded node has only a hidden dummy, so it can match
                // only by its own text.
                var childIsMatch = Filter(tmpItem.Children, keyword);

                // IndexOf here is a case-sensitive, culture-sensitive substring test. An empty
                // keyword gives 0, so everything is shown.
                if(tmpItem.FilterField.IndexOf(keyword) >= 0)
                {
                    return true;
                }
                return childIsMatch;
            };
            return !view.IsEmpty;
        }

        /// <summary>
        /// チェックされているアイテムを取得する
        /// </summary>
        /// <param name="items">検索対象のアイテム</param>
        /// <returns>チェックされているアイテム（リーフ）</returns>
        public static List<TItem> GetCheckedItems(IEnumerable<TItem> items)
        {
            List<TItem> checkedItems = new List<TItem>();
            foreach(var item in items)
            {
                if (item.IsDummy)
                {
                    continue;
                }
                // A checked node is returned whole and its subtree is not searched, so a fully
                // checked inner node appears instead of its leaves. Nodes that are false or null
                // are searched further.
                if (item.IsChecked == true)
                {
                    checkedItems.Add(item);
                }
                else
                {
                    //NULLだったらさらに子要素を見る
                    checkedItems.AddRange(GetCheckedItems(item.Children));
                }
            }
            return checkedItems;
        }

        /// <summary>
        /// 全てのチェックを解除する
        /// </summary>
        /// <param name="items"></param>
        public static void ClearAllSelections(IEnumerable<TItem> items)
        {
            foreach (var item in items)
            {
                // The setter cascades, so passing only the roots clears every loaded node.
                item.IsChecked = false;
            }
        }

    }
}
