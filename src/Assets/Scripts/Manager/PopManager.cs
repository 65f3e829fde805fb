/*
 * Lazily created manager for three UI layers found by scene tag. Regular popups are loaded
 * asynchronously, instantiated once per prefab path, tracked by path and destroyed on close. Tips
 * and guide popups come from an object pool, and tips of the same path queue so that only one is
 * visible at a time. A shared black Image on the low tip layer is shown while any regular popup or
 * any UnlockFishTips tip is open, and it is hidden again on close. The prefab path is the key
 * throughout: it names the instance, indexes the dictionaries and is handed to the asset and pool
 * managers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    public class PopManager
    {
        private static PopManager instance;

        /// <summary>
        /// Open regular popups keyed by prefab path; presence of a key is what blocks a second
        /// open.
        /// </summary>
        private readonly Dictionary<string, GameObject> popDic = new();
        /// <summary>
        /// The same paths in opening order, so the last entry is the most recent popup still open.
        /// </summary>
        private readonly List<string> popList = new();
        /// <summary>
        /// Live pooled tip instances per path; index 0 is the visible one and the rest wait
        /// inactive.
        /// </summary>
        private readonly Dictionary<string, List<GameObject>> tipsDic = new();
        private Transform _pageLayer; //弹窗层

        private Transform _lowTipLayer; //小弹窗层

        private Image _blackImage;

        private Transform _guideLayer;

        /// <summary>
        /// Set from outside; IsHaveOpenPopup treats a running story dialog as an open popup.
        /// </summary>
        public static bool isInMainStroyDialog = false;

        private bool isInGuide = false;

        /// <summary>
        /// Returns null outside play mode, so editor-time callers must handle a null manager.
        /// </summary>
        public static PopManager Instance()
        {
            if (!Application.isPlaying) return null;

            if (instance == null) instance = new PopManager();

            return instance;
        }

        private Transform pageLayer
        {
            get
            {
                // The tag lookup is retried on every access until a tagged object exists, so a
                // scene without one keeps yielding null.
                if (_pageLayer == null) _pageLayer = GameObject.FindGameObjectWithTag("pageLayer")?.transform;
                return _pageLayer;
            }
        }

        private Transform lowTipLayer
        {
            get
            {
                if (_lowTipLayer == null)
                {
                    _lowTipLayer = GameObject.FindGameObjectWithTag("lowTipLayer").transform;
                    _blackImage = _lowTipLayer.GetComponent<Image>();
                }

                return _lowTipLayer;
            }
        }

        private Image blackImage
        {
            // Resolves the layer and its Image together, so reading the backdrop first also caches
            // the layer.
            get
            {
                if (_lowTipLayer == null)
                {
                    _lowTipLayer = GameObject.FindGameObjectWithTag("lowTipLayer").transform;
                    _blackImage = _lowTipLayer.GetComponent<Image>();
                }

                return _blackImage;
            }
        }

        private Transform guideLayer
        {
            get
            {
                if (_guideLayer == null) _guideLayer = GameObject.FindGameObjectWithTag("GuideLayer")?.transform;
                return _guideLayer;
            }
        }

        /// <summary>
        /// The check covers only popups whose load has finished; two calls made before the first
        /// load completes both start a load, and LoadPopupFinish drops the later one.
        /// </summary>
        public void OpenPopup(string path, object[] data = null)
        {
            if (!popDic.ContainsKey(path))
            {
                Main.assetMgr.LoadAssetAsync<GameObject>(path, LoadPopupFinish, data);
            }
            else
            {
                Debug.LogWarning("已经有相同的弹窗是打开状态了，请不要重复打开！！！！");
            }
        }

        public void OpenPopup(string path, object data0, object data1 = null)
        {
            OpenPopup(path, new object[] { data0, data1 });
        }

        private void LoadPopupFinish(Object asset, string path, object[] data)
        {
            if (popDic.ContainsKey(path))
            {
                Debug.Log("该页面已经打开过一次了");
                return;
            }

            if (asset != null)
            {
                if (pageLayer != null)
                {
                    var popup = Object.Instantiate(asset as GameObject);
                    // The name becomes the key BaseScriptPopup.OnClickClose sends back to
                    // ClosePopup.
                    popup.name = path;
                    popup.SetActive(true);
                    popup.transform.SetParent(pageLayer, false);
                    popup.transform.localPosition = Vector3.zero;
                    var popupBase = popup.GetComponent<BaseScriptPopup>();
                    if (popupBase != null)
                    {
                        // Init runs after SetActive(true), so a subclass's Awake and OnEnable have
                        // already run when it receives its data.
                        popupBase.Init(data);
                    }
                    else
                    {
                        Debug.LogError("弹窗没有继承BaseScriptPopup");
                    }

                    // Registration happens only after a successful instantiate, so a failed load
                    // leaves the path free to be opened again.
                    popDic.Add(path, popup);
                    popList.Add(path);
                }
                else
                {
                    Debug.LogError("该场景没有pageLayer或者没有给pageLayer添加标签");
                }
            }
            else
            {
                Debug.LogError("路径为：" + path + " 的弹窗加载失败！！！");
            }

            // Backdrop rule shared by every open path: on when any regular popup is open or at
            // least one UnlockFishTips tip is queued; other tips alone never turn it on.
            if (popDic.Count > 0 || (tipsDic.TryGetValue(Main.prefabPaths.UnlockFishTips, out var list) && list.Count > 0))
                if (!blackImage.enabled)
                    blackImage.enabled = true;
        }

        public void ClosePopup(string path)
        {
            if (popDic.TryGetValue(path, out var popup))
            {
                Object.Destroy(popup);
                popDic.Remove(path);
                popList.Remove(path);
            }

            // Mirror of the open rule: the backdrop goes off only when no regular popup and no
            // UnlockFishTips tip remain.
            if (popDic.Count <= 0)
                if (!tipsDic.ContainsKey(Main.prefabPaths.UnlockFishTips) ||
                    tipsDic[Main.prefabPaths.UnlockFishTips].Count <= 0)
                    if (blackImage.enabled)
                        blackImage.enabled = false;
        }
    
        /// <summary>
        /// Also counts an active guide and a story dialog, not just tracked popups, so callers can
        /// block input during any of them.
        /// </summary>
        public bool IsHaveOpenPopup()
        {
            if (this.popDic.Count>0)
            {
                return true;
            }
            if (this.tipsDic.TryGetValue(Main.prefabPaths.UnlockFishTips, out var value) && value.Count > 0)
            {
                return true;
            }
            if (this.isInGuide)
            {
                return true;
            }
            if (PopManager.isInMainStroyDialog)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 弹窗为Tip并且处于打开状态
        /// </summary>
        public bool IsTipOpen(string path)
        {
            if (this.tipsDic.TryGetValue(path, out var value) && value.Count > 0)
            {
                return true;
            }
            return false;
        }

        public bool IsTopPopop(string path)
        {
            // Precondition: at least one popup must be open, because an empty list makes the index
            // -1 and throws.
            return this.popList[this.popList.Count - 1] == path;
        }

        public void OpenTip(string path, object data0, object data1 = null)
        {
            OpenTip(path, new object[] { data0, data1 });
        }

        public void OpenTip(string path, object[] data)
        {
            //接口调用关闭小窗口提示
            if (path == Main.prefabPaths.FishTips || path == Main.prefabPaths.UnlockFishTips)
            {
                if (Main.model.settingModel.otherSetting.closeTips)
                {
                    return;
                }
            }
            // The list is created before any async load, so LoadTipFinish can index tipsDic[path]
            // directly.
            if (!tipsDic.ContainsKey(path))
            {
                tipsDic.Add(path, new List<GameObject>());
            }

            if (Main.poolMgr.TryGet(path, out var tip))
            {
                tipsDic[path].Add(tip);
                if (this.popDic.Count > 0 || (tipsDic.TryGetValue(Main.prefabPaths.UnlockFishTips, out var list) && list.Count > 0))
                {
                    if (!blackImage.enabled)
                    {
                        blackImage.enabled = true;
                    }
                }
                // Queueing example: three FishTips opened in a row give counts 1, 2 and 3, so only
                // the first is shown and the other two stay hidden until CloseTip promotes them.
                if (tipsDic[path].Count <= 1)
                {
                    tip.SetActive(true);
                }
                else
                {
                    tip.SetActive(false);
                }
                tip.transform.SetParent(lowTipLayer,false);
                tip.GetComponent<BaseScriptPopup>().Init(data);
            }
            else
            {
                Main.assetMgr.LoadAssetAsync<GameObject>(path,LoadTipFinish,data);
            }
        }
        private void LoadTipFinish(UnityEngine.Object asset, string path, object[] data)
        {
            if (asset != null)
            {
                if (lowTipLayer != null)
                {
                    // Seeds the pool with one instance built from the loaded prefab, then takes it
                    // straight back out; after that the asset handle is released, and later opens
                    // are served by the pool.
                    Main.poolMgr.InitPool(asset as GameObject, path, 1);
                    if (Main.poolMgr.TryGet(path, out var tip))
                    {
                        tipsDic[path].Add(tip);
                        if (tipsDic[path].Count <= 1)
                        {
                            tip.SetActive(true);
                        }
                        else
                        {
                            tip.SetActive(false);
                        }
                        tip.transform.SetParent(lowTipLayer, false);
                        tip.GetComponent<BaseScriptPopup>().Init(data);
                    }
                }
                else
                {
                    Debug.LogError("该场景没有tipLayer或者没有给tipLayer添加标签");
                }
                Main.assetMgr.Release(asset);
            }
            else
            {
                Debug.LogError("路径为：" + path + " 的tip弹窗加载失败！！！");
            }

            if (popDic.Count > 0 || (tipsDic.TryGetValue(Main.prefabPaths.UnlockFishTips, out var list) && list.Count > 0))
            {
                if (!blackImage.enabled)
                {
                    blackImage.enabled = true;
                }
            }
        }

        /// <summary>
        /// Precondition: path must already have a queue, because indexing throws otherwise. After
        /// the closed instance is returned to the pool, the new head of the queue is shown. For
        /// example, closing the visible tip of three reveals the one that was second.
        /// </summary>
        public void CloseTip(string path, GameObject popup)
        {
            Main.poolMgr.Put(popup);
            this.tipsDic[path].Remove(popup);
            if (this.tipsDic[path].Count>=1)
            {
                this.tipsDic[path][0].SetActive(true);
            }

            if (popDic.Count <= 0)
            {
                if (!this.tipsDic.ContainsKey(Main.prefabPaths.UnlockFishTips) || this.tipsDic[Main.prefabPaths.UnlockFishTips].Count <=0)
                {
                    if (blackImage.enabled)
                    {
                        blackImage.enabled = false;
                    }
                }
            }
        
        }

        /// <summary>
        /// Pools and forgets every queued DialogBox and DialogBoxChoice tip while keeping their
        /// empty lists; other tip kinds and the backdrop are left as they are.
        /// </summary>
        public void CloseAllDialog()
        {
            if (this.tipsDic.TryGetValue(Main.prefabPaths.DialogBox, out var dialogbox))
            {
                foreach (var item in dialogbox)
                {
                    Main.poolMgr.Put(item);
                }
                this.tipsDic[Main.prefabPaths.DialogBox].Clear();
            }

            if (this.tipsDic.TryGetValue(Main.prefabPaths.DialogBoxChoice, out var dialogboxChoice))
            {
                foreach (var item in dialogboxChoice)
                {
                    Main.poolMgr.Put(item);
                }
                this.tipsDic[Main.prefabPaths.DialogBoxChoice].Clear();
            }
        }

        public void OpenGuidePopup(string path, object data0)
        {
            OpenGuidePopup(path, new object[] { data0 });
        }

        public void OpenGuidePopup(string path, object[] data)
        {
            if (Main.poolMgr.TryGet(path, out var popup))
            {
                popup.SetActive(true);
                popup.transform.SetParent(guideLayer, false);
                popup.transform.localPosition = Vector3.zero;
                popup.GetComponent<BaseScriptPopup>().Init(data);
            }
            else
            {
                Main.assetMgr.LoadAssetAsync<GameObject>(path, LoadGuidePopupFinish, data);
            }
            // Set before an async load finishes, so IsHaveOpenPopup reports a guide from the
            // moment it is requested.
            isInGuide = true;
        }

        private void LoadGuidePopupFinish(Object asset, string path, object[] data)
        {
            if (asset != null)
            {
                if (guideLayer != null)
                {
                    Main.poolMgr.InitPool(asset as GameObject, path, 1);
                    if (Main.poolMgr.TryGet(path, out var popup))
                    {
                        popup.SetActive(true);
                        popup.transform.SetParent(guideLayer, false);
                        popup.transform.localPosition = Vector3.zero;
                        popup.GetComponent<BaseScriptPopup>().Init(data);
                    }
                }
                else
                {
                    Debug.LogError("该场景没有GuideLayer或者没有给GuideLayer添加标签");
                }

                Main.assetMgr.Release(asset);
            }
            else
            {
                Debug.LogError("路径为：" + path + " 的tip弹窗加载失败！！！");
            }
        }

        public void CloseGuidePopup(string path, GameObject popup)
        {
            Main.poolMgr.Put(popup);
            // The flag is a single bool rather than a count, so closing any guide popup clears it
            // even if another is still up.
            isInGuide = false;
        }

        public void CloseAll()
        {
            foreach (var item in popDic.Values)
            {
                Object.Destroy(item);
            }

            popDic.Clear();
            popList.Clear();

            foreach (var item in tipsDic.Keys)
            {
                var list = tipsDic[item];
                // Iterates backwards so removing the current entry does not shift the entries
                // still to visit.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    Main.poolMgr.Put(list[i]);
                    list.Remove(list[i]);
                }
            }

            tipsDic.Clear();
            isInGuide = false;

            // Uses the backing field rather than blackImage, so no tag lookup is triggered when
            // the backdrop was never resolved.
            if (_blackImage != null && _blackImage.enabled)
                _blackImage.enabled = false;
        }
    }
}
