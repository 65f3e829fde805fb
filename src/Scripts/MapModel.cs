/*
 * Holds per-map progress and the model of unlocked maps. MapInfo counts the fish and trash caught
 * in one map and owns the NPCs unlocked there, keyed by friendId/10. It unlocks the map's second
 * friend once enough fish are caught, and its count setter runs that check. MapModel keeps the
 * unlocked maps and the current one, and starts a fresh game on map 2001. When loading a save it
 * repairs each map: it gives a map with no NPCs its initial one, drops NPCs with no level-1 config
 * and rebuilds fish counts that were never stored from the player's catalogue.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

namespace Framework
{
    [Serializable]
    public class MapInfo
    {
        /// <summary>
        /// -1 marks a count that was never stored, and MapModel.Init replaces it with a sum from
        /// the catalogue.
        /// </summary>
        int _totalFishesCaught = -1;
        public int mapId;

        //伴随功能字段
        public int minigameCooldown = 210;
        public int minigameRemainTime;
        public int minigameStored;
        public bool minigameShow;

        //特殊区域字段
        public int regionalSprinkleBait;//特殊区域每组可抛洒打窝次数
        public float sprinkleBaitRemainTime;
        public int totalTrashCaught;//总共已钓起的垃圾，用于对应区域的钓获率统计
        /// <summary>
        /// Keyed by npcId (friendId / 10), not by friendId.
        /// </summary>
        public Dictionary<int, NpcInfo> unlockNpc = new Dictionary<int, NpcInfo>();//解锁的NPC列表
        public List<int> taskFishs = new List<int>();//区域任务s-e-001要求的鱼类

        public MapInfo() { }
        /// <summary>
        /// The initial friend is unlocked before the count is set, so the count setter's
        /// CheckNpcUnlock already sees one NPC.
        /// </summary>
        public MapInfo(int _mapId)
        {
            mapId = _mapId;
            UnlockNpc(mapCfg.initial_friend);
            totalFishesCaught = 0;
        }

        /// <summary>
        /// Looked up from config on every read; the setter only copies the row's id.
        /// </summary>
        public Fg_spot mapCfg
        {
            get { return Main.config.Fg_spot.GetValue(mapId); }
            set { mapId = value.id; }
        }

        /// <summary>
        /// 以区域为维度的总共已钓起的鱼
        /// </summary>
        public int totalFishesCaught
        {
            get => _totalFishesCaught;
            set
            {
                _totalFishesCaught = value;
                CheckNpcUnlock();
            }
        }

        public void CheckNpcUnlock(bool ignoreCondition = false)
        {
            // The non-short-circuit | still evaluates the fish count, and ignoreCondition alone
            // forces the unlock. Requiring exactly one NPC means the second friend is added once,
            // and never to a map that has none or two.
            if (totalFishesCaught >= Consts.Instance().UNLOCK_NPC_FISH_NUMBER | ignoreCondition)
            {
                if (this.unlockNpc.Count == 1)
                {
                    this.UnlockNpc(this.mapCfg.secondary_friend);
                    Main.evtMgr.Send(EventType.OnNpcUnlock, this.mapCfg.secondary_friend);
                    Log.Info("解锁NPC：" + this.mapCfg.secondary_friend);
                }
            }
        }

        public void UnlockNpc(int id)
        {
            // For example, friendId 1234 becomes key 123, and its NpcInfo starts at level 4.
            int npcId = id / 10;  //friendId / 10  才是npcId
            if (this.unlockNpc.ContainsKey(npcId))
            {
                Debug.LogError(string.Format("id为{0}的Npc已经存在了，请不要重复添加!!!", npcId));
            }
            else
            {
                // This test runs after the duplicate check, so id 0 logs an error only when key 0
                // already exists and is otherwise ignored.
                if (id == 0)
                {
                    return;
                }
                NpcInfo npcInfo = new NpcInfo(id);
                this.unlockNpc.Add(npcId, npcInfo);
            }

        }
        /// <summary>
        /// Only NPCs that are currently present are checked, meaning their remaining leave time is
        /// above 0 or their countdown is stopped. The special task is used once its proposal dialog
        /// has been played, and otherwise the current daily task. OnNpcTaskComplete carries whether
        /// the basket meets the task, so it is sent for both outcomes.
        /// </summary>
        public void CheckNpcTask()
        {
            foreach (var npc in unlockNpc.Values)
            {
                if (npc.remainLeaveTime > 0 || npc.isStopCalNcpLeaveTime)
                {
                    Fg_task cfg = null;

                    if (npc.specialTask != 0 && ( npc.specialDialog == 0 ))
                    {
                        cfg = Main.config.Fg_task.GetValue(npc.specialTask);
                    }

                    else if (npc.curDailyTask != 0)
                    {
                        cfg = Main.config.Fg_task.GetValue(npc.curDailyTask);
                    }

                    if (cfg != null)
                    {
                        if (npc.IsMeetTheTaskConditions(cfg))
                        {
                            Main.evtMgr.Send(EventType.OnNpcTaskComplete, npc, true);
                        }
                        else
                        {
                            Main.evtMgr.Send(EventType.OnNpcTaskComplete, npc, false);
                        }

                    }
                }
            }
        }
    }
    public class MapModel: IModel
    {
        //save
        public Dictionary<int, MapInfo> unlockMap = new Dictionary<int, MapInfo>();
        /// <summary>
        /// Returns 0 when no map is selected; the setter ignores ids that are not in unlockMap.
        /// </summary>
        public int curMapId
        {
            get
            {
                if (curMapInfo == null)
                {
                    return 0;
                }
                else
                {
                    return curMapInfo.mapCfg.id;
                }

            }
            set
            {
                if (unlockMap.TryGetValue(value, out MapInfo newMapInfo))
                {
                    curMapInfo = newMapInfo;
                }
            }
        }

        public MapInfo curMapInfo { get; private set; }

        /// <summary>
        /// Sums every unlocked map's count on each read.
        /// </summary>
        public int allFishesCaught
        {
            get
            {
                int result = 0;
                foreach(var mapInfo in unlockMap.Values)
                {
                    result += mapInfo.totalFishesCaught;
                }
                return result;
            }
        }

        public int allTrashCaught
        {
            get
            {
                int result = 0;
                foreach (var mapInfo in unlockMap.Values)
                {
                    result += mapInfo.totalTrashCaught;
                }
                return result;
            }
        }

        /// <summary>
        /// The game starts with only map 2001 when there is no save, a save without map data, or a
        /// saved mapId of 0. curMapInfo is set before the Add because curMapId reads it.
        /// </summary>
        public void Init(ISaveData saveData = null)
        {
            MapData data = saveData as MapData;
            if(data == null)
            {
                //无存档全是新对象
                 curMapInfo = new MapInfo(2001);
                    unlockMap.Add(curMapId, curMapInfo);
            }
            else
            {
                if(data.unlockMap != null)
                {
                    //有存档
                    if (data.mapId != 0)
                    {
                        // The saved dictionary replaces the current one before the saved map is
                        // selected; an id missing from it leaves curMapInfo as it was.
                        this.unlockMap = data.unlockMap;
                        curMapId = data.mapId;

                        foreach (var mapInfo in this.unlockMap.Values)
                        {
                            //小于一定数量npc只初始化一个
                            if (mapInfo.unlockNpc.Count == 0)
                            {
                                //初始化起始地图解锁npc
                                mapInfo.UnlockNpc(mapInfo.mapCfg.initial_friend);
                            }
                            //移除错误npc
                            foreach (var npcId in mapInfo.unlockNpc.Keys.ToList())
                            {
                                // Each NPC is checked against its level-1 row. ToList copies the
                                // keys so entries can be removed inside the loop.
                                var config = Main.config.Fg_friends.GetValue(npcId * 10 + 1);
                                if (config is null)
                                {
                                    mapInfo.unlockNpc.Remove(npcId);
                                    Log.Info("删除错误npc: " + npcId);
                                }
                            }

                            // Adds the gotNum of every catalogued fish with an id up to 17000
                            // whose spot is this map. Assigning the total also runs
                            // CheckNpcUnlock.
                            if (mapInfo.totalFishesCaught == (-1))
                            {
                                int fishCount = 0;
                                foreach( var fishId in Main.model.playerModel.collection.Keys)
                                {
                                    if (fishId <= 17000)
                                    {
                                        if( (Main.model.playerModel.collection[fishId] != null )&& Main.config.Fg_fish.GetValue(fishId).spot == mapInfo.mapId)
                                        {
                                            fishCount += Main.model.playerModel.collection[fishId].gotNum;
                                        }                                        
                                    }
                                }
                                mapInfo.totalFishesCaught = fishCount;
                                Log.Info("根据图鉴计算钓鱼数量 "+mapInfo.mapId+": "+ mapInfo.totalFishesCaught);
                            }
                        }
                    }
                    else
                    {
                        //按道理不存在这种情况，playerInfo存在一定有mapInfo
                        curMapInfo = new MapInfo(2001);
                        unlockMap.Add(curMapId, curMapInfo);
                    }
                }
                else
                {
                    //有moduleData但是没有地图信息存储，也是新对象
                    curMapInfo = new MapInfo(2001);
                    unlockMap.Add(curMapId, curMapInfo);
                }
            }
        }
        /// <summary>
        /// Drops every map and starts again from a new map 2001.
        /// </summary>
        public void ReSet()
        {
            unlockMap.Clear();
            curMapInfo = new MapInfo(2001);
            unlockMap.Add(curMapId, curMapInfo);
        }
    }
}
