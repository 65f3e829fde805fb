/*
 * Stores one NPC's progress: level, favorability, dialog queues, tasks and gift. Config rows are
 * keyed by id*10+level, so dailyTasks, map and condition are read from config again on each
 * access. Dialogs are served special first, then each everyday dialog once in order, then at
 * random from those already used. Submitting a task removes the offered fish from the basket for
 * coins and grants items and favorability. Once favorability reaches the level's condition,
 * UnlockUpgradeTask either upgrades at once or opens a special task whose submission performs the
 * upgrade, and surplus favorability carries forward.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    [Serializable]
    public class NpcInfo
    {
        private int _level;

        //商品不用保存，商品是gift表按等级配的

        //靠近触发对话
        /// <summary>
        /// 未对话列表
        /// </summary>
        public List<int> notUsedDialog = new List<int>();
        /// <summary>
        /// 已使用列表
        /// </summary>
        public List<int> usedDialog = new List<int>();

        public int gift;  //每日刷新之后视为是0， 交易过会更改成玩家买的ID
        public long remainRefreshTime;
        /// <summary>
        /// npc是否显示
        /// </summary>
        public bool canDialog; //这个用于判别当前这个npc到来的任务是否已经完成，比如刚刚还取得了一个任务，但这个提交任务的ncp一生成这个任务就已经完成了，就会造成这个对话已经被触发过了的bug            npc取消激活之后直接置true

        //这个对话目前是由npc的距离来触发的，当距离结束之后，这个属性被置true，即允许下一次对话触发，对话进入时设置为false     

        public bool canShowTask;//该npc目前是否可以显示任务了
        public bool isDialoging; //是否已经被触发过对话了
        public bool isShowing;//npc是否已经被显示了（刷新了npc箱子）
        public bool isStopCalNcpLeaveTime;
        /// <summary>
        /// CheckNpcTask treats only values above 0 as the NPC being present.
        /// </summary>
        public long remainLeaveTime = -1000;
        public bool specialDialogFinished = true;
        private int _arrivalNum;//到来一次

        public NpcInfo() { }
        /// <summary>
        /// Splits the key by 10, so 1234 gives id 123 and level 4. With no config row only id and
        /// level are set.
        /// </summary>
        public NpcInfo(int friendId)  //传入的参数主要是friendId  配置表里面存储的是friendId，所以把friendId  拆分出来就行
        {

            this.id = friendId / 10;
            this.level = friendId % 10;

            Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(friendId);
            if (cfgFriend == null)
            {
                return;
            }

            this.name = cfgFriend.target_name;
            this.specialDialog = cfgFriend.special_dialog;
            gift = cfgFriend.gift;

            for (int i = 0; i < cfgFriend.everyday_dialog.Length; i++)
            {
                this.notUsedDialog.Add(cfgFriend.everyday_dialog[i]);
            }
            for (int i = 0; i < cfgFriend.daily_task.Length; i++)
            {
                dailyTasks.Add(cfgFriend.daily_task[i]);
            }
            remainRefreshTime = 120000;  //这个不知道是干什么的
            canDialog = true;
            canShowTask = false;
        }

        public int id { get; set; }
        public virtual int level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
                //npc等级最大时触发成就
                if (_level == 4)
                {
                    // Level 4 fires both NPC achievement checks, including when the constructor or
                    // Upgrade sets it.
                    AchievementManager.Instance().CheckConditionalAchievement("NPC_LEVEL_MAX_" + id, true);
                    AchievementManager.Instance().CheckAllNpcLevelMax();
                }
            }
        }
        public string name { get; set; }
        public virtual int map
        {
            get
            {
                Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(id * 10 + level);
                if (cfgFriend == null)
                {
                    // Falls back to map 2000 when the row is missing.
                    return 2000;
                }
                return cfgFriend.map;
            }
        }
        public float[] boxPos { get; set; }
        public int specialDialog { get; set; }
        /// <summary>
        /// Builds a new list on each read, so changes made to the returned list are not kept.
        /// </summary>
        public List<int> dailyTasks
        {
            get
            {
                List<int> list = new List<int>();
                int friendId = id * 10 + level;
                Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(friendId);
                if (cfgFriend == null)
                {
                    return list;
                }

                for (int i = 0; i < cfgFriend.daily_task.Length; i++)
                {
                    list.Add(cfgFriend.daily_task[i]);
                }
                return list;
            }
        }
        public int curDailyTask { get; set; }
        public int specialTask { get; set; }
        public virtual int condition
        {
            get
            {
                Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(id * 10 + level);
                if (cfgFriend == null)
                {
                    // Returns 100 when the row is missing; a condition of 0 in config marks full
                    // level (see isFullLevel).
                    return 100;
                }
                return cfgFriend.condition;
            }
        }
        public virtual int favorabilityLevel { get; set; }

        public int arrivalNum
        {
            get
            {
                return _arrivalNum;
            }
            set
            {
                _arrivalNum = value;
            }
        }

        public bool item1Unlocked
        {
            get
            {
                // All three item flags are false for id 801.
                if (id == 801)
                {
                    return false;
                }

                // True once level is at least 2 and the current gift differs from the gift
                // configured for level 2.
                return level >= 2 &&
                    this.gift != Main.config.Fg_friends.GetValue(this.id * 10 + 2).gift;
            }
        }

        public bool item2Unlocked
        {
            get
            {
                if (id == 801)
                {
                    return false;
                }

                // True when the catalogue holds the first fish required by the level-2 special
                // task.
                return Main.model.playerModel.collection.ContainsKey(
                    Main.config.Fg_task.GetValue(Main.config.Fg_friends.GetValue(id * 10 + 2).special_task).requirements[0]);
            }
        }

        public bool item3Unlocked
        {
            get
            {
                if (id == 801)
                {
                    return false;
                }

                // Same rule as item1Unlocked, checked against level 4 and its configured gift.
                return level >= 4 &&
                    this.gift != Main.config.Fg_friends.GetValue(this.id * 10 + 4).gift;
            }
        }

        public int GetCurDialog()    //获得当前对话
        {
            int dialogId;
            //如果有特殊对话
            if (this.specialDialog != 0)
            {
                dialogId = this.specialDialog;
                this.specialDialog = 0;
            }
            //有一次性的对话
            else if (notUsedDialog.Count > 0)
            {
                // The oldest unread dialog moves to usedDialog, so it plays once before joining
                // the random pool.
                dialogId = notUsedDialog[0];
                notUsedDialog.RemoveAt(0);
                usedDialog.Add(dialogId);
            }
            else
            {
                //重复的对话
                int index = UnityEngine.Random.Range(0, usedDialog.Count); //旧的NPC在解锁完所有对话之后直接从已使用的里面随机
                dialogId = usedDialog[index];
            }
            return dialogId;
            

        }

        //解锁升级任务
        public void UnlockUpgradeTask()
        {
            // Stops when the NPC is at full level, when favorability is below condition, or when a
            // special task is already open, so the same task is never opened twice.
            if (isFullLevel())
            {
                return;
            }
            if (favorabilityLevel < condition)
            {
                return;
            }
            if (this.specialTask != 0)
            {
                return;
            }
            Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(this.id * 10 + this.level);
            //判断升级是否需要任务     无特殊任务则直接升级
            if (cfgFriend.special_task == 0)
            {
                // With no special task configured, the level goes up at once.
                Upgrade();
            }
            else
            {
                // The task's proposal dialog becomes the special dialog, and CheckNpcTask waits
                // for it to be played before checking the task.
                this.specialTask = cfgFriend.special_task;
                this.specialDialog = Main.config.Fg_task.GetValue(cfgFriend.special_task).proposed_dialog;

                //管理器的解锁升级任务要求的鱼
                Fg_task taskCfg = Main.config.Fg_task.GetValue(this.specialTask);
                //获取地图信息
                if (Main.model.mapModel.unlockMap.TryGetValue(cfgFriend.map, out MapInfo mapInfo))
                {
                    for (int i = 0; i < taskCfg.requirements.Length; i++)
                    {
                        mapInfo.taskFishs.Add(taskCfg.requirements[i]);
                    }

                }

            }
        }
        public void Upgrade()
        {

            //推进等级
            Fg_friends oldCfgFriend = Main.config.Fg_friends.GetValue(this.id * 10 + this.level);


            // Level is raised first so the new key can be formed, and a missing row rolls it back
            // and leaves everything else unchanged.
            level += 1;
            int newFriendId = this.id * 10 + this.level;
            Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(newFriendId);
            if (cfgFriend == null)
            {
                level -= 1;
                return;
            }
            //刷新对话

            this.specialDialog = cfgFriend.special_dialog;
            for (int i = 0; i < cfgFriend.everyday_dialog.Length; i++)
            {
                notUsedDialog.Add(cfgFriend.everyday_dialog[i]);
            }

            //刷新日常任务
            dailyTasks.Clear();
            for (int i = 0; i < cfgFriend.daily_task.Length; i++)
            {
                dailyTasks.Add(cfgFriend.daily_task[i]);
            }

            //刷新礼物
            this.favorabilityLevel -= oldCfgFriend.condition;
            // Favorability has just been reduced by the old condition, so 130 against a condition
            // of 100 leaves 30 for the next level. The gift resets to the new level's row.
            this.gift = cfgFriend.gift;
        }
        public bool isFullLevel()
        {
            // A zero condition in config marks full level; a missing row reads as 100, so it does
            // not count as full.
            return condition == 0;
        }

        public int RandomDailyTask() //每日刷新投稿清单
        {
            // Picks uniformly among the current level's daily tasks.
            int index = UnityEngine.Random.Range(0, this.dailyTasks.Count);
            return this.dailyTasks[index];
        }

        public void ReceivingDailyTask(int dailyTaskId)
        {
            // Only ids in the current level's list are accepted; any other id logs an error and
            // leaves curDailyTask unchanged.
            if (dailyTasks.Contains(dailyTaskId))
            {
                this.curDailyTask = dailyTaskId;
            }
            else
            {
                Debug.LogError(string.Format("任务id为{0}不是日常任务！！！！", dailyTaskId));
            }
        }


        //提交任务
        public void SubmitTask(Fg_task taskcfg, List<FishInfo> fishInfos, bool satisfied = true)
        {
            // The task must be the NPC's current daily task when its type is 1, or its open
            // special task otherwise. A null or mismatched task only logs an error. For daily
            // tasks, TASK_WRONGLY_COMMIT is checked with true when the submission did not meet the
            // requirements.
            if ( taskcfg != null && taskcfg.id == (taskcfg.type == 1 ? this.curDailyTask : this.specialTask))
            {
                //type = 1 for regular task
                if( taskcfg.type == 1 )
                {
                    SubmitDailyTask(taskcfg, fishInfos, satisfied);
                    AchievementManager.Instance().CheckConditionalAchievement("TASK_WRONGLY_COMMIT",!satisfied);
                }
                else
                {
                    SubmitSpecialTask(taskcfg, fishInfos);
                }
                // Both kinds of task count toward the completion total and its numeric
                // achievements.
                Main.model.playerModel.timesOfTasksComplete++;
                AchievementManager.Instance().CheckNumericCategory(NumericAchCategory.Task
                    , Main.model.playerModel.timesOfTasksComplete);
            }
            else
            {
                Debug.LogError("提交任务失败！！！");
            }
        }
        /// <summary>
        /// 提交日常任务
        /// </summary>
        /// <param name="taskcfg"></param>
        /// <param name="fishInfos"></param>
        /// <param name="satisfied">任务需求是否被完成</param>
        public void SubmitDailyTask(Fg_task taskcfg, List<FishInfo> fishInfos, bool satisfied)
        {
            if (taskcfg.id == this.curDailyTask)
            {
                // Cleared first, so the UnlockUpgradeTask call below and later checks see no daily
                // task.
                curDailyTask = 0;


                // An unmet submission still earns 1 favorability and one of each reward item. A
                // met one earns the task's favorability and the full item counts.
                if ( !satisfied )
                {
                    this.favorabilityLevel += 1;

                    for (int i = 0; i < taskcfg.items.Length; i++)
                    {

                        Main.model.backPackModel.AddItem(taskcfg.items[i][0], 1); // 放入道具进背包
                    }
                }
                else
                {
                    //刷新任务和好感度
                    this.favorabilityLevel += taskcfg.favorability;
                    //通知背包去增加道具   server 类到mode和cfg     server给model传通知，mode给控制类通知，控制类就能用了
                    for (int i = 0; i < taskcfg.items.Length; i++)
                    {
                        Main.model.backPackModel.AddItem(taskcfg.items[i][0], taskcfg.items[i][1]); // 放入道具进背包
                    }
                }
                // Runs after favorability is raised, so this submission can open the upgrade task
                // or level the NPC up directly.
                UnlockUpgradeTask();

                // 销毁鱼

                int fishPriceTotal = 0;
                // Each offered fish is removed from the basket and its price added to the payout;
                // fish priced 30 and 50 pay 80 coins.
                for (int i = fishInfos.Count - 1; i >= 0; i--)
                {
                    var fishInfo = fishInfos[i];
                    fishPriceTotal += fishInfo.price;
                    Main.model.backPackModel.fishBasket.Remove(fishInfo);
                }
                // 增加金币
                Main.model.backPackModel.AddCoin(fishPriceTotal, true);

                // Resets the arrival counter once a daily task is handed in.
                arrivalNum = 0;
            }
            else
            {
                Debug.LogError(string.Format("要提交的任务与当前的日常任务不是同一个任务，id为{0}", taskcfg.id));
            }
        }


        /// <summary>
        /// 提交特殊任务
        /// </summary>
        public void SubmitSpecialTask(Fg_task taskCfg , List<FishInfo> fishInfos)
        {
            // A special task has no unmet path: its favorability and full items are always
            // granted, and Upgrade then raises the level without checking favorability.
            if (taskCfg.id == this.specialTask)
            {
                this.specialTask = 0;
                this.favorabilityLevel += taskCfg.favorability;

                for (int i = 0; i < taskCfg.items.Length; i++)
                {
                    Main.model.backPackModel.AddItem(taskCfg.items[i][0], taskCfg.items[i][1]); // 放入道具进背包
                }


                int fishPriceTotal = 0;
                for (int i = fishInfos.Count - 1; i >= 0; i--)
                {
                    var fishInfo = fishInfos[i];
                    fishPriceTotal += fishInfo.price;
                    Main.model.backPackModel.fishBasket.Remove(fishInfo);
                }
                Main.model.backPackModel.AddCoin(fishPriceTotal, true);

                Upgrade();
            }
            else
            {
                Debug.LogError(string.Format("要提交的任务与当前的日常任务不是同一个任务，id为{0}", taskCfg.id));
            }

        }
        /// <summary>
        /// Only the current daily task can be given up; any other id logs an error.
        /// </summary>
        public void GiveUpDailyTask(int taskId)
        {
            if (taskId == this.curDailyTask)
            {
                this.curDailyTask = 0;
            }
            else
            {
                Debug.LogError(string.Format("要放弃的任务与当前的日常任务不是同一个任务，id为{0}", taskId));
            }
        }

        //判断任务条件是否满足
        public bool IsMeetTheTaskConditions(Fg_task taskcfg)
        {
            // Counts basket fish that match a required id, have a score no higher than
            // require_quality once cast to int, and are glitter when require_glitter is 1. It
            // returns true as soon as the count reaches require_number, so a require_number of 2
            // needs two such fish.
            List<FishInfo> fishList = Main.model.backPackModel.fishBasket;

            int count = 0;  //用于统计符合条件的鱼有几条
            for (int i = 0 ; i < fishList.Count ; i++)
            {
                var fishInfo = fishList[i];
                var score = Common.Instance().GetFishScore(fishInfo);
                for (int j = 0; j < taskcfg.requirements.Length; j++)
                {
                    if (((fishInfo.fishCfg.id == taskcfg.requirements[j]) 
                        && (int)score <= taskcfg.require_quality)
                        &&
                        (taskcfg.require_glitter == 1? (fishInfo.fishVersion == FishVersion.Glitter) : true))
                    {
                        count++;

                        if (count >= taskcfg.require_number)
                        {
                            return true;
                        }
                    }
                }
                
            }

            return false;
        }

    }


}
