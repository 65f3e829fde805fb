/*
 * Popup announcing a newly unlocked fish. It shows the fish sprite and name, tints the name and
 * two particle renderers with the fish's light text color, and gives the fish image a hover
 * tooltip. The tooltip holds the name, the description and a catalog block that
 * GetCatalogInfoTipText builds from the fish config: level and spot for ids from 17000 up, or
 * level, weather, time of day, baits and price for the rest. Closing goes through the popup
 * manager.
 */
using Framework;
using Schedulers;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

namespace ProjectCode
{
    public class UnlockFishTips : BaseScriptPopup
    {
        public Image fishImage;
        public Text fishName;
        public Renderer particle1;
        public Renderer particle2;
        public Canvas canvas;
        public override void Init(object[] data)
        {
            base.Init(data);
            SetUI(data[0] as FishInfo);
        }

        public override void OnClickClose()
        {
            Main.popMgr.CloseTip(Main.prefabPaths.UnlockFishTips,gameObject);
        }

        private void SetUI(FishInfo fishInfo)
        {
            string path;
            if (fishInfo.fishVersion == FishVersion.Glitter)
            {
                // Same naming as FishTips: the glitter sprite appends 1 to the id.
                path = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
            }
            else
            {
                path = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + ".png";
            }
            Main.utils.SetImage(fishImage, path);
            fishName.text = Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name);
            fishName.color = Common.Instance().GetLightTextColorByFisnInfo(fishInfo);
            // Renderer.material gives each renderer its own material instance, so the tint does
            // not change other renderers that share the material.
            particle1.material.color = Common.Instance().GetLightTextColorByFisnInfo(fishInfo);
            particle2.material.color = Common.Instance().GetLightTextColorByFisnInfo(fishInfo);
            // Needs an ItemTipsBtn on the fish image; the trailing newline after the description
            // leaves a blank line before the catalog block.
            fishImage.GetComponent<ItemTipsBtn>().SetData(Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name), Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.description) + "\n", GetCatalogInfoTipText(fishInfo.fishCfg));
        }

        private string GetCatalogInfoTipText(Fg_fish fishCfg)
        {
            string text = "";
            // Covers ids from 17000 up, e.g. 17005 / 1000 = 17; these show only level and spot.
            if (fishCfg.id / 1000 >= 17)
            {
                // This branch puts a space after each label; the branch below does not.
                text += Main.config.Fg_language.GetLanguageText("L_990108") + " ";
                text += fishCfg.level;
                // The spot is shown through the language key "L_" plus its value.
                text += "\n" + Main.config.Fg_language.GetLanguageText("L_990105") + " " + Main.config.Fg_language.GetLanguageText("L_" + fishCfg.spot);
                return text;
            }

            text += Main.config.Fg_language.GetLanguageText("L_990108");
            text += fishCfg.level;
            text += "\n" + Main.config.Fg_language.GetLanguageText("L_990103");
            // A leading 0 means no weather restriction and shows one catch-all label; otherwise
            // codes 1–6 use the same language keys as the ClockTips weather text, comma-joined, so
            // {1, 3} gives the label for 1, ", ", then the label for 3.
            if (fishCfg.weather_limit[0] == 0)
            {
                text += Main.config.Fg_language.GetLanguageText("L_990119");
            }
            else
            {
                for (int i = 0; i < fishCfg.weather_limit.Length; i++)
                {
                    if (fishCfg.weather_limit[i] == 1)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990111");
                    }
                    else if (fishCfg.weather_limit[i] == 2)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990112");
                    }
                    else if (fishCfg.weather_limit[i] == 3)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990113");
                    }
                    else if (fishCfg.weather_limit[i] == 4)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990123");
                    }
                    else if (fishCfg.weather_limit[i] == 5)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990124");
                    }
                    else if (fishCfg.weather_limit[i] == 6)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990125");
                    }

                    if (i != fishCfg.weather_limit.Length - 1)
                    {
                        text += ", ";
                    }
                }
            }

            text += "\n" + Main.config.Fg_language.GetLanguageText("L_990104");
            // Only the first row of time_limit is read; codes 1–4 use the same keys as the four
            // hour ranges in ClockTips, and a leading 0 shows the catch-all label.
            if (fishCfg.time_limit[0][0] == 0)
            {
                text += Main.config.Fg_language.GetLanguageText("L_990118");
            }
            else
            {
                for (int i = 0; i < fishCfg.time_limit[0].Length; i++)
                {
                    if (fishCfg.time_limit[0][i] == 1)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990114");
                    }
                    else if (fishCfg.time_limit[0][i] == 2)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990115");
                    }
                    else if (fishCfg.time_limit[0][i] == 3)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990116");
                    }
                    else if (fishCfg.time_limit[0][i] == 4)
                    {
                        text += Main.config.Fg_language.GetLanguageText("L_990117");
                    }

                    if (i != fishCfg.time_limit[0].Length - 1)
                    {
                        text += ", ";
                    }
                }
            }

            text += "\n" + Main.config.Fg_language.GetLanguageText("L_990106");
            for (int i = 0; i < fishCfg.bait.Length; i++)
            {
                // Each bait is shown through the language key "L_" plus its id; commas go between
                // entries, with none after the last.
                text += Main.config.Fg_language.GetLanguageText("L_" + fishCfg.bait[i]);
                if (i != fishCfg.bait.Length - 1)
                {
                    text += ", ";
                }
            }

            // The price is appended as a raw number right after its label.
            text += "\n" + Main.config.Fg_language.GetLanguageText("L_990107") + fishCfg.price;

            return text;
        }
    }
}
