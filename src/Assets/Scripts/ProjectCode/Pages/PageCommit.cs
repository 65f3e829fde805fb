/*
 * Runs a popup where the player hands fish from the basket to an NPC for that NPC's current task.
 * Init picks the task and loads its config, then SetUI fills the prompt text, the fish list and
 * the submit button state. Each list row is drawn by ShowOneFishInfo, whose click handler feeds
 * OnClickItem; that keeps the selection list and refreshes the button. On submit, two events are
 * sent, the NPC's SubmitTask receives the selection, and the popup closes itself.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectCode
{
    public class PageCommit : BaseScriptPopup
    {
        /// <summary>
        /// Fish the player has picked for submission; OnClickItem clears it once it is full, so a
        /// new pick starts the selection over instead of growing it.
        /// </summary>
        List<FishInfo> selectFish = new List<FishInfo>();
        /// <summary>
        /// Basket fish that meet the task's requirements, filled by SetFishs; it drives the task
        /// marker on rows and the satisfied flag on submit.
        /// </summary>
        List<FishInfo> taskFish = new List<FishInfo>();
        public Text tips;
        public ScrollViewList svl;
        public Button btnSubmit;
        public Text selectFishNum;
        private NpcInfo npcInfo;

        Color dailyTaskColor = new Color(0.289854f, 0.720095f, 0.8679245f);
        Color specialTaskColor = new Color(1, 0.6124402f, 0f);
        public Image taskSign;
        private Fg_task taskCfg;
        private GameObject currentSelectObject;
        /// <summary>
        /// Set only in Init; it picks the colour scheme and hides non-matching fish in SetFishs.
        /// </summary>
        bool specialTask;

        public override void Init(object[] data)
        {
            base.Init(data);
            npcInfo = data[0] as NpcInfo;
            int taskId = 0;

            // A special task is used only while no special dialog is pending; for example
            // specialTask 5 with specialDialog 1 falls back to the daily task.
            if (npcInfo.specialTask != 0 && npcInfo.specialDialog == 0)
            {
                taskId = npcInfo.specialTask;
                specialTask = true;
            }
            else
            {
                taskId = npcInfo.curDailyTask;
            }

            taskCfg = Main.config.Fg_task.GetValue(taskId);
            // Without a config the method returns before SetUI, so the popup stays unfilled.
            if (taskCfg == null)
            {
                Debug.LogError(string.Format("npcId为{0}的npc在等级为{1}时没有任务但是打开了提交任务的界面,任务id为{2}", npcInfo.id, npcInfo.level,
                    taskId));
                return;
            }

            SetUI();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The cheat flag enables submitting with any selection, even an empty one.
            if (Cheat.fastCommit)
            {
                btnSubmit.interactable = true;
            }

            // Added here and removed in OnDisable so repeated enable cycles keep a single
            // listener.
            btnSubmit.onClick.AddListener(OnClickBtnSubmit);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            btnSubmit.onClick.RemoveListener(OnClickBtnSubmit);
        }

        void OnClickBtnSubmit()
        {
            // Requires at least require_number picked fish unless the cheat flag is on.
            if (selectFish.Count < taskCfg.require_number && !Cheat.fastCommit)
            {
                return;
            }

            // Only the first selected fish is checked against taskFish; an empty selection counts
            // as satisfied.
            bool satisfied = selectFish.Count == 0 || taskFish.Contains(selectFish[0]); //快速提交时可不选鱼
            Main.evtMgr.Send(Framework.EventType.OnSubmitTask, new object[] { taskCfg, satisfied });
            Main.evtMgr.Send(Framework.EventType.OnFishCountChange, null);

            npcInfo.SubmitTask(taskCfg, selectFish, satisfied);

            Main.popMgr.ClosePopup(Main.prefabPaths.PageCommit);
        }

        void SetUI()
        {
            SetTips();
            SetFishs();
            SetSelectFishCount();
        }

        void SetTips()
        {
            var param = new string[taskCfg.inquiry_text_param.Length];

            for (int i = 0; i < taskCfg.inquiry_text_param.Length; i++)
            {
                param[i] = Main.config.Fg_language.GetLanguageText(taskCfg.inquiry_text_param[i]);
            }

            var text = Main.config.Fg_language.GetLanguageText(taskCfg.inquiry_text, param);

            // Takes the hundreds digit of the id: 12405 / 100 = 124, 124 % 10 = 4, so the current
            // map's name is appended.
            var taskMap = taskCfg.id / 100 % 10;

            if (taskMap == 4)
            {
                text += "(" + Main.config.Fg_language.GetLanguageText("L_" + Main.model.mapModel.curMapId) + ")";
            }

            tips.text = text;

            tips.color = specialTask ? specialTaskColor : dailyTaskColor;
            taskSign.color = specialTask ? specialTaskColor : dailyTaskColor;
        }

        private void SetFishs()
        {
            var fishs = Main.model.backPackModel.fishBasket;
            var showFish = new List<object>();
            for (int i = 0; i < fishs.Count; i++)
            {
                var fish = fishs[i];
                var score = Common.Instance().GetFishScore(fish);
                bool tempBoo = false;
                // A fish matches when its config id is listed in requirements, its score cast to
                // FishScore is at most require_quality, and, if require_glitter is 1, it is the
                // Glitter version.
                for (int j = 0; j < taskCfg.requirements.Length; j++)
                {
                    if (fish.fishCfg.id == taskCfg.requirements[j] && score <= (FishScore)taskCfg.require_quality)
                    {
                        if (taskCfg.require_glitter == 1 ? fish.fishVersion == FishVersion.Glitter : true)
                        {
                            // Inserting at index 0 puts matching fish ahead of the rest, in
                            // reverse basket order: matches A then B show as B, A.
                            showFish.Insert(0, fish);
                            taskFish.Add(fish);
                            tempBoo = true;
                            break;
                        }
                    }
                }

                // Non-matching fish are listed only for daily tasks and config ids below 17000;
                // the cheat flag appends the fish regardless.
                if ((!tempBoo && fish.fishCfgId < 17000 && !specialTask) || Cheat.fastCommit)
                {
                    showFish.Add(fish);
                }
            }

            // The list calls ShowOneFishInfo once per row with that row's FishInfo.
            svl.SetData(ShowOneFishInfo, showFish);
        }

        void ShowOneFishInfo(Transform item, object data, int index)
        {
            //背景品质
            var fishInfo = data as FishInfo;
            var spBgQuality = item.Find("Rarity").GetComponent<Image>();
            var assetBgQuality = string.Format("Assets/Images/Quality/bgQuality_{0}.png", fishInfo.fishCfg.rare);
            Main.utils.SetImage(spBgQuality, assetBgQuality);

            //图片
            var imgFish = item.Find("fish").GetComponent<Image>();
            var glitter = item.Find("fish/glitter").gameObject;
            var rainbowGlitter = item.Find("fish/rainbowGlitter").gameObject;
            string assetFish = null;
            // Glitter fish use the sprite with a "1" suffix (id 1003 gives fish_10031.png); a
            // Rainbow score also swaps the normal glitter effect for the rainbow one.
            if (fishInfo.fishVersion == FishVersion.Glitter && Common.Instance().GetFishScore(fishInfo) == FishScore.Rainbow)
            {
                assetFish = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                rainbowGlitter.SetActive(true);
                glitter.SetActive(false);
            }
            else if (fishInfo.fishVersion == FishVersion.Glitter)
            {
                assetFish = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                rainbowGlitter.SetActive(false);
                glitter.SetActive(true);
            }
            else
            {
                assetFish = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + ".png";
                rainbowGlitter.SetActive(false);
                glitter.SetActive(false);
            }

            Main.utils.SetImage(imgFish, assetFish);

            //价格
            var price = item.Find("price/price").GetComponent<Text>();
            price.text = fishInfo.price + "";

            //名称
            var name = item.Find("name").GetComponent<Text>();
            name.text = Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name);
            name.color = Common.Instance().GetDarkTextColorByFisnInfo(fishInfo);
            //重量

            var fishLevel = Common.Instance().GetFishScore(fishInfo);

            var weight = item.Find("weight").GetComponent<Text>();
            weight.text = fishInfo.weight.ToString("F2") + "KG";
            weight.color = Common.Instance().GetQualityTextColorByFishScore(fishLevel);
            //评分
            var assetScore = "Assets/Images/Score/iconScore0" + ((int)fishLevel + 1) + ".png";
            var score = item.Find("score").GetComponent<Image>();
            Main.utils.SetImage(score, assetScore);

            // Task items show neither weight nor score icon.
            if (fishInfo.isTaskItem)
            {
                weight.text = "";
                score.gameObject.SetActive(false);
            }
            else
            {
                score.gameObject.SetActive(true);
            }

            var task = item.Find("task").GetComponent<Image>();
            // The marker takes the same colour as the prompt, so it matches the task type.
            if (taskFish.Contains(fishInfo))
            {
                task.gameObject.SetActive(true);
                task.color = specialTask ? specialTaskColor : dailyTaskColor;
            }
            else
            {
                task.gameObject.SetActive(false);
            }

            var select = item.Find("select");
            if (selectFish.Contains(fishInfo))
            {
                select.gameObject.SetActive(true);
            }
            else
            {
                select.gameObject.SetActive(false);
            }

            var btn = item.GetComponent<Button>();
            // Clearing first leaves only this row's handler even if the same row was bound by an
            // earlier SetData.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnClickItem(select, fishInfo);
            });
        }

        void OnClickItem(Transform select, FishInfo fishInfo)
        {
            if (selectFish.Contains(fishInfo))
            {
                selectFish.Remove(fishInfo);
                select.gameObject.SetActive(false);
            }
            else
            {
                // When the selection is full, every row's select marker under the ScrollRect
                // content is hidden and the list emptied; with require_number 1, clicking another
                // fish simply moves the selection.
                if (selectFish.Count >= taskCfg.require_number)
                {
                    selectFish.Clear();
                    foreach (Transform row in svl.GetComponent<ScrollRect>().content)
                    {
                        row.Find("select").gameObject.SetActive(false);
                    }
                }

                selectFish.Add(fishInfo);
                currentSelectObject = select.gameObject;
                select.gameObject.SetActive(true);
            }

            SetSelectFishCount();
        }

        void SetSelectFishCount()
        {
            // The button is enabled once the count reaches require_number, or always while the
            // cheat flag is on.
            if (selectFish.Count >= taskCfg.require_number || Cheat.fastCommit)
            {
                btnSubmit.interactable = true;
                return;
            }

            btnSubmit.interactable = false;
        }
    }
}
