/*
 * Popup that shows a single fish: its sprite (the glitter variant when needed), its name, its
 * weight and a score icon, colored through helpers on Common. Init receives the FishInfo as
 * data[0] and fills the UI. OnEnable plays an entry animation chosen by window mode, and
 * AnimationFinish closes the tip through the popup manager.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

namespace ProjectCode
{
    public class FishTips : BaseScriptPopup
    {
        public Image fishImage;
        public Image scoreImage;
        public Image quality;
        public Text fishName;
        public Text weight;
        public GameObject glitter;
        public override void Init(object[] data)
        {
            base.Init(data);
            // data[0] is cast with as, so anything other than a FishInfo arrives as null.
            SetUI(data[0] as FishInfo);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Animation ani = GetComponent<Animation>();
            // Table-pet window mode plays tips2_pet; every other mode plays tips2.
            if (Main.model.settingModel.windowState == WindowState.TablePet)
            {
                ani.Play("tips2_pet");
            }
            else
            {
                ani.Play("tips2");
            }
        }

        private void SetUI(FishInfo fishInfo)
        {
            string path;
            if (fishInfo.fishVersion == FishVersion.Glitter)
            {
                // Glitter sprites append 1 to the id: id 10003 loads fish_100031.png.
                path = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + "1.png";
                glitter.SetActive(true);
            }
            else
            {
                path = "Assets/Images/Fishs/fish_" + fishInfo.fishCfg.id + ".png";
                glitter.SetActive(false);
            }
            Main.utils.SetImage(fishImage, path);
            // F2 keeps two decimals: 1.5 shows as 1.50KG.
            weight.text = fishInfo.weight.ToString("F2") + "KG";
            fishName.text = Main.config.Fg_language.GetLanguageText(fishInfo.fishCfg.fish_name);
            fishName.color = Common.Instance().GetLightTextColorByFisnInfo(fishInfo);
            FishScore score = Common.Instance().GetFishScore(fishInfo);
            weight.color = Common.Instance().GetQualityTextColorByFishScore(score);
            // The score's enum value is shifted by one for the file name: value 0 loads
            // iconScore01.png.
            string path1 = "Assets/Images/Score/iconScore0" + ((int)score + 1) + ".png";
            Main.utils.SetImage(scoreImage, path1);
        }

        //事件相关
        public void AnimationFinish()
        {
            // Passes this instance to the popup manager under the FishTips prefab path so it can
            // close it.
            Main.popMgr.CloseTip(Main.prefabPaths.FishTips, gameObject);
        }
    }
}
