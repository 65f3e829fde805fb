/*
 * Runs a task conversation with an NPC. It picks a task, types out that task's dialog, then offers
 * a pair of choice buttons and types a reply dialog for the choice made. Init resets state and
 * calls SetDialog; GetTaskInfo chooses a special task, a new random daily task or the daily task
 * in progress, then SetDialog builds dialogList and starts ShowTextIE. When the opening dialog
 * ends, ShowButton labels and shows both buttons. ShowSubmitDialog and OnClickBtnNotSubmit replace
 * dialogList and set canExit, so a later click on btnNext past the last line closes the popup.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class DialogBoxChoice:BaseScriptPopup
    {
        /// <summary>
        /// Kind of task being handled; it selects the dialog ids and the button labels.
        /// </summary>
        public enum NpcTaskType
        {
            Daily,
            Special
        }
        public Text npcName;
        public Button btnSubmit;
        public Button btnNotSubmit;
        public Button btnNext;
        public Text dialogText;
        public Transform favorabilityContent;

        /// <summary>
        /// Continue marker, shown when a line is fully typed.
        /// </summary>
        public GameObject sign;
        
        private NpcInfo npcInfo;
        /// <summary>
        /// Task config whose dialog ids drive every dialog this box shows.
        /// </summary>
        private Fg_task taskCfg;
        private NpcTaskType taskType;

        private float textIntervalNum = 0.04f;
        /// <summary>
        /// Localized lines of the dialog on screen. ShowTextIE clears the list once its last line
        /// is typed.
        /// </summary>
        private List<string> dialogList = new List<string>();
        private int curDialogIndex;
        private StringBuilder dialogBuilder = new StringBuilder();
        private WaitForSeconds textInterval;
        /// <summary>
        /// Becomes true only after a reply dialog starts; until then, clicking past the last line
        /// does nothing.
        /// </summary>
        private bool canExit;
        /// <summary>
        /// Ensures the buttons are shown once, after the opening dialog only.
        /// </summary>
        private bool isFirstDialog;//是否是第一段对话
        private IEnumerator showTextIE;


        /// <summary>
        /// The typing speed is chosen here rather than in Init, so it follows the language setting
        /// at the time this component wakes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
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
            textInterval = new WaitForSeconds(textIntervalNum);
        }

        /// <summary>
        /// Expects data[0] to be an NpcInfo and data[1] a Vector2 local position.
        /// </summary>
        public override void Init(object[] data)
        {
            base.Init(data);
            npcInfo = data[0] as NpcInfo;
            Vector2 pos = (Vector2)data[1];
            dialogList.Clear();
            taskCfg = null;
            curDialogIndex = 0;
            // The buttons stay hidden until the opening dialog has been typed.
            btnSubmit.gameObject.SetActive(false);
            btnNotSubmit.gameObject.SetActive(false);
            canExit = false;
            isFirstDialog = true;
            this.transform.localPosition = pos;
            npcName.text = Main.config.Fg_language.GetLanguageText(npcInfo.name);
            npcInfo.isDialoging = true;
            SetFavorability();
            SetDialog();
            Main.evtMgr.Send(EventType.OnStartTaskDialog, npcInfo);
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            btnNext.onClick.AddListener(OnClickBtnNext);
            btnSubmit.onClick.AddListener(OnClickBtnSubmit);
            btnNotSubmit.onClick.AddListener(OnClickBtnNotSubmit);
            // Listens for task submissions only while enabled; the Off call in OnDisable pairs
            // with this.
            Main.evtMgr.On(EventType.OnSubmitTask, OnRecvTaskSubmit, this);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            AudioManager.Instance.StopAudio("sfx_dialog");
            btnNext.onClick.RemoveListener(OnClickBtnNext);
            btnSubmit.onClick.RemoveListener(OnClickBtnSubmit);
            btnNotSubmit.onClick.RemoveListener(OnClickBtnNotSubmit);
            Main.evtMgr.Off(EventType.OnSubmitTask, OnRecvTaskSubmit, this);
            // Pairs with the OnStartTaskDialog event sent in Init.
            if (npcInfo != null)
            {
                Main.evtMgr.Send(EventType.OnFinishTaskDialog, npcInfo);
            }
        }

        /// <summary>
        /// 监听任务的提交，并根据任务的释放完全达成显示对应对话
        /// </summary>
        /// <param name="data"></param>
        private void OnRecvTaskSubmit(object[] data)
        {
            // Submissions whose config differs from the one this box is showing are logged and
            // ignored.
            if (this.taskCfg != data[0] as Fg_task)
            {
                Debug.LogError("提交的任务与当前的任务不一致！！！！");
                return;
            }
            bool isSatisfied = (bool)data[1];
            //发放任务奖励
            if (taskCfg.items.Length > 0)
            {
                // A satisfied submission shows the first reward entry as given. Otherwise it shows
                // that entry's item id with an amount of 1.
                if (isSatisfied)
                {
                    Main.popMgr.OpenTip(Main.prefabPaths.AwardAni, taskCfg.items[0], this.transform.localPosition);
                }
                else
                {
                    var temp = new int[] { taskCfg.items[0][0], 1 };
                    Main.popMgr.OpenTip(Main.prefabPaths.AwardAni, temp, this.transform.localPosition);
                }
            }
            // Redraws the bars before typing the completed or unsatisfied dialog.
            SetFavorability();
            ShowSubmitDialog(false,isSatisfied);
        }
        private void OnClickBtnNext()
        {
            if(showTextIE != null)//快速显示所有对话
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
                dialogText.text = dialogList[curDialogIndex];
                showTextIE = null;
                sign.SetActive(true);
                // Skipping to the end of the opening dialog's last line must show the buttons
                // here, because the stopped coroutine would otherwise have done it.
                if(curDialogIndex + 1>= dialogList.Count && isFirstDialog)
                {
                    isFirstDialog = false;
                    ShowButton();
                }
                return;
            }
            int nextDialogIndex = curDialogIndex + 1;
            if (nextDialogIndex < dialogList.Count)
            {
                showTextIE = ShowTextIE(dialogList[nextDialogIndex]);
                StartCoroutine(showTextIE);
                curDialogIndex = nextDialogIndex;
            }
            else
            {
                // Past the last line, the box closes only after a reply dialog has been shown.
                if (canExit)
                {
                    Main.popMgr.CloseTip(Main.prefabPaths.DialogBoxChoice, this.gameObject);
                    npcInfo.isDialoging = false;
                }
            }
        }
        /// <summary>
        /// For a daily task with none in progress, accepting types the confirm dialog and records
        /// the task through ReceivingDailyTask. Every other case opens the commit page for this
        /// NPC.
        /// </summary>
        private void OnClickBtnSubmit()
        {
            if(taskType == NpcTaskType.Daily)//日常任务
            {
                if (npcInfo.curDailyTask == 0)//没有进行中任务，打开对应任务
                {
                    ShowSubmitDialog(true,true);
                    npcInfo.ReceivingDailyTask(taskCfg.id);//接取刷新任务
                }
                else//有任务，打开任务提交页面
                {
                    Main.popMgr.OpenPopup(Main.prefabPaths.PageCommit, npcInfo);
                }
            }
            else//是特殊任务 打开任务提交页面
            {
                Main.popMgr.OpenPopup(Main.prefabPaths.PageCommit, npcInfo);
            }
        }
        /// <summary>
        /// 显示提交对话
        /// </summary>
        /// <param name="noTask">没有刷新任务</param>
        /// <param name="satisfied">是否满足任务要求</param>
        private void ShowSubmitDialog(bool noTask = false,bool satisfied = true)
        {
            curDialogIndex = 0;
            dialogList.Clear();
            Fg_dialog dialogCfg;
            if (noTask)
            {
                dialogCfg = Main.config.Fg_dialog.GetValue(taskCfg.proposed_confirm);
            }
            else
            {
                if (satisfied)
                {
                    dialogCfg = Main.config.Fg_dialog.GetValue(taskCfg.inquiry_complete);
                }
                else
                {
                    dialogCfg = Main.config.Fg_dialog.GetValue(taskCfg.inquiry_unsatisfied);
                }
            }
            for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
            {
                string dialog = Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]);
                dialogList.Add(dialog);
            }
            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
            }
            showTextIE = ShowTextIE(dialogList[curDialogIndex]);
            StartCoroutine(showTextIE);
            canExit = true;
            btnSubmit.gameObject.SetActive(false);
            btnNotSubmit.gameObject.SetActive(false);
        }
        /// <summary>
        /// Declining a new daily task uses proposed_reject and resets arrivalNum to 0. Declining a
        /// task in progress or a special task uses inquiry_cancel.
        /// </summary>
        private void OnClickBtnNotSubmit()//点击了任务放弃按钮
        {
            dialogList.Clear();
            curDialogIndex = 0;
            Fg_dialog dialogCfg;
            if(taskType == NpcTaskType.Daily && npcInfo.curDailyTask == 0)//拒绝新的日常任务
            {
                dialogCfg = Main.config.Fg_dialog.GetValue(taskCfg.proposed_reject);
                npcInfo.arrivalNum = 0;
            }
            else
            {
                dialogCfg = Main.config.Fg_dialog.GetValue(taskCfg.inquiry_cancel);
            }
            for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
            {
                string dialog = Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]);
                dialogList.Add(dialog);
            }
            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
            }
            showTextIE = ShowTextIE(dialogList[curDialogIndex]);
            StartCoroutine(showTextIE);
            canExit = true;
            btnSubmit.gameObject.SetActive(false);
            btnNotSubmit.gameObject.SetActive(false);
        }
        /// <summary>
        /// 根据任务配置和NPC信息设置对话
        /// </summary>
        private void SetDialog()
        {
            GetTaskInfo();

            int dialogkID;
            string taskString = null;
            if (taskType == NpcTaskType.Daily)//日常任务
            {
                if (npcInfo.curDailyTask == 0)
                {
                    dialogkID = taskCfg.proposed_dialog;
                }
                else
                {
                    dialogkID = taskCfg.inquiry_dialog;
                }
                string[] texts = new string[taskCfg.inquiry_text_param.Length];//获得任务参数替换格式化文本
                for (int i = 0; i < taskCfg.inquiry_text_param.Length; i++)
                {
                    texts[i] = Main.config.Fg_language.GetLanguageText(taskCfg.inquiry_text_param[i]);
                }
                taskString = Main.config.Fg_language.GetLanguageText(taskCfg.inquiry_text, texts);
            }
            else//特殊任务
            {
                dialogkID = taskCfg.inquiry_dialog;
            }
            Fg_dialog dialogCfg = Main.config.Fg_dialog.GetValue(dialogkID);
            for (int i = 0; i < dialogCfg.dialog_sentences.Length; i++)
            {
                string dialog;
                // Every sentence gets taskString as its argument when taskString is non-empty.
                if (taskString != null && taskString != "")
                {
                    dialog = Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i], taskString);
                }
                else
                {
                    dialog = Main.config.Fg_language.GetLanguageText(dialogCfg.dialog_sentences[i]);
                }
                dialogList.Add(dialog);
            }
            if (showTextIE != null)
            {
                StopCoroutine(showTextIE);
                AudioManager.Instance.StopAudio("sfx_dialog");
            }
            showTextIE = ShowTextIE(dialogList[curDialogIndex]);
            StartCoroutine(showTextIE);
        }
        /// <summary>
        /// 获得任务信息
        /// </summary>
        private void GetTaskInfo()
        {
            if(npcInfo.specialTask != 0 && npcInfo.specialDialog == 0)
            {
                Log.Info("特殊任务：" + npcInfo.specialTask);
                taskCfg = Main.config.Fg_task.GetValue(npcInfo.specialTask);
                taskType = NpcTaskType.Special;
            }
            else if(npcInfo.curDailyTask == 0)//没有进行中的任务时进行刷新
            {
                int taskId = npcInfo.RandomDailyTask();
                Log.Info("任务刷新："+ taskId);
                taskCfg = Main.config.Fg_task.GetValue(taskId);
                taskType = NpcTaskType.Daily;
            }
            else
            {
                taskCfg = Main.config.Fg_task.GetValue(npcInfo.curDailyTask);
                Log.Info("进行中任务：" + taskCfg.id);
                taskType = NpcTaskType.Daily;

            }
        }
        /// <summary>
        /// 显示一段对话的文本
        /// </summary>
        /// <param name="dialog">显示的文本内容</param>
        /// <returns>为了实现打字机效果，每个字之间需要等待一段时间</returns>
        private IEnumerator ShowTextIE(string dialog)
        {
            sign.SetActive(false);
            AudioManager.Instance.PlayAudio("sfx_dialog", false);
            int index = 0;
            bool jump = false;
            int tagIndex = 0; //遇到两个'>'后结束标签跳过
            dialogBuilder.Clear();
            while (index < dialog.Length)
            {
                dialogBuilder.Append(dialog[index]);
                // The builder was cleared and grows by one character per step, so
                // dialogBuilder[index] is the character just appended.
                if(dialogBuilder[index] == '<')
                {
                    jump = true;
                }
                if(dialogBuilder[index] == '>')
                {
                    tagIndex ++;
                    if(tagIndex == 2)
                    {
                        jump = false;
                        tagIndex = 0;
                    }
                }
                // The last character is always shown, even inside a tag, so the full text appears.
                if (jump == true && index < dialog.Length - 1)//当存在标签时，继续读取下个字符
                {
                    index++;
                    continue;
                }
                index++;
                dialogText.text = dialogBuilder.ToString();
                yield return textInterval;
            }
            showTextIE = null;
            AudioManager.Instance.StopAudio("sfx_dialog");
            sign.SetActive(true);
            // After the last line, the index resets and the list clears; the first time this
            // happens, the buttons appear.
            if (curDialogIndex + 1 >= dialogList.Count)//第一段印完后
            {
                curDialogIndex = 0;
                dialogList.Clear();
                if (isFirstDialog)
                {
                    isFirstDialog = false;
                    ShowButton();
                }
            }
        }
        /// <summary>
        /// Labels come from fixed language keys. A new daily task gets one pair, while a daily task
        /// in progress and a special task share another. The continue sign is hidden while the
        /// choice is pending.
        /// </summary>
        private void ShowButton()
        {
            if (taskType == NpcTaskType.Daily)//日常任务
            {
                if (npcInfo.curDailyTask == 0)
                {
                    btnSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991001");
                    btnNotSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991005");
                }
                else
                {
                    btnSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991002");
                    btnNotSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991003");
                }
            }
            else//特殊任务
            {
                btnSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991002");
                btnNotSubmit.transform.GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText("L_991003");
            }
            btnSubmit.gameObject.SetActive(true);
            btnNotSubmit.gameObject.SetActive(true);
            sign.SetActive(false);
        }
        /// <summary>
        /// Bars before index level − 1 are full, the bar at level − 1 shows favorabilityLevel /
        /// condition, and later bars are hidden. NPC id 801 hides the whole bar group.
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
                    Transform schedule = favorabilityContent.GetChild(i);
                    Image img = schedule.GetChild(0).GetComponent<Image>();
                    if (i < npcInfo.level - 1)
                    {
                        schedule.gameObject.SetActive(true);
                        img.fillAmount = 1;
                    }
                    else if (i == npcInfo.level - 1)
                    {
                        schedule.gameObject.SetActive(true);
                        img.fillAmount = (float)npcInfo.favorabilityLevel / npcInfo.condition;
                    }
                    else
                    {
                        schedule.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
