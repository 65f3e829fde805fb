/*
 * Tracks a special friend whose config key is id*100+level rather than the id*10+level that
 * NpcInfo uses, and levels it up from map completion rates. Setting favorabilityLevel runs
 * Upgrade, which checks favorability, any pending special dialog, the completion of the map tied
 * to the current level and overall completion, and then moves up one level. CheckReward and
 * CheckSideStoryDialog queue a reward or a side-story dialog, and GetCurDialog hands out whichever
 * is pending in a fixed priority, clearing it as it goes. The two HashSets record what has already
 * been queued, so each reward and each side story fires once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    [Serializable]
    public class BusinessmanInfo: NpcInfo
	{
		/// <summary>
		/// Backing field for the overridden level, separate from NpcInfo's own private level field.
		/// </summary>
		private int _level;

		//对应业者特色对话
		public int sideStoryDialog;

		/// <summary>
		/// Reward ids already queued by CheckReward; an id in here is never queued again.
		/// </summary>
		public HashSet<int> rewardAlreadyCheck = new HashSet<int>();

		/// <summary>
		/// Side-story dialog ids already handed out by CheckSideStoryDialog, so each plays once.
		/// </summary>
		public HashSet<int> sideStoryDialogUsedList = new HashSet<int>();

		public BusinessmanInfo() { }

		/// <summary>
		/// Splits the key by 100, so 1205 gives id 12 and level 5. If the config row is missing,
		/// name, dialogs and canDialog keep their defaults. Everyday dialogs go straight into
		/// usedDialog, which is the pool GetCurDialog draws from at random in Auto mode.
		/// </summary>
		public BusinessmanInfo(int friendId)  //传入的参数主要是friendId  配置表里面存储的是friendId，所以把friendId  拆分出来就行
		{

			this.id = friendId / 100;
			this.level = friendId % 100;

			Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(friendId);
			if (cfgFriend == null)
			{
				return;
			}
			this.name = cfgFriend.target_name;
			this.specialDialog = cfgFriend.special_dialog;
			

			for (int i = 0; i < cfgFriend.everyday_dialog.Length; i++)
			{
				this.usedDialog.Add(cfgFriend.everyday_dialog[i]);
			}

			
			canDialog = true;
		}

		public override int level
		{
			get
			{
				return _level;
			}
			set
			{
				_level = value;
				// Level 0 is skipped, so only real levels raise the achievement key; for example,
				// level 3 checks "BUSSINESSMAN_LEVEL_3".
				if (_level != 0)
				{
					AchievementManager.Instance().CheckConditionalAchievement("BUSSINESSMAN_LEVEL_" + _level, true);
				}
			}
		}


		public override int condition
		{
			get
			{
				// With no config row the requirement is 999999, which Upgrade's favorability check
				// cannot pass unless ignoreJudging is set.
				Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(id * 100 + level);
				if (cfgFriend == null)
				{
					return 999999;
				}
				return cfgFriend.condition;
			}
		}
        /// <summary>
        /// Builds a fresh list from the current level's config on every read, and returns an empty
        /// list if the row is missing.
        /// </summary>
        public List<int> uniqueDialog
        {
            get
            {
                List<int> list = new List<int>();
                int friendId = id * 100 + level;
                Fg_friends cfgFriend = Main.config.Fg_friends.GetValue(friendId);
                if (cfgFriend == null)
                {
                    return list;
                }

                for (int i = 0; i < cfgFriend.unique_dialog.Length; i++)
                {
                    list.Add(cfgFriend.unique_dialog[i]);
                }
                return list;
            }
        }

		/// <summary>
		/// 将要领取的奖励   0为无   2000为特产屋   1000为小鱼之谜  80xx为对应区域奖励
		/// </summary>
		public int rewardToBeCollected { get; set; }


		//检查是否可发起支线对话
		public void CheckSideStoryDialog(int spotId)
		{
			// Only spot 2006 has side stories. The else-if chain hands them out strictly in order,
			// one per call and only while no side dialog is pending: the first at once, the second
			// at completion 0.4, the third at 0.75. A rate below the threshold returns without
			// trying a later entry.
			if(spotId == 2006)
			{
				if( !sideStoryDialogUsedList.Contains(8011191) && sideStoryDialog == 0)
				{
					sideStoryDialog = 8011191;
					sideStoryDialogUsedList.Add(8011191);
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
				}
				else if( !sideStoryDialogUsedList.Contains(8011192) && sideStoryDialog == 0 )
				{
					if( Common.Instance().GetSpotCompletionRate(spotId) < 0.4f )
					{
						return;
					}
					sideStoryDialog = 8011192;
					sideStoryDialogUsedList.Add(8011192);
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
				}
				else if( !sideStoryDialogUsedList.Contains(8011193) && sideStoryDialog == 0 )
				{
					if( Common.Instance().GetSpotCompletionRate(spotId) < 0.75f )
					{
						return;
					}
					sideStoryDialog = 8011193;
					sideStoryDialogUsedList.Add(8011193);
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
				}
			}
		}

		public override int favorabilityLevel
		{

			get
			{
				return _favorabilityLevel;
			}
			set
			{
				// Every assignment, including the subtraction inside Upgrade, runs Upgrade again,
				// so surplus favorability can carry the friend up several levels in a row.
				_favorabilityLevel = value;
				Upgrade();
			}
		}

		private int _favorabilityLevel;
		/// <summary>
		/// 获取当前对话
		/// </summary>
		/// <returns></returns>
		public int GetCurDialog(DialogType dialogType ,out bool isUnique, out int rewardId)
		{
			rewardId = 0;
			int dialogId;
			// In Auto mode a dialog is always picked at random from usedDialog. Otherwise the
			// priority is a pending special dialog, then a side-story dialog, then a queued
			// reward, and finally a random unique dialog of the current level. The first three are
			// cleared once returned and send OnCloseBtnChat.
			if( dialogType == DialogType.Auto )
			{
				int index = UnityEngine.Random.Range(0, usedDialog.Count); //旧的NPC在解锁完所有对话之后直接从已使用的里面随机
				dialogId = usedDialog[index];
				isUnique = false;
			}
			//如果有特殊对话
			else if (specialDialog != 0)
			{
				dialogId = specialDialog;
				specialDialog = 0;
				Main.evtMgr.Send(EventType.OnCloseBtnChat);
				isUnique = false;
			}
			else if( sideStoryDialog != 0 )
			{
				dialogId = sideStoryDialog;
				sideStoryDialog = 0;
				Main.evtMgr.Send(EventType.OnCloseBtnChat);
				isUnique = false;
			}
			else if( rewardToBeCollected != 0 )
			{
				// Picks the reward dialog: 2000 and 1000 each have their own, and every other
				// reward id shares one.
				if( rewardToBeCollected == 2000 )
				{
					dialogId = 8010083;
				}
				else if( rewardToBeCollected == 1000 )
				{
					dialogId = 8010085;
				}
				else
				{
					dialogId = 8010082;
				}

				//重设商品
				switch (this.rewardToBeCollected)
				{
					//因为有三个地图提前发生换gift的事件，所以把交换礼物的时机提前到这个，主界面商人gift是已经交换过的
					case 2000:
						gift = 7037;
						break;
					case 2001:
						gift = 7808;
						break;
					case 2002:
						gift = 7209;
						break;
					case 2003:
						gift = 7208;
						break;
					case 2004:
						gift = 7807;
						break;
					case 2005:
						gift = 7207;
						break;
					case 2006:
						gift = 7210;
						break;
					case 1000:
						gift = 7040;
						break;
				}
				// The caller gets the reward id through rewardId, and clearing rewardToBeCollected
				// lets CheckReward queue the next reward.
				rewardId = this.rewardToBeCollected;
				this.rewardToBeCollected = 0;
				Main.evtMgr.Send(EventType.OnCloseBtnChat);
				isUnique = true;
			}
			else
			{
				// uniqueDialog is rebuilt on each read, so Count and the indexer each build their
				// own list from config.
				int index = UnityEngine.Random.Range(0, uniqueDialog.Count); //旧的NPC在解锁完所有对话之后直接从已使用的里面随机
				dialogId = uniqueDialog[index];
				isUnique = true;
			}
			return dialogId;


		}

		public bool isFullLevel()
		{
			// Levels 10 and above make Upgrade return at once.
			return this.level >= 10;
		}


		public void Upgrade(bool ignoreJudging = false)
		{
			if (isFullLevel())
			{
				return;
			}
			if (favorabilityLevel < condition && !ignoreJudging)
			{
				return;
			}
			// specialDialogFinished turns true only once the current special dialog has been
			// consumed, which GetCurDialog does by resetting it to 0. Until then Upgrade stops
			// here.
			if(!specialDialogFinished && specialDialog == 0 )
			{
				specialDialogFinished = true;
			}
			if(!specialDialogFinished)
			{
				return;
			}
			// Each map covers two levels: levels 0 and 1 read map 2001, levels 2 and 3 read map
			// 2002, and so on. Even levels are measured against
			// SHOP_UPGRADE_COMPLETION_CONDITION_1 and odd levels against _2.
			int curMapId = 2000 + level / 2 + 1;
			float result = Common.Instance().GetSpotCompletionRate(curMapId) * 100;
			int targetResult;
			if( level % 2 == 0 )
			{
				targetResult = Main.consts.SHOP_UPGRADE_COMPLETION_CONDITION_1;
			}
			else 
			{
				targetResult = Main.consts.SHOP_UPGRADE_COMPLETION_CONDITION_2;
			}
			//解决计算float引起的偏差
			if(result < targetResult - 0.006 && !ignoreJudging )
			{
				// Reached only when result is more than 0.006 below the target, so a rate of
				// 39.995 against a target of 40 does not stop the upgrade.
				return;
			}
			//全部区域通关度满足要求
			if ( Common.Instance().GetAllCompletionRate() * 100 < Main.consts.SHOP_UPGRADE_ALL_COMPLETION_CONTITION[level] && !ignoreJudging )
			{
				return;
			}

			//推进等级
			Fg_friends oldCfgFriend = Main.config.Fg_friends.GetValue(this.id * 100 + this.level);

			// The next row is checked before level changes, so a missing row leaves level, dialogs
			// and favorability untouched.
			int nextFriendId = this.id * 100 + this.level + 1;
			Fg_friends nextFriend = Main.config.Fg_friends.GetValue(nextFriendId);
			if (nextFriend == null)
			{
				return;
			}
			//解锁对应shopinfo
			level += 1;
			// Blocks the next Upgrade until the new special dialog set below has been played.
			specialDialogFinished = false;
			//刷新特殊对话
			this.specialDialog = nextFriend.special_dialog;
			for (int i = 0; i < nextFriend.everyday_dialog.Length; i++)
			{

				//添加到已使用（普通）对话中
				this.usedDialog.Add(nextFriend.everyday_dialog[i]);

			}
			//升级超出基础条件的好感度会保留到之后
			this.favorabilityLevel -= oldCfgFriend.condition;
			// Any nested upgrade started by the favorability subtraction above sends its own event
			// before this one.
			Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
		}
		//通关度达成判定
		//检查通关度达成情况 若达成则生成对话并解锁奖励
		public void CheckReward( int id)
		{
			//如果特殊对话不为空  即有其他任务未完成               或者已经完成了这种任务  或已有领取表
			if (specialDialog != 0 || rewardAlreadyCheck.Contains(id) || rewardToBeCollected != 0)
			{
				// Nothing is queued while a special dialog is pending, while another reward is
				// waiting, or for an id that was already queued.
				return;
			}

			if (id == 2000)
			{
				//检查特产屋完成度
				if (Common.Instance().GetTreasuresCompletionRate() == 1)
				{
					 rewardToBeCollected = id;
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
					rewardAlreadyCheck.Add(id);
				}
			}
			else if( id == 1000 )
			{
				//检查小鱼之谜完成度
				if ( Common.Instance().GetMiracleCompletionRate() >= 0.999f)
                {
					rewardToBeCollected = id;
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
					rewardAlreadyCheck.Add(id);
				}
			}
			else
			{
				//检查对应区域完成度
				
					foreach (var fishId in Main.model.playerModel.collection.Keys)
					{
						// For a region, every catalogued fish of this spot with an id up to 13000
						// must have exactly three completed goals, and the first one that falls
						// short ends the check. A spot with no such entries passes straight away.
						if (Main.config.Fg_fish.GetValue(fishId).spot == id && fishId <= 13000)
						{
							if ( Main.model.playerModel.collection[fishId] is null ||Main.model.playerModel.collection[fishId].goalsCompleted.Count != 3)
							{
								return;
							}
						}
					}
					// Queues the reward, notifies listeners and records the id so it is never
					// queued again.
					rewardToBeCollected = id;
					Main.evtMgr.Send(EventType.OnBusinussManUpgrade);
					rewardAlreadyCheck.Add(id);
				
			}
		}

	}
}
