/*
 * Shows, hides and times the NPCs of the current scene, driven by events from the framework's
 * event manager. Start hides every NPC object, indexes them by name and walks the current map's
 * unlocked NPCs. It shows those whose arrival countdown has ended and whose leave time remains,
 * and starts an arrival countdown coroutine for the rest. When a countdown reaches zero, ShowNpc
 * activates the NPC and resets its leave time; a leave event or a shortened leave time plays the
 * leave animation and starts the countdown again. Dialog and task events toggle each NPC's
 * ChatSign child, and the npcShowing flag sets how fast countdowns run.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectCode
{
    /// <summary>
    /// Must sit on an object whose npcs list holds scene objects named after the numeric NPC ids,
    /// because every lookup uses npcInfo.id.ToString().
    /// </summary>
    public class NpcControl : MonoBehaviour
    {
        #region 参数
        /// <summary>
        /// 当前场景中的npc集合
        /// </summary>
        public List<GameObject> npcs;
        /// <summary>
        /// Filled in Start from npcs, keyed by GameObject name; a later object with the same name
        /// overwrites an earlier one, and looking up an id with no matching object throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, GameObject> npcsObjectDict = new Dictionary<string, GameObject>();
        
        /// <summary>
        /// Holds the same dictionary object as the current map info, keyed by NPC id, so changes to
        /// the NpcInfo entries are seen by the map model. It stays null until Start runs, so the
        /// handlers below assume Start has already happened.
        /// </summary>
        private Dictionary<int, NpcInfo> unlockNpc;
        
        /// <summary>
        /// 当前场景是否存在NPC是否显示（加快NPC到达或离开的匹配）
        /// </summary>
        private bool npcShowing;

        /// <summary>
        /// Cached and reused by every ChangeLeaveTimeIE run; Consts.NPC_FINISHED_LEAVE_TIME is in
        /// seconds here, unlike the millisecond times stored on NpcInfo.
        /// </summary>
        private WaitForSeconds waitChangeLeaveTimeInterval = new WaitForSeconds(Consts.NPC_FINISHED_LEAVE_TIME);
        #endregion

        #region 生命周期
        private void OnEnable()
        {
            // Each handler is registered with this component as owner, and OnDisable removes
            // exactly the same seven pairs.
            Main.evtMgr.On(EventType.OnNpcLeave, OnRecvNpcLeave, this);
            Main.evtMgr.On(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
            Main.evtMgr.On(EventType.OnStartTaskDialog, OnRecvStartTaskDialog, this);
            Main.evtMgr.On(EventType.OnFinishTaskDialog, OnRecvFinishTaskDialog, this);
            Main.evtMgr.On(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
            Main.evtMgr.On(EventType.OnNpcTaskComplete, OnRecvNpcTaskComplete, this);
            Main.evtMgr.On(EventType.OnNpcUnlock, OnRecvNpcUnlock, this);
        }

        private void OnDisable()
        {
            Main.evtMgr.Off(EventType.OnNpcLeave, OnRecvNpcLeave, this);
            Main.evtMgr.Off(EventType.OnStartManualDialog, OnRevStartManualDialog, this);
            Main.evtMgr.Off(EventType.OnStartTaskDialog, OnRecvStartTaskDialog, this);
            Main.evtMgr.Off(EventType.OnFinishTaskDialog, OnRecvFinishTaskDialog, this);
            Main.evtMgr.Off(EventType.OnFinishManualDialog, OnRevFinishManualDialog, this);
            Main.evtMgr.Off(EventType.OnNpcTaskComplete, OnRecvNpcTaskComplete, this);
            Main.evtMgr.Off(EventType.OnNpcUnlock, OnRecvNpcUnlock, this);

            // Clears the leave-time pause flag on every NPC of every unlocked map, not just this
            // scene's, so no flag set by ChangeLeaveTimeIE stays set after this component is
            // disabled.
            foreach (var mapinfo in Main.model.mapModel.unlockMap.Values)
            {
                foreach (var npcInfo in mapinfo.unlockNpc.Values)
                {
                    npcInfo.isStopCalNcpLeaveTime = false;
                }
            }
        }

        private void Start()
        {
            // Every NPC starts hidden, so only those that CheckNpcState or ShowNpc activate become
            // visible.
            for (int i = 0; i < npcs.Count; i++)
            {
                npcs[i].SetActive(false);
                npcsObjectDict[npcs[i].name] = npcs[i];
            }

            unlockNpc = Main.model.mapModel.curMapInfo.unlockNpc;

            CheckNpcState();
        }

        #endregion

        #region 核心功能
        /// <summary>
        /// 解锁npc
        /// </summary>
        /// <param name="data"></param>
        private void OnRecvNpcUnlock(object[] data)
        {
            // The event value is divided by ten with integer division, so 8023 gives id 802; the
            // call only goes ahead when a scene object with that name exists.
            int id = (int)data[0] / 10;
            
            if (npcsObjectDict.ContainsKey(id.ToString()))
            {
                // Throws if the id has a scene object but no entry in unlockNpc.
                CheckNpcState(id);
            }

        }

        /// <summary>
        /// NPC离开
        /// </summary>
        /// <param name="data"></param>
        private void OnRecvNpcLeave(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;

            // Ignores NPCs that are not in the current map's unlocked set, so leave events for
            // other maps have no effect here.
            if (!unlockNpc.ContainsValue(npcInfo))
            {
                return;
            }

            // Closes all open dialogs before the NPC leaves, so none stays on screen for an NPC
            // that is gone.
            if (npcInfo.isDialoging)
            {
                Main.popMgr.CloseAllDialog();
            }

            GameObject npc = npcsObjectDict[npcInfo.id.ToString()];

            Log.Info(npcInfo.id.ToString() + "伙伴离开！");
            npc.GetComponent<Animator>().SetTrigger("Leave");

            // Rebuilt from the remaining NPCs after this one is marked not showing: the flag stays
            // true only while another NPC is still showing.
            npcShowing = false;
            npcInfo.isShowing = false;
            foreach (var item in unlockNpc.Values)
            {
                if (item.isShowing)
                {
                    npcShowing = true;
                }
            }

            // Starts the return countdown at once, using the remainRefreshTime the caller set.
            StartCoroutine(NpcArriveIE(npcInfo));

        }


        /// <summary>
        /// 检测npc的状态
        /// </summary>
        private void CheckNpcState()
        {
            foreach (var npcInfo in unlockNpc.Values)
            {
                npcInfo.isDialoging = false;
                npcInfo.isStopCalNcpLeaveTime = false;

                // Times are in milliseconds. An NPC is shown right away only when its arrival
                // countdown is over and it still has leave time; all others get a countdown
                // coroutine, even those with both values at zero.
                if (npcInfo.remainRefreshTime <= 0 && npcInfo.remainLeaveTime > 0)
                {
                    Log.Info(
                            $"{npcInfo.id},等级：{npcInfo.level},好感：{npcInfo.favorabilityLevel},对话：{npcInfo.canDialog},任务：{npcInfo.canShowTask}" +
                            $",当前日常任务：{npcInfo.curDailyTask},当前特殊任务：{npcInfo.specialTask}"
                        );

                    GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
                    Transform chatSign = npc.transform.Find("ChatSign");

                    // Sets the baseline from canDialog first, because SetChatSign below can only
                    // switch the sign on, never off.
                    if (npcInfo.canDialog)
                    {
                        chatSign.gameObject.SetActive(true);
                    }
                    else
                    {
                        chatSign.gameObject.SetActive(false);
                    }

                    SetChatSign(npcInfo);

                    npc.SetActive(true);
                    CheckNpcVariation(npc, npcInfo);
                    npcShowing = true;
                }
                else
                {
                    StartCoroutine(NpcArriveIE(npcInfo));
                }

            }
        }

        /// <summary>
        /// 检测指定NPC状态
        /// </summary>
        /// <param name="npcId"></param>
        private void CheckNpcState(int npcId)
        {
            // Unlike the all-NPC version, this resets only isDialoging, leaves
            // isStopCalNcpLeaveTime as it is and does not call SetChatSign.
            NpcInfo npcInfo = unlockNpc[npcId];

            npcInfo.isDialoging = false;

            if (npcInfo.remainRefreshTime <= 0 && npcInfo.remainLeaveTime > 0)
            {
                Log.Info(
                        $"{npcInfo.id},等级：{npcInfo.level},好感：{npcInfo.favorabilityLevel},对话：{npcInfo.canDialog},任务：{npcInfo.canShowTask}" +
                        $",当前日常任务：{npcInfo.curDailyTask},当前特殊任务：{npcInfo.specialTask}"
                        );


                GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
                Transform chatSign = npc.transform.Find("ChatSign");

                if (npcInfo.canDialog)
                {
                    chatSign.gameObject.SetActive(true);
                }
                else
                {
                    chatSign.gameObject.SetActive(false);
                }

                npc.SetActive(true);
                npcShowing = true;
                CheckNpcVariation(npc, npcInfo);
            }
            else
            {
                StartCoroutine(NpcArriveIE(npcInfo));
            }
        }

        /// <summary>
        /// npc抵达计时器
        /// </summary>
        /// <returns></returns>
        private IEnumerator NpcArriveIE(NpcInfo npcInfo)
        {
            // Once per second of real time the countdown drops by 1000 ms, or by only 150 ms while
            // any NPC is showing. For example, 3000 ms takes 3 ticks with no NPC shown but 20
            // ticks (3000 / 150) with one shown.
            Log.Info($"{npcInfo.id}剩余抵达时间：" + (npcInfo.remainRefreshTime / 1000).ToString());

            npcInfo.isShowing = false;
            var waitForSecond = new WaitForSeconds(1.0f);

            do
            {
                yield return waitForSecond;

                npcInfo.remainRefreshTime -= npcShowing ? 150 : 1000;
            }
            while (npcInfo.remainRefreshTime > 0);

            // Clamps the overshoot, such as -150, so a later CheckNpcState sees exactly zero.
            npcInfo.remainRefreshTime = 0;

            ShowNpc(npcInfo);
        }

        /// <summary>
        /// 显示npc
        /// </summary>
        /// <param name="npcInfo"></param>
        private void ShowNpc(NpcInfo npcInfo)
        {
            Log.Info(npcInfo.id.ToString() + "伙伴抵达！");

            Log.Info(
                        $"{npcInfo.id},等级：{npcInfo.level},好感：{npcInfo.favorabilityLevel},对话：{npcInfo.canDialog},任务：{npcInfo.canShowTask}" +
                        $",当前日常任务：{npcInfo.curDailyTask},当前特殊任务：{npcInfo.specialTask}"
                        );

            npcShowing = true;
            npcInfo.isShowing = true;
            npcInfo.arrivalNum += 1;

            // With no special task the NPC only talks; with a special task it also offers the
            // task, and it also talks only when specialDialog is set.
            if (npcInfo.specialTask == 0)
            {
                npcInfo.canDialog = true;
                npcInfo.canShowTask = false;
            }
            else if (npcInfo.specialDialog != 0)
            {
                npcInfo.canDialog = true;
                npcInfo.canShowTask = true;
            }
            else
            {
                npcInfo.canDialog = false;
                npcInfo.canShowTask = true;
            }

            GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
            npc.SetActive(true);
            CheckNpcVariation(npc, npcInfo);
            // Switched on whatever canDialog is, unlike CheckNpcState, which hides it when dialog
            // is off.
            npc.transform.Find("ChatSign").gameObject.SetActive(true);
            // Restarts the stay time in milliseconds; ChangeLeaveTimeIE shortens this value later.
            npcInfo.remainLeaveTime = Consts.NPC_LEAVE_TIME * 1000;

			// The key is built from the id, for example MEET_NPC_802 for NPC 802.
			AchievementManager.Instance().CheckConditionalAchievement("MEET_NPC_" + npcInfo.id.ToString(), true);
		}
		
		#endregion

		#region 对话
		private void OnRevStartManualDialog(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;

            // NPC 801 is skipped by every dialog and task handler here, so its ChatSign is never
            // changed by them.
            if (npcInfo.id == 801)
            {
                return;
            }

            GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
            Transform chatSign = npc.transform.Find("ChatSign");
            chatSign.gameObject.SetActive(false);
        }
        private void OnRecvStartTaskDialog(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;

            if (npcInfo.id == 801)
            {
                return;
            }
			
            GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
            Transform chatSign = npc.transform.Find("ChatSign");
            chatSign.gameObject.SetActive(false);
        }

        private void OnRevFinishManualDialog(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;

            if (npcInfo.id == 801)
            {
                return;
            }
			
            // A pending daily task, or a special task with no special dialog, keeps the sign on
            // and the task offered, skipping the random roll below.
            if (npcInfo.curDailyTask != 0 || (npcInfo.specialTask != 0 && npcInfo.specialDialog == 0))
            {
                GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
                Transform chatSign = npc.transform.Find("ChatSign");
                chatSign.gameObject.SetActive(true);
                npcInfo.canShowTask = true;
                return;
            }

            GameObject npc2 = npcsObjectDict[npcInfo.id.ToString()];
            Transform chatSign2 = npc2.transform.Find("ChatSign");

            // The chance grows 25 points per arrival: arrivalNum 2 gives 50, so integer luck in
            // 0..99 must be below 50. From 4 arrivals on, a task always appears while dailyTasks
            // is not empty.
            int probability = npcInfo.arrivalNum * (1 * 25);
            int luck = UnityEngine.Random.Range(0, 100);
            Log.Info($"刷新任务的概率：{probability}%，随机数：{luck}, 剩余任务：{npcInfo.dailyTasks.Count}");

            if (luck < probability && npcInfo.dailyTasks.Count > 0)
            {
                chatSign2.gameObject.SetActive(true);
                npcInfo.canShowTask = true;
            }
            else
            {

                //减少NPC的离开时间
                StartCoroutine(ChangeLeaveTimeIE(npcInfo));

                chatSign2.gameObject.SetActive(false);
                npcInfo.canShowTask = false;
            }

        }
        private void OnRecvFinishTaskDialog(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;

            if (npcInfo.id == 801)
            {
                return;
            }

            // SetChatSign may set canShowTask to true; only when it stays false is the stay
            // shortened.
            SetChatSign(npcInfo);

            if (!npcInfo.canShowTask)
            {
                StartCoroutine(ChangeLeaveTimeIE(npcInfo));
            }

        }

        private void SetChatSign(NpcInfo npcInfo)
        {
            Fg_task taskData = null;

            // A special task without a special dialog comes before the daily task; with neither id
            // set, nothing here changes.
            if ((npcInfo.specialTask != 0 && npcInfo.specialDialog == 0))
            {
                taskData = Main.config.Fg_task.GetValue(npcInfo.specialTask);
            }
            else if (npcInfo.curDailyTask != 0)
            {
                taskData = Main.config.Fg_task.GetValue(npcInfo.curDailyTask);
            }

            if (taskData != null)
            {
                // The task is marked as offered once its config is found, even if its conditions
                // are not yet met; the sign is only switched on when they are.
                npcInfo.canShowTask = true;

                if (npcInfo.IsMeetTheTaskConditions(taskData))
                {
                    GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
                    Transform chatSign = npc.transform.Find("ChatSign");
                    chatSign.gameObject.SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// 检测形象变化
        /// </summary>
        /// <param name="npc"></param>
        /// <param name="npcInfo"></param>
        private void CheckNpcVariation(GameObject npc, NpcInfo npcInfo)
        {
            // Each listed NPC gets its alternate look once its level reaches the threshold (3 or
            // 4). NPC 802 activates a child object, while the others swap the sprite on both img
            // and outline. Nothing reverts the look below the threshold.
            if (npcInfo.id == 802)
            {
                if (npcInfo.level >= 4)
                {
                    npc.transform.Find("img1").gameObject.SetActive(true);
                    return;
                }
            }
            else if (npcInfo.id == 803)
            {
                if (npcInfo.level >= 4)
                {
                    Main.utils.SetImage(npc.transform.Find("img").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2002/foxnpc2.png");
                    Main.utils.SetImage(npc.transform.Find("outline").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2002/foxnpc2.png");
                    return;
                }
            }
            else if (npcInfo.id == 806)
            {
                if (npcInfo.level >= 4)
                {
                    Main.utils.SetImage(npc.transform.Find("img").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2003/Dog_Doglass_1.png");
                    Main.utils.SetImage(npc.transform.Find("outline").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2003/Dog_Doglass_1.png");
                    return;
                }
            }
            else if (npcInfo.id == 809)
            {
                if (npcInfo.level >= 3)
                {
                    Main.utils.SetImage(npc.transform.Find("img").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2004/seal_1.png");
                    Main.utils.SetImage(npc.transform.Find("outline").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2004/seal_1.png");
                    return;
                }
            }
            else if (npcInfo.id == 810)
            {
                if (npcInfo.level >= 4)
                {
                    Main.utils.SetImage(npc.transform.Find("img").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2005/gecko_1.png");
                    Main.utils.SetImage(npc.transform.Find("outline").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2005/gecko_1.png");
                    return;
                }
            }
            else if (npcInfo.id == 811)
            {
                if (npcInfo.level >= 3)
                {
                    Main.utils.SetImage(npc.transform.Find("img").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2005/cheetah_1.png");
                    Main.utils.SetImage(npc.transform.Find("outline").GetComponent<SpriteRenderer>(), "Assets/Images/Scenes/2005/cheetah_1.png");
                    return;
                }
            }
        }
        private void OnRecvNpcTaskComplete(object[] data)
        {
            NpcInfo npcInfo = data[0] as NpcInfo;
            bool state = (bool)data[1];

            if (npcInfo.id == 801)
            {
                return;
            }

            // While a dialog is open, the dialog handlers own the sign, so this event is ignored.
            if (npcInfo.isDialoging)
            {
                return;
            }

            GameObject npc = npcsObjectDict[npcInfo.id.ToString()];
            Transform chatSign = npc.transform.Find("ChatSign");

            // A completed task (true) always shows the sign. Otherwise the sign is hidden only for
            // NPCs that cannot talk, and left as it is for those that can.
            if (state)
            {
                chatSign.gameObject.SetActive(true);
                return;
            }

            if (!npcInfo.canDialog)
            {
                chatSign.gameObject.SetActive(false);
                return;
            }
        }

        /// <summary>
        /// 改变离开时间
        /// </summary>
        /// <param name="npcInfo"></param>
        /// <returns></returns>
        private IEnumerator ChangeLeaveTimeIE(NpcInfo npcInfo)
        {
            // Marks the NPC's leave time as paused for the wait below; OnDisable also clears this
            // flag.
            npcInfo.isStopCalNcpLeaveTime = true;

            // Subtracts the gap between the full and the minimum stay, in milliseconds, so a stay
            // that had less than that gap left drops to zero or below.
            npcInfo.remainLeaveTime = npcInfo.remainLeaveTime - (Consts.NPC_LEAVE_TIME - Consts.NPC_LEAVE_MIN_TIME) * 1000;

            // Logs seconds: the remaining leave time plus the fixed finishing wait, or only the
            // wait once the time is used up.
            string message = "剩余离开时间变更：" + (npcInfo.remainLeaveTime <= 0 ? Consts.NPC_FINISHED_LEAVE_TIME : npcInfo.remainLeaveTime / 1000 + Consts.NPC_FINISHED_LEAVE_TIME).ToString();
            Log.Info(message);

            yield return waitChangeLeaveTimeInterval;

            npcInfo.isStopCalNcpLeaveTime = false;
            // After the wait, a used-up NPC gets a new random arrival delay in milliseconds and is
            // sent through the leave handler, which starts its return countdown.
            if (npcInfo.remainLeaveTime <= 0)
            {
                npcInfo.remainLeaveTime = 0;
                npcInfo.remainRefreshTime = UnityEngine.Random.Range(Consts.NPC_ARRIVAL_MIN_TIME, Consts.NPC_ARRIVAL_MAX_TIME) * 1000;
               
                OnRecvNpcLeave(new object[] { npcInfo });
            }

        }
        #endregion


    }
}
