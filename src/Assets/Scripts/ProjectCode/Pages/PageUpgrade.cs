/*
 * Drives the upgrade popup, where each child row of levelUpContent shows one player property
 * (distance, strength, size, tank) with its level, sub-level pips, price and a buy button. Start
 * fills the rows and loads each row's picture once, and every money-change event refills the rows
 * so that prices stay coloured against the current gold. A property's level is stored as a config
 * id: the hundreds digit picks the property (5 means tank), and the last two digits count
 * upgrades. Buying stores the next id in the player model, takes the gold, refreshes the rows and
 * then plays that row's sound, particles and animations.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

namespace ProjectCode
{
    public class PageUpgrade : BaseScriptPopup
    {
        /// <summary>
        /// Child order matters: child 0 is distance, 1 is strength, 2 is size, and every later
        /// child is shown as the tank.
        /// </summary>
        public Transform levelUpContent;
        private Color secLvColor = new Color(1, 0.8002131f, 0);
        private Color priceColor = new Color(0.6981132f, 0.3412178f, 0.1415984f);
        public AudioSource audioSource;
        protected override void Start()
        {
            base.Start();
            SetUI();
            SetAllPropImage();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps price colours current
            // only while the popup is shown, without leaving a handler registered after it closes.
            Main.evtMgr.On(Framework.EventType.OnMoneyChange, OnRecvMoneyChange, this);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Main.evtMgr.Off(Framework.EventType.OnMoneyChange, OnRecvMoneyChange, this);
        }

        void OnRecvMoneyChange(object[] data)
        {
            SetUI();
        }
        void SetUI()
        {
            SetLevelUpShow();
        }
        void SetLevelUpShow()
        {
            // Each row is matched to its config by sibling position, so reordering children in the
            // prefab swaps which property a row shows and buys.
            for (int i = 0; i < levelUpContent.childCount; i++)
            {
                int idx = i + 1;
                Fg_property cfg = null;
                if(idx == 1)
                {
                    cfg = Main.model.playerModel.distanceCfg;
                }
                else if (idx == 2)
                {
                    cfg = Main.model.playerModel.strengthCfg;
                }
                else if (idx == 3)
                {
                    cfg = Main.model.playerModel.sizeCfg;
                }
                else
                {
                    cfg = Main.model.playerModel.tankCfg;
                }
                SetLevelUpItem(cfg, levelUpContent.GetChild(i));
            }
        }
        /// <summary>
        /// Called only from Start, so later level changes update the picture through
        /// PlayUpgradeAnim in OnClickLevelUpItem rather than through this method.
        /// </summary>
        void SetAllPropImage()
        {
            for (int i = 0; i < levelUpContent.childCount; i++)
            {
                int idx = i + 1;
                Fg_property cfg = null;
                if (idx == 1)
                {
                    cfg = Main.model.playerModel.distanceCfg;
                }
                else if (idx == 2)
                {
                    cfg = Main.model.playerModel.strengthCfg;
                }
                else if (idx == 3)
                {
                    cfg = Main.model.playerModel.sizeCfg;
                }
                else
                {
                    cfg = Main.model.playerModel.tankCfg;
                }
                SetImage(cfg, levelUpContent.GetChild(i));
            }
        }
        /// <summary>
        /// Turns the config id into the displayed level and pips. Example: id with last two digits
        /// 13 gives level 1 + 13/5 = 3 and 13 % 5 = 3 lit pips.
        /// </summary>
        void SetLevelUpItem(Fg_property propCfg, Transform item)
        {
            int level;
            int secLevel;
            // Tank ids have no pips, so every id step is a full level; 40599 is drawn as level 0
            // with no pips.
            if (propCfg.id / 100 % 10 == 5)
            {
                level = 1 + propCfg.id % 100;
                secLevel = 0;
                if(propCfg.id == 40599)
                {
                    level = 0;
                    secLevel = 0;
                }
            }
            else
            {
                level = 1 + propCfg.id % 100 / 5;//1-5
                secLevel = propCfg.id % 100 % 5;
            }
            int extraLv;
            Transform secondaryLV = item.Find("SecondaryLv");
            // Past 24 upgrades, the row shows level 5 plus a "+N" badge instead of pips, for
            // example 27 gives "+3". This also applies to tank ids.
            if (propCfg.id % 100 > 24 && propCfg.id != 40599)
            {
                level = 5;
                extraLv = propCfg.id % 100 - 24;
                
                Transform extra = item.Find("extra");
                extra.GetComponent<Text>().text = "+" + extraLv.ToString();
                extra.gameObject.SetActive(true);
                secondaryLV.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < secondaryLV.childCount; i++)
                {
                    if (i < secLevel)
                    {
                        secondaryLV.GetChild(i).GetComponent<Image>().color = secLvColor;
                    }
                    else
                    {
                        secondaryLV.GetChild(i).GetComponent<Image>().color = Color.white;
                    }
                    // For 40599 every pip is made transparent, overriding the colour chosen just
                    // above.
                    if(propCfg.id == 40599)
                    {
                        secondaryLV.GetChild(i).GetComponent<Image>().color = Color.clear;
                    }
                }
            }
            item.Find("Text (Legacy) (1)").GetComponent<Text>().text = level.ToString();
            item.Find("Text (Legacy) (2)").GetComponent<Text>().text = Main.config.Fg_language.GetLanguageText(propCfg.name);

            var cost = item.Find("price/Text (Legacy) (2)").GetComponent<Text>();
            cost.text = ((propCfg.cost)).ToString();
            Button btn = item.GetComponent<Button>();
            // SetUI runs on every money change, so old listeners are removed first; without this,
            // one click would buy several times.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(()=> 
            {
                OnClickLevelUpItem(propCfg, item);
            });
            // The price turns red when gold is short. The click handler makes the same comparison
            // itself, so a red price also means the click does nothing.
            if ((propCfg.cost) > Main.model.backPackModel.goldCoin)
            {
                cost.color = Consts.Instance().RED_TEXT_COLOR;
            }
            else
            {
                cost.color = priceColor;
            }
            //Item tips
            item.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(propCfg.name), Main.config.Fg_language.GetLanguageText(propCfg.tips));

            //MAX
            Fg_property nextPropCfg = Main.config.Fg_property.GetValue(propCfg.id + 1);

            // Treated as the top regular level either when no next config exists or when the next
            // id would start the "+N" range at 25. In that case the achievement keyed by the
            // property digit is checked, and the all-max achievement after it.
            if (nextPropCfg == null || nextPropCfg.id % 100 == 25)
            {
                //max (成就)
                if (propCfg.id == 40599)
                    return;
                AchievementManager.Instance().CheckConditionalAchievement("LEVEL_MAX_UPGRADE_"+(propCfg.id/100 % 10).ToString(), true);
                AchievementManager.Instance().CheckAllUpgradeMax();

			}


			// Only a missing next config shows MAX; this also resets the colour, so a maxed row
			// never stays red.
			if (nextPropCfg == null && propCfg.id != 40599)
            {
                //max
                item.Find("price/icon").gameObject.SetActive(false);
                cost.text = "MAX";
                cost.color = priceColor;
            }
        }
        /// <summary>
        /// Applies one purchase. The new level is the next config id, which must exist in
        /// Fg_property. The gold is taken and the UI refreshed before any effects play.
        /// </summary>
        void OnClickLevelUpItem(Fg_property propCfg, Transform item)
        {
            if (Main.model.backPackModel.goldCoin < propCfg.cost)
            {
                return;
            }
            int id = propCfg.id / 100;

            int nextID = propCfg.id + 1;
            // 40599 wraps to 40500 and sends OnUnlockTank. The event is sent before checking
            // whether 40500 exists.
            if (propCfg.id == 40599)
            {
                nextID = 40500;
                Main.evtMgr.Send(Framework.EventType.OnUnlockTank, null);
                
            }
            if (Main.config.Fg_property.GetValue(nextID) == null)
            {
                Debug.Log("已经达到满级了！！！");
                return;
            }
            // The property digit chooses which player-model field receives the new id; any digit
            // other than 1, 2 or 5 writes sizeLevel.
            int type = id%10;
            if (type == 1)
            {
                Main.model.playerModel.distanceLevel = nextID;
            }
            else if (type == 2)
            {
                Main.model.playerModel.strengthLevel = nextID;
            }
            else if (type == 5)
            {
                Main.model.playerModel.tankLevel = nextID;
            }
            else
            {
                Main.model.playerModel.sizeLevel = nextID;
            }

            // The cost is read from the old config, so the charge is the price shown on the button
            // that was clicked.
            Main.model.backPackModel.AddCoin(-(propCfg.cost), true);
            SetUI();
            Transform fx = item.Find("FXlevelUp");
            // Tank upgrades always play at normal pitch, and every tank step animates the level
            // number.
            if (propCfg.id/100 % 10 == 5)
            {
                audioSource.pitch = 1;
                audioSource.Play();
                //tank
                
                fx.Find("font").gameObject.SetActive(true);
                fx.GetComponent<ParticleSystem>().Play();

                item.Find("Text (Legacy) (1)").GetComponent<Animation>().Play();

                // The tank picture changes every second step. Example: old id 40503 gives idx 2 +
                // 3/2 = 3, "Upgrade_40503.png", which is the image SetImage picks for the new id
                // 40504.
                if (propCfg.id % 100 % 2 == 1 || propCfg.id == 40599)
                {
                    int prefix = propCfg.id / 100;
                    int idx = 2 + propCfg.id % 100 / 2;
                    string prefix2 = idx > 9 ? idx.ToString() : "0" + idx.ToString();


                    string path = string.Format("Assets/Images/UI/Pages/Upgrade_{0}{1}.png", prefix, prefix2);

                    // Unlocking from 40599 shows picture 40501, the one SetImage derives for
                    // 40500.
                    if (propCfg.id == 40599)
                    {
                        path = "Assets/Images/UI/Pages/Upgrade_40501.png";
                    }
                    item.Find("Image").GetComponent<PageUpgradeAnimCtrl>().PlayUpgradeAnim(path);
                }
            }
            else
            {
                //pro
                int secidx = propCfg.id % 100 % 5;
                // Pitch rises with the pip being filled: 0.6 for pip 0 up to 1.0 for pip 4.
                audioSource.pitch = 0.6f + secidx * 0.1f;
                audioSource.Play();
                // From 24 onward the row is in the "+N" range, so only the badge animates and the
                // picture never changes again.
                if (propCfg.id%100 > 23)
                {
                    fx.Find("font").gameObject.SetActive(false);
                    fx.GetComponent<ParticleSystem>().Play();
                    item.Find("extra").GetComponent<Animation>().Play();
                    return;
                }
                else
                {
                    // Pip index 4 completes a full level, so the level number and all pips play
                    // "LevelUpanim" together; otherwise only the newly lit pip animates.
                    if (secidx == 4)
                    {
                        fx.Find("font").gameObject.SetActive(true);
                        fx.GetComponent<ParticleSystem>().Play();

                        item.Find("Text (Legacy) (1)").GetComponent<Animation>().Play();

                        Transform secondaryLv = item.Find("SecondaryLv");
                        for (int i = 0; i < secondaryLv.childCount; i++)
                        {
                            secondaryLv.GetChild(i).GetComponent<Animation>().Play("LevelUpanim");
                        }
                    }
                    else
                    {
                        fx.Find("font").gameObject.SetActive(false);
                        fx.GetComponent<ParticleSystem>().Play();

                        item.Find("SecondaryLv").GetChild(secidx).GetComponent<Animation>().Play();
                    }
                }
                


                if (propCfg.id % 100 % 5 == 4)
                {
                    int prefix = propCfg.id / 100;
                    // Example: old last digits 09 give idx 2 + 9/5 = 3, which matches SetImage's 1
                    // + 10/5 = 3 for the new id.
                    int idx = 2 + propCfg.id % 100 / 5;
                    string prefix2 = idx > 9 ? idx.ToString() : "0" + idx.ToString();


                    string path = string.Format("Assets/Images/UI/Pages/Upgrade_{0}{1}.png", prefix, prefix2);

                    item.Find("Image").GetComponent<PageUpgradeAnimCtrl>().PlayUpgradeAnim(path);
                }
            }
        }
        /// <summary>
        /// Builds the picture path as "Upgrade_" plus the property prefix (id / 100) and a
        /// two-digit picture index, then loads it.
        /// </summary>
        void SetImage(Fg_property propCfg, Transform item)
        {
            if (propCfg.id / 100 % 10 == 5)
            {
                //tank
                Image img = item.Find("Image").GetComponent<Image>();

                int prefix1 = propCfg.id / 100;
                // A tank picture changes every two steps: 00 to 01 use picture 01, 02 to 03 use
                // picture 02, and so on. 40599 uses 40500.
                int value = 1 + propCfg.id % 100 / 2;
                string prefix2 = value > 9 ? value.ToString() : "0" + value.ToString();

                string path = string.Format("Assets/Images/UI/Pages/Upgrade_{0}{1}.png", prefix1, prefix2);

                if(propCfg.id == 40599)
                {
                    path = "Assets/Images/UI/Pages/Upgrade_40500.png";
                }
                Main.utils.SetImage(img, path, false);
            }
            else
            {
                Image img = item.Find("Image").GetComponent<Image>();

                int prefix1 = propCfg.id / 100;
                int value = 1 + propCfg.id % 100 / 5;
                // The clamp keeps rows in the "+N" range on the last regular picture, 05.
                value = value > 5 ? 5 : value;
                string prefix2 = value > 9 ? value.ToString() : "0" + value.ToString();

                string path = string.Format("Assets/Images/UI/Pages/Upgrade_{0}{1}.png", prefix1, prefix2);

                Main.utils.SetImage(img, path, false);
            }
        }
    }
}
