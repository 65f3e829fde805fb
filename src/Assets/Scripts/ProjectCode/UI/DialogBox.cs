/*
 * Shows a speech box for an NPC and types out its dialog lines one character at a time. Init reads
 * the NPC, a screen position and, for NPC id 801, a DialogType from its data array. It then fills
 * the favorability bars, builds the lines through GetDialogText and starts the ShowText coroutine
 * on the first line. In manual mode, each click on the box's own Button either finishes the line
 * being typed or starts the next one; a click after the last line grants rewards and closes the
 * box. In auto mode, ShowText moves through the lines and closes the box by itself. OnDisable
 * stops typing, sends the finish events and, when the dialog was flagged, upgrades the
 * BusinessmanInfo.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class DialogBox : BaseScriptPopup
    {
        /// <summary>
        /// Label that receives the typed text.
        /// </summary>
        public Text text;
        public Text targetName;
        public GameObject sign;
        /// <summary>
        /// Parent of the favorability bars, one child per level; each child's first child carries
        /// the fill Image.
        /// </summary>
        public Transform favorabilityContent;

        /// <summary>
        /// Index into textContent of the line on screen. Init resets it to 0; clicks advance it in
        /// manual mode and ShowText advances it in auto mode.
        /// </summary>
        private int textIndex = 0;

        /// <summary>
        /// Seconds between typed characters. Init sets 0.04 for Chinese, Traditional Chinese,
        /// Korean and Japanese, and 0.018 for every other language.
        /// </summary>
        private float textIntervalNum = 0.04f;
        /// <summary>
        /// Pause after the last auto-mode line before the box closes itself.
        /// </summary>
        private WaitForSeconds waitCloseInterval = new WaitForSeconds(5);
        /// <summary>
        /// Pause between two lines in auto mode.
        /// </summary>
        private WaitForSeconds waitAutoDialogInterval = new WaitForSeconds(5);
        /// <summary>
        /// Built from textIntervalNum in Init and reused for every typed character.
        /// </summary>
        private WaitForSeconds textInterval;

        /// <summary>
        /// Reused buffer holding the part of the line typed so far.
        /// </summary>
        private StringBuilder textString = new StringBuilder();

        /// <summary>
        /// Localized lines of the current dialog, filled by GetDialogText.
        /// </summary>
        private List<string> textContent = new List<string>();

        /// <summary>
        /// Manual unless the NPC id is 801 and Init's data says otherwise. It decides whether
        /// clicks or ShowText move through the lines.
        /// </summary>
        private DialogType dialogType = DialogType.Manual;

        /// <summary>
        /// Button on this same GameObject, so a click anywhere on the box advances the dialog.
        /// </summary>
        private Button btnNextDialog;

        private NpcInfo npcInfo;

        /// <summary>
        /// The running typing coroutine, or null when no line is being typed. A click uses this
        /// null check to choose between finishing the current line and moving to the next one.
        /// </summary>
        private IEnumerator showTextIE;

        /// <summary>
        /// 是否是商人的主线对话
        /// </summary>
        private bool isMainStoryDialog = false;

        /// <summary>
        /// Fetches the button once; Init, OnEnable and OnDisable use it.
        /// </summary>
        protected override void Awake()
        {
            btnNextDialog = this.GetComponent<Button>();
        }

        /// <summary>
        /// Expects data[0] to be an NpcInfo and data[1] a Vector2 local position. Only when the NPC
        /// id is 801, data[2] must be a DialogType.
        /// </summary>
        public override void Init(object[] data)
        {
            base.Init(data);
            // Reset on every Init; only GetDialogText sets it again.
            isMainStoryDialog = false;
            //显示速度
            LanguageType curLanguage = Main.model.settingModel.languageType;
            if (curLanguage == LanguageType.Chinese || curLanguage == LanguageType.TraditionalChinese || curLanguage == LanguageType.Korean || curLanguage == LanguageType.Japanese)
            {
                textIntervalNum = 0.04f;
            }
            else
            {
                textIntervalNum = 0.018f;
            }
            // A new wait object is built because the interval may differ from the one used by the
            // previous Init.
            textInterval = new WaitForSeconds(textIntervalNum);
            npcInfo = (NpcInfo)data[0];
            Vector2 pos = (Vector2)data[1];
            // Marked busy here and cleared again in CloseBox.
            npcInfo.isDialoging = true;
            if (npcInfo != null && npcInfo.id == 801) //是商人就用数据中的类型
            {
                dialogType = (DialogType)data[2];
            }
            else //不是的话则为手动
            {
                dialogType = DialogType.Manual;
            }
            this.transform.localPosition = pos;
            targetName.text = Main.config.Fg_language.GetLanguageText(npcInfo.name);
            SetFavorability();
            // Must run after dialogType is set, since the id 801 branch passes dialogType to
            // GetCurDialog.
            GetDialogText();
            textIndex = 0;
            // A reused box may still be typing a line from its previous Init, so that coroutine
            // and its sound are stopped before starting again.
            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
            }
            showTextIE = ShowText(textContent[textIndex]);
            StartCoroutine(showTextIE);
            // Auto mode disables the button so clicks have no effect. Manual mode announces the
            // start so listeners can react.
            if (dialogType == DialogType.Auto)
            {
                btnNextDialog.enabled = false;
            }
            else
            {
                btnNextDialog.enabled = true;
                Main.evtMgr.Send(EventType.OnStartManualDialog, npcInfo);
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // The listener is added on enable and removed on disable, so re-enabling the box never
            // adds it twice.
            btnNextDialog.onClick.AddListener(OnClickNextDialog);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            btnNextDialog.onClick.RemoveListener(OnClickNextDialog);
            // Closing mid-line stops the coroutine and the typing sound it started.
            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
                showTextIE = null;
            }
            // Pairs with the OnStartManualDialog event sent in Init.
            if (dialogType == DialogType.Manual && npcInfo != null)
            {
                Main.evtMgr.Send(EventType.OnFinishManualDialog, npcInfo);
            }
            //如果是商人的特定主线对话，对话结束后要升级
            if (isMainStoryDialog)
            {
                // isMainStoryDialog is set only by GetDialogText, for a manual id 801 dialog built
                // in its non-main-story branch. It marks the special dialog done, upgrades the
                // BusinessmanInfo and notifies listeners.
                Main.model.backPackModel.businessmanInfo.specialDialogFinished = true;
                //id相同，则为特定对话，升级
                Main.model.backPackModel.businessmanInfo.Upgrade();
                Main.evtMgr.Send(EventType.OnFinishMainStoryDialog, null);//发送商人主线升级事件
            }
        }

        /// <summary>
        /// Clears the busy flag, then hands this GameObject back to the popup manager.
        /// </summary>
        private void CloseBox()
        {
            npcInfo.isDialoging = false;
            Main.popMgr.CloseTip(Main.prefabPaths.DialogBox, this.gameObject);
        }

        /// <summary>
        /// While a line is being typed, a click shows the whole line and the continue sign. Once
        /// the line is complete, a click types the next line. A click on the last finished line
        /// grants rewards and closes the box.
        /// </summary>
        private void OnClickNextDialog()
        {
            //自动对话模式下不需要此脚本
            if (dialogType == DialogType.Auto)
            {
                return;
            }

            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
                showTextIE = null;
                // Jumps straight to the full line, rich-text tags included.
                text.text = textContent[textIndex];
                sign.SetActive(true);
            }
            else
            {
                if (textIndex < textContent.Count - 1)
                {
                    textIndex++;
                    showTextIE = ShowText(textContent[textIndex]);
                    StartCoroutine(showTextIE);
                }
                else
                {
                    //手动对话只有在最后一段时才能关闭并获得对话奖励
                    //一键对话只会在关闭时获得对话奖励
                    if (npcInfo.gift != 0)
                    {
                        // A set gift is granted once and routed by id. Ids below 7000 go to
                        // AddItem, ids 7000 to 7199 go to AddCatDec, and 7200 or above go to
                        // ChangeTankDecorHold. For example, gift 7100 calls AddCatDec.
                        if (npcInfo.gift < 7000) //礼物为物品
                        {
                            Main.model.backPackModel.AddItem(npcInfo.gift, 1);
                        }
                        else if(npcInfo.gift < 7200)//-礼物为碎片
                        {
                            Main.model.backPackModel.AddCatDec(npcInfo.gift);
                        }
                        else//礼物为装饰
                        {
                            Main.model.backPackModel.ChangeTankDecorHold(npcInfo.gift, 1);
                        }
                        Main.popMgr.OpenTip(Main.prefabPaths.AwardAni, new int[] { npcInfo.gift, 1 }, this.transform.localPosition);
                        npcInfo.gift = 0;//无论是否被领取过，都要归零
                    }
                    else if (UnityEngine.Random.value < 0.24 + npcInfo.level * 0.06 && npcInfo.id != 801)//对话奖励，24%+6%*NPC等级概率获得随机物品
                    {
                        // Random reward, only for NPCs other than id 801 that have no set gift.
                        // The chance is 0.24 + 0.06 × level, so level 3 gives 0.42. The config row
                        // key is id × 10 + level, so id 12 at level 3 reads row 123. One of that
                        // row's daily_gift ids is then picked with equal odds.
                        Fg_friends friendCfg = Main.config.Fg_friends.GetValue(npcInfo.id * 10 + npcInfo.level);
                        int giftIndex = Random.Range(0, friendCfg.daily_gift.Length);
                        Main.model.backPackModel.AddItem(friendCfg.daily_gift[giftIndex], 1);
                        //打开奖励提示窗
                        Main.popMgr.OpenTip(Main.prefabPaths.AwardAni, new int[] { friendCfg.daily_gift[giftIndex], 1 }, this.transform.localPosition);
                    }
                    if (npcInfo.id != 801 && npcInfo.isFullLevel() == false && npcInfo.specialTask == 0)//条件增加,npc为普通NPC，且不为满级，无特殊任务
                    {
                        // Adds the fixed dialog favorability amount, then lets the NPC check
                        // whether an upgrade task can unlock.
                        npcInfo.favorabilityLevel += Consts.DIALOG_ADD_FAVORABLE;
                        npcInfo.UnlockUpgradeTask();//尝试解锁对话
                    }
                    CloseBox();                    
                }
            }
        }
        /// <summary>
        /// 显示一段对话的内容
        /// </summary>
        private IEnumerator ShowText(string textStr)
        {
            // Hides the continue sign while typing.
            sign.SetActive(false);
            // The loop repeats only in auto mode, where it moves on to the next line. Manual mode
            // types one line and breaks.
            while (textIndex <= textContent.Count - 1)
            {
                AudioManager.Instance.PlayAudio("sfx_dialog", false);
                bool jump = false;//是否跳过'<'字符，'<color'等标签会影响打印
                textString.Clear();//StringBuilder清空后再使用
                for (int i = 0; i < textStr.Length; i++)
                {
                    textString.Append(textStr[i]);
                    if (textStr[i] == '<')
                    {
                        jump = true;//遇到'<'字符，开始跳过判断
                    }
                    // Once a '<' is seen, jump stays true for the rest of the line, so the label
                    // stops updating per character and the remainder appears at the final
                    // character. For example, "Hi <b>x</b>" shows "H", "Hi" and "Hi " one by one,
                    // then the full line at once.
                    if (jump == false || i >= textStr.Length - 1)//不是标签 || 是标签但已经到末尾
                    {
                        text.text = textString.ToString();//赋值
                        yield return textInterval;
                    }
                }
                AudioManager.Instance.StopAudio("sfx_dialog");
                if (dialogType == DialogType.Auto)//如果是自动对话模式，一句对话等5s后继续下一句
                {
                    // Auto mode steps to the next line and leaves the loop after the last one.
                    textIndex++;
                    if (textIndex > textContent.Count - 1)
                    {
                        break;
                    }
                    textStr = textContent[textIndex];
                    // Waits before typing the next auto-mode line.
                    yield return waitAutoDialogInterval;
                }
                else//手动对话模式，一段对话印完后，跳出循环
                {
                    break;
                }
            }
            // Cleared so that a later click treats the line as finished.
            showTextIE = null;
            // In auto mode, the box waits and then closes itself.
            if (dialogType == DialogType.Auto)
            {
                sign.SetActive(false);
                yield return waitCloseInterval;
                CloseBox();
            }
            sign.SetActive(true);
        }
        /// <summary>
        /// Bars before index level − 1 are full, the bar at level − 1 shows favorabilityLevel /
        /// condition, and later bars are hidden. For example, level 3 with 5 of 20 fills bars 0 and
        /// 1, sets bar 2 to 0.25 and hides the rest.
        /// </summary>
        private void SetFavorability()
        {
            //如果是商人，则不需要显示友好度条
            if (npcInfo.id == 801)
            {
                favorabilityContent.gameObject.SetActive(false);
            }
            else
            {
                favorabilityContent.gameObject.SetActive(true);
                for (int i = 0; i < favorabilityContent.childCount; i++)
                {
                    Transform schedule = favorabilityContent.GetChild(i);//进度条
                    Image img = schedule.GetChild(0).GetComponent<Image>();//进度条内嵌图片
                    if (i < npcInfo.level - 1) //如果为满条的情况
                    {
                        schedule.gameObject.SetActive(true);
                        img.fillAmount = 1;
                    }
                    else if (i == npcInfo.level - 1)//如果为有进度的情况
                    {
                        schedule.gameObject.SetActive(true);
                        // The float cast keeps the fraction; integer division would give 0 for any
                        // partial progress.
                        img.fillAmount = (float)npcInfo.favorabilityLevel / npcInfo.condition;
                    }
                    else //如果为关闭的情况
                    {
                        schedule.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// 根据运行过程中npc信息获得正确的对话
        /// </summary>
        private void GetDialogText()
        {
            // Id 801 is cast to BusinessmanInfo. Its GetCurDialog uses dialogType and also reports
            // whether the text belongs to the main story, plus a note code. Other NPCs only return
            // a dialog id.
            if (npcInfo.id == 801)//如果是商人
            {
                bool isMainStoryDialogInside = false;//是否是主线剧情里面的文字
                int specialNoteCode;
                int resultDialogId = (npcInfo as BusinessmanInfo).GetCurDialog(dialogType, out isMainStoryDialogInside, out specialNoteCode);
                Log.Info("对话：" + resultDialogId.ToString());
                Fg_dialog dialogCfg = Main.config.Fg_dialog.GetValue(resultDialogId);
                if (dialogCfg == null)
                {
                    Debug.LogError($"id为{resultDialogId}的对话在对话表中没找到！！！");
                    return;
                }
                if (isMainStoryDialogInside == false)//不是主线剧情中的文本，开始构建文本
                {
                    textContent.Clear();//清空文本内容
                    //按格式填充文本内容
                    for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
                    {
                        textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]));
                    }
                    if(dialogType == DialogType.Manual)//如果是主线剧情对话，标记
                    {
                        isMainStoryDialog = true;
                    }
                }
                else//主线对话
                {
                    if(specialNoteCode != 0)//如果是不存在NPC的特殊对话，则第一段文本为特殊字符串
                    {
                        textContent.Clear();//清空文本内容
                        //按格式填充文本内容
                        for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
                        {
                            // Each sentence is formatted with one argument. For note codes 2000
                            // and 1000 the argument is an empty string; otherwise it is the
                            // localized text of "L_" plus the code, so code 3005 reads key L_3005.
                            textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i], specialNoteCode == 2000 || specialNoteCode == 1000 ? "" : Main.config.Fg_language.GetLanguageText("L_" + specialNoteCode.ToString())));
                        }
                    }
                    else//否则为特殊主线
                    {
                        textContent.Clear();//清空文本内容

                        //按格式填充文本内容
                        for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
                        {
                            int npcIdForShopLv = (2000 + npcInfo.level / 2 + 1);//比如20级 2000 + 20/2(10级) + 1 = 2011
                            if (i == 1) //如果是第二条
                            {
                                // The second sentence gets five arguments: the localized spot
                                // name, the spot completion as a percent with two decimals, and
                                // the spot target (CONDITION_1 at even levels, CONDITION_2 at odd
                                // levels). The last two are the overall completion percent and the
                                // overall target, whose array index is capped at 9.
                                object[] condition = new object[] {
                                    Main.config.Fg_language.GetLanguageText("L_" + npcIdForShopLv.ToString()),
                                    (Common.Instance().GetSpotCompletionRate(npcIdForShopLv) * 100).ToString("F2"),
                                    npcInfo.level % 2 == 0 ? Main.consts.SHOP_UPGRADE_COMPLETION_CONDITION_1.ToString("F2") : Main.consts.SHOP_UPGRADE_COMPLETION_CONDITION_2.ToString("F2"),
                                    (Common.Instance().GetAllCompletionRate() * 100).ToString("F2"),
                                    (Main.consts.SHOP_UPGRADE_ALL_COMPLETION_CONTITION[npcInfo.level > 9 ? 9 : npcInfo.level]).ToString("F2")};
                                textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i], condition));
                            }
                            else if(i == 2)//第三条
                            {
                                // The third sentence shows the current favorability and the amount
                                // needed.
                                object[] condition = new object[] {
                                    npcInfo.favorabilityLevel,
                                    npcInfo.condition
                                };
                                textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i], condition));
                            }
                            else
                            {
                                textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]));
                            }
                        }
                    }
                }
            }
            else//不是商人
            {
                // Non-801 NPCs use every sentence of their current dialog without format
                // arguments.
                int resultDialogId = npcInfo.GetCurDialog();
                Log.Info("对话：" + resultDialogId.ToString());
                Fg_dialog dialogCfg = Main.config.Fg_dialog.GetValue(resultDialogId);
                textContent.Clear();//清空文本内容
                //按格式填充文本内容
                for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
                {
                    textContent.Add(Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]));
                }
            }
        }
    }
}
