/*
 * A debug panel whose buttons grant money, items, decorations and fish, fill the fish catalog and
 * unlock NPCs, and whose toggles switch timing values in Consts between fast settings and normal
 * ones. OnEnable copies the four static flags back onto the toggles and then wires every button
 * and toggle to its handler. OnDisable removes the same listeners, so enabling the panel again
 * does not stack duplicate handlers. The static flags outlive the panel object, which is how
 * toggle state survives closing and reopening. Each handler writes straight into Main.model or
 * Consts, and two of them send an event through Main.evtMgr so views can refresh.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectCode
{
    public class Cheat : MonoBehaviour
    {
        public Button addMoney;
        public Button unlockCatalog;
        public Button shopUpgrade;
        public Button addItem;
        public Button addDecor;
        public Button addFish;
        public Button unlockNpc;
        public Toggle npcRefresh;
        public Toggle npcFastUprade;
        public Toggle npcFastCommit;
        public Toggle minigameFast;
        public Button close;
        /// <summary>
        /// Static, so the flags keep their values while the panel is inactive and can be read from
        /// other classes without a reference to this panel; OnEnable reads them back into the
        /// toggles.
        /// </summary>
        public static bool fastRefresh = false;
        public static bool fastUpgrade = false;
        public static bool fastCommit = false;
        public static bool fastMinigame = false;

        private void OnEnable()
        {
            // Toggles are set before their listeners are attached, so restoring isOn here does not
            // run the handlers again and re-apply the timing constants.
            npcRefresh.isOn = fastRefresh;
            npcFastUprade.isOn = fastUpgrade;
            npcFastCommit.isOn = fastCommit;
            minigameFast.isOn = fastMinigame;
            addMoney.onClick.AddListener(AddMoney);
            unlockCatalog.onClick.AddListener(UnlockCatalog);
            shopUpgrade.onClick.AddListener(ShopUpgrade);
            addItem.onClick.AddListener(AddItem);
            addDecor.onClick.AddListener(AddDecor);
            addFish.onClick.AddListener(AddFish);
            unlockNpc.onClick.AddListener(UnlockNpc);
            npcRefresh.onValueChanged.AddListener(NpcRefresh);
            npcFastUprade.onValueChanged.AddListener(NpcFastUpgrade);
            npcFastCommit.onValueChanged.AddListener(NpcFastCommit);
            minigameFast.onValueChanged.AddListener(MiniGameFastRefresh);
            close.onClick.AddListener(ClickClose);
        }

        private void OnDisable()
        {
            addMoney.onClick.RemoveListener(AddMoney);
            unlockCatalog.onClick.RemoveListener(UnlockCatalog);
            shopUpgrade.onClick.RemoveListener(ShopUpgrade);
            addItem.onClick.RemoveListener(AddItem);
            addDecor.onClick.RemoveListener(AddDecor);
            addFish.onClick.RemoveListener(AddFish);
            unlockNpc.onClick.RemoveListener(UnlockNpc);
            npcRefresh.onValueChanged.RemoveListener(NpcRefresh);
            npcFastUprade.onValueChanged.RemoveListener(NpcFastUpgrade);
            npcFastCommit.onValueChanged.RemoveListener(NpcFastCommit);
            minigameFast.onValueChanged.RemoveListener(MiniGameFastRefresh);
            close.onClick.RemoveListener(ClickClose);
        }

        /// <summary>
        /// On sets the four NPC arrival and leave constants to short values; off restores 900, 600,
        /// 300 and 1200.
        /// </summary>
        private void NpcRefresh(bool isOn)
        {
            fastRefresh = isOn;
            if (isOn)
            {
                Consts.NPC_ARRIVAL_MAX_TIME = 5;
                Consts.NPC_ARRIVAL_MIN_TIME = 5;
                Consts.NPC_LEAVE_MIN_TIME = 5;
                Consts.NPC_LEAVE_TIME = 30;
                // Changing the constants does not touch timers already running, so NPCs unlocked
                // on the current map get theirs shortened too: a positive refresh countdown
                // becomes 3000, a leave countdown above 5000 is capped at 5000, and a refresh
                // timer at 0 or below is left alone.
                foreach (NpcInfo _npc in Main.model.mapModel.curMapInfo.unlockNpc.Values)
                {
                    if (_npc.remainRefreshTime > 0)
                    {
                        _npc.remainRefreshTime = 3000;
                    }
                    if (_npc.remainLeaveTime > 5000)
                    {
                        _npc.remainLeaveTime = 5000;
                    }
                }
            }
            else
            {
                // Turning off restores only these four constants; NPC timers shortened while the
                // toggle was on keep their shortened values.
                Consts.NPC_ARRIVAL_MAX_TIME = 900;
                Consts.NPC_ARRIVAL_MIN_TIME = 600;
                Consts.NPC_LEAVE_MIN_TIME = 300;
                Consts.NPC_LEAVE_TIME = 1200;

            }
        }

        /// <summary>
        /// Switches Consts.DIALOG_ADD_FAVORABLE between 4 when on and 1 when off.
        /// </summary>
        private void NpcFastUpgrade(bool isOn)
        {
            fastUpgrade = isOn;
            if (isOn)
            {
                Consts.DIALOG_ADD_FAVORABLE = 4;
            }
            else
            {
                Consts.DIALOG_ADD_FAVORABLE = 1;
            }
        }

        /// <summary>
        /// Only records the flag in the static field; no constant or model value is changed here.
        /// </summary>
        private void NpcFastCommit(bool isOn)
        {
            fastCommit = isOn;
        }

        /// <summary>
        /// On sets both minigame cooldown bounds to 0; off restores 1200 for the maximum and 600
        /// for the minimum.
        /// </summary>
        private void MiniGameFastRefresh(bool isOn)
        {
            fastMinigame = isOn;
            if (isOn)
            {
                Consts.MINIGAME_MAX_COOLDOWN = 0;
                Consts.MINIGAME_MIN_COOLDOWN = 0;
            }
            else
            {
                Consts.MINIGAME_MAX_COOLDOWN = 1200;
                Consts.MINIGAME_MIN_COOLDOWN = 600;
            }
        }

        private void ShopUpgrade()
        {
            Main.model.backPackModel.businessmanInfo.Upgrade(true);
        }

        private void ClickClose()
        {
            // Deactivating the object runs OnDisable, which removes every listener added in
            // OnEnable.
            gameObject.SetActive(false);
        }

        private void UnlockCatalog()
        {
            // Covers every fish config with an id below 19900.
            foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
            {
                if (fishCfg.id < 19900)
                {
                    // Each entry is built with the config's weight[1], then marked with 30 caught,
                    // all three goals and a new badge; the dictionary assignment replaces any
                    // existing entry for that fish, so its real progress is overwritten.
                    FishCataLogInfo info = new FishCataLogInfo(true, fishCfg.weight[1]);
                    info.gotNum = 30;
                    info.goalsCompleted.Add(FishGoals.NumReached);
                    info.goalsCompleted.Add(FishGoals.WeightReached);
                    Main.model.playerModel.collection[fishCfg.id] = info;
                    info.goalsCompleted.Add(FishGoals.GlitterUnlocked);
                    info.newBadge = true;
                }
            }
            // One event after the loop rather than one per fish.
            Main.evtMgr.Send(EventType.OnUnlockFish, null);
        }

        private void AddMoney()
        {
            Main.model.backPackModel.AddCoin(1000000, true);
        }

        private void AddItem()
        {
            foreach (Fg_item itemCfg in Main.config.Fg_item.list)
            {
                // Non-stackable items that enter the backpack are added once, and only when not
                // already held; stackable items get 999 on every press, whether held or not and
                // whatever their enter_backpack value.
                if (!Main.model.backPackModel.propHold.ContainsKey(itemCfg.id) && itemCfg.enter_backpack == 1 && itemCfg.stackable == 0)
                {
                    Main.model.backPackModel.AddItem(itemCfg.id, 1);
                }
                if (itemCfg.stackable == 1)
                {
                    Main.model.backPackModel.AddItem(itemCfg.id, 999);
                }
            }
        }

        private void AddDecor()
        {
            foreach (Fg_catdec decCfg in Main.config.Fg_catdec.list)
            {
                // Adds every cat decoration not yet held, except the three DLC1 ids named in
                // DLCManager.
                if (!Main.model.backPackModel.catDecHold.Contains(decCfg.id) && decCfg.id != DLCManager.DLC1_BASKET && decCfg.id != DLCManager.DLC1_CATDEC && decCfg.id != DLCManager.DLC1_UMBRELLA)
                {
                    Main.model.backPackModel.catDecHold.Add(decCfg.id);
                }
            }
            foreach (Fg_fish _fish in Main.config.Fg_fish.list)
            {
                // Integer division picks the id's thousands block, e.g. 17042 / 1000 = 17, so
                // every fish config in the 17xxx range goes to the tank decor holdings with a
                // second argument of 2.
                if (_fish.id / 1000 == 17)
                {
                    Main.model.backPackModel.ChangeTankDecorHold(_fish.id, 2);
                }
            }

            // Fixed id ranges per tank-decor category, upper bound exclusive: 7201–7209 (9 walls),
            // 7301–7311 (11 lights), 7401–7405 (5 frames), 7501–7560 (60 items), 7801–7807 (7
            // sands); each id is added only if its category's holding lacks it.
            for (int i = 7201; i < 7210; i++)
            {
                if (!Main.model.backPackModel.tankDecHold.wallHold.Contains(i))
                {
                    Main.model.backPackModel.ChangeTankDecorHold(i, 1);
                }
            }
            for (int i = 7301; i < 7312; i++)
            {
                if (!Main.model.backPackModel.tankDecHold.lightHold.Contains(i))
                {
                    Main.model.backPackModel.ChangeTankDecorHold(i, 1);
                }
            }
            for (int i = 7401; i < 7406; i++)
            {
                if (!Main.model.backPackModel.tankDecHold.frameHold.Contains(i))
                {
                    Main.model.backPackModel.ChangeTankDecorHold(i, 1);
                }
            }
            for (int i = 7501; i < 7561; i++)
            {
                if (!Main.model.backPackModel.tankDecHold.itemHold.ContainsKey(i))
                {
                    Main.model.backPackModel.ChangeTankDecorHold(i, 5);
                }
            }
            // These two ids are added without a holding check, so every press adds them again.
            Main.model.backPackModel.ChangeTankDecorHold(75001, 1);
            Main.model.backPackModel.ChangeTankDecorHold(75002, 1);
            for (int i = 7801; i < 7809; i++)
            {
                if (!Main.model.backPackModel.tankDecHold.sandHold.Contains(i))
                {
                    Main.model.backPackModel.ChangeTankDecorHold(i, 5);
                }
            }
        }

        private void AddFish()
        {
            foreach (Fg_fish fishCfg in Main.config.Fg_fish.list)
            {
                // Ids in the 10xxx and 11xxx blocks get a normal and a glitter copy, and 13xxx
                // gets only a normal one, all at the config's weight[1].
                if (fishCfg.id / 1000 == 10 || fishCfg.id / 1000 == 11)
                {
                    // Nothing checks the basket first, so each press appends another full set.
                    Main.model.backPackModel.fishBasket.Add(new FishInfo(fishCfg, fishCfg.weight[1], FishVersion.Normal));
                    Main.model.backPackModel.fishBasket.Add(new FishInfo(fishCfg, fishCfg.weight[1], FishVersion.Glitter));
                }
                if (fishCfg.id / 1000 == 13)
                {
                    Main.model.backPackModel.fishBasket.Add(new FishInfo(fishCfg, fishCfg.weight[1], FishVersion.Normal));
                }
            }
            // Sent once after the whole set has been added.
            Main.evtMgr.Send(EventType.OnFishCountChange, null);
        }

        private void UnlockNpc()
        {
            // Every unlocked map gets CheckNpcUnlock(true); which NPCs unlock is decided inside
            // MapInfo.
            foreach (MapInfo mapInfo in Main.model.mapModel.unlockMap.Values)
            {
                mapInfo.CheckNpcUnlock(true);
            }
        }
    }
}
