/*
 * Keeps a large list scrolling in a ScrollRect while creating only enough item objects for the
 * visible area plus two spare rows (or columns), and rebinds them to other data indexes as the
 * view scrolls. SetData queues a coroutine that waits until the previous update has saved its
 * snapshot in oldDatas. It then reads the layout from the content's GridLayoutGroup, sizes the
 * content, and places items in one of two ways. On the first fill it lays items out from index 0.
 * When old data exists, items whose element is still in the current window stay or tween to their
 * new slot, other items go back to the pool, and empty slots are filled. itemDic (data index to
 * Transform), the noUseItem pool and the oldDatas snapshot are shared by every step. Scrolling is
 * disabled during an update and re-enabled once the snapshot is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
namespace Framework
{
    /// <summary>
    /// Scroll axis, taken from the ScrollRect's vertical and horizontal flags in InitParamter.
    /// </summary>
    enum ScrollViewModel
    {
        Vertical,
        Horizontal
    }
    /// <summary>
    /// Needs a ScrollRect on the same GameObject, and a GridLayoutGroup on that ScrollRect's
    /// content, because InitParamter reads both on every SetData.
    /// </summary>
    public class ScrollViewList : MonoBehaviour
    {
        /// <summary>
        /// Called each time a Transform is bound to the element at index: on first display, on
        /// reuse from the pool, after a tween, and on every recycle while scrolling. It must
        /// therefore fully redraw the item.
        /// </summary>
        public delegate void CallBack(Transform transform, object itemData, int index);

        /// <summary>
        /// Copy of the list passed to SetData, so later changes to the caller's list have no effect
        /// until the next SetData.
        /// </summary>
        private List<object> datas = new List<object>();
        /// <summary>
        /// Snapshot of datas taken when an update finishes. RecordItemPos reads oldDatas[key] for
        /// each shown key to learn which element an item was showing. While it is empty, the next
        /// SetData is treated as a first fill.
        /// </summary>
        private List<object> oldDatas = new List<object>();
        /// <summary>
        /// Key is the index in datas that the item currently shows, not a slot number. Keys must
        /// stay unique because Add is used throughout.
        /// </summary>
        private Dictionary<int, Transform> itemDic = new Dictionary<int, Transform>();
        /// <summary>
        /// Hidden items waiting for reuse; they are always taken from the front before a new clone
        /// is made.
        /// </summary>
        private List<Transform> noUseItem = new List<Transform>();//可以使用的item
        /// <summary>
        /// Template cloned by AddItem. If it sits inside content, the first fill moves it to
        /// content's parent so it is never pooled.
        /// </summary>
        public GameObject Item;
        private CallBack callback = null;
        private ScrollRect scrollRect;
        private Transform content;

        /// <summary>
        /// Spacing and padding are copied from the GridLayoutGroup because item positions are
        /// computed here by hand from these values.
        /// </summary>
        private float rowDis;
        private float colDis;
        private float leftPadding;
        private float rightPadding;
        private float topPadding;
        private float bottomPadding;

        /// <summary>
        /// Content position when the list was first filled. GetStartRow and GetStartCol measure the
        /// scroll offset from it.
        /// </summary>
        private Vector3 contentStartPos;//content的开始位置
        private Rect itemRect;
        private Rect scrollViewRect;
        private Vector2 visualScope;//可视范围
        private ScrollViewModel model;

        /// <summary>
        /// In vertical mode these count the rows that fit the view and the items per row. In
        /// horizontal mode they swap roles: colCount is the columns that fit and rowCount the items
        /// per column.
        /// </summary>
        private int rowCount;//一屏幕多少行
        private int colCount;//一行多少个
        /// <summary>
        /// Full content length along the scroll axis, set in SetContentWidthAndHeight.
        /// </summary>
        private float allLength;

        /// <summary>
        /// Gate that is false from the start of an update until RefreshDatas runs. That can be 0.1
        /// s later when items tween.
        /// </summary>
        private bool isRefreshOldData = true;//是否刷新了oldData

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="_callback">item数据回调事件</param>
        /// <param name="_data"></param>
        public void SetData(CallBack _callback, List<object> _data)
        {
            // Stops the pending coroutine so that only the most recent data waiting on the gate is
            // applied.
            if (delaySetDataIE != null)
            {
                StopCoroutine(delaySetDataIE);
            }
            delaySetDataIE = DelaySetData(_callback, _data);
            StartCoroutine(delaySetDataIE);
        }
        System.Collections.IEnumerator delaySetDataIE;

        private IEnumerator DelaySetData(CallBack _callback, List<object> _data)
        {
            // The old snapshot must be saved before items are compared against it, so a new update
            // waits out any tween still in progress.
            yield return new WaitUntil(() =>
            {
                return isRefreshOldData;
            });
            isRefreshOldData = false;
            callback = _callback;
            datas.Clear();
            for (int i = 0; i < _data.Count; i++)
            {
                datas.Add(_data[i]);
            }
            // Re-run on every SetData, so a new item count resizes the content and the view size
            // is read again.
            InitParamter();
            // First fill: every child of content is hidden and pooled, except the template, which
            // is moved out of content.
            if (oldDatas == null || oldDatas.Count <= 0)
            {
                for (int i = content.childCount - 1; i >= 0; i--)
                {
                    Transform item = content.GetChild(i);
                    if (item == Item.transform)
                    {
                        item.SetParent(content.parent);
                    }
                    else if (!noUseItem.Contains(item))
                    {
                        noUseItem.Add(item);
                    }
                    item.gameObject.SetActive(false);
                }
            }
            SetItem();
        }
        /// <summary>
        /// 初始化各个参数
        /// </summary>
        private void InitParamter()
        {
            scrollRect = GetComponent<ScrollRect>();
            content = scrollRect.content;
            GridLayoutGroup gridLayout = content.GetComponent<GridLayoutGroup>();
            rowDis = gridLayout.spacing.y;
            colDis = gridLayout.spacing.x;
            topPadding = gridLayout.padding.top;
            leftPadding = gridLayout.padding.left;
            rightPadding = gridLayout.padding.right;
            bottomPadding = gridLayout.padding.bottom;
            // Only the first fill records the baseline; later refreshes keep it even when the
            // content is scrolled.
            if (oldDatas == null || oldDatas.Count == 0)
            {
                contentStartPos = content.localPosition;
            }
            Item.SetActive(false);
            // Only the cell size is used from this rect.
            itemRect = new Rect(0, 0, gridLayout.cellSize.x, gridLayout.cellSize.y);
            //最开始item rect
            scrollViewRect = GetComponent<RectTransform>().rect;
            visualScope = new Vector2(scrollViewRect.width, scrollViewRect.height);

            // Vertical wins when both flags are set. When neither is set, model keeps its previous
            // value, which starts as Vertical.
            if (scrollRect.vertical)
            {
                model = ScrollViewModel.Vertical;
            }
            else if (scrollRect.horizontal)
            {
                model = ScrollViewModel.Horizontal;
            }
            SetRowAndColNum();
            SetContentWidthAndHeight();
        }
        private void SetRowAndColNum()
        {
            //Height + Spacing 的得一行item所占的高度
            if (model == ScrollViewModel.Vertical)
            {

                // Example: view height 600, top padding 10, cell height 100, spacing 20 gives 490
                // / 120 = 4.08, rounded up to 5, plus 1 = 6 rows. Adding 1 covers a row that is
                // partly visible at each edge.
                float height_ = scrollViewRect.height - topPadding - itemRect.height;  // 可视区域 - 上内边距 - 一个item
                float ensize_ = itemRect.height + rowDis;
                rowCount = Mathf.CeilToInt(height_ / ensize_) + 1;
                float width_ = (transform.GetComponent<RectTransform>().rect.width - leftPadding - rightPadding);
                float ensizeX_ = itemRect.width + colDis;
                // Whole columns only. Example: width 500 minus padding 10 + 10 = 480; 480 / (100 +
                // 20) = 4 columns.
                colCount = Mathf.FloorToInt(width_ / ensizeX_);
            }
            else if (model == ScrollViewModel.Horizontal)
            {
                //多算一行，如果要计算出准确的Item数量，需要知道ScrollView视图最后一行最后一个是否填满了

                float width_ = scrollViewRect.width - leftPadding - itemRect.width;
                float ensizeX_ = itemRect.width + colDis;
                // Same as the vertical case along x: columns that can be at least partly visible,
                // plus one.
                colCount = Mathf.CeilToInt(width_ / ensizeX_) + 1;
                float height_ = ((transform as RectTransform).rect.height - topPadding - bottomPadding);
                float ensizeY_ = itemRect.height + rowDis;

                // Whole items per column, rounded down.
                rowCount = Mathf.FloorToInt(height_ / ensizeY_);
            }
        }
        /// <summary>
        /// 根据Item数量计算出content的大小
        /// </summary>
        private void SetContentWidthAndHeight()
        {
            RectTransform contentTrans = content.GetComponent<RectTransform>();
            if (model == ScrollViewModel.Vertical)
            {
                //content的高度就是初始content的高度加上这需要这么多高度的content
                int rowcount_ = Mathf.CeilToInt((float)datas.Count / (float)colCount);
                // Trailing spacing is counted once too many, so it is subtracted. Example: 10
                // items in 4 columns gives 3 rows; 120 * 3 + 10 + 10 - 20 = 360.
                allLength = (itemRect.height + rowDis) * rowcount_ + topPadding + bottomPadding - rowDis;

                // Width is kept; only the scroll-axis length changes.
                contentTrans.sizeDelta = new Vector2(contentTrans.rect.width, allLength);
            }
            else if (model == ScrollViewModel.Horizontal)
            {
                int colcount_ = Mathf.CeilToInt((float)datas.Count / (float)rowCount);
                allLength = ((itemRect.width + colDis) * colcount_ + leftPadding + rightPadding) - colDis;
                contentTrans.sizeDelta = new Vector2(allLength, contentTrans.rect.height);
            }
        }
        /// <summary>
        /// 设置Item
        /// </summary>
        private void SetItem()
        {
            int maxCount = datas.Count;//列表的总数据
            int index = 0;//从哪一项开始
            // Disabling the ScrollRect and clearing its listeners keeps scroll callbacks from
            // moving items mid-rebuild. The path that completes the update turns scrolling back
            // on.
            scrollRect.enabled = false;
            // This removes every runtime listener on onValueChanged, including any added by other
            // scripts.
            scrollRect.onValueChanged.RemoveAllListeners();
            if (model == ScrollViewModel.Vertical)
            {
                VerticalModelAddItem(index, maxCount);
            }
            else if (model == ScrollViewModel.Horizontal)
            {
                HorizontalModelAddItem(index, maxCount);
            }
            if (scrollRect != null)
            {
                if (model == ScrollViewModel.Vertical)
                {
                    scrollRect.onValueChanged.AddListener(OnValueChangeVertical);
                }
                else if (model == ScrollViewModel.Horizontal)
                {
                    scrollRect.onValueChanged.AddListener(OnValueChangeHorizontal);
                }
            }
        }
        /// <summary>
        /// 垂直ScrollView
        /// </summary>
        /// <param name="index">开始的下标</param>
        /// <param name="maxCount">数据总条数</param>
        private void VerticalModelAddItem(int index, int maxCount)
        {
            // There are three outcomes. With no snapshot, it lays out from index 0. When no shown
            // item survives inside the window, it also lays out from index 0. Otherwise it keeps
            // and moves items, and the fill happens later in WaitItemMoveFinish.
            if (oldDatas != null && oldDatas.Count > 0)
            {
                Dictionary<int, Transform> noChange = RecordItemPos(out var posChange);
                if (noChange.Count == 0 && posChange.Count == 0)
                {
                    DirectDisplayVertical(index, maxCount);
                    if (scrollRect != null)
                    {
                        scrollRect.enabled = true;
                    }
                    RefreshDatas();
                }
                else
                {
                    SetItemToNewPosVertical(noChange, posChange);
                }
            }
            else
            {
                DirectDisplayVertical(index, maxCount);
                RefreshDatas();
                if (scrollRect != null)
                {
                    scrollRect.enabled = true;
                }
            }
        }
        private void DirectDisplayVertical(int index, int maxCount)
        {
            float cellWidth = (((content.transform as RectTransform).sizeDelta.x - leftPadding - rightPadding) / colCount);
            itemDic.Clear();
            // The two extra rows are a buffer beyond the view edges. The item total is at most
            // (rowCount + 2) * colCount, for example 8 * 4 = 32.
            for (int row = 0; row < rowCount + 2; row++)
            {
                for (int col = 0; col < colCount; col++)
                {
                    if (index >= maxCount)
                    {
                        break;
                    }
                    // x centres the item in an equal share of the content width. y grows downward
                    // from the content top. Example for row 2: -(2 * 120 + 50 + 10) = -300.
                    float x = cellWidth / 2 + col * cellWidth + leftPadding;
                    float y = -(row * (itemRect.height + rowDis) + itemRect.height / 2 + topPadding);
                    // Pooled items are reused first; a clone is made only when the pool is empty.
                    if (noUseItem.Count > 0)
                    {
                        Transform item = noUseItem[0];
                        noUseItem.RemoveAt(0);
                        item.gameObject.SetActive(true);
                        item.localScale = new Vector3(1, 1, 1);
                        item.localPosition = new Vector3(x, y, 1);
                        itemDic.Add(index, item);
                        callback(item, datas[index], index);
                    }
                    else
                    {
                        AddItem(index, x, y);
                    }
                    index++;
                }
                if (index >= maxCount)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Builds a new index-to-item map from the survivors. Unchanged items are rebound in place.
        /// Moved items tween for 0.1 s to the slot of their new index and are rebound. Items in
        /// neither map were already pooled by RecordItemPos and drop out of itemDic.
        /// </summary>
        private void SetItemToNewPosVertical(Dictionary<int, Transform> noChange, Dictionary<int, Transform> posChange)
        {
            float cellWidth = (((content.transform as RectTransform).sizeDelta.x - leftPadding - rightPadding) / colCount);
            Dictionary<int, Transform> newItemDic = new Dictionary<int, Transform>();
            foreach (var key in itemDic.Keys)
            {
                if (noChange.ContainsKey(key))
                {
                    newItemDic[key] = noChange[key];
                    callback(newItemDic[key], datas[key], key);
                }
                else if (posChange.ContainsKey(key))
                {
                    Transform item = posChange[key];
                    // IndexOf uses Equals and returns the first match, so equal elements map to
                    // the same index.
                    int index = datas.IndexOf(oldDatas[key]);
                    // Example with 4 columns: index 9 is row 2, column 1.
                    int row2 = index / colCount;
                    int col2 = index - row2 * colCount;
                    float x = cellWidth / 2 + col2 * cellWidth + leftPadding;
                    float y = -(row2 * (itemRect.height + rowDis) + itemRect.height / 2 + topPadding);
                    MoveToPos(item.gameObject, new Vector3(x, y, item.localPosition.z), 0.1f);
                    newItemDic[index] = item;
                    callback(item, datas[index], index);
                }
            }
            itemDic = newItemDic;
            // Slots left empty are filled only after the tween time, so new items don't appear
            // under moving ones.
            StartCoroutine(WaitItemMoveFinish(posChange));
        }
        /// <summary>
        /// Fills slots in the current window that have no item. Near the end of the data, the
        /// window becomes the last (rowCount + 2) * colCount indexes, clamped at 0. Example: 30
        /// items and a 32-item window gives 30 - 32 = -2, so indexes 0 to 29 are filled.
        /// </summary>
        private void SetNewDataShowVertical()//新数据未添加，后面填补一些item
        {
            float cellWidth = (((content.transform as RectTransform).sizeDelta.x - leftPadding - rightPadding) / colCount);
            int beginIndex = GetShowRange(out int endIndex);
            int starti = 0;
            int endi = 0;
            if (endIndex < datas.Count)
            {
                starti = beginIndex;
                endi = endIndex + 1;
            }
            else
            {
                endi = datas.Count;
                starti = endi - ((rowCount + 2) * colCount);
                starti = starti >= 0 ? starti : 0;
            }
            for (int i = starti; i < endi; i++)
            {
                if (!itemDic.ContainsKey(i))
                {
                    int row = i / colCount;
                    int col = i - row * colCount;
                    float x = cellWidth / 2 + col * cellWidth + leftPadding;
                    float y = -(row * (itemRect.height + rowDis) + itemRect.height / 2 + topPadding);
                    if (noUseItem.Count > 0)
                    {
                        Transform item = noUseItem[0];
                        noUseItem.RemoveAt(0);
                        item.gameObject.SetActive(true);
                        item.localScale = new Vector3(1, 1, 1);
                        item.localPosition = new Vector3(x, y, 1);
                        itemDic.Add(i, item);
                        callback(item, datas[i], i);
                    }
                    else
                    {
                        AddItem(i, x, y);
                    }
                }
            }
        }
        /// <summary>
        /// Recycles items while scrolling. Items at least two rows above startRow jump down by a
        /// whole window of rowCount + 2 rows. Items more than rowCount rows below startRow jump up
        /// by the same amount. A jump that would leave the data range puts the item back under its
        /// old key unmoved.
        /// </summary>
        private void OnValueChangeVertical(Vector2 vector)
        {
            int maxCount = datas.Count;
            int startRow = GetStartRow();
            // Clamped so that near the top the "up" test row <= startRow - 2 matches nothing.
            if (startRow < 1)
            {
                startRow = 1;
            }

            float visualHeight = visualScope.y / allLength;//显示比例
            //换算为世界坐标中对应的高度
            Vector3 beginPos = content.transform.InverseTransformPoint(new Vector3(0, vector.y * allLength, 0));
            Vector3 endPos = content.transform.InverseTransformPoint(new Vector3(0, vector.y * visualHeight, 0));
            List<int> up = new List<int>();
            List<int> down = new List<int>();
            foreach (var item in itemDic.Keys)
            {
                int row = item / colCount;
                if (row <= startRow - 2)
                {
                    up.Add(item);
                }
                if (row > startRow + rowCount && startRow > 0)
                {
                    down.Add(item);
                }
            }
            foreach (var item in up)
            {
                if (itemDic.TryGetValue(item, out Transform itemTrans))
                {
                    itemDic.Remove(item);
                    // (colCount * (rowCount + 2)) / colCount is exactly rowCount + 2, so
                    // beginIndex is the target row. Example: 4 columns, 6 visible rows, item 5
                    // (row 1) becomes index 37 in row 9.
                    int beginIndex = item / colCount + ((colCount * (rowCount + 2)) / colCount);
                    int index = item + (colCount * (rowCount + 2));
                    float targetY = -(beginIndex * (itemRect.height + rowDis) + itemRect.height / 2 + topPadding);
                    if (index >= maxCount)
                    {
                        itemDic.Add(item, itemTrans);
                    }
                    else
                    {
                        callback(itemTrans, datas[index], index);
                        // Only y changes, because the index shift is a multiple of colCount and so
                        // keeps the column.
                        itemTrans.localPosition = new Vector2(itemTrans.localPosition.x, targetY);
                        itemDic.Add(index, itemTrans);
                    }
                }
            }
            foreach (var item in down)
            {
                if (itemDic.TryGetValue(item, out Transform itemTrans))
                {
                    itemDic.Remove(item);
                    int beginRow = item / colCount - (colCount * (rowCount + 2)) / colCount;
                    int index = item - (colCount * (rowCount + 2));
                    float targetY = -(beginRow * (itemRect.height + rowDis) + itemRect.height / 2 + topPadding);
                    // Shifting up past index 0 means there is no earlier data, so the item keeps
                    // its key and position.
                    if (index < 0)
                    {
                        itemDic.Add(item, itemTrans);
                    }
                    else
                    {
                        callback(itemTrans, datas[index], index);
                        itemTrans.localPosition = new Vector2(itemTrans.localPosition.x, targetY);
                        itemDic.Add(index, itemTrans);
                    }
                }
            }
        }
        /// <summary>
        /// Scrolling down raises the content's local y. The offset past the top padding is divided
        /// by the row pitch and rounded up. Example: offset 245, padding 10 gives 235 / 120 = 1.96,
        /// so row 2.
        /// </summary>
        private int GetStartRow()
        {
            float height = (content.localPosition.y - contentStartPos.y - topPadding);
            height = height > 0 ? height : 0;
            return Mathf.CeilToInt(height / (itemRect.height + rowDis));
        }
        /// <summary>
        /// 水平ScrollView
        /// </summary>
        /// <param name="index">开始的下标</param>
        /// <param name="maxCount">数据总条数</param>
        private void HorizontalModelAddItem(int index, int maxCount)
        {
            // Horizontal counterpart of VerticalModelAddItem, with the same three outcomes.
            if (oldDatas != null && oldDatas.Count > 0)
            {
                Dictionary<int, Transform> noChange = RecordItemPos(out var posChange);
                if (noChange.Count == 0 && posChange.Count == 0)
                {
                    DirectDisplayHorizontal(index, maxCount);
                    if (scrollRect != null)
                    {
                        scrollRect.enabled = true;
                    }
                    RefreshDatas();
                }
                else
                {
                    SetItemToNewPosHorizontal(noChange, posChange);
                }
            }
            else
            {
                DirectDisplayHorizontal(index, maxCount);
                RefreshDatas();
                if (scrollRect != null)
                {
                    scrollRect.enabled = true;
                }
            }
        }
        private void DirectDisplayHorizontal(int index, int maxCount)
        {
            float cellHeight = (((content.transform as RectTransform).sizeDelta.y - topPadding - bottomPadding) / rowCount);
            itemDic.Clear();
            // Indexes run down a column before moving right. With 3 items per column, index 4 is
            // column 1, position 1.
            for (int col = 0; col < (colCount + 2); col++)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    if (index >= maxCount)
                    {
                        break;
                    }
                    float x = col * (itemRect.width + colDis) + itemRect.width / 2 + leftPadding;
                    // y centres the item in an equal share of the content height; x uses cell
                    // width plus spacing.
                    float y = -(cellHeight / 2 + row * cellHeight + topPadding);
                    if (noUseItem.Count > 0)
                    {
                        Transform item = noUseItem[0];
                        noUseItem.RemoveAt(0);
                        item.gameObject.SetActive(true);
                        item.localScale = new Vector3(1, 1, 1);
                        item.localPosition = new Vector3(x, y, 1);
                        itemDic.Add(index, item);
                        callback(item, datas[index], index);
                    }
                    else
                    {
                        AddItem(index, x, y);
                    }

                    index++;
                }
                if (index >= maxCount)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Horizontal counterpart of SetItemToNewPosVertical.
        /// </summary>
        private void SetItemToNewPosHorizontal(Dictionary<int, Transform> noChange, Dictionary<int, Transform> posChange)
        {
            float cellHeight = (((content.transform as RectTransform).sizeDelta.y - topPadding - bottomPadding) / rowCount);
            Dictionary<int, Transform> newItemDic = new Dictionary<int, Transform>();
            foreach (var key in itemDic.Keys)
            {
                if (noChange.ContainsKey(key))
                {
                    newItemDic[key] = noChange[key];
                    callback(newItemDic[key], datas[key], key);
                }
                else if (posChange.ContainsKey(key))
                {
                    Transform item = posChange[key];
                    int index = datas.IndexOf(oldDatas[key]);
                    // Here row2 holds the column number and col2 the position inside that column.
                    int row2 = index / rowCount;
                    int col2 = index - (row2 * rowCount);
                    float x = row2 * (itemRect.width + colDis) + itemRect.width / 2 + leftPadding;
                    float y = -(cellHeight / 2 + col2 * cellHeight + topPadding);
                    MoveToPos(item.gameObject, new Vector3(x, y, item.localPosition.z), 0.1f);
                    newItemDic[index] = item;
                    callback(item, datas[index], index);
                }
            }
            itemDic = newItemDic;
            StartCoroutine(WaitItemMoveFinish(posChange));
        }
        /// <summary>
        /// Horizontal counterpart of SetNewDataShowVertical, with a window of (colCount + 2) *
        /// rowCount indexes.
        /// </summary>
        private void SetNewDataShowHorizontal()//新数据未添加，后面填补一些item
        {
            float cellHeight = (((content.transform as RectTransform).sizeDelta.y - topPadding - bottomPadding) / rowCount);
            int beginIndex = GetShowRange(out int endIndex);
            int starti = 0;
            int endi = 0;
            if (endIndex < datas.Count)
            {
                starti = beginIndex;
                endi = endIndex + 1;
            }
            else
            {
                endi = datas.Count;
                starti = endi - ((colCount + 2) * rowCount);
                starti = starti >= 0 ? starti : 0;
            }
            for (int i = starti; i < endi; i++)
            {
                if (!itemDic.ContainsKey(i))
                {
                    // As above, row is the column number and col the position in the column.
                    int row = i / rowCount;
                    int col = i - row * rowCount;
                    float x = row * (itemRect.width + colDis) + itemRect.width / 2 + leftPadding;
                    float y = -(cellHeight / 2 + col * cellHeight + topPadding);
                    if (noUseItem.Count > 0)
                    {
                        Transform item = noUseItem[0];
                        noUseItem.RemoveAt(0);
                        item.localScale = new Vector3(1, 1, 1);
                        item.localPosition = new Vector3(x, y, 1);
                        item.gameObject.SetActive(true);
                        itemDic.Add(i, item);
                        callback(item, datas[i], i);
                    }
                    else
                    {
                        AddItem(i, x, y);
                    }
                }
            }


        }
        /// <summary>
        /// Horizontal recycling. Items at least two columns left of startCol jump right by colCount
        /// + 2 columns, and items far to the right jump left by the same amount.
        /// </summary>
        private void OnValueChangeHorizontal(Vector2 vector)
        {
            int maxCount = datas.Count;
            int startCol = GetStartCol();
            if (startCol < 1)
            {
                startCol = 1;
            }
            float visualWidth = visualScope.x / allLength;
            Vector3 beginPos = content.transform.InverseTransformPoint(new Vector3(vector.x * allLength, 0, 0));
            Vector3 endPos = content.transform.InverseTransformPoint(new Vector3(vector.x * visualWidth, 0, 0));
            List<int> left = new List<int>();
            List<int> right = new List<int>();
            foreach (var item in itemDic.Keys)
            {
                int col = item / rowCount;
                if (col <= startCol - 2)
                {
                    left.Add(item);
                }
                if (col > startCol + colCount && startCol > 0)
                {
                    right.Add(item);
                }
            }
            foreach (var item in left)
            {
                if (itemDic.TryGetValue(item, out Transform itemTrans))
                {
                    itemDic.Remove(item);
                    int beginIndex = item / rowCount + ((rowCount * (colCount + 2)) / rowCount);
                    int index = item + (rowCount * (colCount + 2));
                    float targetX = beginIndex * (itemRect.width + colDis) + itemRect.width / 2 + leftPadding;
                    if (index >= maxCount)
                    {
                        itemDic.Add(item, itemTrans);
                        continue;
                    }
                    callback(itemTrans, datas[index], index);
                    // Only x changes, because the shift is a multiple of rowCount and so keeps the
                    // position inside the column.
                    itemTrans.localPosition = new Vector2(targetX, itemTrans.localPosition.y);
                    itemDic.Add(index, itemTrans);
                }
            }
            foreach (var item in right)
            {
                if (itemDic.TryGetValue(item, out Transform itemTrans))
                {
                    itemDic.Remove(item);
                    int beginRow = item / rowCount - (rowCount * (colCount + 2)) / rowCount;
                    int index = item - (rowCount * (colCount + 2));
                    float targetX = beginRow * (itemRect.width + colDis) + itemRect.width / 2 + leftPadding;
                    if (index < 0)
                    {
                        itemDic.Add(item, itemTrans);
                    }
                    else
                    {
                        callback(itemTrans, datas[index], index);
                        itemTrans.localPosition = new Vector2(targetX, itemTrans.localPosition.y);
                        itemDic.Add(index, itemTrans);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolling right moves the content's local x down, so the offset is negated before being
        /// divided by the column pitch.
        /// </summary>
        private int GetStartCol()
        {
            float width = (-content.localPosition.x + contentStartPos.x - leftPadding);
            width = width > 0 ? width : 0;
            return Mathf.CeilToInt(width / (itemRect.width + colDis));
        }
        /// <summary>
        /// 记录item数据，判断其在当前新的数据中的位置
        /// </summary>
        /// <returns>元素在新数据中相对位置未发生变化的item</returns>
        private Dictionary<int, Transform> RecordItemPos(out Dictionary<int, Transform> posChange)
        {
            Dictionary<int, Transform> noChange = new Dictionary<int, Transform>();
            posChange = new Dictionary<int, Transform>();
            // The window is computed from the current scroll position with the new row and column
            // counts.
            int beginIndex = GetShowRange(out int endIndex);
            foreach (var key in itemDic.Keys)
            {
                object data;
                Transform item;
                // If reading an old element throws, the loop stops, and the remaining keys are
                // neither sorted nor pooled.
                try
                {
                    data = oldDatas[key];
                    item = itemDic[key];
                }
                catch
                {
                    Debug.Log("aaaaaa");
                    break;
                }
                // Contains and IndexOf compare with Equals, which is reference equality for
                // classes that don't override it.
                if (datas.Contains(data))
                {
                    int index = datas.IndexOf(data);
                    if (index >= beginIndex && index <= endIndex)
                    {
                        if (key == index)
                        {
                            noChange.Add(key, item);
                        }
                        else
                        {
                            posChange.Add(key, item);
                        }
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                        noUseItem.Add(item);
                    }
                }
                else
                {
                    item.gameObject.SetActive(false);
                    noUseItem.Add(item);
                }
            }
            return noChange;
        }
        /// <summary>
        /// 添加新的Item
        /// </summary>
        /// <param name="index"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void AddItem(int index, float x, float y)
        {
            // The clone is parented without keeping its world position, so the computed local
            // coordinates apply inside content.
            GameObject go = Instantiate(Item);
            go.transform.SetParent(content, false);
            Transform item = go.transform;
            item.localPosition = new Vector3(x, y, 1);
            go.SetActive(true);
            itemDic.Add(index, item);
            callback(item, datas[index], index);
        }
        /// <summary>
        /// 更新时记录oldData
        /// </summary>
        private void RefreshDatas()
        {
            // Saves the snapshot and reopens the gate. Every update path ends here, and only after
            // that can the next queued SetData run.
            oldDatas.Clear();
            for (int i = 0; i < datas.Count; i++)
            {
                oldDatas.Add(datas[i]);
            }
            isRefreshOldData = true;
        }
        /// <summary>
        /// 移动Item到指定位置
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="targetPos"></param>
        /// <param name="moveTime"></param>
        private void MoveToPos(GameObject obj, Vector3 targetPos, float moveTime)
        {
            // Tweens the local position with a sine ease over moveTime. The 0.1 s used here
            // matches the wait in WaitItemMoveFinish.
            Hashtable table = iTween.Hash("position", targetPos, "time", moveTime, "easetype", iTween.EaseType.easeInOutSine, "islocal", true);
            iTween.MoveTo(obj, table);
        }
        System.Collections.IEnumerator DelayShowItem(Transform item)
        {
            yield return new WaitForSeconds(0.1f);
            item.gameObject.SetActive(true);
        }
        /// <summary>
        /// Waits only when some item is tweening. It then fills the empty slots, turns scrolling
        /// back on and saves the snapshot.
        /// </summary>
        private IEnumerator WaitItemMoveFinish(Dictionary<int, Transform> posChange)
        {
            if (posChange.Count != 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (model == ScrollViewModel.Vertical)
            {
                SetNewDataShowVertical();
            }
            else
            {
                SetNewDataShowHorizontal();
            }
            if (scrollRect != null)
            {
                scrollRect.enabled = true;
            }
            RefreshDatas();
        }
        /// <summary>
        /// Returns the first index of a window of rowCount + 2 rows that starts one row above the
        /// start row, and gives the last index through endIndex. Example: start row 3, 4 columns, 6
        /// rows gives 2 * 4 = 8 to (2 + 8) * 4 - 1 = 39, which is 32 items.
        /// </summary>
        int GetShowRange(out int endIndex)
        {
            int startIndex;
            if (model == ScrollViewModel.Vertical)
            {
                int row = GetStartRow();
                if (row == 0)
                {
                    row = 1;
                }
                startIndex = (row - 1) * colCount;
                endIndex = ((row - 1 + rowCount + 2) * colCount) - 1;
            }
            else
            {
                int col = GetStartCol();
                if (col == 0)
                {
                    col = 1;
                }
                startIndex = (col - 1) * rowCount;
                endIndex = ((col - 1 + colCount + 2) * rowCount) - 1;
            }
            return startIndex;
        }
    }
}
