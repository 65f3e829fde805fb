/*
 * Drives mouse interaction with one fishing area. Each frame it finds what the pointer is over,
 * updates outlines and cursor textures, and turns a click or a held button into an action. The
 * targets are the listed clickItems, checked before the area polygon poly. Items whose names parse
 * as integers are NPCs, looked up in the current map's unlocked NPC table, while Cat, Basket and
 * btnAid each have their own action. Clicking or holding on poly spends bait through StartSprink.
 * Subscriptions made in OnEnable and removed in OnDisable keep the dialog and slacking-off flags,
 * the bait effect and the ambient sound in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Framework;
using UnityEngine;
using UnityEngine.U2D;
using EventType = Framework.EventType;

namespace ProjectCode
{
    /// <summary>
    /// 每个渔场的点击热区管理脚本
    /// </summary>
    public class Spot : MonoBehaviour
    {
        /// <summary>
        /// The area that accepts bait. It is tested only after every entry of clickItems misses, so
        /// any item lying over it wins.
        /// </summary>
        public PolygonCollider2D poly;
        public Animator sprinkleAnim;
        public GameObject sprinkleFX;

        public string ambSoundSunny;
        public string ambSoundRainy;

        /// <summary>
        /// Checked in list order; the first active collider that contains the pointer becomes the
        /// hover target.
        /// </summary>
        public List<PolygonCollider2D> clickItems;

        public List<Material> petModeMaterials;

        public float orthographicSize = 7.186449f;

        public Vector2 cameraPosition;
        /// <summary>
        /// True while a sprinkle animation plays. Both click and hold sprinkling wait until
        /// WaitSprinkleStopIE clears it.
        /// </summary>
        private bool isShowSprinkleAnim;

        private Transform highlightTransform; // 高亮显示的物体
        /// <summary>
        /// Set on button down to the hovered target. A click acts only if the button comes up over
        /// this same target, and hold sprinkling runs only while it is poly.
        /// </summary>
        private Transform selectTransform;  //选择的物体

        private bool isInManualDialog;  //是否正在教学对话中
        private bool canInterruptCat = false;  //猫咪是否可以受到惊吓

        /// <summary>
        /// Set when the choice dialog tip is already open at button down. Until release it blocks
        /// the click action and hold sprinkling.
        /// </summary>
        private bool IsHavePopupWhenMousePress = false;

        /// <summary>
        /// PressTime measures how long the button has been held on poly, and IntervalTime measures
        /// the time since the last hold sprinkle. Both reset on release.
        /// </summary>
        private float PressTime = 0f;  // 鼠标按压时间
        private float IntervalTime = 0f; // 用于计算间隔时间
        private bool IsMousePressing = false; // 鼠标按压状态

        #region 生命周期
        private void OnEnable()
        {
            isInManualDialog = false;
            //停用时撒饵动画协程已中止，重新启用时收起撒饵动画
            isShowSprinkleAnim = false;
            sprinkleAnim.gameObject.SetActive(false);

            Main.evtMgr.On(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
            Main.evtMgr.On(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
            // Task dialogs use the same handlers as manual dialogs, so either kind sets or clears
            // isInManualDialog.
            Main.evtMgr.On(EventType.OnStartTaskDialog, OnRevStartManualDialog, this);
            Main.evtMgr.On(EventType.OnFinishTaskDialog, OnRevFinishManualDialog, this);
            Main.evtMgr.On(EventType.OnStartSlackingOff, OnRevStartSlackingOff, this);
            Main.evtMgr.On(EventType.OnStopSlackingOff, OnRevStopSlackingOff, this);
            Main.evtMgr.On(EventType.OnSprinkleBaitTimeOver, OnRevSprinkleBaitTimeOver, this);
            //监听天气变化
            Main.evtMgr.On(EventType.OnDayChange, OnRecvWeatherChange, this);
            // Called once directly so the ambient sound matches the current weather without
            // waiting for a day change.
            OnRecvWeatherChange();

            // The effect reflects bait time left from earlier sprinkles on this map. Otherwise it
            // is only shown by StartSprink and hidden by OnRevSprinkleBaitTimeOver.
            if (Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime > 0)
            {
                sprinkleFX.SetActive(true);
            }
            else
            {
                sprinkleFX.SetActive(false);
            }

            Main.model.backPackModel.businessmanInfo.CheckSideStoryDialog(Main.model.mapModel.curMapId);
        }

        private void OnDisable()
        {
            // Mirrors every subscription made in OnEnable, with the same handlers and the same
            // owner.
            Main.evtMgr.Off(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
            Main.evtMgr.Off(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
            Main.evtMgr.Off(EventType.OnStartTaskDialog, OnRevStartManualDialog, this);
            Main.evtMgr.Off(EventType.OnFinishTaskDialog, OnRevFinishManualDialog, this);
            Main.evtMgr.Off(EventType.OnStartSlackingOff, OnRevStartSlackingOff, this);
            Main.evtMgr.Off(EventType.OnStopSlackingOff, OnRevStopSlackingOff, this);
            Main.evtMgr.Off(EventType.OnSprinkleBaitTimeOver, OnRevSprinkleBaitTimeOver, this);
            Main.evtMgr.Off(EventType.OnDayChange, OnRecvWeatherChange, this);
        }

        private void Update()
        {
            CheckMouse();
        }

        #endregion

        #region 私有方法
        private void CheckMouse()
        {
            // Runs three steps each frame. First it updates the hover target, then it clears the
            // target when it is no longer valid, then it handles button down, up and hold for
            // whatever is still hovered.
            Transform mouseHitTransform = CheckMouseHit();

            // 检查鼠标是否悬停在地点上
            if (mouseHitTransform != null)
            {
                // 处理高亮逻辑
                if (highlightTransform != mouseHitTransform && !Main.popMgr.IsHaveOpenPopup())
                {
                    // 恢复之前悬停的物体的材质
                    if (highlightTransform != null &&
                        Int32.TryParse(highlightTransform.name, out int _))
                    {
                        // Before switching targets, the old one is un-highlighted: an NPC loses
                        // its outline child, and poly sends the hide event through OnExit.
                        highlightTransform.Find("outline").gameObject.SetActive(false);
                    }
                    else if (highlightTransform != null &&
                        highlightTransform == poly.transform)
                    {
                        OnExit();
                    }

                    // 设置新的高亮物体
                    highlightTransform = mouseHitTransform;

                    // 应用材质
                    if (highlightTransform == poly.transform && !isInManualDialog)
                    {
                        // Over poly during a dialog, OnEnter is skipped, and the reset step below
                        // clears the target in the same frame.
                        OnEnter();
                    }
                    else if (Int32.TryParse(highlightTransform.name, out int result))
                    {
                        if (!isInManualDialog)
                        {
                            // The integer name is the NPC key. An unlocked NPC with neither a
                            // dialog nor a task gets the default cursor and no outline, while a
                            // name not in the table is still outlined.
                            if (Main.model.mapModel.curMapInfo.unlockNpc.TryGetValue(result, out NpcInfo npcInfo))
                            {
                                if (!npcInfo.canDialog && !npcInfo.canShowTask)
                                {
                                    CursorManager.Instance.ShowDefaultTexture();
                                    // This return also skips the reset and click steps for this
                                    // frame only. On the next frame the target is unchanged, so
                                    // those steps run normally.
                                    return;
                                }
                            }


                            highlightTransform.Find("outline").gameObject.SetActive(true);
                            CursorManager.Instance.ShowInteractTexture();
                        }
                    }
                    else if (highlightTransform.name == "Basket" || highlightTransform.name == "btnAid")
                    {
                        CursorManager.Instance.ShowInteractTexture();
                    }
                    else if (highlightTransform.name == "Cat")
                    {
                        // The cat looks clickable while slacking off (canInterruptCat) or when
                        // Game.pettable is set.
                        if (canInterruptCat || Game.pettable)
                        {
                            CursorManager.Instance.ShowInteractTexture();
                        }
                        else
                        {
                            CursorManager.Instance.ShowDefaultTexture();
                        }
                    }
                }
            }
            // 重置高亮逻辑
            if (highlightTransform != null)
            {
                // Clears the target when the pointer has left every collider, when any popup is
                // open, or when a dialog runs while poly is hovered.
                if (mouseHitTransform == null || Main.popMgr.IsHaveOpenPopup() || (isInManualDialog && highlightTransform == poly.transform))
                {
                        
                        
                    if (highlightTransform == poly.transform)
                    {
                        OnExit();
                    }
                    else if (Int32.TryParse(highlightTransform.name, out int resultH))
                    {
                        highlightTransform.Find("outline").gameObject.SetActive(false);
                    }
                    // 恢复之前悬停的物体的材质
                    CursorManager.Instance.ShowDefaultTexture();
                    selectTransform = null;
                    highlightTransform = null;
                }
            }

            // The reset step above has already dropped the target whenever a popup is open, so the
            // block below only runs with no popup open.
            bool isOpening = Main.popMgr.IsHaveOpenPopup();   //判断窗口是否打开
                                                              // 检查鼠标点击事件
                                                              // highlightTransform为null表明当前未悬停选中
            if (highlightTransform != null)
            {
                IsMousePressing = true;
                if (Input.GetMouseButtonDown(0))
                {
                    // The press is remembered even if no action follows, so the release can be
                    // matched against it.
                    selectTransform = highlightTransform;

                    if (Main.popMgr.IsTipOpen(Main.prefabPaths.DialogBoxChoice) == true)
                    {
                        IsHavePopupWhenMousePress = true;
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    // Releasing over a different target performs no action, but the press state
                    // below is still reset.
                    if (selectTransform == mouseHitTransform)
                    {
                        // A click sprinkle needs no running animation, bait from either the player
                        // or the map's regional stock, no dialog, no popup, and no choice dialog
                        // open at press time.
                        if (selectTransform == poly.transform && !isShowSprinkleAnim &&
                            (Main.model.playerModel.curRemainSprinkleBateNum > 0 ||
                            Main.model.mapModel.curMapInfo.regionalSprinkleBait > 0) &&
                            !isInManualDialog && !isOpening && IsHavePopupWhenMousePress == false)
                        {
                            StartSprink();
                        }

                        else if (Int32.TryParse(selectTransform.name, out int result) && !isInManualDialog && !isOpening && IsHavePopupWhenMousePress == false)
                        {
                            CursorManager.Instance.ShowDefaultTexture();


                            // NPC点击对话
                            if (Main.model.mapModel.curMapInfo.unlockNpc.TryGetValue(result, out NpcInfo npcInfo))
                            {

                                // A pending dialog is served before a pending task. Each flag is
                                // cleared as its tip opens, so a later click on the same NPC does
                                // not open it again.
                                if (npcInfo.canDialog)
                                {
                                    npcInfo.canDialog = false;

                                    // The ChatSign child's world position is turned into screen
                                    // space with the main camera, then into a local point on the
                                    // UI canvas through UICamera, so the tip opens beside the NPC.
                                    Vector2 screenPoint = Camera.main.WorldToScreenPoint(selectTransform.Find("ChatSign").position);

                                    RectTransform canvasRect = GameObject.Find("UI").GetComponent<RectTransform>();
                                    Camera uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
                                    RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, uiCam, out Vector2 pos);

                                    Main.popMgr.OpenTip(Main.prefabPaths.DialogBox, npcInfo, pos);
                                    selectTransform.Find("outline").gameObject.SetActive(false);
                                }
                                else if (npcInfo.canShowTask)
                                {
                                    npcInfo.canShowTask = false;

                                    Vector2 screenPoint = Camera.main.WorldToScreenPoint(selectTransform.Find("ChatSign").position);

                                    RectTransform canvasRect = GameObject.Find("UI").GetComponent<RectTransform>();
                                    Camera uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
                                    RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, uiCam, out Vector2 pos);

                                    Main.popMgr.OpenTip(Main.prefabPaths.DialogBoxChoice, npcInfo, pos);
                                    selectTransform.Find("outline").gameObject.SetActive(false);
                                }
                            }
                        }
                        else if (selectTransform.name == "Cat")
                        {
                            CursorManager.Instance.ShowDefaultTexture();
                            // A slacking-off cat is startled. Otherwise a pettable cat plays Pet
                            // when the random value is above 0.5 and PatHead when it is not,
                            // giving each about even odds.
                            if (canInterruptCat)
                            {
                                Game.startled = true;
                            }
                            else if (Game.pettable)
                            {
                                float rand = UnityEngine.Random.value;

                                if (rand > 0.5)
                                {
                                    CatAnimatorCtrl.Instance.SetAction("Pet");
                                }
                                else
                                {
                                    CatAnimatorCtrl.Instance.SetAction("PatHead");
                                }
                            }
                        }
                        else if (selectTransform.name == "Basket")
                        {
                            CursorManager.Instance.ShowDefaultTexture();
                            Main.popMgr.OpenPopup(Main.prefabPaths.PageFishBasket);
                        }
                        else if (selectTransform.name == "btnAid")
                        {
                            CursorManager.Instance.ShowDefaultTexture();
                            // The aid button only raises an event; what happens next is up to the
                            // listeners of OnAid.
                            Main.evtMgr.Send(EventType.OnAid);
                        }
                    }
                    //鼠标按键弹起后重置所有关于长按鼠标状态
                    selectTransform = null;
                    IsHavePopupWhenMousePress = false;
                    PressTime = 0f;
                    IntervalTime = 0f;
                    IsMousePressing = false;
                }

                // Runs on every frame with a hovered target, including the release frame. On that
                // frame selectTransform is already null, so the hold timers reset.
                CheckIsPressing();  //检查是否正在按压状态
            }
        }

        private Transform CheckMouseHit()
        {
            // While HUD.isInCampsite is true nothing is hit. Otherwise the pointer is projected to
            // world space with the main camera, each clickItem is tested in order and the first
            // active hit wins, and poly is tested last without a check of whether it is active.
            if (HUD.isInCampsite == false)
            {
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                for (int i = 0; i < clickItems.Count; i++)
                {
                    if (clickItems[i].OverlapPoint(mousePos) && clickItems[i].gameObject.activeSelf)
                    {
                        return clickItems[i].transform;
                    }
                }

                if (poly.OverlapPoint(mousePos))
                {
                    return poly.transform;
                }
            }

            return null;
        }

        //检查鼠标是否在按压点击状态（在某个物体上按下鼠标键一段时间，且未松开）
        private void CheckIsPressing()
        {
            //只有是撒饵点击鼠标后并且处于按压状态才会继续打饵
            if (selectTransform != poly.transform)
            {
                // Any press not started on poly keeps both timers at zero.
                PressTime = 0f;
                IntervalTime = 0f;
                return;
            }
            
            PressTime += Time.deltaTime; // 累积按压时间
            IntervalTime += Time.deltaTime; // 累积时间
    
            // Example at a steady frame rate: nothing happens before 0.4 s. On the first frame
            // past that, IntervalTime is also past 0.33 s, so one sprinkle fires and IntervalTime
            // restarts. The next comes at about 0.73 s if the animation has ended by then.
            if (PressTime < 0.4) // 按压未满0.4秒
            {
                return;
            }

            // Waiting on the animation or on empty bait returns without resetting the timers, so a
            // sprinkle fires on the first frame where both conditions clear.
            if (isShowSprinkleAnim)
            {
                return;
            }

            if (Main.model.playerModel.curRemainSprinkleBateNum <= 0 &&
                            Main.model.mapModel.curMapInfo.regionalSprinkleBait <= 0)
            {
                return;
            }

            // A dialog, an open popup, or a choice dialog open at press time restarts the 0.4 s
            // wait.
            if (isInManualDialog)
            {
                PressTime = 0f;
                IntervalTime = 0f;
                return;
            }
            if (Main.popMgr.IsHaveOpenPopup())
            {
                PressTime = 0f;
                IntervalTime = 0f;
                return;
            }

            if (IsHavePopupWhenMousePress)
            {
                PressTime = 0f;
                IntervalTime = 0f;
                return;
            }

            if (IntervalTime >= 0.33f)
            {
                StartSprink();
                IntervalTime = 0f; // 重置时间
            }
            return;
        }
        #endregion

        #region Callbacks
        //鼠标进入
        private void OnEnter()
        {
            // With regional bait, the cursor texture index is the map id minus 2001, so map 2003
            // gives 2. Otherwise -1 is passed.
            if (Main.model.mapModel.curMapInfo.regionalSprinkleBait > 0)
            {
                CursorManager.Instance.ShowBaitTexture(Main.model.mapModel.curMapId - 2001);

            }
            else
            {
                CursorManager.Instance.ShowBaitTexture(-1);
            }

            // The info panel is placed at sprinkleFX's position, converted to a local point on the
            // UI canvas with the same conversion used for the NPC tips.
            Vector2 screenPoint = Camera.main.WorldToScreenPoint(sprinkleFX.transform.position);
            RectTransform canvasRect = GameObject.Find("UI").GetComponent<RectTransform>();
            Camera uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, uiCam, out Vector2 pos);

            Main.evtMgr.Send(EventType.OnShowSprinkleBaitInfo, pos);
        }

        //鼠标离开
        private void OnExit()
        {
            Main.evtMgr.Send(EventType.OnHideSprinkleBaitInfo);
        }

        private void ShowSprinkleAnim()
        {
            // The animation plays where the pointer is, not at the effect's position.
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            sprinkleAnim.transform.position = mousePos;
            sprinkleAnim.gameObject.SetActive(true);
            isShowSprinkleAnim = true;

            StartCoroutine(WaitSprinkleStopIE());
        }

        private IEnumerator WaitSprinkleStopIE()
        {
            // Reads the average duration of the clip now playing on layer 0. After that long it
            // hides the animation, which ends the sprinkle lockout.
            float waitTime = sprinkleAnim.GetCurrentAnimatorClipInfo(0)[0].clip.averageDuration;
            yield return new WaitForSeconds(waitTime);
            sprinkleAnim.gameObject.SetActive(false);
            isShowSprinkleAnim = false;
        }

        //开始教学对话
        private void OnRevStartManualDialog(object[] data)
        {
            isInManualDialog = true;
        }

        //结束教学对话
        private void OnRevFinishManualDialog(object[] data)
        {
            isInManualDialog = false;
        }

        //开始摸鱼
        private void OnRevStartSlackingOff(object[] data)
        {
            canInterruptCat = true;
        }

        //结束摸鱼
        private void OnRevStopSlackingOff(object[] data)
        {
            canInterruptCat = false;
        }

        private void OnRevSprinkleBaitTimeOver(object[] data)
        {
            Framework.Log.Info("打窝时间结束！");
            sprinkleFX.SetActive(false);
        }

        private void OnRecvWeatherChange(object[] data = null)
        {
            // data defaults to null so OnEnable can call this directly. A weather value of 3 picks
            // the rainy sound, and any other value picks the sunny one.
            var weather = GameTime.Instance().GetCurWeather(Main.model.mapModel.curMapInfo.mapCfg);
            if (weather == 3)
            {
                //下雨天
                AudioManager.Instance.SwitchAmbSound(ambSoundRainy);
            }
            else
            {
                AudioManager.Instance.SwitchAmbSound(ambSoundSunny);
            }
        }

        /// <summary>
        /// 开始打窝
        /// </summary>
        private void StartSprink()
        {
            // Regional bait is used up before the player's own stock. If both are empty, nothing
            // changes and no animation plays.
            if (Main.model.mapModel.curMapInfo.regionalSprinkleBait > 0)
            {
                Main.model.mapModel.curMapInfo.regionalSprinkleBait -= 1;
            }
            else
            {
                if (Main.model.playerModel.curRemainSprinkleBateNum > 0)
                {
                    //如果每次打窝前都是满层饵，则记录第一次撒饵时的时间
                    if (Main.model.playerModel.curRemainSprinkleBateNum == Main.consts.BAIT_LAYER_LIMIT)
                    {
                        // The restore time is recorded only when the first layer is taken from a
                        // full stock, so further sprinkles before a refill keep that earlier time.
                        Main.model.playerModel.lastRestoreBateTime = Main.dateMgr.Now();
                    }
                    Main.model.playerModel.curRemainSprinkleBateNum -= 1;
                }
                else
                {
                    return;
                }
            }
            // Each sprinkle adds one layer's hold time to the map's remaining bait time. Two
            // sprinkles starting from zero leave twice BAIT_ONE_LAYER_HOLD_TIME.
            Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime += Main.consts.BAIT_ONE_LAYER_HOLD_TIME;

            ShowSprinkleAnim();
            sprinkleFX.SetActive(true);

            Vector2 screenPoint = Camera.main.WorldToScreenPoint(sprinkleFX.transform.position);

            RectTransform canvasRect = GameObject.Find("UI").GetComponent<RectTransform>();
            Camera uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, uiCam, out Vector2 pos);

            Main.evtMgr.Send(EventType.OnSprinkleBait, pos);

            Framework.Log.Info("打窝！剩余时间：" + Main.model.mapModel.curMapInfo.sprinkleBaitRemainTime);

            // The counter rises once per successful sprinkle, and the new total is passed to the
            // achievement check for the Chum category.
            Main.model.playerModel.timesOfSprinkleBait += 1;
            AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.Chum, Main.model.playerModel.timesOfSprinkleBait);
        }
        #endregion
    }
}
